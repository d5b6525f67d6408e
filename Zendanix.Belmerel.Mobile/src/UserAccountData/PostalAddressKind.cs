/*
 * Postal address kinds; Other covers anything that is neither home nor work.
 */
namespace Zendanix.Belmerel.Mobile.UserAccountData {
	public enum PostalAddressKind {
		Home,
		Work,
		Other
	}
}
