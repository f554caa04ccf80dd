using System.IO;
using System.Reflection;
using BelsaFen.Utilities;

namespace BelsaFen
{
	/// <summary>
	/// A web page shown either from a URL (Source) or from HTML text (SourceContent).
	/// </summary>
	public class WebViewViewModel : BaseViewModel
	{
		public string Source { get; set; }

		public string SourceContent { get; set; }

		string _embededLocalFileName;
		/// <summary>
		/// Full manifest name of an embedded HTML file; setting it loads that file's text into
		/// SourceContent.
		/// </summary>
		public string EmbededLocalFileName
		{
			get { return _embededLocalFileName; }
			set
			{
				_embededLocalFileName = value;
				var assembly = typeof(WebViewViewModel).GetTypeInfo().Assembly;
				using (var reader = new StreamReader(EmbeddedResourceLoader.GetEmbeddedResourceStream(assembly, value)))
				{
					SourceContent = reader.ReadToEnd();
				}
			}
		}
	}
}
