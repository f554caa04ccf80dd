/*
 * Asks for one line of text in an AlertDialog whose only view is an EditText from CreateEditText,
 * with buttons from CreateDialog. The overload without input starts the text empty and calls the
 * async overload. That overload attaches its own done handler after the dialog is shown. The
 * Action overload gives its handler to the builder, so done closes the dialog as usual.
 */
using System;
using System.Threading.Tasks;
using Android.App;
using Android.Content;
using Android.Text;
using Android.Widget;
using BelsaFen.Droid;
using Xamarin.Forms;

[assembly: Dependency(typeof(DialogueManager_Android))]

namespace BelsaFen.Droid
{
    /// <summary>
    /// Asks the user for one line of text in an AlertDialog with an EditText.
    /// </summary>
    public class DialogueManager_Android : IDialogueManager
    {
        public void ShowUserInputDialog(string title, string message, string cancelButtonTitle, string doneButtonTitle, Func<string, Task<bool>> asyncDoneActionWithUserInput, EntryInputType entryInputType = EntryInputType.Default)
        {
            // An empty string here gives the same empty field as CreateEditText's null check.
            ShowUserInputDialog(title, message, cancelButtonTitle, doneButtonTitle, "", asyncDoneActionWithUserInput, entryInputType);
        }

        /// <summary>
        /// The dialog stays open until the function returns true for the text entered.
        /// </summary>
        public void ShowUserInputDialog(string title, string message, string cancelButtonTitle, string doneButtonTitle, string input, Func<string, Task<bool>> asyncDoneActionWithUserInput, EntryInputType entryInputType = EntryInputType.Default)
        {
            var editText = CreateEditText(input, entryInputType);
            // No handler is passed here; the done button's Click handler is added below, after
            // Show.
            var dialog = CreateDialog(title, message, cancelButtonTitle, doneButtonTitle, editText, null);
            // Show must come first, because the dialog's buttons exist only once it is shown.
            dialog.Show();

            // A Click handler replaces the button's own one, so pressing done no longer closes the
            // dialog by itself.
            dialog.GetButton((int)DialogButtonType.Positive).Click += async (sender, e) =>
            {
                // The text is read when done is pressed; on false the dialog and the typed text
                // stay as they are.
                if (await asyncDoneActionWithUserInput(editText.Text))
                {
                    dialog.Dismiss();
                }
            };
        }

        public void ShowUserInputDialog(string title, string message, string cancelButtonTitle, string doneButtonTitle, Action<string> doneActionWithUserInput, EntryInputType entryInputType = EntryInputType.Default)
        {
            var editText = CreateEditText("", entryInputType);
            // The lambda reads editText.Text at click time, so it gets what the user typed, not
            // the initial empty text.
            var dialog = CreateDialog(title, message, cancelButtonTitle, doneButtonTitle, editText, (sender, e) => doneActionWithUserInput(editText.Text));
            dialog.Show();
        }

        private AlertDialog CreateDialog(string title, string message, string cancelButtonTitle, string doneButtonTitle, EditText editText, EventHandler<DialogClickEventArgs> doneHandler)
        {
            // The cancel button only closes the dialog.
            return new AlertDialog.Builder(Forms.Context)
                .SetTitle(title)
                .SetMessage(message)
                .SetView(editText)
                .SetNegativeButton(cancelButtonTitle, null)
                .SetPositiveButton(doneButtonTitle, doneHandler)
                .Create();
        }

        private EditText CreateEditText(string input, EntryInputType entryInputType)
        {
            var editText = new EditText(Forms.Context);
            // Null input becomes an empty field.
            editText.Text = input ?? "";

            // Email and Phone pick their keyboards; any other value, Default included, gets plain
            // text.
            switch (entryInputType)
            {
                case EntryInputType.Email:
                    editText.InputType = InputTypes.ClassText | InputTypes.TextVariationEmailAddress;
                    break;
                case EntryInputType.Phone:
                    editText.InputType = InputTypes.ClassPhone;
                    break;
                default:
                    editText.InputType = InputTypes.ClassText;
                    break;
            }
            return editText;
        }
    }
}
