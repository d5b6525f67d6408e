/*
 * Runs one shared walk of folder and file operations over four storage kinds, all reached through
 * IStorageFolder, and checks how the two OAuth providers keep a sign-in. FolderKindIsWalked builds
 * the root for each kind. Walk then creates, collides, writes, reads, moves, renames and deletes
 * under that root, and ends by checking that no folders are left. SaveAs drives StorageBrowserVL
 * the way a save dialog would. The cloud cases go through the CloudHostsFixture that xUnit shares
 * across the class.
 */
using System;
using System.IO;
using System.Linq;
using System.Net;
using System.Text;
using System.Threading.Tasks;
using Newtonsoft.Json;
using SMBLibrary;
using SMBLibrary.Authentication.GSSAPI;
using SMBLibrary.Authentication.NTLM;
using SMBLibrary.Server;
using Xunit;
using Zendanix.Belmerel.Shared;
using Zendanix.Belmerel.Shared.OAuth;
using Zendanix.Belmerel.Shared.Storage;
using Zendanix.Belmerel.Shared.Storage.LocalFS;
using Zendanix.Belmerel.Shared.Storage.Samba;
using DORRIVIK.Tests.Framework;
using StorageHosts;

namespace DORRIVIK.Tests.Storage
{
    /// <summary>
    /// 003's folder kinds walked as a caller walks them, each against its host: a local folder, an SMBLibrary server on
    /// a loopback address (port 445), and Dropbox and Google Drive on stubs/CloudHosts, signed in through the browser.
    /// </summary>
    [Collection("BelmerelApplication")]
    public class StorageTests : IClassFixture<CloudHostsFixture>
    {
        /// <summary>
        /// One fixture instance is shared by every test in the class; its Dropbox, Drive and
        /// Browser helpers build the cloud cases.
        /// </summary>
        readonly CloudHostsFixture _hosts;

        public StorageTests(CloudHostsFixture hosts)
        {
            _hosts = hosts;
            // Runs before each test case, because xUnit builds a new class instance for each one.
            TestApplication.Install();
        }

        [Theory]
        [InlineData("local")]
        [InlineData("samba")]
        [InlineData("dropbox")]
        [InlineData("drive")]
        public async Task FolderKindIsWalked(string kind)
        {
            // Declared outside the try so that finally can stop it; only the samba case assigns
            // it.
            SMBServer server = null;
            try
            {
                IStorageFolder root;
                switch (kind)
                {
                    case "local":
                        // A new temporary directory on each run, so Walk starts from an empty
                        // folder.
                        string folder = Directory.CreateTempSubdirectory("storage-").FullName;
                        root = LocalFS.Current.GetFolderFromPath(folder);
                        var top = await LocalFS.Current.GetRootFolder();
                        // Checks that the top root lists the first segment of the temp folder's
                        // path relative to it; for example, a top of "/" and a folder
                        // "/tmp/storage-x" give "tmp".
                        Assert.True(await top.FolderExistsAsync(Path.GetRelativePath(top.FullPath, folder).Split(Path.DirectorySeparatorChar)[0]));
                        break;
                    case "samba":
                        var shares = new SMBShareCollection { new FileSystemShare("care", new FolderFileStore(Directory.CreateTempSubdirectory("share-").FullName)) };
                        // The NTLM provider returns the password "secret" for the user "nurse" and
                        // null for any other user.
                        server = new SMBServer(shares, new GSSProvider(new IndependentNTLMAuthenticationProvider(user => user == "nurse" ? "secret" : null)));
                        root = await new SambaFS(@"\\127.0.0.19\care", "nurse", "secret", 3, 500).GetRootFolder();
                        // the server answers only after the first try: creating is tried again
                        var early = root.CreateFolderAsync("early", CollisionOptions.FailIfExists);
                        // The create above is started but not awaited, and the server starts only
                        // after this delay, so the first attempt finds nothing listening.
                        await Task.Delay(200);
                        server.Start(IPAddress.Parse("127.0.0.19"), SMBTransportType.DirectTCPTransport, false, true);
                        // Awaiting the pending task gives the folder once a later try succeeds. It
                        // is deleted because Walk asserts the exact folder list under the root.
                        await (await early).DeleteAsync();
                        break;
                    case "dropbox":
                        root = await _hosts.Dropbox(new DropboxAuthenticator("walk", null, CloudHostsFixture.Redirect, new[] { DropboxScope.FilesContentWrite }, _hosts.Browser(DropboxAuthenticator.FinishAuthentication), new SecureMemory())).GetRootFolder();
                        break;
                    default:
                        var auth = new GoogleAuthenticator("walk", "walk", null, CloudHostsFixture.Redirect, new[] { GoogleScope.AllDriveFiles }, _hosts.Browser(GoogleAuthenticator.FinishAuthentication), new SecureMemory());
                        // Walk runs inside a new "walk" folder rather than at the drive root.
                        var walk = await (await _hosts.Drive(auth).GetRootFolder()).CreateFolderAsync("walk", CollisionOptions.FailIfExists);
                        // a root given by its folder id is that folder; an unknown id gives none
                        root = await _hosts.Drive(auth, walk.FolderID).GetRootFolder();
                        Assert.Equal("walk", root.Foldername);
                        Assert.Null(await _hosts.Drive(auth, "no-such-folder").GetRootFolder());
                        break;
                }
                // Every kind goes through the same checks, so behaviour specific to one kind must
                // show up through IStorageFolder.
                await Walk(root);
            }
            finally
            {
                // Runs even when an assertion fails, so the loopback server never outlives the
                // test.
                server?.Stop();
            }
        }

