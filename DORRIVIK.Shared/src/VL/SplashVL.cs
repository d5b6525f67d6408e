/*
 * Start-up splash view logic. When the view is shown, it asks the application to choose an initial
 * account and waits two seconds. On the UI thread, it then navigates to MandantSelectView if an
 * account was chosen, otherwise to AccountSelectView. Both navigations go through the PageCommands
 * registered in OnInitializeCommands; OnEnableDisable keeps both enabled and disables GoBack.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Zendanix.Belmerel.Shared;
using DORRIVIK.Shared.Backend;
using System.ComponentModel.DataAnnotations.Schema;
using System.Linq.Expressions;

namespace DORRIVIK.Shared.VL
{
    public class SplashVL : EDKMViewLogicBase
    {
	protected override string ViewID { get { return "SPLASH"; } }

	/// <summary>
	/// Loads nothing and does not call the base load.
	/// </summary>
	protected override async Task OnLoadDataAsync()
	{

	}

	protected override async void OnNavigatedTo(bool navigatedBack)
	{
	    base.OnNavigatedTo(navigatedBack);
	
		var accountchosen = await EDKMApplicationSource.Application.ChooseInitialAccount();

		// The delay is not awaited. The continuation runs on the UI task scheduler because it
		// executes navigation commands.
		Task.Delay(2000).ContinueWith(
		t =>
		    {
			if (accountchosen)
			{
			    MandantSelectCommand.Execute(null);
			}
			else
			{
			    // Account selection runs only if its command can execute, while mandant selection
			    // above runs unconditionally.
			    if (AccountSelectCommand.CanExecute(null)) AccountSelectCommand.Execute(null);
			}
		    }, EDKMApplicationSource.Application.UITaskScheduler);

	}

	public override void OnSaveState(System.Collections.Generic.IDictionary<string, object> storage)
	{
	    base.OnSaveState(storage);

	}

	public override void OnLoadState(System.Collections.Generic.IDictionary<string, object> storage)
	{
	    base.OnLoadState(storage);
	}
        
				#region Initialize Parameters
		protected override void OnInitializeParameters()
		{
			base.OnInitializeParameters();
		}
		#endregion

		#region Initialize Commands

		protected override void OnInitializeCommands()
	{
	    base.OnInitializeCommands();
		// The keys must match the strings the lookup properties below search for, or those
		// properties return null.
		Commands.Add(new PageCommand(@"MandantSelectCommand", OnMandantSelectCommand));  
		Commands.Add(new PageCommand(@"AccountSelectCommand", OnAccountSelectCommand));  
	}

		public PageCommand MandantSelectCommand { get { return Commands.FirstOrDefault(x => x.Key == "MandantSelectCommand") as PageCommand; } }
		public PageCommand AccountSelectCommand { get { return Commands.FirstOrDefault(x => x.Key == "AccountSelectCommand") as PageCommand; } }
		#endregion

		#region Initialize FeatureStates
		protected override void OnInitializeFeatureStates()
	{
	    base.OnInitializeFeatureStates();
		FeatureStates.Add(new FeatureState(@"ImportNewMediaFS"));  
	}

		public FeatureState ImportNewMediaFS { get { return FeatureStates.FirstOrDefault(x => x.FeatureName == "ImportNewMediaFS"); } }
		#endregion

    
        public void OnMandantSelectCommand()
        {
            this.NavigateToAsync("MandantSelectView", null);
        }

        public void OnAccountSelectCommand()
        {
            this.NavigateToAsync("AccountSelectView", null);
        }


	protected override void OnEnableDisable()
	{
	    base.OnEnableDisable();
	    
		   GoBackCommand.Enabled = false;
		   MandantSelectCommand.Enabled = true;
		   AccountSelectCommand.Enabled = true;
	
	}
   }
}
