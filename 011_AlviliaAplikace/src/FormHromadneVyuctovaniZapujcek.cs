/*
 * Selects loans (Zapujcka) that are due for billing up to a chosen day, lets the user tick which
 * ones to bill, and passes the ticked ones to BLZakazky.FakturujZapujcky. Selection has two
 * stages: DejServerovyFiltrZapujcek builds a database criterion for each enabled billing kind, and
 * VyberZapujckyKVyuctovani then checks each loaded loan in memory with the Dej*Vyuctovani helpers,
 * which also fix the date each loan is billed to. The result is kept in ZapujckyKVyuctovani, which
 * is bound to Tabulka. The issue button stays disabled until a selection returns at least one
 * loan. NastavitPodleKnihy must be called before selecting for the book restriction to apply.
 */
namespace Alvilia.Aplikace
{
    using System;
    using System.Collections.Generic;
    using System.Linq;

    using Torravio.Framework;
    using Torravio.Framework.Application;

    using DevExpress.Data.Filtering;

    using Alvilia.Aplikace.Forms;

    public class FormHromadneVyuctovaniZapujcek : FormKlasik
    {
        /// <summary>
        /// The three kind checkboxes are read both by the server filter and by the in-memory pass.
        /// They are locked once a non-empty selection exists, so the later billing matches what was
        /// selected.
        /// </summary>
        private AXCheckBoxControl checkboxPrubezna;
        private AXCheckBoxControl checkboxKonecna;
        private AXCheckBoxControl checkboxSluzbyProdej;
        private AXCheckBoxControl checkboxPouzeDL;

        /// <summary>
        /// Hidden and disabled; it only reflects the state set by NastavitPodleKnihy.
        /// </summary>
        private AXCheckBoxControl checkboxPodleKnihy;

        private AXCheckBoxControl checkboxTiskFV;

        private AXSpinControl spinPocetVytiskuFV;

        private AXButtonDataField ButtonVybrat;
        private AXButtonDataField ButtonVystavit;
        private AXButtonDataField ButtonOznacitVse;
        private AXButtonDataField ButtonOznacitNic;
        private AXDateTimeDataField dateEditPoDen;
        private AXDateTimeDataField dateEditDUZP;
        private AXDateTimeDataField dateEditDatVystFV;
        private AXMemoDataField MemoDataFieldProtokol;
        private AXTextDataField TxtBoxPocetVybranych;
        private AXViewerControl Tabulka;
        private AXLabelControl labelPodleKnihy;

        /// <summary>
        /// When true and OidZapujcek is not null, the query is limited to those Oids. Set by
        /// NastavitPodleKnihy.
        /// </summary>
        public bool dleVyberuzKnihy = false;

        [Parameter]
        public IEnumerable<object> OidZapujcek { get; internal set; }

        /// <summary>
        /// One instance is reused for every selection (cleared and refilled) and bound to Tabulka.
        /// The issue step bills only the items whose Fakturovat is true.
        /// </summary>
        public UpdatabelCollection<BLZakazky.VyberZapujckyPrubeznaFakturace> ZapujckyKVyuctovani { get; } =
            new UpdatabelCollection<BLZakazky.VyberZapujckyPrubeznaFakturace>();

        /// <summary>
        /// Limits the query to loans whose Sklad belongs to the logged-in role's Stredisko. If the
        /// role has no Stredisko, this has no effect.
        /// </summary>
        public Boolean jenZapujckyStrediskaUzivatele = true;

        public FormHromadneVyuctovaniZapujcek(AXFormTask task = null)
            : base(task)
        {
            
        }

