/*
 * Request data for a numeric prompt: caption, initial value, lower and upper bound, step, decimal
 * places and whether null is allowed. Value is nullable although the constructor takes a non-null
 * decimal, so a null Value can only come from a later assignment. The constructor resets Chosen to
 * false.
 */
using Zendanix.Belmerel.Shared;

namespace DORRIVIK.Shared.VL
{
    public class BrowseNumericValueArgs : ViewRequestArgs
    {
        public BrowseNumericValueArgs(string caption, decimal value, decimal minvalue, decimal maxvalue, decimal step, int decimalplaces, bool allownull)
        {
            Caption = caption;
            Value = value;
            MaxValue = maxvalue;
            MinValue = minvalue;
            Step = step;
            DecimalPlaces = decimalplaces;
            AllowNull = allownull;
            Chosen = false;
        }

        public string Caption { get; set; }

        public decimal? Value { get; set; }

        public decimal MaxValue { get; set; }

        public decimal MinValue { get; set; }

        public decimal Step { get; set; }

        public int DecimalPlaces { get; set; }
        public bool AllowNull { get; set; }

        public bool Chosen { get; set; }
    }
}
