/*
 * Read-only wrapper over an access-right definition that exposes its item name and permission
 * flags, each property forwarding to the wrapped definition held by the base class.
 */
using Zendanix.Belmerel.Shared;
using Newtonsoft.Json;
using System;
using System.Diagnostics;
using System.Runtime.Serialization;

namespace DORRIVIK.Shared
{
    /// <summary>
    /// The debugger view lists only the rights that are granted, next to mandant and item name.
    /// </summary>
    [DataContract]
    [DebuggerDisplay("{GetType()} {BO.MandID} - {BO.ItemName} - {BO.Show ? \"Show\" : string.Empty} {BO.Insert ? \"Insert\" : string.Empty} {BO.Update ? \"Update\" : string.Empty} {BO.Reiterset ? \"Reiterset\" : string.Empty} {BO.Print ? \"Print\" : string.Empty} {BO.Extdok ? \"Extdok\" : string.Empty} {BO.Extins ? \"Extins\" : string.Empty} {BO.Extupd ? \"Extupd\" : string.Empty} {BO.Verordnungvisieren ? \"Verordnungvisieren\" : string.Empty}")]
    public class AccessRightBO : BOEnhancer<AccessRightDefBO, Guid>
    {
        /// <summary>
        /// Hands the definition to the base class; every property below reads BO afresh on each
        /// call and keeps no copy of its own.
        /// </summary>
        public AccessRightBO(AccessRightDefBO origBO) : base(origBO)
        {
        }

        public string ItemName => this.BO.ItemName;
        /// <summary>
        /// Each flag is forwarded unchanged, and no flag here implies or combines with another.
        /// </summary>
        public bool Show => this.BO.Show;
        public bool Insert => this.BO.Insert;
        public bool Update => this.BO.Update;
        public bool Reiterset => this.BO.Reiterset;
        public bool Print => this.BO.Print;
        public bool Extdok => this.BO.Extdok;
        public bool Extins => this.BO.Extins;
        public bool Extupd => this.BO.Extupd;
        public bool Verordnungvisieren => this.BO.Verordnungvisieren;
    }
}
