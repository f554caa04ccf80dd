/*
 * A button that starts at 40 by 40 with black text and border, and whose WidthHeight bindable
 * property sets both size requests at once.
 */
using System;
using Xamarin.Forms;

namespace BelsaFen
{
	public class CircularLabelButton : Button
	{
        public static readonly BindableProperty WidthHeightProperty =
			BindableProperty.Create ("WidthHeight", typeof(double), typeof(CircularLabelButton), 0d);

		public double WidthHeight 
		{ 
			get { return (double)GetValue (WidthHeightProperty); }
			set { SetValue (WidthHeightProperty, value); }
		}

		public CircularLabelButton()
		{
			TextColor = Color.Black;
			BorderColor = Color.Black;
			WidthRequest = 40;
			HeightRequest = 40;
		}

		protected override void OnPropertyChanged(string propertyName = null)
		{
			base.OnPropertyChanged (propertyName);

			// Setting WidthHeight to 60 makes both WidthRequest and HeightRequest 60, which keeps
			// the button square; other property changes only reach the base handler.
			if (propertyName.Equals(WidthHeightProperty.PropertyName))
			{
				WidthRequest = WidthHeight;
				HeightRequest = WidthHeight;
			}
		}

		protected override void OnPropertyChanging(string propertyName = null)
		{
			base.OnPropertyChanging (propertyName);
		}
	}
}
