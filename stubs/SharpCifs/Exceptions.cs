// Stand-in for the SharpCifs exception types (SharpCifs library, not served).
using System;
using System.IO;

namespace SharpCifs.Util.Sharpen
{
    /// <summary>The server name could not be resolved.</summary>
    public class UnknownHostException : IOException
    {
        public UnknownHostException(string message, Exception inner = null) : base(message, inner) { }
    }
}

namespace SharpCifs.Util.Transport
{
    /// <summary>The connection to the server failed or broke.</summary>
    public class TransportException : IOException
    {
        public TransportException(string message, Exception inner = null) : base(message, inner) { }
    }
}

namespace SharpCifs.Smb
{
    /// <summary>The server refused an operation; the message tells why (e.g. "cannot find", "already exists").</summary>
    public class SmbException : IOException
    {
        public SmbException(string message) : base(message) { }
    }
}
