using System;
using System.Collections.Generic;
using Xamarin.Forms;

namespace BelsaFen
{
	/// <summary>
	/// An Entry with a Picker offering recently used values; picking one fills the Entry.
	/// EntryUnfocused is raised with the Entry as sender when the Entry loses focus and when a
	/// value is picked, so listeners store either kind of input the same way.
	/// </summary>
	public class RecentValuesEntry : ContentView
	{
		public Entry Entry { get; }

		public Picker Picker { get; }

		public event EventHandler EntryUnfocused;

		/// <summary>
		/// The Picker is shown only when there is at least one value to offer.
		/// </summary>
		public List<string> PickerItems
		{
			get { return (List<string>)Picker.ItemsSource; }
			set
			{
				Picker.ItemsSource = value;
				Picker.IsVisible = value.Count > 0;
			}
		}

		public RecentValuesEntry()
		{
			Entry = new Entry { HorizontalOptions = LayoutOptions.FillAndExpand };
			Entry.Unfocused += (sender, e) =>
			{
				EntryUnfocused?.Invoke(Entry, EventArgs.Empty);
			};

			Picker = new Picker { WidthRequest = 44, IsVisible = false };
			Picker.SelectedIndexChanged += PickerSelectedIndexChanged;

			Content = new StackLayout
			{
				Orientation = StackOrientation.Horizontal,
				Children = { Entry, Picker }
			};
		}

		void PickerSelectedIndexChanged(object sender, EventArgs e)
		{
			// Resetting the index below raises this again with -1, which is ignored.
			if (Picker.SelectedIndex < 0)
			{
				return;
			}

			Entry.Text = Picker.SelectedItem as string;
			EntryUnfocused?.Invoke(Entry, EventArgs.Empty);
			// Cleared so that picking the same value again is still reported.
			Picker.SelectedIndex = -1;
		}
	}
}
