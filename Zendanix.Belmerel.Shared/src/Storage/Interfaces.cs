/*
 * Defines a provider-neutral file-system model: a file system hands out its root folder, folders
 * look up, list, create, delete and rename children, and files open streams, delete or move.
 * Remote backends add retry settings. CollisionOptions tells create, move and rename what to do
 * when the target name is taken.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using System.IO;

namespace Zendanix.Belmerel.Shared.Storage 
{
    public enum FileSystemItemType
    {
        File,
        Folder
    }

    public interface IStorageFS
    {
        Task<IStorageFolder> GetRootFolder();
    }

    /// <summary>
    /// Retry settings for file systems reached over a network.
    /// </summary>
    public interface IRemoteStorageFS : IStorageFS
    {
        int MaxRetryCount { get; set; }
        int RetryDelay { get; set; }
    }


    /// <summary>
    /// Each member names a policy for an existing target: return it, fail, replace it, or pick a
    /// different name.
    /// </summary>
    public enum CollisionOptions
    {
        ReturnIfExists,
        FailIfExists,
        OverwriteIfExists,
        GenerateUniqueName,
    }

    public interface IStorageFile
    {
        Task<IStorageFolder> GetParentFolder();

        string Filename { get; }
        string FullPath { get; }
        Task<Stream> OpenForReadingAsync();
        Task<Stream> OpenForWritingAsync();
        Task DeleteAsync();
        Task MoveAsync(IStorageFolder targetfolder);
        Task MoveAsync(IStorageFolder targetfolder, CollisionOptions options);
    }

    public interface IStorageFolder
    {
        Task<IStorageFolder> GetParentFolder();
        string FullPath { get; }
        string Foldername { get; }

        Task<IStorageFile> GetFileAsync(String filename);
        Task<List<IStorageFile>> GetFilesAsync();
        Task<IStorageFolder> GetFolderAsync(String foldername);
        Task<List<IStorageFolder>> GetFoldersAsync();
        Task<IStorageFile> CreateFileAsync(string filename, CollisionOptions options);
        Task<IStorageFolder> CreateFolderAsync(String foldername, CollisionOptions options);

        Task<Boolean> FolderExistsAsync(String foldername);
        Task<Boolean> FileExistsAsync(String filename);
        Task DeleteAsync();

        Task RenameAsync(String newname, CollisionOptions options);
    }

}
