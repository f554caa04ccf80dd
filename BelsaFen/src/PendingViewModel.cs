/*
 * View model for the pending tab; adds nothing to BaseViewModel.
 */
using Xamarin.Forms;
using BelsaFen.Localization;
using BelsaFen.Views;
using Plugin.Connectivity;

namespace BelsaFen
{
    public class PendingViewModel : BaseViewModel
    {
        public PendingViewModel()
        {

        }
    }
}
