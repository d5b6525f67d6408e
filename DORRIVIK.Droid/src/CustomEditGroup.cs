/*
 * Pairs one date with a list of custom planning table items; it has no behavior.
 */
using System;
using System.Collections.Generic;
using static DORRIVIK.Shared.PlaningDescriptor;

namespace DORRIVIK.Droid
{
    public class CustomEditGroup
    {
        public DateTime Date { get; set; }
        /// <summary>
        /// Starts as null until a caller assigns a list.
        /// </summary>
        public List<PlaningCustomTableItem> Entries { get; set; }
    }
}
