/*
 * Converts loosely typed values, such as data record fields where DBNull counts as null, into
 * nullable primitives, and reads, writes or invokes members by reflection. Each ConvertTo method
 * follows the same pattern: null or DBNull gives null, a boxed value of the exact type is returned
 * as is, and other values are parsed from their ToString text, with null on failure. The property
 * readers walk dotted paths. Every segment before the last goes through GetReferencePropertyValue,
 * and the last is read and then converted or checked. InvokeMethod relies on GetAllMethods to find
 * non-public and inherited methods.
 */
using System;
using System.Linq;
using System.Reflection;

namespace Zendanix.Belmerel.Shared.Extensions
{
    public static class ObjectExtensions
    {
        /// <summary>
        /// Converte un oggetto in int. Può essere nullable
        /// </summary>
        public static int? ConvertToInt(this object o)
        {
            // DBNull.Value is treated like null, so empty database fields come back as null.
            if (o == System.DBNull.Value || o == null)
            {
                return null;
            }

            // A boxed int is returned directly, without a round trip through text.
            if (o is Int32)
            {
                return (Int32)o;
            }

            Int32 result;

            // Other values go through their text. A boxed long 5 becomes "5" and then 5, while
            // "4.2", "abc" or a number outside the int range gives null.
            if (Int32.TryParse(o.ToString(), out result))
            {
                return result;
            }

            return null;
        }

        /// <summary>
        /// Converte un oggetto in double.
        /// </summary>
        public static double? ConvertToDouble(this object o)
        {
            if (o == System.DBNull.Value || o == null)
            {
                return null;
            }

            // Only a boxed double skips parsing. A float or an int is turned into text and then
            // parsed.
            if (o is double)
            {
                return (double)o;
            }

            double result;

            // double.TryParse uses the current culture, so whether "1.5" or "1,5" parses depends
            // on that culture.
            if (double.TryParse(o.ToString(), out result))
            {
                return result;
            }

            return null;
        }

        /// <summary>
        /// Converte un oggetto in decimal.
        /// </summary>
        public static decimal? ConvertToDecimal(this object o)
        {
            if (o == System.DBNull.Value || o == null)
            {
                return null;
            }

            if (o is decimal)
            {
                return (decimal)o;
            }

            decimal result;

            // As with double, the text is parsed with the current culture's decimal separator.
            if (decimal.TryParse(o.ToString(), out result))
            {
                return result;
            }
            else
            {
                return null;
            }
        }

        /// <summary>
        /// Converte un oggetto in bool.
        /// </summary>
        public static bool? ConvertToBool(this object o)
        {
            if (o == System.DBNull.Value || o == null)
            {
                return null;
            }

            if (o is bool)
            {
                return (bool)o;
            }

            bool result;

            // bool.TryParse accepts "true" and "false" in any letter case, with surrounding white
            // space. Text such as "1" or "yes" gives null.
            if (bool.TryParse(o.ToString(), out result))
            {
                return result;
            }

            return null;
        }

        /// <summary>
        /// Converte un oggetto in string. Ritorna null se non è convertibile.
        /// </summary>
        public static string ConvertToString(this object o)
        {
            if (o == System.DBNull.Value || o == null)
            {
                return null;
            }

            // No parsing or ToString happens here, so any value that is not a string, such as a
            // boxed 5, returns null.
            if (o is string)
            {
                return (string)o;
            }

            return null;
        }

        /// <summary>
        /// Converte un oggetto in Guid. Ritorna null se non è convertibile.
        /// </summary>
        public static Guid? ConvertToGuid(this object o)
        {
            if (o == System.DBNull.Value || o == null)
            {
                return null;
            }

            if (o is Guid)
            {
                return (Guid)o;
            }

            Guid result;

            // Text that is not a valid Guid form gives null.
            if (Guid.TryParse(o.ToString(), out result))
            {
                return result;
            }

            return null;
        }

