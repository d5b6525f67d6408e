namespace Zendanix.Belmerel.Shared
{
    /// <summary>
    /// Numbering starts at 1, so default(MessageButton) is 0 and matches no member.
    /// </summary>
    public enum MessageButton
    {
        Close = 1,
        OKCancel = 2,
        YesNo = 3,
        YesNoCancel = 4,
        // Other spellings used by the view logics.
        OK = Close,
        Ok = Close,
        OkCancel = OKCancel,
        YESNO = YesNo,
    }
    /// <summary>
    /// Starts at 1 as well, so a value of 0 means no result was set.
    /// </summary>
    public enum MessageResult
    {
        Cancel = 1,
        OK = 2,
        Close = 3,
        Yes = 4,
        No = 5,
        // Other spellings used by the view logics.
        YES = Yes,
        Ok = OK,
    }
}