        protected override void Init()
        {
            // The base initialisation runs before any control is added.
            base.Init();

            this.checkboxPrubezna = new AXCheckBoxControl(this, "checkboxPrubezna") { Caption = "Průběžné vyúčtování zapůjčených", AlwaysEditable = true };
            this.checkboxPrubezna.Checked = true;
            this.Add(this.checkboxPrubezna);

            this.checkboxKonecna = new AXCheckBoxControl(this, "checkboxKonecna") { Caption = "Konečné vyúčtování vrácených", AlwaysEditable = true };
            this.checkboxKonecna.Checked = true;
            this.Add(this.checkboxKonecna);

            this.checkboxSluzbyProdej = new AXCheckBoxControl(this, "checkboxSluzbyProdej") { Caption = "Prodeje a služby průběžně", AlwaysEditable = true };
            this.checkboxSluzbyProdej.Checked = true;
            this.Add(this.checkboxSluzbyProdej);

            this.checkboxPouzeDL = new AXCheckBoxControl(this, "checkboxPouzeDL") { Caption = "Vystavit pouze DL bez fakturace", AlwaysEditable = true };
            // The initial value comes from application settings. The checkbox is disabled until a
            // selection exists, and changing it switches the invoice-related controls through
            // nastavControlsPodlePouzeDL.
            this.checkboxPouzeDL.Checked = SupervisorKlasikCore.Nastaveni.PriVyuctovaniNenabizetFV;
            this.checkboxPouzeDL.Enabled = false;
            this.checkboxPouzeDL.DataChanged += this.CheckboxPouzeDL_DataChanged;
            this.Add(this.checkboxPouzeDL);

            this.checkboxPodleKnihy = new AXCheckBoxControl(this, "checkboxPodleKnihy") { Caption = "Zápůjčky vybrané v knize" };
            this.checkboxPodleKnihy.Checked = false;
            this.checkboxPodleKnihy.Enabled = false;
            this.checkboxPodleKnihy.Visible = false;
            this.Add(this.checkboxPodleKnihy);

            this.labelPodleKnihy = new AXLabelControl(this, "labelPodleKnihy") { Caption = " ", CanBeSerialized = false };
            this.Add(this.labelPodleKnihy);

            this.dateEditPoDen = new AXDateTimeDataField(this, "dateEditPoDen") { Caption = "Po datum" };
            // The selection date defaults to yesterday.
            this.dateEditPoDen.Data = DateTime.Today.AddDays(-1);
            this.Add(this.dateEditPoDen);

            this.ButtonVybrat = new AXButtonDataField(this) { Name = "ButtonVybrat", Caption = "Vybrat zápůjčky" };
            this.ButtonVybrat.Clicked += this.ButtonVybrat_Clicked;
            this.Add(this.ButtonVybrat);

            this.TxtBoxPocetVybranych = new AXTextDataField(this, "TxtBoxPocetVybranych") { Caption = "Počet vybraných zápůjček" };
            this.TxtBoxPocetVybranych.Data = 0;
            this.Add(this.TxtBoxPocetVybranych);

            this.checkboxTiskFV = new AXCheckBoxControl(this, "checkboxTiskFV") { Caption = "Vytisknout FV", AlwaysEditable = true };
            this.checkboxTiskFV.Checked = false;
            // Print stays disabled until nastavControlsPodlePouzeDL enables it after a selection
            // with invoicing on.
            this.checkboxTiskFV.Enabled = false;
            this.Add(this.checkboxTiskFV);

            this.spinPocetVytiskuFV = new AXSpinControl(this, "spinPocetVytiskuFV")
            {
                Caption = "Počet výtisků", Mask = "n0", AlwaysEditable = true,
            };
            // The configured copy count is used only when it is above 1, so a setting of 0 or 1
            // gives 1 and a setting of 3 gives 3.
            this.spinPocetVytiskuFV.Data = SupervisorKlasikCore.Nastaveni.PriVyuctovanKopiiFV > 1 ? SupervisorKlasikCore.Nastaveni.PriVyuctovanKopiiFV : 1;
            this.spinPocetVytiskuFV.Enabled = true;
            this.Add(this.spinPocetVytiskuFV);

            this.ButtonVystavit = new AXButtonDataField(this) { Name = "ButtonZapsat", Caption = "Vytvořit DL a fakturu" };
            this.ButtonVystavit.Clicked += this.ButtonVystavit_Clicked;
            // Enabled only by a selection that returns at least one loan.
            this.ButtonVystavit.Enabled = false;
            this.Add(this.ButtonVystavit);

            this.MemoDataFieldProtokol = new AXMemoDataField(this, "MemoDataFieldProtokol") { Caption = "Protokol" };
            this.Add(this.MemoDataFieldProtokol);

            this.Tabulka = new AXViewerControl(this, "tabulka");
            this.Tabulka.Enabled = false;
            this.Add(this.Tabulka);

            this.ButtonOznacitVse = new AXButtonDataField(this) { Name = "ButtonOznacitVse", Caption = "Označit všechny zápůjčky" };
            this.ButtonOznacitVse.Clicked += this.ButtonOznacitVse_Clicked;
            this.Add(this.ButtonOznacitVse);

            this.ButtonOznacitNic = new AXButtonDataField(this) { Name = "ButtonOznacitNic", Caption = "Zrušit označení zápůjček" };
            this.ButtonOznacitNic.Clicked += this.ButtonOznacitNic_Clicked;
            this.Add(this.ButtonOznacitNic);

            this.dateEditDUZP = new AXDateTimeDataField(this, "dateEditDUZP") { Caption = "DUZP" };
            this.dateEditDUZP.Enabled = false;
            // Left empty, DUZP is passed to FakturujZapujcky as null.
            this.dateEditDUZP.Data = (DateTime?)null;
            this.Add(this.dateEditDUZP);

            this.dateEditDatVystFV = new AXDateTimeDataField(this, "dateEditDatVystFV") { Caption = "Datum vystavení FV" };
            this.dateEditDatVystFV.Enabled = false;
            this.dateEditDatVystFV.Data = (DateTime?)null;
            this.Add(this.dateEditDatVystFV);
        }

        private void CheckboxPouzeDL_DataChanged(Object sender, EventArgs e)
        {
            this.nastavControlsPodlePouzeDL();
        }

        /// <summary>
        /// Shows or hides the invoice options depending on checkboxPouzeDL. It runs both on
        /// checkbox change and right after a successful selection, because the change event alone
        /// does not set the state when the checkbox is first enabled.
        /// </summary>
        private void nastavControlsPodlePouzeDL()
        {
            if (this.checkboxPouzeDL?.Checked == true)
            {
                this.ButtonVystavit.Caption = "Vytvořit DL";

                // Print is also unchecked, not only disabled, because ButtonVystavit_Clicked
                // checks only Checked together with the invoicing flag.
                this.checkboxTiskFV.Checked = false;
                this.checkboxTiskFV.Enabled = false;
                this.spinPocetVytiskuFV.Enabled = false;

                this.dateEditDatVystFV.Enabled = false;
            }
            else
            {
                this.ButtonVystavit.Caption = "Vytvořit DL a fakturu";

                this.checkboxTiskFV.Enabled = true;
                this.spinPocetVytiskuFV.Enabled = true;

                this.dateEditDatVystFV.Enabled = true;
            }
        }

