// Stand-in for JW Player's jwplayer.js, which no registry serves; it is not JW Player. It covers the
// call that Ralrotix.Web's Html5Video control writes, jwplayer(id).setup({file, image, width, height,
// events: {onTime}}): an HTML5 video of that file replaces the element's content, and onTime is called
// with {position, duration} as it plays. example/run serves it at /js/jwplayer.js.
function jwplayer(id) {
    var element = document.getElementById(id);
    return {
        setup: function (options) {
            var video = document.createElement("video");
            video.src = options.file;
            video.controls = true;
            if (options.image) {
                video.poster = options.image;
            }
            video.style.width = options.width;
            video.style.height = options.height;
            if (options.events && options.events.onTime) {
                video.addEventListener("timeupdate", function () {
                    options.events.onTime({ position: video.currentTime, duration: video.duration });
                });
            }
            element.innerHTML = "";
            element.appendChild(video);
            return this;
        }
    };
}
