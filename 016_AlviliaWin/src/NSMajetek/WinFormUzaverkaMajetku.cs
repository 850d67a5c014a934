/*
 * Runs the monthly closing of asset records for one accounting month: it creates or reopens a
 * closing record, builds the month's depreciation change document, posts and unposts change
 * documents, and closes the month to start the next one. The constructor loads the current
 * closing, counts the month's posted and unposted accounting change documents, then sets control
 * states from those counts and the closing's flags. The handlers change the shared `uzaverka`
 * record and recount the documents. UlozitOperaci prepends a timestamped protocol entry, saves the
 * data space and, if the save succeeds, re-runs nastavControls. nastavControls also writes
 * uzaverka.Zuctovano, so the counts must be current before it runs.
 */
#region using ..
using Torravio.Framework;
using DevExpress.XtraEditors;
using DevExpress.XtraGrid.Views.Grid;
using Alvilia.Aplikace;
using System;
using System.Linq;
using System.Windows.Forms;
using DevExpress.XtraWaitForm;
using StavUzaverkyMajetkuEnum = Alvilia.Aplikace.StavUzaverkyMajetkuEnum;
#endregion

namespace Alvilia.Win.NSMajetek
{
    /// <summary>
    /// Uzvarka majetku
    /// </summary>
    public partial class WinFormUzaverkaMajetku : WinFormKlasik
    {
        /// <summary>
        /// The closing being worked on, read and changed by every handler; set by
        /// NactiAktualniUzaverku or VytvorUzaverku and replaced by the close and reopen buttons.
        /// </summary>
        private UzaverkaMajetku uzaverka;

        /// <summary>
        /// Counts of accounting change documents dated inside uzaverka.Mesic, posted and not
        /// posted; refreshed only by NastavPoctyZuctovanychDokladu and read by nastavControls to
        /// enable buttons.
        /// </summary>
        int zuctovanychDokladu;
        int nezuctovanychDokladu;

        public WinFormUzaverkaMajetku()
        {
            InitializeComponent();

            var cfg = SupervisorKlasikCore.Nastaveni;
            var varianta = cfg.VariantaUctovaniZasob;

            // Order matters: the counts filter on uzaverka.Mesic, so the closing must be loaded
            // first, and nastavControls needs both the closing and the counts.
            NactiAktualniUzaverku();
            NastavPoctyZuctovanychDokladu();

            nastavControls();
        }

        private void WinFormUzaverkaZasob_Load(object sender, EventArgs e)
        {

        }

        private void NactiAktualniUzaverku()
        {
            // Takes the first closing that is Open or in progress; if there is none, a new one is
            // created after the last closed one.
            var akt = DatovyProstor.Query<UzaverkaMajetku>().Where(x => x.Stav == StavUzaverkyMajetkuEnum.Otevřeno || x.Stav == StavUzaverkyMajetkuEnum.Probíhá_uzávěrka).FirstOrDefault();

            if (akt == null)
            {
                VytvorUzaverku();
                return;
            }

            uzaverka = akt;
        }

