/*
 * Broadcast event payload naming a business-object type and the objects of it created locally,
 * starting with an empty list.
 */
using System;
using System.Collections.Generic;
using Zendanix.Belmerel.Shared;

namespace DORRIVIK.Shared
{
    public class LocalBOListChangedEventArgs : BroadcastEventArgs
    {        
        public Type BOType { get; set; }

        public List<Object> CreatedBOs { get; set; } = new List<Object>();
    }
}
