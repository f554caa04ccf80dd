// Stands in for Android.Animation.StateListAnimator, the type of View.StateListAnimator.
namespace Android.Animation
{
	public sealed class StateListAnimator
	{
	}
}
