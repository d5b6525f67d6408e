using System.ComponentModel;

namespace DORRIVIK.Droid
{
	using Android.App;
	using Android.Content;
	using Android.Views;
	using Android.Widget;
	using AndroidX.Fragment.App;
	using Android.OS;
	using Android.Graphics;
	using Android.Content.Res;
	using Android.Util;
	using Android.Runtime;

	using Zendanix.Belmerel.Android;
	using Zendanix.Belmerel.Shared;
	using DORRIVIK.Shared;
	using DORRIVIK.Shared.VL;
    using System.Diagnostics.CodeAnalysis;

    public partial class ZusatzblattEditFragment
	{



		Button _TabGeneralButton;
		Button _TabOptionsButton;
		View _vTabGeneral;
		View _vTabOptions;

		public ZusatzblattEditFragment()
		{
		}

		private static DateTimeConverter _dateTimeCnv = new DateTimeConverter();
		private static DecimalToStringConverter _decimalCnv = new DecimalToStringConverter();
		private static IntToBoolConverter _intToBoolCnv = new IntToBoolConverter();
		private static IntToStringConverter _intCnv = new IntToStringConverter();

		protected override ViewLogicBase CreateViewLogic()
		{
			return new ZusatzblattEditVL();
		}

		protected ZusatzblattEditVL Logic
		{
			get { return (ZusatzblattEditVL)base.Logic; }
		}

		protected override View OnCreateRootView(LayoutInflater inflater, ViewGroup container)
		{
			View _ReturnView = inflater.Inflate(Resource.Layout.ZusatzblattEditView, null);

			this._TabGeneralButton = _ReturnView.FindViewById<Button>(Resource.Id.ZusatzblattEditView_TabGeneralButton);
			this._TabOptionsButton = _ReturnView.FindViewById<Button>(Resource.Id.ZusatzblattEditView_TabOptionsButton);
			this._vTabGeneral = _ReturnView.FindViewById<View>(Resource.Id.ZusatzblattEditView_vTabGeneral);
			this._vTabOptions = _ReturnView.FindViewById<View>(Resource.Id.ZusatzblattEditView_vTabOptions);

			RegisterTabs(new (Button, View)[] {            (_TabGeneralButton, _vTabGeneral),
            (_TabOptionsButton, _vTabOptions),
        });

			return _ReturnView;
		}

		protected override void OnCustomizeControls()
		{
			base.OnCustomizeControls();

			UICustMgr.CustomizeElement(this, this._TabGeneralButton, "ZusatzblattEditView_Allgemeine", "General");
			UICustMgr.CustomizeElement(this, this._TabOptionsButton, "ZusatzblattEditView_Optionen", "Options");
			UICustMgr.CustomizeElement(this,
				this.FindViewById<TextView>(Resource.Id.ZusatzblattEditView_lblZusatzblatt),
				"ZusatzblattEditView_Zusatzblatt", "Zusatzblatt:",
				"ZusatzblattDialog", "lblDiag", null
);
			UICustMgr.CustomizeElement(this,
				this.FindViewById<EditText>(Resource.Id.ZusatzblattEditView_tbZusatzblatt),
				null, null,
				"ZusatzblattDialog", "tbZusatzblatt", null
);

			UICustMgr.CustomizeElement(this,
				this.FindViewById<Switch>(Resource.Id.ZusatzblattEditView_swPBOn),
				null, null,
				"EintragPflegeberichtUserControl", "lblEintragPflegebericht", null
);
			UICustMgr.CustomizeElement(this,
				this.FindViewById<TextView>(Resource.Id.ZusatzblattEditView_lblPBOn),
				"ZusatzblattEditView_EintragPB", "Entry in Pflegebericht:",
				"EintragPflegeberichtUserControl", "lblEintragPflegebericht", null
);

			UICustMgr.CustomizeElement(this,
				this.FindViewById<TextView>(Resource.Id.ZusatzblattEditView_lblPBComment),
				"ZusatzblattEditView_EreignisKomment", "Event comment:",
				"EintragPflegeberichtUserControl", "tbPflegebericht", null
);

			UICustMgr.CustomizeElement(this,
				this.FindViewById<EditText>(Resource.Id.ZusatzblattEditView_tbPBComment),
				null, null,
				"EintragPflegeberichtUserControl", "tbPflegebericht", null
);

			UICustMgr.CustomizeElement(this,
				this.FindViewById<TextView>(Resource.Id.ZusatzblattEditView_lblReiterTyp),
				"ZusatzblattEditView_ReiterTyp", "Reitertyp:",
				"ZusatzblattDialog", "btnSaveReiterType", null, true
);
			UICustMgr.CustomizeElement(this,
				this.FindViewById<Spinner>(Resource.Id.ZusatzblattEditView_cbReiterTyp),
				null, null,
				"ZusatzblattDialog", "btnSaveReiterType", null
);
		}

