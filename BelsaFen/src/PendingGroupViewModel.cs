using System.Collections.ObjectModel;

namespace BelsaFen
{
	/// <summary>
	/// One group of the pending list, shown under Header.
	/// </summary>
	public class PendingGroupViewModel : ObservableCollection<PendingItemViewModel>
	{
		public string Header { get; set; }
	}
}
