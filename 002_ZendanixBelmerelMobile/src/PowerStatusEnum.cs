using System;
namespace Zendanix.Belmerel.Mobile {
	/// <summary>
	/// Members take sequential values from zero upward, with Charged as zero.
	/// </summary>
	[Flags()]
	public enum PowerStatusEnum {
		Charged,
		Charging,
		NotCharging,
		Discharging,
		Battery,
		AC,
		USB,
		Wireless
	}
}
