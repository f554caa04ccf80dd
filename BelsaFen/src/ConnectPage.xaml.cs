/*
 * Runs the connect screen. It starts with a searching view and then replaces its whole content
 * with whatever view the view model raises. The view model comes from the binding context. Its
 * events, connectivity changes and the app's "OnResume" message are wired when the page appears
 * and unwired when it disappears, so the binding context must be set before the page first
 * appears. Connectivity changes reach the view model only while the app is in the foreground.
 */
using System;
using Plugin.Connectivity;
using Plugin.Connectivity.Abstractions;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

using BelsaFen.Localization;

namespace BelsaFen
{
	[XamlCompilation(XamlCompilationOptions.Compile)]
	public partial class ConnectPage : ContentPage
	{
        private ConnectViewModel connectVM;

        public ConnectPage ()
		{
			InitializeComponent ();
            Title = AppStrings.ConnectPageTitle;
            Content = new SearchingDevicesView();
        }

        protected override void OnAppearing()
        {
            base.OnAppearing();
            // connectVM stays null until OnBindingContextChanged assigns it, so appearing without
            // a ConnectViewModel binding context throws here.
            connectVM.ViewChanged += ChangeContentView;
            connectVM.OnAppearing();
            CrossConnectivity.Current.ConnectivityChanged += ConnectivityChanged;
            MessagingCenter.Subscribe<App>(this, "OnResume", (app) => AppOnResume(app));
        }

        protected override void OnDisappearing()
        {
            base.OnDisappearing();
            connectVM.ViewChanged -= ChangeContentView;
            connectVM.OnDisappearing();
            CrossConnectivity.Current.ConnectivityChanged -= ConnectivityChanged;
            MessagingCenter.Unsubscribe<App>(this, "OnResume");
        }

        protected override void OnBindingContextChanged()
        {
            base.OnBindingContextChanged();
            // The as-cast gives null when the binding context is not a ConnectViewModel.
            this.connectVM = this.BindingContext as ConnectViewModel;
        }

        private void ChangeContentView(View showContent)
        {
            // Content is set on the main thread, so ViewChanged can be raised from any thread.
            Device.BeginInvokeOnMainThread(() =>
            {
                this.Content = showContent;
            });
        }


        void ConnectivityChanged(object sender, ConnectivityChangedEventArgs e)
        {
			if ((Application.Current as App).isInForeground)
            {
                connectVM.ConnectivityChanged();
            }
		}

		void AppOnResume(App app)
		{
			connectVM.AppOnResume (app);
		}
	}
}
