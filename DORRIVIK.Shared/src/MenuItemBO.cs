/*
 * Wraps a MenuItemDefBO in BOEnhancer with an integer key; the debugger display reads BO.Caption.
 */
using System.Diagnostics;
using System.Runtime.Serialization;


namespace DORRIVIK.Shared
{
  [DataContract]
  [DebuggerDisplay("{GetType()} {BO.Caption}")]
  public class MenuItemBO : BOEnhancer<MenuItemDefBO, int>
  {
    public MenuItemBO(MenuItemDefBO origBO) : base(origBO) { }
  }
}
