// Stand-in for the Windows Media Player browser plug-in, which no browser has today; it is not that plug-in.
// It covers what Ralrotix.Web's WindowsMediaPlayer control and its WindowsMediaPlayer.js use of an
// <embed type="application/x-ms-wmp">: URL, playState, status, controls (play, pause, stop, currentPosition,
// currentPositionString), currentMedia (duration, Duration, durationString), settings.volume, fullScreen and its
// currentPosition attribute (the second to start at).
// On first use an HTML5 video takes the embed's place and every value comes from it. example/run serves it
// at /js/wmp.js; load it before the control's script runs.
(function () {
    var players = new WeakMap();

    // Seconds as the plug-in writes them, "mm:ss".
    function timeString(seconds) {
        seconds = Math.floor(seconds);
        return ("0" + Math.floor(seconds / 60)).slice(-2) + ":" + ("0" + seconds % 60).slice(-2);
    }

    // The plug-in's calls do not throw: a refused play or full screen leaves the state as it was.
    function quietly(promise) {
        if (promise) {
            promise["catch"](function () { });
        }
    }

    function WmpPlayer(embed) {
        var video = document.createElement("video");
        var autoStart = !/^(0|false)$/i.test(embed.getAttribute("autostart"));
        video.style.width = embed.getAttribute("width");
        video.style.height = embed.getAttribute("height");
        embed.parentNode.insertBefore(video, embed);
        embed.style.display = "none";

        // The plug-in's duration: 0 until it is known, and 0 for a live stream.
        function duration() {
            return isFinite(video.duration) ? video.duration : 0;
        }

        function play() {
            quietly(video.play());
        }

        this.controls = {
            play: play,
            pause: function () { video.pause(); },
            stop: function () { video.pause(); video.currentTime = 0; },
            get currentPosition() { return video.currentTime; },
            set currentPosition(value) { video.currentTime = value; },
            get currentPositionString() { return timeString(video.currentTime); }
        };
        this.currentMedia = {
            get duration() { return duration(); },
            get Duration() { return duration(); },
            get durationString() { return timeString(duration()); }
        };
        this.settings = {
            get volume() { return Math.round(video.volume * 100); },
            set volume(value) { video.volume = Math.min(100, Math.max(0, value)) / 100; }
        };
        Object.defineProperties(this, {
            URL: {
                get: function () { return video.src; },
                set: function (value) {
                    video.src = value;
                    // The embed's currentPosition attribute: the second to start at.
                    video.currentTime = parseFloat(embed.getAttribute("currentposition")) || 0;
                    if (autoStart) {
                        play();
                    }
                }
            },
            // 0 undefined, 1 stopped, 2 paused, 3 playing, 9 transitioning, 10 ready.
            playState: {
                get: function () {
                    if (!video.getAttribute("src")) {
                        return 0;
                    }
                    if (!video.paused) {
                        return video.readyState > 0 ? 3 : 9;
                    }
                    if (video.played.length == 0) {
                        return 10;
                    }
                    return video.ended || video.currentTime == 0 ? 1 : 2;
                }
            },
            status: {
                get: function () {
                    if (video.error) {
                        return "无法播放";
                    }
                    return { 0: "", 1: "已停止", 2: "已暂停", 3: "正在播放", 9: "正在连接", 10: "就绪" }[this.playState];
                }
            },
            fullScreen: {
                get: function () { return document.fullscreenElement == video; },
                set: function (value) {
                    quietly(value ? video.requestFullscreen() : document.exitFullscreen());
                }
            }
        });
    }

    // The player of an embed of the plug-in's type, made on first use; null for any other element.
    function playerOf(embed) {
        if (String(embed.getAttribute("type")).toLowerCase() != "application/x-ms-wmp") {
            return null;
        }
        if (!players.has(embed)) {
            players.set(embed, new WmpPlayer(embed));
        }
        return players.get(embed);
    }

    ["URL", "playState", "status", "controls", "currentMedia", "settings", "fullScreen"].forEach(function (name) {
        Object.defineProperty(HTMLEmbedElement.prototype, name, {
            configurable: true,
            get: function () {
                var player = playerOf(this);
                return player ? player[name] : undefined;
            },
            set: function (value) {
                var player = playerOf(this);
                if (player) {
                    player[name] = value;
                }
            }
        });
    });
})();
