// Stands in for Android.Graphics.Drawables.Drawable: an image from the app's drawable resources.
namespace Android.Graphics.Drawables
{
	public sealed class Drawable
	{
		internal Drawable(int resourceId)
		{
			ResourceName = Android.Runtime.ResourceIdManager.NameOf(resourceId);
		}

		internal string ResourceName { get; }
	}
}
