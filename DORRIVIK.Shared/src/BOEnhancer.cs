/*
 * Wraps a business object of type TBO and republishes its property changes under the wrapper's own
 * property names. It also adds flags kept on the wrapper and derived values such as IsSynced and
 * CreatedBy. The constructor subscribes to the wrapped object's PropertyChanged and fills a map
 * from its property names to wrapper property names, taken from the virtual
 * OnGetNotificationPairs. Each later change is looked up in that map and re-raised. Derived
 * classes extend the map by overriding that method and calling AddNotificationPair, and equality
 * and hashing defer to the wrapped object.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Runtime.Serialization;
using Zendanix.Belmerel.Shared;

namespace DORRIVIK.Shared
{
    [DataContract]
    public class BOEnhancer<TBO, TID> : IEquatable<BOEnhancer<TBO, TID>>, INotifyPropertyChanged
        where TBO : EDKMBOBase<TID>
        where TID : IEquatable<TID>
    { 

        [DataMember]
        TBO _enhancedBO = null;

        /// <summary>
        /// enhancedBO must not be null, because the subscription below dereferences it. The virtual
        /// OnGetNotificationPairs runs here, before any derived constructor body, so overrides must
        /// not rely on state that derived constructors set.
        /// </summary>
        public BOEnhancer(TBO enhancedBO)
        {
            this._enhancedBO = enhancedBO;
            this._enhancedBO.PropertyChanged += _enhancedBO_PropertyChanged;

            //create initial notification pairs
            foreach (var pair in OnGetNotificationPairs())
            {
                // Each list is copied, so the map owns its lists apart from the dictionary the
                // override returned.
                this._notificationPairs.Add(pair.Key, new List<string>(pair.Value));
            }
        }

        #region Notification Pairs
        [DataMember]
        Dictionary<string, List<string>> _notificationPairs = new Dictionary<string, List<string>>();

        /// <summary>
        /// A change named in the map becomes one notification per listed name, with this wrapper as
        /// sender; names not in the map are not forwarded. Example: the wrapped object raises
        /// "Version", so this raises "Version", "IsSynced" and "Self" in that order.
        /// </summary>
        void _enhancedBO_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (this._notificationPairs.ContainsKey(e.PropertyName))
            {
                foreach (var propName in this._notificationPairs[e.PropertyName])
                {
                    OnPropertyChanged(propName);
                }
            }
        }

        protected virtual IDictionary<string, IList<string>> OnGetNotificationPairs()
        {
            var fields = new Dictionary<string, IList<string>>();

            AddNotificationPair(fields, "IsActive", new List<string>() { "IsActive" });
            AddNotificationPair(fields, "CreatedBy", new List<string>() { "CreatedBy" });
            // Both version fields also feed IsSynced, which compares them, and Self, which stands
            // for the whole wrapper.
            AddNotificationPair(fields, "Version", new List<string>() { "Version", "IsSynced", "Self" });
            AddNotificationPair(fields, "VersionSynced", new List<string>() { "VersionSynced", "IsSynced", "Self" });

            return fields;
        }

        /// <summary>
        /// Creates an empty list for a new key and then appends to it. Repeated calls for one key,
        /// as a derived override makes for "CreatedBy", therefore extend a single list instead of
        /// adding the key a second time.
        /// </summary>
        protected void AddNotificationPair(IDictionary<string, IList<string>> pairs, string defobjfieldname, List<string> boobjfieldnames)
        {
            if (!pairs.ContainsKey(defobjfieldname))
            {
                pairs.Add(defobjfieldname, new List<string>());
            }

            foreach (var boobjfieldname in boobjfieldnames)
            {
                pairs[defobjfieldname].AddIfNotExist(boobjfieldname);
            }
        }

        protected void AddNotificationPair(IDictionary<string, IList<string>> pairs, string defobjfieldname, params string[] boobjfieldnames)
        {
            AddNotificationPair(pairs, defobjfieldname, new List<string>(boobjfieldnames));
        }
        #endregion

        public TID ID
        {
            get
            {
                return this.BO.ID;
            }
        }

        public Guid GlobalID
        {
            get
            {
                return this.BO.GlobalID;
            }
        }

        public virtual bool HasError => false;

        public void AcceptChanges()
        {
            this.BO.AcceptChanges();
        }

        public bool IsChanged
        {
            get
            {
                return this.BO.IsChanged;
            }
        }

        public bool IsActive
        {
            get
            {
                return this.BO.IsActive;
            }
            set
            {
                this.BO.IsActive = value;
            }
        }

        /// <summary>
        /// Outside design mode, searches the user cache for the ID stored in the wrapped object's
        /// CreatedBy and shows that user's Kuerzel, or an empty string when no user matches.
        /// </summary>
        public string CreatedBy
        {
            get
            {
                if (EDKMApplicationSource.IsDesignMode)
                    return "XYZ";

                var user = EDKMApplicationSource.Application.UserCache.FirstOrDefault(x => x.ID == this.BO.CreatedBy);

                if (user != null)
                    return user.BO.Kuerzel;
                else
                    return string.Empty;
            }
        }

        public BOEnhancer<TBO, TID> Self { get { return this; } }

        /// <summary>
        /// In the setter, == on this type parameter compares references, so assigning the same
        /// instance does nothing. The handler moves from the old object to the new one, so only the
        /// current object drives notifications; null is accepted and leaves no subscription. Only
        /// "BO" is raised, not dependent names such as ID or IsSynced.
        /// </summary>
        public TBO BO {
            get
            {
                return this._enhancedBO;
            }
            set
            {
                if (this.BO == value)
                    return;

                if (this._enhancedBO != null)
                    this._enhancedBO.PropertyChanged -= _enhancedBO_PropertyChanged;
                this._enhancedBO = value;
                if (this._enhancedBO != null)
                    this._enhancedBO.PropertyChanged += _enhancedBO_PropertyChanged;
                OnPropertyChanged("BO");
            }
        }

        /// <summary>
        /// Kept on the wrapper rather than on the wrapped object; this and the other Enabled
        /// setters raise their name only when the value actually changes.
        /// </summary>
        [DataMember]
        bool _editEnabled;
        public bool EditEnabled {
            get
            {
                return this._editEnabled;
            }
            set
            {
                if (EditEnabled == value) return;
                _editEnabled = value;
                OnPropertyChanged("EditEnabled");
            }
        }

        [DataMember]
        bool _absetzenEnabled;
        public bool AbsetzenEnabled
        {
            get
            {
                return this._absetzenEnabled;
            }
            set
            {
                if (AbsetzenEnabled == value) return;
                _absetzenEnabled = value;
                OnPropertyChanged("AbsetzenEnabled");
            }
        }

        [DataMember]
        bool _reiterEnabled;
        public bool ReiterEnabled
        {
            get
            {
                return this._reiterEnabled;
            }
            set
            {
                if (ReiterEnabled == value) return;
                _reiterEnabled = value;
                OnPropertyChanged("ReiterEnabled");
            }
        }

        [DataMember]
        bool _openEnabled;
        public bool OpenEnabled
        {
            get
            {
                return this._openEnabled;
            }
            set
            {
                if (OpenEnabled == value) return;
                _openEnabled = value;
                OnPropertyChanged("OpenEnabled");
            }
        }

        [DataMember]
        bool _deleteEnabled;
        public bool DeleteEnabled
        {
            get
            {
                return this._deleteEnabled;
            }
            set
            {
                if (DeleteEnabled == value) return;
                _deleteEnabled = value;
                OnPropertyChanged("DeleteEnabled");
            }
        }

        protected virtual string OnGenerateItemCaption()
        {
            return "(not implemented)";
        }

        /// <summary>
        /// Recomputed from OnGenerateItemCaption on every read and listed in no notification pair,
        /// so this class never raises it.
        /// </summary>
        public string ItemCaption
        {
            get
            {
                return this.OnGenerateItemCaption();
            }
        }

        public int Version
        {
            get
            {
                return this.BO.Version;
            }
        }

        public int VersionSynced
        {
            get
            {
                return this.BO.VersionSynced;
            }
        }

        /// <summary>
        /// Example: Version 5 with VersionSynced 4 gives false; 4 with 4 gives true.
        /// </summary>
        public bool IsSynced
        {
            get
            {
                return Version <= VersionSynced;
            }
        }

        #region Equality
        /// <summary>
        /// Equality and hash come from the wrapped object, so two wrappers around equal objects
        /// compare equal, and both values follow BO when it is replaced.
        /// </summary>
        public override int GetHashCode()
        {
            return this.BO.GetHashCode();
        }

        public override bool Equals(object obj)
        {
            return obj is BOEnhancer<TBO, TID> && Equals(obj as BOEnhancer<TBO, TID>);
        }

        public bool Equals(BOEnhancer<TBO, TID> other)
        {
            return BO.Equals(other.BO);
        }
        #endregion

        #region Notification
        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// The calls in this class pass explicit names; with no subscriber nothing is raised.
        /// </summary>
        protected void OnPropertyChanged([System.Runtime.CompilerServices.CallerMemberName] string propertyName = null)
        {
            if (this.PropertyChanged != null)
                this.PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
        }
        #endregion
    }
}
