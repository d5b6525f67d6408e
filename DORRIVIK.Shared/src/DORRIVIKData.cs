/*
 * Serializable application data context holding an installation identifier and a lazily created
 * collection of AccountDefBO accounts.
 */
using Zendanix.Belmerel.Shared;
using System;
using System.Runtime.Serialization;

namespace DORRIVIK.Shared
{
	#region DORRIVIKData

	[DataContract]
	public class DORRIVIKData : DTOBase, IApplicationDataContext
	{
		/// <summary>
		/// A fresh Guid per instance; Initialize replaces it with another new one.
		/// </summary>
		private Guid _instID = Guid.NewGuid();
    
		[DataMember]
		public Guid InstallationID
		{
			get { return _instID; }
			protected set { _instID = value; }
		}

		public void Initialize()
		{
			_instID = Guid.NewGuid();
		}

		/// <summary>
		/// Runs before member values are read. A new Guid is therefore set first and is overwritten
		/// by the serialized InstallationID when the data contains one, since data contract
		/// deserialization skips field initializers.
		/// </summary>
		[OnDeserializing]
		public void OnDeserializing(StreamingContext context)
		{
			Initialize();
		}

		public void Shutdown()
		{
		}

		public bool CheckConsistency()
		{
			return true;
		}

		public void Clear()
		{
		}
		
    private System.Collections.ObjectModel.ObservableCollection<AccountDefBO> _accounts;
    [DataMember]
    public System.Collections.ObjectModel.ObservableCollection<AccountDefBO> Accounts
    {
      get
      {
        // Created on first read, so Accounts never returns null, even after it was set to null or
        // left out of deserialized data.
        if (_accounts == null)
        {
          _accounts = new System.Collections.ObjectModel.ObservableCollection<AccountDefBO>();
        }
        return _accounts;
      }
      protected set 
      {
        _accounts = value;
      }
    }
	}

	#endregion
}