        private void ButtonOznacitVse_Clicked(Object sender, System.EventArgs e)
        {
            this.NastavFakturovat(true);
        }

        private void ButtonOznacitNic_Clicked(Object sender, System.EventArgs e)
        {
            this.NastavFakturovat(false);
        }

        /// <summary>
        /// Ticks or unticks every loan in the grid. It works only when Tabulka.Data is the
        /// selection collection, which is true after a selection; otherwise nothing happens.
        /// </summary>
        private void NastavFakturovat(bool fakturovat)
        {
            if (this.Tabulka?.Data is UpdatabelCollection<BLZakazky.VyberZapujckyPrubeznaFakturace> vyberZapuj)
            {
                foreach (BLZakazky.VyberZapujckyPrubeznaFakturace zapuj in vyberZapuj)
                {
                    zapuj.Fakturovat = fakturovat;
                }

                // Update is called after changing the items so the bound grid shows the new
                // Fakturovat values.
                vyberZapuj.Update();
            }
        }

        private void ButtonVybrat_Clicked(object sender, System.EventArgs e)
        {
            // Disabled during the run to stop repeated clicks. Each early return, and an empty
            // result, turns it back on.
            this.ButtonVybrat.Enabled = false;
            DateTime keDni;
            if (this.dateEditPoDen.Data is DateTime keDne)
            {
                keDni = keDne;
            }
            else
            {
                SupervisorCore.ShowDialogMessage("Nezadáno datum ke dni");
                this.ButtonVybrat.Enabled = true;
                return;
            }

            // With no kind checked, the server filter would match nothing.
            if (!this.checkboxKonecna.Checked && !this.checkboxPrubezna.Checked && !this.checkboxSluzbyProdej.Checked)
            {
                SupervisorCore.ShowDialogMessage("Zvolte alespoň jednu možnost vyúčtování");
                this.ButtonVybrat.Enabled = true;
                return;
            }

            SupervisorCore.ShowWaitWindow("Vybírají se zápůjčky", null);
            try
            {
                // The same collection instance is cleared and refilled, so the grid binding and
                // the later issue step both see the new list.
                this.ZapujckyKVyuctovani.Clear();
                foreach (var vyb in this.VyberZapujckyKVyuctovani(keDni))
                {
                    this.ZapujckyKVyuctovani.Add(vyb);
                }

                this.TxtBoxPocetVybranych.Data = this.ZapujckyKVyuctovani.Count;
                this.Tabulka.Data = this.ZapujckyKVyuctovani;
                if (this.ZapujckyKVyuctovani.Count > 0)
                {
                    // The kind checkboxes and the date are locked so the issue step bills the same
                    // criteria that were selected.
                    this.checkboxPrubezna.Enabled = false;
                    this.checkboxKonecna.Enabled = false;
                    this.checkboxSluzbyProdej.Enabled = false;
                    this.dateEditPoDen.Enabled = false;
                    this.ButtonVybrat.Enabled = false;
                    this.ButtonVystavit.Enabled = true;
                    this.checkboxPouzeDL.Enabled = true;
                    this.Tabulka.Enabled = true;
                    this.dateEditDUZP.Enabled = true;

                    // checkboxPouzeDL has just been enabled, so the dependent controls are set to
                    // match it here.
                    this.nastavControlsPodlePouzeDL();
                }
                else
                {
                    this.ButtonVybrat.Enabled = true;
                    SupervisorCore.ShowDialogMessage($"Žádné zápůjčky k vyúčtování ke dni {keDni:d}");
                }
            }
            catch (Exception exception)
            {
                SupervisorCore.ShowException(exception);
            }
            finally
            {
                SupervisorCore.HideWaitForm();
            }
        }