        /// <summary>
        /// Converte un oggetto in DateTime. Ritorna null se non è convertibile.
        /// </summary>
        public static DateTime? ConvertToDateTime(this object o)
        {
            if (o == System.DBNull.Value || o == null)
            {
                return null;
            }

            if (o is DateTime)
            {
                return (DateTime)o;
            }

            DateTime result;

            // The text is parsed with the current culture's date formats.
            if (DateTime.TryParse(o.ToString(), out result))
            {
                return result;
            }

            return null;
        }

        /// <summary>
        /// Converte un oggetto in DateTimeOffset. Ritorna null se non è convertibile.
        /// </summary>
        public static DateTimeOffset? ConvertToDateTimeOffset(this object o)
        {
            if (o == System.DBNull.Value || o == null)
            {
                return null;
            }

            if (o is DateTimeOffset)
            {
                return (DateTimeOffset)o;
            }

            DateTimeOffset result;

            // As with DateTime, the text is parsed with the current culture, and any offset
            // written in the text is kept.
            if (DateTimeOffset.TryParse(o.ToString(), out result))
            {
                return result;
            }

            return null;
        }

        /// <summary>
        /// Converte un oggetto in EnumValue. Ritorna null se non è convertibile.
        /// </summary>
        public static TEnum? ConvertToEnum<TEnum>(this object o) where TEnum : struct
        {
            if (o == System.DBNull.Value || o == null)
            {
                return null;
            }

            TEnum result;

            // This overload of Enum.TryParse is case-sensitive. It accepts a member name or a
            // numeric string, and a numeric string parses even if no member has that value. A
            // boxed TEnum value round-trips through its name.
            if (Enum.TryParse<TEnum>(o.ToString(), out result))
            {
                return result;
            }

            return null;
        }

        /// <summary>
        /// Usa la reflection per controllare se l'oggetto ha una proprietà
        /// </summary>
        public static bool HasProperty(this object o, string propertyname)
        {
            // Passing null as the type means any property with this name counts.
            return HasProperty(o, propertyname, null);
        }

        /// <summary>
        /// Usa la reflection per controllare se l'oggetto ha una proprietà di un tipo specifico
        /// </summary>
        public static bool HasProperty(this object o, string propertyname, Type propertytype)
        {
            // GetProperty with only a name searches public properties, instance or static, so a
            // non-public property reports false.
            var propertyInfo = o.GetType().GetProperty(propertyname);

            if (propertyInfo == null)
            {
                return false;
            }

            // The type must match exactly: an int property does not match typeof(int?) or
            // typeof(object).
            if (propertyInfo.PropertyType == propertytype || propertytype == null)
            {
                return true;
            }
            else
            {
                return false;
            }
        }

