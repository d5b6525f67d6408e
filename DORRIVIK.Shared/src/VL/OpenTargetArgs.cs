using Zendanix.Belmerel.Shared;

namespace DORRIVIK.Shared.VL
{
    /// <summary>
    /// Asks the hosting view to open the view registered as Target in its content area, with
    /// TargetParameters in the form "key=value&amp;key2=value2"; the view sets Navigated once it did.
    /// </summary>
    public class OpenTargetArgs : ViewRequestArgs
    {
        public OpenTargetArgs(string target, string targetparameters)
        {
            Target = target;
            TargetParameters = targetparameters ?? string.Empty;
        }

        public string Target { get; set; }
        public string TargetParameters { get; set; }
        public bool Navigated { get; set; }
    }
}
