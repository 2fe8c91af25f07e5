// The hierarchy list's client: each function sends its command to the Ajax endpoint and shows
// the answer in the #Hierarchy element.
var $ = window.$ || {};
$.Hierarchy = {
    Send: function (command, parameters) {
        var request = new XMLHttpRequest();
        request.open("POST", "/React.ashx");
        request.setRequestHeader("Content-Type", "application/x-www-form-urlencoded");
        request.onload = function () {
            var response = request.responseXML.documentElement;
            if (response.getAttribute("sessionExpired")) location.reload();
            else $.Hierarchy.Show(response.textContent);
        };
        request.send("component=hierarchy&command=" + encodeURIComponent(command)
            + "&parameters=" + encodeURIComponent(parameters || ""));
    },
    // The list's HTML, with a script element that sets the variables below: innerHTML does not run it.
    Show: function (answer) {
        var list = document.getElementById("Hierarchy");
        list.innerHTML = answer;
        new Function(list.getElementsByTagName("script")[0].text)();
    },
    Drilldown: function (key) { this.Send("drilldown", key); },
    Drillup: function () { this.Send("drillup"); },
    Drillto: function () { this.Send("home"); },
    Search: function () { document.getElementById("Search").style.display = ""; },
    Cancel: function () { document.getElementById("Search").style.display = "none"; },
    DoSearch: function () { this.Send("search-all"); },
    Edit: function () { this.EditMode = true; },
    Commit: function () { this.Send("commit", this.Current); }
};
