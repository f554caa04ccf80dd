/*
 * Declares text-input dialogs whose done callback receives the entered text, with the keyboard
 * kind chosen by EntryInputType.
 */
using System;
using System.Threading.Tasks;

namespace BelsaFen
{
    public enum EntryInputType
    {
        Default,
        Email,
        Phone
    }

    public interface IDialogueManager
    {
        void ShowUserInputDialog(string title, string message, string cancelButtonTitle, string doneButtonTitle, Func<string, Task<bool>> asyncDoneActionWithUserInput, EntryInputType entryInputType = EntryInputType.Default);
        /// <summary>
        /// Same as the first overload, but input supplies the entry's starting text.
        /// </summary>
        void ShowUserInputDialog(string title, string message, string cancelButtonTitle, string doneButtonTitle, string input, Func<string, Task<bool>> asyncDoneActionWithUserInput, EntryInputType entryInputType = EntryInputType.Default);
        /// <summary>
        /// Variant with a plain callback that returns nothing, so it cannot send back a result.
        /// </summary>
        void ShowUserInputDialog(string title, string message, string cancelButtonTitle, string doneButtonTitle, Action<string> doneActionWithUserInput, EntryInputType entryInputType = EntryInputType.Default);
    }
}
