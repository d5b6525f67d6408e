/*
 * Chooses the translated caption for a PflegenachweisBO's action button from its record's
 * ErledigtDatum, PflegeleistungID and MassnahmeID. Each text is looked up by key with a built-in
 * default.
 */
using Zendanix.Belmerel.Shared;
using DORRIVIK.Shared;

namespace DORRIVIK.Droid
{
    public class PNErledigtTextConverter : IValueConverter <object, string>
    {
        #region IValueConverter Implementation
        public string Convert (object value, object parameter, string language)
        {
            
            if (value is PflegenachweisBO) {
                var pnBO = value as PflegenachweisBO;
                // With a date set, the record counts as done. One with a MassnahmeID but no
                // PflegeleistungID gets the "LÖSCHEN" caption, and every other done record gets
                // the "RÜCKGANGIG" caption.
                if(pnBO.BO.ErledigtDatum.HasValue) {
                    if((pnBO.BO.PflegeleistungID == null)
                        && (pnBO.BO.MassnahmeID != null)) {
                        return EDKMApplication.Current.GetStringTranslation ("PflegenachweisView_Loschen", "LÖSCHEN");
                    }
                    else {
                        return EDKMApplication.Current.GetStringTranslation ("PflegenachweisView_Ruckgangig", "RÜCKGANGIG");
                    }
                }
                else {
                    return EDKMApplication.Current.GetStringTranslation ("PflegenachweisView_Erledigt", "ERLEDIGT");
                }
            }
            // Values that are not a PflegenachweisBO, null included, get the same caption as a
            // record without a date.
            return EDKMApplication.Current.GetStringTranslation ("PflegenachweisView_Erledigt", "ERLEDIGT");
        }

        public object ConvertBack (string value, object parameter, string language)
        {
            return null;
        }
        #endregion
    }
}
