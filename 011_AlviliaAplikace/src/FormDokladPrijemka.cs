/*
 * A document form over a Prijemka that fills and adjusts the document's lines from other records.
 * Callers pass record keys through the [Parameter] properties. PoNacti then loads lines from each
 * supplied source, but only while the form is in Zalozeni or Oprava state. GenerujMenu creates the
 * action buttons and keeps them in fields, and PriAktualizaciMenu re-evaluates their Enabled or
 * Visible state from StavEditace each time the menu refreshes. Most handlers work on the bound
 * Doklad or on FocusedDataObject. Where the work is long, they bracket it with SupervisorCore wait
 * windows.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using DevExpress.Xpo;
using Torravio.Framework;
using Torravio.Framework.Application;
using static Torravio.Framework.SupervisorCore;
using Alvilia.Aplikace.Core;
using Alvilia.Aplikace.Forms;
using static Torravio.Framework.Extensions;
using System.Xml.Schema;
using System.Windows.Forms;
using System.IO;
using System.Text;
using DevExpress.Utils;
using Newtonsoft.Json;

namespace Alvilia.Aplikace
{
    public class FormDokladPrijemka : FormDoklad<Prijemka>
    {
        /// <summary>
        /// Menu buttons created in GenerujMenu; each stays null until then, which is why
        /// PriAktualizaciMenu null-checks every one before touching it. tlacitkoDoplnObaly is only
        /// ever assigned when Nastaveni.DOplnitObalyNaDL is true.
        /// </summary>
        private AXMenuButton tlacITKODoplnCenuASlevu;
        private AXMenuButton tlacitkoFakturaDosla;
        private AXMenuButton tlacitkoNactiZObjednavek;
        private AXMenuButton tlacitkoSparujSObjednavkami;
        private AXMenuButton tlacitkoNactiZDL;
        private AXMenuButton tlacitkoNactiZVY;
        private AXMenuButton tlacitkoNovaServisniZakazka;
        private AXMenuButton tlacitkoDoplnVychoziLokaci;
        private AXMenuButton tlacitkoImport;
        private AXMenuButton tlacitkoSparujSFakturouDoslou;
        private AXMenuButton tlacitkoDoplnFakturuZHlavicky;
        private AXMenuButton tlacitkoDoplnObaly;

        public FormDokladPrijemka(AXFormTask task = null) : base(task) { }

        /// <summary>
        /// When a document is bound, the returned task is the document's NactiKCenyKPorovnani, and
        /// the base implementation is not called in that case; base.AfterShownAsync runs only when
        /// Doklad is null.
        /// </summary>
        public override System.Threading.Tasks.Task AfterShownAsync()
        {
            Prijemka Prjka = this.Doklad;
            return (Prjka != null) ? Prjka.NactiKCenyKPorovnani() : base.AfterShownAsync();
        }

        /// <summary>
        /// Backing store for KliceObjednavekKNacteni; null means no orders were supplied, and
        /// NactiObjednavky then does nothing.
        /// </summary>
        private IEnumerable<int> _KliceObjednavekKNacteni;

        #region Parametry
        [Parameter]
        public IEnumerable<int> KliceObjednavekKNacteni
        {
            get
            {
                return this._KliceObjednavekKNacteni;
            }
            set
            {
                // Unlike the other key parameters, this setter acts immediately: if the form is
                // already in Zalozeni state, the orders are loaded into the document at the moment
                // the keys are assigned, not only later in PoNacti.
                this._KliceObjednavekKNacteni = value;
                if (StavEditace == TypPraceSDatyEnum.Zalozeni)
                {
                    NactiObjednavky();
                }
            }
        }

        /// <summary>
        /// Keys for NactiVP; only stored here and consumed when PoNacti runs in Zalozeni or Oprava
        /// state.
        /// </summary>
        private IEnumerable<int> _KliceVPKNacteni;
        [Parameter]
        public IEnumerable<int> KliceVPKNacteni
        {
            get
            {
                return this._KliceVPKNacteni;
            }
            set
            {
                this._KliceVPKNacteni = value;
            }
        }

        /// <summary>
        /// Nullable so that "no incoming order" can be told apart from a real key;
        /// NactiObjednavkuDoslou skips the load while it is null.
        /// </summary>
        private int? _KlicObjednavyDosle;
        [Parameter]
        public int? KlicObjednavyDosle
        {
            get
            {
                return this._KlicObjednavyDosle;
            }
            set
            {
                this._KlicObjednavyDosle = value;
            }
        }


        /// <summary>
        /// Zero means no inventory to load, and NactiInventuru returns without doing anything in
        /// that case.
        /// </summary>
        [Parameter]
        public int klicInventuryKNacteni { get; set; }

        /// <summary>
        /// Optional Oids used by NactiInventuru; each one is looked up only when greater than zero,
        /// otherwise the matching argument passed to NactiPohybyZInventury stays null.
        /// </summary>
        [Parameter]
        public int oidDPInventury { get; set; }
        [Parameter]
        public int oidStrediskoDPInventury { get; set; }
        [Parameter]
        public int oidCinnostInventury { get; set; }
        [Parameter]
        public int oidZakazkaInventury { get; set; }

        /// <summary>
        /// Filled either by the caller as a parameter or by tlacitkoDoparujSkladovyPohyb_Clicked
        /// from a query; NactiFaktury passes these keys on, while SparujFaktury uses them only as a
        /// non-null gate.
        /// </summary>
        private IEnumerable<int> _KliceFakturKNacteni;
        [Parameter]
        public IEnumerable<int> KliceFakturKNacteni
        {
            get
            {
                return this._KliceFakturKNacteni;
            }
            set
            {
                this._KliceFakturKNacteni = value;
            }
        }


        #endregion


        #region Metody (Prace s pozadavky)
        /// <summary>
        /// Nacteni objednavek v pripade, ze se vytvari nova prijemka v editaci (nacteni hodnot z tabulek v db)
        /// </summary>
        private void NactiObjednavky()
        {
            
                // Both the keys and the bound document must exist; the second argument false is
                // passed through unchanged to the document method.
                if (KliceObjednavekKNacteni != null && Doklad != null)
                {
                    Doklad.NactiPohybyZObjednavekVystavenych(KliceObjednavekKNacteni, false);
                }
            
        }

        /// <summary>
        /// Public so it can also be called from outside PoNacti; it does nothing unless
        /// klicInventuryKNacteni is non-zero and a document is bound.
        /// </summary>
        public void NactiInventuru()
        {
            if (klicInventuryKNacteni != 0)
            {
                // nacitam zde jen v pripade nake Inventury, tj ID <> 0
                if (this.Doklad != null)
                {
                    DruhPohybuMaterialu dp = null;
                    Stredisko stredisko = null;
                    Cinnost cinnost = null;
                    Zakazka zakazka = null;
                    // The lookups go through the document's own XPO session, so the referenced
                    // objects belong to the same session as the receipt they are attached to.
                    if (this.oidDPInventury > 0) dp = ((XPBaseObject)Doklad).Session.GetObjectByKey<DruhPohybuMaterialu>(this.oidDPInventury);
                    if (this.oidStrediskoDPInventury > 0) stredisko = ((XPBaseObject)Doklad).Session.GetObjectByKey<Stredisko>(this.oidStrediskoDPInventury);
                    if (this.oidCinnostInventury > 0) cinnost = ((XPBaseObject)Doklad).Session.GetObjectByKey<Cinnost>(this.oidCinnostInventury);
                    if (this.oidZakazkaInventury > 0) zakazka = ((XPBaseObject)Doklad).Session.GetObjectByKey<Zakazka>(this.oidZakazkaInventury);
                    // The wait window is shown only around the actual line load, after all lookups
                    // have finished.
                    SupervisorCore.ShowWaitWindow("načítám podklady k příjemce ...");
                    Doklad.NactiPohybyZInventury(klicInventuryKNacteni, dp, stredisko, cinnost, zakazka);
                    SupervisorCore.HideWaitForm();
                }
            }
        }

        /// <summary>
        /// Pairs by business partner rather than by explicit keys: every call uses the Oid of the
        /// document's Subjekt, so nothing happens when no partner is set.
        /// </summary>
        private void SparujObjednavky()
        {

            if (Doklad != null)
            {
                if (Doklad.Subjekt != null)
                {

                    Doklad.NactiPohybyZObjednavekVystavenych(Doklad.Subjekt.Oid);
                }
            }

        }


        /// <summary>
        /// KlicObjednavyDosle.Value is safe to read here because of the null check above it.
        /// </summary>
        private void NactiObjednavkuDoslou()
        {
            if (KlicObjednavyDosle != null)
            {
                if (this.Doklad != null)
                    this.Doklad.NactiPohybyZObjednavkyDosle(KlicObjednavyDosle.Value);
            }
        }

        /// <summary>
        /// Loads lines from the keys in KliceVPKNacteni; either a missing key list or a missing
        /// document makes it a no-op.
        /// </summary>
        private void NactiVP()
        {

            if (KliceVPKNacteni != null)
                if (this.Doklad != null)
                {
                    Doklad.NactiPohybyZVyrobnichPrikazu(this.KliceVPKNacteni);
                }

        }



        /// <summary>
        /// Public counterpart of the order and VP loaders, working on the keys in
        /// KliceFakturKNacteni.
        /// </summary>
        public void NactiFaktury()
        {
            if (KliceFakturKNacteni != null)
                if (Doklad != null)
                {
                    Doklad.NactiPohybyZFakturyDosle(this.KliceFakturKNacteni);
                }


        }


        /// <summary>
        /// Provede spareni prijemky s fakturou dosla
        /// </summary>
        void SparujFaktury()
        {
            // The invoice keys only gate the call; the actual lookup passed to
            // NactiNesparovaneRadkyFakturDoslych is by the Oid of the document's Subjekt.
            if (KliceFakturKNacteni != null)
                if (Doklad != null && Doklad.Subjekt != null)
                {
                    Doklad.NactiNesparovaneRadkyFakturDoslych(Doklad.Subjekt.Oid);
                }
        }

        /// <summary>
        /// Requires a partner on the document even though DoplFakturuDoRadkuPrijemky receives no
        /// argument from here.
        /// </summary>
        void DoplnFakturuZHlavicky()
        {
            if (Doklad != null && Doklad.Subjekt != null)
            {

                this.Doklad.DoplFakturuDoRadkuPrijemky();
            }
        }
        #endregion

        #region Události
        /// <summary>
        /// Runs after the base load and then applies every source supplied through parameters, in
        /// fixed order: VP keys, issued orders, DL keys, incoming order, contract, inventory. Each
        /// loader checks its own keys, so any sources left unset are skipped. In read-only states
        /// nothing is loaded.
        /// </summary>
        public override void PoNacti()
        {
            base.PoNacti();
            if (this.StavEditace == TypPraceSDatyEnum.Zalozeni || this.StavEditace == TypPraceSDatyEnum.Oprava)
            {
                this.NactiVP(); // pokud jsou pozadavky predany do parametru formulare, je provedeno jejich naceteni
            }

            if (this.StavEditace == TypPraceSDatyEnum.Zalozeni || this.StavEditace == TypPraceSDatyEnum.Oprava)
            {
                this.NactiObjednavky(); // pokud jsou pozadavky predany do parametru formulare, je provedeno jejich naceteni
            }

            if (this.StavEditace == TypPraceSDatyEnum.Zalozeni || this.StavEditace == TypPraceSDatyEnum.Oprava)
            {
                this.NActiZDL(); // pokud jsou pozadavky predany do parametru formulare, je provedeno jejich naceteni
            }

            if (this.StavEditace == TypPraceSDatyEnum.Zalozeni || this.StavEditace == TypPraceSDatyEnum.Oprava)
            {
                this.NactiObjednavkuDoslou(); // pokud jsou pozadavky predany do parametru formulare, je provedeno jejich naceteni
            }

            if (this.StavEditace == TypPraceSDatyEnum.Zalozeni || this.StavEditace == TypPraceSDatyEnum.Oprava)
            {
                // The contract key arrives only through the untyped Parameters dictionary, not
                // through a property, and is resolved in DatovyProstor.Session rather than in the
                // document's session.
                Object zakazka = this.Parameters["klicZakazkyKNacteni"];
                if (zakazka != null)
                    if (this.Doklad != null)
                        this.Doklad.Zakazka = DatovyProstor.Session.GetObjectByKey<Zakazka>((Object)zakazka);
            }

            if (this.StavEditace == TypPraceSDatyEnum.Zalozeni || this.StavEditace == TypPraceSDatyEnum.Oprava)
            {
                NactiInventuru();
            }

        }


        /// <summary>
        /// Buttons are added after the base menu has been generated. The text passed to
        /// PridejTlacitkoAkce and the Caption assigned later can differ, and when both are given
        /// the Caption set afterwards is the text that was set last.
        /// </summary>
        public override void GenerujMenu()
        {
            base.GenerujMenu();
            // Passing null as the image name and then setting ImageName and ImageVisibility
            // explicitly is the same pattern used for several buttons below.
            this.tlacitkoFakturaDosla = this.PridejTlacitkoAkce("Faktura", new EventHandler(this.tlacitkoFakturaDosla_Clicked), null);
            this.tlacitkoFakturaDosla.ImageVisibility = AXControl.AXImageVisibilityEnum.Any;
            this.tlacitkoFakturaDosla.ImageName = "Add";

            //Dole v Dalších akcích
            this.tlacitkoNactiZObjednavek = this.PridejTlacitkoDoZavesnehoMenuDalsichAkci("Načti z objednávky", new EventHandler(this.tlacitkoNactiZObjednavek_Clicked), "Backward");

            //Nahoře v Akcích
            this.tlacitkoSparujSObjednavkami = this.PridejTlacitkoAkce("Spáruj s objednávkami", new EventHandler(this.tlacitkoNactiZObjednavek2_Clicked), "Forward");
            this.tlacitkoSparujSObjednavkami.ImageVisibility = AXControl.AXImageVisibilityEnum.Any;
            this.tlacitkoSparujSObjednavkami.ImageName = "Forward";

            // This button's handler is tlacitkoDoparujSkladovyPohyb_Clicked, which builds the
            // invoice key list itself before pairing.
            this.tlacitkoSparujSFakturouDoslou = this.PridejTlacitkoAkce("Spáruj s fakturou", new EventHandler(this.tlacitkoDoparujSkladovyPohyb_Clicked), "Forward");
            this.tlacitkoSparujSFakturouDoslou.ImageVisibility = AXControl.AXImageVisibilityEnum.Any;
            this.tlacitkoSparujSFakturouDoslou.ImageName = "Forward";

            this.tlacitkoDoplnFakturuZHlavicky = this.PridejTlacitkoAkce("Doplň fakturu z hlavičky", new EventHandler(this.tlacitkoDoplnFakturuZHlavicky_Clicked), "Forward");
            this.tlacitkoDoplnFakturuZHlavicky.ImageVisibility = AXControl.AXImageVisibilityEnum.Any;
            this.tlacitkoDoplnFakturuZHlavicky.ImageName = "Forward";
            this.tlacitkoDoplnFakturuZHlavicky.Enabled = true;


            this.tlacitkoNactiZVY = this.PridejTlacitkoAkce("Načti VY převod", new EventHandler(this.TlacitkoNactiVY_Clicked), "Replace");
            this.tlacitkoNactiZVY.ImageVisibility = AXControl.AXImageVisibilityEnum.Any;
            this.tlacitkoNactiZDL = this.PridejTlacitkoDoZavesnehoMenuDalsichAkci("Načti z DL", new EventHandler(this.TlacitkoNactiDL_Clicked), "Replace");

            // Kept in a local rather than a field, so PriAktualizaciMenu never changes its state;
            // it is enabled once below and stays so.
            AXMenuButton tiskstitku = this.PridejTlacitkoDoZavesnehoMenuDalsichAkci("Tisk štítků", new EventHandler(this.tiskStitkuclicked), "MultiplePages");

            this.tlacitkoNovaServisniZakazka = this.PridejTlacitkoAkce("Servisní zakázka", new EventHandler(this.tlacitkoNovaServisniZakazka_Clicked), "IDE");



            this.tlacITKODoplnCenuASlevu = this.PridejTlacitkoAkce("DoplnCeny", new EventHandler(this.doplnceny_clicked), null);
            this.tlacITKODoplnCenuASlevu.ImageVisibility = AXControl.AXImageVisibilityEnum.Any;
            this.tlacITKODoplnCenuASlevu.ImageName = "Replace";
            this.tlacITKODoplnCenuASlevu.Caption = "Doplň ceny a slevy podle historie";

            this.tlacitkoDoplnVychoziLokaci = this.PridejTlacitkoAkce("DoplnLokaci", new EventHandler(this.doplnlokaci_clicked), null);
            this.tlacitkoDoplnVychoziLokaci.ImageVisibility = AXControl.AXImageVisibilityEnum.Any;
            this.tlacitkoDoplnVychoziLokaci.ImageName = "Home";
            this.tlacitkoDoplnVychoziLokaci.Caption = "Doplň výchozí lokaci";

            this.tlacitkoImport = this.PridejTlacitkoAkce("tlacitkoImport", new EventHandler(this.import_clicked), null);
            this.tlacitkoImport.ImageVisibility = AXControl.AXImageVisibilityEnum.Any;
            this.tlacitkoImport.ImageName = "Download";
            this.tlacitkoImport.Caption = "Import příjemky";
            this.tlacitkoImport.Enabled = true;

            // The packaging button exists only under this setting; PriAktualizaciMenu checks the
            // same flag again before touching the field.
            if (SupervisorKlasikCore.Nastaveni.DOplnitObalyNaDL == true)
            {
                this.tlacitkoDoplnObaly = this.PridejTlacitkoAkce("tlacitkoDoplnObaly", new EventHandler(this.tlacitkoDoplnObaly_Clicked), null);
                this.tlacitkoDoplnObaly.ImageName = "icon%20builder/shopping_box";
                this.tlacitkoDoplnObaly.Caption = "Doplnit obaly";
            }

            tiskstitku.Enabled = true;
        }

        private void setmnozstvi(PohybProduktu pp, double mnozstvi)
        {
            pp.Mnozstvi = mnozstvi;
        }

        /// <summary>
        /// Per-packaging accumulator used by tlacitkoDoplnObaly_Clicked: one entry per distinct
        /// packaging product, holding the units per package and the summed line quantity.
        /// MnozstviVObalu defaults to 1 but is overwritten from the first ObalProduktu seen.
        /// </summary>
        class CursorObalyDL
        {
            public Produkt Obal;
            public double MnozstviVObalu = 1;
            public double Mnozstvi;

        }
        /// <summary>
        /// Adds or updates one line per packaging product so that it holds enough whole packages
        /// for the goods on the document. Example: line A with 10 pieces and line B with 5 pieces,
        /// both packed in the same box with 6 per box, sum to 15, and the box line is set to
        /// ceil(15 / 6) = 3.
        /// </summary>
        private void tlacitkoDoplnObaly_Clicked(object sender, EventArgs e)
        {
            List<CursorObalyDL> cursorObal = new List<CursorObalyDL>();

            if (StavEditace == TypPraceSDatyEnum.Zalozeni || StavEditace == TypPraceSDatyEnum.Oprava)
            {
                Prijemka konkretniPrijemka = Doklad;
                if (konkretniPrijemka != null)
                {
                    // ToList takes a snapshot, so packaging lines added later in the method are
                    // not visited during the summation pass.
                    foreach (PohybProduktu pohyb in Doklad.PohybyProduktu.ToList())
                    {
                        if (pohyb.Produkt != null)
                        {
                            foreach (ObalProduktu obal in pohyb.Produkt.Obaly)
                            {
                                // Packaging is matched by object reference, so several products
                                // sharing one packaging product accumulate into a single entry;
                                // the units per package come from whichever product is met first.
                                var cObal = cursorObal.FirstOrDefault(x => x.Obal == obal.Obal);
                                if (cObal == null)
                                {
                                    cObal = new CursorObalyDL();
                                    cObal.Obal = obal.Obal;
                                    cObal.MnozstviVObalu = obal.Mnozstvi;
                                    cursorObal.Add(cObal);
                                }
                                // Each product line contributes its full quantity to every
                                // packaging listed for its product.
                                cObal.Mnozstvi += pohyb.Mnozstvi;
                            }
                        }
                    } // tady je sum v cursoropobalu



                    foreach (var itr in cursorObal)
                    {
                        // An existing line for the packaging product is reused and its quantity
                        // overwritten rather than added to, so repeated clicks give the same
                        // result instead of doubling.
                        var pp = Doklad.PohybyProduktu.FirstOrDefault(x => x.Produkt == itr.Obal);
                        if (pp == null)
                        {
                            // The new line is created in the receipt's session and attached to the
                            // collection before its product is set.
                            pp = new PohybProduktu(konkretniPrijemka.Session);
                            Doklad.PohybyProduktu.Add(pp);
                            pp.Produkt = itr.Obal as Produkt;
                        }
                        var mnvobal = itr.MnozstviVObalu;
                        // A zero units-per-package value is treated as 1, which avoids division by
                        // zero; the 15 pieces from the example then give a packaging quantity of
                        // 15.
                        if (mnvobal == 0) mnvobal = 1;
                        var mnoz = Math.Ceiling(itr.Mnozstvi / mnvobal);
                        pp.Mnozstvi = mnoz;

                    }
                }

            }

        }



        /// <summary>
        /// ImportDokladu on ChovaniDokladu does the work. Validation errors are logged and shown as
        /// a plain message, and every other exception goes to ShowException. The catch order
        /// matters, because the general Exception clause would otherwise swallow
        /// AXValidationException.
        /// </summary>
        private void import_clicked(object sender, EventArgs e)
        {
            try
            {
                ChovaniDokladu.ImportDokladu(Doklad);
            }
            catch (AXValidationException axen)
            {
                SupervisorCore.LogException(axen);
                SupervisorCore.ShowDialogMessage(axen.Message);
            }
            catch (Exception en)
            {
                SupervisorCore.ShowException(en);
            }
        }

        /// <summary>
        /// Reads a text file chosen by the user, decoded with code page 1250. Each line is split on
        /// tabs; column 0 is a product code and column 1 is a value written to Produkt.EAN, with
        /// double quotes stripped from both. Lines whose code matches no product are skipped, and
        /// everything is saved in one batch at the end.
        /// </summary>
        [GodFunction]
        public static void ImportEANuZCSVPodleNasehoKodu()
        {
            using (OpenFileDialog dialog = new OpenFileDialog())
            {
                if (dialog.ShowDialog() == DialogResult.OK)
                {
                    using (DatovyProstor prostor = new DatovyProstor<Produkt>(null, true))
                    {
                        // The code index is built once over all products in the new data space, so
                        // each line costs a dictionary lookup instead of a query.
                        UniqueIndex<string, Produkt> produktyPodleKodu = new UniqueIndex<string, Produkt>(prostor, x => x.Kod);
                        foreach (string radek in File.ReadAllLines(dialog.FileName, Encoding.GetEncoding(1250)))
                        {
                            string[] sloupce = radek.Split(new string[] { "\t" }, StringSplitOptions.None);
                            string kod = sloupce[0].Replace("\"", "");
                            string ean = sloupce[1];
                            Produkt produkt;
                            if (produktyPodleKodu.TryGetValue(kod, out produkt))
                            {
                                produkt.EAN = ean.Replace("\"", "");
                            }
                        }
                        // If the save fails, the stored exception is logged and then rethrown, so
                        // the caller sees the failure.
                        if (!prostor.Save(true))
                        {
                            SupervisorCore.LogException(prostor.Exception);
                            throw prostor.Exception;
                        }
                    }
                }
            }
        }

        private void doplnlokaci_clicked(object sender, EventArgs e)
        {
            // Works on the focused data object, not on Doklad, and does nothing when that object
            // is not a Prijemka.
            Prijemka prjem = this.FocusedDataObject as Prijemka;
            if (prjem != null)
            {
                SupervisorCore.ShowWaitWindow("načítam lokace ...");
                // Change events on the line collection are suspended while defaults are filled,
                // then resumed after the wait window is hidden; exceptions are shown, not
                // propagated, so the resume call is still reached.
                prjem.PohybyProduktu.SuspendChangedEvents();
                try
                {
                    (ChovaniDat as ChovaniPrijemek)?.DoplnVychoziLokaci(prjem);
                }
                catch (Exception exception)
                {
                    SupervisorCore.ShowException(exception);
                }
                SupervisorCore.HideWaitForm();
                prjem.PohybyProduktu.ResumeChangedEvents();
            }
        }
        /// <summary>
        /// For each line with a product, copies CenaVynos and Sleva from the most recent earlier
        /// receipt line of the same product and partner. Lines with no such history keep their
        /// values. A partner is required on the document.
        /// </summary>
        private void doplnceny_clicked(object sender, EventArgs e)
        {
            IAXDataDescription data = this.FocusedDataObject as IAXDataDescription;

            Prijemka prjem = data as Prijemka;
            if (prjem != null && prjem.Subjekt != null)
            {
                SupervisorCore.ShowWaitWindow("načítam slevy a ceny ...");
                prjem.PohybyProduktu.SuspendChangedEvents();
                try
                {
                    foreach (var x in prjem.PohybyProduktu.Where(x => x.Produkt != null))
                    {
                        // Candidates: other Prijemka documents of the same Subjekt, dated on or
                        // before this document, with a positive CenaVynos. Example: receipts dated
                        // the 3rd (price 12) and the 10th (price 15) before a receipt dated the
                        // 10th pick 15; if two share a date, the one with the higher Oid wins.
                        var xx = prjem.Session.Query<PohybProduktu>().Where(y => y.Produkt.Oid == x.Produkt.Oid && y.Doklad.Subjekt.Oid == prjem.Subjekt.Oid && y.Doklad.Datum <= x.Doklad.Datum && y.Doklad.Oid != x.Doklad.Oid && y.Doklad is Prijemka && y.CenaVynos > 0)
                        .OrderByDescending(y => y.Doklad.Datum).ThenByDescending(y => y.Doklad.Oid)
                        .Select(y => new { CenaVynos = y.CenaVynos, Sleva = y.Sleva })
                        .FirstOrDefault();
                        if (xx != null)
                        {
                            x.CenaVynos = xx.CenaVynos;
                            x.Sleva = xx.Sleva;
                        }
                    }
                }
                catch (Exception exception)
                {
                    SupervisorCore.ShowException(exception);
                }
                SupervisorCore.HideWaitForm();
                prjem.PohybyProduktu.ResumeChangedEvents();
            }
        }

        /// <summary>
        /// Only in Oprava state, so the receipt already has an Oid to hand to the invoice form.
        /// Without a linked invoice, a new FakturaDosla is created. The series comes from the
        /// template's KodRadyFakturHodnota for the current accounting year when that code is set,
        /// and otherwise the default is used. With a linked invoice, that invoice is opened for
        /// editing instead.
        /// </summary>
        private void tlacitkoFakturaDosla_Clicked(object sender, EventArgs e)
        {


            if (StavEditace == TypPraceSDatyEnum.Oprava)
            {
                Prijemka konkretniPrijemka = Doklad;
                if (konkretniPrijemka != null)
                {
                    if (konkretniPrijemka.FakturaDosla == null)
                    {

                        SablonaPrijemka sbp = konkretniPrijemka.Sablona as SablonaPrijemka; // ziskame sablonu prijemky
                        IAXInteractive data;
                        if (sbp != null && !string.IsNullOrWhiteSpace(sbp.KodRadyFakturHodnota))
                        {
                            RadaDokladu rada = RadaDokladu.DejRadu(typeof(FakturaDosla), UcetniRok.AktualniRok, sbp.KodRadyFakturHodnota, DatovyProstor.Session);
                            data = ChovaniAplikace.ZalozData(this, typeof(FakturaDosla), rada);
                        }
                        else
                        {
                            data = ChovaniAplikace.ZalozData(this, typeof(FakturaDosla));
                        }
                        FormDokladFakturaDosla fakturaform = data as FormDokladFakturaDosla;
                        if (fakturaform != null)
                        {
                            // Either way, the invoice form receives this receipt's Oid.
                            // NactiPrijemky is called only when the opened form is in the state
                            // expected for that path: Zalozeni for a new invoice, Oprava for an
                            // existing one.
                            fakturaform.KlicePrijemekKNacteni = new int[] { this.Doklad.Oid };
                            if (fakturaform.StavEditace == TypPraceSDatyEnum.Zalozeni)
                            {
                                fakturaform.NactiPrijemky();

                            }

                        }
                    }
                    else
                    {
                        var formjine = ChovaniAplikace.OpravData(typeof(FakturaDosla), konkretniPrijemka.FakturaDosla.Oid);
                        FormDokladFakturaDosla fakturaform = formjine as FormDokladFakturaDosla;
                        if (fakturaform != null)
                        {
                            fakturaform.KlicePrijemekKNacteni = new int[] { this.Doklad.Oid };
                            if (fakturaform.StavEditace == TypPraceSDatyEnum.Oprava)
                            {
                                fakturaform.NactiPrijemky();
                            }
                        }
                    }
                }

            }
        }

        /// <summary>
        /// The label form is run first, then given the selected data objects, and only then shown.
        /// </summary>
        private void tiskStitkuclicked(object sender, EventArgs e)
        {

            FormTiskStitkuPrijemky tiskStitkuFormular = new FormTiskStitkuPrijemky();
            tiskStitkuFormular.Run();
            tiskStitkuFormular.NastavData(this.SelectedDataObjects);

            tiskStitkuFormular.Show();
        }

        /// <summary>
        /// Recomputes button states from StavEditace. Invoice creation and service contracts need
        /// Oprava. Loading from DL or VY needs Zalozeni, and most other actions accept either
        /// state. Invoice pairing additionally requires Nastaveni.DetailniParovani to be true.
        /// </summary>
        public override void PriAktualizaciMenu()
        {
            base.PriAktualizaciMenu();
            if (this.tlacitkoFakturaDosla != null)
            {
                this.tlacitkoFakturaDosla.Enabled = this.StavEditace == TypPraceSDatyEnum.Oprava;
            }
            if (this.tlacitkoNactiZObjednavek != null)
            {
                this.tlacitkoNactiZObjednavek.Enabled = this.StavEditace == TypPraceSDatyEnum.Zalozeni || this.StavEditace == TypPraceSDatyEnum.Oprava;
            }
            if (this.tlacitkoSparujSObjednavkami != null)
            {
                this.tlacitkoSparujSObjednavkami.Enabled = this.StavEditace == TypPraceSDatyEnum.Zalozeni || this.StavEditace == TypPraceSDatyEnum.Oprava;
            }
            if (this.tlacitkoNactiZDL != null)
            {
                this.tlacitkoNactiZDL.Enabled = this.StavEditace == TypPraceSDatyEnum.Zalozeni;
            }

            if (this.tlacitkoNactiZVY != null)
            {
                this.tlacitkoNactiZVY.Enabled = this.StavEditace == TypPraceSDatyEnum.Zalozeni;
            }
            if (this.tlacitkoNovaServisniZakazka != null)
            {
                this.tlacitkoNovaServisniZakazka.Enabled = this.StavEditace == TypPraceSDatyEnum.Oprava;
            }
            if (this.tlacITKODoplnCenuASlevu != null)
            {
                this.tlacITKODoplnCenuASlevu.Enabled = this.StavEditace == TypPraceSDatyEnum.Zalozeni || this.StavEditace == TypPraceSDatyEnum.Oprava;
            }
            if (this.tlacitkoDoplnVychoziLokaci != null)
            {
                this.tlacitkoDoplnVychoziLokaci.Enabled = this.StavEditace == TypPraceSDatyEnum.Zalozeni || this.StavEditace == TypPraceSDatyEnum.Oprava;
            }

            if (this.tlacitkoSparujSFakturouDoslou != null)
            {
                this.tlacitkoSparujSFakturouDoslou.Enabled = (this.StavEditace == TypPraceSDatyEnum.Zalozeni || this.StavEditace == TypPraceSDatyEnum.Oprava) && SupervisorKlasikCore.Nastaveni?.DetailniParovani == true;
            }
            if (this.tlacitkoDoplnFakturuZHlavicky != null)
            {
                // This button is hidden on every refresh regardless of state, even though
                // GenerujMenu sets Enabled on it.
                this.tlacitkoDoplnFakturuZHlavicky.Visible = (false);
            }
            if (SupervisorKlasikCore.Nastaveni.DOplnitObalyNaDL == true)
            {

                if (this.tlacitkoDoplnObaly != null)
                {
                    this.tlacitkoDoplnObaly.Enabled = this.StavEditace == TypPraceSDatyEnum.Zalozeni || this.StavEditace == TypPraceSDatyEnum.Oprava;
                }
            }
        }


        /// <summary>
        /// Obsluha udalosti Clicked tlacitka tlacitkoNactiZObjednavek (Nacteni objednavek prijemky)
        /// </summary>
        private void tlacitkoNactiZObjednavek_Clicked(object sender, EventArgs e)
        {
            // The order-selection action receives the whole form, not just the document.
            if (this.Doklad != null)
            {
                new NacteniObjednavekDoPrijemkyAkce().SpustAkci(this);
            }
        }

        /// <summary>
        /// Pairs the current document against issued orders of its partner inside a wait window;
        /// the finally block hides the window whether pairing succeeds or throws.
        /// </summary>
        private void tlacitkoNactiZObjednavek2_Clicked(object sender, EventArgs e)
        {
            try
            {
                SupervisorCore.ShowWaitWindow("Páruji příjem na objednávky ...");
                SparujObjednavky();
            }
            catch (Exception x)
            {
                SupervisorCore.ShowException(x);
            }
            finally
            {
                SupervisorCore.HideWaitForm();
            }
        }

        /// <summary>
        /// Besides the button's Enabled state, the handler itself re-checks Zalozeni, so the action
        /// cannot run on an existing receipt.
        /// </summary>
        private void TlacitkoNactiVY_Clicked(object sender, EventArgs e)
        {
            if (StavEditace == TypPraceSDatyEnum.Zalozeni && this.Doklad != null)
            {          
                new NacteniVYDoPrijemkyAkce().SpustAkci(this);
            }
        }

        private void TlacitkoNactiDL_Clicked(object sender, EventArgs e)
        {
            if (StavEditace == TypPraceSDatyEnum.Zalozeni && this.Doklad != null)
            {


                new NacteniDLDoPrijemkyAkce().SpustAkci(this);
            }
        }

        /// <summary>
        /// Creates a new ServisniZakazka and, when the returned form is a KartaServisniZakazkaForm,
        /// gives it this receipt's Oid. Requires Oprava so the receipt has been saved and has a
        /// key.
        /// </summary>
        private void tlacitkoNovaServisniZakazka_Clicked(object sender, EventArgs e)
        {
            if (StavEditace == TypPraceSDatyEnum.Oprava && this.Doklad != null)
            {
                var x = ChovaniAplikace.ZalozData(this, typeof(ServisniZakazka)) as KartaServisniZakazkaForm;
                if (x != null)
                {
                    x.KlicPrijemkyKNacteni = this.Doklad.Oid;
                }
            }
        }

        /// <summary>
        /// Builds KliceFakturKNacteni from received-invoice lines of the focused receipt's partner.
        /// A line qualifies when it has a product, no receipt, and an invoice DatumPorizeni within
        /// the last 60 days; if today is the 70th day of the year, the cutoff is day 10. Newer
        /// invoices come first. An invoice appears once per qualifying line, so keys may repeat.
        /// </summary>
        private void tlacitkoDoparujSkladovyPohyb_Clicked(object sender, EventArgs e)
        {
            
            try
            {
                IAXDataDescription data = this.FocusedDataObject as IAXDataDescription;
                Prijemka prijemka = data as Prijemka;
                if (prijemka != null && prijemka.Subjekt != null)
                {
                    // Validation logic for FakturaDosla is registered on the receipt's data space
                    // before invoice lines are touched by pairing.
                    prijemka.DatovyProstor.PridejValidacniLogiku(typeof(FakturaDosla));

                    this.KliceFakturKNacteni = prijemka.Session.Query<RadekFakturyDosle>()
                    .Where(y => y.Faktura.Subjekt.Oid == prijemka.Subjekt.Oid && y.Produkt != null && y.Prijemka == null && y.Faktura.DatumPorizeni >= DateTime.Today.AddDays(-60))
                    .OrderByDescending(y => y.Faktura.DatumVystaveni)
                    .ThenByDescending(y => y.Faktura.Oid)
                    .Select(y => y.Faktura.Oid)
                    .ToArray();

                    // An empty result shows an information dialog instead of pairing;
                    // SparujFaktury would otherwise run with an empty but non-null key list.
                    if (KliceFakturKNacteni.Count()>0)
                    SparujFaktury();
                    else SupervisorCore.ShowDialogMessage("Nenalezena žádná faktura k párování s příjemkou.", "Informace", SupervisorCore.AXDialogButtons.Ok, SupervisorCore.AXDialogIcons.Information);
                }

            }
            catch (Exception x)
            {
                SupervisorCore.ShowException(x);
            }
            finally
            {
                SupervisorCore.HideWaitForm();
            }
        }

        /// <summary>
        /// After filling the invoice from the header into the lines, the form data is reloaded so
        /// the grid shows the changed lines.
        /// </summary>
        private void tlacitkoDoplnFakturuZHlavicky_Clicked(object sender, EventArgs e)
        {
            try
            {
                SupervisorCore.ShowWaitWindow("Plním fakturu z hlavičky do položek ...");
                DoplnFakturuZHlavicky();
                this.Form.ReloadData();
            }
            catch (Exception x)
            {
                SupervisorCore.ShowException(x);
            }
            finally
            {
                SupervisorCore.HideWaitForm();
            }
        }

        /// <summary>
        /// Keys for NActiZDL; stored only, and consumed when PoNacti runs in Zalozeni or Oprava
        /// state.
        /// </summary>
        private IEnumerable<int> _KliceDLKNacteni;
        [Parameter]
        public IEnumerable<int> KliceDLKNacteni
        {
            get
            {
                return this._KliceDLKNacteni;
            }
            set
            {
                this._KliceDLKNacteni = value;
            }
        }

        /// <summary>
        /// NactiPohybyZDL reports success as its return value and fills the message through the ref
        /// parameter. The message starts as an empty string so the ref argument is definitely
        /// assigned, and it is shown only when the call returns false.
        /// </summary>
        private void NActiZDL()
        {
            if (this.Doklad != null && KliceDLKNacteni != null)
            {
                string chybovahlaska = "";
                bool x = this.Doklad.NactiPohybyZDL(this.KliceDLKNacteni, ref chybovahlaska);
                if (!x)
                {
                    SupervisorCore.ShowDialogMessage(chybovahlaska);
                }

            }
        }

        #endregion
    }
}
