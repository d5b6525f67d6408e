/*
 * Wraps a RaumGeratDefBO in the BOEnhancer base and adds no properties of its own.
 */
using Zendanix.Belmerel.Shared;
using DORRIVIK.Shared.Backend;
using DORRIVIK.Shared.Backend.RR;
using Newtonsoft.Json;
using System;
using System.Diagnostics;
using System.Runtime.Serialization;
using SQLite;
using DORRIVIK.Shared.Backend.RR.V1_Level1;
using DORRIVIK.Shared.Backend.RR.V1_Level2;

namespace DORRIVIK.Shared
{
	[DataContract, DebuggerDisplay("{GetType()} {BO.SozDienstDatum} - {CreatedBy}")]
	public class RaumGeratBO : BOEnhancer<RaumGeratDefBO, Int32>
	{
		public RaumGeratBO(RaumGeratDefBO origBO) : base(origBO)
		{
		}

		protected override System.Collections.Generic.IDictionary<string, System.Collections.Generic.IList<string>> OnGetNotificationPairs()
		{
			// Adds no pairs: the override returns the base dictionary unchanged, so notifications
			// match those of the base enhancer.
			var collectionPairs = base.OnGetNotificationPairs();

			return collectionPairs;
		}
	}
}
