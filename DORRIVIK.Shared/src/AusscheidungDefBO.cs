/*
 * Holds one Ausscheidung record as a serializable object that raises change notifications: a
 * BewohnerID, an AusscheidungDatum, optional lookup IDs and free-text remarks. Each property
 * setter stores a value only when it differs from the current one, and only then calls
 * OnPropertyChanged, so a bulk Merge notifies just the fields that actually changed. Data arrives
 * either through the base Merge from another object or from an AusscheidungRR resource
 * representation. Merge(object) sends resource representations to the typed path, and
 * Merge(ResourceRepresentationBase) runs the base merge before copying the typed fields. Copy and
 * Clone hide the base versions so that they return this type directly.
 */
using System;
using System.Diagnostics;
using System.Runtime.Serialization;
using SQLite;
using DORRIVIK.Shared.Backend.RR;
using DORRIVIK.Shared.Backend.RR.V1_Level1 ;


namespace DORRIVIK.Shared
{
    [DataContract]
    [DebuggerDisplay("{GetType()} {AusscheidungDatum}")]
    public class AusscheidungDefBO : EDKMBOBase<int>
    {

		#region ivars

		private Guid ? _reiterTypID ; 

		private int _bewohnerID ; 

		private DateTimeOffset _ausscheidungDatum ; 

		private int ? _ausscheidungartID ; 

		private string _ausscheidungartBemerkung ; 

		private int ? _ausscheidungBemerkungID ; 

		private string _ausscheidungBemerkung ; 


		#endregion ivars

		#region ctor

		public AusscheidungDefBO ()
        {
        }

        /// <summary>
        /// Fills the new object through the virtual Merge, so passing any representation other than
        /// AusscheidungRR makes this constructor throw NotSupportedException.
        /// </summary>
        public AusscheidungDefBO (DORRIVIK 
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
        [ReferenceField(ReferenceFieldType.Reiter)]
        public Guid ? ReiterTypID
        {
            get { return _reiterTypID;  }
            set
            {
                // For Guid? the value null equals null, so clearing an already empty value neither
                // writes the field nor notifies.
                if(ReiterTypID == value)
                {
                    return ;
                }

                _reiterTypID = value;
                OnPropertyChanged();
            }
        }

        [DataMember]
        [Indexed]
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
        
        public DateTimeOffset AusscheidungDatum
        {
            get { return _ausscheidungDatum;  }
            set
            {
                // DateTimeOffset equality compares the UTC instant, so 10:00+02:00 replacing
                // 08:00+00:00 counts as unchanged and the stored offset stays the old one.
                if(AusscheidungDatum == value)
                {
                    return ;
                }

                _ausscheidungDatum = value;
                OnPropertyChanged();
            }
        }

        [DataMember]
        [ReferenceField(LookUpTypeEnum.Ausscheidungart)]
        public int ? AusscheidungartID
        {
            get { return _ausscheidungartID;  }
            set
            {
                if(AusscheidungartID == value)
                {
                    return ;
                }

                _ausscheidungartID = value;
                OnPropertyChanged();
            }
        }

        [DataMember]
        
        public string AusscheidungartBemerkung
        {
            get { return _ausscheidungartBemerkung;  }
            set
            {
                // String comparison here is ordinal and case-sensitive, so changing "a" to "A"
                // notifies, and null and "" count as different values.
                if(AusscheidungartBemerkung == value)
                {
                    return ;
                }

                _ausscheidungartBemerkung = value;
                OnPropertyChanged();
            }
        }

        [DataMember]
        [ReferenceField(LookUpTypeEnum.Ausscheidungbemerkung)]
        public int ? AusscheidungBemerkungID
        {
            get { return _ausscheidungBemerkungID;  }
            set
            {
                if(AusscheidungBemerkungID == value)
                {
                    return ;
                }

                _ausscheidungBemerkungID = value;
                OnPropertyChanged();
            }
        }

        [DataMember]
        
        public string AusscheidungBemerkung
        {
            get { return _ausscheidungBemerkung;  }
            set
            {
                if(AusscheidungBemerkung == value)
                {
                    return ;
                }

                _ausscheidungBemerkung = value;
                OnPropertyChanged();
            }
        }


		#endregion tablespecific

        /// <summary>
        /// Only narrows the return type of the base Copy; the cast throws InvalidCastException if
        /// the base returns an object of any other type.
        /// </summary>
        public new AusscheidungDefBO Copy ()
        {
            return (AusscheidungDefBO) base.Copy ();
        }

        public new AusscheidungDefBO Clone()
        {
            return (AusscheidungDefBO) base.Clone() ;
        }

        /// <summary>
        /// Resource representations go to the representation overload; every other object goes to
        /// the base merge.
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

        /// <summary>
        /// The cast to object makes the call bind to the base object overload rather than to a
        /// typed overload.
        /// </summary>
        public void Merge (AusscheidungDefBO other )
        {
            base.Merge ((object) other );
        }

        /// <summary>
        /// The base merge runs before the type check, so for an unsupported representation its
        /// effects are already applied when NotSupportedException is thrown.
        /// </summary>
        public override void Merge (ResourceRepresentationBase rr )
        {
            base.Merge (rr);
            if ( rr is AusscheidungRR )
            {
                Merge(rr as AusscheidungRR);
                return;
            }

            throw new NotSupportedException("Can merge only AusscheidungRR");
        }

        /// <summary>
        /// Every assignment goes through a property setter, so only the values that differ from the
        /// current ones raise change notifications.
        /// </summary>
        public void Merge(AusscheidungRR rr)
        {

            GlobalID                        = rr.GlobalID    ;     
			ID                               = rr.ID    ;     
			BewohnerID                      = rr.BewohnerID ; 
			ID                               = rr.ID ; 
			GlobalID                         = rr.GlobalID ; 
			BewohnerID                      = rr.BewohnerID ; 
			
            ReiterTypID                     = rr.ReiterTypID ; 
            AusscheidungDatum               = rr.AusscheidungDatum ; 
            AusscheidungartID               = rr.AusscheidungartID ; 
            AusscheidungartBemerkung        = rr.AusscheidungartBemerkung ; 
            AusscheidungBemerkungID         = rr.AusscheidungBemerkungID ; 
            AusscheidungBemerkung           = rr.AusscheidungBemerkung ; 
            
            IsActive                        = rr.IsActive;
			LoschBemerkung                  = rr.LoschBemerkung;


        }


        #endregion methods
    }
}
