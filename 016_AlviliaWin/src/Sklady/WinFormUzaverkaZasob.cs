/*
 * Runs the stock closing from one form. It loads the open closing record (state not started or in
 * progress) or creates one dated to a month end, then takes the user through partial blocking,
 * full blocking, accounting or unaccounting of stock documents, and final closing. Every state
 * change goes through UlozitOperaci, which appends a timestamped line to the closing's protocol,
 * saves the data space and redraws the controls. NastavControls enables buttons from the closing's
 * blocking flags and from four document counts, so NastavPoctyZuctovanychDokladu must refresh
 * those counts first. Closing creates the next closing linked to this one, and reopening cancels
 * the current one and returns to its predecessor.
 */
using Torravio.Framework;
using DevExpress.Utils;
using DevExpress.XtraEditors;
using DevExpress.XtraEditors.Repository;
using DevExpress.XtraEditors.ViewInfo;
using Alvilia.Aplikace;
using System;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using VariantaUctovaniZasobEnum = Alvilia.Aplikace.VariantaUctovaniZasobEnum;

namespace Alvilia.Win.Sklady
{
    public partial class WinFormUzaverkaZasob : WinFormKlasik
    {
        /// <summary>
        /// The closing the form works on. Every handler reads and changes it, and it is replaced
        /// when a closing is finished or reopened.
        /// </summary>
        private UzaverkaZasob uzaverka;

        /// <summary>
        /// Cached document counts read by NastavControls. They stay zero until
        /// NastavPoctyZuctovanychDokladu runs and are only as current as its last call.
        /// </summary>
        int zuctovanychPrijmu;
        int nezucovanychPrijmu;
        int zuctovanychOstatnich;
        int nezuctovanychOstatnich;
        /// <summary>
        /// Set once on load from the accounting variant setting. When false, all four counts are
        /// forced to zero.
        /// </summary>
        bool uctujiSeZasoby;

        public WinFormUzaverkaZasob()
        {
            InitializeComponent();
        }

        #region Load

        private void WinFormUzaverkaZasob_Load(object sender, EventArgs e)
        {
            // Only the variant A_třída_1_Zásoby counts documents. Any other variant leaves the
            // accounting buttons disabled.
            if (SupervisorKlasikCore.Nastaveni.VariantaUctovaniZasob == VariantaUctovaniZasobEnum.A_třída_1_Zásoby)
            {
                uctujiSeZasoby = true;
            }
            else
            {
                uctujiSeZasoby = false;
            }

            // Must run first, because both following calls read uzaverka.
            NactiAktualniUzaverku();

            // Counts are computed before NastavControls, which uses them to enable buttons and
            // fill the labels.
            NastavPoctyZuctovanychDokladu();

            NastavControls();
        }

        #endregion

        private void NactiAktualniUzaverku()
        {
            // Takes the first closing that is either not started or in progress, so a closing
            // reopened by simpleButtonOtevrit is picked up here.
            var aktualniUzaverka = DatovyProstor.Query<UzaverkaZasob>().Where(x => x.Stav == StavUzaverkyZasobEnum.Probíhá || x.Stav == StavUzaverkyZasobEnum.Nezahájeno).FirstOrDefault();

            if (aktualniUzaverka == null)
            {
                // No open closing exists, so a new one is built and saved right away through
                // UlozitOperaci.
                VytvorUzaverku();
            }
            else
            {
                uzaverka = aktualniUzaverka;
            }            
        }

