/*
 * Wraps a UserDefBO with its access rights and its per-mandant last-sync stamps. The constructor
 * turns each access-right definition into an AccessRightBO. LastSyncs is built on first read from
 * the JSON text in BO.LastSyncs. After that, every change to the collection writes the whole list
 * back to that field as JSON. Reads and writes of the sync list take a per-instance lock object,
 * passed to LockHelper.GetOrCreateLock with a static lock shared by all instances.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.Linq;
using System.Runtime.Serialization;
using Zendanix.Belmerel.Shared;
using Zendanix.Belmerel.Shared.REST;
using System.Diagnostics;

namespace DORRIVIK.Shared
{
	[DataContract]
	[DebuggerDisplay("{GetType()} {BO.Name}")]
	public class UserBO : BOEnhancer<UserDefBO, Int32>
	{
		/// <summary>
		/// A null accessrights sequence gives an empty collection, so AccessRights is never null.
		/// </summary>
		public UserBO(UserDefBO origBO, IEnumerable<AccessRightDefBO> accessrights) : base(origBO)
		{
			if(accessrights != null)
            {
				_accessRights = new ObservableCollection<AccessRightBO>(accessrights.Select(x => new AccessRightBO(x)));
            }
			else
            {
				_accessRights = new ObservableCollection<AccessRightBO>();
			}
		}

		private ObservableCollection<AccessRightBO> _accessRights;

		public ObservableCollection<AccessRightBO> AccessRights
		{
			get { return _accessRights; }
		}

		/// <summary>
		/// Returns the first active right whose ItemName matches viewID. With no match, it builds a
		/// new right for the current mandant and current user but does not add it to AccessRights,
		/// so each such call yields a fresh object.
		/// </summary>
		public AccessRightBO GetAccessRight(string viewID)
		{
			AccessRightBO result = _accessRights.FirstOrDefault(x => x.BO.ItemName == viewID && x.BO.IsActive == true);
			if(result == null)
            {
				result = new AccessRightBO(new AccessRightDefBO());
				result.BO.ItemName = viewID;
				result.BO.MandID = EDKMApplicationSource.Application.CurrentMandant.BO.MandID;
				result.BO.UserID = EDKMApplicationSource.Application.CurrentUser.BO.GlobalID;
            }
			return result;
		}

		#region LastSyncs

		private ObservableCollection<LastSync> _lastSyncs;
		private object _lastSyncs_lock;
		private static object _lockForLocks = new object();

		public ObservableCollection<LastSync> LastSyncs
		{
			get
			{
				// On first access the stored JSON is loaded; a parse failure is swallowed and
				// leaves the list empty. The handler is attached only after AddRange, so loading
				// does not rewrite BO.LastSyncs.
				lock (LockHelper.GetOrCreateLock(ref _lastSyncs_lock, _lockForLocks))
				{
					if (_lastSyncs == null)
					{
						_lastSyncs = new ObservableCollection<LastSync>();
						if (!string.IsNullOrEmpty(BO.LastSyncs))
						{
							try
							{
								_lastSyncs.AddRange(RESTUtil.DeserializeFromJson<List<LastSync>>(BO.LastSyncs));
							}
							catch
							{
							}
						}
						_lastSyncs.CollectionChanged += LastSyncs_CollectionChanged;
					}
					return _lastSyncs;
				}
			}
			set
			{
				lock (LockHelper.GetOrCreateLock(ref _lastSyncs_lock, _lockForLocks))
				{
					// The old collection is unhooked so later edits to it no longer overwrite
					// BO.LastSyncs. A null value becomes an empty list, and the forced Reset call
					// serializes the new list at once.
					if (_lastSyncs != null)
						_lastSyncs.CollectionChanged -= LastSyncs_CollectionChanged;
					_lastSyncs = value == null ? new ObservableCollection<LastSync>() : value;
					_lastSyncs.CollectionChanged += LastSyncs_CollectionChanged;
					LastSyncs_CollectionChanged(_lastSyncs, new NotifyCollectionChangedEventArgs(NotifyCollectionChangedAction.Reset));
				}
			}
		}

		/// <summary>
		/// Event details are ignored; the full collection is serialized into BO.LastSyncs on every
		/// change.
		/// </summary>
		void LastSyncs_CollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
		{
			var col = sender as ObservableCollection<LastSync>;
			if (col != null)
				BO.LastSyncs = RESTUtil.SerializeToJson(col.ToList());
		}

		/// <summary>
		/// Returns null both when no entry exists for mandid and when the entry's stamp is null.
		/// </summary>
		public DateTimeOffset? GetLastSyncStampForMandant(string mandid)
		{
			var lastsync = LastSyncs.FirstOrDefault(x => x.MandID == mandid);
			return lastsync == null ? (DateTimeOffset?)null : lastsync.LastSyncStamp;
		}

		public void SetLastSyncStampForMandant(string mandid, DateTimeOffset? lastsyncstamp)
		{
			lock (LockHelper.GetOrCreateLock(ref _lastSyncs_lock, _lockForLocks))
			{
				var lastsync = LastSyncs.FirstOrDefault(x => x.MandID == mandid);
				if (lastsync == null)
				{
					LastSyncs.Add(new LastSync { MandID = mandid, LastSyncStamp = lastsyncstamp });
				}
				else
				{
					// Changing a property of an existing item raises no CollectionChanged, so the
					// handler is called by hand to re-serialize the list.
					lastsync.LastSyncStamp = lastsyncstamp;
					LastSyncs_CollectionChanged(LastSyncs, new NotifyCollectionChangedEventArgs(NotifyCollectionChangedAction.Reset));
				}
			}
		}

		#endregion
	}
}
