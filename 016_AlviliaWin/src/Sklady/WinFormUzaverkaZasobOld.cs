/*
 * Drives one stock closing (UzaverkaZasob) through a chain of steps: partial write block, full
 * write block, price recalculation, posting or unposting of stock documents, confirming balances
 * and the general-ledger match, and final closing. On load the form finds the open closing or
 * creates one. It counts posted and unposted documents into shared fields, and nastavControls then
 * enables only the buttons whose preconditions hold. Each button handler changes flags on the
 * closing and ends in UlozitOperaci, which appends a timestamped line to the closing's Protokol,
 * saves the data space and, if the save succeeds, runs nastavControls again. Closing creates the
 * next period's record, and reopening cancels the current record and returns to its predecessor.
 */
using Torravio.Framework;
using Torravio.Framework.Core;
using Alvilia.Aplikace;
using System;
using System.Data;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using VariantaUctovaniZasobEnum = Alvilia.Aplikace.VariantaUctovaniZasobEnum;

namespace Alvilia.Win.Sklady
{
    public partial class WinFormUzaverkaZasobOld : WinFormKlasik
    {
        /// <summary>
        /// The closing the form is working on. Every handler reads and writes this record, and
        /// simpleButtonUzavrit_Click and simpleButtonOtevrit_Click swap it for another record.
        /// </summary>
        private UzaverkaZasob uzaverka;

        /// <summary>
        /// Document counts filled by NastavPoctyZuctovanychDokladu and read by nastavControls to
        /// build labels and enable buttons. They must be recounted after any posting or unposting,
        /// or the buttons will reflect stale numbers.
        /// </summary>
        int zuctovanychPrijmu;
        int nezucovanychPrijmu;
        int zuctovanychOstatnich;
        int nezuctovanychOstatnich;
        /// <summary>
        /// Set once on load from the stock-accounting variant. When false, every count is forced to
        /// zero, so the posting and unposting buttons stay disabled.
        /// </summary>
        bool uctujiSeZasoby;


        public WinFormUzaverkaZasobOld()
        {
            InitializeComponent();
        }

        /// <summary>
        /// The order matters: the closing must exist before counting, because the counts read its
        /// ObdobiOd and ObdobiDo. The counts must exist before nastavControls, because the enable
        /// rules read them.
        /// </summary>
        private void WinFormUzaverkaZasob_Load(object sender, EventArgs e)
        {
            if(SupervisorKlasikCore.Nastaveni.VariantaUctovaniZasob == VariantaUctovaniZasobEnum.A_třída_1_Zásoby)
            {
                uctujiSeZasoby = true;
            }
            else
            {
                uctujiSeZasoby = false;
            }

            NactiAktualniUzaverku();
            NastavPoctyZuctovanychDokladu();
            nastavControls();
        }

        /// <summary>
        /// Takes the first closing whose state is Probíhá or Nezahájeno. If there is none, it
        /// creates a new one, so uzaverka is never null after this call.
        /// </summary>
        private void NactiAktualniUzaverku()
        {
            var akUzaverka = ((AXSpace)DatovyProstor).Query<Alvilia.Aplikace.UzaverkaZasob>().Where(x => x.Stav == StavUzaverkyZasobEnum.Probíhá || x.Stav == StavUzaverkyZasobEnum.Nezahájeno).FirstOrDefault();            
            if (akUzaverka==null)
            {
                VytvorUzaverku();
            }
            else
            {
                uzaverka = akUzaverka;
            }            
        }

