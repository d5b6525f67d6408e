/*
 * Holds one settings entry, keyed by a Guid, as a data-contract object whose five string
 * properties call OnPropertyChanged only when their value actually changes. It is filled from a
 * backend resource representation. The constructor and the Merge overloads that take a
 * representation all end in the SettingsRR-typed Merge, which copies the fields one by one. Any
 * other representation type is rejected with NotSupportedException.
 */
using System;
using System.Runtime.Serialization;
using System.Diagnostics;
using DORRIVIK.Shared.Backend.RR;

namespace DORRIVIK.Shared
{
    [DataContract]
    [DebuggerDisplay("{GetType()}")]
    public class SettingsDefBO : EDKMBOBase<Guid>
    {
        public SettingsDefBO()
        { }

        /// <summary>
        /// Because rr is typed ResourceRepresentationBase, this binds to the overriding Merge
        /// below, so constructing from anything but a SettingsRR throws.
        /// </summary>
        public SettingsDefBO(ResourceRepresentationBase rr)
        {
            Merge(rr);
        }

        string _mandID;
        [DataMember]
        public string MandID
        {
            get { return _mandID; }
            // String == compares content, so assigning an equal string leaves the field untouched
            // and fires no OnPropertyChanged; the other setters follow the same rule.
            set { if (MandID == value) return; _mandID = value; OnPropertyChanged(); }
        }

        string _domain;
        [DataMember]
        public string Domain
        {
            get { return _domain; }
            set { if (Domain == value) return; _domain = value; OnPropertyChanged(); }
        }

        string _group;
        [DataMember]
        public string Group
        {
            get { return _group; }
            set { if (Group == value) return; _group = value; OnPropertyChanged(); }
        }

        string _attribute;
        [DataMember]
        public string Attribute
        {
            get { return _attribute; }
            set { if (Attribute == value) return; _attribute = value; OnPropertyChanged(); }
        }

        string _value;
        [DataMember]
        public string Value
        {
            get { return _value; }
            set { if (Value == value) return; _value = value; OnPropertyChanged(); }
        }

        /// <summary>
        /// Hides the base Copy with a typed result; the cast throws InvalidCastException if the
        /// base returns an object of another type.
        /// </summary>
        public new SettingsDefBO Copy()
        {
            return (SettingsDefBO)base.Copy();
        }

        public new SettingsDefBO Clone()
        {
            return (SettingsDefBO)base.Clone();
        }

        /// <summary>
        /// A null other fails the is test and falls through to base.Merge.
        /// </summary>
        public override void Merge(object other)
        {
            if (other is ResourceRepresentationBase)
            {
                Merge(other as ResourceRepresentationBase);
            }
            else
            {
                base.Merge(other);
            }
        }

        public void Merge(SettingsDefBO other)
        {
            base.Merge(other);
        }

        public override void Merge(ResourceRepresentationBase rr)
        {
            // The base merge runs before the type check, so base-level state is already applied
            // when the NotSupportedException is thrown.
            base.Merge(rr);
            if (rr is DORRIVIK.Shared.Backend.RR.V1_Level1.SettingsRR)
            {
                Merge(rr as DORRIVIK.Shared.Backend.RR.V1_Level1.SettingsRR);
            }
            else
            {
                throw new NotSupportedException("Can merge only SettingsRR");
            }
        }
        public void Merge(DORRIVIK.Shared.Backend.RR.V1_Level1.SettingsRR rr)
        {
            // Both ID and GlobalID take rr.GlobalID.
            ID = rr.GlobalID;
            GlobalID = rr.GlobalID;
            MandID = rr.MandID;
            Domain = rr.Domain;
            Group = rr.Group;
            Attribute = rr.Attribute;
            Value = rr.Value;
        }
    }
}
