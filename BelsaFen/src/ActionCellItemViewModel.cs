using System.Windows.Input;
using Xamarin.Forms;

namespace BelsaFen
{
	/// <summary>
	/// One action row (title, description and image name) that runs OnTappedCommand when tapped.
	/// </summary>
	public class ActionCellItemViewModel : BaseViewModel
	{
		/// <summary>
		/// Runs the tapped item's OnTappedCommand; a list of these items binds its tap command here.
		/// </summary>
		public static ICommand RunOnTappedCommand { get; } = new Command<ActionCellItemViewModel>((item) =>
		{
			item.OnTappedCommand?.Execute(null);
		});

		public string Description { get; set; }

		public string Image { get; set; }

		public ICommand OnTappedCommand { get; set; }

		public ActionCellItemViewModel(string title, string description, string image)
		{
			Title = title;
			Description = description;
			Image = image;
		}
	}
}
