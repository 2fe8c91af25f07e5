using System.Xml;

namespace AnalyzerMobile.Authentication
{
	/// <summary>
	/// The Authentication section of KernelConfig.xml.
	/// </summary>
	public class AuthenticationSetting
	{
		public AuthenticationSetting(XmlElement section)
		{
			Section = section;
		}

		public XmlElement Section { get; private set; }
	}
}
