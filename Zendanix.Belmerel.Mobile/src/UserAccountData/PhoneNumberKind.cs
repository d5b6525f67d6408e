namespace Zendanix.Belmerel.Mobile.UserAccountData {
	/// <summary>
	/// Home is the default value, zero. Other also covers a kind that is unknown, as its own
	/// comment says.
	/// </summary>
	public enum PhoneNumberKind {
		/// <summary>
		/// The phone number is in the context of a home.
		/// </summary>
		Home,
		/// <summary>
		/// The phone number is in the context of work.
		/// </summary>
		Work,
		/// <summary>
		/// The phone number is a mobile phone.
		/// </summary>
		Mobile,
		/// <summary>
		/// The phone number kind is unknown.
		/// </summary>
		Other
	}
}
