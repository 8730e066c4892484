// XmlSelect: when the select of level N changes, the levels below it are built again from the XML at
// localPath, as XmlSelect.FillControl builds them: option values are the positional XPaths
// "<parent>/*[k]", option texts the element names, and the first child is chosen on each new level.
var XmlSelectDocuments = {};

function changeitem(select, selectId, selectName, localPath) {
    var xml = XmlSelectDocuments[localPath];
    if (!xml) {
        var request = new XMLHttpRequest();
        request.onload = function () {
            if (request.responseXML) {
                XmlSelectDocuments[localPath] = request.responseXML;
                changeitem(select, selectId, selectName, localPath);
            }
        };
        request.open("GET", localPath, true);
        request.send(null);
        return;
    }
    var index = parseInt(select.id.substring(selectId.length), 10) + 1;
    var uri = select.value;
    var level;
    for (;;) {
        var nodes = xml.evaluate(uri + "/*", xml, null, XPathResult.ORDERED_NODE_SNAPSHOT_TYPE, null);
        if (nodes.snapshotLength == 0) {
            break;
        }
        level = document.getElementById(selectId + index);
        if (!level) {
            level = document.createElement("select");
            level.id = selectId + index;
            level.name = selectName + index;
            level.onchange = select.onchange;
            select.parentNode.appendChild(level);
        }
        level.options.length = 0;
        for (var k = 0; k < nodes.snapshotLength; k++) {
            level.options.add(new Option(nodes.snapshotItem(k).nodeName, uri + "/*[" + (k + 1) + "]"));
        }
        uri = level.options[0].value;
        index++;
    }
    while ((level = document.getElementById(selectId + index))) {
        level.parentNode.removeChild(level);
        index++;
    }
}
