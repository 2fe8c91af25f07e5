using System;
using System.IO;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Xml;
using AnalyzerMobile.Authentication;

namespace AnalyzerMobile.Web.Configuration.HttpHandle
{
	/// <summary>
	/// Reads the sections of KernelConfig.xml. LoadLogSetting comes first: the loaders after it
	/// log what they read.
	/// </summary>
	public class ConfigLoader
	{
		private readonly KernelConfig _config;
		private Log _log;

		[MethodImpl(MethodImplOptions.NoInlining)]
		public ConfigLoader(KernelConfig config)
		{
			_config = config;
		}

		/// <summary>
		/// The Log section's file attribute names the log file, relative to KernelConfig.xml's folder.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		public Log LoadLogSetting()
		{
			string file = _config.GetSection("Log").GetAttribute("file");
			_log = new Log(Path.Combine(Path.GetDirectoryName(_config.FileName), file), LogTarget.Module);
			return _log;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public void LoadDbConnSetting()
		{
			LogSection("DbConn");
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public XmlElement LoadServerSetting()
		{
			return _config.GetSection("Server");
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public XmlElement LoadClientSetting()
		{
			return _config.GetSection("Client");
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public AuthenticationSetting LoadAuthenticationSetting()
		{
			return new AuthenticationSetting(_config.GetSection("Authentication"));
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public void LoadCustomSetting()
		{
			LogSection("Custom");
		}

		/// <summary>
		/// Logs the section's attributes as name=value pairs.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		private void LogSection(string name)
		{
			XmlElement section = _config.GetSection(name);
			string read = section == null ? "none" : String.Join(" ", section.Attributes.Cast<XmlAttribute>().Select(a => a.Name + "=" + a.Value));
			_log.Info(name + ": " + read);
		}
	}
}
