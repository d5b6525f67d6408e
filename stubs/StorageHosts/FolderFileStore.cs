// Stand-in for the file system behind a Samba share: the folder that SMBLibrary's own server (served package) shares
// in the storage tests and examples/StorageExample, as 003's SambaFS reaches it through stubs/SharpCifs.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using SMBLibrary;
using FileAttributes = SMBLibrary.FileAttributes;

namespace StorageHosts
{
    /// <summary>
    /// What the SMBLibrary server shares: a local folder, as the file store the package leaves to its
    /// user (it ships the server, not a file system for it). Handles are paths; files are opened for each read or write.
    /// </summary>
    public class FolderFileStore : INTFileStore
    {
        class Handle
        {
            public string Path;
            public bool Directory, DeleteOnClose;
        }

        readonly string _root;

        public FolderFileStore(string root)
        {
            _root = root;
        }

        string Local(string path) => Path.Combine(_root, path.TrimStart('\\').Replace('\\', Path.DirectorySeparatorChar));

        /// <summary>
        /// Share modes and the desired access are not enforced in this stub, so no open ever meets
        /// a sharing violation or access denied, and the FILE_DELETE_ON_CLOSE option is ignored,
        /// unlike an SMB server's file system, which applies all three.
        /// </summary>
        public NTStatus CreateFile(out object handle, out FileStatus fileStatus, string path, AccessMask desiredAccess, FileAttributes fileAttributes, ShareAccess shareAccess, CreateDisposition createDisposition, CreateOptions createOptions, SecurityContext securityContext)
        {
            handle = null;
            fileStatus = FileStatus.FILE_DOES_NOT_EXIST;
            string local = Local(path);
            bool directory = Directory.Exists(local), exists = directory || File.Exists(local);
            bool wantsDirectory = (createOptions & CreateOptions.FILE_DIRECTORY_FILE) != 0, wantsFile = (createOptions & CreateOptions.FILE_NON_DIRECTORY_FILE) != 0;
            if (!Directory.Exists(Path.GetDirectoryName(local)))
                return NTStatus.STATUS_OBJECT_PATH_NOT_FOUND;
            if (exists && createDisposition == CreateDisposition.FILE_CREATE)
                return NTStatus.STATUS_OBJECT_NAME_COLLISION;
            if (!exists && (createDisposition == CreateDisposition.FILE_OPEN || createDisposition == CreateDisposition.FILE_OVERWRITE))
                return NTStatus.STATUS_OBJECT_NAME_NOT_FOUND;
            if (exists && directory && wantsFile)
                return NTStatus.STATUS_FILE_IS_A_DIRECTORY;
            if (exists && !directory && wantsDirectory)
                return NTStatus.STATUS_NOT_A_DIRECTORY;

            if (!exists)
            {
                if (wantsDirectory)
                    Directory.CreateDirectory(local);
                else
                    File.WriteAllBytes(local, new byte[0]);
                directory = wantsDirectory;
                fileStatus = FileStatus.FILE_CREATED;
            }
            else if (!directory && createDisposition != CreateDisposition.FILE_OPEN && createDisposition != CreateDisposition.FILE_OPEN_IF)
            {
                File.WriteAllBytes(local, new byte[0]);
                fileStatus = FileStatus.FILE_OVERWRITTEN;
            }
            else
                fileStatus = FileStatus.FILE_OPENED;
            handle = new Handle { Path = local, Directory = directory };
            return NTStatus.STATUS_SUCCESS;
        }

        public NTStatus CloseFile(object handle)
        {
            var h = (Handle)handle;
            if (h.DeleteOnClose)
            {
                if (h.Directory)
                    Directory.Delete(h.Path);
                else
                    File.Delete(h.Path);
            }
            return NTStatus.STATUS_SUCCESS;
        }

        public NTStatus ReadFile(out byte[] data, object handle, long offset, int maxCount)
        {
            data = null;
            using (var stream = File.OpenRead(((Handle)handle).Path))
            {
                if (offset >= stream.Length)
                    return NTStatus.STATUS_END_OF_FILE;
                stream.Position = offset;
                data = new byte[Math.Min(maxCount, stream.Length - offset)];
                stream.ReadExactly(data);
            }
            return NTStatus.STATUS_SUCCESS;
        }

        public NTStatus WriteFile(out int numberOfBytesWritten, object handle, long offset, byte[] data)
        {
            using (var stream = File.OpenWrite(((Handle)handle).Path))
            {
                stream.Position = offset;
                stream.Write(data);
            }
            numberOfBytesWritten = data.Length;
            return NTStatus.STATUS_SUCCESS;
        }

        public NTStatus FlushFileBuffers(object handle) => NTStatus.STATUS_SUCCESS;

