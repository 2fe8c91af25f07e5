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
    // The list's HTML, followed by the lines that set the variables below.
    Show: function (answer) {
        var at = answer.indexOf("$.Hierarchy.Current = ");
        document.getElementById("Hierarchy").innerHTML = answer.substring(0, at);
        new Function(answer.substring(at))();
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
// The page holds the same answer as the endpoint gives: split it the same way.
document.addEventListener("DOMContentLoaded", function () {
    $.Hierarchy.Show(document.getElementById("Hierarchy").innerHTML);
});
