// Stands in for the Xamarin.Forms Android renderers that the Droid renderers derive from: each gets its element and a native control.
using System;
using Android.Host;
using Android.Widget;

namespace Xamarin.Forms.Platform.Android
{
	public class ElementChangedEventArgs<TElement> : EventArgs where TElement : Element
	{
		public ElementChangedEventArgs(TElement newElement)
		{
			NewElement = newElement;
		}

		public TElement NewElement { get; }
	}

	/// <summary>What the host calls on a renderer it created for an element.</summary>
	internal interface IVisualElementRenderer
	{
		void SetElement(VisualElement element);
	}

	/// <summary>A renderer is a native view of the activity that draws one element.</summary>
	public abstract class VisualElementRenderer<TElement> : global::Android.Views.View, IVisualElementRenderer where TElement : VisualElement
	{
		protected VisualElementRenderer() : base(Forms.Context)
		{
		}

		void IVisualElementRenderer.SetElement(VisualElement element)
		{
			OnElementChanged(new ElementChangedEventArgs<TElement>((TElement)element));
		}

		/// <summary>Reports on the screen which renderer now draws which element.</summary>
		protected virtual void OnElementChanged(ElementChangedEventArgs<TElement> e)
		{
			AndroidHost.Screen.Print("Renderer " + GetType().Name + " draws " + e.NewElement?.GetType().Name);
		}
	}

	/// <summary>A renderer with a native control, created when it first gets an element.</summary>
	public abstract class ViewRenderer<TView, TNativeView> : VisualElementRenderer<TView> where TView : View where TNativeView : global::Android.Views.View
	{
		public TNativeView Control { get; private set; }

		protected abstract TNativeView CreateNativeControl();

		protected override void OnElementChanged(ElementChangedEventArgs<TView> e)
		{
			if (Control == null && e.NewElement != null)
				Control = CreateNativeControl();
			base.OnElementChanged(e);
		}
	}

	public class ButtonRenderer : ViewRenderer<Button, global::Android.Widget.Button>
	{
		protected override global::Android.Widget.Button CreateNativeControl() => new global::Android.Widget.Button(Context);
	}

	public class EditorRenderer : ViewRenderer<Editor, EditText>
	{
		protected override EditText CreateNativeControl() => new EditText(Context);
	}

	public class PageRenderer : VisualElementRenderer<Page>
	{
	}
}
