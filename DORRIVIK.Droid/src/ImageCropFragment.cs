/*
 * Lets the user edit an image in a Syncfusion SfImageEditor for the IMAGECROP view on every device
 * form. Images travel as base64 text in the logic's ImageContent. The setter binding decodes that
 * text into the editor's bitmap, and _imageEditor_ImageSaving encodes the edited bytes back into
 * ImageContent and runs SaveCommand. The _saving flag is raised only during that write-back and
 * keeps the setter from reloading the bitmap from text it just produced.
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
	[ViewRegistration("IMAGECROP", DeviceFormEnum.All, DevicePlatformEnum.Android)]
	public class ImageCropFragment : EDKMFragmentBase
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
			var view = inflater.Inflate(Resource.Layout.ImageCropFragment, null);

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
				// Skipped while _imageEditor_ImageSaving is writing ImageContent. Invalid base64
				// below throws FormatException, which is logged and leaves the current bitmap
				// unchanged.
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
					byte[] bytes = new byte[args.Stream.Length];
					args.Stream.Read(bytes, 0, bytes.Length);
					Logic.ImageContent = Convert.ToBase64String(bytes);
					// SaveCommand runs only when CanExecute allows it; otherwise ImageContent
					// holds the new image but nothing is saved.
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
					_saving = false;
				}
			}
			// Cancel is set even when Stream is null, so the editor's own save does not proceed
			// and the image only leaves through the logic.
			args.Cancel = true;
		}
	}
}
