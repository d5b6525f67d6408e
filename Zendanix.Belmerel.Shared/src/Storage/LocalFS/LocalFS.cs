/*
 * Gives one shared entry point to the local disk plus helpers that pick unused file and folder
 * names. Path lookups return null for missing entries instead of throwing, and the name helpers
 * append underscores until a path is free; LocalFolder uses them for GenerateUniqueName
 * collisions.
 */
using System;
using System.IO;
using System.Threading.Tasks;

namespace Zendanix.Belmerel.Shared.Storage.LocalFS
{
    public class LocalFS : IStorageFS
    {
        static LocalFS _current = null;
        static object _current_lock = new object();
        private LocalFS() { }

        public static LocalFS Current
        {
            get
            {
                // The lock makes the lazy creation happen once even when threads race, so every
                // caller shares one instance.
                lock (_current_lock)
                {
                    if (_current == null)
                        _current = new LocalFS();
                    return _current;
                }
            }
        }

        public Task<IStorageFolder> GetRootFolder()
        {
            // The root of the file system the app's temporary folder is on ("/" or "C:\").
            return Task.FromResult<IStorageFolder>(new LocalFolder(System.IO.Path.GetPathRoot(System.IO.Path.GetTempPath())));
        }

        /// <summary>
        /// Returns null rather than throwing when the directory is absent; the returned folder only
        /// holds the path.
        /// </summary>
        public LocalFolder GetFolderFromPath(string path)
        {
            if (!System.IO.Directory.Exists(path))
                return null;

            return new Storage.LocalFS.LocalFolder(path);

        }

        public LocalFile GetFileFromPath(string path)
        {
            string folderpath = System.IO.Path.GetDirectoryName(path);
            string filename = System.IO.Path.GetFileName(path);

            // A file that exists implies its directory exists, so the parent passed below is
            // normally non-null.
            if (!System.IO.File.Exists(path))
                return null;

            return new Storage.LocalFS.LocalFile(GetFolderFromPath(folderpath), filename);
        }

        /// <summary>
        /// Appends underscores to the name before the extension until no file has that path: with
        /// "/d/a.txt" taken the result is "/d/a_.txt", then "/d/a__.txt". Only files are checked,
        /// not folders of the same name.
        /// </summary>
        internal static string GenerateUniqueFilename(string filepath)
        {
            string folderpath = System.IO.Path.GetDirectoryName(filepath);
            string filename = System.IO.Path.GetFileNameWithoutExtension(filepath);
            string extension = System.IO.Path.GetExtension(filepath);

            // A bare name such as "a.txt" has an empty directory part and is rejected.
            if (string.IsNullOrEmpty(folderpath))
                throw new ArgumentException("'filepath' must be fullpath to the file.");

            while (System.IO.File.Exists(System.IO.Path.Combine(folderpath, filename) + extension))
                filename = filename + "_";

            return System.IO.Path.Combine(folderpath, filename) + extension;
        }

        /// <summary>
        /// Same scheme for folders, with the suffix at the end of the whole path: "/d/x" taken
        /// gives "/d/x_".
        /// </summary>
        internal static string GenerateUniqueFoldername(string folderpath)
        {
            while (System.IO.Directory.Exists(folderpath))
                folderpath = folderpath + "_";

            return folderpath;
        }
    }
}