        /// <summary>
        /// The optional argument lets the caller pass the closing it has just finished, so no query
        /// is needed to find it.
        /// </summary>
        private void VytvorUzaverku(UzaverkaZasob predchazejiciUzaverka = null)
        {
            //vytvořím novou uzávěrku, posouvám na ní datum
            uzaverka = new UzaverkaZasob(DatovyProstor);
            // The creation time is stored in DatumCasZahajeni, and the closing starts as not
            // started.
            uzaverka.Stav = StavUzaverkyZasobEnum.Nezahájeno;
            uzaverka.DatumCasZahajeni = DateTime.Now;

            if (predchazejiciUzaverka == null)
            {
                // Without an argument, the latest closing that was finished (ordered by
                // UzavrenoKeDni) becomes the predecessor.
                predchazejiciUzaverka = DatovyProstor.Query<UzaverkaZasob>().Where(x => x.Stav == StavUzaverkyZasobEnum.Uzavřeno).OrderByDescending(x => x.UzavrenoKeDni).FirstOrDefault();
            }

            if (predchazejiciUzaverka != null)
            {
                uzaverka.PredchoziUzaverka = predchazejiciUzaverka;

                // First day of the predecessor's month, plus one month, minus one day gives the
                // last day of that month.
                DateTime posledniDenMesice = new DateTime(predchazejiciUzaverka.UzavrenoKeDni.Year, predchazejiciUzaverka.UzavrenoKeDni.Month, 1).AddMonths(1).AddDays(-1);

                // Example: a predecessor closed on 31 March gives 1 April after adding a day, 1
                // May after adding a month, and 30 April after subtracting a day. A predecessor
                // closed mid-month on 15 March gets 31 March instead.
                if (predchazejiciUzaverka.UzavrenoKeDni == posledniDenMesice)
                {
                    //uzavřeno ke konci měsíce předchozí
                    uzaverka.UzavrenoKeDni = posledniDenMesice.AddDays(1).AddMonths(1).AddDays(-1);
                }
                else
                {
                    // The predecessor ended mid-month, so the new closing finishes that same
                    // month.
                    uzaverka.UzavrenoKeDni = posledniDenMesice;
                }
            }
            else
            {
                //je první uzávěrka v daném období, uzavírá se k posledímu dni z předchozího měsíce
                uzaverka.UzavrenoKeDni = new DateTime(DateTime.Today.Year, DateTime.Today.Month, 1).AddDays(-1);
            }

            // This call also saves the new record and refreshes the controls, although the counts
            // may not yet be current at this point.
            UlozitOperaci($"Založena nová uzávěrka ke dni {uzaverka.UzavrenoKeDni.ToShortDateString()}", "");
        }


        #region Update Controls

