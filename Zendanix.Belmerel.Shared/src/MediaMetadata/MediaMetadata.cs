/*
 * Wraps the metadata directories read from an image and exposes the first directory of each common
 * JPEG and Exif kind, plus GPS position in decimal form. Each directory property scans the list on
 * access and returns null when no directory of that kind exists. The Extract methods read the GPS
 * directory, require both a value tag and its reference tag, and return null when either is
 * missing or unreadable.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using MetadataExtractor.Formats.Exif;
using MetadataExtractor.Formats.Jpeg;
using Zendanix.Belmerel.Shared.Extensions;

namespace Zendanix.Belmerel.Shared.MediaMetadata
{
    public class MediaMetadata
    {
        /// <summary>
        /// Keeps the directories in the order they were supplied. OfType preserves that order, so
        /// FirstOrDefault picks the earliest directory when a kind appears more than once.
        /// </summary>
        private List<MetadataExtractor.Directory> _directories = new List<MetadataExtractor.Directory>();

        // ctor
        public MediaMetadata(IEnumerable<MetadataExtractor.Directory> directories)
        {
            _directories.Clear();
            // AddRange copies the items, so later changes to the source collection do not affect
            // this instance. A null argument throws ArgumentNullException.
            _directories.AddRange(directories);
        }

        public JpegDirectory JpegDirectory
        {
            get
            {
                return _directories.OfType<JpegDirectory>().FirstOrDefault();
            }
        }

        public JpegCommentDirectory JpegCommentDirectory
        {
            get
            {
                return _directories.OfType<JpegCommentDirectory>().FirstOrDefault();
            }
        }

        public ExifIfd0Directory ExifIfd0Directory
        {
            get
            {
                return _directories.OfType<ExifIfd0Directory>().FirstOrDefault();
            }
        }

        public ExifSubIfdDirectory ExifSubIfdDirectory
        {
            get
            {
                return _directories.OfType<ExifSubIfdDirectory>().FirstOrDefault();
            }
        }

        public GpsDirectory GpsDirectory
        {
            get
            {
                return _directories.OfType<GpsDirectory>().FirstOrDefault();
            }
        }

        public ExifThumbnailDirectory ThumbnailDirectory
        {
            get
            {
                return _directories.OfType<ExifThumbnailDirectory>().FirstOrDefault();
            }
        }
        
        public double? ExtractGpsLatitude()
        {
            // GpsDirectory rescans the list on every read, including each use within this method.
            if (GpsDirectory != null)
            {
                if (GpsDirectory.ContainsTag(GpsDirectory.TagLatitude) && GpsDirectory.ContainsTag(GpsDirectory.TagLatitudeRef))
                {
                    var latitude = GpsDirectory.GetObject(GpsDirectory.TagLatitude);

                    if (latitude == null)
                    {
                        return null;
                    }

                    // The value must be stored as a Rational array. Any other form returns null.
                    var rationals = latitude as MetadataExtractor.Rational[];

                    if (rationals == null)
                    {
                        return null;
                    }

                    var latitudeRef = GpsDirectory.GetObject(GpsDirectory.TagLatitudeRef)?.ToString().Trim();

                    // Degrees, minutes and seconds are summed: [45, 30, 36] gives 45 + 30/60 +
                    // 36/3600 = 45.51. A one- or two-element array uses only the parts it has.
                    var lat = rationals[0].ToDouble();

                    if (rationals.Length > 1)
                    {
                        lat += rationals[1].ToDouble() / 60.0;
                    }

                    if (rationals.Length > 2)
                    {
                        lat += rationals[2].ToDouble() / 3600.0;
                    }

                    // Only an exact "N" after trimming keeps the sign. "S", a lower-case "n" or a
                    // null reference makes the value negative, so 45.51 with "S" returns -45.51.
                    lat = lat * (latitudeRef == "N" ? 1.0 : -1.0);
                    return lat;
                }
            }

            return null;
        }

        public double? ExtractGpsLongitude()
        {
            if (GpsDirectory != null)
            {
                if (GpsDirectory.ContainsTag(GpsDirectory.TagLongitude) && GpsDirectory.ContainsTag(GpsDirectory.TagLongitudeRef))
                {
                    var longitude = GpsDirectory.GetObject(GpsDirectory.TagLongitude);

                    if (longitude == null)
                    {
                        return null;
                    }

                    var rationals = longitude as MetadataExtractor.Rational[];

                    if (rationals == null)
                    {
                        return null;
                    }

                    var longitudeRef = GpsDirectory.GetObject(GpsDirectory.TagLongitudeRef)?.ToString().Trim();

                    // Same degree, minute, second sum as latitude.
                    var lon = rationals[0].ToDouble();

                    if (rationals.Length > 1)
                    {
                        lon += rationals[1].ToDouble() / 60.0;
                    }

                    if (rationals.Length > 2)
                    {
                        lon += rationals[2].ToDouble() / 3600.0;
                    }

                    // Only an exact "E" stays positive. "W" or anything else flips the sign, so
                    // 9.2 with "W" returns -9.2.
                    lon = lon * (longitudeRef == "E" ? 1.0 : -1.0);
                    return lon;
                }
            }

            return null;
        }

        public double? ExtractGpsAltitude()
        {
            if (GpsDirectory != null)
            {
                if (GpsDirectory.ContainsTag(GpsDirectory.TagAltitude) && GpsDirectory.ContainsTag(GpsDirectory.TagAltitudeRef))
                {
                    var altitude = GpsDirectory.GetObject(GpsDirectory.TagAltitude);

                    // ConvertToDouble returns a boxed double directly and otherwise parses the
                    // object's text, giving null when that text is not a number.
                    var value = altitude.ConvertToDouble();

                    var altitudeRef = GpsDirectory.GetObject(GpsDirectory.TagAltitudeRef).ConvertToInt();

                    if (value != null && altitudeRef != null)
                    {
                        // In Exif an altitude reference of 1 means below sea level, so 120 with
                        // reference 1 returns -120. Any other reference, 0 included, keeps the
                        // value positive.
                        int sign = (altitudeRef == 1) ? -1 : 1;
                        return value * sign; 
                    }
                }
            }

            return null;
        }
    }
}