        /// <summary>
        /// Creates and saves a new closing in state Nezahájeno. When no predecessor is passed, it
        /// uses the closed record with the latest UzavrenoKeDni.
        /// </summary>
        private void VytvorUzaverku(UzaverkaZasob predchazejiciUzaverka = null)
        {
            uzaverka = new UzaverkaZasob((AXSpace)DatovyProstor);
            uzaverka.Stav = StavUzaverkyZasobEnum.Nezahájeno;
            uzaverka.DatumCasZahajeni = DateTime.Now;
            if (predchazejiciUzaverka == null)
            {
                predchazejiciUzaverka = ((AXSpace)DatovyProstor).Query<Alvilia.Aplikace.UzaverkaZasob>().Where(x => x.Stav == StavUzaverkyZasobEnum.Uzavřeno).OrderByDescending(x => x.UzavrenoKeDni).FirstOrDefault();
            }
            if (predchazejiciUzaverka != null)
            {
                uzaverka.PredchoziUzaverka = predchazejiciUzaverka;
                // Last day of the predecessor's month, found by taking the 1st of that month,
                // adding a month and going back a day.
                DateTime konecMesice = new DateTime(predchazejiciUzaverka.UzavrenoKeDni.Year, predchazejiciUzaverka.UzavrenoKeDni.Month, 1).AddMonths(1).AddDays(-1);
                // If the predecessor ended on a month end, the new closing ends one month later:
                // the month end plus one day gives the 1st of the next month, then add a month and
                // subtract a day. If the predecessor ended mid-month, for example on day 15, the
                // new closing ends on the last day of that same month.
                if (predchazejiciUzaverka.UzavrenoKeDni == konecMesice)
                {
                    uzaverka.UzavrenoKeDni = konecMesice.AddDays(1).AddMonths(1).AddDays(-1);
                }
                else
                {
                    uzaverka.UzavrenoKeDni = konecMesice;
                }
            }
            else
            {
                // With no earlier closing, the closing day becomes the last day of the previous
                // month: the 1st of the current month minus one day.
                uzaverka.UzavrenoKeDni = new DateTime(DateTime.Today.Year, DateTime.Today.Month, 1).AddDays(-1);
            }

            // Saves the new record. The nastavControls run inside UlozitOperaci happens before the
            // caller recounts documents, so callers run the count and the refresh again
            // afterwards.
            UlozitOperaci($"Založena nová uzávěrka ke dni {uzaverka.UzavrenoKeDni.ToShortDateString()}", "");
        }

        /// <summary>
        /// Rebuilds the whole form from uzaverka and the count fields. Each step is enabled only
        /// when the step before it is done, so the state flags act as a sequence.
        /// </summary>
        private void nastavControls()
        {
            textEditStav.EditValue = uzaverka.Stav;
            dateEditKeDni.DateTime = uzaverka.UzavrenoKeDni;


            // While the partial block is off, the closing day can still be edited and the block
            // can be started. Once it is on, the date is frozen and the label turns bold.
            if (!uzaverka.UzavrenaEditaceCastecne)
            {
                simpleButtonZahajitCastecnaBlokace.Enabled = true;
                dateEditKeDni.Enabled = true;
                labelControlCastecnaBlokace.Font = new System.Drawing.Font(labelControlCastecnaBlokace.Font.FontFamily, labelControlCastecnaBlokace.Font.Size, FontStyle.Regular);
            }
            else
            {
                simpleButtonZahajitCastecnaBlokace.Enabled = false;
                dateEditKeDni.Enabled = false;
                labelControlCastecnaBlokace.Appearance.FontStyleDelta = FontStyle.Bold;
            }

            // The partial block can be lifted only while the full block is off. The full block
            // must be lifted first.
            if (uzaverka.UzavrenaEditaceCastecne && !uzaverka.UzavrenaEditaceKompletne)
            {
                simpleButtonPrerusitCastecnaBlokace.Enabled = true;
            }
            else
            {
                simpleButtonPrerusitCastecnaBlokace.Enabled = false;
            }
            checkEditCastecnaBlokace.Checked = uzaverka.UzavrenaEditaceCastecne;

            // The full block can be started only after the partial block is on.
            if (!uzaverka.UzavrenaEditaceKompletne && uzaverka.UzavrenaEditaceCastecne)
            {
                simpleButtonZahajitUplnaBlokace.Enabled = true;
            }
            else
            {
                simpleButtonZahajitUplnaBlokace.Enabled = false;
            }

            if (uzaverka.UzavrenaEditaceKompletne)
            {
                simpleButtonPrerusitUplnaBlokace.Enabled = true;
            }
            else
            {
                simpleButtonPrerusitUplnaBlokace.Enabled = false;
            }
            checkEditUplnaBlokace.Checked = uzaverka.UzavrenaEditaceKompletne;


            // Price recalculation needs the full block and no posted "other" documents, so those
            // documents must be unposted first.
            if (uzaverka.UzavrenaEditaceKompletne && zuctovanychOstatnich == 0)
            {
                simpleButtonPrepocetCen.Enabled = true;
            }
            else
            {
                simpleButtonPrepocetCen.Enabled = false;
            }
            checkEditPrepocetCen.Checked = uzaverka.ProbehlyPrepocty;

            checkEditKontrolaZustatku.Checked = uzaverka.OdsouhlazenyZustatky;
            labelControlZuctovaniPrijmu.Text = $"Příjemky - nezúčtováno {nezucovanychPrijmu} / zúčtováno {zuctovanychPrijmu}";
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

            labelControlZuctovaniOstatni.Text = $"Ostatní doklady - nezúčtováno {nezuctovanychOstatnich} / zúčtováno {zuctovanychOstatnich}";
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

            // The Uzavrit button needs everything the ledger check needs (no unposted receipts or
            // other documents, balances confirmed, full block on) plus OdsouhlasenoNaUcto.
            if (nezucovanychPrijmu == 0 && nezuctovanychOstatnich == 0 && uzaverka.OdsouhlazenyZustatky && uzaverka.UzavrenaEditaceKompletne)
            {
                simpleButtonKontrolaObratu.Enabled = true;
            }
            else
            {
                simpleButtonKontrolaObratu.Enabled = false;
            }
            checkEditKOntrolaObratu.Checked = uzaverka.OdsouhlasenoNaUcto;
            if (nezucovanychPrijmu == 0 && nezuctovanychOstatnich == 0 && uzaverka.OdsouhlazenyZustatky && uzaverka.UzavrenaEditaceKompletne && uzaverka.OdsouhlasenoNaUcto)
            {
                simpleButtonUzavrit.Enabled = true;
            }
            else
            {
                simpleButtonUzavrit.Enabled = false;
            }

            // Reopening the previous closing is possible only before the partial block starts and
            // only if there is a predecessor to return to.
            if (!uzaverka.UzavrenaEditaceCastecne && uzaverka.PredchoziUzaverka != null)
            {
                simpleButtonOtevrit.Enabled = true;
            }
            else
            {
                simpleButtonOtevrit.Enabled = false;
            }

            // The period shown at the top comes from the predecessor record, not from the current
            // one.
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

            memoEditProtokol.Text = uzaverka.Protokol;                
        }

