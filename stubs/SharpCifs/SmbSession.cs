// Part of the SharpCifs stand-in: one logged-on SMBLibrary connection to a share.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using SharpCifs.Util.Sharpen;
using SharpCifs.Util.Transport;
using SMBLibrary;
using SMBLibrary.Client;
using FileAttributes = SMBLibrary.FileAttributes;

namespace SharpCifs.Smb
{
    internal sealed class SmbSession : IDisposable
    {
        private SMB2Client _client;

        public string Server { get; private set; }
        public string Share { get; private set; }
        public ISMBFileStore Store { get; private set; }
        public SMB2Client Client { get { return _client; } }

        /// <summary>
        /// "smb://server/share/a/b/" gives server, share and the path "a\b" inside the share.
        /// </summary>
        public static void Parse(string url, out string server, out string share, out string path)
        {
            var rest = url.StartsWith("smb:", StringComparison.OrdinalIgnoreCase) ? url.Substring(4) : url;
            var parts = rest.Split(new[] { '/' }, StringSplitOptions.RemoveEmptyEntries);
            if (parts.Length < 2)
                throw new SmbException("The network path was not found: " + url);
            server = parts[0];
            share = parts[1];
            path = string.Join("\\", parts.Skip(2));
        }

        public static SmbSession Open(string server, string share, NtlmPasswordAuthentication auth)
        {
            IPAddress address;
            if (!IPAddress.TryParse(server, out address))
            {
                try
                {
                    address = Dns.GetHostAddresses(server).FirstOrDefault();
                }
                catch (SocketException ex)
                {
                    throw new UnknownHostException(server, ex);
                }
                if (address == null)
                    throw new UnknownHostException(server);
            }

            // This stub speaks SMB2 over direct TCP and resolves names by DNS only, whereas
            // SharpCifs speaks SMB1 and can also use NetBIOS.
            var client = new SMB2Client();
            if (!client.Connect(address, SMBTransportType.DirectTCPTransport))
                throw new TransportException("Failed to connect to " + server + ".");
            try
            {
                var status = client.Login(auth.Domain, auth.Username, auth.Password);
                if (status != NTStatus.STATUS_SUCCESS)
                    throw new SmbException("Logon failure: " + status + ".");
                var store = client.TreeConnect(share, out status);
                Check(status);
                return new SmbSession { _client = client, Server = server, Share = share, Store = store };
            }
            catch
            {
                client.Disconnect();
                throw;
            }
        }

        public object Open(string path, AccessMask access, FileAttributes attributes, ShareAccess shareAccess, CreateDisposition disposition, CreateOptions options)
        {
            Check(Store.CreateFile(out object handle, out FileStatus _, path, access, attributes, shareAccess, disposition, options, null));
            return handle;
        }

        /// <summary>
        /// The entries of an open folder, without "." and ".."; a server answers an empty folder with STATUS_NO_SUCH_FILE.
        /// </summary>
        public List<(string FileName, bool IsDirectory)> List(object folderhandle)
        {
            var status = Store.QueryDirectory(out List<QueryDirectoryFileInformation> entries, folderhandle, "*", FileInformationClass.FileDirectoryInformation);
            if (status != NTStatus.STATUS_NO_MORE_FILES && status != NTStatus.STATUS_NO_SUCH_FILE)
                Check(status);
            return (entries ?? new List<QueryDirectoryFileInformation>())
                .OfType<FileDirectoryInformation>()
                .Where(x => x.FileName != "." && x.FileName != "..")
                .Select(x => (x.FileName, (x.FileAttributes & FileAttributes.Directory) != 0))
                .ToList();
        }

        /// <summary>
        /// Turns a failed status into an SmbException worded as the server would report it.
        /// </summary>
        public static void Check(NTStatus status)
        {
            switch (status)
            {
                case NTStatus.STATUS_SUCCESS:
                    return;
                case NTStatus.STATUS_OBJECT_NAME_NOT_FOUND:
                case NTStatus.STATUS_OBJECT_PATH_NOT_FOUND:
                case NTStatus.STATUS_NO_SUCH_FILE:
                    throw new SmbException("The system cannot find the file specified.");
                case NTStatus.STATUS_OBJECT_NAME_COLLISION:
                case NTStatus.STATUS_OBJECT_NAME_EXISTS:
                    throw new SmbException("Cannot create a file when that file already exists.");
                // Every other status gets this generic text, while SharpCifs gives each NT status
                // it knows, such as access denied, its own message.
                default:
                    throw new SmbException("The operation failed: " + status + ".");
            }
        }

        public void Dispose()
        {
            if (_client == null)
                return;
            try
            {
                Store.Disconnect();
                _client.Logoff();
            }
            finally
            {
                _client.Disconnect();
                _client = null;
            }
        }
    }
}