        /// <summary>
        /// First narrows the loans in the database, then loads them and decides in memory whether
        /// and how each one is billed. Only loans that pass one of the enabled in-memory checks are
        /// returned, each as a row with Fakturovat already true.
        /// </summary>
        private List<BLZakazky.VyberZapujckyPrubeznaFakturace>
            VyberZapujckyKVyuctovani(DateTime keDni)
        {
            var dataSpace = this.DataSpace;

            // Only loans that have started and whose TypDL is DL_k_fakturaci are considered.
            var zapujckyIQ = dataSpace.Session.Query<Zapujcka>()
                .Where(x => x.DatumZahajeni != null && x.TypDL == ZpusobVyuctovaniZapujckyEnum.DL_k_fakturaci);

            int? oidMS = Role.RolePrihlasenehouzivatele.Stredisko?.Oid;

            if (this.jenZapujckyStrediskaUzivatele && oidMS.HasValue)
            {
                int oidStrediska = oidMS.Value;
                zapujckyIQ = zapujckyIQ
                    .Where(x => x.Sklad != null && x.Sklad.Stredisko != null && x.Sklad.Stredisko.Oid == oidStrediska);
            }

            if (this.dleVyberuzKnihy && this.OidZapujcek != null)
            {
                zapujckyIQ = zapujckyIQ.Where(x => this.OidZapujcek.Contains(x.Oid));
            }

            // Appends the OR of the per-kind criteria built for the chosen day.
            zapujckyIQ = zapujckyIQ.AddWherePart(this.DejServerovyFiltrZapujcek(keDni));

            // Loans with JizPrijataJistina equal to 0 and an Odberatel are sorted by the
            // customer's ThisString. All others get an empty key and sort before them.
            var zapujcky = zapujckyIQ
                .OrderBy(x => x.JizPrijataJistina == 0 && x.Odberatel != null ? x.Odberatel.PravniSubjekt.ThisString : "")
                .ToList();

            // Rows and their billing links are loaded in bulk, because the in-memory checks below
            // read Radky and RadkyVyuctovani for every loan.
            dataSpace.Session.PreFetch(zapujcky, nameof(Zapujcka.Radky));
            dataSpace.Session.PreFetch(zapujcky.SelectMany(x => x.Radky), nameof(RadekZapujcky.RadkyVyuctovani));

            var zapujckyKVyuctovani = new List<BLZakazky.VyberZapujckyPrubeznaFakturace>();

            foreach (var zapuj in zapujcky)
            {
                // The kinds are tried in a fixed order: final, then interim, then sales/services.
                // Because of continue, a loan appears at most once, with the first kind that
                // matches. For example, a fully returned loan that also meets the interim rules is
                // listed as Konečná.
                if (this.checkboxKonecna.Checked && this.DejKonecneVyuctovani(zapuj, keDni, out var keDniKonecne))
                {
                    zapujckyKVyuctovani.Add(
                        new BLZakazky.VyberZapujckyPrubeznaFakturace()
                        {
                            Zapujcka = zapuj,
                            DruhDL = BLZakazky.DruhFakturaceZapujckyEnum.Konečná,
                            KeDni = keDniKonecne,
                            Fakturovat = true,
                        });
                    continue;
                }
                
                if (this.checkboxPrubezna.Checked && this.DejPrubezneVyuctovani(zapuj, keDni, out var keDniPrubezne))
                {
                    zapujckyKVyuctovani.Add(
                        new BLZakazky.VyberZapujckyPrubeznaFakturace()
                        {
                            Zapujcka = zapuj,
                            DruhDL = BLZakazky.DruhFakturaceZapujckyEnum.Průběžná,
                            KeDni = keDniPrubezne,
                            Fakturovat = true,
                        });
                    continue;
                }

                if (this.checkboxSluzbyProdej.Checked && this.DejVyuctovaniProdejuSluzeb(zapuj, keDni, out var keSluzbamProdejum))
                {
                    zapujckyKVyuctovani.Add(
                        new BLZakazky.VyberZapujckyPrubeznaFakturace()
                        {
                            Zapujcka = zapuj,
                            DruhDL = BLZakazky.DruhFakturaceZapujckyEnum.Prodej_služba,
                            KeDni = keSluzbamProdejum,
                            Fakturovat = true,
                        });
                }
            }

            return zapujckyKVyuctovani;
        }

