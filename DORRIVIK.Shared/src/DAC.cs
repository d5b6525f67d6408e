/*
 * Plain data holder: a name with connection-mode, auto-login and licence flags, and customer info.
 */
namespace DORRIVIK.Shared
{
    public class DAC
    {
        public string Name {get;set;}
        public int DefaultConnectionMode {get;set;}
        public bool FixedConnectionMode {get;set;}
        public bool AutoLogin {get;set;}
        public bool IsMobileLicensed {get;set;}
        public string CustomerInfo {get;set;}
    }
}
