/*
 * Reads the attributes attached to UserAction enum members through reflection, returning the first
 * attribute of the requested type or null.
 */
namespace DORRIVIK.Shared
{
    public static class UserActionExtensions
    {
        public static ActionTargetAttribute GetActionTarget(this UserAction ua)
        {
            // ToString yields a member name only for a single defined value; an undefined value
            // gives digits, so GetField finds no field and null is returned.
            var info = typeof(UserAction).GetField(ua.ToString());

            if (info != null)
            {
                // Inherited attributes are not searched; when several are present, only the first
                // is returned.
                var attribs = info.GetCustomAttributes(typeof(ActionTargetAttribute), false) as ActionTargetAttribute[];
                if (attribs != null && attribs.Length > 0)
                {
                    return attribs[0];
                }
            }
            return null;
        }

        public static ActionParamsAttribute GetActionParams(this UserAction ua)
        {
            var info = typeof(UserAction).GetField(ua.ToString());

            if (info != null)
            {
                var attribs = info.GetCustomAttributes(typeof(ActionParamsAttribute), false) as ActionParamsAttribute[];
                if (attribs != null && attribs.Length > 0)
                {
                    return attribs[0];
                }
            }
            return null;
        }

    }
}
