/*
 * Moves the file by renaming its full SMB path through SambaFXProxy.RenameFolder. A name clash in
 * the target folder is settled first by the collision option, and the object's parent folder and
 * name change only after the rename returns.
 */
using System;
using System.Threading.Tasks;

namespace Zendanix.Belmerel.Shared.Storage.Samba
{
    public partial class SambaFile
    {
        /// <summary>
        /// Moves the file into the target folder of the same share, keeping its name unless
        /// GenerateUniqueName gives a free one ("a.txt" -> "a_.txt").
        /// </summary>
        public async Task MoveAsync(SambaFolder targetfolder, CollisionOptions options)
        {
            var targetname = Filename;
            if (await targetfolder.FileExistsAsync(targetname))
            {
                switch (options)
                {
                    case CollisionOptions.FailIfExists:
                        throw new AlreadyExistsException();
                    case CollisionOptions.OverwriteIfExists:
                        // The file already at the target name is deleted before the rename, so
                        // that the rename has a free name to move to.
                        await (await targetfolder.GetFileAsync(targetname)).DeleteAsync();
                        break;
                    case CollisionOptions.GenerateUniqueName:
                        targetname = await StorageNames.GenerateUniqueNameAsync(targetname, targetfolder.FileExistsAsync);
                        break;
                    default:
                        // This is reached only when the name is taken; any option not handled
                        // above fails here.
                        throw new StorageException("'CollisionOptions.ReturnIfExists' not applicable for Move operation.");
                }
            }

            try
            {
                // Builds each path as root, folder and name joined by single backslashes. For
                // example, root "\\host\share\" with folder "docs" and file "a.txt" gives
                // "\\host\share\docs\a.txt". For a folder whose FullPath is empty, the outer
                // TrimEnd drops the extra backslash, giving "\\host\share\a.txt".
                await SambaFXProxy.RenameFolder(
                    (FS.RootFolderPath.TrimEnd('\\') + '\\' + _parentFolder.FullPath.TrimEnd('\\')).TrimEnd('\\') + '\\' + Filename,
                    (FS.RootFolderPath.TrimEnd('\\') + '\\' + targetfolder.FullPath.TrimEnd('\\')).TrimEnd('\\') + '\\' + targetname,
                    FS.Username, FS.Password, FS.MaxRetryCount, FS.RetryDelay);
            }
            catch (Exception ex)
            {
                // Any failure of the rename reaches the caller as a StorageException, with the
                // original exception kept as the inner one.
                throw new StorageException(ex.Message, ex);
            }
            // These are set only after a successful rename, so a failed move leaves this object
            // describing the old location.
            _parentFolder = targetfolder;
            Filename = targetname;
        }
    }
}
