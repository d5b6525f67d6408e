/*
 * Holds the connection settings for a Samba share: root path, credentials, and the retry count and
 * delay. It hands out a SambaFolder for the share root that is built with this object.
 */
using System.Threading.Tasks;
using SharpCifs.Smb;
using System.Net.NetworkInformation;
using SharpCifs.Util.Transport;
using SharpCifs.Util.Sharpen;

namespace Zendanix.Belmerel.Shared.Storage.Samba
{
    [System.Diagnostics.DebuggerDisplay("{GetType()} {RootFolderPath}")]
    public class SambaFS : IRemoteStorageFS
    {
        public SambaFS(string rootfolderpath, string username, string password, int? retryCount = null, int? retryDelay = null)
        {
            // An empty or null user name becomes "guest", while the password is stored as given.
            RootFolderPath = rootfolderpath; Username = string.IsNullOrEmpty(username) ? "guest" : username; Password = password;

            // When retryCount or retryDelay is null, the defaults of 3 and 1000 apply.
            if (retryCount != null)
                MaxRetryCount = retryCount.Value;
            else
                MaxRetryCount = _defaultRetryCount;

            if (retryDelay != null)
                RetryDelay = retryDelay.Value;
            else
                RetryDelay = _defaultRetryDelay;
        }
        public string RootFolderPath { get; protected set; }
        public string Username { get; set; }
        public string Password { get; set; }

        private const int _defaultRetryCount = 3;
        private const int _defaultRetryDelay = 1000;
        public int MaxRetryCount { get; set; } = _defaultRetryCount;
        public int RetryDelay { get; set; } = _defaultRetryDelay;

        //--> Public members

        public async Task<IStorageFolder> GetRootFolder()
        {
            // The root has no parent folder, and "\\" serves as its path.
            return new SambaFolder(this, null, "\\");
        }
    }
}
