namespace AnalyzerMobile.Web.Handlers
{
    /// <summary>
    /// How the client reads an AjaxResponse's body; its name is the response's type attribute.
    /// </summary>
    public enum ContentType
    {
        HTML,
        TEXT
    }
}
