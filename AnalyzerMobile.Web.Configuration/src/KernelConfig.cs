using System.Runtime.CompilerServices;
using System.Xml;

namespace AnalyzerMobile.Web.Configuration
{
	/// <summary>
	/// KernelConfig.xml: one child element of the root per section.
	/// </summary>
	public class KernelConfig : ConfigurationFile
	{
		private XmlDocument _document;

		/// <param name="filename">Full path to KernelConfig.xml.</param>
		[MethodImpl(MethodImplOptions.NoInlining)]
		public KernelConfig(string filename)
		{
			Load(filename);
		}

		public string FileName { get; private set; }

		[MethodImpl(MethodImplOptions.NoInlining)]
		public override void Load(string filename)
		{
			XmlDocument document = new XmlDocument();
			document.Load(filename);
			_document = document;
			FileName = filename;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public override void Save(string filename)
		{
			_document.Save(filename);
		}

		/// <returns>The section's element, or null when the file has none of that name.</returns>
		[MethodImpl(MethodImplOptions.NoInlining)]
		public XmlElement GetSection(string name)
		{
			return _document.DocumentElement[name];
		}
	}
}
