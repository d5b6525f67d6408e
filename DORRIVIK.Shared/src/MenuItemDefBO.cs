/*
 * Holds one menu item definition as a data-contract business object whose setters raise a change
 * notification only when a value actually changes. It is filled from a backend resource
 * representation. The constructor and the object overload of Merge route a representation to the
 * representation overload. That overload lets the base merge run first, then copies the fields
 * from a MobileMenuItemRR and throws for any other representation type.
 */
using Zendanix.Belmerel.Shared;
using System;
using System.Runtime.Serialization;
using System.Diagnostics;

using OutcomeType = System.Int32;
using DORRIVIK.Shared.Backend.RR.V1_Level1;

namespace DORRIVIK.Shared
{
    [DataContract]
    [DebuggerDisplay("{GetType()} {Name}")]
    public class MenuItemDefBO : EDKMBOBase<OutcomeType>
    {
        public MenuItemDefBO() { }
        /// <summary>
        /// Overload resolution picks the ResourceRepresentationBase overload of Merge here, so
        /// passing any representation other than MobileMenuItemRR makes the constructor throw
        /// NotSupportedException.
        /// </summary>
        public MenuItemDefBO(Backend.RR.ResourceRepresentationBase rr)
        {
            Merge(rr);
        }

        private string _viewID;
        [DataMember]
        public string ViewID
        {
            get { return _viewID; }
            set
            {
                // Comparing with the current value first means that assigning the same ViewID
                // again, as a repeated merge does, raises no notification; every property in this
                // class uses this pattern.
                if (ViewID == value) return;
                _viewID = value;
                OnPropertyChanged("ViewID");
            }
        }

        private Int32 _seqNr;
        [DataMember]
        public Int32 SeqNr
        {
            get { return _seqNr; }
            set
            {
                if (SeqNr == value) return;
                _seqNr = value;
                OnPropertyChanged("SeqNr");
            }
        }

        private String _caption;
        [DataMember]
        public String Caption
        {
            get { return _caption; }
            set
            {
                if (Caption == value) return;
                _caption = value;
                OnPropertyChanged("Caption");
            }
        }


        private Nullable<Int32> _color;
        [DataMember]
        public Nullable<Int32> Color
        {
            get { return _color; }
            set
            {
                // Nullable equality treats two nulls as equal, so setting null when Color is
                // already null does nothing, while null against a value counts as a change.
                if (Color == value) return;
                _color = value;
                OnPropertyChanged("Color");
            }
        }

        private bool _isReport;
        [DataMember]
        public bool IsReport
        {
            get { return _isReport; }
            set
            {
                if (IsReport == value) return;
                _isReport = value;
                OnPropertyChanged("IsReport");
            }
        }

        private String _reportName;
        [DataMember]
        public String ReportName
        {
            get { return _reportName; }
            set
            {
                if (ReportName == value) return;
                _reportName = value;
                OnPropertyChanged("ReportName");
            }
        }


        private String _menuType;
        [DataMember]
        public String MenuType
        {
            get { return _menuType; }
            set
            {
                if (MenuType == value) return;
                _menuType = value;
                OnPropertyChanged("MenuType");
            }
        }

        private Guid _parent;
        [DataMember]
        public Guid Parent
        {
            get { return _parent; }
            set
            {
                if (Parent == value) return;
                _parent = value;
                OnPropertyChanged("Parent");
            }
        }

        private bool _isFolder;
        [DataMember]
        public bool IsFolder
        {
            get { return _isFolder; }
            set
            {
                if (IsFolder == value) return;
                _isFolder = value;
                OnPropertyChanged("IsFolder");
            }
        }

        /// <summary>
        /// Hides the base Copy so callers get a result typed as this class without casting; the
        /// cast expects the base to return an instance of this class.
        /// </summary>
        public new MenuItemDefBO Copy()
        {
            return (MenuItemDefBO)base.Copy();
        }

        public new MenuItemDefBO Clone()
        {
            return (MenuItemDefBO)base.Clone();
        }

        public override void Merge(object other)
        {
            // A representation is sent to its own overload so it reaches the MobileMenuItemRR
            // check; any other object goes to the base merge.
            if (other is Backend.RR.ResourceRepresentationBase)
            {
                Merge(other as Backend.RR.ResourceRepresentationBase);
                return;
            }
            base.Merge(other);
        }

        public void Merge(MenuItemDefBO other)
        {
            base.Merge(other);
        }

        public override void Merge(Backend.RR.ResourceRepresentationBase rr)
        {
            // The base merge runs before the type check, so for an unsupported representation its
            // effects are already applied when the exception is thrown.
            base.Merge(rr);

            if (rr is MobileMenuItemRR)
            {
                Merge(rr as MobileMenuItemRR);
                return;
            }

            throw new NotSupportedException("Can merge only MobileMenuItemRR");
        }

        public void Merge(MobileMenuItemRR rr)
        {
            // Each assignment goes through a property setter, so only fields that differ from the
            // representation raise notifications; GlobalID, ID and IsActive are inherited members
            // set alongside the local ones.
            GlobalID = rr.GlobalID;
            SeqNr = rr.SeqNr;
            ID = rr.ID;
            ViewID = rr.ViewID;
            Caption = rr.Caption;
            Color = rr.Color;
            IsReport = rr.IsReport;
            ReportName = rr.ReportName;
            MenuType = rr.Menutype;
            Parent = rr.Parent;
            IsFolder = rr.IsFolder;
            IsActive = rr.IsActive;

        }
    }
}
