/*
 * Email address kinds; Other covers anything that is neither personal nor work.
 */
namespace Zendanix.Belmerel.Mobile.UserAccountData {
	public enum EmailAddressKind {
		Personal,
		Work,
		Other
	}
}
