/*
 * Wraps a BinaryDataDefBO keyed by a Guid, adding no members beyond passing the wrapped object to
 * the base.
 */
using System;
using System.Diagnostics;
using System.Runtime.Serialization;
using Zendanix.Belmerel.Shared;

namespace DORRIVIK.Shared
{
    [DataContract]
    [DebuggerDisplay("{GetType()} {BO.DataType}")]
    public class BinaryDataBO : BOEnhancer<BinaryDataDefBO, Guid>
	{
		#region c & f
        public BinaryDataBO(BinaryDataDefBO origBO)
            : base(origBO)
        {
         
        }
		#endregion

    }
}
