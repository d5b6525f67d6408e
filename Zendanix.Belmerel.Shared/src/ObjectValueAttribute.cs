/*
 * Holds an arbitrary object on a code element; EnumExtensions.GetObjectValue reads it back from
 * enum members.
 */
using System;

namespace Zendanix.Belmerel.Shared
{
    public class ObjectValueAttribute : Attribute
    {
        public ObjectValueAttribute(object value)
        {
            this.ObjectValue = value;
        }


        public object ObjectValue { get; protected set; }
    }
}
