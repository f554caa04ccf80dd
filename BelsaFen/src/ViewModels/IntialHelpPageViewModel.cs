/*
 * Help page view model that reuses BoatSetupWebViewModel, with the button labelled using the
 * localized "Next" text.
 */
using Xamarin.Forms;
namespace BelsaFen.ViewModels
{
    public class IntialHelpPageViewModel: BoatSetupWebViewModel
    {


        public IntialHelpPageViewModel()
        {
            ButtonText = Localization.AppStrings.Next;
        }




    }
}
