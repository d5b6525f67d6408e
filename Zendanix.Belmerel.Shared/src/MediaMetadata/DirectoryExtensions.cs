/*
 * Reads single tags from a MetadataExtractor directory as nullable values. Each method throws on a
 * null directory, returns null when the tag is absent, and otherwise reads and converts the stored
 * value.
 */
using System;
using MetadataExtractor;
using Zendanix.Belmerel.Shared.Extensions;

namespace Zendanix.Belmerel.Shared.MediaMetadata
{
    public static class DirectoryExtensions
    {
        public static double? ExtractDouble(this MetadataExtractor.Directory directory, int tagType)
        {
            if (directory == null)
            {
                throw new ArgumentNullException("directory");
            }

            if (directory.ContainsTag(tagType))
            {
                // A tag that is present is read as a rational and then turned into a double.
                return directory.GetRational(tagType).ToDouble();
            }

            return null;
        }

        public static DateTime? ExtractDateTime(this MetadataExtractor.Directory directory, int tagType)
        {
            if (directory == null)
            {
                throw new ArgumentNullException("directory");
            }

            if (!directory.ContainsTag(tagType))
            {
                return null;
            }

            // A tag that is present is read through the library's own DateTime conversion.
            return directory.GetDateTime(tagType);
        }

        public static int? ExtractInt(this MetadataExtractor.Directory directory, int tagType)
        {
            if (directory == null)
            {
                throw new ArgumentNullException("directory");
            }

            if (!directory.ContainsTag(tagType))
            {
                return null;
            }

            // The stored object goes through ConvertToInt. A boxed int is returned directly, other
            // values are parsed from their text, and null comes back when that text is not an
            // integer.
            var obj = directory.GetObject(tagType);

            if (obj == null)
            {
                return null;
            }

            return obj.ConvertToInt();
        }

        public static string ExtractString(this MetadataExtractor.Directory directory, int tagType)
        {
            if (directory == null)
            {
                throw new ArgumentNullException("directory");
            }

            if (!directory.ContainsTag(tagType))
            {
                return null;
            }

            // Uses the stored object's ToString, so a value that is not a string comes back in its
            // default text form.
            return directory.GetObject(tagType).ToString();
        }
    }
}