        /// <summary>
        /// Redraws every control from uzaverka and the cached counts. It is called after each save,
        /// so it must not itself save anything.
        /// </summary>
        private void NastavControls()
        {
            // Setting the date below fires dateEditKeDni_EditValueChanged, whose equality check
            // keeps this refresh from being logged as a user change.
            textEditStav.EditValue = uzaverka.Stav;

            //Úvod
            dateEditKeDni.DateTime = uzaverka.UzavrenoKeDni;

            //Blokace
            if (uzaverka.UzavrenaEditaceCastecne == false)
            {
                // The date can be edited only until partial blocking starts.
                simpleButtonZahajitCastecnaBlokace.Enabled = true;
                dateEditKeDni.Enabled = true;
                labelControlCastecnaBlokace.Font = new Font(labelControlCastecnaBlokace.Font.FontFamily, labelControlCastecnaBlokace.Font.Size, FontStyle.Regular);
            }
            else
            {
                simpleButtonZahajitCastecnaBlokace.Enabled = false;
                dateEditKeDni.Enabled = false;
                // The bold style marks the active block.
                labelControlCastecnaBlokace.Appearance.FontStyleDelta = FontStyle.Bold;
            }

            // Partial blocking can be lifted only while full blocking is off. Blocks must
            // therefore be removed in the reverse order to how they were set.
            if (uzaverka.UzavrenaEditaceCastecne == true && uzaverka.UzavrenaEditaceKompletne == false)
            {
                simpleButtonPrerusitCastecnaBlokace.Enabled = true;
            }
            else
            {
                simpleButtonPrerusitCastecnaBlokace.Enabled = false;
            }

            // Full blocking can start only on top of partial blocking.
            if (uzaverka.UzavrenaEditaceKompletne == false && uzaverka.UzavrenaEditaceCastecne == true)
            {
                simpleButtonZahajitUplnaBlokace.Enabled = true;
            }
            else
            {
                simpleButtonZahajitUplnaBlokace.Enabled = false;
            }

            if (uzaverka.UzavrenaEditaceKompletne == true)
            {
                simpleButtonPrerusitUplnaBlokace.Enabled = true;
            }
            else
            {
                simpleButtonPrerusitUplnaBlokace.Enabled = false;
            }

            //Příjemky
            labelControlZuctovaniPrijmu.Text = $"Příjemky - nezúčtováno { nezucovanychPrijmu} / zúčtováno { zuctovanychPrijmu }";
            // Each account or unaccount button is enabled only when it has at least one document
            // to act on.
            if (nezucovanychPrijmu > 0)
            {
                simpleButtonZuctovatPrijmy.Enabled = true;
            }
            else
            {
                simpleButtonZuctovatPrijmy.Enabled = false;
            }

            if (zuctovanychPrijmu > 0)
            {
                simpleButtonOductovatPrijmy.Enabled = true;
            }
            else
            {
                simpleButtonOductovatPrijmy.Enabled = false;
            }

            //Výdejky
            labelControlZuctovaniOstatni.Text = $"Ostatní doklady - nezúčtováno { nezuctovanychOstatnich } / zúčtováno { zuctovanychOstatnich }";
            if (nezuctovanychOstatnich > 0)
            {
                simpleButtonZuctovatZbytek.Enabled = true;
            }
            else
            {
                simpleButtonZuctovatZbytek.Enabled = false;
            }

            if (zuctovanychOstatnich > 0)
            {
                simpleButtonOductovatZbytek.Enabled = true;
            }
            else
            {
                simpleButtonOductovatZbytek.Enabled = false;
            }

            //Ostatní
            if (nezucovanychPrijmu == 0 && nezuctovanychOstatnich == 0 && uzaverka.UzavrenaEditaceKompletne == true)
            {
                simpleButtonUzavrit.Enabled = true;
            }
            else
            {
                simpleButtonUzavrit.Enabled = false;
            }

            //storno uzávěrky
            if (uzaverka.UzavrenaEditaceCastecne == false && uzaverka.PredchoziUzaverka != null)
            {
                simpleButtonOtevrit.Enabled = true;
            }
            else
            {
                simpleButtonOtevrit.Enabled = false;
            }


            // The "last closed period" fields show the predecessor's period, not the current
            // one's.
            if (uzaverka.PredchoziUzaverka == null)
            {
                textEditObdobiOd.Text = "";
                textEditObdobiDo.Text = "";
            }
            else
            {
                textEditObdobiOd.Text = uzaverka.PredchoziUzaverka.ObdobiOd.ToShortDateString();
                textEditObdobiDo.Text = uzaverka.PredchoziUzaverka.ObdobiDo.ToShortDateString();
            }

            // The memo reflects the protocol as it was at the last refresh.
            memoEditProtokol.Text = uzaverka.Protokol;
        }

