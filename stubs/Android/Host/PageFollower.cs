// Stands in for the Android window of Xamarin.Forms: follows the application's pages, sends Appearing/Disappearing, creates exported renderers, shows alerts.
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Runtime.CompilerServices;
using Xamarin.Forms;
using Xamarin.Forms.Internals;
using Xamarin.Forms.Platform.Android;

namespace Android.Host
{
	/// <summary>
	/// Keeps the visible chain of pages (modal top or MainPage, then the current page of each
	/// navigation page or tabbed page down to the leaf). When the chain changes, the pages that left
	/// get Disappearing (leaf first), the pages that joined get Appearing (outermost first), as a
	/// phone sends them. Every page reachable from MainPage is platform-enabled, so DisplayAlert and
	/// DisplayActionSheet arrive here through MessagingCenter. Each element of a visible page whose
	/// type (or a base type) has an [assembly: ExportRenderer] gets one renderer, given its element.
	/// </summary>
	internal sealed class PageFollower
	{
		readonly Application app;
		readonly ConditionalWeakTable<Element, object> renderers = new ConditionalWeakTable<Element, object>();
		readonly ConditionalWeakTable<Page, object> containers = new ConditionalWeakTable<Page, object>();
		List<Page> chain = new List<Page>();
		bool shown, refreshing, again;

		public PageFollower(Application app)
		{
			this.app = app;
			app.PropertyChanged += OnApplicationPropertyChanged;
			app.DescendantAdded += OnTreeChanged;
			app.DescendantRemoved += OnTreeChanged;
			app.ModalPushed += OnModalChanged;
			app.ModalPopped += OnModalChanged;
			MessagingCenter.Subscribe<Page, AlertArguments>(this, Page.AlertSignalName, OnAlert);
			MessagingCenter.Subscribe<Page, ActionSheetArguments>(this, Page.ActionSheetSignalName, OnActionSheet);
		}

		public void Detach()
		{
			shown = false;
			app.PropertyChanged -= OnApplicationPropertyChanged;
			app.DescendantAdded -= OnTreeChanged;
			app.DescendantRemoved -= OnTreeChanged;
			app.ModalPushed -= OnModalChanged;
			app.ModalPopped -= OnModalChanged;
			MessagingCenter.Unsubscribe<Page, AlertArguments>(this, Page.AlertSignalName);
			MessagingCenter.Unsubscribe<Page, ActionSheetArguments>(this, Page.ActionSheetSignalName);
		}

		void OnApplicationPropertyChanged(object sender, PropertyChangedEventArgs e)
		{
			if (e.PropertyName == nameof(Application.MainPage))
				Refresh();
		}

		void OnTreeChanged(object sender, ElementEventArgs e) => Refresh();

		void OnModalChanged(object sender, EventArgs e) => Refresh();

		/// <summary>The activity is in front for the first time: the pages start to show.</summary>
		public void Show()
		{
			shown = true;
			Refresh();
		}

		/// <summary>Brings the screen up to date with the pages (once shown); safe to call at any time on the main thread.</summary>
		public void Refresh()
		{
			if (!shown)
				return;
			if (refreshing)
			{
				again = true;
				return;
			}
			refreshing = true;
			try
			{
				do
				{
					again = false;
					RefreshOnce();
				}
				while (again);
			}
			finally
			{
				refreshing = false;
			}
		}

		void RefreshOnce()
		{
			var root = app.MainPage;
			if (root == null)
				return;
			EnablePages(root);
			foreach (var modal in root.Navigation.ModalStack)
				EnablePages(modal);

			var visible = new List<Page>();
			var page = root.Navigation.ModalStack.LastOrDefault() ?? root;
			while (page != null)
			{
				visible.Add(page);
				page = (page as IPageContainer<Page>)?.CurrentPage;
			}

			foreach (var shown in visible)
				CreateRenderers(shown);

			int same = 0;
			while (same < visible.Count && same < chain.Count && visible[same] == chain[same])
				same++;
			if (same == visible.Count && same == chain.Count)
				return;

			var left = chain.Skip(same).Reverse().ToList();
			chain = visible;
			AndroidHost.Screen.CurrentPage = visible[visible.Count - 1];
			AndroidHost.Screen.Print("Page: " + string.Join(" > ", visible.Select(Describe)));
			foreach (var gone in left)
				gone.SendDisappearing();
			foreach (var come in visible.Skip(same))
				come.SendAppearing();
		}

		static string Describe(Page page) => page.GetType().Name + (string.IsNullOrEmpty(page.Title) ? "" : " \"" + page.Title + "\"");

		void EnablePages(Page page)
		{
			page.IsPlatformEnabled = true;
			// A navigation or tabbed page sets CurrentPage after its child is added or removed; the
			// page it shows appears then, before a push or pop task completes, as on a phone.
			if (page is IPageContainer<Page> && !containers.TryGetValue(page, out _))
			{
				containers.Add(page, null);
				page.PropertyChanged += (sender, e) =>
				{
					if (e.PropertyName == nameof(IPageContainer<Page>.CurrentPage))
						Refresh();
				};
			}
			foreach (var child in ((IElementController)page).LogicalChildren.OfType<Page>())
				EnablePages(child);
		}

		void CreateRenderers(Element element)
		{
			if (element is VisualElement visual && !renderers.TryGetValue(element, out _))
			{
				var rendererType = Registrar.Registered.GetHandlerType(element.GetType());
				if (rendererType != null && typeof(IVisualElementRenderer).IsAssignableFrom(rendererType))
				{
					var renderer = (IVisualElementRenderer)Activator.CreateInstance(rendererType);
					renderers.Add(element, renderer);
					renderer.SetElement(visual);
				}
			}
			foreach (var child in ((IElementController)element).LogicalChildren)
			{
				if (!(child is Page))
					CreateRenderers(child);
			}
		}

		void OnAlert(Page sender, AlertArguments arguments)
		{
			ScreenDialog dialog = null;
			dialog = new ScreenDialog("Alert", arguments.Title, arguments.Message, new[] { arguments.Cancel, arguments.Accept }, button =>
			{
				dialog.IsOpen = false;
				arguments.SetResult(button == arguments.Accept);
			});
			AndroidHost.Screen.Show(dialog);
		}

		void OnActionSheet(Page sender, ActionSheetArguments arguments)
		{
			ScreenDialog dialog = null;
			var buttons = new[] { arguments.Destruction }.Concat(arguments.Buttons ?? Enumerable.Empty<string>()).Concat(new[] { arguments.Cancel });
			dialog = new ScreenDialog("ActionSheet", arguments.Title, null, buttons, button =>
			{
				dialog.IsOpen = false;
				arguments.SetResult(button);
			});
			AndroidHost.Screen.Show(dialog);
		}
	}
}
