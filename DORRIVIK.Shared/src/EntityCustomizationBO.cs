/*
 * Wraps an EntityCustomizationDefBO through BOEnhancer with Guid keys. Its notification-pair
 * override returns the base mapping unchanged and adds no derived properties.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Runtime.Serialization;

namespace DORRIVIK.Shared
{
  [DebuggerDisplay("{GetType()} {BO.EntityID} - {BO.FieldID} - {BO.Text}")]
  [DataContract]
  public class EntityCustomizationBO : BOEnhancer<EntityCustomizationDefBO, Guid>
  {
    #region construction
    public EntityCustomizationBO(EntityCustomizationDefBO origBO)
      : base(origBO)
    {
    }

    protected override IDictionary<string, IList<string>> OnGetNotificationPairs()
    {
      return base.OnGetNotificationPairs();
    }
    #endregion construction
  }
}