        /// <summary>
        /// Recomputes the four cached counts from the data space. It must run before NastavControls
        /// after any accounting change or closing switch.
        /// </summary>
        private void NastavPoctyZuctovanychDokladu()
        {
            //použiji Obdobi s naplněným koncem, protože začátek období nebývá vždy povinný, záleží, zda se účtuje na základě dodacích listů nebo skladových pohybů

            if (uzaverka.ObdobiDo != DateTime.MinValue && uctujiSeZasoby)
            {
                // Without a period start, every accounting document dated up to the period end is
                // counted.
                if (uzaverka.ObdobiOd == DateTime.MinValue)
                {
                    // Receipts that have any product movement with DP.Kod equal to "40" are left
                    // out of the receipt counts.
                    zuctovanychPrijmu = DatovyProstor.Query<Prijemka>().Where(x => x.Datum <= uzaverka.ObdobiDo && x.JeUcetniDoklad && x.JeZuctovan && !x.PohybyProduktu.Any(y => y.DP.Kod == "40")).Count();
                    nezucovanychPrijmu = DatovyProstor.Query<Prijemka>().Where(x => x.Datum <= uzaverka.ObdobiDo && x.JeUcetniDoklad && x.JeZuctovan == false && !x.PohybyProduktu.Any(y => y.DP.Kod == "40")).Count();

                    // Delivery notes, issue slips and transfer slips are added together into the
                    // "other documents" totals.
                    zuctovanychOstatnich = DatovyProstor.Query<DodaciList>().Where(x => x.Datum <= uzaverka.ObdobiDo && x.JeUcetniDoklad && x.JeZuctovan).Count();
                    nezuctovanychOstatnich = DatovyProstor.Query<DodaciList>().Where(x => x.Datum <= uzaverka.ObdobiDo && x.JeUcetniDoklad && x.JeZuctovan == false).Count();

                    zuctovanychOstatnich += DatovyProstor.Query<Vydejka>().Where(x => x.Datum <= uzaverka.ObdobiDo && x.JeUcetniDoklad && x.JeZuctovan).Count();
                    nezuctovanychOstatnich += DatovyProstor.Query<Vydejka>().Where(x => x.Datum <= uzaverka.ObdobiDo && x.JeUcetniDoklad && x.JeZuctovan == false).Count();

                    zuctovanychOstatnich += DatovyProstor.Query<Prevodka>().Where(x => x.Datum <= uzaverka.ObdobiDo && x.JeUcetniDoklad && x.JeZuctovan).Count();
                    nezuctovanychOstatnich += DatovyProstor.Query<Prevodka>().Where(x => x.Datum <= uzaverka.ObdobiDo && x.JeUcetniDoklad && x.JeZuctovan == false).Count();
                }
                else
                {
                    // With a period start, receipts marked JeRozpracovan are also excluded from
                    // the receipt counts. Comparisons are made on the date part only.
                    zuctovanychPrijmu = DatovyProstor.Query<Prijemka>().Where(x => x.Datum.Date >= uzaverka.ObdobiOd.Date && x.JeUcetniDoklad && x.JeZuctovan && x.JeRozpracovan == false && !x.PohybyProduktu.Any(y => y.DP.Kod == "40")).Count();
                    nezucovanychPrijmu = DatovyProstor.Query<Prijemka>().Where(x => x.Datum.Date <= uzaverka.ObdobiDo.Date && x.Datum.Date >= uzaverka.ObdobiOd.Date && x.JeUcetniDoklad && x.JeZuctovan == false && x.JeRozpracovan == false && !x.PohybyProduktu.Any(y => y.DP.Kod == "40")).Count();

                    zuctovanychOstatnich = DatovyProstor.Query<DodaciList>().Where(x => x.Datum.Date >= uzaverka.ObdobiOd.Date && x.JeUcetniDoklad && x.JeZuctovan).Count();
                    nezuctovanychOstatnich = DatovyProstor.Query<DodaciList>().Where(x => x.Datum.Date <= uzaverka.ObdobiDo.Date && x.Datum.Date >= uzaverka.ObdobiOd.Date && x.JeUcetniDoklad && x.JeZuctovan == false).Count();

                    zuctovanychOstatnich += DatovyProstor.Query<Vydejka>().Where(x => x.Datum.Date >= uzaverka.ObdobiOd.Date && x.JeUcetniDoklad && x.JeZuctovan).Count();
                    nezuctovanychOstatnich += DatovyProstor.Query<Vydejka>().Where(x => x.Datum.Date <= uzaverka.ObdobiDo.Date && x.Datum.Date >= uzaverka.ObdobiOd.Date && x.JeUcetniDoklad && x.JeZuctovan == false).Count();

                    zuctovanychOstatnich += DatovyProstor.Query<Prevodka>().Where(x => x.Datum.Date >= uzaverka.ObdobiOd.Date && x.JeUcetniDoklad && x.JeZuctovan).Count();
                    nezuctovanychOstatnich += DatovyProstor.Query<Prevodka>().Where(x => x.Datum.Date <= uzaverka.ObdobiDo.Date && x.Datum.Date >= uzaverka.ObdobiOd.Date && x.JeUcetniDoklad && x.JeZuctovan == false).Count();

                    // Receipts excluded above (in progress, or with a movement coded "40") are
                    // counted under other documents instead. This is why
                    // simpleButtonZuctovatZbytek_Click also processes receipts.
                    zuctovanychOstatnich += DatovyProstor.Query<Prijemka>().Where(x => x.Datum.Date >= uzaverka.ObdobiOd.Date && x.JeUcetniDoklad && x.JeZuctovan && (x.JeRozpracovan || x.PohybyProduktu.Any(y => y.DP.Kod == "40"))).Count();
                    nezuctovanychOstatnich += DatovyProstor.Query<Prijemka>().Where(x => x.Datum.Date <= uzaverka.ObdobiDo.Date && x.Datum.Date >= uzaverka.ObdobiOd && x.JeUcetniDoklad && (x.PohybyProduktu.Any(y => y.DP.Kod == "40") || x.JeRozpracovan) && x.JeZuctovan == false).Count();
                }
            }
            else
            {
                //vůbec nelze učtovat jinak než z dodacek
                zuctovanychPrijmu = 0;
                // All zeros disable every account and unaccount button in NastavControls.
                nezucovanychPrijmu = 0;
                zuctovanychOstatnich = 0;
                nezuctovanychOstatnich = 0;
                return;
            }
        }
        #endregion

