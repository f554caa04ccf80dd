// Stand-in for the Plugin.Badge package (the TabBadge attached BadgeText property).
using Xamarin.Forms;

namespace Plugin.Badge.Abstractions
{
	public static class TabBadge
	{
		public static readonly BindableProperty BadgeTextProperty =
			BindableProperty.CreateAttached("BadgeText", typeof(string), typeof(TabBadge), default(string));

		public static string GetBadgeText(BindableObject view)
		{
			return (string)view.GetValue(BadgeTextProperty);
		}
	}
}
