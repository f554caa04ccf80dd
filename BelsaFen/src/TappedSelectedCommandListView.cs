using System.Windows.Input;
using Xamarin.Forms;

namespace BelsaFen
{
	/// <summary>
	/// ListView that runs ItemTappedCommand with the tapped item and, when DeselectCell is true,
	/// clears the selection afterwards so the row does not stay highlighted.
	/// </summary>
	public class TappedSelectedCommandListView : ListView
	{
		public static readonly BindableProperty ItemTappedCommandProperty =
			BindableProperty.Create("ItemTappedCommand", typeof(ICommand), typeof(TappedSelectedCommandListView), null);

		public ICommand ItemTappedCommand
		{
			get { return (ICommand)GetValue(ItemTappedCommandProperty); }
			set { SetValue(ItemTappedCommandProperty, value); }
		}

		public static readonly BindableProperty DeselectCellProperty =
			BindableProperty.Create("DeselectCell", typeof(bool), typeof(TappedSelectedCommandListView), false);

		public bool DeselectCell
		{
			get { return (bool)GetValue(DeselectCellProperty); }
			set { SetValue(DeselectCellProperty, value); }
		}

		/// <summary>
		/// Used from XAML, which needs a parameterless constructor; caching is RetainElement.
		/// </summary>
		public TappedSelectedCommandListView() : base()
		{
			ItemTapped += RunItemTappedCommand;
		}

		public TappedSelectedCommandListView(ListViewCachingStrategy cachingStrategy) : base(cachingStrategy)
		{
			ItemTapped += RunItemTappedCommand;
		}

		void RunItemTappedCommand(object sender, ItemTappedEventArgs e)
		{
			var command = ItemTappedCommand;
			if (command != null && command.CanExecute(e.Item))
			{
				command.Execute(e.Item);
			}

			if (DeselectCell)
			{
				SelectedItem = null;
			}
		}
	}
}
