/*
 * Carries a file name and a content stream as a view request. The stream reference is stored as
 * given.
 */
namespace Zendanix.Belmerel.Shared
{
    using System.IO;

    public class LaunchFileRequestArgs : ViewRequestArgs
    {
        public LaunchFileRequestArgs(string filename, Stream filecontent)
        {
            Filename = filename;
            Filecontent = filecontent;
        }

        public string Filename { get; set; }
        public Stream Filecontent  { get; set; }
    }
}
