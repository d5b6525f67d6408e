#if DEBUG
using DORRIVIK.Shared.VL;
using Zendanix.Belmerel.Shared;

namespace DORRIVIK.Shared.VL {
	public class ImageCropDemoVL : ImageCropVL {
		
		public ImageCropDemoVL() {
		}
	}
}
#endif