        /// <summary>
        /// Příprava na nový měsíc evidenvt majetku
        /// </summary>
        private void VytvorUzaverku(UzaverkaMajetku predchazejiciUzaverka = null)
        {
            // With no current accounting year nothing is created and uzaverka keeps whatever value
            // it had.
            if (UcetniRok.AktualniRok != null)
            {

                int aktRokOid = UcetniRok.AktualniRok.Oid;

                // The new record lives in the data space session, so the save in UlozitOperaci at
                // the end persists it.
                uzaverka = new UzaverkaMajetku(DatovyProstor.Session);
                uzaverka.Stav = StavUzaverkyMajetkuEnum.Otevřeno;

                if (predchazejiciUzaverka == null)
                {
                    // When no predecessor is passed (the call from NactiAktualniUzaverku), the
                    // closed closing whose month ends latest is used; with closed January and
                    // February, February is chosen.
                    predchazejiciUzaverka = DatovyProstor.Query<UzaverkaMajetku>().Where(x => x.Stav == StavUzaverkyMajetkuEnum.Uzavřeno).OrderByDescending(x => x.Mesic.DatumDo).FirstOrDefault();
                }

                // nazaloha předhozího
                if (predchazejiciUzaverka != null)
                {
                    uzaverka.PredchoziUzaverka = predchazejiciUzaverka;

                    //nejprve zkus najít nasledujici měsícv aktualnim roce
                    var dalsiM = DatovyProstor.Query<UcetniMesic>().Where(x => x.UcetniRok.Oid == predchazejiciUzaverka.Mesic.UcetniRok.Oid && x.DatumOd > predchazejiciUzaverka.Mesic.DatumDo && x.Typ == TypUcetnihoMesiceEnum.MěsíčníObrat).OrderBy(x => x.DatumDo).FirstOrDefault();

                    // At year end no such month exists, so the first monthly-turnover month of the
                    // following year, ordered by start, is taken.
                    if (dalsiM == null)
                    {
                        //najdi nasledující ťrok
                        var nasledujiciRok = DatovyProstor.Query<UcetniRok>().Where(x => x.DatumOd > predchazejiciUzaverka.Mesic.UcetniRok.DatumDo).OrderBy(x => x.DatumOd).FirstOrDefault();

                        dalsiM = DatovyProstor.Query<UcetniMesic>().Where(x => x.UcetniRok.Oid == nasledujiciRok.Oid && x.Typ == TypUcetnihoMesiceEnum.MěsíčníObrat).OrderBy(x => x.DatumDo).FirstOrDefault();

                        
                    }

                    if (dalsiM != null)
                    {
                        uzaverka.Mesic = dalsiM;
                    }
                }


                // With no predecessor, or no following month found, month number 1 of the current
                // accounting year is used.
                if (uzaverka.Mesic == null)
                {
                    uzaverka.Mesic = DatovyProstor.Query<UcetniMesic>().Where(x => x.UcetniRok.Oid == aktRokOid && x.Cislo == 1).FirstOrDefault();
                }

                // Logging the step also saves the new closing and refreshes the controls.
                UlozitOperaci($"Založena nová uzávěrka pro obdobi {uzaverka.Mesic}", "");
            }
        }


        /// <summary>
        /// Derives every button's enabled state and both check marks from the closing's flags and
        /// the two counts; it also sets uzaverka.Zuctovano, so calling it changes data, not only
        /// the view.
        /// </summary>
        private void nastavControls()
        {
            textEditZaMesic.Text = uzaverka.Mesic?.ThisString;

            if (!uzaverka.VypoctenyOdpisy)
            {
                simpleButtonVytvoritOdpisy.Enabled = true;
                textEditZaMesic.Enabled = false;
                checkEditOdpisy.Checked = false;
            }
            else
            {
                simpleButtonVytvoritOdpisy.Enabled = false;
                textEditZaMesic.Enabled = false;
                checkEditOdpisy.Checked = true;
            }

            // Cancelling depreciation is allowed only while no change document of the month is
            // posted.
            if (uzaverka.VypoctenyOdpisy && zuctovanychDokladu == 0)
            {
                simpleButtonStornovatOdpisy.Enabled = true;
            }
            else
            {
                simpleButtonStornovatOdpisy.Enabled = false;
            }

            labelControlZuctovani.Text = $"Změnové doklady - nezúčtováno {nezuctovanychDokladu} / zúčtováno {zuctovanychDokladu}";

            // Zuctovano is true exactly when no unposted accounting document exists in the month.
            if (nezuctovanychDokladu > 0)
            {
                simpleButtonZuctovatZmeny.Enabled = true;
                uzaverka.Zuctovano = false;
                checkEditZuctovano.Checked = false;
            }
            else
            {
                simpleButtonZuctovatZmeny.Enabled = false;
                uzaverka.Zuctovano = true;
                checkEditZuctovano.Checked = true;
            }

            if (zuctovanychDokladu > 0)
            {
                simpleButtonOductovatZmeny.Enabled = true;
            }
            else
            {
                simpleButtonOductovatZmeny.Enabled = false;
            }

            // Closing needs computed depreciation and zero unposted documents; counts 0 unposted /
            // 5 posted with depreciation done enable it, 1 / 4 do not.
            if (nezuctovanychDokladu == 0 && uzaverka.VypoctenyOdpisy)
            {
                simpleButtonUzavrit.Enabled = true;
            }
            else
            {
                simpleButtonUzavrit.Enabled = false;
            }

            // Returning to the previous closing is offered only before depreciation is computed
            // here and only when a predecessor exists.
            if (!uzaverka.VypoctenyOdpisy && uzaverka.PredchoziUzaverka != null)
            {
                simpleButtonOtevrit.Enabled = true;
            }
            else
            {
                simpleButtonOtevrit.Enabled = false;
            }

            if (uzaverka.PredchoziUzaverka == null)
            {
                textEditPosledniMesic.Text = "";
            }
            else
            {
                textEditPosledniMesic.Text = uzaverka.PredchoziUzaverka.Mesic?.ThisString;
            }

            // Both memos show the same protocol, newest entry first because UlozitOperaci
            // prepends.
            memoEditProtokol.Text = uzaverka.Protokol;
            memoEditProtokol2.Text = uzaverka.Protokol;
        }

