/*
 * Read, Write and Flush each go through BelmerelTask.RetryIfException with the stored count and
 * delay. Seek, SetLength, Position, Length and the Can properties pass straight to the inner
 * stream with no retry.
 */
using System.IO;
using SharpCifs.Util.Sharpen;
using SharpCifs.Util.Transport;

namespace Zendanix.Belmerel.Shared.Storage.Samba
{
    /// <summary>
    /// Hands reads and writes on to an SMB stream, retrying them on the same network failures
    /// (unknown host, transport) as SambaFXProxy does for its calls. Disposing it disposes the SMB
    /// stream.
    /// </summary>
    internal class SambaStreamWrapper : Stream
    {
        /// <summary>
        /// Every member forwards to this stream; this wrapper disposes it.
        /// </summary>
        private readonly Stream _stream;
        private readonly int _maxRetryCount;
        private readonly int _retryDelay;

        public SambaStreamWrapper(Stream stream, int maxRetryCount, int retryDelay)
        {
            _stream = stream;
            _maxRetryCount = maxRetryCount;
            _retryDelay = retryDelay;
        }

        public override bool CanRead { get { return _stream.CanRead; } }
        public override bool CanSeek { get { return _stream.CanSeek; } }
        public override bool CanWrite { get { return _stream.CanWrite; } }
        public override long Length { get { return _stream.Length; } }
        public override long Position
        {
            get { return _stream.Position; }
            set { _stream.Position = value; }
        }

        public override int Read(byte[] buffer, int offset, int count)
        {
            // The lambda captures the arguments, so every retry repeats the read with the same
            // buffer, offset and count. The count from the attempt that succeeds is returned.
            return BelmerelTask.RetryIfException(() => _stream.Read(buffer, offset, count), _maxRetryCount, _retryDelay, typeof(UnknownHostException), typeof(TransportException));
        }

        public override void Write(byte[] buffer, int offset, int count)
        {
            BelmerelTask.RetryIfException(() => _stream.Write(buffer, offset, count), _maxRetryCount, _retryDelay, typeof(UnknownHostException), typeof(TransportException));
        }

        public override void Flush()
        {
            BelmerelTask.RetryIfException(() => _stream.Flush(), _maxRetryCount, _retryDelay, typeof(UnknownHostException), typeof(TransportException));
        }

        /// <summary>
        /// Unlike Read, Write and Flush, this is not retried, so a network error here reaches the
        /// caller at once.
        /// </summary>
        public override long Seek(long offset, SeekOrigin origin)
        {
            return _stream.Seek(offset, origin);
        }

        public override void SetLength(long value)
        {
            _stream.SetLength(value);
        }

        protected override void Dispose(bool disposing)
        {
            // The SMB stream is closed only on an explicit Dispose; a finalizer call, with
            // disposing false, leaves it alone.
            if (disposing)
                _stream.Dispose();
            base.Dispose(disposing);
        }
    }
}
