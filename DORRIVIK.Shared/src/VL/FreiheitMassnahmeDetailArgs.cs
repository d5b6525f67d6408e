/*
 * Carries the review fields of a FreiheitMassnahme detail, the two Uberprufung dates,
 * BeteiligtePersonen, WasGepruft and Entscheidung, into a view request, together with a Choosen
 * flag for the outcome.
 */
using System;
using Zendanix.Belmerel.Shared;

namespace DORRIVIK.Shared.VL
    {
    public class FreiheitMassnahmeDetailArgs : ViewRequestArgs
        {
        public FreiheitMassnahmeDetailArgs(DateTimeOffset uberprufungdatum
            , DateTimeOffset nachsteuberprufungdatum
            , String beteiligtepersonen
            , String wasgepruft
            , String entscheidung)
            {
            UberprufungDatum = uberprufungdatum;
            NachsteUberprufungDatum = nachsteuberprufungdatum;
            BeteiligtePersonen = beteiligtepersonen;
            WasGepruft = wasgepruft;
            Entscheidung = entscheidung;
            }

        public DateTimeOffset UberprufungDatum { get; set; }
        public DateTimeOffset NachsteUberprufungDatum { get; set; }
        public String BeteiligtePersonen { get; set; }
        public String WasGepruft { get; set; }
        public String Entscheidung { get; set; }

        /// <summary>
        /// A public field, not a property; the constructor leaves it at false and nothing in this
        /// class sets it.
        /// </summary>
        public bool Choosen;
        }
    }