        /// <summary>
        /// Builds one criterion per checked kind and joins them with OR. The positional ?
        /// placeholders are filled in the order the arguments are listed, so the arguments must
        /// stay aligned with the text fragments.
        /// </summary>
        private CriteriaOperator DejServerovyFiltrZapujcek(DateTime keDni)
        {
            var filtry = new List<CriteriaOperator>();

            // Using the next midnight with a strict less-than covers all of keDni. For example,
            // keDni 31 March 14:00 gives 1 April 00:00, so a return at 31 March 23:00 counts as
            // before the limit.
            var keDniDpl = keDni.Date.AddDays(1);

            // These are reusable row conditions. Chargeable rows have a product and are not
            // cancelled. "Odzpoplatnene" rows also have a non-zero amount. DoKonce rows are still
            // out at the limit. PoKonci rows are non-zero rows returned before it. PredKoncem rows
            // are zero-amount rows returned before it. Each fragment with ? uses one keDniDpl
            // argument.
            String radkyKeDniZpoplatnitelne = "Produkt is not null and not Stornovano";
            String radkyKeDniOdzpoplatnene = radkyKeDniZpoplatnitelne + " and Castka != 0";
            String radkyDoKonce = radkyKeDniZpoplatnitelne + " and (DatumVratky is null or DatumVratky >= ?)";
            String radkyPoKonci = radkyKeDniOdzpoplatnene + " and DatumVratky is not null and DatumVratky < ?"; 
            String radkyPredKoncem = radkyKeDniZpoplatnitelne + " and Castka = 0 and DatumVratky is not null and DatumVratky < ?";

            // True when the row has no link to a DL of the given kind. maVyuctovaniVsude is true
            // when the row has no DL link of any of the three given kinds.
            String maVyuctovaniUzDok = "not RadkyVyuctovani[DruhDokladu = ? and RadekDL is not null].Exists()";
            String maVyuctovaniVsude = "not RadkyVyuctovani[RadekDL is not null and (DruhDokladu = ? or DruhDokladu = ? or DruhDokladu = ?)].Exists()";

            // The product's MS is a service, or a stock item that is not a rental product. It
            // takes two arguments.
            String maVazbuNaSluzbyProdej = "(Produkt.MS.SystemovyDruhProduktu = ? or (Produkt.MS.SystemovyDruhProduktu = ? and not Produkt.MS.JsouProduktyPujcovny))";

            // Final billing matches loans in state Vráceno or Zapůjčeno with no chargeable row
            // still out. They must also have either a non-zero returned row without a final DL
            // link (day-billed, or with no link of the three kinds), or a zero-amount returned row
            // without a final DL link.
            if (this.checkboxKonecna.Checked)
            {
                filtry.Add(CriteriaOperator.Parse(
                    $"(StavZapujcky = ? or StavZapujcky = ?) and " +
                    $"not Radky[{radkyDoKonce}].Exists() and " +

                    $"(Radky[{radkyPoKonci} and {maVyuctovaniUzDok} and (ZpusobUctovaniRadku = ? or {maVyuctovaniVsude})].Exists() or " +
                    $"Radky[{radkyPredKoncem} and {maVyuctovaniUzDok}].Exists())",

                    Torravio.Framework.StavZapujckyEnum.Vráceno, Torravio.Framework.StavZapujckyEnum.Zapůjčeno,
                    keDniDpl, keDniDpl, DruhDokladuZapujckyEnum.DL_konečný, ZpusobUctovaniRadkuZapujckyEnum.Dny,
                    DruhDokladuZapujckyEnum.DL_konečný, DruhDokladuZapujckyEnum.DL_průběžný, DruhDokladuZapujckyEnum.DL_prodej, keDniDpl,
                    DruhDokladuZapujckyEnum.DL_konečný));
            }

            // Interim billing matches lent loans whose PrubezneVyuctovat is at least
            // Ke_konci_měsíce and with a row still out. They also need a non-zero row without a
            // final DL link: either day-billed and lent before the limit, or not day-billed,
            // returned before the limit and with no link of the three kinds.
            if (this.checkboxPrubezna.Checked)
            {
                filtry.Add(CriteriaOperator.Parse(
                    $@"StavZapujcky = ? and PrubezneVyuctovat >= ? and " +
                    $@"Radky[{radkyDoKonce}].Exists() and " +

                    $@"Radky[{radkyKeDniOdzpoplatnene} and {maVyuctovaniUzDok} and " +
                    $@"((ZpusobUctovaniRadku = ? and (DatumZapujcky is null or DatumZapujcky < ?)) or " +
                    $@"(ZpusobUctovaniRadku != ? and DatumVratky is not null and DatumVratky < ? and {maVyuctovaniVsude}))" +
                    $@"].Exists()",

                    Torravio.Framework.StavZapujckyEnum.Zapůjčeno,
                    Torravio.Framework.VariantaPrubeznehoVyuctovaniEnum.Ke_konci_měsíce,
                    keDniDpl, DruhDokladuZapujckyEnum.DL_konečný, ZpusobUctovaniRadkuZapujckyEnum.Dny,
                    keDniDpl, ZpusobUctovaniRadkuZapujckyEnum.Dny,
                    keDniDpl, DruhDokladuZapujckyEnum.DL_konečný, DruhDokladuZapujckyEnum.DL_průběžný, DruhDokladuZapujckyEnum.DL_prodej));
            }

            // Sales/services billing matches lent loans with a row still out and a non-zero,
            // non-day-billed service or sale row that was returned before the limit and has no
            // link of the three kinds.
            if (this.checkboxSluzbyProdej.Checked)
            {
                filtry.Add(CriteriaOperator.Parse(
                    $"StavZapujcky = ? and " +
                    $"Radky[{radkyDoKonce}].Exists() and " +
                    $"Radky[{radkyPoKonci} and ZpusobUctovaniRadku != ? and Produkt.MS is not null and {maVazbuNaSluzbyProdej} and" +
                    $" {maVyuctovaniVsude}].Exists()",

                    Torravio.Framework.StavZapujckyEnum.Zapůjčeno, keDniDpl, keDniDpl, ZpusobUctovaniRadkuZapujckyEnum.Dny,
                    DruhProduktuEnum.Služba, DruhProduktuEnum.SkladováPoložka, DruhDokladuZapujckyEnum.DL_konečný,
                    DruhDokladuZapujckyEnum.DL_průběžný, DruhDokladuZapujckyEnum.DL_prodej));
            }

            if (filtry.Count == 0)
            {
                // A criterion that never matches, so the query returns nothing when no kind is
                // checked.
                return CriteriaOperator.Parse("0 = 1");
            }

            var celkovyFiltr = filtry[0];

            for (int i = 1; i < filtry.Count; i++)
            {
                celkovyFiltr = celkovyFiltr | filtry[i];
            }

            return celkovyFiltr;
        }

