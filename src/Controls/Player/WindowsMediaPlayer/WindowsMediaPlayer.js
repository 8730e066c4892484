// WindowsMediaPlayer control: the globals, MediaPlayer and the handlers that the control's own head
// script uses. They drive the Windows Media Player object model (controls, settings, playState) and do
// nothing where the plugin is absent.
var isIE = !!window.ActiveXObject || ("ActiveXObject" in window);
var isPlay = false, isPause = true, isLive = false, isSetProgress = false, isDragPosition = false, isDragVolume = false;
var positionLeftDistance = 0, volumeLeftDistance = 0, lastVolume = 100;
var width, height, isAudio, ooMediaPlayer;
var objectHost, imgBox, btnStart, btnStop, btnFullScreen, btnMute, btnWMPprogressBox, btnWMPvoiceBox, statusShow;

function MediaPlayer(playerWidth, playerHeight, url, audio, autoStart) {
    this.width = playerWidth;
    this.height = playerHeight;
    this.url = url;
    this.isAudio = audio;
    this.autoStart = autoStart;
}

// Sets the globals, writes the player (InitPlayer), loads the media, sets the buttons and keeps the status shown.
MediaPlayer.prototype.Init = function () {
    width = this.width;
    height = this.height;
    isAudio = this.isAudio;
    isPlay = this.autoStart;
    isPause = !this.autoStart;
    objectHost = document.getElementById("WMP_objectHost");
    imgBox = document.getElementById("Image_Box");
    btnStart = document.getElementById("WMP_playBtn");
    btnStop = document.getElementById("WMP_stopBtn");
    btnFullScreen = document.getElementById("WMP_fullScreenBtn");
    btnMute = document.getElementById("WMP_muteBtn");
    btnWMPprogressBox = document.getElementById("WMP_progressBox");
    btnWMPvoiceBox = document.getElementById("WMP_voiceBox");
    statusShow = document.getElementById("WMP_statusShow");
    InitPlayer();
    ooMediaPlayer.URL = this.url;
    setButton();
    setInterval(setPlayerShow, 1000);
};

function AddEvent(element, type, handler) {
    if (element.addEventListener) {
        element.addEventListener(type, handler, false);
    } else {
        element.attachEvent("on" + type, handler);
    }
}

// Plays, pauses or stops the player as isPlay and isPause say.
function setPlayerState() {
    if (!ooMediaPlayer.controls) {
        return;
    }
    if (!isPlay) {
        ooMediaPlayer.controls.stop();
    } else if (isPause) {
        ooMediaPlayer.controls.pause();
    } else {
        ooMediaPlayer.controls.play();
    }
}

function FullScreen() {
    if (ooMediaPlayer.playState == 3) {
        ooMediaPlayer.fullScreen = true;
    }
}

// Mutes by volume 0, as the control's mute images take it, and gives the volume back on the next click.
function Mute() {
    if (!ooMediaPlayer.settings) {
        return;
    }
    if (ooMediaPlayer.settings.volume == 0) {
        ooMediaPlayer.settings.volume = lastVolume;
    } else {
        lastVolume = ooMediaPlayer.settings.volume;
        ooMediaPlayer.settings.volume = 0;
    }
    btnWMPvoiceBox.style.left = Math.round(ooMediaPlayer.settings.volume * 27 / 100) + "px";
    muteover();
}

// The knobs keep the distance from the mouse to their left edge while dragged, the mouse read as MovePosition reads it.
function DownPosition(evt) {
    var e = evt ? evt : window.event;
    isDragPosition = true;
    positionLeftDistance = parseInt(btnWMPprogressBox.style.left, 10) - (e.x ? e.x : e.pageX);
}

// Moves the media to a fraction of its duration, at the end of a drag of the progress knob. A bar of the
// 230px minimum width leaves the knob no travel and gives no fraction (0 / 0): the media stays where it is.
function SetPosition(fraction) {
    if (isDragPosition && isFinite(fraction) && ooMediaPlayer.controls && ooMediaPlayer.currentMedia) {
        ooMediaPlayer.controls.currentPosition = fraction * ooMediaPlayer.currentMedia.duration;
    }
}

function DownVolume(evt) {
    var e = evt ? evt : window.event;
    isDragVolume = true;
    volumeLeftDistance = parseInt(btnWMPvoiceBox.style.left, 10) - (e.x ? e.x : e.pageX);
}

// The volume knob travels 0..27px for volume 0..100.
function MoveVolume(evt) {
    var e = evt ? evt : window.event;
    if (isDragVolume) {
        var i = Math.min(27, Math.max(0, (e.x ? e.x : e.pageX) + volumeLeftDistance));
        btnWMPvoiceBox.style.left = i + "px";
        if (ooMediaPlayer.settings) {
            SetVolue(Math.round(i * 100 / 27));
        }
    }
}

function UpVolume() {
    isDragVolume = false;
}
