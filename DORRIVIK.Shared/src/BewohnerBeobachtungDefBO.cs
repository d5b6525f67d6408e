/*
 * Holds one BewohnerBeobachtung record as a serializable object that raises change notifications:
 * a BewohnerID, a Von–Bis range of two DateTimeOffset values and an optional BeobachtungTypID.
 * Each setter stores a value and calls OnPropertyChanged only when the value really changes, so
 * merges notify only the fields that changed. Data comes from another object through the base
 * Merge, or from a BewohnerBeobachtungRR, and Merge(object) sends resource representations down
 * the typed path. BewohnerBeobachtungBO wraps this class to add date and time views of the range.
 */
using System;
using System.Diagnostics;
using System.Runtime.Serialization;
using DORRIVIK.Shared.Backend.RR;
using DORRIVIK.Shared.Backend.RR.V1_Level1 ;


namespace DORRIVIK.Shared
{
    [DataContract]
    [DebuggerDisplay("{GetType()} {BewohnerID} {VonDatum} - {BisDatum} {BeobachtungTypID}")]
    public class BewohnerBeobachtungDefBO : EDKMBOBase<int>
    {

		#region ivars

		private int _bewohnerID ; 

		private DateTimeOffset _vonDatum ; 

		private DateTimeOffset _bisDatum ; 

		private int ? _beobachtungTypID ; 


		#endregion ivars

		#region ctor

		public BewohnerBeobachtungDefBO ()
        {
        }

        /// <summary>
        /// Fills the new object through the virtual Merge, so any representation that is not a
        /// BewohnerBeobachtungRR makes this constructor throw NotSupportedException.
        /// </summary>
        public BewohnerBeobachtungDefBO (DORRIVIK 
.Shared.Backend.RR.ResourceRepresentationBase rr )
        {
			Merge(rr );
        }

		#endregion ctor

		#region methods
		

		#region generic

		#endregion generic

		#region tablespecific

        [DataMember]
        
        public int BewohnerID
        {
            get { return _bewohnerID;  }
            set
            {
                if(BewohnerID == value)
                {
                    return ;
                }

                _bewohnerID = value;
                OnPropertyChanged();
            }
        }

        [DataMember]
        
        public DateTimeOffset VonDatum
        {
            get { return _vonDatum;  }
            set
            {
                // DateTimeOffset equality compares UTC instants, so 09:00+01:00 replacing
                // 08:00+00:00 is treated as no change and keeps the old offset.
                if(VonDatum == value)
                {
                    return ;
                }

                _vonDatum = value;
                OnPropertyChanged();
            }
        }

        [DataMember]
        
        public DateTimeOffset BisDatum
        {
            get { return _bisDatum;  }
            set
            {
                if(BisDatum == value)
                {
                    return ;
                }

                _bisDatum = value;
                OnPropertyChanged();
            }
        }

        [DataMember]
        
        public int ? BeobachtungTypID
        {
            get { return _beobachtungTypID;  }
            set
            {
                // For int? the value null equals null, and a null compared with a number is a
                // change, so clearing a set value notifies.
                if(BeobachtungTypID == value)
                {
                    return ;
                }

                _beobachtungTypID = value;
                OnPropertyChanged();
            }
        }


		#endregion tablespecific

        /// <summary>
        /// Only narrows the return type of the base Copy; the cast throws InvalidCastException if
        /// the base returns another type.
        /// </summary>
        public new BewohnerBeobachtungDefBO Copy ()
        {
            return (BewohnerBeobachtungDefBO) base.Copy ();
        }

        public new BewohnerBeobachtungDefBO Clone()
        {
            return (BewohnerBeobachtungDefBO) base.Clone() ;
        }

        /// <summary>
        /// Resource representations take the representation overload; any other object goes to the
        /// base merge.
        /// </summary>
        public override void Merge (object other )
        {
            if ( other is ResourceRepresentationBase )
            {
                Merge(other as ResourceRepresentationBase);
                return;
            }
            
            base.Merge(other );
        }

        public void Merge (BewohnerBeobachtungDefBO other )
        {
            // The cast to object binds the call to the base object overload instead of a typed
            // overload.
            base.Merge ((object) other );
        }

        public override void Merge (ResourceRepresentationBase rr )
        {
            // The base merge runs first, so for an unsupported representation its changes are
            // already applied when the exception below is thrown.
            base.Merge (rr);
            if ( rr is BewohnerBeobachtungRR )
            {
                Merge(rr as BewohnerBeobachtungRR);
                return;
            }

            throw new NotSupportedException("Can merge only BewohnerBeobachtungRR");
        }

        /// <summary>
        /// Assignments go through the setters, so each changed value raises its own notification
        /// and unchanged values stay silent.
        /// </summary>
        public void Merge(BewohnerBeobachtungRR rr)
        {

            GlobalID                        = rr.GlobalID    ;     
			ID                               = rr.ID    ;     
			BewohnerID                      = rr.BewohnerID ; 
			
            // The representation calls the range ends Von and Bis; here they are stored as
            // VonDatum and BisDatum.
            VonDatum                        = rr.Von ; 
            BisDatum                        = rr.Bis ; 
            BeobachtungTypID                = rr.BeobachtungTypID ; 
            
            IsActive                        = rr.IsActive;
			LoschBemerkung                  = rr.LoschBemerkung;


        }


        #endregion methods
    }
}