        /// <summary>
        /// A loan qualifies only if every uncancelled product row, zero-amount rows included, was
        /// returned by keDni. It is billed to the latest return date, not to keDni. For example,
        /// returns on 10 March and 20 March with keDni 31 March give 20 March.
        /// </summary>
        private bool DejKonecneVyuctovani(Zapujcka zapujcka, DateTime keDni, out DateTime vyuctovatKeDni)
        {
            vyuctovatKeDni = keDni.Date;

            var relevantnyRadky = this.DejRelevantniRadky(zapujcka).ToList(); 

            var radkyKonec = this.DejRadkyUrcujiciVraceni(zapujcka).ToList();

            // A loan with no product rows, or with any row not yet returned, is not final-billed.
            if (radkyKonec.Count == 0 || radkyKonec.Any(x => !this.JeVracenKDatumu(x, keDni)))
            {
                return false;
            }

            var posledniVratka = radkyKonec.Max(x => x.DatumVratky!.Value.Date);

            vyuctovatKeDni = posledniVratka;

            return relevantnyRadky.Any(x => this.JeRadekKVyuctovaniKonecne(x, posledniVratka)) || // Existuje fakturovatelny zbyvajici radek
                   radkyKonec.Any(x => x.Castka == decimal.Zero && !this.MaVyuctovani(x, DruhDokladuZapujckyEnum.DL_konečný)); // Existuje nefakturovany nulovy radek 
        }

        /// <summary>
        /// Requires a variant of at least Ke_konci_měsíce (by enum order, like the server filter),
        /// at least one row still out at keDni, and a computable interim date. It is true if any
        /// charged row is due for interim billing up to that date.
        /// </summary>
        private bool DejPrubezneVyuctovani(Zapujcka zapujcka, DateTime keDni, out DateTime vyuctovatKeDni)
        {
            vyuctovatKeDni = keDni.Date;

            if (zapujcka.PrubezneVyuctovat < VariantaPrubeznehoVyuctovaniEnum.Ke_konci_měsíce)
            {
                return false;
            }

            var radky = this.DejRelevantniRadky(zapujcka).ToList();

            if (!this.DejRadkyUrcujiciVraceni(zapujcka).Any(x => this.JeNevracenKDatumu(x, keDni)))
            {
                return false;
            }

            if (this.DejDatumPrubeznehoVyuctovani(zapujcka, radky, keDni) is not DateTime datumPrub)
            {
                return false;
            }

            vyuctovatKeDni = datumPrub;

            return radky.Any(x => this.JeRadekKVyuctovaniPrubezne(x, datumPrub));
        }

        /// <summary>
        /// Works out the interim billing date from the loan's variant. Variants not handled here
        /// give null.
        /// </summary>
        private DateTime? DejDatumPrubeznehoVyuctovani(Zapujcka zapujcka, IEnumerable<RadekZapujcky> radky, DateTime keDni)
        {
            var keDniVypocteno = keDni.Date;

            switch (zapujcka.PrubezneVyuctovat)
            {
                case VariantaPrubeznehoVyuctovaniEnum.Ke_konci_měsíce:
                {
                    // If keDni is not the last day of its month, the date moves back to the last
                    // day of the previous month. For example, 15 March gives the last day of
                    // February, while 31 March stays 31 March.
                    if (keDniVypocteno.AddDays(1).Day != 1)
                    {
                        keDniVypocteno = new DateTime(keDniVypocteno.Year, keDniVypocteno.Month, 1).AddDays(-1);
                    }

                    return keDniVypocteno;
                }

                case VariantaPrubeznehoVyuctovaniEnum.K_zadanému_datu:
                {
                    return keDniVypocteno;
                }

                case VariantaPrubeznehoVyuctovaniEnum.Dle_periody:
                {
                    // A zero or negative period gives no date, and the loan is then not
                    // interim-billed.
                    if (zapujcka.PeriodaPrubeznehoVyuctovani <= 0)
                    {
                        return null;
                    }

                    // For each day-billed row that is due, the period ends the given number of
                    // days after the last interim billing date. If there is none, it ends after
                    // the day before the row's start date. Example: start 1 March, period 30 days,
                    // no earlier billing: 28 February + 30 = 30 March, which is kept for keDni 31
                    // March. Only ends on or before keDni are kept, and the earliest is used.
                    var zacatkyPeriody = radky
                        .Where(x => x.JeUctovaniZaDny && this.JeRadekKVyuctovaniPrubezne(x, keDni))
                        .Select(x =>
                        {
                            var vyuctovanoPoDen = this.DejVyuctovanoPoDen(x, DruhDokladuZapujckyEnum.DL_průběžný);

                            DateTime zacatekPeriody;
                            if (vyuctovanoPoDen != null)
                            {
                                zacatekPeriody = vyuctovanoPoDen.Value.Date;
                            }
                            else
                            {
                                var pocatecniDatum = x.DatumZapujcky
                                                     ?? x.Zapujcka?.DatumZahajeni
                                                     ?? keDni;

                                zacatekPeriody = pocatecniDatum.Date.AddDays(-1);
                            }

                            return zacatekPeriody.AddDays(zapujcka.PeriodaPrubeznehoVyuctovani);
                        })
                        .Where(x => x.Date <= keDni.Date)
                        .ToList();

                    if (zacatkyPeriody.Count > 0)
                    {
                        return zacatkyPeriody.Min();
                    }

                    // If no day-billed period has ended, the fallback is the latest return date
                    // among non-day-billed rows that are due. DefaultIfEmpty makes the result null
                    // when there are none.
                    return radky
                        .Where(x => !x.JeUctovaniZaDny && this.JeRadekKVyuctovaniPrubezne(x, keDni) && x.DatumVratky.HasValue)
                        .Select(x => (DateTime?)x.DatumVratky!.Value.Date)
                        .DefaultIfEmpty()
                        .Max();
                }
            }

            return null;
        }

