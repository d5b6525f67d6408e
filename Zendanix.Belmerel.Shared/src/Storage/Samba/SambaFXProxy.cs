/*
 * Takes a share path written with backslashes or slashes, turns it into an "smb:" URL with NTLM
 * credentials built from the user name and password, and runs one SharpCifs call on it inside a
 * BelmerelTask retry wrapper. The lookups return a bare name, null or a list of names. The create,
 * delete and rename helpers return nothing, and the two stream helpers return the SMB stream
 * wrapped in SambaStreamWrapper. Each attempt writes the same static Config property before it
 * builds its SmbFile, and no other state is kept between calls.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using SharpCifs;
using SharpCifs.Smb;
using SharpCifs.Util.Sharpen;

namespace Zendanix.Belmerel.Shared.Storage.Samba
{
    /// <summary>
    /// Each method runs its SMB call through RetryIfException, so only UnknownHostException and
    /// TransportException cause another attempt; any other exception reaches the caller at once.
    /// </summary>
    internal static class SambaFXProxy
    {
        /// <summary>
        /// Returns filename itself when the listing holds a file with that exact name, and null
        /// otherwise; the value comes from the argument, not from the name the server reports.
        /// </summary>
        public static async Task<string> GetFile(string networkpath, string filename, string username, string password, int maxRetryCount, int retryDelay)
        {
            // The helpers that return a value go through RetryIfException, while those that return
            // nothing use RetryIfExceptionAsync; all of them pass the same count, delay and pair
            // of exception types.
            return await BelmerelTask
                .RetryIfException
                (async () =>
                    {
                        string result = null;
                        // The port property is set again on every attempt, before any SmbFile is
                        // built.
                        Config.SetProperty("jcifs.smb.client.lport", "8137");
                        // The credentials are rebuilt on each attempt, with the domain argument
                        // left null.
                        var auth = new NtlmPasswordAuthentication(null, username, password);
                        networkpath = networkpath.Replace('\\', '/');
                        // Listing needs the folder URL to end in a slash.
                        if (!networkpath.EndsWith("/"))
                            networkpath += "/";
                        // The name match is exact and case-sensitive; a folder with that name
                        // yields null, the same as no match.
                        var file = new SmbFile("smb:" + networkpath, auth).ListFiles().FirstOrDefault(x => x.GetName() == filename);
                        if (file != null)
                            if (file.IsFile())
                                result = filename;
                        return result;
                    }
                    , maxRetryCount
                    , retryDelay
                    , typeof(UnknownHostException), typeof(SharpCifs.Util.Transport.TransportException)
                );
        }

        /// <summary>
        /// Lists the names of the files directly inside networkpath, using the names as the server
        /// reports them; subfolders are left out.
        /// </summary>
        public static async Task<List<string>> GetFiles(string networkpath, string username, string password, int maxRetryCount, int retryDelay)
        {
            return await BelmerelTask
                .RetryIfException                
                (async () =>
                    {
                        var result = new List<string>();

                        Config.SetProperty("jcifs.smb.client.lport", "8137");
                        var auth = new NtlmPasswordAuthentication(null, username, password);
                        networkpath = networkpath.Replace('\\', '/');
                        if (!networkpath.EndsWith("/"))
                            networkpath += "/";
                        // Each attempt lists the folder afresh. When a retried exception type is
                        // raised here, the next attempt runs the whole lambda again, including the
                        // property write and the new credentials.
                        var files = new SmbFile("smb:" + networkpath, auth).ListFiles();
                        // Only files are kept; an empty folder gives an empty list, not null.
                        result.AddRange(files.Where(x => x.IsFile()).Select(x => x.GetName()));

                        return result;
                    }
                    , maxRetryCount
                    , retryDelay
                    , typeof(UnknownHostException), typeof(SharpCifs.Util.Transport.TransportException)
                );
        }

        /// <summary>
        /// The folder counterpart of GetFile: returns foldername when a folder with that name is
        /// listed, and null otherwise.
        /// </summary>
        public static async Task<string> GetFolder(string networkpath, string foldername, string username, string password, int maxRetryCount, int retryDelay)
        {
            return await BelmerelTask
                .RetryIfException                
                (async () =>
                    {
                        string result = null;
                        Config.SetProperty("jcifs.smb.client.lport", "8137");
                        var auth = new NtlmPasswordAuthentication(null, username, password);
                        networkpath = networkpath.Replace('\\', '/');
                        if (!networkpath.EndsWith("/"))
                            networkpath += "/";
                        // Folder names from the listing end in a slash, so it is trimmed before
                        // comparing; a file with that name yields null.
                        var folder = new SmbFile("smb:" + networkpath, auth).ListFiles().FirstOrDefault(x => x.GetName().Trim('/') == foldername);
                        // A listed entry "Reports/" compares as "Reports", so foldername must be
                        // passed without slashes; passing "Reports/" never matches.
                        if (folder != null)
                            if (!folder.IsFile())
                                result = foldername;
                        return result;
                    }
                    , maxRetryCount
                    , retryDelay
                    , typeof(UnknownHostException), typeof(SharpCifs.Util.Transport.TransportException)
                );
        }

        /// <summary>
        /// Returns the bare names of the subfolders directly inside networkpath; an empty folder,
        /// or one holding only files, gives an empty list.
        /// </summary>
        public static async Task<List<string>> GetFolders(string networkpath, string username, string password, int maxRetryCount, int retryDelay)
        {
            return await BelmerelTask
                .RetryIfException                
                (async () =>
                    {
                        var result = new List<string>();

                        Config.SetProperty("jcifs.smb.client.lport", "8137");
                        var auth = new NtlmPasswordAuthentication(null, username, password);
                        networkpath = networkpath.Replace('\\', '/');
                        if (!networkpath.EndsWith("/"))
                            networkpath += "/";
                        // This is the same listing as in GetFiles, split the other way: the
                        // entries for which IsFile is false are kept.
                        var files = new SmbFile("smb:" + networkpath, auth).ListFiles();
                        // Trailing slashes are trimmed so callers get bare folder names, matching
                        // what GetFolder compares against.
                        result.AddRange(files.Where(x => !x.IsFile()).Select(x => x.GetName().Trim('/')));

                        return result;
                    }
                    , maxRetryCount
                    , retryDelay
                    , typeof(UnknownHostException), typeof(SharpCifs.Util.Transport.TransportException)
                );
        }

        public static async Task CreateFile(string networkpath, string username, string password, int maxRetryCount, int retryDelay)
        {
            await BelmerelTask
                .RetryIfExceptionAsync
                (async () =>
                    {
                        Config.SetProperty("jcifs.smb.client.lport", "8137");
                        var auth = new NtlmPasswordAuthentication(null, username, password);
                        // No trailing slash is added here, since the path names the new item
                        // itself.
                        networkpath = networkpath.Replace('\\', '/');
                        new SmbFile("smb:" + networkpath, auth).CreateNewFile();
                        // The SMB call above is blocking; this await only gives the async lambda
                        // something to await.
                        await Task.CompletedTask;
                    }
                    , maxRetryCount
                    , retryDelay
                    , typeof(UnknownHostException), typeof(SharpCifs.Util.Transport.TransportException)
                );
        }

        /// <summary>
        /// Creates the single folder that networkpath names. Unlike the listing helpers, it adds no
        /// trailing slash to the path.
        /// </summary>
        public static async Task CreateFolder(string networkpath, string username, string password, int maxRetryCount, int retryDelay)
        {
            await BelmerelTask
                .RetryIfExceptionAsync
                (async () =>
                    {
                        Config.SetProperty("jcifs.smb.client.lport", "8137");
                        var auth = new NtlmPasswordAuthentication(null, username, password);
                        networkpath = networkpath.Replace('\\', '/');
                        new SmbFile("smb:" + networkpath, auth).Mkdir();
                        await Task.CompletedTask;
                    }
                    , maxRetryCount
                    , retryDelay
                    , typeof(UnknownHostException), typeof(SharpCifs.Util.Transport.TransportException)
                );
        }

        /// <summary>
        /// The retry here covers only opening the stream. Once the lambda returns, later reads fall
        /// outside this retry and depend on SambaStreamWrapper.
        /// </summary>
        public static async Task<Stream> GetInputStream(string networkpath, string username, string password, int maxRetryCount, int retryDelay)
        {
            return await BelmerelTask
                .RetryIfException                
                (async () =>
                    {
                        Config.SetProperty("jcifs.smb.client.lport", "8137");
                        var auth = new NtlmPasswordAuthentication(null, username, password);
                        networkpath = networkpath.Replace('\\', '/');
                        // The stream is handed to the wrapper together with the same retry
                        // settings.
                        return new SambaStreamWrapper(new SmbFile("smb:" + networkpath, auth).GetInputStream(), maxRetryCount, retryDelay);
                    }
                    , maxRetryCount
                    , retryDelay
                    , typeof(UnknownHostException), typeof(SharpCifs.Util.Transport.TransportException)
                );
        }

        /// <summary>
        /// Opens a write stream at networkpath and builds it the same way as GetInputStream, so
        /// again only the opening step is retried; the caller receives the wrapper and closes it.
        /// </summary>
        public static async Task<Stream> GetOutputStream(string networkpath, string username, string password, int maxRetryCount, int retryDelay)
        {
            return await BelmerelTask
                .RetryIfException
                (async () =>
                    {
                        var tsc = new TaskCompletionSource<bool>();

                        Config.SetProperty("jcifs.smb.client.lport", "8137");
                        var auth = new NtlmPasswordAuthentication(null, username, password);
                        networkpath = networkpath.Replace('\\', '/');
                        return new SambaStreamWrapper(new SmbFile("smb:" + networkpath, auth).GetOutputStream(), maxRetryCount, retryDelay);
                    }
                    , maxRetryCount
                    , retryDelay
                    , typeof(UnknownHostException), typeof(SharpCifs.Util.Transport.TransportException)
                );
        }

        /// <summary>
        /// Removes the item that networkpath names. No trailing slash is added, so the path is used
        /// exactly as given after the slashes are converted.
        /// </summary>
        public static async Task Delete(string networkpath, string username, string password, int maxRetryCount, int retryDelay)
        {
            await BelmerelTask
                .RetryIfExceptionAsync
                (async () =>
                    {
                        Config.SetProperty("jcifs.smb.client.lport", "8137");
                        var auth = new NtlmPasswordAuthentication(null, username, password);
                        networkpath = networkpath.Replace('\\', '/');
                        // The same call serves files and folders; the path alone decides what is
                        // removed.
                        new SmbFile("smb:" + networkpath, auth).Delete();
                        await Task.CompletedTask;
                    }
                    , maxRetryCount
                    , retryDelay
                    , typeof(UnknownHostException), typeof(SharpCifs.Util.Transport.TransportException)
                );
        }

        public static async Task RenameFolder(string networkpath, string newnetworkpath, string username, string password, int maxRetryCount, int retryDelay)
        {
            await BelmerelTask
                .RetryIfExceptionAsync
                (async () =>
                {
                    Config.SetProperty("jcifs.smb.client.lport", "8137");
                    var auth = new NtlmPasswordAuthentication(null, username, password);

                    networkpath = networkpath.Replace('\\', '/');
                    var folder = new SmbFile("smb:" + networkpath, auth);

                    // The target is turned into a URL the same way, so it must be a full path in
                    // the same form as networkpath, not a bare new name.
                    newnetworkpath = newnetworkpath.Replace('\\', '/');
                    var newfolder = new SmbFile("smb:" + newnetworkpath, auth);
                    // Both SmbFile objects share one auth object, so the rename runs under a
                    // single set of credentials.
                    folder.RenameTo(newfolder);

                    await Task.CompletedTask;
                }
                , maxRetryCount
                , retryDelay
                , typeof(UnknownHostException), typeof(SharpCifs.Util.Transport.TransportException)
                );
        }
    }
}