        public NTStatus QueryDirectory(out List<QueryDirectoryFileInformation> result, object handle, string fileName, FileInformationClass informationClass)
        {
            result = null;
            var h = (Handle)handle;
            if (!h.Directory || informationClass != FileInformationClass.FileDirectoryInformation)
                return NTStatus.STATUS_NOT_SUPPORTED;
            // Each call returns the whole listing again, with no "." and ".." entries and only "*"
            // or an exact name as pattern, whereas a server's file system includes both dot
            // entries, matches wildcards such as "*.txt" and answers a repeated query with
            // STATUS_NO_MORE_FILES.
            result = new DirectoryInfo(h.Path).EnumerateFileSystemInfos()
                .Where(x => fileName == "*" || x.Name == fileName)
                .Select(x => (QueryDirectoryFileInformation)new FileDirectoryInformation
                {
                    FileName = x.Name,
                    FileAttributes = x is DirectoryInfo ? FileAttributes.Directory : FileAttributes.Normal,
                    EndOfFile = x is FileInfo f ? f.Length : 0,
                    CreationTime = x.CreationTime,
                    LastAccessTime = x.LastAccessTime,
                    LastWriteTime = x.LastWriteTime,
                    ChangeTime = x.LastWriteTime
                })
                .ToList();
            return NTStatus.STATUS_SUCCESS;
        }

        public NTStatus GetFileInformation(out FileInformation result, object handle, FileInformationClass informationClass)
        {
            var h = (Handle)handle;
            FileSystemInfo info = h.Directory ? new DirectoryInfo(h.Path) : new FileInfo(h.Path);
            long size = info is FileInfo f ? f.Length : 0;
            FileAttributes attributes = h.Directory ? FileAttributes.Directory : FileAttributes.Normal;
            switch (informationClass)
            {
                case FileInformationClass.FileBasicInformation:
                    result = new FileBasicInformation { CreationTime = info.CreationTime, LastAccessTime = info.LastAccessTime, LastWriteTime = info.LastWriteTime, ChangeTime = info.LastWriteTime, FileAttributes = attributes };
                    return NTStatus.STATUS_SUCCESS;
                case FileInformationClass.FileStandardInformation:
                    result = new FileStandardInformation { AllocationSize = size, EndOfFile = size, NumberOfLinks = 1, DeletePending = h.DeleteOnClose, Directory = h.Directory };
                    return NTStatus.STATUS_SUCCESS;
                case FileInformationClass.FileNetworkOpenInformation:
                    result = new FileNetworkOpenInformation { CreationTime = info.CreationTime, LastAccessTime = info.LastAccessTime, LastWriteTime = info.LastWriteTime, ChangeTime = info.LastWriteTime, AllocationSize = size, EndOfFile = size, FileAttributes = attributes };
                    return NTStatus.STATUS_SUCCESS;
                default:
                    result = null;
                    return NTStatus.STATUS_NOT_SUPPORTED;
            }
        }

        /// <summary>
        /// Deleting marks the handle (the item goes when it is closed); renaming moves the item at once.
        /// </summary>
        public NTStatus SetFileInformation(object handle, FileInformation information)
        {
            var h = (Handle)handle;
            if (information is FileDispositionInformation disposition)
            {
                // A non-empty folder is still marked here, and Directory.Delete then throws
                // IOException at close, while an SMB server refuses the mark with
                // STATUS_DIRECTORY_NOT_EMPTY.
                h.DeleteOnClose = disposition.DeletePending;
                return NTStatus.STATUS_SUCCESS;
            }
            if (information is FileRenameInformationType2 rename)
            {
                string target = Local(rename.FileName);
                if (Directory.Exists(target) || (File.Exists(target) && !rename.ReplaceIfExists))
                    return NTStatus.STATUS_OBJECT_NAME_COLLISION;
                if (h.Directory)
                    Directory.Move(h.Path, target);
                else
                    File.Move(h.Path, target, true);
                h.Path = target;
                return NTStatus.STATUS_SUCCESS;
            }
            return NTStatus.STATUS_NOT_SUPPORTED;
        }

        /// <summary>
        /// Byte-range locks are refused in this stub, whereas an SMB server grants them.
        /// </summary>
        public NTStatus LockFile(object handle, long byteOffset, long length, bool exclusiveLock) => NTStatus.STATUS_NOT_SUPPORTED;
        public NTStatus UnlockFile(object handle, long byteOffset, long length) => NTStatus.STATUS_NOT_SUPPORTED;
        public NTStatus SetFileSystemInformation(FileSystemInformation information) => NTStatus.STATUS_NOT_SUPPORTED;
        public NTStatus SetSecurityInformation(object handle, SecurityInformation securityInformation, SecurityDescriptor securityDescriptor) => NTStatus.STATUS_NOT_SUPPORTED;
        public NTStatus Cancel(object ioRequest) => NTStatus.STATUS_NOT_SUPPORTED;

        /// <summary>
        /// Volume queries such as size and free space get STATUS_NOT_SUPPORTED here, while a real
        /// share answers them.
        /// </summary>
        public NTStatus GetFileSystemInformation(out FileSystemInformation result, FileSystemInformationClass informationClass)
        {
            result = null;
            return NTStatus.STATUS_NOT_SUPPORTED;
        }

        public NTStatus GetSecurityInformation(out SecurityDescriptor result, object handle, SecurityInformation securityInformation)
        {
            result = null;
            return NTStatus.STATUS_NOT_SUPPORTED;
        }

        public NTStatus NotifyChange(out object ioRequest, object handle, NotifyChangeFilter completionFilter, bool watchTree, int outputBufferSize, OnNotifyChangeCompleted onNotifyChangeCompleted, object context)
        {
            ioRequest = null;
            return NTStatus.STATUS_NOT_SUPPORTED;
        }

        public NTStatus DeviceIOControl(object handle, uint ctlCode, byte[] input, out byte[] output, int maxOutputLength)
        {
            output = null;
            return NTStatus.STATUS_NOT_SUPPORTED;
        }
    }
}