        /// <summary>
        /// Restituisce il valore di una struct primitiva per un oggetto usando la reflection.
        /// </summary>
        public static T? GetValuePropertyStructValue<T>(this object o, string propertyname) where T : struct
        {
            if (o == null)
            {
                return null;
            }

            if (string.IsNullOrEmpty(propertyname))
            {
                throw new ArgumentNullException(propertyname);
            }

            // A path such as "Owner.Address.Number" is split into segments. Earlier segments are
            // resolved one at a time, and the last one is read and converted.
            var parts = propertyname.Split('.');

            object current = o;

            for (int i = 0; i < parts.Length; i++)
            {
                var part = parts[i];

                if (i == parts.Length - 1)
                {
                    // Property ultima
                    var propertyInfo = current.GetType().GetProperty(part);

                    // The last segment is looked up among public properties only, while earlier
                    // segments also reach non-public ones. A missing last property throws instead
                    // of returning null.
                    if (propertyInfo == null)
                    {
                        throw new MissingMemberException("Property " + part + " not found.");
                    }

                    var result = propertyInfo.GetValue(current);

                    // The branches are tried in a fixed order: int, DateTime, DateTimeOffset,
                    // double, decimal, bool, Guid, string, then enum. The first match picks the
                    // converter. A value that fails to convert, such as the text "abc" read as
                    // int, returns null rather than throwing.
                    if (typeof(T).IsAssignableFrom(typeof(int)) || typeof(T).IsAssignableFrom(typeof(int?)))
                    {
                        // The converter's nullable result is boxed and then unboxed to T?, which
                        // works because T is the same underlying type.
                        return (T?)(object)result.ConvertToInt();
                    }

                    if (typeof(T).IsAssignableFrom(typeof(DateTime)) || typeof(T).IsAssignableFrom(typeof(DateTime?)))
                    {
                        return (T?)(object)result.ConvertToDateTime();
                    }

                    if (typeof(T).IsAssignableFrom(typeof(DateTimeOffset)) || typeof(T).IsAssignableFrom(typeof(DateTimeOffset?)))
                    {
                        return (T?)(object)result.ConvertToDateTimeOffset();
                    }

                    if (typeof(T).IsAssignableFrom(typeof(double)) || typeof(T).IsAssignableFrom(typeof(double?)))
                    {
                        return (T?)(object)result.ConvertToDouble();
                    }

                    if (typeof(T).IsAssignableFrom(typeof(decimal)) || typeof(T).IsAssignableFrom(typeof(decimal?)))
                    {
                        return (T?)(object)result.ConvertToDecimal();
                    }

                    if (typeof(T).IsAssignableFrom(typeof(bool)) || typeof(T).IsAssignableFrom(typeof(bool?)))
                    {
                        return (T?)(object)result.ConvertToBool();
                    }

                    if (typeof(T).IsAssignableFrom(typeof(Guid)) || typeof(T).IsAssignableFrom(typeof(Guid?)))
                    {
                        return (T?)(object)result.ConvertToGuid();
                    }

                    if (typeof(T).IsAssignableFrom(typeof(string)))
                    {
                        return (T?)(object)result.ConvertToString();
                    }

                    // Enum targets are recognised because they derive from Enum, and they are
                    // handled by ConvertToEnum.
                    if (typeof(Enum).IsAssignableFrom(typeof(T)))
                    {
                        return (T?)(object)result.ConvertToEnum<T>();
                    }

                    // A target with no branch, such as long or float, throws here. The message
                    // carries the value, the property name and the target type.
                    throw new NotImplementedException(string.Format("Could not convert value '{0}' of property '{1}' to '{2}'.", result != null ? result.ToString() : "(null)", part, typeof(T).FullName));
                }
                else
                {
                    // A null value partway along the path makes the whole result null. For
                    // example, "Owner.Age" with a null Owner returns null.
                    current = current.GetReferencePropertyValue<object>(part);

                    if (current == null)
                    {
                        return null;
                    }
                }
            }

            throw new InvalidOperationException();
        }

        /// <summary>
        /// Restituisce il valore di una property reference per un oggetto usando la reflection.
        /// </summary>
        public static T GetReferencePropertyValue<T>(this object o, string propertyname) where T : class
        {
            if (o == null)
            {
                return null;
            }

            if (string.IsNullOrEmpty(propertyname))
            {
                throw new ArgumentNullException(propertyname);
            }

            var parts = propertyname.Split('.');

            object current = o;

            for (int i = 0; i < parts.Length; i++)
            {
                var part = parts[i];

                // Every segment searches both public and non-public instance properties. Static
                // properties are not included.
                var propertyInfo = current.GetType().GetProperty(part, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);

                // A missing segment returns null here instead of throwing, unlike
                // GetValuePropertyStructValue and GetStringPropertyValue.
                if (propertyInfo == null)
                {
                    return null;
                }

                // On the last segment, the as cast turns a value of any other type into null.
                if (i == parts.Length - 1)
                {
                    // Property ultima
                    return propertyInfo.GetValue(current) as T;
                }

                // This call has a single segment, so it just reads the property found above and
                // returns its value. "Owner.Name" reads Owner this way, then reads Name on it in
                // the next pass.
                current = current.GetReferencePropertyValue<object>(part);

                if (current == null)
                {
                    return null;
                }
            }

            throw new InvalidOperationException();
        }

