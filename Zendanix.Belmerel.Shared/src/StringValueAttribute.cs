/*
 * Attribute that attaches one string to a code element, read back through StringValue.
 */
using System;

namespace Zendanix.Belmerel.Shared
{
    public class StringValueAttribute : Attribute
    {
        public string StringValue { get; protected set; }

        public StringValueAttribute(string value)
        {
            StringValue = value;
        }
    }
}
