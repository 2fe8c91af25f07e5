/*
 * Holds the version text that VersionLoader reads from the Version section.
 */
namespace AnalyzerMobile.Web.Configuration
{
	public class SystemInfo
	{
		public VersionInfo VersionInfo { get; set; }
	}

	public class VersionInfo
	{
		public string Version { get; set; }
	}
}
