/*
 * Runs the year-end steps for a chosen UcetniRok from one form. A lookup picks the year, and
 * NastavRok derives from it the following year, the special month of each year, the
 * UzaverkovyUcetniDoklad series of each year and a set of fixed document numbers. NastavKontrols
 * shows those numbers and enables either each action or its Stornovat partner, depending on
 * whether that document already has entries or rows in the database. Three actions each build a
 * document in a fresh DatovyProstor and save it: one moves result-account balances to 710000, one
 * revalues open saldo items to the year-end rates, and one closes non-result accounts and reopens
 * them in the next year. Each Stornovat handler finds its document by series and number and
 * deletes what the action added. Errors gather in a string that is shown once, and handlers that
 * run to their end call NastavKontrols so the buttons follow the new state.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using System.Windows.Forms;

using Torravio.Framework;
using DevExpress.Xpo;
using Torravio.Framework.Application;
using Alvilia.Aplikace.Forms;

namespace Alvilia.Aplikace
{
    /// <summary>
    /// All working state lives in private fields that NastavRok fills and the click handlers read.
    /// The handlers do not check those fields themselves; they rely on NastavKontrols having
    /// disabled every button whenever a year, month or series is missing.
    /// </summary>
    public class RocniUzaverkaForm : FormKlasik
    {
        /// <summary>
        /// Only hands the optional task to FormKlasik; the controls are created in Init.
        /// </summary>
        public RocniUzaverkaForm(AXFormTask task = null) : base(task)
        {

        }

        /// <summary>
        /// Builds the year lookup, the two date fields, the document-number labels and the six
        /// buttons, preselects a year, runs NastavRok silently and then sets the button states.
        /// </summary>
        protected override void Init()
        {
            base.Init();

            hledacekRok = new AXLookUpControl(this, "hledacekRok");
            // The lookup offers UcetniRok objects from the form's DataSpace session.
            hledacekRok.LookupClassinfo = DataSpace.Session.GetClassInfo(typeof(UcetniRok));
            hledacekRok.Caption = "Účetní uzávěrka za rok";
            UcetniRok rokKUzavreni = null;
            // p counts years in order of DatumDo from newest to oldest, and the loop keeps the
            // second one. With three years it picks the second newest; with fewer than two,
            // rokKUzavreni stays null.
            int p = 0;
            foreach (UcetniRok rok in this.DatovyProstor.Query<UcetniRok>().OrderByDescending(x => x.DatumDo))
            {
                p++;
                if (p == 2) 
                {
                    rokKUzavreni = rok;
                    break;
                }
            }


            // Subscribed before the lookup gets its initial value at the end of Init. This handler
            // is the only code that assigns ucetniRokUzavreni.
            hledacekRok.DataChanged += new EventHandler(HledacekRok_DataChanged);
            hledacekRok.AlwaysEditable = true;
            hledacekRok.Enabled = true;
            this.Add(hledacekRok);
            
            // Filled by NastavRok with the closing year's DatumDo as short date text, or an empty
            // string when no year is chosen.
            textBoxDatumUzavreni = new AXTextDataField(this, "textBoxDatumUzavreni");
            textBoxDatumUzavreni.Caption = "Uzavření účetních knih ke dni";
            this.Add(textBoxDatumUzavreni);

            // Filled by NastavRok with the next year's DatumOd, or set to null when no following
            // year is found.
            textBoxDatumOtevreni = new AXTextDataField(this, "textBoxDatumOtevreni");
            textBoxDatumOtevreni.Caption = "Otevření účetních knih ke dni";
            this.Add(textBoxDatumOtevreni);

            // Holds the opening document number set by NastavKontrols; opening the link shows that
            // document from the next year's series.
            labelDokladOtevreniKnih = new AXTextDataField(this, "labelDokladOtevreniKnih");
            labelDokladOtevreniKnih.Caption = "Doklad otevření knih";
            labelDokladOtevreniKnih.IsHypertext = true;
            labelDokladOtevreniKnih.LinkOpened += new System.EventHandler(LabelDokladOtevreniKnih_LinkOpened);
            this.Add(labelDokladOtevreniKnih);
            
            // Holds cisloDokladuUzavreniUcto; the link shows that document from the closing year's
            // series.
            labelDokladUzavreniKnih = new AXTextDataField(this, "labelDokladUzavreniKnih");
            labelDokladUzavreniKnih.Caption = "Doklad uzavření knih";
            labelDokladUzavreniKnih.IsHypertext = true;
            labelDokladUzavreniKnih.LinkOpened += new System.EventHandler(LabelDokladUzavreniKnih_LinkOpened);
            this.Add(labelDokladUzavreniKnih);

            // Holds cisloDokladuPrevodNV, the result-transfer document number in the closing
            // year's series.
            labelDokladPrevodVysledky = new AXTextDataField(this, "labelDokladPrevodVysledky");
            labelDokladPrevodVysledky.Caption = "Doklad převod výsledu";
            labelDokladPrevodVysledky.IsHypertext = true;
            labelDokladPrevodVysledky.LinkOpened += new System.EventHandler(LabelDokladPrevodVysledky_LinkOpened);
            this.Add(labelDokladPrevodVysledky);

            // Unlike the other document labels, this one gets no hypertext link, and none of the
            // buttons here acts on its number.
            labelDokladOdpisPohledavek = new AXTextDataField(this, "labelDokladOdpisPohledavek");
            labelDokladOdpisPohledavek.Caption = "Doklad odpis pohledávek";
            this.Add(labelDokladOdpisPohledavek);

            // Holds cisloDokladuPreceneniSalda; its link opens the revaluation document in the
            // closing series.
            labelDokladPreceneniSalda = new AXTextDataField(this, "labelDokladPreceneniSalda");
            labelDokladPreceneniSalda.Caption = "Doklad přecenění pohledávek a závazků";
            labelDokladPreceneniSalda.IsHypertext = true;
            labelDokladPreceneniSalda.LinkOpened += new System.EventHandler(LabelDokladPreceneniSalda_LinkOpened);
            this.Add(labelDokladPreceneniSalda);

            // Each action button has a Stornovat partner registered right after it. NastavKontrols
            // enables at most one button of each pair.
            buttonPrevodVysledkoveUcty = new AXButtonDataField(this, "buttonPrevodVysledkoveUcty");
            buttonPrevodVysledkoveUcty.Caption = "Převést";
            this.Add(buttonPrevodVysledkoveUcty);
            buttonPrevodVysledkoveUcty.Clicked += new EventHandler(ButtonPrevodVysledkoveUcty_Clicked);

            buttonPrevodVysledkoveUctyStorno = new AXButtonDataField(this, "buttonPrevodVysledkoveUctyStorno");
            buttonPrevodVysledkoveUctyStorno.Caption = "Stornovat";
            this.Add(buttonPrevodVysledkoveUctyStorno);
            buttonPrevodVysledkoveUctyStorno.Clicked += new EventHandler(buttonPrevodVysledkoveUctyStorno_Clicked);

            buttonPrevodRozvahoveUcty = new AXButtonDataField(this, "buttonPrevodRozvahovaUcty");
            buttonPrevodRozvahoveUcty.Caption = "Uzavřít";
            this.Add(buttonPrevodRozvahoveUcty);
            buttonPrevodRozvahoveUcty.Clicked += new EventHandler(ButtonPrevodRozvahoveUcty_Clicked);
            
            buttonPrevodRozvahoveUctyStorno = new AXButtonDataField(this, "buttonPrevodRozvahovaUctyStorno");
            buttonPrevodRozvahoveUctyStorno.Caption = "Stornovat";
            this.Add(buttonPrevodRozvahoveUctyStorno);
            buttonPrevodRozvahoveUctyStorno.Clicked += new EventHandler(ButtonPrevodRozvahoveUctyStorno_Clicked);

            buttonPreceneniSalda = new AXButtonDataField(this, "buttonPreceneniSalda");
            buttonPreceneniSalda.Caption = "Přecenit";
            this.Add(buttonPreceneniSalda);
            buttonPreceneniSalda.Clicked += new EventHandler(ButtonPreceneniSalda_Clicked);
            
            buttonPreceneniSaldaStorno = new AXButtonDataField(this, "buttonPreceneniSaldaStorno");
            buttonPreceneniSaldaStorno.Caption = "Stornovat";
            this.Add(buttonPreceneniSaldaStorno);
            buttonPreceneniSaldaStorno.Clicked += new EventHandler(ButtonPreceneniSaldaStorno_Clicked);

            // NastavRok reads ucetniRokUzavreni, not the lookup. The preselected year therefore
            // reaches it only if setting Data here raises DataChanged and so runs
            // HledacekRok_DataChanged.
            hledacekRok.Data = rokKUzavreni;
            if (!NastavRok(true))
            {
                // Clearing the year on failure makes NastavKontrols find a null ucetniRokUzavreni,
                // and that disables all six buttons.
                ucetniRokUzavreni = null;
                hledacekRok.Data = null;
            }
            NastavKontrols();
        }

        private void LabelDokladPrevodVysledky_LinkOpened(object sender, EventArgs e)
        {
            // The result-transfer document belongs to the closing year's series, so
            // radaDokladuUzavreni is passed together with the number shown in the label.
            ChovaniAplikace.ZobrazData(typeof(UzaverkovyUcetniDoklad), radaDokladuUzavreni, labelDokladPrevodVysledky.Data);
        }

        private void LabelDokladUzavreniKnih_LinkOpened(object sender, EventArgs e)
        {
            // The closing document of the balance accounts is also numbered within the closing
            // year's series.
            ChovaniAplikace.ZobrazData(typeof(UzaverkovyUcetniDoklad), radaDokladuUzavreni, labelDokladUzavreniKnih.Data);
        }

        private void LabelDokladOtevreniKnih_LinkOpened(object sender, EventArgs e)
        {
            // The opening document is numbered in the next year's series, hence
            // radaDokladuOtevreni rather than radaDokladuUzavreni.
            ChovaniAplikace.ZobrazData(typeof(UzaverkovyUcetniDoklad), radaDokladuOtevreni, labelDokladOtevreniKnih.Data);
        }

        private void LabelDokladPreceneniSalda_LinkOpened(object sender, EventArgs e)
        {
            // The revaluation document sits in the closing series at CisloOd + 101.
            ChovaniAplikace.ZobrazData(typeof(UzaverkovyUcetniDoklad), radaDokladuUzavreni, labelDokladPreceneniSalda.Data);
        }

        /// <summary>
        /// Rollback přecenění pohledávek a závazků
        /// </summary>
        private void ButtonPreceneniSaldaStorno_Clicked(object sender, EventArgs e)
        {
            try
            {
                // Error texts gather in s and are shown in one dialog after the data space has
                // been disposed.
                string s = "";

                // The wait window is hidden again in finally, so it also closes on the early
                // return below.
                SupervisorCore.ShowWaitWindow("Stornuje se přecenění saldokontnich položek");

                using (var ds = new DatovyProstor<UzaverkovyUcetniDoklad>())
                {
                    try
                    {
                        // Finds the document by its fixed number within the closing series; both
                        // the number and the series come from NastavRok.
                        UzaverkovyUcetniDoklad doklad = ds.Query<UzaverkovyUcetniDoklad>().FirstOrDefault(x => x.Cislo == cisloDokladuPreceneniSalda && x.Rada.Oid == radaDokladuUzavreni.Oid);
                        if (doklad == null)
                        {
                            SupervisorCore.ShowDialogMessage(String.Format("Uzávěrkový doklad č.{0} nenalezen", cisloDokladuPreceneniSalda));
                            return;
                        }

                        // vrácení starých kurzů do pohledávek a závazků
                        foreach (RadekPreceneniSalda radek in doklad.PreceneniSalda)
                        {
                            // Each row stored the item's rate from before revaluation. Writing
                            // Kurz_puvodni back undoes the KurzMeny change that
                            // ButtonPreceneniSalda_Clicked made.
                            radek.PolozkaSalda.KurzMeny = radek.Kurz_puvodni;
                        }

                        // The rows and entries are deleted but the document itself is kept.
                        // NastavKontrols looks only at entries and rows, so after a successful
                        // save Přecenit is offered again and reuses this document by its number.
                        ds.Session.Delete(doklad.PreceneniSalda);

                        ds.Session.Delete(doklad.UcetniZapisy);

                        // A failed save adds ds.Exception and the document number to the message;
                        // NastavKontrols still runs afterwards.
                        if (!ds.Save())
                        {
                            s = s + String.Format("Chyba při uložení strorna dokladu č.{2}:{0}{1}", 
                                System.Environment.NewLine, ds.Exception, cisloDokladuPreceneniSalda);
                        }
                    }
                    catch (Exception ex)
                    {
                        s = s + String.Format("Neočkávaná chyba při zpracování{0}{1}", System.Environment.NewLine, ex);
                    }
                }

                SupervisorCore.HideWaitForm();

                if (!String.IsNullOrEmpty(s))
                {
                    SupervisorCore.ShowDialogMessage(s);
                }

                // Reached only when the document was found; the early return above skips the
                // refresh of the buttons.
                NastavKontrols();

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

       
        /// <summary>
        /// Přecenení pohledávek a závazků
        /// </summary>
        private void ButtonPreceneniSalda_Clicked(object sender, EventArgs e)
        {
            // The steps run in this order: check the two exchange accounts, load the rate list for
            // the closing year's DatumDo, get or create the revaluation document, select open
            // saldo items, add a row for each item whose rate changed while giving the item the
            // new rate, then post the document and save.
            try
            {
                SupervisorCore.ShowWaitWindow("Přeceňují se saldokontní položky");
                string s = "";

                using (var ds = new DatovyProstor<UzaverkovyUcetniDoklad>())
                {
                    try
                    {
                        // Both account codes come from SupervisorKlasikCore.Nastaveni. A code
                        // missing from the chart stops the run before any document is created.
                        Ucet ucetKurzoveZisky = Ucet.DejUcetPodleKodu(
                            SupervisorKlasikCore.Nastaveni.KodUctuKurzoveZisky, ds);

                        if (ucetKurzoveZisky == null)
                        {
                            SupervisorCore.ShowDialogMessage("Účet pro kurzové zisky nenalezen v osnově");
                            return;
                        }

                        Ucet ucetKurzoveZtraty = Ucet.DejUcetPodleKodu(
                            SupervisorKlasikCore.Nastaveni.KodUctuKurzoveZtraty, ds);

                        if (ucetKurzoveZtraty == null)
                        {
                            SupervisorCore.ShowDialogMessage("Účet pro kurzové ztráty nenalezen v osnově");
                            return;
                        }

                        // Loads the rate lines of every KurzovniListek whose DatumDo falls on the
                        // closing year's last day. Only the date parts are compared, so a time of
                        // day on either side does not matter.
                        List<KurzovniListekMena> kurzyUzavreni =
                            ((XPQuery<KurzovniListekMena>)ds.Session.Query<KurzovniListekMena>()).Where(
                                x => x.KurzovniListek.DatumDo.Date == ucetniRokUzavreni.DatumDo.Date).ToList();

                        // Without a rate list for that day there is nothing to compare against, so
                        // the run stops and says which day was searched.
                        if (kurzyUzavreni == null || kurzyUzavreni.Count == 0)
                        {
                            SupervisorCore.ShowDialogMessage(String.Format("Nenalezen kurzovni lístek na den {0}", ucetniRokUzavreni.DatumDo.Date));
                            return;
                        }

                        // inicializace dokladu

                        UzaverkovyUcetniDoklad doklad = ds.Query<UzaverkovyUcetniDoklad>().FirstOrDefault(x => x.Cislo == cisloDokladuPreceneniSalda && x.Rada.Oid == radaDokladuUzavreni.Oid);

                        if (doklad == null)
                        {
                            doklad = new UzaverkovyUcetniDoklad(ds);
                            doklad.Rada = ds.Session.GetObjectByKey<RadaDokladu>(radaDokladuUzavreni.Oid);
                            doklad.Cislo = cisloDokladuPreceneniSalda;
                            // Date and series are set only on a newly created document; Druh below
                            // is set on a reused one as well.
                            doklad.Datum = ucetniRokUzavreni.DatumDo.Date;
                        }
                        doklad.Druh = DruhyUzaverkovychDokladuEnum.PreceneniSaldaPolozek;

                        // The query keeps only entries on items of the four listed kinds whose
                        // rate is not 1. It takes entries from years ending before the closing
                        // year, and from the closing year's months other than its Uzaverkovy one,
                        // so entries already in the closing month are left out. The results are
                        // grouped per saldo item.
                        var summary =
                           (from d in ds.Query<UcetniZapis>()
                            where d.PolozkaSalda != null &&
                            (d.PolozkaSalda.Druh == DruhPolozkySaldaEnum.KmenovaPohledavkaVydana ||
                             d.PolozkaSalda.Druh == DruhPolozkySaldaEnum.KmenovyZavazekPrijaty ||
                             d.PolozkaSalda.Druh == DruhPolozkySaldaEnum.ITPohledavkaVydana ||
                             d.PolozkaSalda.Druh == DruhPolozkySaldaEnum.ITZavazekPrijaty) &&
                             d.PolozkaSalda.KurzMeny != 1 &&
                             (d.UcetniMesic.UcetniRok.DatumDo.Date < ucetniRokUzavreni.DatumDo.Date ||
                             (d.UcetniMesic.UcetniRok.DatumDo.Date == ucetniRokUzavreni.DatumDo.Date &&
                             d.UcetniMesic.Typ != TypUcetnihoMesiceEnum.Uzaverkovy))
                            group d by d.PolozkaSalda into g
                            select new
                            {
                                // Every row in a group shares one PolozkaSalda, so Max simply
                                // reads that item's own values. For items with JePohledavka true
                                // the origin side is MD and the payment side is Dal; otherwise the
                                // reverse. An item whose two sums match is treated as settled and
                                // dropped. For example, a receivable with MD 1000 and Dal 400
                                // stays, while one with Dal 1000 is dropped.
                                polozka = g.Key,
                                polozkaKod = g.Max(x => x.PolozkaSalda.Polozka),
                                predpis = g.Max(x => x.PolozkaSalda.CastkaPredpisNarMena),
                                predpisCM = g.Max(x => x.PolozkaSalda.CastkaPredpis),
                                zuctovanoVznik = g.Sum(x => x.PolozkaSalda.JePohledavka ? x.CastkaMD : x.CastkaDAL),
                                zuctovanoUhrada = g.Sum(x => x.PolozkaSalda.JePohledavka ? x.CastkaDAL : x.CastkaMD),
                                obratDal = g.Sum(x => x.CastkaDAL),
                                obratMD = g.Sum(x => x.CastkaMD)
                            }).Where(x => x.zuctovanoVznik != x.zuctovanoUhrada).OrderBy(x => x.polozkaKod);

                        // summary is a deferred query, so both Count() and the foreach below
                        // evaluate it.
                        if (summary.Count() == 0)
                        {
                            SupervisorCore.ShowDialogMessage("Žádné pohledávky nebo závazky k přecenení");
                            return;
                        }

                        UcetniMesic mesicUzavreniDokladu = ds.Session.GetObjectByKey<UcetniMesic>(
                            mesicUzavreni.Oid);
                        Mena narodniMena = ds.Session.GetObjectByKey<Mena>(Mena.OidNarodniMeny);

                        // Incremented for every item processed, whether revalued or not. Since
                        // summary is known not to be empty, the document is posted whenever the
                        // loop completes.
                        int pocetRadkuComplete = 0; // pocitadlo zpracovanych polozek salda

                        foreach (var item in summary)
                        {
                            // kurz na den uzavreni u v aktualni mene polozky salda
                            float kurzKLP = kurzyUzavreni.FirstOrDefault(x => x.Mena.Kod == item.polozka?.Mena?.Kod).KurzMeny;
                            // porovnani, jestli se kurz zmenil, pokud ano, zapsani noveho stavu salda v CM + rozdilu do pocetniho dokladu
                            if (item.polozka.KurzMeny != kurzKLP)
                            {
                                decimal predpisCM = item.predpisCM;

                                // Signed sum of the Predpis, Vraceni and Ostatni movements up to
                                // the closing day, each Castka weighted by the numeric value of
                                // its Strana.
                                decimal zuctovano = 
                                    item.polozka.Pohyby.Where(x => x.Datum <= ucetniRokUzavreni.DatumDo.Date
                                    && (x.Druh == DruhPohybuSaldaOperativniEnum.Predpis || x.Druh == DruhPohybuSaldaOperativniEnum.Vraceni
                                    || x.Druh == DruhPohybuSaldaOperativniEnum.Ostatni)).
                                    Sum(x => x.Castka * (int)x.Strana);

                                // Add movements up to the same day are summed separately with the
                                // same weighting and stored in CastkaDodano.
                                decimal add = item.polozka.Pohyby.Where(x => x.Datum <= ucetniRokUzavreni.DatumDo.Date
                                    && x.Druh == DruhPohybuSaldaOperativniEnum.Add).
                                    Sum(x => x.Castka * (int)x.Strana);

                                RadekPreceneniSalda radekPreceneniSalda = new RadekPreceneniSalda(ds);
                                radekPreceneniSalda.PolozkaSalda = item.polozka;
                                radekPreceneniSalda.CastkaPredpis = predpisCM;
                                
                                radekPreceneniSalda.CastkaUhrazeno = zuctovano;
                                radekPreceneniSalda.CastkaDodano = add;
                                // For the listed kinds CastkaUhrazeno takes the opposite sign; for
                                // any other kind CastkaDodano is negated instead.
                                if (item.polozka.Druh == DruhPolozkySaldaEnum.KmenovaPohledavkaVydana || 
                                    item.polozka.Druh == DruhPolozkySaldaEnum.ITPohledavkaVydana || 
                                    item.polozka.Druh == DruhPolozkySaldaEnum.KmenovyZavazekPrijaty || 
                                    item.polozka.Druh == DruhPolozkySaldaEnum.ITZavazekPrijaty ||
                                    item.polozka.Druh == DruhPolozkySaldaEnum.ITSmyslovaPohledavkaVydana)
                                {
                                    radekPreceneniSalda.CastkaUhrazeno = -radekPreceneniSalda.CastkaUhrazeno;
                                }
                                else
                                {
                                    radekPreceneniSalda.CastkaDodano = -radekPreceneniSalda.CastkaDodano;
                                }
                                // The old rate is kept on the row so that
                                // ButtonPreceneniSaldaStorno_Clicked can restore it; Kurz_novy
                                // records the rate applied.
                                radekPreceneniSalda.Kurz_puvodni = item.polozka.KurzMeny;
                                radekPreceneniSalda.Kurz_novy = kurzKLP;
                                // The MD and Dal turnovers from the summary go on the row
                                // alongside the movement-based amounts.
                                radekPreceneniSalda.ZuctovanoMD = item.obratMD;
                                radekPreceneniSalda.ZuctovanoDal = item.obratDal;

                                doklad.PreceneniSalda.Add(radekPreceneniSalda);

                                // nastaveni noveho kurzu položky 
                                item.polozka.KurzMeny = kurzKLP;
                            }

                            pocetRadkuComplete++;
                        }

                        bool success = true;

                        // zaúčtování dokladu, pokud byly zpracovány položky salda
                        if (pocetRadkuComplete > 0)
                        {
                            string akt = "";
                            // ZuctujDoklad reports its problems through akt. When it fails,
                            // ds.Save is skipped, so neither the rows nor the new rates are
                            // written.
                            success = doklad.ZuctujDoklad(ref akt);
                            if (!success)
                            {
                                s = s + String.Format("Chyba při zúčtování dokladu:{0}{1}", System.Environment.NewLine, akt);
                            }
                        }

                        // The save runs only after successful posting; a save failure adds
                        // ds.Exception to the message.
                        if (success && !ds.Save())
                        {
                            s = s + String.Format("Chyba při uložení dokladu:{0}{1}", System.Environment.NewLine, ds.Exception);
                        }

                    }
                    catch (Exception ex)
                    {
                        s = s + String.Format("Neočkávané chyby při zpracování{0}{1}", System.Environment.NewLine, ex);
                    }
                }

                if (!String.IsNullOrEmpty(s))
                {
                    SupervisorCore.ShowDialogMessage(s);
                }

                NastavKontrols();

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

        /// <summary>
        /// Storno přeúčtování rozvahových účtů.
        /// </summary>
        private void ButtonPrevodRozvahoveUctyStorno_Clicked(object sender, EventArgs e)
        {
            // Deletes the entries of the closing document in the closing series and of the opening
            // document in the next year's series, then saves once. If either document is missing,
            // the handler returns before saving and before NastavKontrols runs.
            string s = "";

            using (var ds = new DatovyProstor<UzaverkovyUcetniDoklad>())
            {
                try
                {
                    // Looks the closing document up by cisloDokladuUzavreniUcto in
                    // radaDokladuUzavreni, the same key that ButtonPrevodRozvahoveUcty_Clicked
                    // uses when creating it.
                    UzaverkovyUcetniDoklad doklad = ds.Query<UzaverkovyUcetniDoklad>().FirstOrDefault(x => x.Cislo == cisloDokladuUzavreniUcto && x.Rada.Oid == radaDokladuUzavreni.Oid);
                    if (doklad == null)
                    {
                        SupervisorCore.ShowDialogMessage(String.Format("Uzávěrkový doklad č.{0} nenalezen", cisloDokladuUzavreniUcto));
                        return;
                    }

                    ds.Session.Delete(doklad.UcetniZapisy);

                    // The opening document is looked up by its own number in the next year's
                    // series, not in the closing series.
                    doklad = ds.Query<UzaverkovyUcetniDoklad>().FirstOrDefault(x => x.Cislo == cisloDokladuOtevreniUctu && x.Rada.Oid == radaDokladuOtevreni.Oid);
                    if (doklad == null)
                    {
                        SupervisorCore.ShowDialogMessage(String.Format("Uzávěrkový doklad č.{0} nenalezen", cisloDokladuOtevreniUctu));
                        return;
                    }

                    ds.Session.Delete(doklad.UcetniZapisy);

                    // Both deletions are saved in this single call.
                    if (!ds.Save())
                    {
                        s = s + String.Format("Chyba při uložení strorna dokladu č.{2}:{0}{1}", 
                            System.Environment.NewLine, ds.Exception, cisloDokladuPrevodNV);
                    }
                }
                catch (Exception ex)
                {
                    s = s + String.Format("Neočkávaná chyba při zpracování{0}{1}", System.Environment.NewLine, ex);
                }
            }

            if (!String.IsNullOrEmpty(s))
            {
                SupervisorCore.ShowDialogMessage(s);
            }

            NastavKontrols();
        }


        /// <summary>
        /// Builds two documents in one data space. The first, dated at the closing year's DatumDo,
        /// moves each non-result account's balance against 702000. The second, dated at the next
        /// year's DatumOd, puts the same balances back against 701000, with the balance of 710000
        /// reopened on 431000. Both are saved together at the end.
        /// </summary>
        private void ButtonPrevodRozvahoveUcty_Clicked(object sender, EventArgs e)
        {
            try
            {
                SupervisorCore.ShowWaitWindow("Účetní uzávěrka", "Probíhá uzavření účtů");
                
                string s = "";

                using (var ds = new DatovyProstor<UzaverkovyUcetniDoklad>())
                {
                    try
                    {
                        // ucty, které se použijí pro účtování
                        string kodUctu = "701000";      // počáteční účet rozvažný
                        string kodUctuDPH = "702000";   // konečný účet rozvažný
                        string kodUctuZiskuZtrat = "710000"; // účet zisků a ztrát
                        string kodUctuRozvahovy = "431000"; // výsledek hospodaření ve schvalovacím řízení
                        // Loaded through ds so that it can be compared with the currencies that
                        // GetObjectByKey returns below.
                        Mena narodniMena = ds.Session.GetObjectByKey<Mena>(Mena.OidNarodniMeny);


                        // All four accounts are looked up by code in ds. A missing 701000, 702000
                        // or 431000 stops the run before any document is touched.
                        Ucet ucetRozvahovy = Ucet.DejUcetPodleKodu(kodUctuRozvahovy, ds);

                        Ucet ucetZaDokl = Ucet.DejUcetPodleKodu(kodUctu, ds);

                        Ucet ucetUcetZaDoklDPH = Ucet.DejUcetPodleKodu(kodUctuDPH, ds);

                        Ucet ucetZiskuZtrat = Ucet.DejUcetPodleKodu(kodUctuZiskuZtrat, ds);

                        if (ucetZaDokl == null)
                        {
                            SupervisorCore.ShowDialogMessage(String.Format("Uzávěrkový účet {0} nenalezen v osnově", kodUctu));
                            return;
                        }

                        if (ucetUcetZaDoklDPH == null)
                        {
                            SupervisorCore.ShowDialogMessage(String.Format("Uzávěrkový účet {0} nenalezen v osnově", kodUctuDPH));
                            return;
                        }
                        
                        if (ucetRozvahovy == null)
                        {
                            SupervisorCore.ShowDialogMessage(String.Format("Uzávěrkový účet {0} nenalezen v osnově", kodUctuRozvahovy));
                            return;
                        }

                        // Lists accounts flagged JeVysledkovy whose code starts with neither 5 nor
                        // 6. The summary below goes by the flag alone.
                        var uctyNejsouVysledkove = ds.Query<Ucet>().Where(x =>
                            x.Kod != null && (x.Kod.Substring(0, 1) != "5" && x.Kod.Substring(0, 1) != "6") && x.JeVysledkovy == true).ToList();

                        if (uctyNejsouVysledkove.Count() > 0)
                        {
                            string msg = String.Format("Následující účty jsou označeny jako výsledkové {0} a nebudou uzavřeny.{0}{0}", System.Environment.NewLine);

                            foreach (Ucet ucet in uctyNejsouVysledkove)
                            {
                                msg = msg + String.Format("{0} ", uctyNejsouVysledkove[0]);
                            }
                        }

                        UzaverkovyUcetniDoklad doklad = null;
                        // Reuses the closing document found under cisloDokladuUzavreniUcto in the
                        // closing series, or creates it on the year's last day.
                        doklad = ds.Query<UzaverkovyUcetniDoklad>().FirstOrDefault(x => x.Cislo == cisloDokladuUzavreniUcto && x.Rada.Oid == radaDokladuUzavreni.Oid);


                        if (doklad == null)
                        {
                            doklad = new UzaverkovyUcetniDoklad(ds);
                            doklad.Rada = ds.Session.GetObjectByKey<RadaDokladu>(radaDokladuUzavreni.Oid);
                            doklad.Cislo = cisloDokladuUzavreniUcto;
                            doklad.Datum = ucetniRokUzavreni.DatumDo.Date;
                        }

                        doklad.PotlacitDoplneniUcetnichZapisu = true;
                        doklad.Druh = DruhyUzaverkovychDokladuEnum.UzavreniUctuRozvahovych;

                        // Sums, per non-result account, every entry in any month of the closing
                        // year except those on 701000 and 702000 themselves. zustatekDal is Dal
                        // minus MD in national currency. zustatekDalCM sums the CM columns only
                        // for entries made in the account's own CiziMena. Accounts with a zero
                        // national balance are dropped.
                        var summary = (from d in ds.Query<UcetniZapis>()
                                       where !d.Ucet.JeVysledkovy &&
                                       d.Ucet.Kod != "701000" &&
                                       d.Ucet.Kod != "702000" &&
                                       d.UcetniMesic.UcetniRok.Oid == ucetniRokUzavreni.Oid
                                       group d by d.Ucet into g
                                       select new
                                       {
                                           ucet = g.Key,
                                           ucetKod = g.Max(x => x.Ucet.Kod),
                                           cizimenaOid = g.Max(x => x.Ucet.CiziMena.Oid),
                                           stranaUctu = g.Max(x => x.Ucet.StranaZustatku),
                                           zustatekDal = g.Sum(x => x.CastkaDAL) - g.Sum(x => x.CastkaMD),
                                           zustatekDalCM = g.Sum(x => x.Mena == x.Ucet.CiziMena ? x.CastkaDalCM - x.CastkaMDCM : new decimal(0))
                                       }).Where(x => x.zustatekDal != 0).OrderBy(x => x.ucetKod);


                        // Nothing to close means neither document is created or changed.
                        if (summary.Count() == 0)
                        {
                            SupervisorCore.ShowDialogMessage("Žádné rozvahové účty s nenulovým zůstatkem");
                            return;
                        }

                        // Distinct CiziMena Oids of the summarised accounts. Each one gets its own
                        // pair of header entries in each document.
                        List<int> cizimeny =
                            summary.ToList().GroupBy(x => x.cizimenaOid).
                                Select(x => x.Key).ToList();

                        // Headers take Zapis 0 and 1 for the first currency, 2 and 3 for the
                        // second, and so on. Every line takes the Zapis of its header and its own
                        // Radek, counted from 1.
                        int poradiModehoZapisuMD = 0;

                        foreach (int cizimena in cizimeny)
                        {
                            Mena mookrozel = null;

                            // An Oid of 0 is treated as the national currency; any other value is
                            // loaded as that Mena.
                            if (cizimena == 0)
                            {
                                mookrozel = narodniMena;
                            }
                            else
                            {
                                mookrozel = ds.Session.GetObjectByKey<Mena>(cizimena);
                            }

                            // ceskaUctenka is mesicUzavreni loaded into ds; every entry of this
                            // document is placed in that month.
                            UcetniMesic ceskaUctenka = ds.Session.GetObjectByKey<UcetniMesic>(mesicUzavreni.Oid);
                            // Header entries have Radek 0 and account 702000, one on each side; no
                            // amount is set on them in this method.
                            UcetniZapis modryZapisMD = new UcetniZapis(ds);
                            doklad.UcetniZapisy.Add(modryZapisMD);
                            modryZapisMD.Zapis = poradiModehoZapisuMD;
                            poradiModehoZapisuMD++;

                            modryZapisMD.Datum = ucetniRokUzavreni.DatumDo.Date;
                            modryZapisMD.UcetniMesic = ceskaUctenka;
                            modryZapisMD.Mena = mookrozel;
                            modryZapisMD.Radek = 0;
                            modryZapisMD.KurzMeny = 1;
                            modryZapisMD.Ucet = ucetUcetZaDoklDPH;
                            modryZapisMD.Strana = StranaObratuUctuEnum.MD;


                            UcetniZapis modryZapisDal = new UcetniZapis(ds);
                            doklad.UcetniZapisy.Add(modryZapisDal);
                            modryZapisDal.Zapis = poradiModehoZapisuMD;
                            poradiModehoZapisuMD++;

                            modryZapisDal.Datum = ucetniRokUzavreni.DatumDo.Date;
                            modryZapisDal.UcetniMesic = ceskaUctenka;
                            modryZapisDal.Mena = mookrozel;
                            modryZapisDal.Radek = 0;
                            modryZapisDal.KurzMeny = 1;
                            modryZapisDal.Ucet = ucetUcetZaDoklDPH;
                            modryZapisDal.Strana = StranaObratuUctuEnum.Dal;

                            // Line numbers restart at 1 for each currency and are counted
                            // separately under each header.
                            int radekMD = 1;
                            int radekDAL = 1;

                            // Reading the anonymous rows as dynamic allows member access without a
                            // typed variable. Each pass of the currency loop enumerates summary
                            // again and keeps the rows of the current currency.
                            foreach (dynamic radek in summary)
                            {
                                if (radek.cizimenaOid == cizimena)
                                {
                                    UcetniZapis modryZapis = new UcetniZapis(ds);

                                    // The line goes on the side opposite to the account's
                                    // StranaZustatku and joins the header of that opposite side:
                                    // an MD-side account gets a Dal line under the MD header.
                                    if (radek.stranaUctu == StranaObratuUctuEnum.MD)
                                    {
                                        modryZapis.Strana = StranaObratuUctuEnum.Dal;
                                        modryZapis.Zapis = modryZapisMD.Zapis;
                                        modryZapis.Radek = radekMD;
                                        radekMD++;
                                    }
                                    else
                                    {
                                        modryZapis.Strana = StranaObratuUctuEnum.MD;
                                        modryZapis.Zapis = modryZapisDal.Zapis;
                                        modryZapis.Radek = radekDAL;
                                        radekDAL++;
                                    }

                                    modryZapis.UcetniMesic = ceskaUctenka;
                                    modryZapis.Datum = ucetniRokUzavreni.DatumDo.Date;
                                    modryZapis.Mena = mookrozel;

                                    doklad.UcetniZapisy.Add(modryZapis);

                                    modryZapis.Ucet = radek.ucet;

                                    decimal castkaRadku = 0;

                                    float kurzVChCm = 1;

                                    // A national-currency group uses the national balance at rate
                                    // 1. Otherwise the line takes the CM balance, and the rate is
                                    // the national balance divided by it, rounded to four places.
                                    // For example, 2500 and 100 give Castka 100 and KurzMeny 25,
                                    // while a CM balance of 0 keeps rate 1.
                                    if (mookrozel == narodniMena)
                                    {
                                        castkaRadku = radek.zustatekDal;
                                        kurzVChCm = 1;
                                    }
                                    else
                                    {
                                        castkaRadku = radek.zustatekDalCM;
                                        if (castkaRadku != 0)
                                        {
                                            kurzVChCm = Convert.ToSingle(AXMath.Round(radek.zustatekDal / castkaRadku, 4));
                                        }
                                        else
                                        {
                                            kurzVChCm = 1;
                                        }
                                    }

                                    // zustatekDal is Dal minus MD. An MD-side account with MD 1000
                                    // and Dal 300 has -700, and negating it puts 700 on the Dal
                                    // line, which zeroes the account. A Dal-side account with Dal
                                    // 500 and MD 100 gets 400 on the MD line.
                                    if (radek.stranaUctu == StranaObratuUctuEnum.MD)
                                    {
                                        modryZapis.Castka = -castkaRadku;
                                        modryZapis.CastkaKC = -radek.zustatekDal;
                                    }
                                    else
                                    {
                                        modryZapis.Castka = castkaRadku;
                                        modryZapis.CastkaKC = radek.zustatekDal;
                                    }

                                    modryZapis.KurzMeny = kurzVChCm;
                                }
                            }

                            // A header that no line joined (no entry with its Zapis and a Radek
                            // above 0) is deleted. A currency whose accounts all sit on one side
                            // thus keeps a single header.
                            if (!doklad.UcetniZapisy.Any(x => x.Zapis == modryZapisMD.Zapis && x.Radek > 0))
                            {
                                modryZapisMD.Delete();
                            }

                            if (!doklad.UcetniZapisy.Any(x => x.Zapis == modryZapisDal.Zapis && x.Radek > 0))
                            {
                                modryZapisDal.Delete();
                            }
                        }

                        // Called once, after every line of the closing document has been added.
                        doklad.PrepoctiModryUcetniZapis();

                        SupervisorCore.ShowWaitWindow("Účetní uzávěrka", "Probíhá otevření účtů");
                        // The variable is reused for the opening document. The closing document
                        // stays in ds and is saved with it.
                        doklad = null;
                        doklad = ds.Query<UzaverkovyUcetniDoklad>().FirstOrDefault(x => x.Cislo == cisloDokladuOtevreniUctu && x.Rada.Oid == radaDokladuOtevreni.Oid);

                        if (doklad == null)
                        {
                            doklad = new UzaverkovyUcetniDoklad(ds);
                            doklad.Rada = ds.Session.GetObjectByKey<RadaDokladu>(radaDokladuOtevreni.Oid);
                            doklad.Cislo = cisloDokladuOtevreniUctu;
                            // A newly created opening document is dated at the next year's DatumOd
                            // and numbered with the first number of that year's series.
                            doklad.Datum = ucetniRokOtevreni.DatumOd;
                        }

                        doklad.PotlacitDoplneniUcetnichZapisu = true;
                        doklad.Druh = DruhyUzaverkovychDokladuEnum.OtevreniUctuRozvahovych;

                        // Header numbering restarts at 0 because the opening document has its own
                        // Zapis sequence.
                        poradiModehoZapisuMD = 0;

                        foreach (int cizimena in cizimeny)
                        {
                            Mena menaOtevreni = null;

                            if (cizimena == 0)
                            {
                                menaOtevreni = narodniMena;
                            }
                            else
                            {
                                menaOtevreni = ds.Session.GetObjectByKey<Mena>(cizimena);
                            }

                            // Every opening entry lands in the next year's Prvni month, found by
                            // NastavRok.
                            UcetniMesic mesicOtevreniDokladu = ds.Session.GetObjectByKey<UcetniMesic>(mesicOtevreni.Oid);
                            UcetniZapis modryZapisMD = new UcetniZapis(ds);
                            doklad.UcetniZapisy.Add(modryZapisMD);
                            modryZapisMD.Zapis = poradiModehoZapisuMD;
                            poradiModehoZapisuMD++;

                            modryZapisMD.Datum = ucetniRokOtevreni.DatumOd;
                            modryZapisMD.UcetniMesic = mesicOtevreniDokladu;
                            modryZapisMD.Mena = menaOtevreni;
                            modryZapisMD.Radek = 0;
                            modryZapisMD.KurzMeny = 1;
                            // Opening headers use 701000, in contrast to the 702000 headers of the
                            // closing document.
                            modryZapisMD.Ucet = ucetZaDokl;
                            modryZapisMD.Strana = StranaObratuUctuEnum.MD;

                            UcetniZapis modryZapisDal = new UcetniZapis(ds);
                            doklad.UcetniZapisy.Add(modryZapisDal);
                            modryZapisDal.Zapis = poradiModehoZapisuMD;
                            poradiModehoZapisuMD++;

                            modryZapisDal.UcetniMesic = mesicOtevreniDokladu;
                            modryZapisDal.Mena = menaOtevreni;
                            modryZapisDal.Datum = ucetniRokOtevreni.DatumOd;
                            modryZapisDal.Radek = 0;
                            modryZapisDal.KurzMeny = 1;
                            modryZapisDal.Ucet = ucetZaDokl;
                            modryZapisDal.Strana = StranaObratuUctuEnum.Dal;

                            int radekMD = 1;
                            int radekDAL = 1;

                            foreach (dynamic radek in summary)
                            {
                                if (radek.cizimenaOid == cizimena)
                                {
                                    UcetniZapis modryZapis = new UcetniZapis(ds);

                                    // Here the line keeps the account's own StranaZustatku, the
                                    // reverse of the closing document. Dal-side accounts go under
                                    // the MD header, and MD-side accounts under the Dal header.
                                    if (radek.stranaUctu == StranaObratuUctuEnum.Dal)
                                    {
                                        modryZapis.Strana = StranaObratuUctuEnum.Dal;
                                        modryZapis.Zapis = modryZapisMD.Zapis;
                                        modryZapis.Radek = radekMD;
                                        radekMD++;
                                    }
                                    else
                                    {
                                        modryZapis.Strana = StranaObratuUctuEnum.MD;
                                        modryZapis.Zapis = modryZapisDal.Zapis;
                                        modryZapis.Radek = radekDAL;
                                        radekDAL++;
                                    }

                                    modryZapis.UcetniMesic = mesicOtevreniDokladu;
                                    modryZapis.Datum = ucetniRokOtevreni.DatumOd;
                                    modryZapis.Mena = menaOtevreni;

                                    doklad.UcetniZapisy.Add(modryZapis);

                                    // zůstatek účtu zisků a ztrát se otevírá na účtu výsledku hospodaření ve schvalovacím řízení
                                    if (radek.ucet.Oid == ucetZiskuZtrat.Oid)
                                    {
                                        modryZapis.Ucet = ucetRozvahovy;
                                    }
                                    else
                                    {
                                        modryZapis.Ucet = radek.ucet;
                                    }

                                    decimal castkaRadku = 0;

                                    float kurzVChCm = 1;

                                    // Same amount and rate rule as in the closing document, so
                                    // each opening line matches its closing line in Castka,
                                    // CastkaKC and KurzMeny.
                                    if (menaOtevreni == narodniMena)
                                    {
                                        castkaRadku = radek.zustatekDal;
                                        kurzVChCm = 1;
                                    }
                                    else
                                    {
                                        castkaRadku = radek.zustatekDalCM;
                                        if (castkaRadku != 0)
                                        {
                                            kurzVChCm = Convert.ToSingle(AXMath.Round(radek.zustatekDal / castkaRadku, 4));
                                        }
                                        else
                                        {
                                            kurzVChCm = 1;
                                        }
                                    }

                                    // The sign rule matches the closing document. Since the side
                                    // here is the account's own, an MD-side balance of MD 1000 and
                                    // Dal 300 reopens as 700 on MD.
                                    if (radek.stranaUctu == StranaObratuUctuEnum.MD)
                                    {
                                        modryZapis.Castka = -castkaRadku;
                                        modryZapis.CastkaKC = -radek.zustatekDal;
                                    }
                                    else
                                    {
                                        modryZapis.Castka = castkaRadku;
                                        modryZapis.CastkaKC = radek.zustatekDal;
                                    }

                                    modryZapis.KurzMeny = kurzVChCm;
                                }
                            }

                            // As in the closing document, headers that no line joined are removed.
                            if (!doklad.UcetniZapisy.Any(x => x.Zapis == modryZapisMD.Zapis && x.Radek > 0))
                            {
                                modryZapisMD.Delete();
                            }

                            if (!doklad.UcetniZapisy.Any(x => x.Zapis == modryZapisDal.Zapis && x.Radek > 0))
                            {
                                modryZapisDal.Delete();
                            }
                        }

                        doklad.PrepoctiModryUcetniZapis();

                        // One save writes both documents; a failure appends ds.Exception to the
                        // message.
                        if (!ds.Save())
                        {
                            s = s + String.Format("Chyba při uložení dokladů:{0}{1}", System.Environment.NewLine, ds.Exception);
                        }

                    }
                    catch (Exception ex)
                    {
                        s = s + String.Format("Neočkávané chyby při zpracování{0}{1}", System.Environment.NewLine, ex);
                    }
                    // The wait window is hidden here and again in finally, which also covers the
                    // early returns above.
                    SupervisorCore.HideWaitForm();
                }

                if (!String.IsNullOrEmpty(s))
                {
                    SupervisorCore.ShowDialogMessage(s);
                }

                NastavKontrols();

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

        /// <summary>
        /// Storno přeúčtování výsledkových účtů.
        /// </summary>
        private void buttonPrevodVysledkoveUctyStorno_Clicked(object sender, EventArgs e)
        {
            // Deletes only the entries of the result-transfer document. The document itself is
            // kept, and ButtonPrevodVysledkoveUcty_Clicked reuses it by number.
            string s = "";

            using (var ds = new DatovyProstor<UzaverkovyUcetniDoklad>())
            {
                try
                {
                    // Found by cisloDokladuPrevodNV in the closing series. A missing document
                    // returns before NastavKontrols runs.
                    UzaverkovyUcetniDoklad doklad = ds.Query<UzaverkovyUcetniDoklad>().FirstOrDefault(x => x.Cislo == cisloDokladuPrevodNV && x.Rada.Oid == radaDokladuUzavreni.Oid);
                    if (doklad == null)
                    {
                        SupervisorCore.ShowDialogMessage(String.Format("Uzávěrkový doklad č.{0} nenalezen", cisloDokladuPrevodNV));
                        return;
                    }

                    ds.Session.Delete(doklad.UcetniZapisy);

                    // A failed save reports ds.Exception together with the document number.
                    if (!ds.Save())
                    {
                        s = s + String.Format("Chyba při uložení strorna dokladu č.{2}:{0}{1}", 
                            System.Environment.NewLine, ds.Exception, cisloDokladuPrevodNV);
                    }
                }
                catch (Exception ex)
                {
                    s = s + String.Format("Neočkávaná chyba při zpracování{0}{1}", System.Environment.NewLine, ex);
                }
            }

            if (!String.IsNullOrEmpty(s))
            {
                SupervisorCore.ShowDialogMessage(s);
            }

            NastavKontrols();
        }

        /// <summary>
        /// Moves the closing-year balance of every account flagged JeVysledkovy to 710000. It uses
        /// one document in the closing series, in national currency at rate 1 and dated at the
        /// closing year's DatumDo.
        /// </summary>
        private void ButtonPrevodVysledkoveUcty_Clicked(object sender, EventArgs e)
        {
            string s = "";

            using (var ds = new DatovyProstor<UzaverkovyUcetniDoklad>())
            {
                try
                {
                    // 710000 is the account of both headers; without it the run stops before any
                    // document is touched.
                    Ucet ucet = Ucet.DejUcetPodleKodu("710000", ds);
                    if (ucet == null)
                    {
                        SupervisorCore.ShowDialogMessage("Uzávěrkový účet 710000 nenalezen v osnově");
                        return;
                    }

                    // Accounts whose code starts with 5 or 6 but that are not flagged
                    // JeVysledkovy. The summary selects by the flag alone, so these stay out of
                    // the transfer.
                    List<Ucet> nematchujiciUcty = 
                        ds.Query<Ucet>().Where(x => x.Kod != null && (x.Kod.Substring(0, 1) == "5" || x.Kod.Substring(0, 1) == "6") && 
                        x.JeVysledkovy == false).ToList();

                    if (nematchujiciUcty.Count() > 0)
                    {
                        string msg = String.Format(
                            "Následující účtu nejsou ounačeny jako výsledkové {0} a nebudou zahrnuty do převodu.{0}{0}", 
                            System.Environment.NewLine);

                        foreach (Ucet nmUcet in nematchujiciUcty)
                        {
                            msg = msg + String.Format("{0} ", nmUcet);
                        }
                    }

                    UzaverkovyUcetniDoklad doklad = null;

                    // Reuses the document with cisloDokladuPrevodNV in the closing series or
                    // creates it; Druh is set on either.
                    doklad = ds.Query<UzaverkovyUcetniDoklad>().FirstOrDefault(x => x.Cislo == cisloDokladuPrevodNV && x.Rada.Oid == radaDokladuUzavreni.Oid);
                    
                    if (doklad == null)
                    {
                        doklad = new UzaverkovyUcetniDoklad(ds);
                        doklad.Rada = ds.Session.GetObjectByKey<RadaDokladu>(radaDokladuUzavreni.Oid);
                        doklad.Cislo = cisloDokladuPrevodNV;
                        doklad.Datum = ucetniRokUzavreni.DatumDo.Date;
                    }

                    doklad.Druh = DruhyUzaverkovychDokladuEnum.PrevodUctuVysledkovych;

                    // Result accounts with entries in any month of the year count, and
                    // zero balances are skipped.
                    var summary = (from d in ds.Query<UcetniZapis>()
                                   where d.Ucet.JeVysledkovy == true &&
                                   d.UcetniMesic.UcetniRok.Oid == ucetniRokUzavreni.Oid
                                   group d by d.Ucet into g
                                   select new
                                   {
                                       // g.Key is the account itself, so Max over its Kod and
                                       // StranaZustatku just reads that account's own values.
                                       ucet = g.Key,
                                       kodUctu = g.Max(x => x.Ucet.Kod),
                                       stranaUctu = g.Max(x => x.Ucet.StranaZustatku),
                                       zustatekDal = g.Sum(x => x.CastkaDAL) - g.Sum(x => x.CastkaMD)
                                   }).Where(x => x.zustatekDal != 0).OrderBy(x => x.kodUctu);


                    // Nothing to transfer leaves the document untouched and skips the save.
                    if (summary.Count() == 0)
                    {
                        SupervisorCore.ShowDialogMessage("Žádné výsledkové účty s nenulovým zůstatkem");
                        return;
                    }

                    // ceskaUctenkaMesic is mesicUzavreni loaded into ds; all entries go into that
                    // closing month.
                    UcetniMesic ceskaUctenkaMesic = ds.Session.GetObjectByKey<UcetniMesic>(
                        mesicUzavreni.Oid);
                    Mena narodniMena = ds.Session.GetObjectByKey<Mena>(Mena.OidNarodniMeny);
                    // Headers are created only when the first account of their side appears, so a
                    // transfer whose accounts all lie on one side has a single header.
                    UcetniZapis modryZapisMD = null;
                    UcetniZapis modryZapisDal = null;

                    // Lines are numbered from 1 per header. MD-side accounts get Dal lines under
                    // header Zapis 0, counted by poradiModehoZapisuDAL. Dal-side accounts get MD
                    // lines under header Zapis 1, counted by poradiModehoZapisuMD.
                    int poradiModehoZapisuMD = 1;
                    int poradiModehoZapisuDAL = 1;

                    foreach (var sumUcet in summary)
                    {
                        UcetniZapis radekUzaverky = new UcetniZapis(ds);

                        if (sumUcet.stranaUctu == StranaObratuUctuEnum.MD)
                        {
                            if (modryZapisMD == null)
                            {
                                modryZapisMD = new UcetniZapis(ds);
                                doklad.UcetniZapisy.Add(modryZapisMD);
                                modryZapisMD.Zapis = 0;

                                modryZapisMD.Datum = ucetniRokUzavreni.DatumDo.Date;
                                modryZapisMD.UcetniMesic = ceskaUctenkaMesic;
                                modryZapisMD.Mena = narodniMena;
                                modryZapisMD.Radek = 0;
                                modryZapisMD.KurzMeny = 1;
                                modryZapisMD.Ucet = ucet;
                                modryZapisMD.Strana = StranaObratuUctuEnum.MD;
                            }

                            radekUzaverky.Strana = StranaObratuUctuEnum.Dal;
                            radekUzaverky.Zapis = 0;
                            radekUzaverky.Radek = poradiModehoZapisuDAL;
                            poradiModehoZapisuDAL++;
                        }
                        else
                        {
                            if (modryZapisDal == null)
                            {
                                modryZapisDal = new UcetniZapis(ds);
                                doklad.UcetniZapisy.Add(modryZapisDal);
                                modryZapisDal.Zapis = 1;

                                modryZapisDal.Datum = ucetniRokUzavreni.DatumDo.Date;
                                modryZapisDal.UcetniMesic = ceskaUctenkaMesic;
                                modryZapisDal.Mena = narodniMena;
                                modryZapisDal.Radek = 0;
                                modryZapisDal.KurzMeny = 1;
                                modryZapisDal.Ucet = ucet;
                                modryZapisDal.Strana = StranaObratuUctuEnum.Dal;
                            }

                            radekUzaverky.Strana = StranaObratuUctuEnum.MD;
                            radekUzaverky.Zapis = 1;
                            radekUzaverky.Radek = poradiModehoZapisuMD;
                            poradiModehoZapisuMD++;
                        }

                        radekUzaverky.Datum = ucetniRokUzavreni.DatumDo.Date;
                        radekUzaverky.UcetniMesic = ceskaUctenkaMesic;
                        radekUzaverky.Mena = narodniMena;
                        radekUzaverky.KurzMeny = 1;

                        doklad.UcetniZapisy.Add(radekUzaverky);

                        radekUzaverky.Ucet = sumUcet.ucet;
                        // zustatekDal is Dal minus MD. An MD-side account with MD 800 and Dal 50
                        // has -750, written as 750 on its Dal line, which clears it. Castka and
                        // CastkaKC are equal because everything is in national currency.
                        if (sumUcet.stranaUctu == StranaObratuUctuEnum.MD)
                        {
                            radekUzaverky.Castka = -sumUcet.zustatekDal;
                            radekUzaverky.CastkaKC = -sumUcet.zustatekDal;
                        }
                        else
                        {
                            radekUzaverky.Castka = sumUcet.zustatekDal;
                            radekUzaverky.CastkaKC = sumUcet.zustatekDal;
                        }

                    }

                    // A single save writes the document and all its entries; a failure appends
                    // ds.Exception.
                    if (!ds.Save())
                    {
                        s = s + String.Format("Chyba při uložení dokladu:{0}{1}", System.Environment.NewLine, ds.Exception);
                    }

                }
                catch (Exception ex)
                {
                    s = s + String.Format("Neočkávané chyby při zpracování{0}{1}", System.Environment.NewLine, ex);
                }
            }

            if (!String.IsNullOrEmpty(s))
            {
                SupervisorCore.ShowDialogMessage(s);
            }

            NastavKontrols();
        }

        /// <summary>
        /// Only a UcetniRok value replaces ucetniRokUzavreni; any other value, null included, keeps
        /// the previously chosen year.
        /// </summary>
        private void HledacekRok_DataChanged(object sender, EventArgs e)
        {
            if (hledacekRok?.Data is UcetniRok)
            {
                ucetniRokUzavreni = (UcetniRok)hledacekRok.Data;
            }

            // Runs NastavRok without tichy, so any problem it finds is shown in a dialog before
            // the buttons are set.
            NastavRok();
            NastavKontrols();
        }

        /// <summary>
        /// Derives every year-dependent field from ucetniRokUzavreni and fills the two date fields.
        /// It returns false when anything is missing and shows a dialog unless tichy is set. Each
        /// check overwrites msg, so only the last problem found is reported.
        /// </summary>
        private bool NastavRok(bool tichy = false)
        {
            string msg = "";

            // With no year there is nothing to report, so tichy is forced and the method returns
            // false without a dialog.
            if (ucetniRokUzavreni == null)
            {
                msg = "Nezadán rok uzavření";
                textBoxDatumUzavreni.Data = "";
                tichy = true;
            }
            else
            {
                textBoxDatumUzavreni.Data = ucetniRokUzavreni.DatumDo.Date.ToShortDateString();

                // The closing month is the first month of the year with Typ Uzaverkovy.
                mesicUzavreni = ucetniRokUzavreni.UcetniMesice.FirstOrDefault(x => x.Typ == TypUcetnihoMesiceEnum.Uzaverkovy);
                if (mesicUzavreni == null)
                {
                    msg = String.Format("Nenalezen měsíc pro uzavření účtů v roce {0}", ucetniRokUzavreni.ThisString);
                }

                // The closing series is this year's RadaDokladu whose TypDokladu key equals the
                // one SupervisorKlasikCore gives for UzaverkovyUcetniDoklad.
                radaDokladuUzavreni = this.DatovyProstor.Session.Query<RadaDokladu>().FirstOrDefault(x =>
                    x.UcetniRok.Oid == ucetniRokUzavreni.Oid && x.TypDokladu.Oid == SupervisorKlasikCore.DejKlicDataInfa(typeof(UzaverkovyUcetniDoklad)));
                if (radaDokladuUzavreni == null)
                {
                    msg = String.Format("Nenalezena řada uzávěrkových dokladu pro rok {0}", ucetniRokUzavreni.ThisString);
                }



                // The following year feeds the opening document, its Prvni month and its own
                // series.
                ucetniRokOtevreni = ucetniRokUzavreni.DejNasledujiciRok();

                if (ucetniRokOtevreni == null)
                {
                    msg = String.Format("Nenalezen účetní rok následující po roku {0}", ucetniRokUzavreni.ThisString);
                    // mesicOtevreni and radaDokladuOtevreni keep their earlier values in this
                    // case. NastavKontrols still disables the buttons because ucetniRokOtevreni is
                    // null.
                    textBoxDatumOtevreni.Data = null;
                }
                else
                {
                    // The opening month is the next year's month with Typ Prvni.
                    mesicOtevreni = ucetniRokOtevreni.UcetniMesice.FirstOrDefault(x => x.Typ == TypUcetnihoMesiceEnum.Prvni);
                    textBoxDatumOtevreni.Data = ucetniRokOtevreni.DatumOd.ToShortDateString();

                    if (mesicOtevreni == null)
                    {
                        msg = String.Format("Nenalezen měsíc pro otevření účtů v roce {0}", ucetniRokOtevreni.ThisString);
                    }

                    radaDokladuOtevreni = this.DatovyProstor.Session.Query<RadaDokladu>().FirstOrDefault(x =>
                        x.UcetniRok.Oid == ucetniRokOtevreni.Oid && x.TypDokladu.Oid == SupervisorKlasikCore.DejKlicDataInfa(typeof(UzaverkovyUcetniDoklad)));
                    if (radaDokladuOtevreni == null)
                    {
                        msg = String.Format("Nenalezena řada uzávěrkových dokladu pro rok {0}", ucetniRokOtevreni.ThisString);
                    }
                }
            }

            // The numbers are set whenever both document series exist, even if a month is
            // missing. The numbers are fixed offsets from the start of each series. With a closing
            // series starting at 1000: write-off 1100, revaluation 1101, result transfer 1200,
            // balance closing 1201. The opening document takes the first number of the next year's
            // series.
            if (radaDokladuUzavreni != null && ucetniRokOtevreni != null && radaDokladuOtevreni != null)
            {
                // When this block is skipped, the numbers keep the values computed for the
                // previously selected year.
                cisloDokladuOtevreniUctu = radaDokladuOtevreni.CisloOd;
                cisloDokladuOdpisPohledavek = radaDokladuUzavreni.CisloOd + 100;
                cisloDokladuPreceneniSalda = radaDokladuUzavreni.CisloOd + 101;
                cisloDokladuPrevodNV = radaDokladuUzavreni.CisloOd + 200;
                cisloDokladuUzavreniUcto = radaDokladuUzavreni.CisloOd + 201;
            }

            // A reported problem always returns false; tichy decides only whether the dialog
            // appears.
            if (!String.IsNullOrWhiteSpace(msg))
            {
                if (!tichy)
                {
                    SupervisorCore.ShowDialogMessage(msg);
                    return false;
                }
                return false;
            }

            return true;
        }

        /// <summary>
        /// Copies the five document numbers into their labels, then sets button states from the
        /// database. For each action, if its document already has entries (or, for revaluation,
        /// rows), the action is disabled and its Stornovat enabled; otherwise the reverse.
        /// </summary>
        private void NastavKontrols()
        {
            labelDokladOdpisPohledavek.Data = cisloDokladuOdpisPohledavek;
            labelDokladPreceneniSalda.Data = cisloDokladuPreceneniSalda;
            labelDokladOtevreniKnih.Data = cisloDokladuOtevreniUctu;
            labelDokladUzavreniKnih.Data = cisloDokladuUzavreniUcto;
            labelDokladPrevodVysledky.Data = cisloDokladuPrevodNV;

            // Button handling is skipped when these buttons are not yet created.
            if (buttonPrevodVysledkoveUcty != null && buttonPrevodVysledkoveUctyStorno != null)
            {
                // zakázání tlačítek, když nejsou splněny předpoklady, končím

                if (ucetniRokUzavreni == null || radaDokladuUzavreni == null ||
                    ucetniRokOtevreni == null || radaDokladuOtevreni == null ||
                    mesicUzavreni == null || mesicOtevreni == null)
                {
                    buttonPrevodVysledkoveUcty.Enabled = false;
                    buttonPrevodVysledkoveUctyStorno.Enabled = false;

                    buttonPreceneniSalda.Enabled = false;
                    buttonPreceneniSaldaStorno.Enabled = false;

                    buttonPrevodRozvahoveUcty.Enabled = false;
                    buttonPrevodRozvahoveUctyStorno.Enabled = false;

                    return;
                }


                // Převod výsledkových uctů: Storno, nebo přeúčtování
                if (this.DatovyProstor.Query<UcetniZapis>().Any(x => x.Doklad.Rada.Oid == radaDokladuUzavreni.Oid && x.Doklad.Cislo == cisloDokladuPrevodNV))
                {
                    buttonPrevodVysledkoveUcty.Enabled = false;
                    buttonPrevodVysledkoveUctyStorno.Enabled = true;
                }
                else
                {
                    buttonPrevodVysledkoveUcty.Enabled = true;
                    buttonPrevodVysledkoveUctyStorno.Enabled = false;
                }

                // převod rozvahových účtů
                if (this.DatovyProstor.Query<UcetniZapis>().Any(x => x.Doklad.Rada.Oid == radaDokladuUzavreni.Oid && x.Doklad.Cislo == cisloDokladuUzavreniUcto) ||
                    this.DatovyProstor.Query<UcetniZapis>().Any(x => x.Doklad.Rada.Oid == radaDokladuOtevreni.Oid && x.Doklad.Cislo == cisloDokladuOtevreniUctu))
                {
                    buttonPrevodRozvahoveUcty.Enabled = false;
                    buttonPrevodRozvahoveUctyStorno.Enabled = true;
                }
                else
                {
                    buttonPrevodRozvahoveUcty.Enabled = true;
                    buttonPrevodRozvahoveUctyStorno.Enabled = false;
                }

                // Přecenění pohledávek a závazků
                if (this.DatovyProstor.Query<UcetniZapis>().Any(x => x.Doklad.Rada.Oid == radaDokladuUzavreni.Oid && x.Doklad.Cislo == cisloDokladuPreceneniSalda) ||
                    this.DatovyProstor.Query<RadekPreceneniSalda>().Any(x => x.Doklad.Rada.Oid == radaDokladuUzavreni.Oid && x.Doklad.Cislo == cisloDokladuPreceneniSalda))
                {
                    buttonPreceneniSalda.Enabled = false;
                    buttonPreceneniSaldaStorno.Enabled = true;
                }
                else
                {
                    buttonPreceneniSalda.Enabled = true;
                    buttonPreceneniSaldaStorno.Enabled = false;
                }


            }
        }


        /// <summary>
        /// Its DataChanged event drives HledacekRok_DataChanged, the only writer of
        /// ucetniRokUzavreni.
        /// </summary>
        private AXLookUpControl hledacekRok;

        private AXTextDataField textBoxDatumUzavreni;
        private AXTextDataField textBoxDatumOtevreni;
        /// <summary>
        /// The labels below show document numbers written by NastavKontrols; four of them open that
        /// document through a link.
        /// </summary>
        private AXTextDataField labelDokladPrevodVysledky;
        private AXTextDataField labelDokladOtevreniKnih;
        private AXTextDataField labelDokladUzavreniKnih;
        private AXTextDataField labelDokladOdpisPohledavek;
        private AXTextDataField labelDokladPreceneniSalda;

        /// <summary>
        /// Three action/Stornovat pairs whose Enabled flags NastavKontrols sets together.
        /// </summary>
        private AXButtonDataField buttonPrevodVysledkoveUcty;
        private AXButtonDataField buttonPrevodVysledkoveUctyStorno;
        private AXButtonDataField buttonPrevodRozvahoveUcty;
        private AXButtonDataField buttonPrevodRozvahoveUctyStorno;
        private AXButtonDataField buttonPreceneniSalda;
        private AXButtonDataField buttonPreceneniSaldaStorno;

        /// <summary>
        /// Chosen in the lookup. mesicUzavreni (the Uzaverkovy month) and radaDokladuUzavreni (the
        /// closing series) are derived from it in NastavRok.
        /// </summary>
        private UcetniRok ucetniRokUzavreni;
        private UcetniMesic mesicUzavreni;
        private RadaDokladu radaDokladuUzavreni;

        /// <summary>
        /// The year that DejNasledujiciRok returns, with its Prvni month and its own series. Only
        /// the opening document uses them.
        /// </summary>
        private UcetniRok ucetniRokOtevreni;
        private UcetniMesic mesicOtevreni;
        private RadaDokladu radaDokladuOtevreni;

        /// <summary>
        /// Offsets from the CisloOd of each series, computed in NastavRok.
        /// cisloDokladuOdpisPohledavek is only displayed here.
        /// </summary>
        private long cisloDokladuOdpisPohledavek;
        private long cisloDokladuPreceneniSalda;
        private long cisloDokladuPrevodNV;
        private long cisloDokladuUzavreniUcto;
        private long cisloDokladuOtevreniUctu;

    }
}
