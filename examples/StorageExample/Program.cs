// A caller's example of 003's storage and sign-in: a local folder, a Samba share, Dropbox and Google Drive, each walked
// the same way (create a folder, write a file, list, save a copy through StorageBrowserVL, move, delete), printing what
// it did and what came back. The hosts are stand-ins: SMBLibrary's own server on 127.0.0.19:445 over a temporary folder
// (needs root) and stubs/CloudHosts on 127.0.0.1:5191, started here.
// Run from the repository root: dotnet run --project examples/StorageExample
using System;
using System.IO;
using System.Linq;
using System.Net;
using System.Text;
using System.Threading.Tasks;
using SMBLibrary;
using SMBLibrary.Authentication.GSSAPI;
using SMBLibrary.Authentication.NTLM;
using SMBLibrary.Server;
using StorageHosts;
using Zendanix.Belmerel.Shared;
using Zendanix.Belmerel.Shared.OAuth;
using Zendanix.Belmerel.Shared.Storage;
using Zendanix.Belmerel.Shared.Storage.LocalFS;
using Zendanix.Belmerel.Shared.Storage.Samba;

namespace StorageExample
{
    /// <summary>
    /// The application object the library asks for (BelmerelApplicationBase.Current): the cloud files are buffered in
    /// temporary streams it hands out; the log is not kept.
    /// </summary>
    class ExampleApplication : BelmerelApplicationBase
    {
        public override string ApplicationName => "StorageExample";
        public override Version ApplicationVersion => new Version(1, 0, 0, 0);
        public override string ApplicationInstalationID => "example";
        public override string DeviceID => Environment.MachineName;
        public override string DeviceName => Environment.MachineName;
        public override string DeviceSKU => "console";
        public override string ScreenInfo => "console";
        public override string OS => Environment.OSVersion.ToString();
        public override RegionalHelper RegionalHelper => null;
        public override Task<Stream> CreateTemporaryFileStream() => Task.FromResult<Stream>(new MemoryStream());
        protected override Task AppendLogFile(string logMessage) => Task.CompletedTask;
    }

    static class Program
    {
        static async Task Main()
        {
            BelmerelApplicationBase.Current = new ExampleApplication();
            // where the authenticators keep the signed-in accounts
            var secureStorage = new SecureMemory();

            await Walk("Local folder", LocalFS.Current.GetFolderFromPath(Directory.CreateTempSubdirectory("storage-example-").FullName));

            string shared = Directory.CreateTempSubdirectory("storage-example-share-").FullName;
            var server = new SMBServer(new SMBShareCollection { new FileSystemShare("care", new FolderFileStore(shared)) },
                new GSSProvider(new IndependentNTLMAuthenticationProvider(user => user == "nurse" ? "secret" : null)));
            server.Start(IPAddress.Parse("127.0.0.19"), SMBTransportType.DirectTCPTransport, false, true);
            try
            {
                Console.WriteLine($"(the share \\\\127.0.0.19\\care is the folder {shared})");
                await Walk("Samba", await new SambaFS(@"\\127.0.0.19\care", "nurse", "secret").GetRootFolder());
            }
            finally
            {
                server.Stop();
            }

            using (var hosts = new CloudHostsProcess(5191))
            {
                // sign-in: the authenticator opens the browser on the host's authorize page; the browser follows it to
                // the redirect and hands that back to the authenticator
                IOAuthAuthenticator dropbox = new DropboxAuthenticator("example", null, CloudHostsProcess.Redirect, new[] { DropboxScope.FilesContentWrite },
                    hosts.Browser(DropboxAuthenticator.FinishAuthentication), secureStorage);
                Console.WriteLine();
                Console.WriteLine($"Dropbox sign-in: {await dropbox.Authenticate()}, access token kept: {await dropbox.HasAccessToken()}");
                await Walk("Dropbox", await hosts.Dropbox(dropbox).GetRootFolder());

                IOAuthAuthenticator google = new GoogleAuthenticator("example", "example", null, CloudHostsProcess.Redirect, new[] { GoogleScope.AllDriveFiles },
                    hosts.Browser(GoogleAuthenticator.FinishAuthentication), secureStorage);
                Console.WriteLine();
                Console.WriteLine($"Google sign-in: {await google.Authenticate()}, access token kept: {await google.HasAccessToken()}");
                await Walk("Google Drive", await hosts.Drive(google).GetRootFolder());
            }
        }

        static async Task Walk(string name, IStorageFolder root)
        {
            Console.WriteLine();
            Console.WriteLine($"== {name}, root {root.FullPath}");
            var docs = await root.CreateFolderAsync("docs", CollisionOptions.FailIfExists);
            Console.WriteLine($"created folder {docs.FullPath}");
            try
            {
                await root.CreateFolderAsync("docs", CollisionOptions.FailIfExists);
            }
            catch (StorageException ex)
            {
                Console.WriteLine($"creating docs again is refused: {ex.GetType().Name}: {ex.Message}");
            }

            var note = await docs.CreateFileAsync("note.txt", CollisionOptions.FailIfExists);
            string text = $"Visit at 10:00 ({name})";
            await Write(note, text);
            Console.WriteLine($"wrote \"{text}\" to {note.FullPath}, read back \"{await Read(note)}\"");

            // Save As in the picker's view logic: the folder goes in, the new file comes back
            var picker = new StorageBrowserVL { CommunicationBag = docs };
            picker.InitializeParameters(new[] { "BrowseMode=FileSaveAs", "DefaultExtension=.txt" });
            await picker.LoadDataAsync();
            picker.NavigatedTo(false);
            picker.Filename = "copy";
            bool saved = await picker.SaveDataAsync();
            var copy = (IStorageFile)picker.CommunicationBag;
            await Write(copy, await Read(note));
            Console.WriteLine($"saved a copy through StorageBrowserVL: {saved}, {copy.FullPath}, read back \"{await Read(copy)}\"");
            Console.WriteLine($"docs holds: {string.Join(", ", (await docs.GetFilesAsync()).Select(x => x.Filename).OrderBy(x => x))}");

            var archive = await root.CreateFolderAsync("archive", CollisionOptions.FailIfExists);
            await note.MoveAsync(archive, CollisionOptions.FailIfExists);
            Console.WriteLine($"moved note.txt to {(await note.GetParentFolder()).FullPath}, read back \"{await Read(note)}\"; docs holds: {string.Join(", ", (await docs.GetFilesAsync()).Select(x => x.Filename))}");

            await copy.DeleteAsync();
            await note.DeleteAsync();
            await docs.DeleteAsync();
            await archive.DeleteAsync();
            Console.WriteLine($"deleted both files and folders; root holds {(await root.GetFoldersAsync()).Count} folders, {(await root.GetFilesAsync()).Count} files");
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
    }
}
