/*
 * Possible outcomes of fulfilling a purchase, including pending, reverted and other errors.
 */
namespace Zendanix.Belmerel.Mobile {
	public enum FulFillmentResultEnum {
		Succeeded,
		NothingToFulfill,
		PurchasePending,
		PurchaseReverted,
		OtherError
	}
}
