using System;

namespace Zendanix.Belmerel.Shared
{
    /// <summary>
    /// Marks a field (or property) of a view logic whose value ViewLogicBase.OnSaveState stores and
    /// OnLoadState restores, under the member's name.
    /// </summary>
    [AttributeUsage(AttributeTargets.Field | AttributeTargets.Property)]
    public class ViewLogicStateAttribute : Attribute
    {
        public ViewLogicStateAttribute() { }
    }
}