        /// <summary>
        /// Counts accounting documents for the current closing's period: receipts go into the
        /// Prijmy counts, and delivery notes, issue notes and transfer notes go into the Ostatni
        /// counts.
        /// </summary>
        private void NastavPoctyZuctovanychDokladu()
        {
            var prijemkyQ = ((AXSpace)DatovyProstor).Query<Alvilia.Aplikace.Prijemka>();
            var DLQ = ((AXSpace)DatovyProstor).Query<Alvilia.Aplikace.DodaciList>();
            var vydejkyQ = ((AXSpace)DatovyProstor).Query<Alvilia.Aplikace.Vydejka>();
            var prevodkyQ = ((AXSpace)DatovyProstor).Query<Alvilia.Aplikace.Prevodka>();

            // A closing with no ObdobiDo, or accounting without stock, yields all zeros.
            if (uzaverka.ObdobiDo != DateTime.MinValue && uctujiSeZasoby)
            {
                // With no ObdobiOd, every document dated up to ObdobiDo is counted. Receipts that
                // have a movement with DP code "40" are left out of the receipt counts.
                if (uzaverka.ObdobiOd == DateTime.MinValue)
                {
                    // všechny doklady do uzáverky dne
                    zuctovanychPrijmu = prijemkyQ.Where(x => x.Datum <= uzaverka.ObdobiDo && x.JeUcetniDoklad && x.JeZuctovan && !x.PohybyProduktu.Any(y => y.DP.Kod == "40")).Count();
                    nezucovanychPrijmu = prijemkyQ.Where(x => x.Datum <= uzaverka.ObdobiDo && x.JeUcetniDoklad && !x.JeZuctovan && !x.PohybyProduktu.Any(y => y.DP.Kod == "40")).Count();


                    zuctovanychOstatnich = DLQ.Where(x => x.Datum <= uzaverka.ObdobiDo && x.JeUcetniDoklad && x.JeZuctovan).Count();
                    nezuctovanychOstatnich = DLQ.Where(x => x.Datum <= uzaverka.ObdobiDo && x.JeUcetniDoklad && !x.JeZuctovan).Count();

                    zuctovanychOstatnich += vydejkyQ.Where(x => x.Datum <= uzaverka.ObdobiDo && x.JeUcetniDoklad && x.JeZuctovan).Count();
                    nezuctovanychOstatnich += vydejkyQ.Where(x => x.Datum <= uzaverka.ObdobiDo && x.JeUcetniDoklad && !x.JeZuctovan).Count();

                    zuctovanychOstatnich += prevodkyQ.Where(x => x.Datum <= uzaverka.ObdobiDo && x.JeUcetniDoklad && x.JeZuctovan).Count();
                    nezuctovanychOstatnich += prevodkyQ.Where(x => x.Datum <= uzaverka.ObdobiDo && x.JeUcetniDoklad && !x.JeZuctovan).Count();
                }
                else
                {
                    // doklady od uzáverky po uzáverku
                    zuctovanychPrijmu = prijemkyQ.Where(x => x.Datum.Date >= uzaverka.ObdobiOd.Date && x.JeUcetniDoklad && x.JeZuctovan && !x.JeRozpracovan && !x.PohybyProduktu.Any(y => y.DP.Kod == "40")).Count();
                    // In the ranged branch, the posted counts have only the ObdobiOd lower bound,
                    // while the unposted counts are limited to ObdobiOd through ObdobiDo. Both
                    // compare Datum.Date, so the time of day is ignored.
                    nezucovanychPrijmu = prijemkyQ.Where(x => x.Datum.Date <= uzaverka.ObdobiDo.Date && x.Datum.Date >= uzaverka.ObdobiOd.Date && x.JeUcetniDoklad && !x.JeZuctovan && !x.JeRozpracovan && !x.PohybyProduktu.Any(y => y.DP.Kod == "40")).Count();

                    zuctovanychOstatnich = DLQ.Where(x => x.Datum.Date >= uzaverka.ObdobiOd.Date && x.JeUcetniDoklad && x.JeZuctovan).Count();
                    nezuctovanychOstatnich = DLQ.Where(x => x.Datum.Date <= uzaverka.ObdobiDo.Date && x.Datum.Date >= uzaverka.ObdobiOd.Date && x.JeUcetniDoklad && !x.JeZuctovan).Count();

                    zuctovanychOstatnich += vydejkyQ.Where(x => x.Datum.Date >= uzaverka.ObdobiOd.Date && x.JeUcetniDoklad && x.JeZuctovan).Count();
                    nezuctovanychOstatnich += vydejkyQ.Where(x => x.Datum.Date <= uzaverka.ObdobiDo.Date && x.Datum.Date >= uzaverka.ObdobiOd.Date && x.JeUcetniDoklad && !x.JeZuctovan).Count();

                    zuctovanychOstatnich += prevodkyQ.Where(x => x.Datum.Date >= uzaverka.ObdobiOd.Date && x.JeUcetniDoklad && x.JeZuctovan).Count();
                    nezuctovanychOstatnich += prevodkyQ.Where(x => x.Datum.Date <= uzaverka.ObdobiDo.Date && x.Datum.Date >= uzaverka.ObdobiOd.Date && x.JeUcetniDoklad && !x.JeZuctovan).Count();

                    // Receipts that are in progress or carry a DP "40" movement are counted as
                    // "other" documents instead of receipts. This mirrors the exclusions in the
                    // receipt counts above, so no receipt is counted twice.
                    zuctovanychOstatnich += prijemkyQ.Where(x => x.Datum.Date >= uzaverka.ObdobiOd.Date && x.JeUcetniDoklad && x.JeZuctovan && (x.JeRozpracovan || x.PohybyProduktu.Any(y => y.DP.Kod == "40"))).Count();
                    nezuctovanychOstatnich += prijemkyQ.Where(x => x.Datum.Date <= uzaverka.ObdobiDo.Date && x.Datum.Date >= uzaverka.ObdobiOd && x.JeUcetniDoklad && !x.JeZuctovan && (x.PohybyProduktu.Any(y => y.DP.Kod == "40") || x.JeRozpracovan)).Count();
                }
            }
            else
            {
                zuctovanychPrijmu = 0;
                nezucovanychPrijmu = 0;
                zuctovanychOstatnich = 0;
                nezuctovanychOstatnich = 0;
            }
        }

