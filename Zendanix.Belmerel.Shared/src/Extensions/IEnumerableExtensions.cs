/*
 * Small LINQ-style helpers: a ToArray that passes null through, copying the first few items into a
 * new list, joining items into one delimited string, and Max/Min that fall back to a default value
 * on empty input.
 */
using System;
using System.Collections;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using System.Text;

namespace Zendanix.Belmerel.Shared.Extensions
{
    public static class IEnumerableExtensions
    {
        /// <summary>
        /// A null sequence gives null instead of the exception ToArray would throw.
        /// </summary>
        public static T[] ToArrayNull<T>(this IEnumerable<T> e)
        {
            if (e == null)
            {
                return null;
            }

            return e.ToArray();
        }

        /// <summary>
        /// Copies at most count items into a new list, so the result does not follow later changes
        /// to the source. A count of zero or less yields an empty list.
        /// </summary>
        public static IEnumerable FirstX(this IEnumerable longlist, int count)
        {
            var shortlist = new List<object>();
            var enumerator = longlist.GetEnumerator();

            // count is tested before MoveNext, so the source is never advanced past the last item
            // that is taken.
            for (int i = 0; i < count && enumerator.MoveNext(); i++)
            {
                shortlist.Add(enumerator.Current);
            }
            (enumerator as IDisposable)?.Dispose();

            return shortlist;
        }

        public static IEnumerable<T> FirstX<T>(this IEnumerable<T> longlist, int count)
        {
            // The generic overload works the same way but disposes the enumerator through using.
            var shortlist = new List<T>();
            using (var enumerator = longlist.GetEnumerator())
            {
                for (int i = 0; i < count && enumerator.MoveNext(); i++)
                {
                    shortlist.Add(enumerator.Current);
                }
            }

            return shortlist;
        }

        /// <summary>
        /// Renders the items in the list delimited by a delimiter
        /// </summary>
        /// <param name="renderer">Rendering function, if null renders ToString()</param>
        public static string ToDelimitedString<TItem>(this IEnumerable<TItem> list, Func<TItem, string> renderer = null, string delimiter = ",")
        {
            if (delimiter == null)
            {
                throw new ArgumentNullException("delimiter");
            }

            if (renderer == null)
            {
                renderer = (x) => x.ToString();
            }

            var builder = new StringBuilder();

            foreach (var item in list)
            {
                // Every item is followed by the delimiter, and the trailing one is cut off below.
                // Items 1, 2, 3 with "," build "1,2,3," and return "1,2,3".
                builder.Append(renderer(item) + delimiter);
            }

            var result = builder.ToString();

            // An empty list leaves an empty string, which is returned as is with nothing to trim.
            if (!string.IsNullOrEmpty(result))
            {
                result = result.Substring(0, result.Length - delimiter.Length);
            }

            return result;
        }

        /// <summary>
        /// Returns Max value unless list is empty then returns default
        /// </summary>
        public static TValue MaxOrDefault<TItem, TValue>(this IEnumerable<TItem> list, Func<TItem, TValue> selector = null)
        {
            // The source is enumerated twice, once by Any and once by Max. Without a selector each
            // item is unboxed to TValue, which throws InvalidCastException when the item type
            // differs. An empty list returns default, for example 0 for int.
            if (list.Any())
            {
                return list.Max(selector ?? (x => (TValue)(object)x));
            }
            else
            {
                return default(TValue);
            }
        }

        /// <summary>
        /// Returns Min value unless list is empty then returns default
        /// </summary>
        public static TValue MinOrDefault<TItem, TValue>(this IEnumerable<TItem> list, Func<TItem, TValue> selector = null)
        {
            // Mirrors MaxOrDefault with Min: the source is enumerated twice, the same unboxing
            // rule applies, and empty input returns default.
            if (list.Any())
            {
                return list.Min(selector ?? (x => (TValue)(object)x));
            }
            else
            {
                return default(TValue);
            }
        }       
    }
}
