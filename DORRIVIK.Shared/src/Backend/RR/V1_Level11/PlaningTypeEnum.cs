/*
 * Planning type codes numbered 1 to 4, with no member for 0.
 */
namespace DORRIVIK.Shared.Backend.RR.V1_Level11
{
    #region Enums
    public enum PlaningTypeEnum
    {
        Bedarf = 1,
        Intervall = 2,
        Tabelle = 3,
        Custom = 4, //benutzerdefiniert
    }
    #endregion
}
