/*
 * Declares a progress overlay with spinner, success, error and toast messages, and Dismiss to hide
 * it.
 */
namespace BelsaFen
{
    public interface IProgressHUD
    {
        void ShowSpinner();
        void ShowSpinner(string message);
        void ShowSuccess(string message);
        void ShowError(string message);
        void ShowToast(string message);
        void Dismiss();
    }
}
