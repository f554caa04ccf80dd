/*
 * Shows spinner, success and error overlays through AndHUD on the Forms context, and long toasts
 * on the application context. XamarinForms.Context wraps the Forms context lookup.
 */
using System;
using AndroidHUD;
using Android.Runtime;
using Android.Content;
using Android.Widget;
using Android.Views;

[assembly: Xamarin.Forms.Dependency(typeof(BelsaFen.Droid.ProgressHUD_Android))]

namespace BelsaFen.Droid
{
    public class ProgressHUD_Android : IProgressHUD
    {
        public void ShowSpinner()
        {
            // No timeout is passed, so the spinner stays until Dismiss is called.
            AndHUD.Shared.Show(XamarinForms.Context(), null, -1, MaskType.Black);
        }
        public void ShowSpinner(string message)
        {
            AndHUD.Shared.Show(XamarinForms.Context(), message, -1, MaskType.Black);
        }
        public void ShowSuccess(string message)
        {
            // Success and error overlays close themselves after one second.
            AndHUD.Shared.ShowSuccessWithStatus(XamarinForms.Context(), message, MaskType.Black, TimeSpan.FromSeconds(1.0));
        }
        public void ShowError(string message)
        {
            AndHUD.Shared.ShowErrorWithStatus(XamarinForms.Context(), message, MaskType.Black, TimeSpan.FromSeconds(1.0));
        }
        public void ShowToast(string message)
        {
            // Uses the application context, so the toast needs no activity.
            Toast.MakeText(Android.App.Application.Context, message, ToastLength.Long).Show();
        }
        public void Dismiss()
        {
            AndHUD.Shared.Dismiss();
        }
    }

    public class XamarinForms
    {
        public static Context Context()
        {
            return Xamarin.Forms.Forms.Context;
        }
    }

}
