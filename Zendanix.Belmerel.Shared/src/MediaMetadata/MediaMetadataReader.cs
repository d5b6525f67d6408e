/*
 * Reads the metadata directories from an image stream with MetadataExtractor and wraps them in
 * MediaMetadata.
 */
using System.IO;

namespace Zendanix.Belmerel.Shared.MediaMetadata
{
    public static class MediaMetadataReader
    {
       

        public static MediaMetadata ReadMetadata(Stream stream)
        {
            return new MediaMetadata(MetadataExtractor.ImageMetadataReader.ReadMetadata(stream));
        }
    }
}