        #region Díl A Úvod

        /// <summary>
        /// Logs and saves only a real change, so programmatic refreshes that set the same date do
        /// nothing.
        /// </summary>
        private void dateEditKeDni_EditValueChanged(object sender, EventArgs e)
        {
            if (uzaverka.UzavrenoKeDni != dateEditKeDni.DateTime)
            {
                uzaverka.UzavrenoKeDni = dateEditKeDni.DateTime;
                UlozitOperaci($"Změněn datum uzávěrky na {dateEditKeDni.DateTime.ToShortDateString()}", "");
            }
        }
        #endregion

        #region Díl B Blokace       


        private void simpleButtonZahajitCastecnaBlokace_Click(object sender, EventArgs e)
        {
            // Partial blocking is the step that moves the closing from not started to in progress.
            uzaverka.Stav = StavUzaverkyZasobEnum.Probíhá;
            uzaverka.UzavrenaEditaceCastecne = true;
            UlozitOperaci("Nastavena částečná blokace zápisů", "");
        }

        private void simpleButtonPrerusitCastecnaBlokace_Click(object sender, EventArgs e)
        {
            // Lifting partial blocking returns the state to not started. This again allows
            // changing the date and reopening the predecessor.
            uzaverka.Stav = StavUzaverkyZasobEnum.Nezahájeno;
            uzaverka.UzavrenaEditaceCastecne = false;
            UlozitOperaci("Přerušena částečná blokace zápisů", "");
        }

        private void simpleButtonZahajitUplnaBlokace_Click(object sender, EventArgs e)
        {
            // Only the flag changes here. UlozitOperaci saves it and refreshes the controls, and
            // the refresh is what can enable the close button.
            uzaverka.UzavrenaEditaceKompletne = true;
            UlozitOperaci("Nastavena úplná blokace zápisů", "");
        }

        private void simpleButtonPrerusitUplnaBlokace_Click(object sender, EventArgs e)
        {
            // Lifting full blocking also clears every later check flag, so recalculation,
            // accounting and balance checks must be done again.
            uzaverka.UzavrenaEditaceKompletne = false;
            uzaverka.ProbehlyPrepocty = false;
            uzaverka.Zuctovano = false;
            uzaverka.OdsouhlazenyZustatky = false;
            uzaverka.OdsouhlasenoNaUcto = false;
            UlozitOperaci("Přerušena úplná blokace zápisů", "");
        }
        #endregion

