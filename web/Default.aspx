<%@ Page Language="C#" %>
<%@ Register TagPrefix="am" Namespace="AnalyzerMobile.Web.UI" Assembly="AnalyzerMobile.Web.UI" %>
<!DOCTYPE html>
<html>
<head>
    <meta charset="utf-8" />
    <meta name="viewport" content="width=device-width" />
    <title>Reports</title>
</head>
<body>
    <am:HierarchyList runat="server" Title="Reports" ScriptDir="/scripts/" ImageDir="/images/"
        HomeIcon="home.gif" EnableHomeButton="true" BackText="Back" CancelText="Cancel" />
</body>
</html>
