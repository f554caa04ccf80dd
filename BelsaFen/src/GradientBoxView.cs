/*
 * A ContentView that holds a start colour and an end colour as bindable properties, so bindings
 * and styles can set them.
 */
using Xamarin.Forms;

namespace BelsaFen
{
	public class GradientBoxView: ContentView
	{
		/// <summary>
		/// Both colours default to Transparent until set, and each is registered under its
		/// property's name so change notifications match it.
		/// </summary>
		public static readonly BindableProperty GradientStartColorProperty =
			BindableProperty.Create("GradientStartColor", typeof(Color), typeof(GradientBoxView), Color.Transparent);

		public Color GradientStartColor 
		{ 
			get { return (Color)GetValue (GradientStartColorProperty); }
			set { SetValue (GradientStartColorProperty, value); }
		}

		public static readonly BindableProperty GradientEndColorProperty =
			BindableProperty.Create("GradientEndColor", typeof(Color), typeof(GradientBoxView), Color.Transparent);

		public Color GradientEndColor 
		{ 
			get { return (Color)GetValue (GradientEndColorProperty); }
			set { SetValue (GradientEndColorProperty, value); }
		}

		public GradientBoxView()
		{
		}
	}
}
