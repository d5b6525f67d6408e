/*
 * Wraps a SettingsDefBO in the Guid-keyed BOEnhancer base; its only member passes that object to
 * the base constructor.
 */
using System;
using System.Diagnostics;
using System.Runtime.Serialization;
using DORRIVIK.Shared.Backend.RR;

namespace DORRIVIK.Shared
{
    [DataContract]
    [DebuggerDisplay( "{GetType()}" )]
    public class SettingsBO : BOEnhancer<SettingsDefBO, Guid>
    {
        #region ctor
        public SettingsBO( SettingsDefBO origBO ) : base( origBO ) { }
        #endregion
    }
}
