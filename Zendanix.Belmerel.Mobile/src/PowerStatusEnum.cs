using System;
namespace Zendanix.Belmerel.Mobile {
	/// <summary>
	/// Members are single bits, combined by the platform (e.g. Pluged | USBPower | Charging).
	/// </summary>
	[Flags()]
	public enum PowerStatusEnum {
		Charged = 1,
		Charging = 2,
		NotCharging = 4,
		Discharging = 8,
		Battery = 16,
		AC = 32,
		USB = 64,
		Wireless = 128,
		Pluged = 256,
		USBPower = USB,
		ACPower = AC,
		WirelessPower = Wireless,
		NonCharging = NotCharging,
		Full = Charged
	}
}