        #region Díl C Zůstatky na skladě

        private void simpleButtonPrepocetCen_Click(object sender, EventArgs e)
        {
            // ActionResult is used both as a success flag and as a carrier of Message.
            ActionResult result = BLSklady.PrepoctiSkladoveCenyCore("", "", "", null);

            if (result)
            {
                uzaverka.ProbehlyPrepocty = true;
            }
            else
            {
                uzaverka.ProbehlyPrepocty = false;
            }

            // On failure the message starts on its own protocol line.
            UlozitOperaci("Přepočet cen", $"{(result == false ? Environment.NewLine : "")}{result.Message}");
        }

        private void simpleButtonKontrolaZustatku_Click(object sender, EventArgs e)
        {
            SupervisorCore.ShowDialogMessage("Připravujeme - zatím neimplementováno");
        }

        private void simpleButtonKontrolaZustatkuOK_Click(object sender, EventArgs e)
        {
            // Records only that the user confirmed the balances. Nothing is checked here.
            uzaverka.OdsouhlazenyZustatky = true;
            UlozitOperaci("Odsouhlaženy zůstatky dle zůstatkové sestavy", "");
        }
        #endregion

        #region Díl D Účetní operace

        //Spotřeba

        private void simpleButtonZuctovatPrijmy_Click(object sender, EventArgs e)
        {
            // The accounting call fills these through ref, and the summary is built from them
            // afterward.
            int uspesneZuctovano = 0;
            int chybZuctovano = 0;
            string zprava = "";
            string detailZpravyChyby = "";

            // Accounts receipts within the closing's period, then recounts so the labels and
            // buttons reflect the result.
            BLSkladyCore.ZuctujDoklady<Prijemka>(uzaverka.ObdobiOd, uzaverka.ObdobiDo, ref uspesneZuctovano, ref chybZuctovano, ref detailZpravyChyby);

            NastavPoctyZuctovanychDokladu();

            zprava = $"Celkem zúčtováno {uspesneZuctovano} dokladů.";
            if (chybZuctovano > 0)
            {
                // Error details from the accounting call are appended after a blank line.
                zprava += $"Při zúčtování {chybZuctovano} dokladů se vyskytla chyba a nebylo je možné doúčtovat{Environment.NewLine}{Environment.NewLine}{detailZpravyChyby}";
            }

            // The summary is saved into the protocol before the dialog is shown.
            UlozitOperaci("Doúčtování příjemek", zprava);

            SupervisorCore.ShowDialogMessage(zprava);
        }

        private void simpleButtonOductovatPrijmy_Click(object sender, EventArgs e)
        {
            int uspesneZuctovano = 0;
            int chybZuctovano = 0;
            string zprava = "";

            // The message returned through ref is replaced below by the summary text.
            BLSkladyCore.OductujDoklady<Prijemka>(uzaverka.ObdobiOd, uzaverka.ObdobiDo, ref uspesneZuctovano, ref chybZuctovano, ref zprava);

            NastavPoctyZuctovanychDokladu();

            // The summary holds the success count and, when errors occurred, the error count.
            zprava = $"Celkem odúčtováno {uspesneZuctovano} dokladů.";
            if (chybZuctovano > 0)
            {
                zprava += $"Při odúčtování {chybZuctovano} dokladů se vyskytla chyba a nebylo je možné odúčtovat";
            }

            SupervisorCore.ShowDialogMessage(zprava);

            UlozitOperaci("Odúčtování příjemek", zprava);
        }