        private void dateEditKeDni_EditValueChanged(object sender, EventArgs e)
        {
        }


        /// <summary>
        /// Checks disposal documents first, then rebuilds the month's depreciation rows in one
        /// change document of series "ZO" and marks depreciation as computed.
        /// </summary>
        private void simpleButtonVytvoritOdpisy_Click(object sender, EventArgs e)
        {
            try
            {
                if (uzaverka?.Mesic != null)
                {
                    string protokol = "";

                    //Kontrola vyrazeneho majetku
                    string kontrolaVyradeni = "";

                    // Disposal rows on accounting documents dated within the month, both ends
                    // inclusive.
                    var zmenyMajetku = DatovyProstor.Query<RadekZmenaMajetku>().Where(x => x.Doklad.JeUcetniDoklad && x.DruhZmeny.DruhZmenyUcetni == CastkaZmenyMajetkuEnum.VyrazeniDoInventarniKarty && x.Doklad.Datum >= uzaverka.Mesic.DatumOd && x.Doklad.Datum <= uzaverka.Mesic.DatumDo);

                    foreach (var zmena in zmenyMajetku)
                    {
                        // A disposed asset that still has a nonzero accounting balance is listed
                        // in the check text.
                        if (zmena.Majetek.ZustatekUcetni != 0)
                        {
                            kontrolaVyradeni += $"Doklad {zmena.Doklad.ThisString} majetek {zmena.Majetek.ThisString}{Environment.NewLine} - po vyřazení účetní zůstatek {zmena.Majetek.ZustatekUcetni}{Environment.NewLine}";
                        }
                    }

                    bool zmeny = true;

                    if (!string.IsNullOrWhiteSpace(kontrolaVyradeni))
                    {
                        kontrolaVyradeni = $"Kontrola dokladů vyřazení{Environment.NewLine}{kontrolaVyradeni}";
                        protokol += kontrolaVyradeni;
                        // The warning is put at the top of the processing memo before the user is
                        // asked.
                        memoEditProtokol2.Text = kontrolaVyradeni + Environment.NewLine + memoEditProtokol2.Text;

                        // Answering No leaves zmeny false, so the handler ends without creating
                        // anything.
                        zmeny = SupervisorCore.ShowDialogMessage($"{kontrolaVyradeni}{Environment.NewLine}{Environment.NewLine}Zúčtovat?", "Kontrola vyřazení", SupervisorCore.AXDialogButtons.YesNo, SupervisorCore.AXDialogIcons.Warning) == SupervisorCore.AXDialogResultEnum.Ano;
                    }

                    if (zmeny) //zakladam novy doklad
                    {
                        int diZmenaMajetku = SupervisorKlasikCore.DejKlicDataInfa(typeof(ZmenaMajetku));

                        // The series must belong to the month's accounting year and the change
                        // document type; without it the handler returns, and finally still hides
                        // the wait window.
                        var radaDokladu = DatovyProstor.Query<RadaDokladu>().Where(x => x.UcetniRok.Oid == uzaverka.Mesic.UcetniRok.Oid && x.TypDokladu.Oid == diZmenaMajetku && x.Rada == "ZO").FirstOrDefault();
                        if (radaDokladu == null)
                        {
                            SupervisorCore.ShowDialogMessage("Nenalezena řada dokladů pro odpis", "");
                            return;
                        }

                        var dzOdpis = DatovyProstor.Query<DruhZmenyMajetku>().Where(x => x.Kod == "99").FirstOrDefault();
                        if (dzOdpis == null)
                        {
                            SupervisorCore.ShowDialogMessage("Nenalezen druh změny pro odpis - kód 99", "");
                            return;
                        }

                        // The document number is the series start plus the month number: CisloOd
                        // 1000 and month 3 give 1003, so each month has its own document.
                        long cisloDokladu = radaDokladu.CisloOd + uzaverka.Mesic.Cislo;

                        //Naleznu existujici novu uzavreni a smazu odpisy za mesic
                        var zmenovyDoklad = DatovyProstor.Query<ZmenaMajetku>().Where(x => x.Cislo ==cisloDokladu && x.Rada.Oid == radaDokladu.Oid).FirstOrDefault();
                        if (zmenovyDoklad != null)
                        {
                            //uz existuje smazu odpisy
                            DatovyProstor.Session.Delete(zmenovyDoklad.Radky.Where(x => x.DruhZmeny != null && x.DruhZmeny.Oid == dzOdpis.Oid).ToList());
                        }
                        else
                        {
                            // If Poridit returns something other than a ZmenaMajetku,
                            // zmenovyDoklad stays null and the message below is shown.
                            var dokl = Doklad.Poridit(radaDokladu, cisloDokladu, null);
                            if (dokl is ZmenaMajetku)
                            {
                                zmenovyDoklad = (ZmenaMajetku)dokl;
                            }
                        }

                        if (zmenovyDoklad != null)
                        {
                            // One rate collection is created once and passed to every per-asset
                            // call.
                            var sazby = new DevExpress.Xpo.XPCollection<OdpisoveSazbyMajetku>(DatovyProstor.Session);

                            zmenovyDoklad.DruhDokladu = DruhZmenovehoDokladuMajetkuEnum.Uzávěrkový_doklad;
                            zmenovyDoklad.Datum = uzaverka.Mesic.DatumDo;
                            SupervisorCore.ShowWaitWindow("Vytváří se účetní odpisy ...");

                            // Only non-small assets are processed; the count is the progress
                            // total.
                            var q = DatovyProstor.Query<Majetek>().Where(x => !x.JeDrobny);
                            var nMajetku = q.Count();
                            int nMajetkuAktualni = 0;

                            int nMajetkuVypocteno = 0;
                            decimal celkovaCastka = 0;

                            foreach(var karta in q)
                            {
                                // Assets with any disposal row dated up to month end are skipped
                                // and not counted in progress, so the shown number can stay below
                                // nMajetku.
                                if (!DatovyProstor.Query<RadekZmenaMajetku>().Where(x => x.Majetek.Oid == karta.Oid && x.Doklad.Datum <= uzaverka.Mesic.DatumDo && x.DruhZmeny.JeVyrazeni).Any())
                                {
                                    nMajetkuAktualni++;
                                    SupervisorCore.ShowWaitWindow($"Vytváří se účetní odpisy {nMajetkuAktualni}/{nMajetku}");
                                    // Item1 is the depreciation amount, Item2 an optional note; a
                                    // zero amount adds no row.
                                    var zm = BLMajetek.DejUcetniOdpis(karta, uzaverka.Mesic, false, true, true, sazby);
                                    if (zm.Item1 != 0)
                                    {
                                        var drz = new RadekZmenaMajetku(DatovyProstor.Session);
                                        drz.Majetek = karta;
                                        drz.DruhZmeny = dzOdpis;
                                        drz.DatumZmeny = uzaverka.Mesic.DatumDo;
                                        drz.Castka = zm.Item1;

                                        if (!string.IsNullOrWhiteSpace(zm.Item2))
                                        {
                                            // A note is written to the protocol only when
                                            // DejUcetniOdpis returned one, prefixed by card number
                                            // and amount.
                                            protokol += $"{karta.Cislo} {drz.Castka}";
                                            protokol += $" - {zm.Item2}{Environment.NewLine}";
                                        }

                                        //nahodím aktuální na kartě
                                        drz.Stredisko = karta.NaStredisku;
                                        drz.Cinnost = karta.NaCinnost;
                                        drz.Zakazka = karta.NaZakazce;
                                        drz.Stroj = karta.Stroj;

                                        zmenovyDoklad.Radky.Add(drz);
                                        
                                        nMajetkuVypocteno++;
                                        celkovaCastka += drz.Castka;
                                    }
                                }
                            }
                            protokol += $"Vypočteny odpisy pro {nMajetkuVypocteno} karet, celkem {celkovaCastka} Kč{Environment.NewLine}";
                        }
                        else
                        {
                            SupervisorCore.ShowDialogMessage($"Nelze pořídit změnový doklad - řada {radaDokladu} číslo {cisloDokladu}", "");
                        }

                        // These flags are saved with the new rows by UlozitOperaci.
                        uzaverka.Stav = StavUzaverkyMajetkuEnum.Probíhá_uzávěrka;
                        uzaverka.VypoctenyOdpisy = true;

                        //Zalogovat operaci
                        UlozitOperaci("Vypočteny odpisy", protokol);

                        // Recount and refresh so the cancel and close buttons reflect the new
                        // state.
                        NastavPoctyZuctovanychDokladu();
                        nastavControls();
                    }
                }
            }
            catch (Exception ex)
            {
                SupervisorCore.ShowException(ex);
            }
            finally
            {
                // Runs on every path, including the early returns, so the wait window never stays
                // open.
                SupervisorCore.HideWaitForm();
            }
        }

