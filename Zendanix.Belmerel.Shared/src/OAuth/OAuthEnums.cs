/*
 * Lists the permission scopes an app can request from two OAuth providers, one enum per provider.
 * Each member carries that provider's scope text in a StringValue attribute, so code holding an
 * enum value can find the string to send with a sign-in request.
 */
namespace Zendanix.Belmerel.Shared.OAuth
{
    /// <summary>
    /// Scopes for Google profile, email, OpenID and Drive; the three Drive members widen in reach
    /// from the app's own files, through its app-data folder, to the whole drive.
    /// </summary>
    public enum GoogleScope
    {
        [StringValue("https://www.googleapis.com/auth/userinfo.profile")]
        Profile,
        [StringValue("openid")]
        OpenID,
        [StringValue("https://www.googleapis.com/auth/userinfo.email")]
        Email,

        //manage your own drive files
        [StringValue("https://www.googleapis.com/auth/drive.file")]
        OwnDriveFiles,
        [StringValue("https://www.googleapis.com/auth/drive.appdata")]
        OwnDriveAppData,
        [StringValue("https://www.googleapis.com/auth/drive")]
        AllDriveFiles
    };
    /// <summary>
    /// Dropbox scopes come in write/read pairs for each area: account info, file metadata, file
    /// content, sharing, file requests and contacts.
    /// </summary>
    public enum DropboxScope
    {
        [StringValue("account_info.write")]
        AccountInfoWrite,
        [StringValue("account_info.read")]
        AccountInfoRead,
        [StringValue("files.metadata.write")]
        FilesMetadataWrite,
        [StringValue("files.metadata.read")]
        FilesMetadataRead,
        [StringValue("files.content.write")]
        FilesContentWrite,
        [StringValue("files.content.read")]
        FilesContentRead,
        [StringValue("sharing.write")]
        SharingWrite,
        [StringValue("sharing.read")]
        SharingRead,
        [StringValue("file_requests.write")]
        FileRequestsWrite,
        [StringValue("file_requests.read")]
        FileRequestsRead,
        [StringValue("contacts.write")]
        ContactsWrite,
        [StringValue("contacts.read")]
        ContactsRead
    };
}
