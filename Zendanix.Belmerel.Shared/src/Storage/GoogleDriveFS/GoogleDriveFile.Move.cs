/*
 * Moves a Drive file with one PATCH that swaps its parent ids and sets its name, after any name
 * collision in the target folder is settled through FileExistsAsync. Afterwards the object takes
 * the new parent and name.
 */
using System.Threading.Tasks;

namespace Zendanix.Belmerel.Shared.Storage.GoogleDriveFS
{
    public partial class GoogleDriveFile
    {
        /// <summary>
        /// Moves the file into the target folder by swapping its parent, keeping its name unless
        /// GenerateUniqueName gives a free one ("a.txt" -> "a_.txt").
        /// </summary>
        public async Task MoveAsync(GoogleDriveFolder targetfolder, CollisionOptions options)
        {
            var targetname = Filename;
            if (await targetfolder.FileExistsAsync(targetname))
            {
                switch (options)
                {
                    case CollisionOptions.FailIfExists:
                        throw new AlreadyExistsException();
                    case CollisionOptions.OverwriteIfExists:
                        // The existing file found under that name is deleted before the move.
                        await (await targetfolder.GetFileAsync(targetname)).DeleteAsync();
                        break;
                    case CollisionOptions.GenerateUniqueName:
                        targetname = await StorageNames.GenerateUniqueNameAsync(targetname, targetfolder.FileExistsAsync);
                        break;
                    default:
                        // ReturnIfExists lands here, and so does any other value.
                        throw new StorageException("'CollisionOptions.ReturnIfExists' not applicable for Move operation.");
                }
            }

            await GoogleDriveFolder.CallAsync(() => FS.HttpClient.PatchAsync(
                "files/" + FileID + "?addParents=" + targetfolder.FolderID + "&removeParents=" + _parentFolder.FolderID,
                FS.CreateJsonContent(new { name = targetname }), null));
            // Local state is updated only after the request has succeeded.
            _parentFolder = targetfolder;
            Filename = targetname;
        }
    }
}
