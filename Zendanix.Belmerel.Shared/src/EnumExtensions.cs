using System;
using System.Linq;
using System.Reflection;

namespace Zendanix.Belmerel.Shared
{
    public static class EnumExtensions
    {
        /// <summary>
        /// Get string value from enum
        /// </summary>
        public static string GetStringValue(this Enum value)
        {
            // Get the type
            string result = null;
            // A null value throws here.
            Type type = value.GetType();

            // Get fieldinfo for this type
            var fieldInfo = type.GetRuntimeField(value.ToString());

            // Get the stringvalue attributes
            StringValueAttribute[] attribs = null;
            if(fieldInfo != null)
            {
                // Only the first attribute is used. Flag combinations or undefined values have no
                // field and yield null.
                attribs = ((fieldInfo.GetCustomAttributes(typeof(StringValueAttribute), false) as StringValueAttribute[]));
            }

            // Return the first if there was a match.
            if(attribs != null)
            {
                result = attribs.Length == 0 ? null : attribs[0].StringValue;
            }


            return result;
        }


        /// <summary>
        /// Returns default(T) when there is no attribute or when the value is not a T; no
        /// conversion is attempted, so a stored int is not read as a long.
        /// </summary>
        public static T GetObjectValue<T>(this Enum value)
        {
            T result = default(T);
            // Get the type
            Type type = value.GetType();

            // Get fieldinfo for this type
            var fieldInfo = type.GetRuntimeField(value.ToString());

            // Get the objectvalue attributes
            ObjectValueAttribute[] attribs = null;
            if (fieldInfo != null)
            {
                attribs = ((fieldInfo.GetCustomAttributes(typeof(ObjectValueAttribute), false) as ObjectValueAttribute[]));
            }

            // Return the first if there was a match.
            if (attribs != null)
            {
                if (attribs.Length > 0 && attribs[0].ObjectValue is T)
                {
                    result = (T)attribs[0].ObjectValue;
                }
            }


            return result;
        }
    }
}
