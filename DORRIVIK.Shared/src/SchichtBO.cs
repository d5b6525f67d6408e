/*
 * Wraps a SchichtDefBO in the BOEnhancer base with no additions; the debugger view shows the
 * wrapped short code and name.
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
	[DataContract, DebuggerDisplay("{GetType()} {BO.Kuerzel} - {BO.Bezeichnung}")]
	public class SchichtBO : BOEnhancer<SchichtDefBO, Int32>
	{
		public SchichtBO(SchichtDefBO origBO) : base(origBO)
		{
		}
	}
}
