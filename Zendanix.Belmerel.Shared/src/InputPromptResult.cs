/*
 * Pairs whether OK was pressed with the entered text. Both are settable.
 */
namespace Zendanix.Belmerel.Shared
{
    public class InputPromptResult
    {
        public InputPromptResult(bool OKPressed, string text)
        {
            this.OKPressed = OKPressed;
            Text = text;
        }

        public bool OKPressed { get; set; }
        public string Text { get; set; }
    }
}
