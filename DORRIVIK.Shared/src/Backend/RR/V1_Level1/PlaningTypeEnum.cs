using DORRIVIK.Shared.Backend;
using DORRIVIK.Shared.WebQueue;
using Newtonsoft.Json.Linq;
using DORRIVIK.Shared.Telemetry;

namespace DORRIVIK.Shared.Backend.RR.V1_Level1
{
    #region Enums
    /// <summary>
    /// This enum is declared identically in the V1_Level11 and V1_Level3 namespaces; the numbers
    /// must match across all three copies for values to map between levels.
    /// </summary>
    public enum PlaningTypeEnum
    {
        Bedarf = 1,
        Intervall = 2,
        Tabelle = 3,
        Custom = 4, //benutzerdefiniert
    }

    /// <summary>
    /// The letters are the units of the repetition interval, and the count itself is held
    /// elsewhere.
    /// </summary>
    public enum TerminWiederholungTypeEnum
    {       //TURNUS
        T = 1,  //Anzahl Tage
        W = 2,  //Anzahl Wochen
        M = 3,  //Anzahl Monate
        Y = 4   //Anzahl Jahre
    }
    #endregion
}
