using System.Runtime.CompilerServices;

namespace AnalyzerMobile.Web.Configuration.HttpHandle
{
	public class VersionLoader
	{
		private readonly KernelConfig _config;

		[MethodImpl(MethodImplOptions.NoInlining)]
		public VersionLoader(KernelConfig config)
		{
			_config = config;
		}

		/// <summary>
		/// The version is the text of the Version section.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		public SystemInfo LoadVersionInfo()
		{
			return new SystemInfo { VersionInfo = new VersionInfo { Version = _config.GetSection("Version").InnerText } };
		}
	}
}
