/*
 * Describes a dialog with a required title and message, a left button that defaults to the
 * localized OK text, and an optional right button. The constructor sets ShowRightButton from
 * whether a right-button label was given.
 */
using TelbeRia.Strings;

namespace TelbeRia.Services
{
    public record DialogParameter
    {
        public string Title { get; init; }
        public string Message { get; init; }
        public string LeftButtonText { get; init; }
        public string? RightButtonText { get; init; }
        public bool ShowRightButton { get; init; }

        public DialogParameter(string Title, string Message, string? LeftButtonText = null, string? RightButtonText = null)
        {
            this.Title = Title;
            this.Message = Message;
            this.LeftButtonText = LeftButtonText ?? ApplicationString.Ok;
            // A null, empty or whitespace-only label hides the right button and leaves
            // RightButtonText null.
            if (string.IsNullOrWhiteSpace(RightButtonText))
            {
                ShowRightButton = false;
            }
            else
            {
                ShowRightButton = true;
                this.RightButtonText = RightButtonText;
            }
        }
    }

}
