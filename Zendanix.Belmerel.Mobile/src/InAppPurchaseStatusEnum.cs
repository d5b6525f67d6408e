/*
 * Purchase states a product can have, as carried by InAppPurchaseInfo.Status.
 */
namespace Zendanix.Belmerel.Mobile {
	public enum InAppPurchaseStatusEnum {
		AlreadyPurchased,
		NotPurchased,
		Purchased
	}
}
