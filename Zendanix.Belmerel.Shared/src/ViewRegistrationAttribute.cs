using System;

namespace Zendanix.Belmerel.Shared
{
    /// <summary>
    /// Registers a view class under a view ID for the given device forms and platforms. The host
    /// reads the constructor arguments by position (ID, form, platform), so keep their order.
    /// </summary>
    [AttributeUsage(AttributeTargets.Class, AllowMultiple = false)]
    public class ViewRegistrationAttribute : Attribute
    {
        public ViewRegistrationAttribute(string identifier, DeviceFormEnum deviceForm = DeviceFormEnum.All, DevicePlatformEnum devicePlatform = DevicePlatformEnum.All)
        {
            Identifier = identifier;
            DeviceForm = deviceForm;
            DevicePlatform = devicePlatform;
        }

        public string Identifier { get; private set; }
        public DeviceFormEnum DeviceForm { get; private set; }
        public DevicePlatformEnum DevicePlatform { get; private set; }
    }
}
