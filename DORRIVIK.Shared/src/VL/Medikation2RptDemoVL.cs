/*
 * Uses Medikation2RptVL unchanged, adding only a parameterless constructor.
 */
using System;
using Zendanix.Belmerel.Shared;
using DORRIVIK.Shared.Backend;
using DORRIVIK.Shared.WebQueue;
using Power = System.Math;

namespace DORRIVIK.Shared.VL
{
    public class Medikation2RptDemoVL : Medikation2RptVL
    {
        public Medikation2RptDemoVL()
        {
        }
    }
}
