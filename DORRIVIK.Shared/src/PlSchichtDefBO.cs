/*
 * Holds one Schicht definition as a serializable business object that raises change notifications:
 * client IDs, planning type, short code, name, and start and end times. Each setter stores a new
 * value and raises a property change only when the value differs. Backend data arrives through
 * Merge. The object overload routes resource representations to the representation overload, which
 * runs the base merge first. It then copies fields from either a Level1 or a Level2 PlSchichtRR,
 * and any other representation type throws.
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
using V1_Level2 = DORRIVIK.Shared.Backend.RR.V1_Level2;

namespace DORRIVIK.Shared
{
	[DataContract, DebuggerDisplay("{GetType()} {Name}")]
	public class PlSchichtDefBO : EDKMBOBase<Int32>
	{

        #region properties ------------------------------------------

        string _mandIDs;
        [DataMember, MaxLength(250), Indexed]
        public string MandIDs
        {
            get { return _mandIDs; }
            set
            {
                // Equal values are skipped, so a Merge that writes back unchanged data raises no
                // notification.
                if (this.MandIDs != value)
                {
                    _mandIDs = value;
                    OnPropertyChanged("MandIDs");
                }
            }
        }

        string _planungTyp;
        [DataMember, MaxLength(250)]
        public string PlanungTyp
        {
            get { return _planungTyp; }
            set
            {
                if (this.PlanungTyp != value)
                {
                    _planungTyp = value;
                    OnPropertyChanged("PlanungTyp");
                }
            }
        }

        string _kuerzel;
        [DataMember, MaxLength(250)]
        public string Kuerzel
        {
            get { return _kuerzel; }
            set
            {
                if (this.Kuerzel != value)
                {
                    _kuerzel = value;
                    OnPropertyChanged("Kuerzel");
                }
            }
        }

        string _bezeichnung;
        [DataMember, MaxLength(250)]
        public string Bezeichnung
        {
            get { return _bezeichnung; }
            set
            {
                if (this.Bezeichnung != value)
                {
                    _bezeichnung = value;
                    OnPropertyChanged("Bezeichnung");
                }
            }
        }

        TimeSpan _schichtVon;
        [DataMember, MaxLength(250)]
        public TimeSpan SchichtVon
        {
            get { return _schichtVon; }
            set
            {
                if (this.SchichtVon != value)
                {
                    _schichtVon = value;
                    OnPropertyChanged("SchichtVon");
                }
            }
        }

        TimeSpan _schichtBis;
        [DataMember, MaxLength(250)]
        public TimeSpan SchichtBis
        {
            get { return _schichtBis; }
            set
            {
                if (this.SchichtBis != value)
                {
                    _schichtBis = value;
                    OnPropertyChanged("SchichtBis");
                }
            }
        }
		#endregion


		public PlSchichtDefBO()
		{
		}

		/// <summary>
		/// Fills the new object from a representation; an unsupported representation type makes
		/// this constructor throw NotSupportedException.
		/// </summary>
		public PlSchichtDefBO(ResourceRepresentationBase rr)
		{
			this.Merge(rr);
		}


		/// <summary>
		/// The as cast yields null rather than throwing if the base copy is not a PlSchichtDefBO.
		/// </summary>
		public PlSchichtDefBO Copy()
		{
			return base.Copy() as PlSchichtDefBO;
		}
		public PlSchichtDefBO Clone()
		{
			return base.Clone() as PlSchichtDefBO;
		}

		public override void Merge(object other)
		{
			// Representations take the typed path; every other object, including another
			// PlSchichtDefBO passed as object, goes to the base merge.
			if (other is ResourceRepresentationBase)
			{
				this.Merge(other as ResourceRepresentationBase);
			}
			else
			{
				base.Merge(other);
			}
		}
		public void Merge(PlSchichtDefBO other)
		{
			base.Merge(other);
		}
		public override void Merge(ResourceRepresentationBase rr)
		{
			// Runs before the type check, so for an unsupported type the base merge has already
			// been applied when the exception is thrown.
			base.Merge(rr);
			if (rr is PlSchichtRR)
			{
				this.Merge(rr as PlSchichtRR);
			}
			else if (rr is V1_Level2.PlSchichtRR)
			{
				this.Merge(rr as V1_Level2.PlSchichtRR);
			}
			else
			{
				throw new NotSupportedException("Can merge only PlSchichtRR");
			}
		}
		public void Merge(PlSchichtRR rr)
		{
			this.GlobalID = rr.GlobalID;
			// The Level1 record's SchichtID, not an ID property, becomes this object's ID.
			this.ID = rr.SchichtID;
  			// Level1 carries a single client ID, which is stored with a leading comma: a MandID of
  			// 7 becomes ",7". The Level2 overload copies the MandIDs string as it arrives, without
  			// adding a comma.
  			this.MandIDs = "," + rr.MandID;
			this.PlanungTyp = rr.PlanungTyp;
			this.Kuerzel = rr.Kuerzel;
			this.Bezeichnung = rr.Bezeichnung;
			this.SchichtVon = rr.SchichtVon;
			this.SchichtBis = rr.SchichtBis;
			this.IsActive = rr.IsActive;
		}

		public void Merge(V1_Level2.PlSchichtRR rr)
		{
			this.GlobalID = rr.GlobalID;
			this.ID = rr.SchichtID;
			this.PlanungTyp = rr.PlanungTyp;
			this.Kuerzel = rr.Kuerzel;
			this.Bezeichnung = rr.Bezeichnung;
			this.SchichtVon = rr.SchichtVon;
			this.SchichtBis = rr.SchichtBis;
			this.MandIDs = rr.MandIDs;
			this.IsActive = rr.IsActive;
		}
	}
}
