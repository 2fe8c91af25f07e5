using System.Runtime.CompilerServices;

namespace AnalyzerMobile.Web.Configuration
{
	/// <summary>
	/// Load and Save do nothing here; derived types override them to read and write the file.
	/// </summary>
	public class ConfigurationFile
	{
		[MethodImpl(MethodImplOptions.NoInlining)]
		public ConfigurationFile()
		{
		}

		/// <param name="filename">Full path to the file.</param>
		[MethodImpl(MethodImplOptions.NoInlining)]
		public virtual void Load(string filename)
		{
		}

		/// <param name="filename">Full path to configuration file.</param>
		[MethodImpl(MethodImplOptions.NoInlining)]
		public virtual void Save(string filename)
		{
		}
	}
}
