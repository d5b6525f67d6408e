#region Using Directives

using System;
using System.Linq;

#endregion

namespace Zendanix.Belmerel.Shared
    {
	/// <summary>
	/// EventArg for commands from filled pivotitem.
	/// </summary>
	public class CommandEventArgs: EventArgs
        {
        /// <summary>
        /// Carries no data; the event itself is the signal.
        /// </summary>
        public CommandEventArgs()
            {
            }
        }
    }
