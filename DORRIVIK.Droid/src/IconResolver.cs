/*
 * Maps a string icon key to a drawable taken from the resources of the given activity, so code can
 * name icons by string and the Android side supplies the image. Keys are compared by exact,
 * case-sensitive string equality. Any key that no case matches, including null, falls through to
 * the no_24dp_1 drawable. Keys come in two styles: mixed-case names ending in "Icon", and
 * upper-case keys, some of which end in "_RPT".
 */
using Android.App;
using Android.Content;
using DORRIVIK.Shared;

namespace DORRIVIK.Droid
{
    public static class IconResolver
    {
        /// <summary>
        /// Needs a non-null activity, because every branch reads activity.Resources. The drawable
        /// is looked up each time it is called; nothing is cached between calls.
        /// </summary>
        public static Android.Graphics.Drawables.Drawable Resolve(Android.App.Activity activity, string iconid)
        {
            // The null start value is always replaced, because every case, including default,
            // assigns result before break.
            Android.Graphics.Drawables.Drawable result = null;
            // A C# switch on a string compares ordinally, so "addicon" or " AddIcon" do not match
            // "AddIcon" and end up at default.
            switch (iconid)
            {
                // The mixed-case keys ending in "Icon" come first, through SyncIcon; after that
                // come "_Back" and the upper-case keys.
                case "AddIcon":
                    {
                        result = activity.Resources.GetDrawable(Resource.Drawable.plus_24dp_2);
                        break;
                    }
                case "QRCodeIcon":
                    {
                        result = activity.Resources.GetDrawable(Resource.Drawable.qrcode_plus_24dp);
                        break;
                    }
                case "HamburgerIcon":
                    {
                        result = activity.Resources.GetDrawable(Resource.Drawable.menu_24dp);
                        break;
                    }
                case "SuchenIcon":
                    {
                        result = activity.Resources.GetDrawable(Resource.Drawable.magnify_24dp);
                        break;
                    }
                case "RecentIcon":
                    {
                        result = activity.Resources.GetDrawable(Resource.Drawable.history_24dp);
                        break;
                    }
                // FragenIcon and the upper-case FRAGEN key below resolve to the same frageicon
                // drawable.
                case "FragenIcon":
                    {
                        result = activity.Resources.GetDrawable(Resource.Drawable.frageicon);
                        break;
                    }
                // Shares calendarblank_24dp_1 with the TERMIN key further down, so either spelling
                // gives the same image.
                case "TermineIcon":
                    {
                        result = activity.Resources.GetDrawable(Resource.Drawable.calendarblank_24dp_1);
                        break;
                    }
                case "OfflineIcon":
                    {
                        result = activity.Resources.GetDrawable(Resource.Drawable.offline);
                        break;
                    }
                case "EditIcon":
                    {
                        result = activity.Resources.GetDrawable(Resource.Drawable.edit_24dp);
                        break;
                    }
                case "ReiterIcon":
                    {
                        result = activity.Resources.GetDrawable(Resource.Drawable.rei24);
                        break;
                    }
                case "DeleteIcon":
                    {
                        result = activity.Resources.GetDrawable(Resource.Drawable.delete_24dp);
                        break;
                    }
                case "ReaIcon":
                    {
                        result = activity.Resources.GetDrawable(Resource.Drawable.rea60);
                        break;
                    }
                case "ReaSmallIcon":
                    {
                        result = activity.Resources.GetDrawable(Resource.Drawable.rea60s);
                        break;
                    }
                // HomeIcon and the "_Back" key below both return home_24dp, so "_Back" shows the
                // home image, not the arrow_left_24dp image used by BackIcon.
                case "HomeIcon":
                    {
                        result = activity.Resources.GetDrawable(Resource.Drawable.home_24dp);
                        break;
                    }
                case "BackIcon":
                    {
                        result = activity.Resources.GetDrawable(Resource.Drawable.arrow_left_24dp);
                        break;
                    }
                case "ServerIcon":
                    {
                        result = activity.Resources.GetDrawable(Resource.Drawable.network_24dp);
                        break;
                    }
                case "SyncIcon":
                    {
                        result = activity.Resources.GetDrawable(Resource.Drawable.sync_24dp);
                        break;
                    }
                // This is the only key that starts with an underscore; it is matched literally
                // like the others.
                case "_Back":
                    {
                        result = activity.Resources.GetDrawable(Resource.Drawable.home_24dp);
                        break;
                    }
                // The upper-case keys from here on are separate from the "Icon" names, so adding a
                // new key here does not affect the mixed-case entries.
                case "PERSONALIEN":
                    {
                        result = activity.Resources.GetDrawable(Resource.Drawable.personalien_24dp_1);
                        break;
                    }
                case "PFLEGEBERICHT":
                    {
                        result = activity.Resources.GetDrawable(Resource.Drawable.pflegebericht_24dp);
                        break;
                    }
                case "VITALWERTE":
                    {
                        result = activity.Resources.GetDrawable(Resource.Drawable.vitalwerte_24dp);
                        break;
                    }
                case "WUNDDOKU":
                    {
                        result = activity.Resources.GetDrawable(Resource.Drawable.wunddoku_24dp);
                        break;
                    }
                case "AUSSCHEIDUNG":
                    {
                        result = activity.Resources.GetDrawable(Resource.Drawable.bowl_24dp);
                        break;
                    }
                // Returns the same drawable as FragenIcon above; changing the image for one of
                // these keys leaves the other unchanged.
                case "FRAGEN":
                    {
                        result = activity.Resources.GetDrawable(Resource.Drawable.frageicon);
                        break;
                    }
                case "MEDIKATION":
                    {
                        result = activity.Resources.GetDrawable(Resource.Drawable.medicine_24dp);
                        break;
                    }
                case "VERORDNUNG":
                    {
                        result = activity.Resources.GetDrawable(Resource.Drawable.veroedbu_24dp);
                        break;
                    }
                case "INJEKTION":
                    {
                        result = activity.Resources.GetDrawable(Resource.Drawable.injektion_24dp);
                        break;
                    }
                case "SCHMERZPROTOKOLL":
                    {
                        result = activity.Resources.GetDrawable(Resource.Drawable.pflegedok_24dp);
                        break;
                    }
                // The same string as the ViewRegistration key on GespracheFragment, so a lookup by
                // that registration key gets komunikation_24dp.
                case "GESPRACHE":
                    {
                        result = activity.Resources.GetDrawable(Resource.Drawable.komunikation_24dp);
                        break;
                    }
                case "BEZUGSPERSONEN":
                    {
                        result = activity.Resources.GetDrawable(Resource.Drawable.bezugspersonen_24dp);
                        break;
                    }
                case "FREIHEITMASS":
                    {
                        result = activity.Resources.GetDrawable(Resource.Drawable.freiheit_24dp);
                        break;
                    }
                case "ZUSATZBLATT":
                    {
                        result = activity.Resources.GetDrawable(Resource.Drawable.zusatzblatt_24dp);
                        break;
                    }
                case "ARZTDIAG":
                    {
                        result = activity.Resources.GetDrawable(Resource.Drawable.arztdiaggruene_24dp);
                        break;
                    }
                case "VERFDOC":
                    {
                        result = activity.Resources.GetDrawable(Resource.Drawable.vefadu_24dp);
                        break;
                    }
                case "ANFALLSLEIDEN":
                    {
                        result = activity.Resources.GetDrawable(Resource.Drawable.anfalldokvorl_24dp);
                        break;
                    }
                case "SOZDIENST":
                    {
                        result = activity.Resources.GetDrawable(Resource.Drawable.socialandmedicalservices_24dp);
                        break;
                    }
                case "SOZBETREU":
                    {
                        result = activity.Resources.GetDrawable(Resource.Drawable.relations_24dp);
                        break;
                    }
                case "FACHPERS":
                    {
                        result = activity.Resources.GetDrawable(Resource.Drawable.doctor_24dp);
                        break;
                    }
                case "STURZPROTOKOLL":
                    {
                        result = activity.Resources.GetDrawable(Resource.Drawable.slip_24dp);
                        break;
                    }
                case "LEISTUNGSNACHWEIS2":
                    {
                        result = activity.Resources.GetDrawable(Resource.Drawable.leistungsnachweis_24dp);
                        break;
                    }
                case "LEISTUNGSPLANUNG":
                    {
                        result = activity.Resources.GetDrawable(Resource.Drawable.leistungsplanung_24dp);
                        break;
                    }
                case "COMBURTEST":
                    {
                        result = activity.Resources.GetDrawable(Resource.Drawable.comburtest_24dp);
                        break;
                    }
                case "MATERIALERFASSUNG":
                    {
                        result = activity.Resources.GetDrawable(Resource.Drawable.materialerfassung_24dp);
                        break;
                    }
                // Same drawable as TermineIcon; each key needs its own case, because a switch has
                // no case-insensitive or alias matching.
                case "TERMIN":
                    {
                        result = activity.Resources.GetDrawable(Resource.Drawable.calendarblank_24dp_1);
                        break;
                    }
                // The keys ending in "_RPT" start here and run through FLEXMEDDIAG_RPT.
                case "STANDARDPFLEGEPLAN_RPT":
                    {
                        result = activity.Resources.GetDrawable(Resource.Drawable.spp_24dp);
                        break;
                    }
                // MEDIKATION_RPT, MEDIKATION2_RPT and MEDIKATION_R_RPT all return
                // medikationreport_24dp; these are three separate cases, not a pattern match on a
                // prefix.
                case "MEDIKATION_RPT":
                    {
                        result = activity.Resources.GetDrawable(Resource.Drawable.medikationreport_24dp);
                        break;
                    }
                case "MEDIKATION2_RPT":
                    {
                        result = activity.Resources.GetDrawable(Resource.Drawable.medikationreport_24dp);
                        break;
                    }
                case "MEDIKATION_R_RPT":
                    {
                        result = activity.Resources.GetDrawable(Resource.Drawable.medikationreport_24dp);
                        break;
                    }
                case "VERORDNUNG_RPT":
                    {
                        result = activity.Resources.GetDrawable(Resource.Drawable.verordnreport_24dp);
                        break;
                    }
                case "BIOGRAPHIE_RPT":
                    {
                        result = activity.Resources.GetDrawable(Resource.Drawable.biography_24dp);
                        break;
                    }
                // DIAGNOSEN_RPT and FLEXMEDDIAG_RPT both return diagnosesreport_24dp.
                case "DIAGNOSEN_RPT":
                    {
                        result = activity.Resources.GetDrawable(Resource.Drawable.diagnosesreport_24dp);
                        break;
                    }
                case "FLEXMEDDIAG_RPT":
                    {
                        result = activity.Resources.GetDrawable(Resource.Drawable.diagnosesreport_24dp);
                        break;
                    }
                // Catches every other key, including null and an empty string, so a caller always
                // gets the no_24dp_1 image instead of having to check for a missing icon.
                default:
                    {
                        result = activity.Resources.GetDrawable(Resource.Drawable.no_24dp_1);
                        break;
                    }
            }
            // result is always set by the switch, so the value returned is whatever drawable the
            // matched case, or default, loaded.
            return result;
        }
    }
}
