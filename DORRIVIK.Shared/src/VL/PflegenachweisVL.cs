/*
 * Builds, for one resident (_bewohnerid) and one day (CurrentDate), the list of entries shown on
 * this screen: entries already stored for that day, plus entries generated from the resident's
 * care services, medications, prescriptions and injections according to each item's plan. Loading,
 * date changes, refreshes and deletes all call StartRefreshDay. It queues a build step and a
 * UI-scheduler step on a single chain of jobs (_backgroundTask), so rebuilds never overlap.
 * Single-object changes are applied in place through the same chain, while list changes are
 * debounced by _listTimer into a full rebuild. PNList feeds six filtered CollectionViews set up by
 * UpdatePNFilter. Commands complete, time, undo, delete and tag entries and write them through
 * CoreBackend, and OnEnableDisable recomputes the command and per-entry flags after each step.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Zendanix.Belmerel.Shared;
using DORRIVIK.Shared.Backend;
using DORRIVIK.Shared.WebQueue;

namespace DORRIVIK.Shared.VL
{
	public class PflegenachweisVL : DORRIVIKViewLogicBase
	{
		/// <summary>
		/// Resident whose day is shown. OnLoadDataAsync parses it from the "BewohnerID" parameter,
		/// and a failed parse leaves 0. Every backend load and every incoming change is filtered by
		/// this value.
		/// </summary>
		[ViewLogicState]
		int _bewohnerid;

		/// <summary>
		/// Tail of the chain of queued jobs. Each new job is attached as a continuation of it, so
		/// jobs run strictly one after another. It is read and replaced only under
		/// _backgroundTask_lock, and RefreshInProgress reads it to report whether work is pending.
		/// </summary>
		Task _backgroundTask;
		object _backgroundTask_lock = new object();

		/// <summary>
		/// Debounce timer for list-change notifications. Each notification replaces it, so the full
		/// rebuild fires only after 3 seconds without further list changes. It is created, disposed
		/// and cleared only under _listTimer_lock.
		/// </summary>
		Timer _listTimer;
		object _listTimer_lock = new object();

		/// <summary>
		/// Identifier of this view. OnEnableDisable passes it to GetAccessRight, so it selects
		/// which access rights gate the commands.
		/// </summary>
		protected override string ViewID
		{
			get { return "LEISTUNGSNACHWEIS2"; }
		}

		int _startrefreshcnt;
		/// <summary>
		/// Always has a value because it wraps the int field. That is why StartRefreshDay can call
		/// BewohnerID.Value without a check.
		/// </summary>
		protected override int? BewohnerID
		{
			get { return _bewohnerid; }
		}

		protected override EnumDokumentKategorie? ExtDokumenteKategorie
		{
			get { return EnumDokumentKategorie.Leistungna; }
		}

		/// <summary>
		/// Restarts the debounce for list changes of the six listed types, including LeiKatBO,
		/// which OnLocalBOChanged does not handle. Disposing the old timer and creating a new one
		/// with a 3000 ms due time pushes the rebuild back on every change. Example: changes at 0 s
		/// and 2 s give a single rebuild at about 5 s.
		/// </summary>
		protected override void OnLocalBOListChanged(Type t)
		{
			base.OnLocalBOListChanged(t);

			if (t == typeof(PflegenachweisBO) ||
				t == typeof(PflegeleistungBO) ||
				t == typeof(MedikationBO) ||
				t == typeof(VerordnungBO) ||
				t == typeof(InjektionBO) ||
				t == typeof(LeiKatBO))
			{
				// The lock keeps this replacement from interleaving with TimerProc clearing the
				// timer on a pool thread.
				lock (_listTimer_lock)
				{
					if (_listTimer != null)
					{
						_listTimer.Dispose();
						_listTimer = null;
					}
					// The 1000 ms period only matters if a tick arrives after the first one.
					// TimerProc disposes the timer on its first tick, and a later tick finds
					// _listTimer null and does nothing.
					_listTimer = new Timer(TimerProc, null, 3000, 1000);
				}
			}
		}

		///<summary>
		/// Call 3 sec without any new change
		///</summary>
		void TimerProc(object state)
		{
			// Only the tick that still finds _listTimer set starts a rebuild, so one burst of
			// changes gives exactly one refresh. The rebuild is started on the UI scheduler
			// because StartNextBackgroundTask raises property notifications and calls
			// EnableDisable on its caller's thread.
			lock (_listTimer_lock)
			{
				if (_listTimer != null)
				{
					_listTimer.Dispose();
					_listTimer = null;

					Task.Factory.StartNew(() =>
					{
						StartRefreshDay();

					}, CancellationToken.None, TaskCreationOptions.None, DORRIVIKApplicationSource.Application.UITaskScheduler);
				}
			}
		}

		/// <summary>
		/// starts the next background job, never run in parralel
		/// add job to a list to be sure that jobs will be executed
		/// </summary>
		/// <param name="actions">Actions to be executed</param>
		void StartNextBackgroundTask(params (Action action, TaskScheduler taskScheduler)[] actions)
		{
			// Queueing under the lock keeps two callers from both continuing the same tail, which
			// would let their jobs run in parallel.
			lock (_backgroundTask_lock)
			{
				foreach (var action in actions)
				{
					if (_backgroundTask != null)
					{
						// ContinueWith without options runs after the previous job however it
						// ended, so a job that throws does not stop the jobs queued after it. Each
						// job runs on its own scheduler, or on TaskScheduler.Default when null.
						// StartRefreshDay passes (build, null) and then (fill, UI scheduler).
						_backgroundTask = _backgroundTask.ContinueWith((t) => { action.action(); }, action.taskScheduler ?? TaskScheduler.Default);
					}
					else
					{
						_backgroundTask = Task.Factory.StartNew(() => { action.action(); }, CancellationToken.None, TaskCreationOptions.None, action.taskScheduler ?? TaskScheduler.Default);
					}
				}
				// Runs on the UI scheduler after the last job queued here. It is not assigned back
				// to _backgroundTask, so later jobs do not wait for it. By the time it runs, the
				// tail has completed, so RefreshInProgress reads false and the commands are
				// re-enabled.
				_backgroundTask.ContinueWith((t) =>
				{
					OnPropertyChanged("RefreshInProgress");
					OnPropertyChanged("ProgressIndicator");
					EnableDisable();

				}, DORRIVIKApplicationSource.Application.UITaskScheduler);

			}

			// Raised right away, so the screen sees RefreshInProgress turn true and EnableDisable
			// locks the commands while the jobs are pending.
			OnPropertyChanged("RefreshInProgress");
			OnPropertyChanged("ProgressIndicator");

			EnableDisable();
		}


		/// <summary>
		/// Applies single changed objects of five types incrementally instead of rebuilding the
		/// day. The handler is queued on the chain, so it runs after any rebuild already queued and
		/// never changes PNList while a build step is still filling its own list.
		/// </summary>
		protected override void OnLocalBOChanged(object BO)
		{
			base.OnLocalBOChanged(BO);

			if (BO != null &&
				(BO is PflegenachweisBO ||
				BO is MedikationBO ||
				BO is PflegeleistungBO ||
				BO is VerordnungBO ||
				BO is InjektionBO))
			{
				StartNextBackgroundTask(
					(() => LocalBOChangedHandler(BO), DORRIVIKApplicationSource.Application.UITaskScheduler));
			}
		}

		/// <summary>
		/// Updates PNList in place for one changed object. A stored entry is merged into the entry
		/// with the same GlobalID. A service, medication, prescription or injection is handled only
		/// if it belongs to this resident and its validity covers CurrentDate (Von &lt;=
		/// CurrentDate, and Bis empty or later than CurrentDate). Example: Von on day 1 and Bis on
		/// day 3 at midnight apply on day 2 but not on day 3.
		/// </summary>
		void LocalBOChangedHandler(object BO)
		{
			if (BO.GetType() == typeof(PflegenachweisBO) && BO != null)
			{
				PflegenachweisBO changed = BO as PflegenachweisBO;

				// Entries not yet in PNList are ignored here because of the ?. chain. They only
				// appear after a rebuild.
				PNList.FirstOrDefault(x => x.GlobalID == changed.GlobalID)?.BO.Merge(changed.BO);
			}
			else if (BO.GetType() == typeof(PflegeleistungBO) && BO != null)
			{
				PflegeleistungBO changed = BO as PflegeleistungBO;
				if (changed.BO.BewohnerID == _bewohnerid)
				{
					if (changed.BO.Von <= CurrentDate)
					{
						if (!changed.BO.Bis.HasValue || CurrentDate < changed.BO.Bis.Value)
						{

							// The affected views are paused while generated entries are added, so
							// each view re-filters once on resume instead of once per added entry.
							PN_PL_List.PauseSourceSync();
							PN_PLPlus_List.PauseSourceSync();
							PN_ALL_List.PauseSourceSync();

							UpdatePLItem(changed, CurrentDate, PNList);

							PN_PL_List.ResumeSourceSync();
							PN_PLPlus_List.ResumeSourceSync();
							PN_ALL_List.ResumeSourceSync();

						}
					}
				}
			}
			else if (BO.GetType() == typeof(MedikationBO) && BO != null)
			{
				MedikationBO changed = BO as MedikationBO;
				if (changed.BO.BewohnerID == _bewohnerid)
				{
					if (changed.BO.Von <= CurrentDate)
					{
						if (!changed.BO.Bis.HasValue || CurrentDate < changed.BO.Bis.Value)
						{
							// Uses the same visibility rule as LoadMedikationList (a forced flag
							// or the client-wide PN_Med setting), so an incremental update shows
							// nothing a rebuild would hide.
							if (changed.BO.ForceLNVisible || DORRIVIKApplicationSource.Application.CurrentMandant.BO.PN_Med)
							{
								PN_MED_List.PauseSourceSync();
								PN_ALL_List.PauseSourceSync();

								UpdateMEDItem(changed, CurrentDate, PNList);

								PN_MED_List.ResumeSourceSync();
								PN_ALL_List.ResumeSourceSync();
							}
						}
					}
				}
			}
			else if (BO.GetType() == typeof(VerordnungBO) && BO != null)
			{
				VerordnungBO changed = BO as VerordnungBO;
				if (changed.BO.BewohnerID == _bewohnerid)
				{
					if (changed.BO.Von <= CurrentDate)
					{
						if (!changed.BO.Bis.HasValue || CurrentDate < changed.BO.Bis.Value)
						{
							// Uses the same rule as LoadVerordnungList: ForceLNVisible or the
							// client-wide PN_Verord setting.
							if (changed.BO.ForceLNVisible || DORRIVIKApplicationSource.Application.CurrentMandant.BO.PN_Verord)

							{
								PN_VERORD_List.PauseSourceSync();
								PN_ALL_List.PauseSourceSync();

								UpdateVERORDItem(changed, CurrentDate, PNList);

								PN_VERORD_List.ResumeSourceSync();
								PN_ALL_List.ResumeSourceSync();
							}
						}
					}
				}
			}
			else if (BO.GetType() == typeof(InjektionBO) && BO != null)
			{
				InjektionBO changed = BO as InjektionBO;
				if (changed.BO.BewohnerID == _bewohnerid)
				{
					if (changed.BO.Von <= CurrentDate)
					{
						if (!changed.BO.Bis.HasValue || CurrentDate < changed.BO.Bis.Value)
						{

							// Injections have no per-item override. Like LoadInjektionList, only
							// the client-wide PN_Inj setting decides.
							if (DORRIVIKApplicationSource.Application.CurrentMandant.BO.PN_Inj)
							{
								PN_INJ_List.PauseSourceSync();
								PN_ALL_List.PauseSourceSync();

								UpdateINJItem(changed, CurrentDate, PNList);

								PN_INJ_List.ResumeSourceSync();
								PN_ALL_List.ResumeSourceSync();
							}
						}
					}
				}
			}



			// Recomputes the per-entry flags, so entries added above get their Start, Stop and
			// done buttons set.
			EnableDisable();
		}

		/// <summary>
		/// Always reports no pending changes. Each command writes its entry through CoreBackend
		/// when it runs, so there is nothing left for a save step.
		/// </summary>
		protected override bool OnHasChanges()
		{
			return false;
		}

		/// <summary>
		/// Reads the resident from the parameters (default "0" from OnInitializeParameters) and
		/// empties PNList. It then sets the day to today's local date, which the CurrentDate setter
		/// moves to midnight, and queues the first build.
		/// </summary>
		protected override async Task OnLoadDataAsync()
		{
			await base.OnLoadDataAsync();

			//Read parameters

			Int32.TryParse(Parameters["BewohnerID"], out _bewohnerid);

			//Load data

			PNList.Clear();
			CurrentDate = DateTimeOffsetExtensions.ExtractLocalDate(DateTimeOffset.Now);

			StartRefreshDay();
		}

		/// <summary>
		/// On a fresh navigation the property panel starts hidden. Coming back from the create view
		/// with a care service in CommunicationBag turns the additional section on, so the new
		/// entry can be seen. The next rebuild sets that flag again from the section's row count.
		/// </summary>
		protected override void OnNavigatedTo(bool navigatedBack)
		{
			base.OnNavigatedTo(navigatedBack);

			if (!navigatedBack)
			{
				PropertyPanelFS.Visible = false;
			}
			if (navigatedBack)
			{
				if (NavigatedFromView == "LEISTUNGSNACHWEIS2_CREATE" && CommunicationBag is PflegeleistungBO)
				{
					PflegeleistungAdditionalOn = true;
				}
			}
		}

		/// <summary>
		/// A data refresh rebuilds the whole day for the current CurrentDate.
		/// </summary>
		protected override async Task OnRefreshDataAsync()
		{
			await base.OnRefreshDataAsync();

			StartRefreshDay();
		}

		/// <summary>
		/// Adds nothing to the base save. The result is only passed on.
		/// </summary>
		protected override async Task<bool> OnSaveDataAsync()
		{
			if (!await base.OnSaveDataAsync())
				return false;

			return true;
		}

		/// <summary>
		/// Rebuilds the day in two queued steps. The first runs on the default scheduler and loads
		/// and generates the entries into a list of its own with all views paused. The second runs
		/// on the UI scheduler, fills PNList from that list, resumes the views and sets each
		/// section's On flag from its row count. PNList is changed only on the UI thread, where the
		/// screen reads it. The second step must stay after the first, or the views would
		/// re-filter while the day is still being built.
		/// </summary>
		void StartRefreshDay()
		{
			// Working list of the build step. The first closure fills it off the UI thread, and
			// the second copies it into PNList. Both closures capture this same instance.
			var pnlist = new ObservableCollection<PflegenachweisBO>();
			StartNextBackgroundTask(
				(() =>
				{
					PN_PL_List.PauseSourceSync();
					PN_PLPlus_List.PauseSourceSync();
					PN_MED_List.PauseSourceSync();
					PN_INJ_List.PauseSourceSync();
					PN_VERORD_List.PauseSourceSync();

					PN_ALL_List.PauseSourceSync();

					List<PflegenachweisBO> loadedpnlist;
					// All generation and matching use local midnight of the shown day, so entries
					// compare on one common day start.
					DateTimeOffset effectivedate = CurrentDate.SetLocalTime(TimeSpan.Zero);

					//////////////////////////////////////////////////////////////////
					//Load all existing PNList items of current day

					loadedpnlist = LoadPflegenachweisList(effectivedate);
					// Entries with the same GlobalID collapse into one. The first is added and
					// later ones are merged into it. AcceptChanges marks loaded entries as
					// unmodified.
					foreach (var pn in loadedpnlist)
					{
						var foundpn = pnlist.FirstOrDefault(x => x.GlobalID == pn.GlobalID);
						if (foundpn != null)
						{
							foundpn.BO.Merge(pn.BO);
							foundpn.AcceptChanges();
						}
						else
						{
							pn.AcceptChanges();
							pnlist.Add(pn);
						}
					}

					// A failure while loading or generating is logged and not rethrown. The step
					// then goes on to UpdatePNFilter with whatever was built so far, and the UI
					// step still fills PNList.
					try
					{
						var bbresult = BelmerelTask.Sync(() => DORRIVIKApplicationSource.Application.CoreBackend.GetBewohnerBeobachtungs(DORRIVIKApplicationSource.Application.CurrentAccount, DORRIVIKApplicationSource.Application.CurrentMandant, BewohnerID.Value, true), null);
						if (!bbresult.HasError)
						{
							// The first active observation whose date range contains the shown
							// day. It decides below whether services tied to an observation
							// behaviour appear. If none matches, it is null.
							var bbitem = bbresult.Payload.FirstOrDefault(x => x.VonDatum <= effectivedate && effectivedate <= x.BisDate && x.BO.IsActive);

							// Services are generated only when the observation load succeeded, and
							// those marked ImLNAusblenden are never generated. Medications,
							// prescriptions and injections below do not depend on the observation
							// load.
							foreach (var pl in LoadPflegeleistungList(effectivedate).Where(x => x.PlanLNErfType != LNErfassungstyp.ImLNAusblenden))
							{
								// A service with an observation-behaviour ID is shown according to
								// the ValueName of that lookup item. If the lookup item is missing
								// or its ValueName matches none of the three cases, the service
								// produces no entries.
								if (pl.BO.BeobachtungVerhaltenID != null)
								{
									var bvitem = DORRIVIKApplicationSource.Application.GetLookUpItemCache(LookUpTypeEnum.BeobachtungVerhalten).FirstOrDefault(x => x.ID == pl.BO.BeobachtungVerhaltenID);

									if (bvitem != null)
									{
										switch (bvitem.BO.ValueName)
										{
											// Shown only while a matching observation is active:
											// its type equals the service's type, or the service
											// has no type. Without any active observation it is
											// skipped.
											case "FADEIN":
												if (bbitem != null && (pl.BO.BeobachtungstypID == bbitem.BO.BeobachtungTypID || pl.BO.BeobachtungstypID == null))
												{
													UpdatePLItem(pl, effectivedate, pnlist);
													break;
												}
												break;

											// Shown unless the active observation has the
											// service's type. With no active observation it is
											// always shown.
											case "FADEOUT":
												//do not show when BA will match the Leistung BO
												if (bbitem != null && pl.BO.BeobachtungstypID == bbitem.BO.BeobachtungTypID)
												{
													break;
												}
												UpdatePLItem(pl, effectivedate, pnlist);
												break;

											// Shown regardless of the observation.
											case "OVERRIDE_VERLAUF":
												{
													UpdatePLItem(pl, effectivedate, pnlist);
													break;
												}
										}
									}
								}
								else
								{
									UpdatePLItem(pl, effectivedate, pnlist);
								}
							}
						}

						foreach (var med in LoadMedikationList(effectivedate).Where(x => x.PlanLNErfType != LNErfassungstyp.ImLNAusblenden))
						{
							UpdateMEDItem(med, effectivedate, pnlist);
						}

						foreach (var verord in LoadVerordnungList(effectivedate).Where(x => x.PlanLNErfType != LNErfassungstyp.ImLNAusblenden))
						{
							UpdateVERORDItem(verord, effectivedate, pnlist);
						}

						foreach (var inj in LoadInjektionList(effectivedate).Where(x => x.PlanLNErfType != LNErfassungstyp.ImLNAusblenden))
						{
							UpdateINJItem(inj, effectivedate, pnlist);
						}

					}
					catch (Exception ex)
					{
						DORRIVIKApplicationSource.Application.LogException(ex);
					}

					// Installs the day and text filters while the views are still paused. The
					// views apply them when the UI step resumes them.
					UpdatePNFilter();
				}, null),
				(() =>
				{
					// The views are still paused, so filling PNList rebuilds each of them once, on
					// resume.
					PNList.Clear();
					foreach (var pn in pnlist)
						PNList.Add(pn);

					PN_PL_List.ResumeSourceSync();
					// Each section flag follows its row count right after that view resumed and
					// re-filtered. A day without medications therefore hides the medication
					// section.
					PflegeleistungOn = PN_PL_List.Count > 0;
					PN_PLPlus_List.ResumeSourceSync();
					PflegeleistungAdditionalOn = PN_PLPlus_List.Count > 0;
					PN_MED_List.ResumeSourceSync();
					MedikationOn = PN_MED_List.Count > 0;
					PN_INJ_List.ResumeSourceSync();
					InjektionOn = PN_INJ_List.Count > 0;
					PN_VERORD_List.ResumeSourceSync();
					VerordnungOn = PN_VERORD_List.Count > 0;

					PN_ALL_List.ResumeSourceSync();
				}, DORRIVIKApplicationSource.Application.UITaskScheduler));
		}

		/// <summary>
		/// Adds the generated entries of one care service that are not yet in pnlist. If the
		/// service is inactive or not valid, its unsaved rows (ID 0) are removed instead, and
		/// entries already saved stay.
		/// </summary>
		void UpdatePLItem(PflegeleistungBO pl, DateTimeOffset effectivedate, ObservableCollection<PflegenachweisBO> pnlist)
		{
			if (pl.BO.IsActive && pl.BO.Gultig)
			{
				// Generated entries are grouped by their planned window (SollVon, SollBis), so
				// several entries for the same window in count mode are handled as one group.
				foreach (var timeframe in GeneratePNItems(CreatePNFromPL, pl, effectivedate).GroupBy(x => new Tuple<DateTimeOffset?, DateTimeOffset?>(x.BO.SollVon, x.BO.SollBis)))
				{

					// Existing entries count as matches when they belong to the same service and
					// either share the window with no time-table row on either side, or share the
					// same time-table row.
					var matchteditems = pnlist.Where(x =>
						x.BO.PflegeleistungID.HasValue &&
						timeframe.First().BO.PflegeleistungID.HasValue &&
						x.BO.PflegeleistungID.Value == timeframe.First().BO.PflegeleistungID.Value &&
						((x.BO.SollVon == timeframe.First().BO.SollVon &&
						  x.BO.SollBis == timeframe.First().BO.SollBis &&
						  !x.BO.PL_ZeitID.HasValue && !timeframe.First().BO.PL_ZeitID.HasValue) ||
						 (x.BO.PL_ZeitID.HasValue && timeframe.First().BO.PL_ZeitID.HasValue && x.BO.PL_ZeitID.Value == timeframe.First().BO.PL_ZeitID.Value &&
						  x.BO.SollVon >= effectivedate && effectivedate <= x.BO.SollBis))).ToList();

					var foundcnt = timeframe.Count();

					var neededpnlist = timeframe.ToList();

					// Only the surplus is added, and existing rows are never removed here.
					// Example: 3 generated for a window with 1 already in pnlist adds generated
					// items 1 and 2. With 3 or more present, nothing is added.
					for (int i = matchteditems.Count; i < foundcnt; i++)
					{
						// Marks the generated entry as in sync at its current version and
						// unmodified. OnErledigtCommand later restores Version from VersionSynced
						// when it turns an entry back into an open one.
						neededpnlist[i].BO.VersionSynced = neededpnlist[i].BO.Version;
						neededpnlist[i].AcceptChanges();
						pnlist.Add(neededpnlist[i]);
					}
				}
			}
			else
			{
				// Only unsaved rows (ID 0) of the service are removed. Entries already stored stay
				// visible even when the service is no longer active or valid.
				foreach (var delpn in pnlist.Where(x => x.BO.PflegeleistungID == pl.BO.ID).Where(x => x.BO.ID == 0).ToList())
				{
					pnlist.Remove(delpn);
				}
			}
		}

		/// <summary>
		/// Adds each generated medication entry that has no counterpart yet. A counterpart has the
		/// same medication, the same MED_ZeitID (or the same window when the generated entry has
		/// none), and a SollVon on this day. An entry added in this loop can match a later one, so
		/// generated entries sharing a time-table row or window become a single entry, unlike
		/// UpdatePLItem, which counts them.
		/// </summary>
		void UpdateMEDItem(MedikationBO med, DateTimeOffset effectivedate, ObservableCollection<PflegenachweisBO> pnlist)
		{
			if (med.IsActive)
			{
				foreach (var newpn in GeneratePNItems(CreatePNFromMED, med, effectivedate).ToArray())
				{
					var oldpn = pnlist.FirstOrDefault(x => x.BO.MedikationID.HasValue && newpn.BO.MedikationID.HasValue &&
										x.BO.MedikationID.Value == newpn.BO.MedikationID.Value &&
										((newpn.BO.MED_ZeitID.HasValue && x.BO.MED_ZeitID.HasValue && x.BO.MED_ZeitID == newpn.BO.MED_ZeitID) ||
										 (newpn.BO.MED_ZeitID == null && x.BO.SollVon == newpn.BO.SollVon && x.BO.SollBis == newpn.BO.SollBis)) &&
										  x.BO.SollVon.SetLocalTime(TimeSpan.Zero) == effectivedate);

					if (oldpn == null)
					{
						newpn.BO.VersionSynced = newpn.BO.Version;
						newpn.AcceptChanges();
						pnlist.Add(newpn);
					}
				}
			}
			else
			{
				// For an inactive medication, only its unsaved rows (ID 0) are removed, and stored
				// entries stay.
				foreach (var delpn in pnlist.Where(x => x.BO.MedikationID == med.BO.ID).Where(x => x.BO.ID == 0).ToList())
				{
					pnlist.Remove(delpn);
				}
			}
		}

		/// <summary>
		/// Same matching and adding as UpdateMEDItem, keyed on VerordnungID and VERORD_ZeitID.
		/// Duplicates from one time-table row or window also collapse into one entry.
		/// </summary>
		void UpdateVERORDItem(VerordnungBO verord, DateTimeOffset effectivedate, ObservableCollection<PflegenachweisBO> pnlist)
		{
			if (verord.IsActive)
			{
				foreach (var newpn in GeneratePNItems(CreatePNFromVERORD, verord, effectivedate).ToArray())
				{
					var oldpn = pnlist.FirstOrDefault(x => x.BO.VerordnungID.HasValue && newpn.BO.VerordnungID.HasValue &&
										x.BO.VerordnungID.Value == newpn.BO.VerordnungID.Value &&
										((newpn.BO.VERORD_ZeitID.HasValue && x.BO.VERORD_ZeitID.HasValue && x.BO.VERORD_ZeitID == newpn.BO.VERORD_ZeitID) ||
										 (newpn.BO.VERORD_ZeitID == null && x.BO.SollVon == newpn.BO.SollVon && x.BO.SollBis == newpn.BO.SollBis)) &&
										  x.BO.SollVon.SetLocalTime(TimeSpan.Zero) == effectivedate);

					if (oldpn == null)
					{
						newpn.BO.VersionSynced = newpn.BO.Version;
						newpn.AcceptChanges();
						pnlist.Add(newpn);
					}
				}
			}
			else
			{
				// For an inactive prescription, only its unsaved rows are removed.
				foreach (var delpn in pnlist.Where(x => x.BO.VerordnungID == verord.BO.ID).Where(x => x.BO.ID == 0).ToList())
				{
					pnlist.Remove(delpn);
				}
			}
		}

		/// <summary>
		/// Same matching and adding as UpdateMEDItem, keyed on InjektionID and INJ_ZeitID.
		/// </summary>
		void UpdateINJItem(InjektionBO inj, DateTimeOffset effectivedate, ObservableCollection<PflegenachweisBO> pnlist)
		{
			if (inj.IsActive)
			{
				foreach (var newpn in GeneratePNItems(CreatePNFromINJ, inj, effectivedate).ToArray())
				{
					var oldpn = pnlist.FirstOrDefault(x => x.BO.InjektionID.HasValue && newpn.BO.InjektionID.HasValue &&
										x.BO.InjektionID.Value == newpn.BO.InjektionID.Value &&
										((newpn.BO.INJ_ZeitID.HasValue && x.BO.INJ_ZeitID.HasValue && x.BO.INJ_ZeitID == newpn.BO.INJ_ZeitID) ||
										 (newpn.BO.INJ_ZeitID == null && x.BO.SollVon == newpn.BO.SollVon && x.BO.SollBis == newpn.BO.SollBis)) &&
										  x.BO.SollVon.SetLocalTime(TimeSpan.Zero) == effectivedate);

					if (oldpn == null)
					{
						newpn.BO.VersionSynced = newpn.BO.Version;
						newpn.AcceptChanges();
						pnlist.Add(newpn);
					}
				}
			}
			else
			{
				// For an inactive injection, only its unsaved rows are removed.
				foreach (var delpn in pnlist.Where(x => x.BO.InjektionID == inj.BO.ID).Where(x => x.BO.ID == 0).ToList())
				{
					pnlist.Remove(delpn);
				}
			}
		}
		/// <summary>
		/// Builds one entry from a source item: source, planned window, point-in-time flag,
		/// time-table row ID (null for interval plans) and target amount (null in count mode).
		/// </summary>
		delegate PflegenachweisBO PNGeneratorDelegate(object srcitem, DateTimeOffset ztvon, DateTimeOffset ztbis, bool ztpunkt, int? zeittabelleid, decimal? menge);

		/// <summary>
		/// Expands one source item's plan into the entries due on effectivedate and returns them
		/// without touching pnlist. The plan descriptor's PlaningType selects between interval
		/// plans, a weekly time table and a dated custom table. Each due slot produces one entry
		/// with the target amount, or, in count mode (PlanAnzahlInsteadMenge), as many entries as
		/// the amount and no amount on each. Any other planning type returns an empty list.
		/// </summary>
		IEnumerable<PflegenachweisBO> GeneratePNItems(PNGeneratorDelegate pngenerator, IPlanableItem planableitem, DateTimeOffset effectivedate)
		{
			var result = new List<PflegenachweisBO>();

			//PlanVon,PlanBis, PlanDauer are not perfectly match of the original items, this event can occurs because on during creation the data are filled up automatically
			//So the original values must be kon before the planing calculation takes place
			DateTimeOffset orgvon = planableitem.PlanVon;
			DateTimeOffset? orgbis = planableitem.PlanBis;
			int? orgdauer = planableitem.PlanDauer;
			bool orgmengeinstedauer = planableitem.PlanAnzahlInsteadMenge;


			// The descriptor holds all plan data. Only orgvon and orgbis from the item itself
			// limit which slots count.
			var descriptor = planableitem.PlanDescriptor;
			switch (descriptor.PlaningType)
			{
				case PlaningTypeEnum.Intervall:
					{
						//////////////////////////////////////////////////////////////////
						//Intervall Type
						var item = DORRIVIKApplicationSource.Application.GetLookUpItemCache(LookUpTypeEnum.IntervallEinheit).FirstOrDefault(x => x.ID == descriptor.IntervallEinheitID.GetValueOrDefault());
						// Without a unit or its length no schedule can be computed, so the item
						// produces no entries.
						if (item == null || item.BO.IntData == null)									// nicht Angegeben
						{
							return result;
						}

						int p = item.BO.IntData.Value;
						// Units of a day or more place at most one window on a due day. Shorter
						// units repeat slots within the day.
						if (p >= 24 * 60)
						{
							/////////////////////////////////////////////////
							// innerer Algorithmus für Tage, Woche, monat, Jahr
							double min = (effectivedate.LocalDateTime.Date - orgvon.LocalDateTime.Date).TotalMinutes; // Tag der Berechnung - Tag des Beginns
							// The step in minutes is the unit times Intervall. If Intervall is
							// null, div is 0, the double remainder is NaN, abstand == 0 is false
							// and nothing is generated.
							double div = (p * descriptor.Intervall) ?? 0;                                                 // Wie weit die Termine sind - Minuten
							// The day is due when the days since the plan start are a whole
							// multiple of the step. Example: unit 1440, Intervall 2, start Monday:
							// Wednesday gives 2880 % 2880 = 0 and is due, while Tuesday gives 1440
							// and is not.
							var abstand = min % div;                                                           // Prüfen ob es heute hingeht
							if (abstand == 0)
							{
								////////////////////////////////////////////////////////////////////////////////////
								// Heute muss der Eintrag angelegt werden, wie weit muss er gehen
								DateTimeOffset? dosvon = new DateTimeOffset(effectivedate.Year, effectivedate.Month, effectivedate.Day, descriptor.IntervallVon.Value.Hours, descriptor.IntervallVon.Value.Minutes + (descriptor.IntervallVon.Value.Seconds == 0 ? 0 : 1), 0, effectivedate.Offset);
								// Both ends take the descriptor's hour and minute on the shown day
								// with seconds dropped. Any nonzero seconds round the minute up,
								// so 08:00:30 becomes 08:01.
								DateTimeOffset? dosbis = new DateTimeOffset(effectivedate.Year, effectivedate.Month, effectivedate.Day, descriptor.IntervallBis.Value.Hours, descriptor.IntervallBis.Value.Minutes + (descriptor.IntervallBis.Value.Seconds == 0 ? 0 : 1), 0, effectivedate.Offset);
								if (abstand == 0)
								{
									DateTimeOffset? von = null;
									DateTimeOffset? bis = null;

									if (dosvon != null)
									{
										von = dosvon.Value;
									}
									if (dosbis != null)
									{
										bis = dosbis.Value;
									}

									// In count mode each of the IntervallMenge entries covers the
									// whole window. IntervallMenge null or 0 produces none.
									// Otherwise a single entry carries the amount.
									if (orgmengeinstedauer)
									{
										//Anzahl- einzielner Termin soviele wie Menge
										for (int i = 0; i < (descriptor.IntervallMenge ?? 0); i++)
										{
											result.Add(pngenerator(planableitem, von.Value, bis.Value, descriptor.IntervallZeitPunkt ?? false, null, null)/*menge*/);
										}

									}
									else
									{
										// Menge- anderer Zeitraum im selben Termin
										var item1 = pngenerator(planableitem, von.Value, bis.Value, descriptor.IntervallZeitPunkt ?? false, null, descriptor.IntervallMenge);
										result.Add(item1);

									}
								}
							}
						}
						else
						{
							// Beginn am Tag innerhalb eines Tages- Uhrzeit1- Uhrzeit2 immer 
							if (descriptor.IntervallVon != null && descriptor.IntervallBis != null)
							{
								// Windows within the shown day in which slots are stepped.
								var vonanbisBuffer = new List<(DateTimeOffset von, DateTimeOffset bis)>();

								// A window that does not wrap midnight stays one window, for
								// example 08:00 to 20:00.
								if (descriptor.IntervallVon.Value <= descriptor.IntervallBis.Value)
								{
									vonanbisBuffer.Add((new DateTimeOffset(effectivedate.Year, effectivedate.Month, effectivedate.Day, descriptor.IntervallVon.Value.Hours, descriptor.IntervallVon.Value.Minutes, descriptor.IntervallVon.Value.Seconds, effectivedate.Offset),
												  new DateTimeOffset(effectivedate.Year, effectivedate.Month, effectivedate.Day, descriptor.IntervallBis.Value.Hours, descriptor.IntervallBis.Value.Minutes, descriptor.IntervallBis.Value.Seconds, effectivedate.Offset)));
								}
								else
								{
									//spread the one over 2 day in 2 times
									vonanbisBuffer.Add((new DateTimeOffset(effectivedate.Year, effectivedate.Month, effectivedate.Day, 0, 0, 0, effectivedate.Offset),
												  new DateTimeOffset(effectivedate.Year, effectivedate.Month, effectivedate.Day, descriptor.IntervallBis.Value.Hours, descriptor.IntervallBis.Value.Minutes, descriptor.IntervallBis.Value.Seconds, effectivedate.Offset)));

									// A wrapping window is split into the two parts that fall on
									// this day. Example: 22:00 to 06:00 gives 00:00 to 06:00 and
									// 22:00 to 23:59:59.
									vonanbisBuffer.Add((new DateTimeOffset(effectivedate.Year, effectivedate.Month, effectivedate.Day, descriptor.IntervallVon.Value.Hours, descriptor.IntervallVon.Value.Minutes, descriptor.IntervallVon.Value.Seconds, effectivedate.Offset),
												   new DateTimeOffset(effectivedate.Year, effectivedate.Month, effectivedate.Day, 23, 59, 59, effectivedate.Offset)));

								}

								foreach (var zeittupel in vonanbisBuffer)
								{
									DateTimeOffset vonk = zeittupel.von;
									DateTimeOffset bisk = zeittupel.bis;

									// A window is cut off at the plan end, so no slot lies after
									// orgbis.
									if (orgbis != null && bisk > orgbis.Value)
									{
										bisk = orgbis.Value;
									}

									// Steps from the window start by unit times Intervall minutes
									// for as long as the slot is not before the plan start and not
									// after the window end, both inclusive. Example: 08:00 to
									// 12:00 with 60 and 2 gives slots at 08:00, 10:00 and 12:00.
									for (; vonk >= orgvon && vonk <= bisk; vonk = vonk.AddMinutes(p * descriptor.Intervall.Value))
									{
										if (orgmengeinstedauer)
										{
											//Anzahl- einzielner Termin soviele wie Menge
											var von = vonk;

											for (int i = 0; i < (descriptor.IntervallMenge ?? 0); i++)
											{
												// Interval slots are points, so von and bis are the
												// same time for each generated entry.
												result.Add(pngenerator(planableitem, von, von, descriptor.IntervallZeitPunkt ?? false, null, null)/*menge*/);
											}

										}
										else
										{
											// Menge- anderer Zeitraum im selben Termin
											var von = vonk;
											var bis = vonk;
											var item1 = pngenerator(planableitem, von, bis, descriptor.IntervallZeitPunkt ?? false, null, descriptor.IntervallMenge);
											result.Add(item1);
										}
									}
								}
							}
						}
						break;
					}
				// Weekly time table: the weekday flag for the shown day decides whether any rows
				// apply. A missing flag counts as off.
				case PlaningTypeEnum.Tabelle:
					{
						//////////////////////////////////////////////////////////////////
						//Custom Table
						bool tabelleday;
						switch (effectivedate.DayOfWeek)
						{
							case DayOfWeek.Monday:
								tabelleday = descriptor.TabelleMo.GetValueOrDefault(false);
								break;
							case DayOfWeek.Tuesday:
								tabelleday = descriptor.TabelleDi.GetValueOrDefault(false);
								break;
							case DayOfWeek.Wednesday:
								tabelleday = descriptor.TabelleMi.GetValueOrDefault(false);
								break;
							case DayOfWeek.Thursday:
								tabelleday = descriptor.TabelleDo.GetValueOrDefault(false);
								break;
							case DayOfWeek.Friday:
								tabelleday = descriptor.TabelleFr.GetValueOrDefault(false);
								break;
							case DayOfWeek.Saturday:
								tabelleday = descriptor.TabelleSa.GetValueOrDefault(false);
								break;
							case DayOfWeek.Sunday:
								tabelleday = descriptor.TabelleSo.GetValueOrDefault(false);
								break;
							default:
								tabelleday = false;
								break;
						}

						if (tabelleday)
						{
							// Rows with an amount of 0 or less are skipped. The rest are ordered
							// by start time, so entries are generated in time order.
							foreach (var x in descriptor.ZeitTabelle.Where(x => x.Menge > Decimal.Zero).OrderBy(x => x.Von).ToList())
							{
								// The row's times are placed on the shown day.
								var von = effectivedate.SetLocalTime(x.Von);
								var bis = effectivedate.SetLocalTime(x.Bis);
								// An end before the start means the row runs past midnight.
								// Example: 22:00 to 06:00 ends at 06:00 the next day.
								if (bis < von) bis = bis.AddDays(1); //for nachtdienst

								// The row is used only if its window overlaps the plan range: it
								// ends at or after the plan start, and it starts at or before the
								// plan end when there is one.
								if (bis >= orgvon)
								{
									if (orgbis == null || von <= orgbis.Value)
									{

										//if wished spread the items over 
										if (orgmengeinstedauer)
										{
											// Count mode makes one entry per started unit of the
											// amount, because i runs while i < Menge. Example:
											// Menge 2.5 gives three entries (i = 0, 1, 2), Menge 2
											// gives two.
											for (int i = 0; (decimal)i < x.Menge; i++)
											{
												var item = pngenerator(planableitem, von, bis, x.Zeitpunkt, x.ID, null);
												result.Add(item);
											}
										}
										else
										{
											var item = pngenerator(planableitem, von, bis, x.Zeitpunkt, x.ID, x.Menge);
											result.Add(item);
										}

									}
								}
							}
						}
						break;
					}
				case PlaningTypeEnum.Custom:
					{
						// Custom table rows are dated. Only rows starting within [effectivedate,
						// effectivedate + 1 day) are used, ordered by start.
						foreach (var x in descriptor.CustomTabelle.Where(x => x.Von >= effectivedate && x.Von < effectivedate.AddDays(1)).OrderBy(x => x.Von).ToList())			// eine Liste "kopieren"
						{
							var von = x.Von;
							var bis = x.Bis;
							// Night rows are extended to the next day, then the same overlap test
							// and count rule as for the weekly table apply. Unlike the weekly
							// table, these entries are never marked as a point in time.
							if (bis < von) bis = bis.AddDays(1); //for nachtdienst
							{
								if (bis >= orgvon)
								{
									if (orgbis == null || von <= orgbis.Value)
									{
										//if wished spread the items over 
										if (orgmengeinstedauer)
										{
											for (int i = 0; (decimal)i < x.Menge; i++)
											{
												var item = pngenerator(planableitem, von, bis, false, x.ID, null);
												result.Add(item);
											}
										}
										else
										{
											var item = pngenerator(planableitem, von, bis, false, x.ID, x.Menge);
											result.Add(item);
										}
									}
								}
							}
						}
						break;
					}
			}

			return result;
		}

		/// <summary>
		/// Generator for care services. It obtains a new empty entry for the resident from
		/// CoreBackend through BelmerelTask.Sync and uses its Payload. It then copies the service's
		/// classification, duration and reference IDs, clears every completion field and sets the
		/// planned window, amount and time-table row from the arguments. Passing anything other
		/// than PflegeleistungBO throws ArgumentException.
		/// </summary>
		PflegenachweisBO CreatePNFromPL(object planableitem, DateTimeOffset von, DateTimeOffset bis, bool zeitpt, int? zeitid, decimal? menge)
		{
			PflegeleistungBO pl;

			if (!(planableitem is PflegeleistungBO))
			{
				throw new ArgumentException("'planableitem' can be just 'PflegeleistungBO' type", nameof(planableitem));
			}

			pl = planableitem as PflegeleistungBO;

			PflegenachweisBO pn = BelmerelTask.Sync(() => DORRIVIKApplicationSource.Application.CoreBackend.CreatePflegenachweis(DORRIVIKApplicationSource.Application.CurrentAccount, DORRIVIKApplicationSource.Application.CurrentMandant, pl.BewohnerID), null).Payload;

			pn.BO.BewohnerID = pl.BO.BewohnerID;
			pn.BO.MassnahmeID = pl.BO.MassnahmeID;
			pn.BO.PflegeleistungID = pl.BO.ID;
			pn.BO.PflegekriteriumID = pl.BO.KriterienID;
			pn.BO.Beschreibung = pl.BO.Beschreibung;
			pn.BO.Erledigt = false;
			pn.BO.ErledigtDatum = null;
			pn.BO.ErledigtBemerkung = null;
			pn.BO.SollDauer = pl.BO.Dauer;
			pn.BO.PflegeDauer = null;
			pn.BO.Menge = null;
			pn.BO.PL_ZeitID = zeitid;
			pn.BO.ZeitVon = null;
			pn.BO.ZeitBis = null;
			pn.BO.ZeitPt = zeitpt;
			pn.BO.SollVon = von;
			pn.BO.SollBis = bis;
			pn.BO.SollMenge = menge;
			pn.BO.PlanungTyp = pl.BO.PlanungTyp;
			pn.BO.ErledigtID = null;
			pn.BO.AbrechenbarID = pl.BO.AbrechenbarID;
			pn.BO.MitarbQualifID = pl.BO.MitarbQualifID;
			pn.BO.LeistungGruppeID = pl.BO.LeistungGruppeID;
			pn.BO.MassnahmentypID = pl.BO.MassnahmentypID;
			pn.BO.Begrundung = pl.BO.Begrundung;
			pn.BO.MitwirkungBewohnerID = pl.BO.MitwirkungBewohnerID;
			pn.BO.MitwirkungBewohnerErlauterung = null;
			pn.BO.AnwesenheitID = pl.BO.AnwesenheitID;
			pn.BO.MaterialID = null;


			// The source item's last modifier is recorded as both creator and modifier of the
			// generated entry, with the current time for both.
			pn.BO.CreatedBy = pl.BO.ModifiedBy;
			pn.BO.CreatedOn = DateTime.Now;
			pn.BO.ModifiedBy = pl.BO.ModifiedBy;
			pn.BO.ModifiedOn = pn.BO.CreatedOn;

			// The capture type drives which buttons OnEnableDisable offers for the entry: done,
			// amount entry, or start/stop timing.
			pn.ErfassungsTyp = pl.PlanLNErfType;
			return pn;

		}

		/// <summary>
		/// Generator for medications. The description comes from the medication remark and the
		/// time-table row goes to MED_ZeitID. All service-only classification fields are left null,
		/// and PlanungTyp is set to null.
		/// </summary>
		PflegenachweisBO CreatePNFromMED(object planableitem, DateTimeOffset von, DateTimeOffset bis, bool zeitpt, int? zeitid, decimal? menge)
		{
			MedikationBO med;

			if (!(planableitem is MedikationBO))
			{
				throw new ArgumentException("'planableitem' can be just 'MedikationBO' type", nameof(planableitem));
			}

			med = planableitem as MedikationBO;

			PflegenachweisBO pn = BelmerelTask.Sync(() => DORRIVIKApplicationSource.Application.CoreBackend.CreatePflegenachweis(DORRIVIKApplicationSource.Application.CurrentAccount, DORRIVIKApplicationSource.Application.CurrentMandant, med.BewohnerID), null)?.Payload;

			pn.BO.BewohnerID = med.BO.BewohnerID;
			pn.BO.MedikationID = med.BO.ID;
			pn.BO.PflegekriteriumID = null;
			pn.BO.Beschreibung = med.BO.MedikamentBemerkung;
			pn.BO.Erledigt = false;
			pn.BO.ErledigtDatum = null;
			pn.BO.ErledigtBemerkung = null;
			pn.BO.SollDauer = med.BO.Dauer;
			pn.BO.PflegeDauer = null;
			pn.BO.Menge = null;
			pn.BO.MED_ZeitID = zeitid;
			pn.BO.ZeitVon = null;
			pn.BO.ZeitBis = null;
			pn.BO.ZeitPt = zeitpt;

			// The time-table row is written to PL_ZeitID as well.
			pn.BO.PL_ZeitID = zeitid;

			pn.BO.SollVon = von;
			pn.BO.SollBis = bis;
			pn.BO.SollMenge = menge;
			pn.BO.PlanungTyp = null;
			pn.BO.ErledigtID = null;
			pn.BO.AbrechenbarID = null;
			pn.BO.MitarbQualifID = null;
			pn.BO.LeistungGruppeID = null;
			pn.BO.MassnahmentypID = null;
			pn.BO.Begrundung = null;
			pn.BO.MitwirkungBewohnerID = null;
			pn.BO.MitwirkungBewohnerErlauterung = null;
			pn.BO.AnwesenheitID = null;
			pn.BO.MaterialID = null;


			pn.BO.CreatedBy = med.BO.ModifiedBy;
			pn.BO.CreatedOn = DateTime.Now;
			pn.BO.ModifiedBy = med.BO.ModifiedBy;
			pn.BO.ModifiedOn = pn.BO.CreatedOn;

			pn.ErfassungsTyp = med.PlanLNErfType;
			return pn;
		}

		/// <summary>
		/// Generator for prescriptions. It mirrors the medication generator, with the prescription
		/// remark as description and the row in VERORD_ZeitID.
		/// </summary>
		PflegenachweisBO CreatePNFromVERORD(object planableitem, DateTimeOffset von, DateTimeOffset bis, bool zeitpt, int? zeitid, decimal? menge)
		{
			VerordnungBO verord;

			if (!(planableitem is VerordnungBO))
			{
				throw new ArgumentException("'planableitem' can be just 'VerordnungBO' type", nameof(planableitem));
			}

			verord = planableitem as VerordnungBO;

			PflegenachweisBO pn = BelmerelTask.Sync(() => DORRIVIKApplicationSource.Application.CoreBackend.CreatePflegenachweis(DORRIVIKApplicationSource.Application.CurrentAccount, DORRIVIKApplicationSource.Application.CurrentMandant, verord.BewohnerID), null).Payload;

			pn.BO.BewohnerID = verord.BO.BewohnerID;
			pn.BO.VerordnungID = verord.BO.ID;
			pn.BO.PflegekriteriumID = null;
			pn.BO.Beschreibung = verord.VerordnungBemerkung;
			pn.BO.Erledigt = false;
			pn.BO.ErledigtDatum = null;
			pn.BO.ErledigtBemerkung = null;
			pn.BO.SollDauer = verord.BO.Dauer;
			pn.BO.PflegeDauer = null;
			pn.BO.Menge = null;
			pn.BO.VERORD_ZeitID = zeitid;
			pn.BO.ZeitVon = null;
			pn.BO.ZeitBis = null;
			pn.BO.ZeitPt = zeitpt;
			pn.BO.SollVon = von;
			pn.BO.SollBis = bis;
			pn.BO.SollMenge = menge;
			pn.BO.PlanungTyp = null;
			pn.BO.ErledigtID = null;
			pn.BO.AbrechenbarID = null;
			pn.BO.MitarbQualifID = null;
			pn.BO.LeistungGruppeID = null;
			pn.BO.MassnahmentypID = null;
			pn.BO.Begrundung = null;
			pn.BO.MitwirkungBewohnerID = null;
			pn.BO.MitwirkungBewohnerErlauterung = null;
			pn.BO.AnwesenheitID = null;
			pn.BO.MaterialID = null;


			pn.BO.CreatedBy = verord.BO.ModifiedBy;
			pn.BO.CreatedOn = DateTime.Now;
			pn.BO.ModifiedBy = verord.BO.ModifiedBy;
			pn.BO.ModifiedOn = pn.BO.CreatedOn;

			pn.ErfassungsTyp = verord.PlanLNErfType;
			return pn;
		}

		/// <summary>
		/// Generator for injections. It mirrors the medication generator, with the row in
		/// INJ_ZeitID. PlanungTyp is not assigned, so it keeps whatever the created entry came
		/// with.
		/// </summary>
		PflegenachweisBO CreatePNFromINJ(object planableitem, DateTimeOffset von, DateTimeOffset bis, bool zeitpt, int? zeitid, decimal? menge)
		{
			InjektionBO inj;

			if (!(planableitem is InjektionBO))
			{
				throw new ArgumentException("'planableitem' can be just 'InjektionBO' type", nameof(planableitem));
			}

			inj = planableitem as InjektionBO;

			PflegenachweisBO pn = BelmerelTask.Sync(() => DORRIVIKApplicationSource.Application.CoreBackend.CreatePflegenachweis(DORRIVIKApplicationSource.Application.CurrentAccount, DORRIVIKApplicationSource.Application.CurrentMandant, inj.BewohnerID), null)?.Payload;

			pn.BO.BewohnerID = inj.BO.BewohnerID;
			pn.BO.InjektionID = inj.BO.ID;
			pn.BO.PflegekriteriumID = null;
			pn.BO.Beschreibung = inj.MedikamentBemerkung;
			pn.BO.Erledigt = false;
			pn.BO.ErledigtDatum = null;
			pn.BO.ErledigtBemerkung = null;
			pn.BO.SollDauer = inj.BO.Dauer;
			pn.BO.PflegeDauer = null;
			pn.BO.Menge = null;
			pn.BO.ZeitVon = null;
			pn.BO.ZeitBis = null;
			pn.BO.ZeitPt = zeitpt;
			pn.BO.INJ_ZeitID = zeitid;

			pn.BO.SollVon = von;
			pn.BO.SollBis = bis;
			pn.BO.SollMenge = menge;
			pn.BO.ErledigtID = null;
			pn.BO.AbrechenbarID = null;
			pn.BO.MitarbQualifID = null;
			pn.BO.LeistungGruppeID = null;
			pn.BO.MassnahmentypID = null;
			pn.BO.Begrundung = null;
			pn.BO.MitwirkungBewohnerID = null;
			pn.BO.MitwirkungBewohnerErlauterung = null;
			pn.BO.AnwesenheitID = null;
			pn.BO.MaterialID = null;

			pn.BO.CreatedBy = inj.BO.ModifiedBy;
			pn.BO.CreatedOn = DateTime.Now;
			pn.BO.ModifiedBy = inj.BO.ModifiedBy;
			pn.BO.ModifiedOn = pn.BO.CreatedOn;

			pn.ErfassungsTyp = inj.PlanLNErfType;
			return pn;
		}

		#region Loading

		/// <summary>
		/// Loads the stored entries from local midnight of the given day up to the next midnight,
		/// for the current planning type. Returns null when the call fails or reports an error.
		/// </summary>
		public List<PflegenachweisBO> LoadPflegenachweisList(DateTimeOffset effectivedate)
		{
			var bisday = effectivedate.SetLocalTime(TimeSpan.Zero);
			var vonday = bisday.AddDays(1);

			var result = BelmerelTask.Sync(() => DORRIVIKApplicationSource.Application.CoreBackend.GetPflegenachweisList(DORRIVIKApplicationSource.Application.CurrentAccount, DORRIVIKApplicationSource.Application.CurrentMandant, _bewohnerid, bisday, vonday, DORRIVIKApplicationSource.Application.CurrentPlanungTyp.BO.ValueName, true), null);
			if (result == null || result.HasError == true)
			{
				return null;
			}

			return new List<PflegenachweisBO>(result.Payload);
		}

		/// <summary>
		/// Loads the resident's care services for the day and keeps only those marked Gultig.
		/// Returns null on error.
		/// </summary>
		public List<PflegeleistungBO> LoadPflegeleistungList(DateTimeOffset effectivedate)
		{
			var result = BelmerelTask.Sync(() => DORRIVIKApplicationSource.Application.CoreBackend.GetPflegeleistungList(DORRIVIKApplicationSource.Application.CurrentAccount, DORRIVIKApplicationSource.Application.CurrentMandant, _bewohnerid, effectivedate, effectivedate.AddDays(1), DORRIVIKApplicationSource.Application.CurrentPlanungTyp.BO.ValueName, true), null);
			if (result == null || result.HasError == true)
			{
				return null;
			}

			return result.Payload.Where(x => x.BO.Gultig).ToList();
		}

		/// <summary>
		/// Loads medications for the day, keeping those with ForceLNVisible, or all of them when
		/// the client-wide PN_Med setting is on. Returns null on error.
		/// </summary>
		public List<MedikationBO> LoadMedikationList(DateTimeOffset effectivedate)
		{
			var result = BelmerelTask.Sync(() => DORRIVIKApplicationSource.Application.CoreBackend.GetMedikationList(DORRIVIKApplicationSource.Application.CurrentAccount, DORRIVIKApplicationSource.Application.CurrentMandant, _bewohnerid, effectivedate, effectivedate.AddDays(1), true), null);
			if (result == null || result.HasError == true)
			{
				return null;
			}

			return result.Payload.Where(x => x.BO.ForceLNVisible || DORRIVIKApplicationSource.Application.CurrentMandant.BO.PN_Med).ToList();
		}
		/// <summary>
		/// Loads prescriptions for the day with the same rule, based on ForceLNVisible or
		/// PN_Verord. Returns null on error.
		/// </summary>
		public List<VerordnungBO> LoadVerordnungList(DateTimeOffset effectivedate)
		{
			var result = BelmerelTask.Sync(() => DORRIVIKApplicationSource.Application.CoreBackend.GetVerordnungList(DORRIVIKApplicationSource.Application.CurrentAccount, DORRIVIKApplicationSource.Application.CurrentMandant, _bewohnerid, effectivedate, effectivedate.AddDays(1), true), null);
			if (result == null || result.HasError == true)
			{
				return null;
			}

			return result.Payload.Where(x => x.BO.ForceLNVisible || DORRIVIKApplicationSource.Application.CurrentMandant.BO.PN_Verord).ToList();
		}
		/// <summary>
		/// Injections are all kept or all dropped: the filter only reads the client-wide PN_Inj
		/// setting, so with it off the list is empty. Returns null on error.
		/// </summary>
		public List<InjektionBO> LoadInjektionList(DateTimeOffset effectivedate)
		{
			var result = BelmerelTask.Sync(() => DORRIVIKApplicationSource.Application.CoreBackend.GetInjektionList(DORRIVIKApplicationSource.Application.CurrentAccount, DORRIVIKApplicationSource.Application.CurrentMandant, _bewohnerid, effectivedate, effectivedate.AddDays(1), true), null);
			if (result == null || result.HasError == true)
			{
				return null;
			}

			return result.Payload.Where(x => DORRIVIKApplicationSource.Application.CurrentMandant.BO.PN_Inj).ToList();
		}
		#endregion


		#region States
		/// <summary>
		/// Only the selected entry's GlobalID is saved. The entry itself is rebuilt on load.
		/// </summary>
		public override void OnSaveState(IDictionary<string, object> storage)
		{
			base.OnSaveState(storage);

			if (CurrentPN != null)
			{
				storage.Set("CurrentItem", CurrentPN.GlobalID);
			}
		}

		public override void OnLoadState(IDictionary<string, object> storage)
		{
			base.OnLoadState(storage);

			// Restores the selection by GlobalID from the entries currently in PNList. If none
			// matches, CurrentPN becomes null.
			CurrentPN = PNList.FirstOrDefault(x => x.GlobalID == storage.Get<Guid>("CurrentItem"));
		}
		#endregion

		#region ParameterStates
		protected override void OnInitializeParameters()
		{
			base.OnInitializeParameters();

			// The default "0" is used when the caller does not pass a resident.
			Parameters.Add("BewohnerID", "0");

		}
		#endregion

		#region Commands
		protected override void OnInitializeCommands()
		{
			base.OnInitializeCommands();

			// Each command is registered under a key. The properties below look the command up by
			// that key on every access, so the key strings must match exactly.
			Commands.Add(new PageCommand("AddCommand", OnAddCommand));
			Commands.Add(new PageCommand<Guid>("OpenCommand", OnOpenCommand));
			Commands.Add(new PageCommand<Guid>("DeleteCommand", OnDeleteCommand));
			Commands.Add(new PageCommand<Guid>("ReiterCommand", OnReiterCommand));
			Commands.Add(new PageCommand("LeftCommand", OnLeftCommand));
			Commands.Add(new PageCommand("RightCommand", OnRightCommand));
			Commands.Add(new PageCommand("SaveCommand", OnSaveCommand));
			Commands.Add(new PageCommand<DateTimeOffset>("SetCurrentDateCommand", OnSetCurrentDateCommand));
			Commands.Add(new PageCommand<PflegenachweisBO>("ErledigtCommand", OnErledigtCommand));
			Commands.Add(new PageCommand<PflegenachweisBO>("StartCommand", OnStartCommand));
			Commands.Add(new PageCommand<PflegenachweisBO>("StopCommand", OnStopCommand));
			Commands.Add(new PageCommand<PflegenachweisBO>("CancelCommand", OnCancelCommand));
		}

		/// <summary>
		/// Found by key in Commands, so it returns null if the key is not registered.
		/// </summary>
		public PageCommand AddCommand => Commands.FirstOrDefault(x => x.Key == "AddCommand") as PageCommand;
		public PageCommand<Guid> OpenCommand => Commands.FirstOrDefault(x => x.Key == "OpenCommand") as PageCommand<Guid>;
		public PageCommand<Guid> DeleteCommand => Commands.FirstOrDefault(x => x.Key == "DeleteCommand") as PageCommand<Guid>;
		public PageCommand<Guid> ReiterCommand => Commands.FirstOrDefault(x => x.Key == "ReiterCommand") as PageCommand<Guid>;
		public PageCommand LeftCommand => Commands.FirstOrDefault(x => x.Key == "LeftCommand") as PageCommand;
		public PageCommand RightCommand => Commands.FirstOrDefault(x => x.Key == "RightCommand") as PageCommand;
		public PageCommand SaveCommand => Commands.FirstOrDefault(x => x.Key == "SaveCommand") as PageCommand;
		public PageCommand<DateTimeOffset> SetCurrentDateCommand => Commands.FirstOrDefault(x => x.Key == "SetCurrentDateCommand") as PageCommand<DateTimeOffset>;
		public PageCommand<PflegenachweisBO> ErledigtCommand => Commands.FirstOrDefault(x => x.Key == "ErledigtCommand") as PageCommand<PflegenachweisBO>;
		public PageCommand<PflegenachweisBO> StartCommand => Commands.FirstOrDefault(x => x.Key == "StartCommand") as PageCommand<PflegenachweisBO>;
		public PageCommand<PflegenachweisBO> StopCommand => Commands.FirstOrDefault(x => x.Key == "StopCommand") as PageCommand<PflegenachweisBO>;
		public PageCommand<PflegenachweisBO> CancelCommand => Commands.FirstOrDefault(x => x.Key == "CancelCommand") as PageCommand<PflegenachweisBO>;

		#endregion

		#region FeatureStates
		protected override void OnInitializeFeatureStates()
		{
			base.OnInitializeFeatureStates();

			// Feature names must match the lookups in PropertyPanelFS and NoDataFS.
			FeatureStates.Add(new FeatureState("PropertyPanelFS"));
			FeatureStates.Add(new FeatureState("NoDataFS"));
		}

		[ViewLogicState]
		public FeatureState PropertyPanelFS => FeatureStates.FirstOrDefault(x => x.FeatureName == "PropertyPanelFS");
		[ViewLogicState]
		public FeatureState NoDataFS => FeatureStates.FirstOrDefault(x => x.FeatureName == "NoDataFS");


		#endregion

		#region Properties

		ObservableCollection<PflegeleistungBO> _PLList = new ObservableCollection<PflegeleistungBO>();
		public ObservableCollection<PflegeleistungBO> PLList
		{
			get { return this._PLList; }
			protected set
			{
				if (PLList == value) return;
				this._PLList = value;
				OnPropertyChanged("PLList");
			}
		}

		ObservableCollection<MedikationBO> _medikationList = new ObservableCollection<MedikationBO>();

		public ObservableCollection<MedikationBO> MedikationList
		{
			get { return _medikationList; }
			protected set
			{
				if (MedikationList == value) return;
				this._medikationList = value;
				OnPropertyChanged("MedikationList");
			}
		}

		ObservableCollection<VerordnungBO> _verordnungList = new ObservableCollection<VerordnungBO>();

		public ObservableCollection<VerordnungBO> VerordnungList
		{
			get { return _verordnungList; }
			protected set
			{
				if (VerordnungList == value) return;
				this._verordnungList = value;
				OnPropertyChanged("VerordnungList");
			}
		}

		ObservableCollection<InjektionBO> _injektionList = new ObservableCollection<InjektionBO>();

		public ObservableCollection<InjektionBO> InjektionList
		{
			get { return _injektionList; }
			protected set
			{
				if (InjektionList == value) return;
				this._injektionList = value;
				OnPropertyChanged("InjektionList");
			}
		}

		/// <summary>
		/// Source of all six CollectionViews. The UI-scheduler step of StartRefreshDay fills it,
		/// and LocalBOChangedHandler, OnDeleteCommand and OnErledigtCommand change it.
		/// </summary>
		ObservableCollection<PflegenachweisBO> _PNList = new ObservableCollection<PflegenachweisBO>();

		public ObservableCollection<PflegenachweisBO> PNList
		{
			get { return _PNList; }
			protected set
			{
				if (PNList == value) return;
				this._PNList = value;
				OnPropertyChanged("PNList");
			}
		}

		/// <summary>
		/// Each view is created lazily over PNList. Its first filter rejects every entry, so it
		/// shows nothing until UpdatePNFilter installs the real filter. The lock keeps the build
		/// step and the UI from creating two instances when both touch the property first.
		/// </summary>
		protected object _PN_PL_List_lock = new object();
		protected CollectionView<PflegenachweisBO> _PN_PL_List;
		public CollectionView<PflegenachweisBO> PN_PL_List
		{
			get
			{
				lock (_PN_PL_List_lock)
				{
					if (_PN_PL_List == null)
					{
						_PN_PL_List = new CollectionView<PflegenachweisBO>(PNList, (x) => { return false; });
					}
					return _PN_PL_List;
				}
			}
		}

		protected object _PN_PLPlus_List_lock = new object();
		protected CollectionView<PflegenachweisBO> _PN_PLPlus_List;
		public CollectionView<PflegenachweisBO> PN_PLPlus_List
		{
			get
			{
				lock (_PN_PLPlus_List_lock)
				{
					if (_PN_PLPlus_List == null)
					{
						_PN_PLPlus_List = new CollectionView<PflegenachweisBO>(PNList, (x) => { return false; });
					}
					return _PN_PLPlus_List;
				}
			}
		}

		protected object _PN_MED_List_lock = new object();
		protected CollectionView<PflegenachweisBO> _PN_MED_List;
		public CollectionView<PflegenachweisBO> PN_MED_List
		{
			get
			{
				lock (_PN_MED_List_lock)
				{
					if (_PN_MED_List == null)
					{
						_PN_MED_List = new CollectionView<PflegenachweisBO>(PNList, (x) => { return false; });
					}
					return _PN_MED_List;
				}
			}
		}


		protected object _PN_INJ_List_lock = new object();
		protected CollectionView<PflegenachweisBO> _PN_INJ_List;
		public CollectionView<PflegenachweisBO> PN_INJ_List
		{
			get
			{
				lock (_PN_INJ_List_lock)
				{
					if (_PN_INJ_List == null)
					{
						_PN_INJ_List = new CollectionView<PflegenachweisBO>(PNList, (x) => { return false; });
					}
					return _PN_INJ_List;
				}
			}
		}

		protected object _PN_VERORD_List_lock = new object();
		protected CollectionView<PflegenachweisBO> _PN_VERORD_List;
		public CollectionView<PflegenachweisBO> PN_VERORD_List
		{
			get
			{
				lock (_PN_VERORD_List_lock)
				{
					if (_PN_VERORD_List == null)
					{
						_PN_VERORD_List = new CollectionView<PflegenachweisBO>(PNList, (x) => { return false; });
					}
					return _PN_VERORD_List;
				}
			}
		}


		protected object _PN_ALL_List_lock = new object();
		protected CollectionView<PflegenachweisBO> _PN_ALL_List;
		public CollectionView<PflegenachweisBO> PN_ALL_List
		{
			get
			{
				lock (_PN_ALL_List_lock)
				{
					if (_PN_ALL_List == null)
					{
						_PN_ALL_List = new CollectionView<PflegenachweisBO>(PNList, (x) => { return false; });
					}
					return _PN_ALL_List;
				}
			}
		}

		/// <summary>
		/// Selected entry. Setting it calls EnableDisable, because the Open, Delete and Reiter
		/// commands depend on it.
		/// </summary>
		public PflegenachweisBO _currentPflegenachweis;
		public PflegenachweisBO CurrentPN
		{
			get { return this._currentPflegenachweis; }
			set
			{
				if (CurrentPN == value) return;
				this._currentPflegenachweis = value;
				OnPropertyChanged("CurrentPN");

				EnableDisable();
			}
		}

		/// <summary>
		///	Fulltext Suche in Leistungsnachweis
		/// </summary>
		[ViewLogicState]
		string _fullTextSearch = String.Empty;
		/// <summary>
		/// Case-insensitive search text. Changes are ignored while the view is loading. Any other
		/// change reinstalls the filters at once.
		/// </summary>
		public string FullTextSearch
		{
			get
			{
				return _fullTextSearch;
			}
			set
			{
				if (String.Equals(value, FullTextSearch) || Status == EnumViewLogicState.Loading)
					return;
				this._fullTextSearch = value;

				OnPropertyChanged("FullTextSearch");

				UpdatePNFilter();
			}
		}

		/// <summary>
		/// Section switches. StartRefreshDay sets each from its view's row count, and
		/// OnEnableDisable shows the no-data state when all of them are off.
		/// </summary>
		[ViewLogicState]
		bool _pflegeLeistungOn;

		public bool PflegeleistungOn
		{
			get { return this._pflegeLeistungOn; }
			set
			{
				if (PflegeleistungOn == value) return;
				this._pflegeLeistungOn = value;
				OnPropertyChanged("PflegeleistungOn");
				EnableDisable();
			}
		}

		[ViewLogicState]
		bool _pflegeLeistungAdditionalOn;

		public bool PflegeleistungAdditionalOn
		{
			get { return this._pflegeLeistungAdditionalOn; }
			set
			{
				if (PflegeleistungAdditionalOn == value) return;
				this._pflegeLeistungAdditionalOn = value;
				OnPropertyChanged("PflegeleistungAdditionalOn");
				EnableDisable();
			}
		}

		/// <summary>
		/// Starts as true, so the medication section is on until the first rebuild sets it from its
		/// row count.
		/// </summary>
		[ViewLogicState]
		bool _medikationOn = true;

		public bool MedikationOn
		{
			get { return this._medikationOn; }
			set
			{
				if (MedikationOn == value) return;
				this._medikationOn = value;
				OnPropertyChanged("MedikationOn");
				EnableDisable();
			}
		}

		[ViewLogicState]
		bool _verordnungOn;

		public bool VerordnungOn
		{
			get { return this._verordnungOn; }
			set
			{
				if (VerordnungOn == value) return;
				this._verordnungOn = value;
				OnPropertyChanged("VerordnungOn");
				EnableDisable();
			}
		}

		[ViewLogicState]
		bool _injektionOn;
		public bool InjektionOn
		{
			get { return this._injektionOn; }
			set
			{
				if (InjektionOn == value) return;
				this._injektionOn = value;
				OnPropertyChanged("InjektionOn");
				EnableDisable();
			}
		}

		[ViewLogicState]
		DateTimeOffset _currentDate;
		/// <summary>
		/// The stored value is always local midnight. The comparison runs before that
		/// normalisation, so another time on the same day still reassigns midnight and raises
		/// CurrentDate.
		/// </summary>
		public DateTimeOffset CurrentDate
		{
			get { return _currentDate; }
			protected set
			{
				if (CurrentDate == value) return;
				this._currentDate = value.SetLocalTime(TimeSpan.Zero);

				OnPropertyChanged("CurrentDate");
			}
		}

		/// <summary>
		/// True while the tail of the job chain is still pending or running.
		/// </summary>
		public bool RefreshInProgress
		{
			get
			{
				lock (_backgroundTask_lock)
				{
					return _backgroundTask != null && !_backgroundTask.IsCompleted && !_backgroundTask.IsFaulted && !_backgroundTask.IsCanceled;
				}
			}
		}

		/// <summary>
		/// Forwards changes of LongActionInProgress to ProgressIndicator, which combines that flag
		/// with RefreshInProgress.
		/// </summary>
		protected override void OnPropertyChanged(string propertyName)
		{
			base.OnPropertyChanged(propertyName);
			if (propertyName == "LongActionInProgress")
			{
				OnPropertyChanged("ProgressIndicator");
			}
		}

		public bool ProgressIndicator
		{
			get { return RefreshInProgress || LongActionInProgress; }
		}
		#endregion


		/// <summary>
		/// Installs the filter of each of the six views and, the first time, their shared sort
		/// order. An entry belongs to the shown day if its planned start (SollVon) or actual start
		/// (ZeitVon) lies in [midnight, next midnight). Sections split entries by their source:
		/// care service, extra measure without service, medication, injection or prescription. The
		/// full-text search applies to every view. In design mode nothing is set.
		/// </summary>
		void UpdatePNFilter()
		{
			if (DORRIVIKApplicationSource.IsDesignMode)
				return;
			var effectiveday = CurrentDate.SetLocalTime(TimeSpan.Zero);

			Predicate<PflegenachweisBO> daycond = delegate (PflegenachweisBO pn)
			{

				if ((pn.BO.SollVon != null && effectiveday <= pn.BO.SollVon && pn.BO.SollVon < effectiveday.AddDays(1)) ||
					(pn.BO.ZeitVon != null && effectiveday <= pn.BO.ZeitVon && pn.BO.ZeitVon < effectiveday.AddDays(1)))
				{
					return true;
				}
				return false;
			};

			// With text, an entry matches when TaskInfo or Beschreibung contains it, ignoring
			// case. Empty text matches every entry.
			var fulltextsearch = this.FullTextSearch.ToLower();
			Predicate<PflegenachweisBO> fulltextcond;
			if (String.IsNullOrEmpty(this.FullTextSearch))
			{
				fulltextcond = delegate (PflegenachweisBO pn)
				{
					return true;
				};
			}
			else
			{
				fulltextcond = delegate (PflegenachweisBO pn)
				{
					var taskinfo = pn.TaskInfo;
					if (!String.IsNullOrEmpty(taskinfo) &&
						taskinfo.ToLower().Contains(fulltextsearch.ToLower()))
					{
						return true;
					}
					if (!String.IsNullOrEmpty(pn.BO.Beschreibung) &&
						pn.BO.Beschreibung.ToLower().Contains(fulltextsearch.ToLower()))
					{
						return true;
					}

					return false;

				};
			}

			PN_PL_List.Filter = (pn) => { return daycond(pn) && (pn.BO.PflegeleistungID != null) && fulltextcond(pn); };
			// This view holds measures that have a MassnahmeID but no care service. Service
			// entries also carry a MassnahmeID from CreatePNFromPL, so the PflegeleistungID check
			// keeps them out of it.
			PN_PLPlus_List.Filter = (pn) => { return daycond(pn) && (pn.BO.MassnahmeID != null) && (pn.BO.PflegeleistungID == null) && fulltextcond(pn); };
			PN_MED_List.Filter = (pn) => { return daycond(pn) && (pn.BO.MedikationID != null) && fulltextcond(pn); };
			PN_INJ_List.Filter = (pn) => { return daycond(pn) && (pn.BO.InjektionID != null) && fulltextcond(pn); };
			PN_VERORD_List.Filter = (pn) => { return daycond(pn) && (pn.BO.VerordnungID != null) && fulltextcond(pn); };

			// The combined view uses only the day and text conditions, so it holds every entry of
			// the day regardless of source.
			PN_ALL_List.Filter = (pn) => { return (daycond(pn) && fulltextcond(pn)); };

			// The sort order is set once, when the care-service view has none, and the same order
			// is given to all six views.
			if (PN_PL_List.OrderBy == null)
			{
				// Sort key as a string: minutes of the day padded to 4 digits, TaskInfo cut or
				// left-padded with '0' to 10 characters, then CreatedOn ticks. Example: SollVon
				// 07:30 and TaskInfo "Bath" give "0450000000Bath" plus ticks, which sorts before a
				// 10:00 entry starting "0600".
				Func<PflegenachweisBO, IComparable> orderby = delegate (PflegenachweisBO pn)
				{
					int sollvon;
					if (pn.BO.SollVon != null)
					{
						sollvon = (int)pn.BO.SollVon.Value.LocalDateTime.TimeOfDay.TotalMinutes;
					}
					else if (pn.BO.ZeitVon != null)
					{
						sollvon = (int)pn.BO.ZeitVon.Value.LocalDateTime.TimeOfDay.TotalMinutes;
					}
					else
					{
						sollvon = 0;
					}


					var taskinfo = pn.TaskInfo;
					if (taskinfo != null)
					{
						if (taskinfo.Length < 10)
							taskinfo = taskinfo.PadLeft(10, '0');
						else
							taskinfo = taskinfo.Substring(0, 10);
					}
					else
					{
						taskinfo = "0000000000";
					}
					return $"{sollvon.ToString().PadLeft(4,'0')}{taskinfo}{pn.BO.CreatedOn.Value.Ticks}";

				};

				PN_PL_List.OrderBy = orderby;
				PN_PLPlus_List.OrderBy = orderby;
				PN_MED_List.OrderBy = orderby;
				PN_INJ_List.OrderBy = orderby;
				PN_VERORD_List.OrderBy = orderby;
				PN_ALL_List.OrderBy = orderby;
			}
		}

		/// <summary>
		/// Opens the create view for this resident. Returning from it is handled in OnNavigatedTo.
		/// </summary>
		public void OnAddCommand()
		{
			NavigateToAsync("LEISTUNGSNACHWEIS2_CREATE", PrepareParams("BewohnerID", _bewohnerid));
		}

		/// <summary>
		/// Selects the entry, passes it through CommunicationBag and opens the edit view. The view
		/// is editable ("1") only when the entry's EditEnabled flag is set.
		/// </summary>
		void OnOpenCommand(Guid id)
		{
			var item = PNList.FirstOrDefault(x => x.GlobalID == id);
			if (item == null)
				return;

			CurrentPN = item;
			CommunicationBag = item;
			NavigateToAsync("LEISTUNGSNACHWEIS2_EDIT", PrepareParams("EditMode", item.EditEnabled ? "1" : "0"));
		}

		/// <summary>
		/// Deletes an entry only if it is Rejected or has VerlaufError, and only after the user
		/// confirms. The entry leaves PNList only after the backend removal succeeded, and the day
		/// is then rebuilt. A planned slot can therefore reappear as a new open entry, because the
		/// rebuild adds generated entries that have no stored counterpart.
		/// </summary>
		async void OnDeleteCommand(Guid id)
		{
			var item = PNList.FirstOrDefault(x => x.GlobalID == id);
			if (item == null)
				return;

			CurrentPN = item;

			if (item.BO.Rejected || item.BO.VerlaufError)
			{
				if (await ShowMessageBoxAsync(DORRIVIKApplicationSource.Application.GetStringTranslation("Global_ReallyDelete", /*Do you really want to delete this entry?*/"Do you want really to delete?"), DORRIVIKApplicationSource.Application.GetStringTranslation("Global_Delete", /*Löschen*/"Delete"), MessageButton.YESNO) == MessageResult.YES)
				{
					var result = await DORRIVIKApplicationSource.Application.CoreBackend.RemovePflegenachweis(DORRIVIKApplicationSource.Application.CurrentAccount, DORRIVIKApplicationSource.Application.CurrentMandant, item.GlobalID);
					if (result == null || result.HasError)
						return;

					PNList.Remove(item);
					StartRefreshDay();
				}
			}
		}

		/// <summary>
		/// Lets the user pick a tab (Reiter) for the entry. Choosing one writes it at once.
		/// Choosing none clears an existing tab after confirmation, and does nothing if no tab was
		/// set. Successful writes merge the returned data back into the entry.
		/// </summary>
		async void OnReiterCommand(Guid id)
		{
			var item = PNList.FirstOrDefault(x => x.GlobalID == id);
			if (item == null)
				return;
			CurrentPN = item;

			var args = new BrowseReiterTypArgs(item.BO.ReiterTypID);
			await RequestViewAction(args);
			if (args.Chosen == true)
			{
				if (args.ReiterTypID != null)
				{

					item.BO.ReiterTypID = args.ReiterTypID;
					// Writes for an entry go through the serial group derived from its GlobalID.
					var serialgroupid = WebQueueProcessor.Current.ObtainSerialGroupIDFromGlobalContentID(item.GlobalID, item.GlobalID);
					var result = await DORRIVIKApplicationSource.Application.CoreBackend.WritePflegenachweis(DORRIVIKApplicationSource.Application.CurrentAccount, DORRIVIKApplicationSource.Application.CurrentMandant, item, serialgroupid, true);
					if (result == null || result.HasError == true)
						return;

					item.BO.Merge(result.Payload.BO);

				}
				else
				{
					//clear and update item
					if (item.BO.ReiterTypID == null)
						return;
					if (await ShowMessageBoxAsync(DORRIVIKApplicationSource.Application.GetStringTranslation("Global_ReallyClearReiter", /*Möchten sie die Kategorise entfernen*/"Really clear the Reiter?"), String.Empty, MessageButton.YESNO) != MessageResult.YES)
						return;

					item.BO.ReiterTypID = null;

					var serialgroupid = WebQueueProcessor.Current.ObtainSerialGroupIDFromGlobalContentID(item.GlobalID, item.GlobalID);
					var result = await DORRIVIKApplicationSource.Application.CoreBackend.WritePflegenachweis(DORRIVIKApplicationSource.Application.CurrentAccount, DORRIVIKApplicationSource.Application.CurrentMandant, item, serialgroupid, true);
					if (result.HasError == false)
					{
						item.BO.Merge(result.Payload.BO);
					}
				}
			}

			EnableDisable();
		}

		/// <summary>
		/// Runs the base save and refreshes the command states afterwards.
		/// </summary>
		async void OnSaveCommand()
		{
			await SaveDataAsync();
			EnableDisable();
		}

		/// <summary>
		/// Goes through SetCurrentDateCommand, so the date only changes while that command is
		/// enabled.
		/// </summary>
		void OnLeftCommand()
		{
			var gotodate = CurrentDate.AddDays(-1);
			if (SetCurrentDateCommand.CanExecute(gotodate))
			{
				SetCurrentDateCommand.Execute(gotodate);
			}
		}

		void OnRightCommand()
		{
			var gotodate = CurrentDate.AddDays(1);
			if (SetCurrentDateCommand.CanExecute(gotodate))
			{
				SetCurrentDateCommand.Execute(gotodate);
			}
		}


		/// <summary>
		/// Toggles an entry between done and open. A done entry is withdrawn after confirmation and
		/// a deletion remark. A planned entry then shows again as an open, unsaved entry, while an
		/// extra measure is removed. An open entry may first ask for an amount and a progress note,
		/// then is marked done now by the current user and written. A post action configured for
		/// its catalogue item runs after the long action has finished.
		/// </summary>
		async void OnErledigtCommand(PflegenachweisBO item)
		{
			if (item == null)
				return;

			if (item.ErledigtEnabled == false)
				return;

			int? postactionid = null;

			CurrentPN = item;
			try
			{
				StartLongAction();
				await Task.Delay(100);




				// A set ErledigtDatum means the entry is done, so this branch withdraws it.
				if (item.BO.ErledigtDatum != null)
				{
					// Planned entries (a care service, or no MassnahmeID) need an explicit
					// confirmation before they are withdrawn. Extra measures go straight to the
					// remark prompt.
					if (item.BO.PflegeleistungID != null ||
						item.BO.MassnahmeID == null)
					{
						if (await ShowMessageBoxAsync(item.TaskInfo + Environment.NewLine + Environment.NewLine + GetStringTranslation("ReallyRuckgangig", /*Wollen sie den Eintrag wiederrufen*/"Do you really want to set the item back?"), GetStringTranslation("Ruckgangig", /*Rückgängig machen*/"Undo"), MessageButton.YESNO) != MessageResult.YES)
							return;
					}


					var args = new BrowseLoschBemerkungArgs(String.Empty);
					await RequestViewAction(args);
					if (args.Chosen == false)
						return;

					// The stored entry is deactivated rather than deleted, and the remark records
					// the time, the user's short name and the entered text.
					item.BO.IsActive = false;
					item.BO.ModifiedBy = DORRIVIKApplicationSource.Application.CurrentUser.ID;
					item.BO.ModifiedOn = DateTime.Now;

					item.BO.LoschBemerkung = $"{DateTimeOffset.Now.LocalDateTime:G} {DORRIVIKApplicationSource.Application.CurrentUser.BO.Kuerzel2} {args.Bemerkung}";

					var serialgroupid = WebQueueProcessor.Current.ObtainSerialGroupIDFromGlobalContentID(item.GlobalID, item.GlobalID);
					var result = await DORRIVIKApplicationSource.Application.CoreBackend.WritePflegenachweis(DORRIVIKApplicationSource.Application.CurrentAccount, DORRIVIKApplicationSource.Application.CurrentMandant, item, serialgroupid, true);
					if (result.HasError == false)
					{
						//wenn keine zusätzliche Maßnahme ohne Leistung dann nur auf Unerledigt setzen
						if (item.BO.PflegeleistungID != null ||
							item.BO.MassnahmeID == null)
						{
							// The returned data is merged, then the same object is turned into a
							// new, unsaved open entry: ID 0, a new GlobalID, completion fields
							// cleared and Version reset to VersionSynced. The deactivated record
							// stays stored, and the slot shows as open again.
							item.BO.Merge(result.Payload.BO);

							//then show Item nochmal ohne Löschattribute
							item.BO.ID = 0;
							item.BO.GlobalID = Guid.NewGuid();
							item.BO.IsActive = true;
							item.BO.LoschBemerkung = null;
							item.BO.Erledigt = false;
							item.BO.ErledigtDatum = null;
							item.BO.ErledigtBemerkung = null;
							item.BO.VerlaufBemerkung = null;
							item.BO.ErledigtID = null;
							item.BO.ZeitVon = null;
							item.BO.ZeitBis = null;
							item.BO.Menge = null;
							item.BO.PflegeDauer = null;
							item.BO.ReiterTypID = null;
							item.BO.Version = item.BO.VersionSynced;
						}
						else
						{
							//sonst löschen
							PNList.Remove(item);
						}
					}
				}
				else
				{
					//////////////////////////////////////////////////////////////
					/// Menge
					if (item.ErfassungsTyp == LNErfassungstyp.ImLNMitMengenangabe)
					{
						// The prompt starts from the recorded amount, otherwise from the target
						// amount (0 if none). Cancelling leaves the entry open.
						string name = GetStringTranslation("Menge", /*Menge*/"Amount");
						if (item.BO.SollMenge != null)
						{
							name += $" ({GetStringTranslation("SollMenge", "Target")}: {item.BO.SollMenge.Value.ToString("F1")})";
						}
						var result = await BrowseNumber(name, item.BO.Menge != null ? item.BO.Menge.Value : item.BO.SollMenge.GetValueOrDefault(), 1, 20, 1);
						if (result.Item1)
						{
							item.BO.Menge = result.Item2;
						}
						else
						{
							return;
						}
					}

					//check before override values
					if (!await CheckForVerlauf(item))
						return;

					// These values are set only after the progress-note check passed, so a
					// cancelled note leaves the completion fields untouched.
					item.BO.Erledigt = true;
					item.BO.ErledigtDatum = DateTimeOffsetExtensions.FloorToMinutes(DateTimeOffset.Now);
					item.BO.ErledigtBemerkung = null;
					item.BO.ErledigtID = DORRIVIKApplicationSource.Application.CurrentUser.ID;
					item.BO.CreatedBy = DORRIVIKApplicationSource.Application.CurrentUser.ID;
					item.BO.CreatedOn = DateTime.Now;
					item.BO.ModifiedBy = DORRIVIKApplicationSource.Application.CurrentUser.ID;
					item.BO.ModifiedOn = item.BO.CreatedOn;

					//Für alle Fälle ins Set Item übertragen!
					item.BO.ZeitVon = item.BO.SollVon;
					item.BO.ZeitBis = item.BO.SollBis;
					if (item.BO.Menge == null)
						item.BO.Menge = item.BO.SollMenge;
					item.BO.PflegeDauer = item.BO.SollDauer;

					// Written and sent. The returned post-action ID is run only after
					// FinishLongAction.
					postactionid = await SavePNItem(item, true);
				}
			}
			finally
			{
				FinishLongAction();
			}

			if (postactionid != null)
			{
				ExecuteUserAction(postactionid.Value, BewohnerID);
			}

			EnableDisable();
		}

		/// <summary>
		/// Asks the backend whether completing this entry requires a progress note. A failed query
		/// returns false, which callers treat as cancel. If a note is needed, the prompt repeats
		/// until the user enters text or cancels, and the text goes to VerlaufBemerkung.
		/// </summary>
		async Task<bool> CheckForVerlauf(PflegenachweisBO item)
		{
			var result = await DORRIVIKApplicationSource.Application.CoreBackend.GetPNVerlaufNeed(DORRIVIKApplicationSource.Application.CurrentAccount, DORRIVIKApplicationSource.Application.CurrentMandant, item);
			if (result.HasError)
				return false;

			if (result.Payload)
			{
				BrowseTextArgs args;
				while (true)
				{
					args = new BrowseTextArgs(GetStringTranslation("PflegenachweisVL_Verlauf", /* Verlauf*/ "Verlauf"), String.Empty, String.Empty, null, true, false);
					await RequestViewAction(args);
					if (args.Chosen == false)
						return false;
					if (String.IsNullOrEmpty(args.Text) == false)
						break;

					await ShowMessageBoxAsync(GetStringTranslation("PflegenachweisVL_VerlaufMandatory", /*Verlauf muss eingegeben werden!*/ "Verlauf muss eingegeben werden."), GetStringTranslation("PflegenachweisVL_Verlauf", /* Verlauf*/ "Verlauf"), MessageButton.OK);
				}
				item.BO.VerlaufBemerkung = args.Text;
			}

			return true;
		}

		/// <summary>
		/// Writes the entry, sending it to the server only when sendtoserver is true, and merges
		/// the result. It then finds the catalogue item behind the entry and returns that item's
		/// UserActionID. It returns null when the write fails, no catalogue item is found or none
		/// has an action.
		/// </summary>
		async Task<int?> SavePNItem(PflegenachweisBO item, bool sendtoserver)
		{
			int? postactionid = null;

			var serialgroupid = WebQueueProcessor.Current.ObtainSerialGroupIDFromGlobalContentID(item.GlobalID, item.GlobalID);
			var result = await DORRIVIKApplicationSource.Application.CoreBackend.WritePflegenachweis(DORRIVIKApplicationSource.Application.CurrentAccount, DORRIVIKApplicationSource.Application.CurrentMandant, item, serialgroupid, sendtoserver);
			if (result.HasError == false)
			{
				item.BO.Merge(result.Payload.BO);

				// The source is checked in a fixed order: MassnahmeID first, then medication,
				// injection, prescription and care service. Care-service entries carry MassnahmeID
				// from CreatePNFromPL, so they take the first branch without a backend call.
				int? leikatid = null;
				if (item.BO.MassnahmeID != null)
				{
					leikatid = item.BO.MassnahmeID.Value;
				}
				else if (item.BO.MedikationID != null)
				{
					var pr = await DORRIVIKApplicationSource.Application.CoreBackend.GetMedikation(DORRIVIKApplicationSource.Application.CurrentAccount, DORRIVIKApplicationSource.Application.CurrentMandant, item.BO.MedikationID.Value);
					if (!pr.HasError)
					{
						leikatid = pr.Payload.MedikamentID;
					}
				}
				else if (item.BO.InjektionID != null)
				{
					var pr = await DORRIVIKApplicationSource.Application.CoreBackend.GetInjektion(DORRIVIKApplicationSource.Application.CurrentAccount, DORRIVIKApplicationSource.Application.CurrentMandant, item.BO.InjektionID.Value);
					if (!pr.HasError)
					{
						leikatid = pr.Payload.MedikamentID;
					}
				}
				else if (item.BO.VerordnungID != null)
				{
					var pr = await DORRIVIKApplicationSource.Application.CoreBackend.GetVerordnung(DORRIVIKApplicationSource.Application.CurrentAccount, DORRIVIKApplicationSource.Application.CurrentMandant, item.BO.VerordnungID.Value);
					if (!pr.HasError)
					{
						leikatid = pr.Payload.VerordnungID;
					}
				}
				else if (item.BO.PflegeleistungID != null)
				{
					var pr = await DORRIVIKApplicationSource.Application.CoreBackend.GetPflegeleistung(DORRIVIKApplicationSource.Application.CurrentAccount, DORRIVIKApplicationSource.Application.CurrentMandant, item.BO.PflegeleistungID.Value);
					if (!pr.HasError)
					{
						leikatid = pr.Payload.MassnahmeID;
					}
				}

				// The catalogue item is read from LeiKatCache. A cache miss leaves leikat null and
				// yields no post action.
				if (leikatid != null)
				{
					DORRIVIKApplicationSource.Application.LeiKatCache.TryGetData(leikatid.Value, out LeiKatBO leikat);
					if (leikat != null)
					{
						if (leikat.BO.UserActionID != null)
						{
							postactionid = leikat.BO.UserActionID.Value;
						}
					}
				}
			}

			return postactionid;
		}

		/// <summary>
		/// Starts timing an entry: records the start floored to the minute, clears the end and
		/// switches the buttons to Stop and Cancel. The entry is saved without sending it to the
		/// server.
		/// </summary>
		async void OnStartCommand(PflegenachweisBO item)
		{
			if (item == null)
				return;

			if (item.StartEnabled == false)
				return;

			CurrentPN = item;

			item.ZeitVonDatum = DateTimeOffsetExtensions.FloorToMinutes(DateTimeOffset.Now);
			item.ZeitBisDatum = null;
			item.StartEnabled = false;
			item.StopEnabled = true;
			item.CancelEnabled = true;

			await SavePNItem(item, false);
		}

		/// <summary>
		/// Stops timing and completes the entry, but only if a start was recorded and the
		/// progress-note check passes. The end is rounded up to the minute. The duration is the
		/// rounded minutes between ZeitVonDatum and ZeitBisDatum, and the target amount becomes the
		/// amount. The entry is then written and sent, and its post action runs.
		/// </summary>
		async void OnStopCommand(PflegenachweisBO item)
		{
			if (item == null)
				return;
			if (item.StopEnabled == false)
				return;

			CurrentPN = item;

			if (item.ZeitVonDatum == null)
				return;
			if (!await CheckForVerlauf(item))
				return;

			item.BO.ZeitBis = DateTimeOffsetExtensions.CeilToMinutes(DateTimeOffset.Now);
			item.BO.PflegeDauer = (int)Math.Round((item.ZeitBisDatum.Value - item.ZeitVonDatum.Value).TotalMinutes, 0);
			item.BO.Menge = item.BO.SollMenge;
			item.BO.Erledigt = true;
			item.BO.ErledigtDatum = DateTimeOffsetExtensions.FloorToMinutes(DateTimeOffset.Now);
			item.BO.ErledigtBemerkung = null;
			item.BO.ErledigtID = DORRIVIKApplicationSource.Application.CurrentUser.ID;
			item.BO.CreatedBy = DORRIVIKApplicationSource.Application.CurrentUser.ID;
			item.BO.CreatedOn = DateTime.Now;
			item.BO.ModifiedBy = DORRIVIKApplicationSource.Application.CurrentUser.ID;
			item.BO.ModifiedOn = item.BO.CreatedOn;
			item.StartEnabled = false;
			item.StopEnabled = false;
			item.CancelEnabled = false;
			item.ErledigtVisible = true;
			// Uses the same rule as OnEnableDisable, so the done button shows the right state
			// right away without a full recompute.
			item.ErledigtEnabled = ErledigtCommand.Enabled && !item.EditForbidden &&
								!item.HasError &&
								(item.ErfassungsTyp == LNErfassungstyp.ImLNAnzeigen ||
								 item.ErfassungsTyp == LNErfassungstyp.ImLNMitMengenangabe ||
								(item.ErfassungsTyp == LNErfassungstyp.ImLNMitPraziserDauer && item.BO.ErledigtDatum != null));

			var postactionid = await SavePNItem(item, true);
			if (postactionid != null)
			{
				ExecuteUserAction(postactionid.Value, BewohnerID);
			}

		}

		/// <summary>
		/// Drops a started timing: clears start and end, re-enables Start and saves without sending
		/// to the server.
		/// </summary>
		async void OnCancelCommand(PflegenachweisBO item)
		{
			if (item == null)
				return;
			if (item.CancelEnabled == false)
				return;

			CurrentPN = item;

			item.BO.ZeitVon = null;
			item.BO.ZeitBis = null;
			item.StartEnabled = true;
			item.StopEnabled = false;
			item.CancelEnabled = false;

			await SavePNItem(item, false);
		}

		/// <summary>
		/// The setter moves the date to local midnight, then the whole day is rebuilt for it.
		/// </summary>
		void OnSetCurrentDateCommand(DateTimeOffset newdate)
		{
			CurrentDate = newdate;
			StartRefreshDay();
		}

		/// <summary>
		/// Sets the section switches from the row counts the views hold at this moment, without
		/// waiting for any rebuild queued by the base refresh.
		/// </summary>
		protected override async void OnRefreshCommand()
		{
			base.OnRefreshCommand();

			PflegeleistungOn = PN_PL_List.Count > 0;
			PflegeleistungAdditionalOn = PN_PLPlus_List.Count > 0;
			MedikationOn = PN_MED_List.Count > 0;
			InjektionOn = PN_INJ_List.Count > 0;
			VerordnungOn = PN_VERORD_List.Count > 0;

			EnableDisable();
		}
		#region enable/Disable
		/// <summary>
		/// Derives every command and per-entry flag from the busy states (long action, refresh
		/// chain, async load, save and refresh), the user's access rights for ViewID and emergency
		/// mode. Back and Save are always disabled on this view. On a phone, Open, Delete and
		/// Reiter do not need a selected entry.
		/// </summary>
		protected override void OnEnableDisable()
		{
			base.OnEnableDisable();

			GoBackCommand.Enabled = false;

			SaveCommand.Enabled = false;

			AddCommand.Enabled = !LongActionInProgress && !RefreshInProgress && !RefreshInProgress && !AsyncLoadingInProgress && !AsyncSavingInProgress && !AsyncRefreshingInProgress && DORRIVIKApplicationSource.Application.CurrentUser.GetAccessRight(ViewID).Insert == true && !DORRIVIKApplicationSource.Application.EmergencyMode;
			OpenCommand.Enabled = ((CurrentPN != null && !CurrentPN.HasError) || (DORRIVIKApplicationSource.Application.CurrentDeviceForm == DeviceFormEnum.Phone)) && !LongActionInProgress && !RefreshInProgress;
			DeleteCommand.Enabled = ((CurrentPN != null && !CurrentPN.HasError && (CurrentPN.BO.Rejected || CurrentPN.BO.VerlaufError)) || (DORRIVIKApplicationSource.Application.CurrentDeviceForm == DeviceFormEnum.Phone)) && !LongActionInProgress && !RefreshInProgress;
			ReiterCommand.Enabled = ((CurrentPN != null && !CurrentPN.HasError) || (DORRIVIKApplicationSource.Application.CurrentDeviceForm == DeviceFormEnum.Phone)) && !LongActionInProgress && !RefreshInProgress && !AsyncLoadingInProgress && !AsyncSavingInProgress && !AsyncRefreshingInProgress && DORRIVIKApplicationSource.Application.CurrentUser.GetAccessRight(ViewID).Reiterset == true && !DORRIVIKApplicationSource.Application.EmergencyMode;

			LeftCommand.Enabled = !AsyncLoadingInProgress && !AsyncRefreshingInProgress && !AsyncSavingInProgress && !LongActionInProgress && !RefreshInProgress;
			RightCommand.Enabled = !AsyncLoadingInProgress && !AsyncRefreshingInProgress && !AsyncSavingInProgress && !LongActionInProgress && !RefreshInProgress;
			SetCurrentDateCommand.Enabled = !LongActionInProgress && !RefreshInProgress && !AsyncLoadingInProgress && !AsyncSavingInProgress && !AsyncRefreshingInProgress;

			ErledigtCommand.Enabled = !LongActionInProgress && !RefreshInProgress && !AsyncLoadingInProgress && !AsyncSavingInProgress && !AsyncRefreshingInProgress && DORRIVIKApplicationSource.Application.CurrentUser.GetAccessRight(ViewID).Update == true && !DORRIVIKApplicationSource.Application.EmergencyMode;

			StartCommand.Enabled = !LongActionInProgress && !RefreshInProgress && !AsyncLoadingInProgress && !AsyncSavingInProgress && !AsyncRefreshingInProgress && DORRIVIKApplicationSource.Application.CurrentUser.GetAccessRight(ViewID).Update == true && !DORRIVIKApplicationSource.Application.EmergencyMode;
			StopCommand.Enabled = !LongActionInProgress && !RefreshInProgress && !AsyncLoadingInProgress && !AsyncSavingInProgress && !AsyncRefreshingInProgress && DORRIVIKApplicationSource.Application.CurrentUser.GetAccessRight(ViewID).Update == true && !DORRIVIKApplicationSource.Application.EmergencyMode;
			CancelCommand.Enabled = !LongActionInProgress && !RefreshInProgress && !AsyncLoadingInProgress && !AsyncSavingInProgress && !AsyncRefreshingInProgress && DORRIVIKApplicationSource.Application.CurrentUser.GetAccessRight(ViewID).Update == true && !DORRIVIKApplicationSource.Application.EmergencyMode;

			// Iterates over a copy, so PNList can change elsewhere without breaking the loop.
			foreach (PflegenachweisBO item in PNList.ToList())
			{
				//Mamnche darf man nicht mehr in die Vergangenheit bearbeiten
				//seit Datum des Leistungsnachweises
				item.EditForbidden = item.BO.SollVon < DateTimeOffset.Now.AddMinutes(-1 * DORRIVIKApplicationSource.Application.CurrentAccountSettings.GLB_PNPastEditable) ||
							  item.BO.SollVon > DateTimeOffset.Now.AddMinutes(DORRIVIKApplicationSource.Application.CurrentAccountSettings.GLB_PNFutureEditable);

				//Manche darf man nicht mehr bearbeiten bei erledigten Items
				item.EditEnabled = (item.BO.ErledigtDatum == null || item.BO.ID == 0) && !item.EditForbidden && !item.HasError;

				// Entries outside the editable time range cannot be edited. Example: with
				// GLB_PNPastEditable 120 at 12:00, entries planned before 10:00 are locked. Done
				// entries stay editable only while unsaved (ID 0). The done button is offered for
				// plain and amount capture types, and for precise-duration entries only once they
				// are done.
				item.ErledigtEnabled = ErledigtCommand.Enabled && !item.EditForbidden && !item.HasError && (item.ErfassungsTyp == LNErfassungstyp.ImLNAnzeigen || item.ErfassungsTyp == LNErfassungstyp.ImLNMitMengenangabe || (item.ErfassungsTyp == LNErfassungstyp.ImLNMitPraziserDauer && item.BO.ErledigtDatum != null));
				// Precise-duration entries cycle through three states: Start when nothing is
				// recorded, Stop and Cancel while a start exists without an end, and none of the
				// three once the entry is done.
				item.StartEnabled = StartCommand.Enabled && !item.EditForbidden && !item.HasError && (item.ErfassungsTyp == LNErfassungstyp.ImLNMitPraziserDauer && item.ZeitVonDatum == null && item.ZeitBisDatum == null && item.BO.ErledigtDatum == null);
				item.StopEnabled = StopCommand.Enabled && !item.EditForbidden && !item.HasError && (item.ErfassungsTyp == LNErfassungstyp.ImLNMitPraziserDauer && item.ZeitVonDatum != null && item.ZeitBisDatum == null && item.BO.ErledigtDatum == null);
				item.CancelEnabled = CancelCommand.Enabled && !item.EditForbidden && !item.HasError && (item.ErfassungsTyp == LNErfassungstyp.ImLNMitPraziserDauer && item.ZeitVonDatum != null && item.ZeitBisDatum == null && item.BO.ErledigtDatum == null);
				// The done button shows whenever none of the timing buttons is offered.
				item.ErledigtVisible = !item.StartEnabled && !item.StopEnabled && !item.CancelEnabled;

				item.ReiterEnabled = ReiterCommand.Enabled && !item.HasError;
				item.DeleteEnabled = DeleteCommand.Enabled && !item.HasError && (item.BO.Rejected || item.BO.VerlaufError);
				item.OpenEnabled = OpenCommand.Enabled && !item.HasError;
			}
			// The no-data state shows only when all five section switches are off.
			NoDataFS.Visible = !PflegeleistungOn && !PflegeleistungAdditionalOn && !MedikationOn && !InjektionOn && !VerordnungOn;
		}

		#endregion

	}
}
