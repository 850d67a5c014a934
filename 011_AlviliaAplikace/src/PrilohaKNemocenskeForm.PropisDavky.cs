/*
 * Fills the form's fields for one ZamestnanecNemocenska record, and optionally for one saved
 * PrilohaKeDavce, by reading them through a DatovyProstor session. The data arrives in two layers.
 * First the benefit's own fields are copied into DataZDavky and from there into the OSE, DLO and
 * OPP controls. Then, when an attachment is found, its stored values are written over those
 * controls and also fill the PPM and section E controls. Every read, including the two helper
 * calls, happens inside the using block, before the data space is disposed.
 */
using System.Linq;
using System.Windows.Forms;
using Torravio.Framework;
using Torravio.Framework.Application;
using DevExpress.XtraEditors;
using Alvilia.Aplikace.Forms;

namespace Alvilia.Aplikace
{
    public partial class PrilohaKNemocenskeForm : FormSestavaTyp2<MzdovaSlozka>
    {
        /// <summary>
        /// Takes the key of a ZamestnanecNemocenska and, optionally, the key of a saved
        /// PrilohaKeDavce. If prilohaOid is omitted, or points to an attachment of another benefit,
        /// the method falls back to the benefit's first attachment. If the benefit has no
        /// attachment at all, only the benefit-derived fields are shown. Nothing is returned; the
        /// result is the state of the controls and of DataZDavky.
        /// </summary>
        private void PropisDavkuDoFormu(int nemocenskaOid, int? prilohaOid = null)
        {
            // Clearing comes before any lookup, so an unknown nemocenskaOid leaves an empty form
            // instead of the values of the previously shown benefit.
            ClearGUI();
            // Stays null until a matching attachment is found; if it is still null later, the
            // whole attachment block is skipped.
            var prilohaKDavce = default(PrilohaKeDavce);

            // Everything read below, and the two helper calls near the end, run while this data
            // space is open; it is disposed when the block ends.
            using (DatovyProstor datovyProstor = new DatovyProstor<ZamestnanecNemocenska>(null, true))
            {
                // Looked up by primary key; an unknown key is handled by the null check further
                // down rather than here.
                var nemocenska = datovyProstor.Session.GetObjectByKey<ZamestnanecNemocenska>(nemocenskaOid);

                // An explicit attachment key is tried before the fallback, so a caller asking for
                // a specific saved attachment gets that one rather than the first in the list.
                if (prilohaOid.HasValue)
                {
                    // Read through the same session as the benefit, so both objects and the
                    // ownership comparison below come from one data space.
                    var ulozenaPriloha = datovyProstor.Session.GetObjectByKey<PrilohaKeDavce>(prilohaOid.Value);

                    // The attachment is accepted only if it belongs to the requested benefit. A
                    // missing attachment, or one without Nemocenska, makes the left side null, and
                    // the comparison is then false. Example: prilohaOid 7 whose Nemocenska.Oid is
                    // 5, requested with nemocenskaOid 3, is rejected, and the code falls back to
                    // benefit 3's attachments.
                    if (ulozenaPriloha?.Nemocenska?.Oid == nemocenskaOid)
                        prilohaKDavce = ulozenaPriloha;
                }

                // Without the benefit nothing further is loaded, even if an attachment key was
                // passed, so the form stays as ClearGUI left it.
                if (nemocenska != null)
                {
                    // Fallback: takes the first element the Prilohy collection yields; an empty
                    // collection keeps prilohaKDavce null.
                    if (prilohaKDavce == null)
                        prilohaKDavce = nemocenska.Prilohy.FirstOrDefault();

                    // The decision number comes from the benefit's Listek after passing through
                    // NormalizujListek, never from the attachment.
                    CisloRozhodnuti.Data = NormalizujListek(nemocenska.Listek);
                    CisloRozhodnuti.Update();
                    // DataZDavky receives the benefit's values first, grouped by suffix: OSE here,
                    // then DLO, OPP and PPM. The controls are filled from DataZDavky afterwards,
                    // so both hold the same values once this part ends.
                    DataZDavky.OsetrovanaOsobaJmenoOSE = nemocenska.OsetrovanaOsobaJmenoOSE;
                    DataZDavky.OsetrovanaOsobaPrijmeniOSE = nemocenska.OsetrovanaOsobaPrijmeniOSE;
                    DataZDavky.OsetrovanaOsobaRodneCisloOSE = nemocenska.OsetrovanaOsobaRodneCisloOSE;
                    DataZDavky.OsetrovanaOsobaDatumNarozeniOSE = nemocenska.OsetrovanaOsobaDatumNarozeniOSE;
                    DataZDavky.OsetrovaniOd = nemocenska.DatumOsetrovaniOdOSE;
                    DataZDavky.OsetrovaniDo = nemocenska.DatumOsetrovaniDoOSE;
                    DataZDavky.DuvodOsetrovani = nemocenska.DuvodProOSE;

                    // DLO block: besides the cared-for person and the hospitalisation dates, it
                    // also carries InkurabilniStav and NavazujiciRozhodnuti into DataZDavky.
                    DataZDavky.OsetrovanaOsobaJmenoDLO = nemocenska.OsetrovanaOsobaJmenoDLO;
                    DataZDavky.OsetrovanaOsobaPrijmeniDLO = nemocenska.OsetrovanaOsobaPrijmeniDLO;
                    DataZDavky.OsetrovanaOsobaRodneCisloDLO = nemocenska.OsetrovanaOsobaRodneCisloDLO;
                    DataZDavky.OsetrovanaOsobaDatumNarozeniDLO = nemocenska.OsetrovanaOsobaDatumNarozeniDLO;
                    DataZDavky.HospitalizaceOdDLO = nemocenska.HospitalizaceDatumOdDLO;
                    DataZDavky.HospitalizaceDoDLO = nemocenska.HospitalizaceDatumDoDLO;
                    DataZDavky.InkurabilniStav = nemocenska.InkurabilniStavDLO;
                    DataZDavky.NavazujiciRozhodnuti = nemocenska.NavazujícíRozhodnutíDLO;

                    // OPP block: the child's identity and the hospitalisation range recorded on
                    // the benefit.
                    DataZDavky.DiteJmenoOPP = nemocenska.DiteJmenoOPP;
                    DataZDavky.DitePrijmeniOPP = nemocenska.DitePrijmeniOPP;
                    DataZDavky.DiteRodneCisloOPP = nemocenska.DiteRodneCisloOPP;
                    DataZDavky.DiteDatumNarozeniOPP = nemocenska.DiteDatumNarozeniOPP;
                    DataZDavky.HospitalizaceOdOPP = nemocenska.DiteHospitalizaceOdOPP;
                    DataZDavky.HospitalizaceDoOPP = nemocenska.DiteHospitalizaceDoOPP;

                    // From the benefit, PPM takes only the two birth dates; the PPM child controls
                    // are filled solely from a saved attachment below.
                    DataZDavky.DatumPoroduPPM = nemocenska.DatumPoroduPPM;
                    DataZDavky.DatumOcekavanehoPoroduPPM = nemocenska.DatumOcekavanehoPoroduPPM;

                    // Controls are fed from DataZDavky, not straight from nemocenska, so they show
                    // exactly what was just stored there.
                    OSE_D_JmenoOsetrovaneOsoby.Data = DataZDavky.OsetrovanaOsobaJmenoOSE;
                    OSE_D_PrijmeniOsetrovaneOsoby.Data = DataZDavky.OsetrovanaOsobaPrijmeniOSE;
                    OSE_D_RodneCisloOsetrovaneOsoby.Data = DataZDavky.OsetrovanaOsobaRodneCisloOSE;
                    OSE_D_DatumNarozeniOsetrovaneOsoby.Data = DataZDavky.OsetrovanaOsobaDatumNarozeniOSE;
                    OSE_D_VyplataOd.Data = DataZDavky.OsetrovaniOd;
                    OSE_D_VyplataDo.Data = DataZDavky.OsetrovaniDo;
                    // The combo box gets an index rather than a value; UrciSelectedIndexDuvoduOSE
                    // converts the stored reason into that index.
                    OSE_D_DuvodOSE.SelectedIndex = UrciSelectedIndexDuvoduOSE(DataZDavky.DuvodOsetrovani);

                    DLO_D_JmenoOsetrovaneOsoby.Data = DataZDavky.OsetrovanaOsobaJmenoDLO;
                    DLO_D_PrijmeniOsetrovaneOsoby.Data = DataZDavky.OsetrovanaOsobaPrijmeniDLO;
                    DLO_D_RodneCisloOsetrovaneOsoby.Data = DataZDavky.OsetrovanaOsobaRodneCisloDLO;
                    DLO_D_DatumNarozeniOsetrovaneOsoby.Data = DataZDavky.OsetrovanaOsobaDatumNarozeniDLO;
                    DLO_D_VyplataOd.Data = DataZDavky.HospitalizaceOdDLO;
                    DLO_D_VyplataDo.Data = DataZDavky.HospitalizaceDoDLO;

                    OPP_D_JmenoDitete.Data = DataZDavky.DiteJmenoOPP;
                    OPP_D_PrijmeniDitete.Data = DataZDavky.DitePrijmeniOPP;
                    OPP_D_RodneCisloDitete.Data = DataZDavky.DiteRodneCisloOPP;
                    OPP_D_DatumNarozeniDitete.Data = DataZDavky.DiteDatumNarozeniOPP;
                    // The paternity start-date control is seeded from the OPP hospitalisation
                    // start held in DataZDavky.
                    OPP_D_DatumNastupuNaOtcovskouDne.Data = DataZDavky.HospitalizaceOdOPP;

                    // Update is called on each control filled from the benefit after its Data has
                    // been set. The attachment block below does not call Update per control and
                    // ends with UpdateGUI instead.
                    OSE_D_JmenoOsetrovaneOsoby.Update();
                    OSE_D_PrijmeniOsetrovaneOsoby.Update();
                    OSE_D_RodneCisloOsetrovaneOsoby.Update();
                    OSE_D_DatumNarozeniOsetrovaneOsoby.Update();
                    OSE_D_VyplataOd.Update();
                    OSE_D_VyplataDo.Update();
                    OSE_D_DuvodOSE.Update();

                    // DLO and OPP controls are refreshed the same way; no PPM control is set or
                    // refreshed in this part.
                    DLO_D_JmenoOsetrovaneOsoby.Update();
                    DLO_D_PrijmeniOsetrovaneOsoby.Update();
                    DLO_D_RodneCisloOsetrovaneOsoby.Update();
                    DLO_D_DatumNarozeniOsetrovaneOsoby.Update();
                    DLO_D_VyplataOd.Update();
                    DLO_D_VyplataDo.Update();
                    OPP_D_JmenoDitete.Update();
                    OPP_D_PrijmeniDitete.Update();
                    OPP_D_RodneCisloDitete.Update();
                    OPP_D_DatumNarozeniDitete.Update();
                    OPP_D_DatumNastupuNaOtcovskouDne.Update();

                    // Everything inside this block overwrites or extends the benefit values with
                    // the saved attachment, so stored input wins wherever both sources fill the
                    // same control.
                    if (prilohaKDavce != null)
                    {
                        // Decisive period and common data are loaded before the section fields;
                        // only the decisive-period helper also receives the benefit.
                        NactiRozhodneObdobiZUlozenePrilohy(prilohaKDavce, nemocenska);
                        NactiSpolecneUdajeZUlozenePrilohy(prilohaKDavce);

                        // The two children's slots of the PPM section come only from the
                        // attachment.
                        PPM_D_JmenoDitete1.Data = prilohaKDavce.PPM_D_JmenoDitete1;
                        PPM_D_PrijmeniDitete1.Data = prilohaKDavce.PPM_D_PrijmeniDitete1;
                        PPM_D_RodneCisloDitete1.Data = prilohaKDavce.PPM_D_RodneCisloDitete1;
                        PPM_D_DatumNarozeniDitete1.Data = prilohaKDavce.PPM_D_DatumNarozeniDitete1;
                        PPM_D_JmenoDitete2.Data = prilohaKDavce.PPM_D_JmenoDitete2;
                        PPM_D_PrijmeniDitete2.Data = prilohaKDavce.PPM_D_PrijmeniDitete2;
                        PPM_D_RodneCisloDitete2.Data = prilohaKDavce.PPM_D_RodneCisloDitete2;
                        PPM_D_DatumNarozeniDitete2.Data = prilohaKDavce.PPM_D_DatumNarozeniDitete2;
                        PPM_D_DatumNastupuNaPPMDne.Data = prilohaKDavce.PPM_D_DatumNastupuNaPPMDne;
                        // Stored choices are turned into combo indices by
                        // UrciSelectedIndexZUlozeneHodnoty; the OSE reason uses its own mapper
                        // further down.
                        PPM_D_DuvodyPPM.SelectedIndex = UrciSelectedIndexZUlozeneHodnoty(prilohaKDavce.PPM_D_DuvodyPPM);
                        PPM_D_DalsiSdeleni.Data = prilohaKDavce.PPM_D_DalsiSdeleni;

                        // These assignments replace what the benefit supplied earlier,
                        // unconditionally: an empty value stored in the attachment clears the
                        // control rather than keeping the benefit's value. Example:
                        // OPP_D_JmenoDitete first shows DiteJmenoOPP, then whatever the attachment
                        // holds.
                        OPP_D_DatumNastupuNaOtcovskouDne.Data = prilohaKDavce.OPP_D_DatumNastupuNaOtcovskouDne;
                        OPP_D_JmenoDitete.Data = prilohaKDavce.OPP_D_JmenoDitete;
                        OPP_D_PrijmeniDitete.Data = prilohaKDavce.OPP_D_PrijmeniDitete;
                        OPP_D_RodneCisloDitete.Data = prilohaKDavce.OPP_D_RodneCisloDitete;
                        OPP_D_DatumNarozeniDitete.Data = prilohaKDavce.OPP_D_DatumNarozeniDitete;
                        OPP_D_DuvodOPP.SelectedIndex = UrciSelectedIndexZUlozeneHodnoty(prilohaKDavce.OPP_D_DuvodOPP);
                        // OPP section E: the shift questions, up to eight worked days, the return
                        // to work, the last working day and its working hours.
                        OPP_E_MelNaplanovaneSmeny.Data = prilohaKDavce.OPP_E_MelNaplanovaneSmeny;
                        OPP_E_OdpracovalVsechnyNaplanovaneSmeny.Data = prilohaKDavce.OPP_E_OdpracovalVsechnyNaplanovaneSmeny;
                        OPP_E_PracovalVeDnech1.Data = prilohaKDavce.OPP_E_PracovalVeDnech1;
                        OPP_E_PracovalVeDnech2.Data = prilohaKDavce.OPP_E_PracovalVeDnech2;
                        OPP_E_PracovalVeDnech3.Data = prilohaKDavce.OPP_E_PracovalVeDnech3;
                        OPP_E_PracovalVeDnech4.Data = prilohaKDavce.OPP_E_PracovalVeDnech4;
                        OPP_E_PracovalVeDnech5.Data = prilohaKDavce.OPP_E_PracovalVeDnech5;
                        OPP_E_PracovalVeDnech6.Data = prilohaKDavce.OPP_E_PracovalVeDnech6;
                        OPP_E_PracovalVeDnech7.Data = prilohaKDavce.OPP_E_PracovalVeDnech7;
                        OPP_E_PracovalVeDnech8.Data = prilohaKDavce.OPP_E_PracovalVeDnech8;
                        OPP_E_OpetovneZahajilPraci.Data = prilohaKDavce.OPP_E_OpetovneZahajilPraci;
                        OPP_E_PosledniDenOdpracoval.Data = prilohaKDavce.OPP_E_PosledniDenOdpracoval;
                        OPP_E_PracovniDobaPosledniDen.Data = prilohaKDavce.OPP_E_PracovniDobaPosledniDen;
                        OPP_E_DalsiSdeleni.Data = prilohaKDavce.OPP_E_DalsiSdeleni;

                        // DLO personal data and payout range from the attachment override the
                        // values copied from the benefit above.
                        DLO_D_JmenoOsetrovaneOsoby.Data = prilohaKDavce.DLO_D_JmenoOsetrovaneOsoby;
                        DLO_D_PrijmeniOsetrovaneOsoby.Data = prilohaKDavce.DLO_D_PrijmeniOsetrovaneOsoby;
                        DLO_D_RodneCisloOsetrovaneOsoby.Data = prilohaKDavce.DLO_D_RodneCisloOsetrovaneOsoby;
                        DLO_D_DatumNarozeniOsetrovaneOsoby.Data = prilohaKDavce.DLO_D_DatumNarozeniOsetrovaneOsoby;
                        DLO_D_VyplataOd.Data = prilohaKDavce.DLO_D_VyplataOd;
                        DLO_D_VyplataDo.Data = prilohaKDavce.DLO_D_VyplataDo;
                        DLO_D_JinaOsobaMaNarokNaPrispevek.Data = prilohaKDavce.DLO_D_JinaOsobaMaNarokNaPrispevek;
                        DLO_D_JinaOsobaMaNarokNaPrispevekOnemocnela.Data = prilohaKDavce.DLO_D_JinaOsobaMaNarokNaPrispevekOnemocnela;
                        DLO_D_MaSpolecnouDomacnost.Data = prilohaKDavce.DLO_D_MaSpolecnouDomacnost;
                        DLO_D_VztahOsetrovaneOsobyKZamestnanci.SelectedIndex = UrciSelectedIndexZUlozeneHodnoty(prilohaKDavce.DLO_D_VztahOsetrovaneOsobyKZamestnanci);
                        // Ten numbered from/to pairs of care periods; each control takes the
                        // attachment property of the same name.
                        DLO_D_PeciVykonavalOd1.Data = prilohaKDavce.DLO_D_PeciVykonavalOd1;
                        DLO_D_PeciVykonavalDo1.Data = prilohaKDavce.DLO_D_PeciVykonavalDo1;
                        DLO_D_PeciVykonavalOd2.Data = prilohaKDavce.DLO_D_PeciVykonavalOd2;
                        DLO_D_PeciVykonavalDo2.Data = prilohaKDavce.DLO_D_PeciVykonavalDo2;
                        DLO_D_PeciVykonavalOd3.Data = prilohaKDavce.DLO_D_PeciVykonavalOd3;
                        DLO_D_PeciVykonavalDo3.Data = prilohaKDavce.DLO_D_PeciVykonavalDo3;
                        DLO_D_PeciVykonavalOd4.Data = prilohaKDavce.DLO_D_PeciVykonavalOd4;
                        DLO_D_PeciVykonavalDo4.Data = prilohaKDavce.DLO_D_PeciVykonavalDo4;
                        DLO_D_PeciVykonavalOd5.Data = prilohaKDavce.DLO_D_PeciVykonavalOd5;
                        DLO_D_PeciVykonavalDo5.Data = prilohaKDavce.DLO_D_PeciVykonavalDo5;
                        DLO_D_PeciVykonavalOd6.Data = prilohaKDavce.DLO_D_PeciVykonavalOd6;
                        DLO_D_PeciVykonavalDo6.Data = prilohaKDavce.DLO_D_PeciVykonavalDo6;
                        DLO_D_PeciVykonavalOd7.Data = prilohaKDavce.DLO_D_PeciVykonavalOd7;
                        DLO_D_PeciVykonavalDo7.Data = prilohaKDavce.DLO_D_PeciVykonavalDo7;
                        DLO_D_PeciVykonavalOd8.Data = prilohaKDavce.DLO_D_PeciVykonavalOd8;
                        DLO_D_PeciVykonavalDo8.Data = prilohaKDavce.DLO_D_PeciVykonavalDo8;
                        DLO_D_PeciVykonavalOd9.Data = prilohaKDavce.DLO_D_PeciVykonavalOd9;
                        DLO_D_PeciVykonavalDo9.Data = prilohaKDavce.DLO_D_PeciVykonavalDo9;
                        DLO_D_PeciVykonavalOd10.Data = prilohaKDavce.DLO_D_PeciVykonavalOd10;
                        DLO_D_PeciVykonavalDo10.Data = prilohaKDavce.DLO_D_PeciVykonavalDo10;
                        DLO_D_VykonavalPeciPoCelouDobu.Data = prilohaKDavce.DLO_D_VykonavalPeciPoCelouDobu;
                        DLO_D_BudeSeVPeciStridat.Data = prilohaKDavce.DLO_D_BudeSeVPeciStridat;
                        // DLO section E: leave taken in two ranges, last-day hours, six schedule
                        // ranges, four ranges of work performed, and the start date of employment.
                        DLO_E_CerpalPracovniVolno.Data = prilohaKDavce.DLO_E_CerpalPracovniVolno;
                        DLO_E_CerpalPracovniVolnoOd1.Data = prilohaKDavce.DLO_E_CerpalPracovniVolnoOd1;
                        DLO_E_CerpalPracovniVolnoDo1.Data = prilohaKDavce.DLO_E_CerpalPracovniVolnoDo1;
                        DLO_E_CerpalPracovniVolnoOd2.Data = prilohaKDavce.DLO_E_CerpalPracovniVolnoOd2;
                        DLO_E_CerpalPracovniVolnoDo2.Data = prilohaKDavce.DLO_E_CerpalPracovniVolnoDo2;
                        DLO_E_DalsiSdeleni.Data = prilohaKDavce.DLO_E_DalsiSdeleni;
                        DLO_E_DelkaSmenyPosledniDen.Data = prilohaKDavce.DLO_E_DelkaSmenyPosledniDen;
                        DLO_E_PosledniDenOdpracovalHodin.Data = prilohaKDavce.DLO_E_PosledniDenOdpracovalHodin;
                        DLO_E_RozvrhDobyVykonuDo1.Data = prilohaKDavce.DLO_E_RozvrhDobyVykonuDo1;
                        DLO_E_RozvrhDobyVykonuOd1.Data = prilohaKDavce.DLO_E_RozvrhDobyVykonuOd1;
                        DLO_E_RozvrhDobyVykonuDo2.Data = prilohaKDavce.DLO_E_RozvrhDobyVykonuDo2;
                        DLO_E_RozvrhDobyVykonuOd2.Data = prilohaKDavce.DLO_E_RozvrhDobyVykonuOd2;
                        DLO_E_RozvrhDobyVykonuDo3.Data = prilohaKDavce.DLO_E_RozvrhDobyVykonuDo3;
                        DLO_E_RozvrhDobyVykonuOd3.Data = prilohaKDavce.DLO_E_RozvrhDobyVykonuOd3;
                        DLO_E_RozvrhDobyVykonuDo4.Data = prilohaKDavce.DLO_E_RozvrhDobyVykonuDo4;
                        DLO_E_RozvrhDobyVykonuOd4.Data = prilohaKDavce.DLO_E_RozvrhDobyVykonuOd4;
                        DLO_E_RozvrhDobyVykonuDo5.Data = prilohaKDavce.DLO_E_RozvrhDobyVykonuDo5;
                        DLO_E_RozvrhDobyVykonuOd5.Data = prilohaKDavce.DLO_E_RozvrhDobyVykonuOd5;
                        DLO_E_RozvrhDobyVykonuDo6.Data = prilohaKDavce.DLO_E_RozvrhDobyVykonuDo6;
                        DLO_E_RozvrhDobyVykonuOd6.Data = prilohaKDavce.DLO_E_RozvrhDobyVykonuOd6;
                        DLO_E_VPrupehuPbdobiVykonavalPraci.Data = prilohaKDavce.DLO_E_VPrupehuPbdobiVykonavalPraci;
                        DLO_E_VykonavalPraciDo1.Data = prilohaKDavce.DLO_E_VykonavalPraciDo1;
                        DLO_E_VykonavalPraciOd1.Data = prilohaKDavce.DLO_E_VykonavalPraciOd1;
                        DLO_E_VykonavalPraciDo2.Data = prilohaKDavce.DLO_E_VykonavalPraciDo2;
                        DLO_E_VykonavalPraciOd2.Data = prilohaKDavce.DLO_E_VykonavalPraciOd2;
                        DLO_E_VykonavalPraciDo3.Data = prilohaKDavce.DLO_E_VykonavalPraciDo3;
                        DLO_E_VykonavalPraciOd3.Data = prilohaKDavce.DLO_E_VykonavalPraciOd3;
                        DLO_E_VykonavalPraciDo4.Data = prilohaKDavce.DLO_E_VykonavalPraciDo4;
                        DLO_E_VykonavalPraciOd4.Data = prilohaKDavce.DLO_E_VykonavalPraciOd4;
                        DLO_E_ZahajilVykonZamestnaniDne.Data = prilohaKDavce.DLO_E_ZahajilVykonZamestnaniDne;

                        // OSE section D from the attachment, again overriding the benefit-derived
                        // values set earlier, including the payout range and the reason.
                        OSE_D_JmenoOsetrovaneOsoby.Data = prilohaKDavce.OSE_D_JmenoOsetrovaneOsoby;
                        OSE_D_PrijmeniOsetrovaneOsoby.Data = prilohaKDavce.OSE_D_PrijmeniOsetrovaneOsoby;
                        OSE_D_RodneCisloOsetrovaneOsoby.Data = prilohaKDavce.OSE_D_RodneCisloOsetrovaneOsoby;
                        OSE_D_DatumNarozeniOsetrovaneOsoby.Data = prilohaKDavce.OSE_D_DatumNarozeniOsetrovaneOsoby;
                        OSE_D_VyplataOd.Data = prilohaKDavce.OSE_D_VyplataOd;
                        OSE_D_VyplataDo.Data = prilohaKDavce.OSE_D_VyplataDo;
                        // The OSE reason goes through UrciSelectedIndexDuvoduOSE, the same mapper
                        // used for the benefit's DuvodOsetrovani, while the relationship uses the
                        // generic one.
                        OSE_D_DuvodOSE.SelectedIndex = UrciSelectedIndexDuvoduOSE(prilohaKDavce.OSE_D_DuvodOSE);
                        OSE_D_VztahOsetrovaneOsobyKZamestnanci.SelectedIndex = UrciSelectedIndexZUlozeneHodnoty(prilohaKDavce.OSE_D_VztahOsetrovaneOsobyKZamestnanci);
                        OSE_D_NazevZarizeni.Data = prilohaKDavce.OSE_D_NazevZarizeni;
                        OSE_D_ICZarizeni.Data = prilohaKDavce.OSE_D_ICZarizeni;
                        // Ten care-period pairs as in DLO; here the Do end of each pair is set
                        // before its Od end.
                        OSE_D_PeciVykonavalDo1.Data = prilohaKDavce.OSE_D_PeciVykonavalDo1;
                        OSE_D_PeciVykonavalOd1.Data = prilohaKDavce.OSE_D_PeciVykonavalOd1;
                        OSE_D_PeciVykonavalDo2.Data = prilohaKDavce.OSE_D_PeciVykonavalDo2;
                        OSE_D_PeciVykonavalOd2.Data = prilohaKDavce.OSE_D_PeciVykonavalOd2;
                        OSE_D_PeciVykonavalDo3.Data = prilohaKDavce.OSE_D_PeciVykonavalDo3;
                        OSE_D_PeciVykonavalOd3.Data = prilohaKDavce.OSE_D_PeciVykonavalOd3;
                        OSE_D_PeciVykonavalDo4.Data = prilohaKDavce.OSE_D_PeciVykonavalDo4;
                        OSE_D_PeciVykonavalOd4.Data = prilohaKDavce.OSE_D_PeciVykonavalOd4;
                        OSE_D_PeciVykonavalDo5.Data = prilohaKDavce.OSE_D_PeciVykonavalDo5;
                        OSE_D_PeciVykonavalOd5.Data = prilohaKDavce.OSE_D_PeciVykonavalOd5;
                        OSE_D_PeciVykonavalDo6.Data = prilohaKDavce.OSE_D_PeciVykonavalDo6;
                        OSE_D_PeciVykonavalOd6.Data = prilohaKDavce.OSE_D_PeciVykonavalOd6;
                        OSE_D_PeciVykonavalDo7.Data = prilohaKDavce.OSE_D_PeciVykonavalDo7;
                        OSE_D_PeciVykonavalOd7.Data = prilohaKDavce.OSE_D_PeciVykonavalOd7;
                        OSE_D_PeciVykonavalDo8.Data = prilohaKDavce.OSE_D_PeciVykonavalDo8;
                        OSE_D_PeciVykonavalOd8.Data = prilohaKDavce.OSE_D_PeciVykonavalOd8;
                        OSE_D_PeciVykonavalDo9.Data = prilohaKDavce.OSE_D_PeciVykonavalDo9;
                        OSE_D_PeciVykonavalOd9.Data = prilohaKDavce.OSE_D_PeciVykonavalOd9;
                        OSE_D_PeciVykonavalDo10.Data = prilohaKDavce.OSE_D_PeciVykonavalDo10;
                        OSE_D_PeciVykonavalOd10.Data = prilohaKDavce.OSE_D_PeciVykonavalOd10;
                        OSE_D_VykonavalPeciPoCelouDobu.Data = prilohaKDavce.OSE_D_VykonavalPeciPoCelouDobu;
                        OSE_D_JeNeniOsamely.Data = prilohaKDavce.OSE_D_JeNeniOsamely;

                        // Answers about other persons entitled to the benefit, a shared household
                        // and children under 16 in care.
                        OSE_D_JinaOsobaMaNarokNaPrispevek.Data = prilohaKDavce.OSE_D_JinaOsobaMaNarokNaPrispevek;
                        OSE_D_JinaOsobaMaNarokNaPrispevekOnemocnela.Data = prilohaKDavce.OSE_D_JinaOsobaMaNarokNaPrispevekOnemocnela;
                        OSE_D_MaSpolecnouDomacnost.Data = prilohaKDavce.OSE_D_MaSpolecnouDomacnost;
                        OSE_D_JinaOsobaSNarokemNecerpaVolno.Data = prilohaKDavce.OSE_D_JinaOsobaSNarokemNecerpaVolno;
                        OSE_D_MaNemaVPeciDiteDo16Let.Data = prilohaKDavce.OSE_D_MaNemaVPeciDiteDo16Let;
                        OSE_D_VykonavalPeciPoCelouDobu.Data = prilohaKDavce.OSE_D_VykonavalPeciPoCelouDobu;

                        // OSE section E: further notes, work on the last day of need, shift length
                        // and up to four ranges of work performed during the period.
                        OSE_E_DalsiSdeleni.Data = prilohaKDavce.OSE_E_DalsiSdeleni;
                        OSE_E_PosledniDenTrvaniPotrebyPracoval.Data = prilohaKDavce.OSE_E_PosledniDenTrvaniPotrebyPracoval;
                        OSE_E_DelkaSmenyPosledniDen.Data = prilohaKDavce.OSE_E_DelkaSmenyPosledniDen;
                        OSE_E_PosledniDenOdpracovalHodin.Data = prilohaKDavce.OSE_E_PosledniDenOdpracovalHodin;
                        OSE_E_VPrupehuObdobiOdpracovalVsechnySmeny.Data = prilohaKDavce.OSE_E_VPrupehuObdobiOdpracovalVsechnySmeny;
                        OSE_E_VPrupehuObdobiVykonavalPraci.Data = prilohaKDavce.OSE_E_VPrupehuObdobiVykonavalPraci;
                        OSE_E_VykonavalPraciDo1.Data = prilohaKDavce.OSE_E_VykonavalPraciDo1;
                        OSE_E_VykonavalPraciOd1.Data = prilohaKDavce.OSE_E_VykonavalPraciOd1;
                        OSE_E_VykonavalPraciDo2.Data = prilohaKDavce.OSE_E_VykonavalPraciDo2;
                        OSE_E_VykonavalPraciOd2.Data = prilohaKDavce.OSE_E_VykonavalPraciOd2;
                        OSE_E_VykonavalPraciDo3.Data = prilohaKDavce.OSE_E_VykonavalPraciDo3;
                        OSE_E_VykonavalPraciOd3.Data = prilohaKDavce.OSE_E_VykonavalPraciOd3;
                        OSE_E_VykonavalPraciDo4.Data = prilohaKDavce.OSE_E_VykonavalPraciDo4;
                        OSE_E_VykonavalPraciOd4.Data = prilohaKDavce.OSE_E_VykonavalPraciOd4;
                        OSE_E_DelkaSmenyPosledniDen.Data = prilohaKDavce.OSE_E_DelkaSmenyPosledniDen;
                        OSE_E_PosledniDenOdpracovalHodin.Data = prilohaKDavce.OSE_E_PosledniDenOdpracovalHodin;

                        // Called once at the end, and only when an attachment was loaded.
                        // Otherwise the form keeps the state left by the per-control Update calls
                        // above.
                        UpdateGUI();
                    }
                }
            }
        }
    }
}