        private void simpleButtonStornovatOdpisy_Click(object sender, EventArgs e)
        {
            // Finds the same document as the creation step (series "ZO", number CisloOd plus month
            // number) and deletes its code-99 rows.
            if (uzaverka?.Mesic != null)
            {
                int diZmenaMajetku = SupervisorKlasikCore.DejKlicDataInfa(typeof(ZmenaMajetku));

                var radaDokladu = DatovyProstor.Query<RadaDokladu>().Where(x => x.UcetniRok.Oid == uzaverka.Mesic.UcetniRok.Oid && x.TypDokladu.Oid == diZmenaMajetku && x.Rada == "ZO").FirstOrDefault();
                if (radaDokladu == null)
                {
                    SupervisorCore.ShowDialogMessage("Nenalezena řada dokladů pro odpis", "");
                    return;
                }

                var dzOdpis = DatovyProstor.Query<DruhZmenyMajetku>().Where(x => x.Kod == "99").FirstOrDefault();
                if (dzOdpis == null)
                {
                    SupervisorCore.ShowDialogMessage("Nenalezen druh změny pro odpis - kód 99", "");
                    return;
                }

                long cisloDokladu = radaDokladu.CisloOd + uzaverka.Mesic.Cislo;

                //Naleznu existujici novu uzavreni a smazu odpisy za mesic
                var zmenovyDoklad = DatovyProstor.Query<ZmenaMajetku>().Where(x => x.Cislo == cisloDokladu && x.Rada.Oid == radaDokladu.Oid).FirstOrDefault();
                if (zmenovyDoklad != null)
                {
                    //uz existuje smazu odpisy
                    DatovyProstor.Session.Delete(zmenovyDoklad.Radky.Where(x => x.DruhZmeny != null && x.DruhZmeny.Oid == dzOdpis.Oid).ToList());
                }
                else
                {
                    SupervisorCore.ShowDialogMessage($"Nenalezen změnový doklad ke stornu - řada {radaDokladu} číslo {cisloDokladu}", "");
                }

                // The closing returns to Open with depreciation not computed even when no document
                // was found.
                uzaverka.Stav = StavUzaverkyMajetkuEnum.Otevřeno;
                uzaverka.VypoctenyOdpisy = false;
                //Zalogovat operaci
                UlozitOperaci("Storno odpisu", $"Změnový doklad ke stornu - řada {radaDokladu} číslo {cisloDokladu}");

                NastavPoctyZuctovanychDokladu();
                nastavControls();
            }
        }