        /// <summary>
        /// Applies only while the loan is still running, meaning some charged row is out at keDni.
        /// It picks non-day-billed service or sale rows that were returned by keDni and have no
        /// billing link yet, and bills to the latest of their return dates.
        /// </summary>
        private bool DejVyuctovaniProdejuSluzeb(Zapujcka zapujcka, DateTime keDni, out DateTime vyuctovatKeDni)
        {
            vyuctovatKeDni = keDni.Date;

            var relevantniRadky = this.DejRelevantniRadky(zapujcka).ToList();

            if (!relevantniRadky.Any(x => this.JeNevracenKDatumu(x, keDni)))
            {
                return false;
            }
            
            var radky = relevantniRadky.Where(x => !x.JeUctovaniZaDny && (x.JeSluzba || x.JeProdej) &&
                                                this.JeVracenKDatumu(x, keDni) && !this.JeJednorazoveVyuctovan(x))
                .ToList();

            if (radky.Count == 0)
            {
                return false;
            }

            vyuctovatKeDni = radky.Max(x => x.DatumVratky!.Value.Date);

            return true;
        }

        /// <summary> Vrati relevantni radky pro vyuctovani (takove, ktere jsou zpoplatnitelne) </summary>
        private IEnumerable<RadekZapujcky> DejRelevantniRadky(Zapujcka zapujcka)
        {
            // Any non-zero amount counts, including negative amounts.
            return this.DejRadkyUrcujiciVraceni(zapujcka).Where(x => x.Castka != decimal.Zero);
        }

        /// <summary> Vrati relevantni radky pro kontrolu vraceni </summary>
        private IEnumerable<RadekZapujcky> DejRadkyUrcujiciVraceni(Zapujcka zapujcka)
        {
            // Zero-amount rows are included, so they also count when checking whether everything
            // was returned.
            return zapujcka.Radky.Where(x => x.Produkt != null && !x.Stornovano);
        }

        /// <summary>
        /// A row is due for final billing only if it was returned by keDni and has no final DL
        /// link. A one-off row also needs no billing link at all. A day-billed row is due only if
        /// its interim or sale billing ends before the return. Example: billed to 31 March and
        /// returned 15 April gives true; returned 31 March gives false.
        /// </summary>
        private bool JeRadekKVyuctovaniKonecne(RadekZapujcky radek, DateTime keDni)
        {
            if (!this.JeVracenKDatumu(radek, keDni))
            {
                return false;
            }

            if (this.MaVyuctovani(radek, DruhDokladuZapujckyEnum.DL_konečný))
            {
                return false;
            }

            if (!radek.JeUctovaniZaDny)
            {
                return !this.JeJednorazoveVyuctovan(radek);
            }

            var vyuctovanPodoData = this.DejVyuctovanoPoDen(radek, DruhDokladuZapujckyEnum.DL_průběžný, DruhDokladuZapujckyEnum.DL_prodej);
            if (vyuctovanPodoData != null)
            {
                return vyuctovanPodoData.Value.Date < radek.DatumVratky!.Value.Date;
            }
                
            return true;
        }

        /// <summary>
        /// A final DL link excludes the row. One-off rows must be returned by keDni and not yet
        /// billed. A day-billed row is due unless it starts after keDni or its interim billing
        /// already reaches keDni.
        /// </summary>
        private bool JeRadekKVyuctovaniPrubezne(RadekZapujcky radek, DateTime keDni)
        {
            if (this.MaVyuctovani(radek, DruhDokladuZapujckyEnum.DL_konečný))
            {
                return false;
            }

            if (!radek.JeUctovaniZaDny)
            {
                return this.JeVracenKDatumu(radek, keDni) && !this.JeJednorazoveVyuctovan(radek);
            }

            var pocatek = radek.DatumZapujcky ?? radek.Zapujcka?.DatumZahajeni;

            if (pocatek != null && pocatek.Value.Date > keDni.Date)
            {
                return false;
            }

            var vyuctovanPodoData = this.DejVyuctovanoPoDen(radek, DruhDokladuZapujckyEnum.DL_průběžný);
            if (vyuctovanPodoData != null)
            {
                return vyuctovanPodoData.Value.Date < keDni.Date;
            }
                
            return true;
        }

        /// <summary>
        /// Compares dates only, without time. A row without a return date counts as not returned.
        /// </summary>
        private bool JeVracenKDatumu(RadekZapujcky radek, DateTime keDni)
        {
            if (radek.DatumVratky is DateTime datVrat)
            {
                return datVrat.Date <= keDni.Date;
            }

            return false;
        }