        /// <summary>
        /// The inequality check stops a loop: nastavControls assigns this editor's DateTime, which
        /// raises this event, and without the check each refresh would save and log again.
        /// </summary>
        private void dateEditKeDni_EditValueChanged(object sender, EventArgs e)
        {
            if (uzaverka.UzavrenoKeDni != dateEditKeDni.DateTime)
            {
                uzaverka.UzavrenoKeDni = dateEditKeDni.DateTime;
                UlozitOperaci($"Změněn datum uzávěrky na {dateEditKeDni.DateTime.ToShortDateString()}", "");
            }
        }

        private void simpleButtonZahajitCastecnaBlokace_Click(object sender, EventArgs e)
        {
            // Starting the partial block moves the closing from Priprava to Uzaverka. Lifting it
            // moves it back, and both states are found by NactiAktualniUzaverku.
            uzaverka.Stav = StavUzaverkyZasobEnum.Probíhá;
            uzaverka.UzavrenaEditaceCastecne = true;
            UlozitOperaci("Nastavena částečná blokace zápisů","");
        }

        /// <summary>
        /// Enabled only while the full block is off. Lifting the partial block returns the state to
        /// Nezahájeno, so NactiAktualniUzaverku still finds this closing.
        /// </summary>
        private void simpleButtonPrerusitCastecnaBlokace_Click(object sender, EventArgs e)
        {
            uzaverka.Stav = StavUzaverkyZasobEnum.Nezahájeno;
            uzaverka.UzavrenaEditaceCastecne = false;
            UlozitOperaci("Přerušena částečná blokace zápisů", "");
        }

