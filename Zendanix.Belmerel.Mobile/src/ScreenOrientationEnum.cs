/*
 * Four orientations plus alias names that share their values, e.g. RotatedRight equals Landscape
 * (2).
 */
namespace Zendanix.Belmerel.Mobile {
	public enum ScreenOrientationEnum {
		Portrait,
		PortraitFlipped,
		Landscape,
		LandscapeFlipped,
		Upright = Portrait,
		UpsideDown = PortraitFlipped,
		RotatedRight = Landscape,
		RotatedLeft = LandscapeFlipped
	}
}
