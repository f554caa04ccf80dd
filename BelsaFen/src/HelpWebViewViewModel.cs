using Xamarin.Forms;
using System.Runtime.CompilerServices;

namespace BelsaFen
{
	public class HelpWebViewViewModel : WebViewViewModel
	{
		public HelpWebViewViewModel() : base()
		{
		}

		string _fileName { get; set; }
		protected string FileName
		{
			set
			{
				_fileName = value;
				// The resource name is built from the namespace plus the file name, so moving this
				// class to another namespace or renaming the HTML folder breaks the lookup, e.g.
				// "BelsaFen.Resources.HTML.BoatSetup.html".
				EmbededLocalFileName = typeof(HelpWebViewViewModel).Namespace + ".Resources.HTML." + value;
			}
			get
			{
				return _fileName;
			}
		}

		public string ButtonText { get; set; }

		public System.Windows.Input.ICommand ButtonClickCommand { get; set; }
	}
}
