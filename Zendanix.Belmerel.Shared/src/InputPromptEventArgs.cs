/*
 * Holds the text, caption and password-mode flag of an input prompt as a view request. All three
 * stay settable after construction.
 */
namespace Zendanix.Belmerel.Shared
{
    public class InputPromptEventArgs : ViewRequestArgs
    {
        public InputPromptEventArgs(string text, string caption, bool passwordMode)
        {
            Caption = caption;
            Text = text;
            PasswordMode = passwordMode;
        }

        public string Caption { get; set; }
        public string Text { get; set; }
       
        public bool PasswordMode { get; set; }
    }
}
