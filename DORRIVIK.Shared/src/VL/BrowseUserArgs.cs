/*
 * Request data with a list of users; SelectedUser starts null. Having no Chosen flag, it carries
 * its result only in SelectedUser.
 */
using Zendanix.Belmerel.Shared;
using System.Collections.Generic;

namespace DORRIVIK.Shared.VL
{
    public class BrowseUserArgs : ViewRequestArgs
    {
        public BrowseUserArgs(List<UserBO> users)
        {
            Users = users;
        }

        public List<UserBO> Users { get; set; }

        public UserBO SelectedUser { get; set; }
    }
}
