using System;

namespace Zendanix.Belmerel.Shared
{
    //http://www.itu.int/rec/T-REC-V.52-200005-I/en
    [Flags]
    public enum ParityEnum
    {
        /// <summary>
        /// Flags values: All is the bitwise OR of Odd and Even, which is 3.
        /// </summary>
        Odd = 1,
        Even = 2,
        All = Odd | Even
    }

    // following is BelmerelEnums code generation, dont edit in its part...

    [Flags]
    public enum DevicePlatformEnum
    {
        None = 0,
        Android = 1,
        iOS = 2,
        Win81 = 4,
        UWP = 8,
        /// <summary>
        /// All is 15, the OR of the four platform bits 1, 2, 4 and 8, so a new platform needs All
        /// raised too.
        /// </summary>
        All = 15
    }

    [Flags]
    public enum DeviceFormEnum
    {
        None = 0,
        IoT = 1,
        Watch = 2,
        Phone = 4,
        Phablet = 8,
        Tablet = 16,
        Desktop = 32,
        Surface = 64,
        /// <summary>
        /// 127 is the OR of the seven form bits 1 through 64.
        /// </summary>
        All = 127,
        // the screen classes the Android framework reports, overlapping the forms views register with
        SmallPhone = 128,
        BigPhone = 256,
        SmallTablet = 512,
        Computer = 1024,
        ApplianceInterface = 2048,
        SScreen = Phone | SmallPhone,
        MScreen = Phone,
        LScreen = Phablet | BigPhone,
        XLScreen = Tablet,
        XTVScreen = Desktop | Computer,
        XXTVScreen = Surface | ApplianceInterface
    }

    [Flags]
    public enum UserInteractionModeEnum
    {
        None = 0,
        Touch = 1,
        Mouse = 2,
        RemoteControl = 4,
        /// <summary>
        /// 7 is Touch | Mouse | RemoteControl.
        /// </summary>
        All = 7,
        TouchByFinger = Touch,
    }


    public enum DialogResultEnum
    {
        Ok,
        Close,
        Cancel,
        Retry,
        Abort,
        Yes,
        No,
        Failed
    }


    /// <summary>
    /// Possible export import formats supported by belmerel
    /// </summary>
    /// <remarks>
    /// 
    /// Task specific remarks:
    /// - Note: The use of [Flags] attribute will make readable the returned value when using ToString method (extension)
    /// </remarks>
    [Flags]
    public enum FileTypeEnum
    {
        /// <summary>
        /// With no explicit values Picture is 0 and Document is 1, so Picture has no bit of its own
        /// and a HasFlag check for it is always true.
        /// </summary>
        Picture,
        Document,
        Image = Picture,
        /// <summary>
        /// Any kind of file (no filter).
        /// </summary>
        Any = 2
    }

    public enum EnumViewLogicState
    {
        Loading,
        /// <summary>
        /// Saving states :
        /// allows multiple save ops
        /// but then save error can be wrongly blamed 
        /// 4 example by undoing loop in postedit handler
        /// </summary>
        Saving,
        /// <summary>
        /// simple items refreshing
        /// allowing multiple ops AND allowing waiting for all refreshing done :
        /// useful only in bulk apps
        /// </summary>
        Refreshing,
        Idle,
        Finished

    }
}