        static async Task Walk(IStorageFolder root)
        {
            var docs = await root.CreateFolderAsync("docs", CollisionOptions.FailIfExists);
            // ThrowsAnyAsync also accepts types derived from StorageException.
            await Assert.ThrowsAnyAsync<StorageException>(() => root.CreateFolderAsync("docs", CollisionOptions.FailIfExists));
            Assert.Equal("docs", (await root.CreateFolderAsync("docs", CollisionOptions.ReturnIfExists)).Foldername);
            var other = await root.CreateFolderAsync("docs", CollisionOptions.GenerateUniqueName);
            // The unique name appends an underscore: "docs" becomes "docs_".
            Assert.Equal("docs_", other.Foldername);
            var overwrite = await Record.ExceptionAsync(() => root.CreateFolderAsync("docs", CollisionOptions.OverwriteIfExists));
            // Both outcomes are accepted: OverwriteIfExists may either succeed or throw a
            // StorageException.
            Assert.True(overwrite == null || overwrite is StorageException);
            // Still exactly two folders, so the overwrite attempt added no third one.
            Assert.Equal(new[] { "docs", "docs_" }, (await root.GetFoldersAsync()).Select(x => x.Foldername).OrderBy(x => x));

            var a = await docs.CreateFileAsync("a.txt", CollisionOptions.FailIfExists);
            await Write(a, "hello world");
            Assert.Equal("hello world", await Read(a));
            await Assert.ThrowsAnyAsync<StorageException>(() => docs.CreateFileAsync("a.txt", CollisionOptions.FailIfExists));
            // ReturnIfExists gives back the existing file, content intact.
            Assert.Equal("hello world", await Read(await docs.CreateFileAsync("a.txt", CollisionOptions.ReturnIfExists)));
            var copy = await docs.CreateFileAsync("a.txt", CollisionOptions.GenerateUniqueName);
            // The underscore goes before the extension: "a.txt" becomes "a_.txt".
            Assert.Equal("a_.txt", copy.Filename);
            // two files read at once each read their own
            Assert.Equal(new[] { "hello world", "" }, await Task.WhenAll(Read(a), Read(copy)));

            // save-as in the picker: to a new name, then over a.txt once the user confirms (the file is written anew)
            Assert.Equal("b.txt", (await SaveAs(docs, "b")).Filename);
            // The handler in SaveAs confirms the overwrite. Reading back "hi", not "hillo world",
            // shows the old bytes did not remain past the new text.
            await Write(await SaveAs(docs, "a"), "hi");
            Assert.Equal("hi", await Read(await docs.GetFileAsync("a.txt")));
            // An ordinal sort puts "a.txt" before "a_.txt" because '.' (0x2E) sorts below '_'
            // (0x5F).
            Assert.Equal(new[] { "a.txt", "a_.txt", "b.txt" }, (await docs.GetFilesAsync()).Select(x => x.Filename).OrderBy(x => x, StringComparer.Ordinal));

            var moved = await docs.GetFileAsync("a.txt");
            await moved.MoveAsync(other, CollisionOptions.FailIfExists);
            // The same moved instance reports the new parent, so MoveAsync updates the object in
            // place.
            Assert.Equal(other.FullPath, (await moved.GetParentFolder()).FullPath);
            Assert.Equal("hi", await Read(moved));
            // The move removed the file from its old folder.
            Assert.False(await docs.FileExistsAsync("a.txt"));

            await other.RenameAsync("archive", CollisionOptions.FailIfExists);
            Assert.Equal("archive", other.Foldername);
            // The renamed folder is found by its new name from the root, and the moved file is
            // still inside it.
            Assert.Equal("hi", await Read(await (await root.GetFolderAsync("archive")).GetFileAsync("a.txt")));

            // Files are removed one by one before the folder itself is deleted.
            foreach (var file in await docs.GetFilesAsync())
                await file.DeleteAsync();
            Assert.Empty(await docs.GetFilesAsync());
            await docs.DeleteAsync();
            // The folder still holds the a.txt moved into it, which is deleted before the folder.
            await (await other.GetFileAsync("a.txt")).DeleteAsync();
            await other.DeleteAsync();
            Assert.Empty(await root.GetFoldersAsync());
        }

