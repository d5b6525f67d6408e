/*
 * Android implementation of the platform helpers. It fixes photo orientation from EXIF and
 * downsizes photos, loads cached binary data from files in the app's bin folder, and returns
 * sizing and cache values that depend on the device form. FixImageRotationAndResize copies the
 * input to a temporary stream to read EXIF, then decodes the original into a bitmap, scales and
 * rotates it, and encodes it as JPEG into another temporary stream. GetImage and GetBinData build
 * the same file path from id, type and a "_full" or "_alt" suffix. The device-form methods switch
 * on the application's CurrentDeviceForm and fall back to a default for unlisted forms.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net.Http;
using System.Threading.Tasks;
using System.Collections.Concurrent;
using Android.Graphics;
using Android.OS;
using Android.Runtime;
using Android.Views;
using Android.Widget;
using Android.App;
using Android.Content;
using Android.Content.PM;
using Android.Util;
using DORRIVIK.Shared;
using DORRIVIK.Shared.Backend;
using MetadataExtractor;
using MetadataExtractor.Formats.Exif;

using Android.Net;
using System.Security.Authentication;
using System.Runtime;
using Zendanix.Belmerel.Android;
using System.IO;
using Zendanix.Belmerel.Shared;
using Zendanix.Belmerel.Shared.MediaMetadata;

namespace DORRIVIK.Droid.PlatformHelpers
{
	public class PlatformHelpers: IPlatformDependentHelpers
	{

		/// <summary>
		/// A fixed one-hour age, returned by GetBinaryCacheMaxAge.
		/// </summary>
		static readonly TimeSpan _binaryCacheMaxAge = new TimeSpan(1, 0, 0);

		#region Photos

		/// <summary>
		/// Returns either a new JPEG stream at quality 80 positioned at 0, or the caller's own
		/// stream reset to its starting position when nothing needs changing or any step throws.
		/// Callers must allow for the result being the same object as the input.
		/// </summary>
		public async Task<Stream> FixImageRotationAndResize(Stream originalimagedata, double targetmpx, bool onlydownsize = true)
		{

			// Saved so the caller's stream can be put back where it was on every path, including
			// the catch.
			var originalposition = originalimagedata.Position;

			int quality = 80;

			Stream result = await EDKMApplicationSource.Application.CreateTemporaryFileStream();
			try
			{

				//allow for unsupported image types from camera by exception catching
				float degrees = 0;
				try
				{

					//Get rotation degrees
					using (var memstreamforexif = await EDKMApplicationSource.Application.CreateTemporaryFileStream())
					{
						// CopyTo reads from the current position. The original is then rewound to
						// 0, not to originalposition, so decoding below starts at the beginning of
						// the stream.
						originalimagedata.CopyTo(memstreamforexif);
						originalimagedata.Seek(0, SeekOrigin.Begin);
						memstreamforexif.Seek(0, SeekOrigin.Begin);
						var ifd0 = MediaMetadataReader.ReadMetadata(memstreamforexif).ExifIfd0Directory;
						int? orientation = ifd0?.ExtractInt(ExifDirectoryBase.TagOrientation);
						// Orientation values not listed here, such as the mirrored ones, leave
						// degrees at 0. Metadata read failures are swallowed by the empty catch
						// and also give 0.
						if (orientation.HasValue)
						{
							switch (orientation)
							{
								case 1:
									degrees = 0;
									break;
								case 3:
									degrees = 180;
									break;
								case 6:    // We need to rotate the image 90 degrees
									degrees = 90;
									break;
								case 8:
									degrees = 270;
									break;
							}
						}
					}

				}
				catch { }

				//Get size of image and resize + rotate if needed then save to filestream (to save memory doing in memory bitmaps)
				GC.Collect();
				using (Bitmap bitmap = await BitmapFactory.DecodeStreamAsync(originalimagedata))
				{

					// Example: 4000x3000 gives 12 megapixels.
					double currentmpx = ((double) bitmap.Width * (double) bitmap.Height) / 1000000.0;
					// Area grows with the square of the edge scale, so the square root is used. A
					// 12 mpx image with a 3 mpx target gives sqrt(0.25) = 0.5, so 2000x1500.
					double scalingtransform = System.Math.Sqrt(targetmpx / currentmpx);//find the scaling transform by dividing square root of the existing mpx into the target mpx's square root 


					// When onlydownsize is false, the image is rescaled even when scalingtransform
					// is 1 or more, which means upscaling.
					if (scalingtransform < 1 || !onlydownsize)//ie. don't upscale
					{


						using (
							var resizedbitmap = Bitmap.CreateScaledBitmap(bitmap, (int)((double)bitmap.Width * scalingtransform),
								(int)((double)bitmap.Height * scalingtransform), false))
						{

							//rotate image now
							if (degrees != 0)
							{
								var rotationmatrix = new Matrix();
								rotationmatrix.PostRotate(degrees);
								// For 90 or 270 degrees the output bitmap has width and height
								// swapped.
								using (var modifiedbitmap = Bitmap.CreateBitmap(resizedbitmap, 0, 0, resizedbitmap.Width,
									resizedbitmap.Height, rotationmatrix, true))
								{
									modifiedbitmap.Compress(Bitmap.CompressFormat.Jpeg, quality, result);
								}

							}
							else
							{
								resizedbitmap.Compress(Bitmap.CompressFormat.Jpeg, quality, result);
							}

						}

						//position back to start of encoded part of stream now thats its been used
						result.Seek(0, SeekOrigin.Begin);
						// The caller's stream is restored so it can be read again from where it
						// was.
						originalimagedata.Position = originalposition;

					}
					else
					{
						//rotate image now , if it needs to be

						if (degrees != 0)
						{
							// Rotation works on a copy of the decoded bitmap at full size, because
							// no scaling is needed on this path.
							using (var modifiedbitmap = Bitmap.CreateBitmap(bitmap))
							{
								var rotationmatrix = new Matrix();
								rotationmatrix.PostRotate(degrees);
								using (
									var rotatedbitmap = Bitmap.CreateBitmap(modifiedbitmap, 0, 0, modifiedbitmap.Width,
										modifiedbitmap.Height, rotationmatrix, true))
								{
									rotatedbitmap.Compress(Bitmap.CompressFormat.Jpeg, quality, result);
								}

							}

							//position back to start of encoded part of stream now thats its been used
							result.Seek(0, SeekOrigin.Begin);
							originalimagedata.Position = originalposition;

						}
						else
						{
							//we can use the original data!
							result = originalimagedata;
							originalimagedata.Position = originalposition;
						}


					}
				}
				GC.Collect();
			}
			catch (System.Exception exception)
			{
				// Any exception is logged and the caller's stream is returned at its original
				// position, so callers still get usable data.
				EDKMApplicationSource.Application.LogException(exception);
				originalimagedata.Position = originalposition;
				result = originalimagedata;
			}
			return result;


		}

		#endregion



		#region Binary Images

		/// <summary>
		/// Example path: BinFolderPath/{guid}_{type string}_full. Returns a decoded Bitmap, or null
		/// when the file is missing.
		/// </summary>
		public object GetImage(Guid globalid, EnumBinaryDataType bintype, bool alternativedata = false)
		{
			var altext = alternativedata ? "_alt" : "_full";
			var filepath = System.IO.Path.Combine(EDKMApplicationSource.Application.BinFolderPath, System.String.Format("{0}_{1}{2}",
				globalid, bintype.GetStringValue(), altext));

			if (File.Exists(filepath))
				return BitmapFactory.DecodeFile(filepath);
			else
				return null;
		}

		/// <summary>
		/// Uses the same path as GetImage but returns a read-only FileStream, which the caller must
		/// dispose. Returns null when the file is missing.
		/// </summary>
		public Stream GetBinData(Guid globalid, EnumBinaryDataType bintype, bool alternativedata = false)
		{

			var altext = alternativedata ? "_alt" : "_full";
			var filepath = System.IO.Path.Combine(EDKMApplicationSource.Application.BinFolderPath, System.String.Format("{0}_{1}{2}",
				globalid, bintype.GetStringValue(), altext));

			if (File.Exists(filepath))
				return File.OpenRead(filepath);
			else
				return null;

		}




		#endregion


		#region Device Specifics


		public object ResizeImage(object image, double mpx, bool onlydownsize = true)
		{

			// Only Android Bitmaps are accepted; any other object, including null, throws here.
			if (!(image is Bitmap))
				throw new ArgumentException("'image' must be Android.Graphics.Bitmap type.");
			return BitmapMisc.ResizeBitmap(image as Bitmap, mpx, onlydownsize);
		}


		/// <summary>
		/// Target thumbnail megapixels per device form. LScreen gets 0.1, which is more than the
		/// 0.05 tablets get.
		/// </summary>
		public double GetWundThumbMPX()
		{
			switch (EDKMApplicationSource.Application.CurrentDeviceForm)
			{
				case DeviceFormEnum.Phone:
				case DeviceFormEnum.SScreen:

					return 0.03;
				case DeviceFormEnum.LScreen:
					return 0.1;
				case DeviceFormEnum.SmallTablet:
				case DeviceFormEnum.Tablet:
					return 0.05;
				case DeviceFormEnum.XTVScreen:
				case DeviceFormEnum.XXTVScreen:
					return 0.5;
				default:
					return 0.05;
			}
		}

		/// <summary>
		/// Target photo megapixels per device form, from 0.3 on phones up to 5 on the TV forms.
		/// </summary>
		public double GetWundPhotoMPX()
		{
			switch (EDKMApplicationSource.Application.CurrentDeviceForm)
			{
				case DeviceFormEnum.Phone:
				case DeviceFormEnum.SScreen:

					return 0.3;
				case DeviceFormEnum.LScreen:
					return 0.5;
				case DeviceFormEnum.SmallTablet:
				case DeviceFormEnum.Tablet:
					return 1;
				case DeviceFormEnum.XTVScreen:
				case DeviceFormEnum.XXTVScreen:
					return 5;
				default:
					return 0.5;
			}
		}



		/// <summary>
		/// Capacity doubles from phone forms to tablets and triples on the TV forms.
		/// </summary>
		public int GetBinaryCachePersonCapacity()
		{
			switch (EDKMApplicationSource.Application.CurrentDeviceForm)
			{
				case DeviceFormEnum.Phone:
				case DeviceFormEnum.SScreen:
				case DeviceFormEnum.LScreen:
					return 100;
				case DeviceFormEnum.SmallTablet:
				case DeviceFormEnum.Tablet:
					return 200;
				case DeviceFormEnum.XTVScreen:
				case DeviceFormEnum.XXTVScreen:
					return 300;
				default:
					return 100;
			}
		}

		/// <summary>
		/// Uses the same values as the person capacity for each form.
		/// </summary>
		public int GetBinaryCacheWundThumbCapacity()
		{
			switch (EDKMApplicationSource.Application.CurrentDeviceForm)
			{
				case DeviceFormEnum.Phone:
				case DeviceFormEnum.SScreen:
				case DeviceFormEnum.LScreen:
					return 100;
				case DeviceFormEnum.SmallTablet:
				case DeviceFormEnum.Tablet:
					return 200;
				case DeviceFormEnum.XTVScreen:
				case DeviceFormEnum.XXTVScreen:
					return 300;
				default:
					return 100;
			}
		}

		/// <summary>
		/// A smaller capacity, from 10 up to 40 on the TV forms.
		/// </summary>
		public int GetBinaryCacheOtherCapacity()
		{
			switch (EDKMApplicationSource.Application.CurrentDeviceForm)
			{
				case DeviceFormEnum.Phone:
				case DeviceFormEnum.SScreen:
				case DeviceFormEnum.LScreen:
					return 10;
				case DeviceFormEnum.SmallTablet:
				case DeviceFormEnum.Tablet:
					return 20;
				case DeviceFormEnum.XTVScreen:
				case DeviceFormEnum.XXTVScreen:
					return 40;
				default:
					return 10;
			}
		}


		public TimeSpan GetBinaryCacheMaxAge()
		{
			return _binaryCacheMaxAge;
		}


		/// <summary>
		/// AndroidClientHandler sends requests through the Android platform's own HTTP stack
		/// instead of the managed one.
		/// </summary>
		public HttpClientHandler BuildHttpClientHandler()
		{
			return new Xamarin.Android.Net.AndroidClientHandler();
		}

		#endregion

	}
}
