/*
 * Derives from the user profile view logic and fills its user, PIN confirmation and error message
 * with fixed values in the constructor.
 */
namespace DORRIVIK.Shared.VL
{
    public class UserProfileDemoVL : UserProfileVL
    {
        #region Constructors

        public UserProfileDemoVL() : base()
        {
            this.CurrentUser = new UserBO(new UserDefBO() { Name = "Muster", Vorname = "Max", Kuerzel = "MMU" }, null);
            PinVerify = "0000";
            ErrorMessage = "This will be replaced by error message.";
        }

        #endregion
    }
}