        private void simpleButtonZuctovatZmeny_Click(object sender, EventArgs e)
        {
            // Posts each unposted accounting change document of the month one by one, saving after
            // each, so one failure does not undo the others.
            int pocetZuctovanych = 0;
            int pocetNezuctovanych = 0;

            string hlaska = "";
            string problemy = "";

            //nactu doklady a postupne je zkousim zúčtovat
            try
            {
                foreach (var zmena in DatovyProstor.Query<ZmenaMajetku>().Where(x => x.JeUcetniDoklad && !x.JeZuctovan && x.Datum >= uzaverka.Mesic.DatumOd && x.Datum <= uzaverka.Mesic.DatumDo))
                {
                    zmena.OtevrenJenKZuctovani = true;

                    string prerusChyba = "";
                    // ZuctujDoklad fills prerusChyba when it refuses; a failed save adds the data
                    // space exception message instead.
                    if (zmena.ZuctujDoklad(ref prerusChyba))
                    {
                        if (DatovyProstor.Ulozit())
                        {
                            pocetZuctovanych++;
                        }
                        else
                        {
                            problemy += $"Doklad {zmena.ThisString}:{prerusChyba}{DatovyProstor.Exception?.Message}{Environment.NewLine}";
                            // Prerusit(false) is called after each failure before moving on to the
                            // next document.
                            DatovyProstor.Prerusit(false);

                            pocetNezuctovanych++;
                        }
                    }
                    else
                    {
                        problemy += $"Doklad {zmena.ThisString}:{prerusChyba}{Environment.NewLine}";
                        DatovyProstor.Prerusit(false);

                        pocetNezuctovanych++;
                    }
                }
            }
            catch (Exception ex)
            {
                // An exception stops the loop, but the summary, recount and log below still run.
                problemy += $"Neočekávána chyba {ex.Message}{Environment.NewLine}účtováni přerušeno{Environment.NewLine}";
            }

            NastavPoctyZuctovanychDokladu();

            //hlaska
            hlaska += $"Celkem zúčtováno {pocetZuctovanych} dokladů.";


            //hlaska
            if (pocetNezuctovanych > 0)
            {
                hlaska += $"Při zúčtování {pocetNezuctovanych} dokladů se vyskytla chyba a nebylo je možné doúčtovat{Environment.NewLine}{Environment.NewLine}{problemy}";
            }

            NastavPoctyZuctovanychDokladu();

            // Zuctovano is set from the fresh count; UlozitOperaci saves it and refreshes the
            // controls.
            if (nezuctovanychDokladu > 0)
            {
                uzaverka.Zuctovano = false;
            }
            else
            {
                uzaverka.Zuctovano = true;
            }

            // ulozit aktualni stav uzaverky
            UlozitOperaci("Zúčtování změnových dokladů", hlaska);

        }

