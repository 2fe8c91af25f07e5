using System.Xml;
using AnalyzerMobile.Authentication;
using AnalyzerMobile.Web.Configuration;

namespace AnalyzerMobile.Web
{
	/// <summary>
	/// What the application loads at start-up, for the rest of the application to read.
	/// </summary>
	public static class HttpRuntime
	{
		public static KernelConfig KernelConfig { get; set; }
		public static Log Log { get; set; }
		public static XmlElement Server { get; set; }
		public static XmlElement Client { get; set; }
		public static AuthenticationSetting Authentication { get; set; }
		public static IAuthenticationAdapter AuthenticationAdapter { get; set; }
		public static SystemInfo SystemInfo { get; set; }
	}
}