        /// <summary>
        /// Imposta il valore di una proprietà pubblica di un oggetto.
        /// </summary>
        public static void SetPropertyValue<T>(this object o, string propertyname, T value)
        {
            // Unlike the getters, a null target throws instead of returning null.
            if (o == null)
            {
                throw new ArgumentNullException("o");
            }

            // The name is used as given and is not split, so "Owner.Name" finds no property and
            // throws MissingMemberException. Only public properties are found.
            var propertyInfo = o.GetType().GetProperty(propertyname);

            if (propertyInfo == null)
            {
                throw new MissingMemberException();
            }

            // PropertyInfo.SetValue throws ArgumentException when the value cannot be assigned to
            // the property's type.
            propertyInfo.SetValue(o, value);
        }

        /// <summary>
        /// Restituisce il valore string di una proprietà di un oggetto. ritorna null per valori null
        /// </summary>
        public static string GetStringPropertyValue(this object o, string propertyname)
        {
            if (o == null)
            {
                return null;
            }

            if (string.IsNullOrEmpty(propertyname))
            {
                throw new ArgumentNullException(propertyname);
            }

            var parts = propertyname.Split('.');

            object current = o;

            for (int i = 0; i < parts.Length; i++)
            {
                var part = parts[i];

                // Property ultima
                if (i == parts.Length - 1)
                {
                    var propertyInfo = current.GetType().GetProperty(part);

                    if (propertyInfo == null)
                    {
                        throw new MissingMemberException();
                    }

                    var result = propertyInfo.GetValue(current);

                    // A string is returned and null maps to null. Any other type, such as an int,
                    // matches neither branch, so the loop ends and the throw after it fires.
                    if (result is string)
                    {
                        return (string)result;
                    }
                    else if (result == null)
                    {
                        return null;
                    }
                }
                else
                {
                    // Intermediate segments may be non-public, and a null along the way returns
                    // null.
                    current = current.GetReferencePropertyValue<object>(part);

                    if (current == null)
                    {
                        return null;
                    }
                }
            }

            // Reached when the last value is neither a string nor null, for example an int
            // property.
            throw new InvalidOperationException();
        }

        /// <summary>
        /// Restituisce il valore string di una proprietà di un oggetto. ritorna null per valori null o in caso di errore
        /// </summary>
        public static string GetStringPropertyValueOrNull(this object o, string propertyname)
        {
            // Walks the path exactly like GetStringPropertyValue. Every exception inside is
            // swallowed and turned into null, including a missing member, an empty name and a
            // value that is not a string.
            try
            {
                if (o == null)
                {
                    return null;
                }

                if (string.IsNullOrEmpty(propertyname))
                {
                    throw new ArgumentNullException(propertyname);
                }

                var parts = propertyname.Split('.');

                object current = o;

                for (int i = 0; i < parts.Length; i++)
                {
                    var part = parts[i];

                    // Property ultima
                    if (i == parts.Length - 1)
                    {
                        var propertyInfo = current.GetType().GetProperty(part);

                        if (propertyInfo == null)
                        {
                            throw new MissingMemberException();
                        }

                        var result = propertyInfo.GetValue(current);

                        if (result is string)
                        {
                            return (string)result;
                        }
                        else if (result == null)
                        {
                            return null;
                        }
                    }
                    else
                    {
                        current = current.GetReferencePropertyValue<object>(part);

                        if (current == null)
                        {
                            return null;
                        }
                    }
                }

                // A value that is not a string ends up here and is caught just below.
                throw new InvalidOperationException();
            }
            catch
            {
            }

            return null;
        }

        /// <summary>
        /// Invoca un metodo (anche privato) di un oggetto usando la reflection.
        /// </summary>
        public static object InvokeMethod(this object o, string methodName, params object[] args)
        {
            if (o == null)
            {
                throw new ArgumentNullException("o");
            }

            // GetAllMethods gathers public and non-public instance methods from the type and all
            // its base types, so static methods are not found. The first method with a matching
            // name is taken without checking its parameters, so among overloads the list order
            // decides.
            var methodInfo = o.GetType().GetAllMethods().FirstOrDefault(x => x.Name == methodName);

            if (methodInfo == null)
            {
                throw new MissingMethodException();
            }

            // Invoke throws TargetParameterCountException when the number of args differs from the
            // method's parameters. An exception thrown by the method itself comes back wrapped in
            // TargetInvocationException.
            return methodInfo.Invoke(o, args);
        }
    }
}
