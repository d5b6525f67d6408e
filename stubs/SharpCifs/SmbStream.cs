// Part of the SharpCifs stand-in: the stream of SmbFile.GetInputStream/GetOutputStream, reading or writing
// the open file through SMBLibrary; disposing it closes the file and the connection.
using System;
using System.IO;
using SMBLibrary;

namespace SharpCifs.Smb
{
    internal class SmbStream : Stream
    {
        private SmbSession _session;
        private readonly object _handle;
        private readonly bool _writing;
        private long _position;

        public SmbStream(SmbSession session, object handle, bool writing)
        {
            _session = session;
            _handle = handle;
            _writing = writing;
        }

        public override bool CanRead { get { return !_writing; } }
        public override bool CanWrite { get { return _writing; } }
        public override bool CanSeek { get { return false; } }
        public override long Length { get { throw new NotSupportedException(); } }
        public override long Position
        {
            get { return _position; }
            set { throw new NotSupportedException(); }
        }

        public override int Read(byte[] buffer, int offset, int count)
        {
            if (_writing)
                throw new NotSupportedException();
            var status = Session.Store.ReadFile(out byte[] data, _handle, _position, (int)Math.Min(count, Session.Client.MaxReadSize));
            if (status == NTStatus.STATUS_END_OF_FILE)
                return 0;
            SmbSession.Check(status);
            Array.Copy(data, 0, buffer, offset, data.Length);
            _position += data.Length;
            return data.Length;
        }

        public override void Write(byte[] buffer, int offset, int count)
        {
            if (!_writing)
                throw new NotSupportedException();
            while (count > 0)
            {
                var chunk = new byte[Math.Min(count, (int)Session.Client.MaxWriteSize)];
                Array.Copy(buffer, offset, chunk, 0, chunk.Length);
                SmbSession.Check(Session.Store.WriteFile(out int written, _handle, _position, chunk));
                if (written <= 0)
                    throw new SmbException("The operation failed: nothing was written.");
                _position += written;
                offset += written;
                count -= written;
            }
        }

        public override void Flush()
        {
            if (_writing)
                SmbSession.Check(Session.Store.FlushFileBuffers(_handle));
        }

        public override long Seek(long offset, SeekOrigin origin) { throw new NotSupportedException(); }
        public override void SetLength(long value) { throw new NotSupportedException(); }

        private SmbSession Session
        {
            get
            {
                if (_session == null)
                    throw new ObjectDisposedException(GetType().Name);
                return _session;
            }
        }

        protected override void Dispose(bool disposing)
        {
            if (_session != null)
            {
                try
                {
                    _session.Store.CloseFile(_handle);
                }
                finally
                {
                    _session.Dispose();
                    _session = null;
                }
            }
            base.Dispose(disposing);
        }
    }
}