        private void simpleButtonZahajitUplnaBlokace_Click(object sender, EventArgs e)
        {
            uzaverka.UzavrenaEditaceKompletne = true;
            UlozitOperaci("Nastavena úplná blokace zápisů", "");
        }

        /// <summary>
        /// Lifting the full block also clears every later step (recalculation, posting flag,
        /// confirmed balances, ledger match), so each must be redone before the closing can be
        /// completed.
        /// </summary>
        private void simpleButtonPrerusitUplnaBlokace_Click(object sender, EventArgs e)
        {
            uzaverka.UzavrenaEditaceKompletne = false;
            uzaverka.ProbehlyPrepocty = false;
            uzaverka.Zuctovano = false;
            uzaverka.OdsouhlazenyZustatky = false;
            uzaverka.OdsouhlasenoNaUcto = false;
            UlozitOperaci("Přerušena úplná blokace zápisů", "");
        }

        private void simpleButtonPrepocetCen_Click(object sender, EventArgs e)
        {
            // The result converts to bool for success and carries a Message. On failure the
            // message is written on its own line of the protocol.
            var vysl = BLSklady.PrepoctiSkladoveCenyCore("","","");
            if (vysl)
            {
                uzaverka.ProbehlyPrepocty = true;
            }
            else
            {
                uzaverka.ProbehlyPrepocty = false;
            }
            UlozitOperaci("Přepočet cen", $"{(!vysl ? Environment.NewLine : "")}{vysl.Message}");
        }

        private void simpleButtonKontrolaZustatkuOK_Click(object sender, EventArgs e)
        {
            uzaverka.OdsouhlazenyZustatky = true;
            UlozitOperaci("Odsouhlaženy zůstatky dle zůstatkové sestavy", "");
        }

        /// <summary>
        /// Posts the period's receipts with the last argument set to true, recounts, and logs the
        /// totals. On failure the collected error text is added to the log.
        /// </summary>
        private void simpleButtonZuctovatPrijmy_Click(object sender, EventArgs e)
        {
            int pocetUspesnych = 0;
            int pocetNeuspesnych = 0;
            string text = "";
            string textChyb = "";
            BLSkladyCore.ZuctujDoklady<Prijemka>(uzaverka.ObdobiOd, uzaverka.ObdobiDo, ref pocetUspesnych, ref pocetNeuspesnych, ref textChyb, true);
            NastavPoctyZuctovanychDokladu();

            text = $"Celkem zúčtováno {pocetUspesnych} dokladů.";

            if (pocetNeuspesnych > 0)
            {
                text += $"Při zúčtování {pocetNeuspesnych} dokladů se vyskytla chyba a nebylo je možné doúčtovat{Environment.NewLine}{Environment.NewLine}{textChyb}";
            }
            UlozitOperaci("Doúčtování příjemek", text);
            SupervisorCore.ShowDialogMessage(text);

        }