        private void simpleButtonOductovatZmeny_Click(object sender, EventArgs e)
        {
            try
            {
                int pocetZuctovanych = 0;
                int pocetNezuctovanych = 0;

                string hlaska = "";
                string problemy = "";

                //nactu doklady a zkusim u nich zavolat odúčtování
                try
                {
                    // Takes every posted change document of the month; unlike the counts, this
                    // query does not filter on JeUcetniDoklad.
                    foreach (var doklad in DatovyProstor.Query<ZmenaMajetku>().Where(x => x.JeZuctovan && x.Datum >= uzaverka.Mesic.DatumOd && x.Datum <= uzaverka.Mesic.DatumDo))
                    {
                        bool bdokladOductovan = true;
                        doklad.OtevrenJenKZuctovani = true;
                        string prerusChyba = "";
                        // A document whose accounting month is already closed is not unposted and
                        // is reported with that reason.
                        if (doklad.JeUzavrenUcetniMesic)
                        {
                            bdokladOductovan = false;
                            prerusChyba = "Účetní měsíc uzavřen";
                        }
                        else
                        {
                            doklad.OductujDoklad();

                            if (DatovyProstor.Ulozit())
                            {
                                // Despite its name, this counter holds the documents successfully
                                // unposted.
                                pocetZuctovanych++;
                            }
                            else
                            {
                                bdokladOductovan = false;
                            }
                        }

                        if (!bdokladOductovan)
                        {
                            // prerusChyba is empty unless the month was closed; a failed save
                            // contributes the data space exception message.
                            problemy += $"Doklad {doklad.ThisString}:{prerusChyba}{DatovyProstor.Exception?.Message}{Environment.NewLine}";
                            DatovyProstor.Prerusit(false);

                            pocetNezuctovanych++;
                        }
                    }
                }
                catch (Exception ex)
                {
                    problemy += $"Neočekávána chyba {ex.Message}{Environment.NewLine} Odúčtování přerušeno{Environment.NewLine}";
                }

                NastavPoctyZuctovanychDokladu();

                hlaska += $"Celkem Odúčtováno {pocetZuctovanych} dokladů.";

                if (pocetNezuctovanych > 0)
                {
                    hlaska += $"Při odúčtování {pocetNezuctovanych} dokladů se vyskytla chyba a nebylo je možné oúčtovat{Environment.NewLine}{Environment.NewLine}{problemy}";
                }

                NastavPoctyZuctovanychDokladu();

                if (nezuctovanychDokladu > 0)
                {
                    uzaverka.Zuctovano = false;
                }
                else
                {
                    uzaverka.Zuctovano = true;
                }
                UlozitOperaci("Odúčtování změnových dokladů", hlaska);
            }
            catch (Exception ex)
            {
                SupervisorCore.ShowException(ex);
            }
            finally
            {
                SupervisorCore.HideWaitForm();
            }

        }

