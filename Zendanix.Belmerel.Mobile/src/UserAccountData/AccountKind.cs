namespace Zendanix.Belmerel.Mobile.UserAccountData {
	/// <summary>
	/// Where a user account comes from. Device is the default value, zero, so an unset kind reads
	/// as Device rather than Other. Add new providers before Other so stored numeric values keep
	/// their meaning.
	/// </summary>
	public enum AccountKind {
		/// <summary>
		/// The account is associated to the local device.
		/// </summary>
		Device,
		/// <summary>
		/// The account is associated to a Windows Live Account.
		/// </summary>
		WindowsLive,
		/// <summary>
		/// The account is associated to a Microsoft Outlook.com Account.
		/// </summary>
		Outlook,
		/// <summary>
		/// The account is associated to a Facebook Account.
		/// </summary>
		Facebook,
		/// <summary>
		/// The account is associated to a Google Gmail Account.
		/// </summary>
		GMail,
		/// <summary>
		/// The account is associated to a LinkedIn Account.
		/// </summary>
		LinkedIn,
		/// <summary>
		/// The account is associated to a Twitter Account.
		/// </summary>
		Twitter,
		/// <summary>
		/// The account is associated to an iTunes Account.
		/// </summary>
		iTunes,
		/// <summary>
		/// The account is from another provider not listed above.
		/// </summary>
		Other
	}
}