        private void simpleButtonOductovatPrijmy_Click(object sender, EventArgs e)
        {
            int pocetUspesnych = 0;
            int pocetNeuspesnych = 0;
            string text = "";
            // The error text collected by this call is overwritten below, so only the counts reach
            // the dialog and the protocol.
            BLSkladyCore.OductujDoklady<Prijemka>(uzaverka.ObdobiOd, uzaverka.ObdobiDo, ref pocetUspesnych, ref pocetNeuspesnych, ref text);
            NastavPoctyZuctovanychDokladu();

            text=$"Celkem odúčtováno {pocetUspesnych} dokladů.";

            if (pocetNeuspesnych > 0)
            {
                text += $"Při odúčtování {pocetNeuspesnych} dokladů se vyskytla chyba a nebylo je možné odúčtovat";
            }
            SupervisorCore.ShowDialogMessage(text);
            UlozitOperaci("Odúčtování příjemek", text);
        }

        /// <summary>
        /// Posts the remaining document types one after another. The success count is added to the
        /// total and reset after each call. The failure count and error text are never reset, so
        /// they add up over all four calls.
        /// </summary>
        private void simpleButtonZuctovatZbytek_Click(object sender, EventArgs e)
        {
            int pocetUspesnych = 0;
            int pocetNeuspesnych = 0;
            int pocetUspesnychCelkem = 0;
            string text = "";
            string textChyb = "";
            // Receipts are passed with false here, while simpleButtonZuctovatPrijmy_Click passes
            // true.
            BLSkladyCore.ZuctujDoklady<Prijemka>(uzaverka.ObdobiOd, uzaverka.ObdobiDo, ref pocetUspesnych, ref pocetNeuspesnych, ref textChyb, false);
            pocetUspesnychCelkem += pocetUspesnych;
            pocetUspesnych = 0;

            BLSkladyCore.ZuctujDoklady<Prevodka>(uzaverka.ObdobiOd, uzaverka.ObdobiDo, ref pocetUspesnych, ref pocetNeuspesnych, ref textChyb, false);
            pocetUspesnychCelkem += pocetUspesnych;
            pocetUspesnych = 0;

            BLSkladyCore.ZuctujDoklady<DodaciList>(uzaverka.ObdobiOd, uzaverka.ObdobiDo, ref pocetUspesnych, ref pocetNeuspesnych, ref textChyb, false);
            pocetUspesnychCelkem += pocetUspesnych;
            pocetUspesnych = 0;

            BLSkladyCore.ZuctujDoklady<Vydejka>(uzaverka.ObdobiOd, uzaverka.ObdobiDo, ref pocetUspesnych, ref pocetNeuspesnych, ref textChyb, false);
            pocetUspesnychCelkem += pocetUspesnych;
            pocetUspesnych = 0;

            NastavPoctyZuctovanychDokladu();

            text = $"Celkem zúčtováno {pocetUspesnychCelkem} dokladů.";

            if (pocetNeuspesnych > 0)
            {
                text += $"Při zúčtování {pocetNeuspesnych} dokladů se vyskytla chyba a nebylo je možné doúčtovat{Environment.NewLine}{Environment.NewLine}{textChyb}";
            }
            UlozitOperaci("Doúčtování skladových dokladů", text);
            SupervisorCore.ShowDialogMessage(text);
        }

        /// <summary>
        /// Unposts delivery notes, issue notes and transfer notes, adding up the success counts the
        /// same way as the posting handler. Receipts are not included here.
        /// </summary>
        private void simpleButtonOductovatZbytek_Click(object sender, EventArgs e)
        {
            int pocetUspesnych = 0;
            int pocetNeuspesnych = 0;
            int pocetUspesnychCelkem = 0;
            string text = "";

            BLSkladyCore.OductujDoklady<DodaciList>(uzaverka.ObdobiOd, uzaverka.ObdobiDo, ref pocetUspesnych, ref pocetNeuspesnych, ref text);
            pocetUspesnychCelkem += pocetUspesnych;
            pocetUspesnych = 0;

            BLSkladyCore.OductujDoklady<Vydejka>(uzaverka.ObdobiOd, uzaverka.ObdobiDo, ref pocetUspesnych, ref pocetNeuspesnych, ref text);
            pocetUspesnychCelkem += pocetUspesnych;
            pocetUspesnych = 0;

            BLSkladyCore.OductujDoklady<Prevodka>(uzaverka.ObdobiOd, uzaverka.ObdobiDo, ref pocetUspesnych, ref pocetNeuspesnych, ref text);
            pocetUspesnychCelkem += pocetUspesnych;
            pocetUspesnych = 0;

            NastavPoctyZuctovanychDokladu();

            text = $"Celkem odúčtováno {pocetUspesnychCelkem} dokladů.";

            if (pocetNeuspesnych > 0)
            {
                text += $"Při odúčtování {pocetNeuspesnych} dokladů se vyskytla chyba a nebylo je možné odúčtovat";
            }
            UlozitOperaci("Odúčtování výdejek", text);
            SupervisorCore.ShowDialogMessage(text);
        }

