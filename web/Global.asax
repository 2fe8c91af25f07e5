<%@ Application Language="C#" %>
<%@ Import Namespace="AnalyzerMobile.Web.Initialization" %>
<script runat="server">
    void Application_Start(object sender, EventArgs e) { AppInitiator.Start(); }
    void Application_End(object sender, EventArgs e) { AppInitiator.End(); }
    void Application_Error(object sender, EventArgs e) { AppInitiator.Error(); }
    void Session_Start(object sender, EventArgs e) { SessionInitiator.Start(); }
    void Session_End(object sender, EventArgs e) { SessionInitiator.End(Application, Session); }
</script>
