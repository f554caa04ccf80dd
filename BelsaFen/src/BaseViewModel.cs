using System.ComponentModel;
using System.Runtime.CompilerServices;

namespace BelsaFen
{
	/// <summary>
	/// Base of every view model: change notification, a page title and the shared navigation.
	/// </summary>
	public class BaseViewModel : INotifyPropertyChanged
	{
		public event PropertyChangedEventHandler PropertyChanged;

		string _title;
		public string Title
		{
			get { return _title; }
			set
			{
				_title = value;
				OnPropertyChanged();
			}
		}

		/// <summary>
		/// The one shared NavigationManager, reachable from any view model.
		/// </summary>
		public NavigationManager NavigationManager
		{
			get { return NavigationManager.SharedInstance; }
		}

		protected void OnPropertyChanged([CallerMemberName] string propertyName = null)
		{
			PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
		}
	}
}
