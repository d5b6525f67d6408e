/*
 * Request data holding an optional ReiterTypID Guid, settable afterwards, and a Chosen flag that
 * starts false.
 */
using Zendanix.Belmerel.Shared;
using System;

namespace DORRIVIK.Shared.VL
{
    public class BrowseReiterTypArgs : ViewRequestArgs
    {
        public BrowseReiterTypArgs(Guid? reitertypid)
        {
            ReiterTypID = reitertypid;
        }

        public Guid? ReiterTypID { get; set; }

        public bool Chosen = false;

    }
}