        static async Task<IStorageFile> SaveAs(IStorageFolder folder, string name)
        {
            // CommunicationBag carries the folder in and, after saving, carries the chosen file
            // out.
            var vl = new StorageBrowserVL { CommunicationBag = folder };
            // With DefaultExtension set, the bare name "b" is saved as "b.txt".
            vl.InitializeParameters(new[] { "BrowseMode=FileSaveAs", "DefaultExtension=.txt" });
            // Every view action is treated as a message box and answered Yes; this is how
            // overwriting a.txt gets confirmed.
            vl.ViewActionRequested = e =>
            {
                ((MessageBoxRequestArgs)e).Result = MessageResult.Yes;
                e.Handled = true;
                return Task.CompletedTask;
            };
            await vl.LoadDataAsync();
            vl.NavigatedTo(false);
            vl.Filename = name;
            // True means the dialog accepted the name.
            Assert.True(await vl.SaveDataAsync());
            return (IStorageFile)vl.CommunicationBag;
        }

        static async Task Write(IStorageFile file, string text)
        {
            using (var stream = await file.OpenForWritingAsync())
                stream.Write(Encoding.UTF8.GetBytes(text));
        }

        static async Task<string> Read(IStorageFile file)
        {
            using (var reader = new StreamReader(await file.OpenForReadingAsync()))
                return reader.ReadToEnd();
        }

        /// <summary>
        /// The first sign-in opens the browser and keeps the account; a second authenticator on the same storage needs
        /// no browser (Google's refreshes its token); a cancelled sign-in fails and the file calls then fail too; a kept token that
        /// the host refuses is replaced by a new sign-in.
        /// </summary>
        [Theory]
        [InlineData("dropbox")]
        [InlineData("google")]
        public async Task SignInIsKeptAndACancelledOneFails(string provider)
        {
            // A single store is shared by every authenticator in the test, which is how the second
            // one finds the first one's account.
            var storage = new SecureMemory();
            // cancel is passed to the browser stub to make that sign-in fail.
            IOAuthAuthenticator SignIn(bool cancel = false) => provider == "dropbox"
                ? new DropboxAuthenticator("app", null, CloudHostsFixture.Redirect, new[] { DropboxScope.FilesMetadataRead }, _hosts.Browser(DropboxAuthenticator.FinishAuthentication, cancel), storage)
                : new GoogleAuthenticator("nurse", "app", "secret", CloudHostsFixture.Redirect, new[] { GoogleScope.AllDriveFiles }, _hosts.Browser(GoogleAuthenticator.FinishAuthentication, cancel), storage);
            // Lists the root's folders, which forces an authenticated call to the host.
            async Task ListRoot(IOAuthAuthenticator auth) => await (await (provider == "dropbox" ? (IStorageFS)_hosts.Dropbox(auth) : _hosts.Drive(auth)).GetRootFolder()).GetFoldersAsync();

            // Taken as a baseline because the fixture, and its Opened count, is shared with other
            // tests.
            int opened = _hosts.Opened;
            var first = SignIn();
            Assert.True(await first.Authenticate());
            Assert.True(await first.HasAccessToken());
            await ListRoot(first);

            var second = SignIn();
            Assert.True(await second.Authenticate());
            Assert.True(second.IsAuthenticated);
            // Google's second authenticator holds a refreshed, different token; Dropbox's holds
            // the same one.
            Assert.Equal(provider == "google", first.AccessToken != second.AccessToken);
            await ListRoot(second);
            // Two sign-ins but only one more Opened: the second reused the kept account.
            Assert.Equal(opened + 1, _hosts.Opened);

            await second.Logout();
            Assert.False(await second.HasAccessToken());
            var cancelled = SignIn(cancel: true);
            Assert.False(await cancelled.Authenticate());
            // The failed sign-in leaves no token, so the listing call throws a
            // RemoteServiceException.
            await Assert.ThrowsAsync<RemoteServiceException>(() => ListRoot(cancelled));
            if (provider == "dropbox")
            {
                // a kept token that the host no longer takes: the call signs in again and goes through with the new token
                await storage.SetAsync("app", JsonConvert.SerializeObject(new OAuth2Account { AccessToken = "revoked", AccessTokenSchema = "bearer" }));
                // There is no assert; passing means the call completed without throwing.
                await ListRoot(SignIn());
            }
        }
    }
}
