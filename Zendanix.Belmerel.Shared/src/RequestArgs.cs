/*
 * Argument and result types for view requests that capture a photo, choose an address or choose a
 * photo. The result types report Success and an Error alongside the chosen data.
 */
using System;
using System.IO;

namespace Zendanix.Belmerel.Shared
{
    public class CapturePhotoRequestArgs : ViewRequestArgs
    {
        public CapturePhotoRequestArgs()
        {
            // PhotoContent stays null until a stream is assigned.
            PhotoContent = null;
        }

        public Stream PhotoContent { get; set; }
    }

    public class ChooseAddressEventArgs : ViewRequestArgs
    {
        public ChooseAddressEventArgs()
        {
        }
    }

    public class ChooseAddressResult
    {
        public ChooseAddressResult()
        {
        }

        /// <summary>
        /// Values are stored as given; nothing requires Error to be null when Success is true.
        /// </summary>
        public ChooseAddressResult(string address, string displayname, bool success, Exception error)
        {
            Address = address;
            DisplayName = displayname;
            Success = success;
            Error = error;
        }

        public string Address { get; set; }
        public string DisplayName { get; set; }
        public bool Success { get; set; }
        public Exception Error { get; set; }
    }

    public class ChoosePhotoEventArgs : ViewRequestArgs
    {
        public ChoosePhotoEventArgs()
        {

        }

        /// <summary>
        /// Stores the requested pixel size and camera flag as given, without range checks.
        /// </summary>
        public ChoosePhotoEventArgs(int pixelwidth, int pixelheight, bool showcamera)
        {
            PixelWidth = pixelwidth;
            PixelHeight = pixelheight;
            ShowCamera = showcamera;
        }

        public int PixelWidth { get; set; }
        public int PixelHeight { get; set; }
        public bool ShowCamera { get; set; }

    }

    public class ChoosePhotoResult
    {
        public ChoosePhotoResult()
        {
        }

        /// <summary>
        /// The chosenphoto argument is stored in the ChoosenPhoto property; the stream is held as
        /// given, not copied.
        /// </summary>
        public ChoosePhotoResult(Stream chosenphoto, string originalfilename, bool success, Exception error)
        {
            ChoosenPhoto = chosenphoto;
            OriginalFileName = originalfilename;
            Success = success;
            Error = error;
        }

        public Stream ChoosenPhoto { get; set; }
        public string OriginalFileName { get; set; }
        public bool Success { get; set; }
        public Exception Error { get; set; }
    }
}
