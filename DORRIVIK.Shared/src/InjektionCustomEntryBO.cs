/*
 * Wraps an InjektionCustomEntryDefBO in the generic BOEnhancer with int keys, and its debugger
 * display reads the entry's shift, start and quantity through BO.
 */
using System.Runtime.Serialization;
using System.Diagnostics;

namespace DORRIVIK.Shared
{
    [DataContract]
    [DebuggerDisplay("{GetType()} {BO.SchichtID} - {BO.Von} - {BO.Menge}")]
    public class InjektionCustomEntryBO : BOEnhancer<InjektionCustomEntryDefBO, int>
    {
        /// <summary>
        /// Initial constructor
        /// </summary>
        public InjektionCustomEntryBO(InjektionCustomEntryDefBO origBO)
            : base(origBO)
        {
        }
    }
}
