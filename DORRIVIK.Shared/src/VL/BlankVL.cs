/*
 * An empty page whose back command is disabled; when opened with the parameter ImmediatelyBack set
 * to "1", it navigates back by itself half a second later.
 */
using Zendanix.Belmerel.Shared;
using DORRIVIK.Shared.Backend;
using System.Threading.Tasks;

namespace DORRIVIK.Shared.VL
{
    public class BlankVL : EDKMViewLogicBase
    {
        public BlankVL()
        {
        }

        protected override void OnEnableDisable()
        {
            base.OnEnableDisable();
            GoBackCommand.Enabled = false;
        }

        protected override void OnNavigatedTo(bool navigatedBack)
        {
            base.OnNavigatedTo(navigatedBack);
            if (Parameters["ImmediatelyBack"] == "1")
            {
                // The delay task is not awaited, so OnNavigatedTo returns at once; the back
                // navigation then runs 500 ms later on the UI task scheduler.
                Task.Delay(500).ContinueWith((t) =>
                {
                    NavigateBackAsync();
                }, EDKMApplicationSource.Application.UITaskScheduler);
            }

        }
        protected override void OnInitializeParameters()
        {
            base.OnInitializeParameters();
            // Default "0"; only the exact string "1" triggers the automatic return.
            Parameters.Add("ImmediatelyBack", "0");
        }

    }
}
