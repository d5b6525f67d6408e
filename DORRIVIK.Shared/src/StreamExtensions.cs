/*
 * Encodes a stream's entire content as base64 while leaving its position where it was.
 */
using System;
using System.IO;

namespace DORRIVIK.Shared
{
    public static class StreamExtensions
    {
        public static string ToBase64String(this Stream s)
        {
            if (s == null)
                return null;

            // The position is saved so that reading from the start does not move the caller's
            // cursor.
            var ss = s.Position;

            byte[] buf = new byte[s.Length];
            s.Seek(0, SeekOrigin.Begin);
            s.Read(buf, 0, buf.Length);
            s.Seek(ss, SeekOrigin.Begin);

            return Convert.ToBase64String(buf);
        }

    }
}
