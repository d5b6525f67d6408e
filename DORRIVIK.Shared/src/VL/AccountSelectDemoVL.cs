/*
 * Fills the account selection view logic with five sample accounts so the page can be previewed
 * without a backend. It then preselects the second account, marks the first as the default and
 * sets a placeholder error message so the error area shows.
 */
using System;

namespace DORRIVIK.Shared.VL
{
    #region AccountSelectDemoVL
    /// <summary>
    /// AccountSelect DemoVL
    /// </summary>
    public class AccountSelectDemoVL : AccountSelectVL
    {
        #region Ctor
        /// <summary>
        /// public ctor for Demo
        /// </summary>
        public AccountSelectDemoVL()
        {
            AccountList.Clear();
            for (int i = 0; i < 5; i++)
            {
                AccountList.Add(new AccountBO(new AccountDefBO() { Name = string.Format("Account {0}", i), URL = string.Format("http://www.server{0}.example/ws", i), DAC = string.Format("Default database", i),ConnectionMode=ConnectionModeEnum.OccasionallyConnected, LastMandant = "0101", LastTimeUsed = DateTime.Now }));
            }
            // Index 1 always exists here because the loop above has just added five entries to the
            // emptied list.
            CurrentAccount = AccountList[1];
            AccountList[0].BO.IsDefault = true;
            ErrorMessage = "This will be replaced by error message.";
        }
        #endregion
    }
    #endregion
}
