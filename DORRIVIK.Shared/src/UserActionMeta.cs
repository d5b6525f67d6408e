/*
 * Attribute types for annotating UserAction members. ActionParamsAttribute holds a usage value,
 * and ActionTargetAttribute holds privilege and licence keys, a menu item name, a reference kind,
 * and a target given by name or Type. The extension methods read both back.
 */
using System;

namespace DORRIVIK.Shared
{
    public class ActionParamsAttribute : Attribute
    {
        /// <summary>
        /// The Any default is always overwritten by the constructor's required argument; the
        /// protected setter lets subclasses change it.
        /// </summary>
        public UserActionUsage Usage { get; protected set; } = UserActionUsage.Any;

        public ActionParamsAttribute(UserActionUsage usage)
        {
            this.Usage = usage;
        }
    }

    public class ActionTargetAttribute : Attribute
    {
        public string PrivilegeKey { get; protected set; }
        public string LicenceKey { get; protected set; }
        public string MenuItemName { get; protected set; }
        public ReferenceFromEnum ReferenceTyp { get; protected set; }
        public string TargetTypeName { get; protected set; }
        public Type TargetType { get; protected set; }
        /// <summary>
        /// Every argument is optional, so a bare attribute leaves all strings and the Type null and
        /// ReferenceTyp None; permissionKey fills PrivilegeKey, and licenceKey comes last.
        /// </summary>
        public ActionTargetAttribute(string permissionKey = null , string menuitemname = null 
            , ReferenceFromEnum reftyp = ReferenceFromEnum.None
            , string targettypename = null , Type targettype = null , string licenceKey = null)
        {
            PrivilegeKey = permissionKey;
            LicenceKey = licenceKey;
            MenuItemName = menuitemname;
            ReferenceTyp = reftyp;
            TargetType = targettype;
            TargetTypeName = targettypename;
        }
    }
}
