/*
 * Phone variant of the IMAGECROP screen. It is registered for the Phone device form, inflates the
 * ImageCropFragment_Phone layout, and follows the same editing flow as ImageCropFragment. The
 * setter binding decodes the logic's base64 ImageContent into the SfImageEditor bitmap. When the
 * editor saves, the handler reads the stream into bytes, writes them back to ImageContent as
 * base64 and runs SaveCommand if allowed. It raises _saving meanwhile so the setter does not
 * reload the image.
 */
using System;
using Android.App;
using Android.Content;
using Android.Graphics;
using Android.OS;
using Android.Runtime;
using Android.Views;
using Android.Widget;
using Zendanix.Belmerel.Shared;
using DORRIVIK.Shared;
using Zendanix.Belmerel.Android;
using DORRIVIK.Shared.VL;

namespace DORRIVIK.Droid
{
	[Activity(Label = "EDKMDroid.App", MainLauncher = false, Icon = "@drawable/applogo_icon", WindowSoftInputMode = SoftInput.AdjustPan | SoftInput.StateUnchanged)]
	[ViewRegistration("IMAGECROP", DeviceFormEnum.Phone, DevicePlatformEnum.Android)]
	public class ImageCropFragment_Phone : EDKMFragmentBase
	{
		private Syncfusion.SfImageEditor.Android.SfImageEditor _imageEditor;

		protected override ViewLogicBase CreateViewLogic()
		{
			return new ImageCropVL();
		}

		protected new ImageCropVL Logic
		{
			get { return (ImageCropVL)base.Logic; }
		}

		protected override View OnCreateRootView(LayoutInflater inflater, ViewGroup container)
		{
			var view = inflater.Inflate(Resource.Layout.ImageCropFragment_Phone, null);

			return view;
		}

		protected override void OnCustomizeControls()
		{
			base.OnCustomizeControls();
		}

		protected override void OnCreateBindings()
		{
			base.OnCreateBindings();
			SetupViewVisibilityBinding(base.FindViewById<ProgressBar>(Resource.Id.formBaseLayout_progressbar), Logic, "LongActionInProgress"); // No converter for CircularProgress (default conv probably works anyway)
			SetupButtonBinding(base.FindViewById<Button>(Resource.Id.imageCropFragment_buttonCancel), Logic.GoBackCommand);
			_imageEditor = FindViewById<Syncfusion.SfImageEditor.Android.SfImageEditor>(Resource.Id.imageCropFragment_imageEditor);
			_imageEditor.ImageSaving += _imageEditor_ImageSaving;

			SetupSetterBinding<string, Syncfusion.SfImageEditor.Android.SfImageEditor>(_imageEditor, Logic, "ImageContent", (value, view) =>
			{
				// Returns early during write-back. A null or empty ImageContent clears the
				// editor's bitmap instead of decoding.
				if (_saving) return;
				try
				{
					if (!String.IsNullOrEmpty(value))
					{
						using (var stream = new System.IO.MemoryStream(Convert.FromBase64String(value)))
						{
							view.Bitmap = BitmapFactory.DecodeStream(stream);
						}
					}
					else
					{
						view.Bitmap = null;
					}
				}
				catch (Exception ex)
				{
					EDKMApplicationSource.Application.LogException(ex);
				}
			}, null);
		}

		private bool _saving;
		private void _imageEditor_ImageSaving(object sender, Syncfusion.SfImageEditor.Android.ImageSavingEventArgs args)
		{
			if (args.Stream != null)
			{
				try
				{
					_saving = true;
					// The buffer is sized to the whole stream. For example, a 40,000-byte image
					// gives a 40,000-byte array, which base64 turns into 53,336 characters.
					byte[] bytes = new byte[args.Stream.Length];
					args.Stream.Read(bytes, 0, bytes.Length);
					Logic.ImageContent = Convert.ToBase64String(bytes);
					if (Logic.SaveCommand.CanExecute(null))
					{
						Logic.SaveCommand.Execute(null);
					}
				}
				catch (Exception ex)
				{
					EDKMApplication.Current.LogException(ex);
				}
				finally
				{
					// Reset in finally so that an exception during the save does not leave the
					// setter binding blocked for later images.
					_saving = false;
				}
			}
			args.Cancel = true;
		}
	}
}
