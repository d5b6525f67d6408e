/*
 * Wraps a UIItemCustomizationDefBO in a BOEnhancer keyed by Guid; the debugger view reads its
 * label and editor names through BO.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Runtime.Serialization;

using SQLite;

namespace DORRIVIK.Shared
{
	[DataContract]
	[DebuggerDisplay("{GetType()} {BO.LabelParentName}/{BO.LabelItemName} - {BO.EditorParentName}/{BO.EditorItemName} - {Text}")]
	public class UIItemCustomizationBO : BOEnhancer<UIItemCustomizationDefBO, Guid>
	{
		public UIItemCustomizationBO(UIItemCustomizationDefBO origBO) : base(origBO)
		{
		}

		#region Overrides/overridables

		override protected IDictionary<string, IList<string>> OnGetNotificationPairs()
		{
			// Returns the base notification pairs unchanged.
			return base.OnGetNotificationPairs();
		}

		#endregion
	}
}
