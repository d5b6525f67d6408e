using System;
using System.Collections.Generic;
using System.Linq;
using System.Dynamic;
#if !PORTABLE
using System.Threading.Tasks;
#endif
using Zendanix.Belmerel.Shared;

using DORRIVIK.Shared.Backend;

namespace DORRIVIK.Shared.VL {

	public class ImageCropVL: DORRIVIKViewLogicBase  { 

		//
		// ViewLogic States
		//
		string _imageContent;

		public ImageCropVL() : base() {
		}

		protected override void OnInitialize () {
			base.OnInitialize ();
		}

		#region DORRIVIKViewProperties

		//Override ViewID for every ViewLogic
		protected override string ViewID {
			get {return "IMAGECROP";}
		}

		#endregion

		#region LoadStore

		protected async override Task OnLoadDataAsync() 
		{
			await base.OnLoadDataAsync();

			if (CommunicationBag is String) ImageContent = (String)CommunicationBag;
			CommunicationBag = null;
		}

		protected async override Task<bool> OnSaveDataAsync () 
		{
			var result = await base.OnSaveDataAsync ();
			if (result == false) return result;
			CommunicationBag = ImageContent;

			return result;
		}

		#endregion

		#region StateManagement

		public override void OnSaveState(IDictionary<string, object> storage) {
			base.OnSaveState(storage);
		}

		public override void OnLoadState(IDictionary<string, object> storage) {
			base.OnLoadState(storage);
		}

		#endregion

		protected override void OnInitializeParameters() {	
			base.OnInitializeParameters();
		}

		#region InitializePageStructure

		protected override void OnInitializeCommands() {	
			base.OnInitializeCommands();
			Commands.Add(new PageCommand("SaveCommand", OnSaveCommand));
		}

		public PageCommand SaveCommand { get { return (PageCommand)Commands.FirstOrDefault(x=>x.Key == "SaveCommand"); } }

		protected override void OnInitializeFeatureStates() {	
			base.OnInitializeFeatureStates();
		}

		#endregion

		#region PublicPropertyInterface

		[ViewLogicState]
		public string ImageContent {
			get { return _imageContent; }
			set { 
				if (value == ImageContent) return;
				_imageContent = value;
				OnPropertyChanged ("ImageContent"); 
			}
		}

		#endregion

		#region Methods

		#region Commands

		void OnSaveCommand() {
			CommunicationBag = ImageContent;
			if (GoBackCommand.CanExecute(null)) GoBackCommand.Execute (null);
		}

		#endregion
		#region Check Permissions

		protected override void OnEnableDisable() {
			base.OnEnableDisable ();

			//
			// Home
			//
			GoBackCommand.Enabled = true;

			//
			// Local Functions
			//
			SaveCommand.Enabled = true;
		}

		#endregion

		#endregion
	}
}
