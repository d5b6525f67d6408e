/*
 * Holds binary data metadata: a Guid ID made on construction, a data type stored as an integer and
 * exposed as EnumBinaryDataType, and a last response time. Resource representations are merged in
 * by letting the base merge first, then dispatching on the BinaryDataRR class from the V1_Level1,
 * V1_Level7, V1_Level8 or V1_Level9 namespace. Each of these copies GlobalID, the parsed data type
 * and ValidAt. Any other representation type raises NotSupportedException, which also makes the
 * representation constructor throw.
 */
using System;
using System.Diagnostics;
using System.Runtime.Serialization;
using Zendanix.Belmerel.Shared;
using DORRIVIK.Shared.Backend;
using DORRIVIK.Shared.Backend.RR;

namespace DORRIVIK.Shared
{
	[DataContract]
	[DebuggerDisplay("{GetType()} - {DataType}")]
	public class BinaryDataDefBO : EDKMBOBase<Guid>
	{
		#region class members
		public DateTimeOffset? _lastResponseAt;

		#endregion

		#region c & f
		public BinaryDataDefBO()
		{
            // Every new instance gets a fresh Guid; the representation constructor chains here, so
            // the ID is set before Merge runs.
            this.ID = Guid.NewGuid();
        }

        public BinaryDataDefBO(ResourceRepresentationBase rr) : this()
        {
            Merge(rr);
        }
        #endregion

		#region BO properties


		/// <summary>
		/// Stored and serialized form of DataType; it may hold numbers outside the enum, which
		/// DataType reads as WundPhoto.
		/// </summary>
		[DataMember]
		public int DataTypeInt { get; set; }


		/// <summary>
		/// Ignored by SQLite, so only DataTypeInt is persisted.
		/// </summary>
		[SQLite.Ignore]
		public EnumBinaryDataType DataType
		{
			get
			{
				if (Enum.IsDefined(typeof(EnumBinaryDataType), DataTypeInt) == false)
					return EnumBinaryDataType.WundPhoto;

				return (EnumBinaryDataType)DataTypeInt;
			}
			set
			{
				// The check uses the mapped value, so if DataTypeInt holds an undefined number and
				// value is WundPhoto, the setter returns without rewriting DataTypeInt or raising
				// a change.
				if (DataType == value)
					return;

				DataTypeInt = (int)value;
				OnPropertyChanged("DataType");
			}
		}


		[DataMember]
        public DateTimeOffset? LastResponseAt
        {
            get { return _lastResponseAt;}
			set
			{
				// Raises a change only when the value differs; two nulls count as equal.
				if (LastResponseAt == value)
					return;

				_lastResponseAt = value;
				OnPropertyChanged("LastResponseAt");
			}
		}


		#endregion

		#region BOBase Methods

		/// <summary>
		/// Hides the base Copy to return the concrete type; the cast throws if the base result is
		/// not a BinaryDataDefBO.
		/// </summary>
		public new BinaryDataDefBO Copy()
		{
			return (BinaryDataDefBO)base.Copy();
		}

		public new BinaryDataDefBO Clone()
		{
			return (BinaryDataDefBO)base.Clone();
		}

		public override void Merge(Object other)
		{
            // Sends representations through the typed overload so they reach the level dispatch
            // rather than the plain base merge.
            if (other is ResourceRepresentationBase)
            {
                Merge(other as ResourceRepresentationBase);
                return;
            }

            base.Merge(other);
        }

        /// <summary>
        /// Picked when the argument is statically a BinaryDataDefBO; it adds nothing to the base
        /// merge.
        /// </summary>
        public void Merge(BinaryDataDefBO other)
		{
			base.Merge(other);
		}

        public override void Merge(ResourceRepresentationBase rr)
        {
            // The base merge runs before the type checks, so for an unsupported representation its
            // changes are already applied when the exception is thrown.
            base.Merge(rr);
            if (rr is DORRIVIK.Shared.Backend.RR.V1_Level1.BinaryDataRR)
            {
                Merge(rr as DORRIVIK.Shared.Backend.RR.V1_Level1.BinaryDataRR);
                return;
            }

            if (rr is DORRIVIK.Shared.Backend.RR.V1_Level7.BinaryDataRR)
            {
                Merge(rr as DORRIVIK.Shared.Backend.RR.V1_Level7.BinaryDataRR);
                return;
            }

            if (rr is DORRIVIK.Shared.Backend.RR.V1_Level8.BinaryDataRR)
            {
                Merge(rr as DORRIVIK.Shared.Backend.RR.V1_Level8.BinaryDataRR);
                return;
            }
            if (rr is DORRIVIK.Shared.Backend.RR.V1_Level9.BinaryDataRR)
            {
                Merge(rr as DORRIVIK.Shared.Backend.RR.V1_Level9.BinaryDataRR);
                return;
            }

            throw new NotSupportedException("Can merge only BinaryDataRR");
        }

        public void Merge(DORRIVIK.Shared.Backend.RR.V1_Level1.BinaryDataRR rr)
        {
            this.GlobalID = rr.GlobalID;
            // A DataType string that ToEnumFromStringValue cannot map gives null and falls back to
            // WundPhoto; the Level 7, 8 and 9 overloads below copy the same three fields the same
            // way.
            this.DataType = rr.DataType.ToEnumFromStringValue<EnumBinaryDataType>() ?? EnumBinaryDataType.WundPhoto;
            this.LastResponseAt = rr.ValidAt;
        }

        public void Merge(DORRIVIK.Shared.Backend.RR.V1_Level7.BinaryDataRR rr)
        {
            this.GlobalID = rr.GlobalID;
            this.DataType = rr.DataType.ToEnumFromStringValue<EnumBinaryDataType>() ?? EnumBinaryDataType.WundPhoto;
            this.LastResponseAt = rr.ValidAt;
        }

        public void Merge(DORRIVIK.Shared.Backend.RR.V1_Level8.BinaryDataRR rr)
        {
            this.GlobalID = rr.GlobalID;
            this.DataType = rr.DataType.ToEnumFromStringValue<EnumBinaryDataType>() ?? EnumBinaryDataType.WundPhoto;
            this.LastResponseAt = rr.ValidAt;
        }

        public void Merge(DORRIVIK.Shared.Backend.RR.V1_Level9.BinaryDataRR rr)
        {
            this.GlobalID = rr.GlobalID;
            this.DataType = rr.DataType.ToEnumFromStringValue<EnumBinaryDataType>() ?? EnumBinaryDataType.WundPhoto;
            this.LastResponseAt = rr.ValidAt;
        }

        #endregion
    }
}