        private void simpleButtonUzavrit_Click(object sender, EventArgs e)
        {
            // Marks this closing done and Closed, saves it, then creates the next one with this
            // closing as predecessor so the following month is chosen.
            uzaverka.UzaverkaDokoncena = true;
            uzaverka.Stav = StavUzaverkyMajetkuEnum.Uzavřeno;

            UlozitOperaci($"Měsíční uzavření evidence majetku", "");

            VytvorUzaverku(uzaverka);

            NastavPoctyZuctovanychDokladu();
            nastavControls();
        }

        private void NastavPoctyZuctovanychDokladu()
        {
            // Both counts cover accounting change documents dated inside the month, inclusive at
            // both ends; a document is in exactly one of them.
            zuctovanychDokladu = DatovyProstor.Query<ZmenaMajetku>().Where(x => x.JeUcetniDoklad && x.JeZuctovan && x.Datum >= uzaverka.Mesic.DatumOd && x.Datum <= uzaverka.Mesic.DatumDo).Count();
            nezuctovanychDokladu = DatovyProstor.Query<ZmenaMajetku>().Where(x => x.JeUcetniDoklad && !x.JeZuctovan && x.Datum >= uzaverka.Mesic.DatumOd && x.Datum <= uzaverka.Mesic.DatumDo).Count();
        }

        private void simpleButtonOtevrit_Click(object sender, EventArgs e)
        {
            // The current closing is cancelled and saved, then its predecessor becomes current and
            // goes back to in progress; e.g. April is cancelled and March reopened.
            uzaverka.Stav = StavUzaverkyMajetkuEnum.Stornováno;
            UlozitOperaci($"Storno uzávěrky a přechod na uzávěrku", "");

            uzaverka = uzaverka.PredchoziUzaverka;
            uzaverka.Stav = StavUzaverkyMajetkuEnum.Probíhá_uzávěrka;
            UlozitOperaci($"Opětovné otevření uzávěrky", "");

            NastavPoctyZuctovanychDokladu();
            nastavControls();
        }

        /// <summary>
        /// ULOZI aktualni stav uzaverky
        /// </summary>
        private void UlozitOperaci(string krok, string popis)
        {
            // Builds the new protocol as timestamp and step, optional description, a blank line,
            // then the old text: old "A" with step "B" and empty popis gives "<time> B", newline,
            // blank line, "A".
            var s = uzaverka.Protokol;

            // The "u" format gives a sortable date and time with a trailing Z but does not convert
            // the local time to UTC.
            uzaverka.Protokol = $"{DateTime.Now.ToString("u")} {krok}";
            uzaverka.Protokol += Environment.NewLine;

            if (!string.IsNullOrWhiteSpace(popis))
            {
                uzaverka.Protokol += $"{popis}";
                uzaverka.Protokol += Environment.NewLine;
            }

            if (!string.IsNullOrWhiteSpace(s))
            {
                uzaverka.Protokol += Environment.NewLine;
                uzaverka.Protokol += s;
            }

            // On a failed save a message is shown and the controls are not refreshed.
            if (!DatovyProstor.Ulozit())
            {
                SupervisorCore.ShowDialogMessage("Chyba při uložení stavu uzávěrky", "");
                return;
            }

            nastavControls();
        }

        private void textEditMesic_EditValueChanged(object sender, EventArgs e)
        {
        }

        private void simpleButtonKontrolaZustatku_Click(object sender, EventArgs e)
        {
            SupervisorCore.ShowDialogMessage("Připravujeme - zatím neimplementováno", "");
        }

        private void simpleButtonKontrolaObratu_Click(object sender, EventArgs e)
        {
            SupervisorCore.ShowDialogMessage("Připravujeme - zatím neimplementováno", "");
        }

        private void labelControl2_Click(object sender, EventArgs e)
        {

        }
    }
}
