/*
 * Unpacks one OfflineDataRR bundle and dispatches each part to the handler for its type. The
 * single Bewohner and VitalwerteOptions objects go through ProcessObject when present, and every
 * list goes through ProcessList. The parts are processed in a fixed sequence, starting with
 * Bewohner.
 */
using System;
using System.Collections.Generic;
using DORRIVIK.Shared.Backend.RR;
using DORRIVIK.Shared.Backend.RR.V1_Level1;
using V1_Level1 = DORRIVIK.Shared.Backend.RR.V1_Level1;

namespace DORRIVIK.Shared.WebQueue
{
    /// <summary>Process OfflineData</summary>
    public class OfflineDataHandler : HandlerBase
    {
        public OfflineDataHandler() : base() { }

        /// <summary>
        /// Each part uses a new handler instance, and the results of the nested calls are
        /// discarded. The method returns an empty list even when the bundle wrote many rows, so a
        /// caller cannot tell from the result what changed.
        /// </summary>
        protected override List<ActionDoneResult> OnProcessObject(ResourceRepresentationBase rr, string login, string password)
        {
            V1_Level1.OfflineDataRR od = rr as V1_Level1.OfflineDataRR;
            if (od.Bewohner != null)
            {
                var handler = new BewohnerHandler();
                var actionsdone = handler.ProcessObject(od.Bewohner, login, password);
            }
            // Bewohner has already been processed at this point, so its row is stored before any
            // of the lists below are handled.
            new AusscheidungHandler().ProcessList(od.AusscheidungList, login, password);
            new FragenHandler().ProcessList(od.FragenList, login, password);
            new InjektionHandler().ProcessList(od.InjektionList, login, password);
            new MedikationHandler().ProcessList(od.MedikationList, login, password);
            new PflegeberichtHandler().ProcessList(od.PflegeberichtList, login, password);
            new SchmerzprotHandler().ProcessList(od.SchmerzprotList, login, password);
            new VerordnungHandler().ProcessList(od.VerordnungList, login, password);
            new VitalwerteHandler().ProcessList(od.VitalwerteList, login, password);
            // VitalwerteOptions is processed after the Vitalwerte list and before the Wunddoku
            // list, and only when it is present.
            if (od.VitalwerteOptions != null)
            {
                var handler = new VitalwerteOptionsHandler();
                var actionsdone = handler.ProcessObject(od.VitalwerteOptions, login, password);
            }
            new WunddokuHandler().ProcessList(od.WunddokuList, login, password);
            new WundPhotoHandler().ProcessList(od.WundPhotoList, login, password);

            new GespracheHandler().ProcessList(od.GespracheList, login, password);
            new BezugsPersonHandler().ProcessList(od.BezugsPersonList, login, password);
            new FreiheitMassnahmeHandler().ProcessList(od.FreiheitMassnahmeList, login, password);
            new ZusatzblattHandler().ProcessList(od.ZusatzblattList, login, password);
            new ArztBefundHandler().ProcessList(od.ArztBefundList, login, password);
            new VerfugungHandler().ProcessList(od.VerfugungList, login, password);
            new ExtDokumentHandler().ProcessList(od.ExtDokumentList, login, password);
            new AnfallsLeidenHandler().ProcessList(od.AnfallsLeidenList, login, password);
            new SozDienstHandler().ProcessList(od.SozDienstList, login, password);
            new SozBetreuHandler().ProcessList(od.SozBetreuList, login, password);
            new BwFachpersonHandler().ProcessList(od.BwFachpersonList, login, password);
            new SturzProtokollHandler().ProcessList(od.SturzProtokollList, login, password);
            new PflegeleistungHandler().ProcessList(od.PflegeleistungList, login, password);
            new PflegenachweisHandler().ProcessList(od.PflegenachweisList, login, password);
            new ComburTestHandler().ProcessList(od.ComburTestList, login, password);
            new MatErfHandler().ProcessList(od.MatErfList, login, password);
            new TerminHandler().ProcessList(od.TerminList, login, password);
            new BinaryDataHandler().ProcessList(od.BinaryDataList, login, password);

            // Nothing written
            return new List<ActionDoneResult>();
        }

        /// <summary>
        /// This override and OnFinalizeData only forward to HandlerBase.
        /// </summary>
        protected override void OnProcessList(IEnumerable<ResourceRepresentationBase> list, string login, string password)
        {
            base.OnProcessList(list, login, password);
        }

        protected override bool OnFinalizeData(Guid globalid)
        {
            return base.OnFinalizeData(globalid);
        }
    }

}
