/*
 * Ties DiagnoseKat records to HandlerBase through their table definition and business object
 * types. Its object and list overrides only pass straight through to the base, so the base does
 * all the storing and reporting.
 */
using System;
using System.Collections.Generic;
using DORRIVIK.Shared.Backend.RR.V1_Level1;
using SQLite;

namespace DORRIVIK.Shared.WebQueue
{
	public class DiagnoseKatHandler : HandlerBase
	{
		protected override List<ActionDoneResult> OnProcessObject(Backend.RR.ResourceRepresentationBase rr, string login, string password)
		{
			return base.OnProcessObject(rr, login, password);
		}

		protected override void OnProcessList(IEnumerable<Backend.RR.ResourceRepresentationBase> list, string login, string password)
		{
			base.OnProcessList(list, login, password);
		}
		#region implemented abstract members of HandlerBase

		protected override Type TableDefType
		{
			get
			{
				return typeof(DiagnoseKatDefBO);
			}
		}

		protected override Type BOType
		{
			get
			{
				return typeof(DiagnoseKatBO);
			}
		}

		#endregion

	}
}
