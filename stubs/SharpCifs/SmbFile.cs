// Stand-in for SharpCifs.Smb.SmbFile (SharpCifs library, not served): a file or folder on an SMB share,
// addressed as "smb://server/share/path" (folders end in '/'). Each call opens its own connection through
// the SMBLibrary client; a stream keeps its connection until it is disposed.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using SMBLibrary;
using SMBLibrary.Client;
using FileAttributes = SMBLibrary.FileAttributes;

namespace SharpCifs.Smb
{
    public class SmbFile
    {
        private readonly string _url;
        private readonly NtlmPasswordAuthentication _auth;
        private readonly bool? _isDirectory;

        public SmbFile(string url, NtlmPasswordAuthentication auth)
            : this(url, auth, null)
        {
        }

        private SmbFile(string url, NtlmPasswordAuthentication auth, bool? isDirectory)
        {
            _url = url;
            _auth = auth;
            _isDirectory = isDirectory;
        }

        /// <summary>
        /// The last part of the URL; a folder's name ends in '/'.
        /// </summary>
        public string GetName()
        {
            var trimmed = _url.TrimEnd('/');
            var name = trimmed.Substring(trimmed.LastIndexOf('/') + 1);
            return _url.EndsWith("/") ? name + "/" : name;
        }

        public bool IsFile()
        {
            if (_isDirectory.HasValue)
                return !_isDirectory.Value;
            using (var s = Connect(out string path))
                return !IsDirectory(s, path);
        }

        public SmbFile[] ListFiles()
        {
            using (var s = Connect(out string path))
            {
                var handle = s.Open(path, AccessMask.GENERIC_READ, FileAttributes.Directory, ShareAccess.Read | ShareAccess.Write, CreateDisposition.FILE_OPEN, CreateOptions.FILE_DIRECTORY_FILE);
                try
                {
                    string baseurl = _url.EndsWith("/") ? _url : _url + "/";
                    return s.List(handle)
                        .Select(x => new SmbFile(baseurl + x.FileName + (x.IsDirectory ? "/" : ""), _auth, x.IsDirectory))
                        .ToArray();
                }
                finally
                {
                    s.Store.CloseFile(handle);
                }
            }
        }

        public void CreateNewFile()
        {
            using (var s = Connect(out string path))
                s.Store.CloseFile(s.Open(path, AccessMask.GENERIC_WRITE | AccessMask.SYNCHRONIZE, FileAttributes.Normal, ShareAccess.None, CreateDisposition.FILE_CREATE, CreateOptions.FILE_NON_DIRECTORY_FILE));
        }

        public void Mkdir()
        {
            using (var s = Connect(out string path))
                s.Store.CloseFile(s.Open(path, AccessMask.GENERIC_WRITE | AccessMask.SYNCHRONIZE, FileAttributes.Directory, ShareAccess.Read | ShareAccess.Write, CreateDisposition.FILE_CREATE, CreateOptions.FILE_DIRECTORY_FILE));
        }

        /// <summary>
        /// Deletes the file, or the folder with all it holds.
        /// </summary>
        public void Delete()
        {
            using (var s = Connect(out string path))
                DeletePath(s, path);
        }

        public void RenameTo(SmbFile dest)
        {
            using (var s = Connect(out string path))
            {
                SmbSession.Parse(dest._url, out string server, out string share, out string destpath);
                if (!string.Equals(server, s.Server, StringComparison.OrdinalIgnoreCase) || !string.Equals(share, s.Share, StringComparison.OrdinalIgnoreCase))
                    throw new SmbException("Cannot rename to another share.");
                var handle = s.Open(path, AccessMask.GENERIC_READ | AccessMask.DELETE, FileAttributes.Normal, ShareAccess.Read | ShareAccess.Write | ShareAccess.Delete, CreateDisposition.FILE_OPEN, 0);
                try
                {
                    SmbSession.Check(s.Store.SetFileInformation(handle, new FileRenameInformationType2 { FileName = destpath, ReplaceIfExists = false }));
                }
                finally
                {
                    s.Store.CloseFile(handle);
                }
            }
        }

        public Stream GetInputStream()
        {
            var s = Connect(out string path);
            try
            {
                return new SmbStream(s, s.Open(path, AccessMask.GENERIC_READ | AccessMask.SYNCHRONIZE, FileAttributes.Normal, ShareAccess.Read, CreateDisposition.FILE_OPEN, CreateOptions.FILE_NON_DIRECTORY_FILE), false);
            }
            catch
            {
                s.Dispose();
                throw;
            }
        }

        /// <summary>
        /// Creates the file, or empties an existing one, for writing.
        /// </summary>
        public Stream GetOutputStream()
        {
            var s = Connect(out string path);
            try
            {
                return new SmbStream(s, s.Open(path, AccessMask.GENERIC_WRITE | AccessMask.SYNCHRONIZE, FileAttributes.Normal, ShareAccess.None, CreateDisposition.FILE_OVERWRITE_IF, CreateOptions.FILE_NON_DIRECTORY_FILE), true);
            }
            catch
            {
                s.Dispose();
                throw;
            }
        }

        private SmbSession Connect(out string path)
        {
            SmbSession.Parse(_url, out string server, out string share, out path);
            return SmbSession.Open(server, share, _auth);
        }

        private static bool IsDirectory(SmbSession s, string path)
        {
            var handle = s.Open(path, AccessMask.GENERIC_READ, FileAttributes.Normal, ShareAccess.Read | ShareAccess.Write | ShareAccess.Delete, CreateDisposition.FILE_OPEN, 0);
            try
            {
                SmbSession.Check(s.Store.GetFileInformation(out FileInformation info, handle, FileInformationClass.FileStandardInformation));
                return ((FileStandardInformation)info).Directory;
            }
            finally
            {
                s.Store.CloseFile(handle);
            }
        }

        private static void DeletePath(SmbSession s, string path)
        {
            bool directory = IsDirectory(s, path);
            var handle = s.Open(path, AccessMask.GENERIC_READ | AccessMask.DELETE, FileAttributes.Normal, ShareAccess.Read | ShareAccess.Write | ShareAccess.Delete, CreateDisposition.FILE_OPEN, directory ? CreateOptions.FILE_DIRECTORY_FILE : CreateOptions.FILE_NON_DIRECTORY_FILE);
            try
            {
                if (directory)
                    foreach (var child in s.List(handle))
                        DeletePath(s, path.Length == 0 ? child.FileName : path + "\\" + child.FileName);
                SmbSession.Check(s.Store.SetFileInformation(handle, new FileDispositionInformation { DeletePending = true }));
            }
            finally
            {
                s.Store.CloseFile(handle);
            }
        }
    }
}
