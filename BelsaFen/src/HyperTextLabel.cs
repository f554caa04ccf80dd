/*
 * A label that marks part of its text as a link. A start index, length and colour describe that
 * span, and a bindable click command becomes a tap recognizer on the whole label. HyperText
 * returns the marked substring.
 */
using Xamarin.Forms;
using System.Windows.Input;
using System.Linq;

namespace BelsaFen
{
	public class HyperTextLabel : Label
	{
		/// <summary>
		/// Index in Text where the link starts; defaults to 0.
		/// </summary>
		public readonly static BindableProperty HyperTextStartIndexProperty = BindableProperty.Create(
			"HyperTextStartIndex", typeof(int), typeof(HyperTextLabel), default(int), BindingMode.OneWay);
		public int HyperTextStartIndex
		{
			get { return (int)GetValue(HyperTextStartIndexProperty); }
			set { SetValue(HyperTextStartIndexProperty, value); }
		}

		/// <summary>
		/// Number of link characters; with the default 0, HyperText is empty.
		/// </summary>
		public readonly static BindableProperty HyperTextLengthProperty = BindableProperty.Create(
			"HyperTextLength", typeof(int), typeof(HyperTextLabel), default(int), BindingMode.OneWay);
		public int HyperTextLength
		{
			get { return (int)GetValue(HyperTextLengthProperty); }
			set { SetValue(HyperTextLengthProperty, value); }
		}

		/// <summary>
		/// Defaults to the colour from ColorConstants.HyperTextBlue.
		/// </summary>
		public readonly static BindableProperty HyperTextColorProperty = BindableProperty.Create(
			"HyperTextColor", typeof(Color), typeof(HyperTextLabel), Color.FromHex(ColorConstants.HyperTextBlue), BindingMode.OneWay);
		public Color HyperTextColor
		{
			get { return (Color)GetValue(HyperTextColorProperty); }
			set { SetValue(HyperTextColorProperty, value); }
		}

		public readonly static BindableProperty ClickCommandProperty = BindableProperty.Create(
			"ClickCommand", typeof(ICommand), typeof(HyperTextLabel), default(ICommand), BindingMode.OneWay, null, ClickCommandPropertyChanged);
		public ICommand ClickCommand
		{
			get { return (ICommand)GetValue(ClickCommandProperty); }
			set { SetValue(ClickCommandProperty, value); }
		}

		/// <summary>
		/// Each assignment replaces the tap recognizer of the earlier command with one for the new command.
		/// </summary>
		static void ClickCommandPropertyChanged(BindableObject bindable, object oldValue, object newValue)
		{
			var label = bindable as HyperTextLabel;
			// Removes only the tap recognizers tied to the old command, so other recognizers stay.
			// ToList copies the matches first because the collection is changed inside the loop.
			foreach (var old in label.GestureRecognizers.OfType<TapGestureRecognizer>().Where(t => t.Command == oldValue).ToList())
				label.GestureRecognizers.Remove(old);
			// A null command leaves no tap recognizer from this property.
			if(newValue == null) return;
			label.GestureRecognizers.Add(
			   new TapGestureRecognizer { Command = newValue as ICommand });
		}

		/// <summary>
		/// Start and length must fall within Text. Example: Text "Read terms", start 5 and length 5
		/// give "terms".
		/// </summary>
		public string HyperText { get { return Text.Substring(HyperTextStartIndex, HyperTextLength); } }
	}
}