        private void simpleButtonKontolaObratuOK_Click(object sender, EventArgs e)
        {
            uzaverka.OdsouhlasenoNaUcto = true;
            UlozitOperaci("Odsouhlašeny zůstatky na hlavní knihu", "");
        }

        /// <summary>
        /// Marks the closing as done and saves it, then starts the next closing with this one as
        /// its predecessor, so its end date follows the month-end rule in VytvorUzaverku. The count
        /// and the refresh run again for the new record.
        /// </summary>
        private void simpleButtonUzavrit_Click(object sender, EventArgs e)
        {
            uzaverka.UzaverkaDokoncena = true;
            uzaverka.Stav = StavUzaverkyZasobEnum.Uzavřeno;
            UlozitOperaci("Kompletní uzavření evidence zásob za období", "");
            VytvorUzaverku(uzaverka);
            NastavPoctyZuctovanychDokladu();
            nastavControls();
        }

        /// <summary>
        /// The first log line goes to the cancelled closing's protocol. After the switch, the
        /// second line goes to the predecessor's protocol, which is reopened as Probíhá with its
        /// completion flag cleared.
        /// </summary>
        private void simpleButtonOtevrit_Click(object sender, EventArgs e)
        {
            uzaverka.Stav = StavUzaverkyZasobEnum.Stornováno;
            UlozitOperaci("Storno uzávěrky a přechod na uzávěrku", "");
            uzaverka = uzaverka.PredchoziUzaverka;
            uzaverka.Stav = StavUzaverkyZasobEnum.Probíhá;
            uzaverka.UzaverkaDokoncena = false;
            UlozitOperaci("Opětovné otevření uzávěrky", "");
            NastavPoctyZuctovanychDokladu();
            nastavControls();
        }

        /// <summary>
        /// Appends a blank line, then a line with the current time in "u" (sortable) format and the
        /// step name, then the description if it is not blank. It then saves the whole data space.
        /// The form is refreshed only on a successful save. On failure the user sees a message and
        /// the controls keep their previous state.
        /// </summary>
        private void UlozitOperaci(string krok,string popis)
        {
            uzaverka.Protokol += Environment.NewLine;
            uzaverka.Protokol += $"{DateTime.Now.ToString("u")} {krok}";
            uzaverka.Protokol += Environment.NewLine;
            if (!string.IsNullOrWhiteSpace(popis))
            {
                uzaverka.Protokol += $"{popis}";
                uzaverka.Protokol += Environment.NewLine;
            }

            if (!DatovyProstor.Ulozit())
            {
                SupervisorCore.ShowDialogMessage("Chyba při uložení stavu uzávěrky");
            }
            else
            {
                nastavControls();
            }
        }

        private void textEditObdobiDo_EditValueChanged(object sender, EventArgs e)
        {

        }

        /// <summary>
        /// Wired to the balance-report button, which the designer hides. It only shows a
        /// not-implemented message.
        /// </summary>
        private void simpleButtonKontrolaZustatku_Click(object sender, EventArgs e)
        {
            SupervisorCore.ShowDialogMessage("Připravujeme - zatím neimplementováno");
        }

        /// <summary>
        /// Wired to the hidden ledger-report button. It only shows a not-implemented message.
        /// </summary>
        private void simpleButtonKontrolaObratu_Click(object sender, EventArgs e)
        {
            SupervisorCore.ShowDialogMessage("Připravujeme - zatím neimplementováno");
        }
    }
}
