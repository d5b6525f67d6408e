/*
 * Moves a Dropbox file with one files/move_v2 request after settling a name collision in the
 * target folder, then points the object at its new folder and name.
 */
using System.Threading.Tasks;

namespace Zendanix.Belmerel.Shared.Storage.DropboxFS
{
    public partial class DropboxFile
    {
        /// <summary>
        /// Moves the file into the target folder, keeping its name unless GenerateUniqueName gives
        /// a free one ("a.txt" -> "a_.txt").
        /// </summary>
        public async Task MoveAsync(DropboxFolder targetfolder, CollisionOptions options)
        {
            var targetname = this.Filename;
            if (await targetfolder.FileExistsAsync(targetname))
            {
                switch (options)
                {
                    case CollisionOptions.FailIfExists:
                        throw new AlreadyExistsException();
                    case CollisionOptions.OverwriteIfExists:
                        // The existing target file is deleted first, so the move that follows
                        // finds the name free.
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

            var rr = new PathFromToRR()
            {
                from_path = this.FullPath,
                to_path = targetfolder.FullPath.TrimEnd(new[] { '/' }) + "/" + targetname
            };
            await DropboxFolder.CallAsync(() => this.FS.HttpClient.PostAsync("files/move_v2", this.FS.CreateJsonContent(rr)));
            // Local state changes only after the request has returned, because CallAsync throws on
            // any failure.
            this._parentFolder = targetfolder;
            this.Filename = targetname;
        }
    }
}
