// SwitchPanelProvider: a click on a tab shows its panel, hides the panel's siblings and marks the tab chosen.
function SwitchPanelshift(panelClientId, tab) {
    var panel = document.getElementById(panelClientId);
    var i;
    var panels = panel.parentNode.childNodes;
    for (i = 0; i < panels.length; i++) {
        if (panels[i].nodeType == 1) {
            panels[i].style.display = (panels[i] == panel) ? "" : "none";
        }
    }
    var tabs = tab.parentNode.childNodes;
    for (i = 0; i < tabs.length; i++) {
        if (tabs[i].nodeType == 1) {
            tabs[i].className = (tabs[i] == tab) ? "option1ed" : "option1";
        }
    }
    return false;
}