        /// <summary>
        /// True when the row started on or before keDni and was not returned by the end of keDni.
        /// If neither the row nor the loan has a start date, the result is false.
        /// </summary>
        private bool JeNevracenKDatumu(RadekZapujcky radek, DateTime keDni)
        {
            if ((radek.DatumZapujcky ?? radek.Zapujcka?.DatumZahajeni) is DateTime zacatek)
            {
                if (zacatek.Date <= keDni.Date && (radek.DatumVratky == null || radek.DatumVratky.Value.Date > keDni.Date))
                {
                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// With no kinds given, any valid billing link counts.
        /// </summary>
        private bool MaVyuctovani(RadekZapujcky radek, params DruhDokladuZapujckyEnum[] druhyDokladu)
        {
            return this.DejVazbyVyuctovani(radek, druhyDokladu).Any();
        }

        /// <summary>
        /// Day-billed rows always give false here. They are tracked by date through
        /// DejVyuctovanoPoDen instead.
        /// </summary>
        private bool JeJednorazoveVyuctovan(RadekZapujcky radek)
        {
            return !radek.JeUctovaniZaDny && this.DejVazbyVyuctovani(radek).Any();
        }

        /// <summary>
        /// Returns the latest date the row is billed to over the given kinds. A final DL link
        /// always counts; other links count only if their document's CastkaBezDPH is positive.
        /// DoData is used first, then the document date. The result is null when nothing qualifies.
        /// </summary>
        private DateTime? DejVyuctovanoPoDen(RadekZapujcky radek, params DruhDokladuZapujckyEnum[] druhyDokladu)
        {
            var datumyVyuctovani = this.DejVazbyVyuctovani(radek, druhyDokladu).Where(x => x.DruhDokladu == DruhDokladuZapujckyEnum.DL_konečný || x.RadekDL?.Doklad?.CastkaBezDPH > 0)
                                         .Select(x => x.DoData ?? x.RadekDL?.Doklad?.Datum).Where(x => x != null).ToList();

            return datumyVyuctovani.Count > 0 ? datumyVyuctovani.Max() : null;
        }

        /// <summary>
        /// Keeps only links that have a RadekDL and are not of a cancellation kind, then filters to
        /// the given kinds when the array is non-empty. The result is lazy and is evaluated on each
        /// enumeration.
        /// </summary>
        private IEnumerable<VyuctovaniRadkuZapujcky> DejVazbyVyuctovani(RadekZapujcky radek, params DruhDokladuZapujckyEnum[] druhyDokladu)
        {
            var vazbyPlus = radek.RadkyVyuctovani.Where(x => x.RadekDL != null && !DokladZapujcky.JeDruhStornaVyuctovani(x.DruhDokladu));

            if (druhyDokladu is { Length: > 0 })
            {
                vazbyPlus = vazbyPlus.Where(x => druhyDokladu.Contains(x.DruhDokladu));
            }

            return vazbyPlus;
        }

        /// <summary>
        /// keDni is read again from the date field, which is locked after a successful selection
        /// and so still holds the selected value.
        /// </summary>
        private async void ButtonVystavit_Clicked(object sender, EventArgs e)
        {
            DateTime keDni;
            if (this.dateEditPoDen.Data is DateTime keDne)
            {
                keDni = keDne;
            }
            else
            {
                SupervisorCore.ShowDialogMessage("Nezadáno datum ke dni");
                return;
            }

            this.ShowWaitWindow("Probíhá vyúčtování ...");

            StringBuilderWithTranslation protokol = new StringBuilderWithTranslation();

            try
            {
                // Invoices are created unless "only DL" is checked.
                var fakturovat = !this.checkboxPouzeDL.Checked;
                var vyuctovatOd = this.dateEditDUZP.Data is DateTime dtOd ? dtOd : (DateTime?)null;
                var vystavitKeDni = this.dateEditDatVystFV.Data is DateTime dtKDni ? dtKDni : (DateTime?)null;

                // Only ticked loans are passed. Empty DUZP and issue-date fields become null.
                var vystaveniFV = await BLZakazky.FakturujZapujcky(keDni,
                    protokol,
                    this.ZapujckyKVyuctovani.Where(x => x.Fakturovat),
                    fakturovat,
                    vyuctovatOd, datumVystaveniFV: vystavitKeDni);
                
                if (fakturovat && this.checkboxTiskFV.Checked)
                {
                    // Printing needs an int copy count above 0 and a non-empty list of invoices to
                    // print. Each invoice is printed with that many copies.
                    if (this.spinPocetVytiskuFV.Data is int kopii && kopii > 0)
                    {
                        if (vystaveniFV.FakturyKTisku?.Any() == true)
                        {
                            foreach (var faktura in vystaveniFV.FakturyKTisku!)
                            {
                                ChovaniAplikace.VytiskniData(new UrceniDat<FakturaVystavena>(faktura), null,
                                    kopii);
                            }
                        }
                    }
                }

                // The issue controls are locked only after success. If an exception occurs they
                // stay enabled, so the run can be repeated.
                this.checkboxPouzeDL.Enabled = false;
                this.ButtonVystavit.Enabled = false;
                this.Tabulka.Enabled = false;
                this.checkboxTiskFV.Enabled = false;
                this.spinPocetVytiskuFV.Enabled = false;
            }
            catch (Exception exception)
            {
                SupervisorCore.ShowException(exception);
            }
            finally
            {
                // The protocol is written in finally, so whatever was logged shows even when
                // billing throws.
                this.MemoDataFieldProtokol.Data = protokol;
                this.HideWaitForm();
            }
        }

        /// <summary>
        /// Only sets the flag and the visible label and checkbox state. It has to run before
        /// ButtonVybrat is clicked to limit the query to OidZapujcek.
        /// </summary>
        public void NastavitPodleKnihy()
        {
            this.checkboxPodleKnihy.Checked = true;
            this.labelPodleKnihy.Caption = "Jen označené zápůjčky z knihy";
            this.dleVyberuzKnihy = true;
        }

        public override string GetCaption()
        {
            return "Hromadné vyúčtování zápůjček - nová verze";
        }
    }
}