		protected override void OnCreateBindings()
		{
			base.OnCreateBindings();

			SetupViewVisibilityBinding(this.FindViewById<ProgressBar>(Resource.Id.ZusatzblattEditView_vProgress), Logic, "LongActionInProgress");
			SetupButtonBinding(this.FindViewById<Button>(Resource.Id.ZusatzblattEditView_btnCancel), Logic.GoBackCommand);
			SetupButtonBinding(this.FindViewById<Button>(Resource.Id.ZusatzblattEditView_btnSave), Logic.SaveCommand);
			SetupEditTextBinding(this.FindViewById<EditText>(Resource.Id.ZusatzblattEditView_tbZusatzblatt), Logic, "CurrentZUSATZBLATT.BO.Bemerkung");

			SetupViewEnabledBinding(this.FindViewById<EditText>(Resource.Id.ZusatzblattEditView_tbZusatzblatt), Logic, "SaveCommand.Enabled");

			SetupSwitchBinding(this.FindViewById<Switch>(Resource.Id.ZusatzblattEditView_swPBOn), Logic, "PBOn");
			SetupSpinnerLookUpBinding(this.FindViewById<Spinner>(Resource.Id.ZusatzblattEditView_cbPBEvent), Logic.EreignisList, Logic, "CurrentZUSATZBLATT.Pflegebericht.BO.EreignisCode", true);
			SetupEditTextBinding(this.FindViewById<EditText>(Resource.Id.ZusatzblattEditView_tbPBComment), Logic, "CurrentZUSATZBLATT.Pflegebericht.BO.EreignisBemerkung");
			SetupSpinnerReiterTypBinding(this.FindViewById<Spinner>(Resource.Id.ZusatzblattEditView_cbReiterTyp), Logic.ReiterTypList, Logic, "CurrentZUSATZBLATT.BO.ReiterTypID", true);

			SetupViewEnabledBinding(this.FindViewById<Switch>(Resource.Id.ZusatzblattEditView_swPBOn), Logic, "SaveCommand.Enabled");

			SetupSetterBinding<bool, Spinner>(this.FindViewById<Spinner>(Resource.Id.ZusatzblattEditView_cbPBEvent)
					, Logic, "PflegeberichtFS.Enabled", (pfs, et) => { et.Enabled = pfs && Logic.SaveCommand.Enabled; }
					, null
			);
			SetupSetterBinding<bool, Spinner>(this.FindViewById<Spinner>(Resource.Id.ZusatzblattEditView_cbPBEvent)
					, Logic, "SaveCommand.Enabled", (se, et) => { et.Enabled = se && Logic.PflegeberichtFS.Enabled; }
					, null
			);
			SetupViewVisibilityBinding(this.FindViewById<Spinner>(Resource.Id.ZusatzblattEditView_cbPBEvent), Logic, "PBEreignisFS.Visible", false);
			SetupViewVisibilityBinding(this.FindViewById<TextView>(Resource.Id.ZusatzblattEditView_lblPBEvent), Logic, "PBEreignisFS.Visible", false);
			SetupSetterBinding<bool, EditText>(this.FindViewById<EditText>(Resource.Id.ZusatzblattEditView_tbPBComment)
					, Logic, "PflegeberichtFS.Enabled", (pfs, et) => { et.Enabled = pfs && Logic.SaveCommand.Enabled; }
					, null
			);
			SetupSetterBinding<bool, EditText>(this.FindViewById<EditText>(Resource.Id.ZusatzblattEditView_tbPBComment)
					, Logic, "SaveCommand.Enabled", (se, et) => { et.Enabled = se && Logic.PflegeberichtFS.Enabled; }
					, null
			);

			SetupViewEnabledBinding(this.FindViewById<Spinner>(Resource.Id.ZusatzblattEditView_cbReiterTyp), Logic, "SaveCommand.Enabled");

		}

	}


}
