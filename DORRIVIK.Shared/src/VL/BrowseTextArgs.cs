/*
 * Request data for a text prompt with caption, label, initial text and hint; the optional
 * constructor arguments default to no hint, single line and editable. Chosen starts false, and
 * Text is settable so an entered value can be written back.
 */
using Zendanix.Belmerel.Shared;

namespace DORRIVIK.Shared.VL
{
    public class BrowseTextArgs : ViewRequestArgs
    {
        public BrowseTextArgs(string caption, string label, string text,string hint=null,bool multiline=false,bool ronly=false)
        {
            Caption = caption;
            Label = label;
            Text = text;
            Hint = hint;
            Multiline = multiline;
            ReadOnly = ronly;
        }

        public string Caption { get; set; }

        public string Hint { get; set; }

        public string Label { get; set; }

        public string Text { get; set; }

        public bool Chosen = false;

        public bool Multiline { get; set; }
        public bool ReadOnly { get; set; }

    }
}