        private void simpleButtonZuctovatZbytek_Click(object sender, EventArgs e)
        {
            // doklucnoTemp sums the successes over the document types. Errors and their details
            // accumulate across all calls.
            int uspesneZuctovano = 0;
            int doklucnoTemp = 0;
            int chybZuctovano = 0;
            string zprava = "";
            string detailZpravyChyby = "";

            // Receipts are passed here as well, each call with the trailing false argument.
            BLSkladyCore.ZuctujDoklady<Prijemka>(uzaverka.ObdobiOd, uzaverka.ObdobiDo, ref uspesneZuctovano, ref chybZuctovano, ref detailZpravyChyby, false);

            // uspesneZuctovano is reset after each call so every type's count is added once. For
            // example, 3, 2, 0 and 5 successes give a total of 10.
            doklucnoTemp += uspesneZuctovano; uspesneZuctovano = 0;

            BLSkladyCore.ZuctujDoklady<Prevodka>(uzaverka.ObdobiOd, uzaverka.ObdobiDo, ref uspesneZuctovano, ref chybZuctovano, ref detailZpravyChyby, false);

            doklucnoTemp += uspesneZuctovano; uspesneZuctovano = 0;

            BLSkladyCore.ZuctujDoklady<DodaciList>(uzaverka.ObdobiOd, uzaverka.ObdobiDo, ref uspesneZuctovano, ref chybZuctovano, ref detailZpravyChyby, false);

            doklucnoTemp += uspesneZuctovano; uspesneZuctovano = 0;

            BLSkladyCore.ZuctujDoklady<Vydejka>(uzaverka.ObdobiOd, uzaverka.ObdobiDo, ref uspesneZuctovano, ref chybZuctovano, ref detailZpravyChyby, false);

            doklucnoTemp += uspesneZuctovano;

            // Recounting after all four calls refreshes both receipt and other-document totals.
            NastavPoctyZuctovanychDokladu();

            zprava = $"Celkem zúčtováno {doklucnoTemp} dokladů.";
            if (chybZuctovano > 0)
            {
                zprava += $"Při zúčtování {chybZuctovano} dokladů se vyskytla chyba a nebylo je možné doúčtovat{Environment.NewLine}{Environment.NewLine}{detailZpravyChyby}";
            }

            UlozitOperaci("Doúčtování skladových dokladů", zprava);

            SupervisorCore.ShowDialogMessage(zprava);
        }

        private void simpleButtonOductovatZbytek_Click(object sender, EventArgs e)
        {
            // Same pattern as accounting, but only delivery notes, issue slips and transfer slips
            // are unaccounted here.
            int uspesneZuctovano = 0;
            int doklucnoTemp = 0;
            int chybZuctovano = 0;
            string zprava = "";

            BLSkladyCore.OductujDoklady<DodaciList>(uzaverka.ObdobiOd, uzaverka.ObdobiDo, ref uspesneZuctovano, ref chybZuctovano, ref zprava);

            doklucnoTemp += uspesneZuctovano; uspesneZuctovano = 0;

            BLSkladyCore.OductujDoklady<Vydejka>(uzaverka.ObdobiOd, uzaverka.ObdobiDo, ref uspesneZuctovano, ref chybZuctovano, ref zprava);

            doklucnoTemp += uspesneZuctovano; uspesneZuctovano = 0;

            BLSkladyCore.OductujDoklady<Prevodka>(uzaverka.ObdobiOd, uzaverka.ObdobiDo, ref uspesneZuctovano, ref chybZuctovano, ref zprava);

            doklucnoTemp += uspesneZuctovano;

            // The counts are refreshed before the summary is saved, and the save triggers the
            // redraw.
            NastavPoctyZuctovanychDokladu();

            zprava = $"Celkem odúčtováno {doklucnoTemp} dokladů.";
            if (chybZuctovano > 0)
            {
                zprava += $"Při odúčtování {chybZuctovano} dokladů se vyskytla chyba a nebylo je možné odúčtovat";
            }

            UlozitOperaci("Odúčtování výdejek", zprava);

            SupervisorCore.ShowDialogMessage(zprava);
        }

