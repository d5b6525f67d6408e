/*
 * Decodes images into Android bitmaps from streams or Base64 text, rotating them according to the
 * EXIF orientation tag, and scales bitmaps to a target pixel count. The stream decoders read
 * metadata from an in-memory copy, rewind the original stream, then decode from it. A rotated
 * result is a new bitmap, and the unrotated one is disposed. The string overloads convert Base64
 * to bytes and pass them to the stream overloads.
 */
using System;
using Android.Graphics;
using System.IO;
using System.Threading.Tasks;
using Zendanix.Belmerel.Shared.MediaMetadata;
using Zendanix.Belmerel.Shared.Extensions;
using MetadataExtractor.Formats.Exif;

namespace Zendanix.Belmerel.Android
{
    public static class BitmapMisc
    {
        /// <summary>
        /// Resize the Bitmap to a specific size.
        /// </summary>
        /// <param name="originalimage">Input Bitmap object</param>
        /// <param name="targetmpx">The desired size of the image</param>
        /// <returns>The resized Bitmap</returns>
        public static Bitmap ResizeBitmap(Bitmap originalimage, double targetmpx, bool onlydownsize)
        {
            Bitmap resizedImage;

            var currentmpx = (originalimage.Width * originalimage.Height) / 1000000.0;

            var factor = Math.Sqrt(targetmpx / currentmpx);

            if (factor > 1 && onlydownsize)
            {
                resizedImage = Bitmap.CreateBitmap(originalimage);
            }
            else
            {
                // Casting to int truncates, so a side of 3001 at a factor of 0.5 becomes 1500.
                resizedImage = Bitmap.CreateScaledBitmap(originalimage, (int)(originalimage.Width * factor), (int)(originalimage.Height * factor), false);
            }

            return resizedImage;
        }

        /// <summary>
        /// The stream must be seekable, since it is read once for metadata and again for decoding.
        /// A failure while reading metadata is treated as no rotation rather than as an error.
        /// </summary>
        public static async Task<Bitmap> DecodeBitmapAsync(Stream imagedata)
        {
            var degrees = 0f;
            try
            {
                using (var tmpstream = new MemoryStream())
                {
                    await imagedata.CopyToAsync(tmpstream);
                    // Rewinds both streams: the original for the decode below, and the copy for
                    // the metadata reader.
                    imagedata.Seek(0, SeekOrigin.Begin);
                    tmpstream.Seek(0, SeekOrigin.Begin);
                    //Parse metadata
                    var metadata = MediaMetadataReader.ReadMetadata(tmpstream);
                    var orientation = metadata.ExifIfd0Directory?.ExtractInt(ExifDirectoryBase.TagOrientation);

                    if (orientation.HasValue == true)
                    {
                        // Only the four listed orientation values set a rotation; any other value
                        // leaves the image unrotated.
                        switch (orientation.Value)
                        {
                            case 1: //ExifInterface.OrientationNormal:
                                degrees = 0;
                                break;
                            case 3: //ExifInterface.OrientationRotate180:
                                degrees = 180;
                                break;
                            case 6: //ExifInterface.OrientationRotate90:
                                degrees = 90;
                                break;
                            case 8: //ExifInterface.OrientationRotate270:
                                degrees = 270;
                                break;
                            default:
                                break;
                        }
                    }
                }
#pragma warning disable 168
            }
            catch (Exception e)
#pragma warning restore 168
            {
                //Exception while parsing metadata
                degrees = 0;
            }

            Bitmap bitmap;
            if (degrees != 0)
            {
                //Decode bitmap and rotate and return
                using (var unrotated = await BitmapFactory.DecodeStreamAsync(imagedata))
                {
                    Matrix matrix = new Matrix();
                    matrix.PostRotate(degrees);
                    // Rotating through the matrix with filtering yields a new bitmap whose width
                    // and height swap for 90 and 270 degrees; for example, 4000x3000 becomes
                    // 3000x4000. The using block then releases the unrotated source.
                    bitmap = Bitmap.CreateBitmap(unrotated, 0, 0, unrotated.Width, unrotated.Height, matrix, true);
                }
            }
            else
            {
                //Just decode and return
                var unrotated = await BitmapFactory.DecodeStreamAsync(imagedata);
                // Without rotation, the decoded bitmap is returned as is, and the caller owns it.
                bitmap = unrotated;

            }
            return bitmap;
        }

        /// <summary>
        /// Synchronous counterpart of DecodeBitmapAsync(Stream), with the same seek requirement and
        /// orientation handling.
        /// </summary>
        public static Bitmap DecodeBitmap(Stream originalimagedata)
        {
            var degrees = 0f;
            try
            {
                using (var tmpstream = new MemoryStream())
                {
                    originalimagedata.CopyTo(tmpstream);
                    originalimagedata.Seek(0, SeekOrigin.Begin);
                    tmpstream.Seek(0, SeekOrigin.Begin);
                    //Parse metadata
                    var metadata = MediaMetadataReader.ReadMetadata(tmpstream);
                    var orientation = metadata.ExifIfd0Directory?.ExtractInt(ExifDirectoryBase.TagOrientation);

                    if(orientation.HasValue == true)
                    {
                        switch(orientation.Value)
                        {
                            case 1: //ExifInterface.OrientationNormal:
                                degrees = 0;
                                break;
                            case 3: //ExifInterface.OrientationRotate180:
                                degrees = 180;
                                break;
                            case 6: //ExifInterface.OrientationRotate90:
                                degrees = 90;
                                break;
                            case 8: //ExifInterface.OrientationRotate270:
                                degrees = 270;
                                break;
                        }
                    }
                }
#pragma warning disable 168
            }
            catch (Exception e)
#pragma warning restore 168
            {
                //Exception while parsing metadata
                degrees = 0;
            }

            Bitmap bitmap;
            if (degrees != 0)
            {
                //Decode bitmap and rotate and return
                using (var unrotated = BitmapFactory.DecodeStream(originalimagedata))
                {
                    Matrix matrix = new Matrix();
                    matrix.PostRotate(degrees);
                    bitmap = Bitmap.CreateBitmap(unrotated, 0, 0, unrotated.Width, unrotated.Height, matrix, true);
                }
            }
            else
            {
                //Just decode and return
                var unrotated = BitmapFactory.DecodeStream(originalimagedata);
                bitmap = unrotated;

            }
            return bitmap;
        }


        /// <summary>
        /// Returns null for null, empty or non-Base64 input instead of throwing; otherwise it
        /// decodes the bytes through DecodeBitmap(Stream).
        /// </summary>
        public static Bitmap DecodeBitmap(string stringdata)
        {
            if (string.IsNullOrEmpty(stringdata))
                return null;

            var data = default(byte[]);
            try
            {
                data = Convert.FromBase64String(stringdata);
            }
            catch
            {
                data = null;
            }
            if (data == null)
                return null;

            //Create an image
            using (var stream = new MemoryStream(data))
            {
                return DecodeBitmap(stream);
            }
        }

        /// <summary>
        /// Same input rules as DecodeBitmap(string). The await sits inside the using block so the
        /// MemoryStream stays open until decoding finishes.
        /// </summary>
        public static async Task<Bitmap> DecodeBitmapAsync(string stringdata)
        {
            if (string.IsNullOrEmpty(stringdata))
                return null;

            var data = default(byte[]);
            try
            {
                data = Convert.FromBase64String(stringdata);
            }
            catch
            {
                data = null;
            }
            if (data == null)
                return null;

            //Create an image
            using (var stream = new MemoryStream(data))
            {
                return await DecodeBitmapAsync(stream);
            }
        }
    }
}
