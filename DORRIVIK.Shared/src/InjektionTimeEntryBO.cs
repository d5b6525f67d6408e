/*
 * Wraps an InjektionTimeEntryDefBO in the generic BOEnhancer with int keys, and its debugger
 * display reads shift, start and quantity through BO.
 */
using System.Runtime.Serialization;
using System.Diagnostics;

namespace DORRIVIK.Shared
{
    [DataContract]
    [DebuggerDisplay("{GetType()} {BO.SchichtID} - {BO.Von} - {BO.Menge}")]
    public class InjektionTimeEntryBO : BOEnhancer<InjektionTimeEntryDefBO, int>
    {
        /// <summary>
        /// Initial constructor
        /// </summary>
        public InjektionTimeEntryBO(InjektionTimeEntryDefBO origBO)
            : base(origBO)
        {
        }
    }
}
