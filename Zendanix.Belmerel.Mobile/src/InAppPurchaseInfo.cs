/*
 * Settable data holder for one product's purchase: product ID, status, transaction ID and receipt.
 */
namespace Zendanix.Belmerel.Mobile {
	public class InAppPurchaseInfo {
		public string ProductID {
			get;
			set;
		}
		
		public InAppPurchaseStatusEnum Status {
			get;
			set;
		}
		public string TransactionID {
			get;
			set;
		}
		
		public string PurchaseReceipt {
			get;
			set;
		}
		public InAppPurchaseInfo() {
		}
	}
}