        //Obrat
        private void simpleButtonKontrolaObratu_Click(object sender, EventArgs e)
        {
            SupervisorCore.ShowDialogMessage("Připravujeme - zatím neimplementováno");
        }

        private void simpleButtonKontolaObratuOK_Click(object sender, EventArgs e)
        {
            // Records only the user's confirmation of agreement with the general ledger.
            uzaverka.OdsouhlasenoNaUcto = true;
            UlozitOperaci("Odsouhlašeny zůstatky na hlavní knihu", "");
        }

        #endregion

        #region Díl E Uzavření

        /// <summary>
        /// Enabled only when nothing is left unaccounted and full blocking is on.
        /// </summary>
        private void simpleButtonUzavrit_Click(object sender, EventArgs e)
        {
            //uloží se údaje
            uzaverka.UzaverkaDokoncena = true;
            // The state is set before logging so the save stores the closing as finished.
            uzaverka.Stav = StavUzaverkyZasobEnum.Uzavřeno;

            // The finished closing is saved before its successor is created, so the successor
            // links to a stored record.
            UlozitOperaci("Kompletní uzavření evidence zásob za období", "");

            //založí se další uzávěrka
            VytvorUzaverku(uzaverka);

            // VytvorUzaverku already refreshed the controls with the old counts, so the counts are
            // recomputed for the new period and the form is redrawn again.
            NastavPoctyZuctovanychDokladu();

            NastavControls();
        }

        /// <summary>
        /// Cancels the current closing and reopens its predecessor. The button is enabled only when
        /// a predecessor exists and partial blocking is off.
        /// </summary>
        private void simpleButtonOtevrit_Click(object sender, EventArgs e)
        {
            // This log line goes into the cancelled closing's protocol and saves its state.
            uzaverka.Stav = StavUzaverkyZasobEnum.Stornováno;
            UlozitOperaci("Storno uzávěrky a přechod na uzávěrku", "");
            // From here on, uzaverka is the predecessor, so the next log line lands in its
            // protocol.
            uzaverka = uzaverka.PredchoziUzaverka;
            uzaverka.UzaverkaDokoncena = false;
            // Setting the state to in progress makes NactiAktualniUzaverku find this closing again
            // the next time the form opens.
            uzaverka.Stav = StavUzaverkyZasobEnum.Probíhá;
            UlozitOperaci("Opětovné otevření uzávěrky", "");

            // The reopened closing has a different period, so the counts must be rebuilt before
            // the redraw.
            NastavPoctyZuctovanychDokladu();

            NastavControls();
        }
        #endregion

        /// <summary>
        /// Appends a step to the protocol, saves all pending changes in the data space, and redraws
        /// the form. Callers change uzaverka first and then call this to persist it.
        /// </summary>
        private void UlozitOperaci(string krok, string popis)
        {
            uzaverka.Protokol += Environment.NewLine;
            // Each entry starts on a new line with the current time in the "u" format, followed by
            // the step name.
            uzaverka.Protokol += $"{DateTime.Now.ToString("u")} {krok}";
            uzaverka.Protokol += Environment.NewLine;

            // The description is written on its own line only when it contains visible text.
            if (!String.IsNullOrWhiteSpace(popis))
            {
                uzaverka.Protokol += $"{popis}";
                uzaverka.Protokol += Environment.NewLine;
            }

            // If saving fails, the user is told and the method returns early. The protocol text
            // stays appended in memory, and the cached closing is neither reset nor redrawn.
            if (!DatovyProstor.Ulozit())
            {
                SupervisorCore.ShowDialogMessage("Chyba při uložení stavu uzávěrky");
                return;
            }

            // Resets the closing cached in the user environment after each successful save. This
            // is skipped when there is no user environment.
            SupervisorKlasikCore.ProstrediUzivatele?.AktualniUzaverkaZasobReset();


            NastavControls();
        }

        private void textEditObdobiDo_EditValueChanged(object sender, EventArgs e)
        {
            
        }
    }
}
