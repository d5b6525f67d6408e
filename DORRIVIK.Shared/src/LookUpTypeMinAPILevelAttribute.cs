/*
 * Attribute carrying a minimum API level as an integer, set once through the constructor and
 * readable through MinApiLevel.
 */
using System;

namespace DORRIVIK.Shared
{
    public class LookUpTypeMinAPILevelAttribute : Attribute
    {
        /// <summary>
        /// beinhaltet das Mindest notwendige API-Level
        /// </summary>
        public int MinApiLevel { get; protected set; }

        public LookUpTypeMinAPILevelAttribute(int minapilevel)
        {
            MinApiLevel = minapilevel;
        }
    }
}
