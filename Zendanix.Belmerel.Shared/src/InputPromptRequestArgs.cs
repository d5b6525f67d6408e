/*
 * Holds an input prompt's message, label, starting text and multiline flag, plus a Result slot.
 * The constructors differ only in which values they take: omitted text becomes an empty string and
 * omitted multiline becomes false.
 */
namespace Zendanix.Belmerel.Shared
{
    using System;


    // Here we define the EventArgs / DataTemplate based request that is eventually triggered by the ViewModel.
    
    public class InputPromptRequestArgs : ViewRequestArgs
    {
        public InputPromptRequestArgs(string message, string label)
        {
            Message = message;
            Label = label;
            Text = string.Empty;
            Multiline = false;
        }

        public InputPromptRequestArgs(string message, string label, bool multiline)
        {
            Message = message;
            Label = label;
            Text = string.Empty;
            Multiline = multiline;
        }

        public InputPromptRequestArgs(string message, string label, string text, bool multiline)
        {
            Message = message;
            Label = label;
            Text = text;
            Multiline = multiline;
        }

        public string Message { get; set; }
        public string Label { get; set; }
        public string Text { get; set; }
        public bool Multiline { get; set; }
        /// <summary>
        /// No constructor sets this, so it starts at its type's default value until assigned.
        /// </summary>
        public MessageResult Result { get; set; }
    }
}
