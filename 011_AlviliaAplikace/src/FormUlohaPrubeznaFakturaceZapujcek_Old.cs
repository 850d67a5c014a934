/*
 * Implements a form for billing equipment loans, in two steps. The first step picks loans that are
 * due. It classifies each one as a final, continuous or service/sale billing as of a chosen cutoff
 * date. It then keeps only the kinds whose checkboxes are ticked and shows them in a grid where
 * rows can be ticked or unticked. The second step passes the ticked rows to
 * BLZakazky.FakturujZapujcky to create delivery notes and, unless only delivery notes are
 * requested, invoices, which it can then print. The shared collection zapujckykFakturaci carries
 * the selection from the first step to the grid and to the second step, so selection must run
 * before issuing.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

using Torravio.Framework;
using Torravio.Framework.Application;
using DevExpress.Xpo;
using Alvilia.Aplikace.Forms;
using Torravio.Graphics;


namespace Alvilia.Aplikace
{
    public class FormUlohaPrubeznaFakturaceZapujcek_Old : FormKlasik
    {
        #region Properties
        private AXCheckBoxControl checkboxPrubezna;
        private AXCheckBoxControl checkboxKonecna;
        private AXCheckBoxControl checkboxSluzbyProdej;
        private AXCheckBoxControl checkboxPouzeDL;
        private AXCheckBoxControl checkboxPodleKnihy;
        private AXButtonDataField ButtonVybrat;
        private AXButtonDataField ButtonVystavit;
        private AXDateTimeDataField dateEditPoDen;
        private AXTextDataField txtBoxDnyZapujcky;
        private AXMemoDataField MemoDataFieldProtokol;
        private AXTextDataField TxtBoxPocetVybranych;
        private AXViewerControl Tabulka;
        private AXButtonDataField ButtonOznacitVse;
        private AXButtonDataField ButtonOznacitNic;
        private AXLabelControl labelPodleKnihy;
        private AXCheckBoxControl checkboxTiskFV;
        private AXSpinControl spinPocetVytiskuFV;
        private AXDateTimeDataField dateEditDUZP;
        private AXDateTimeDataField dateEditDatVystFV;
        /// <summary>
        /// Zapujcky vybrane v knize zapujcek
        /// </summary>
        [Parameter]
        public IEnumerable<object> OidZapujcek { get; internal set; }
        /// <summary>
        /// Zapujcky ktere se vyberou ve formulari
        /// </summary>
        public UpdatabelCollection<BLZakazky.VyberZapujckyPrubeznaFakturace> zapujckykFakturaci;
        /// <summary>
        /// vyuctovat pouze zapujcky ktere jsou v knize
        /// </summary>
        public bool dleVyberuzKnihy;

        /// <summary>
        /// When true, the selection query keeps only loans whose warehouse belongs to the logged-in
        /// user's cost centre, provided that centre exists.
        /// </summary>
        public bool jenZapujckyStrediskaUzivatele = true;

        List<Tuple<int, string, DateTime>> KliceZapujcek = new List<Tuple<int, string, DateTime>>();
        #endregion
        public FormUlohaPrubeznaFakturaceZapujcek_Old(AXFormTask task = null) : base(task)
        {
        }
        /// <summary>
        /// Creates and adds every control and sets its starting state. The issue button, the grid,
        /// the DUZP date and the delivery-note-only checkbox start disabled, and the selection step
        /// enables them only when it finds something to bill.
        /// </summary>
        protected override void Init()
        {
            base.Init();

            checkboxPrubezna = new AXCheckBoxControl(this, nameof(checkboxPrubezna))
            {
                Caption = "Průběžná fakturace zapůjčených",
                AlwaysEditable = true
            };
            // Turning continuous billing off also disables the cutoff date, through
            // CheckboxPrubezna_DataChanged.
            checkboxPrubezna.Checked = true;

            checkboxPrubezna.DataChanged += CheckboxPrubezna_DataChanged;
            Add(checkboxPrubezna);

            checkboxKonecna = new AXCheckBoxControl(this, nameof(checkboxKonecna))
            {
                Caption = "Konečná fakturace vrácených",
                AlwaysEditable = true
            };
            checkboxKonecna.Data = true;
            Add(checkboxKonecna);

            checkboxSluzbyProdej = new AXCheckBoxControl(this, nameof(checkboxSluzbyProdej))
            {
                Caption = "Fakturace služby a prodej",
                AlwaysEditable = true
            };
            checkboxSluzbyProdej.Data = false;
            Add(checkboxSluzbyProdej);

            checkboxPouzeDL = new AXCheckBoxControl(this, nameof(checkboxPouzeDL))
            {
                Caption = "Vystavit pouze DL bez fakturace",
                AlwaysEditable = true
            };
            checkboxPouzeDL.Checked = false;
            // The application setting can preselect delivery notes only. This happens before the
            // DataChanged handler is attached, so the dependent controls are synchronised later by
            // calling nastavControlsPodlePouzeDL directly.
            if (SupervisorKlasikCore.Nastaveni.PriVyuctovaniNenabizetFV)
            {
                checkboxPouzeDL.Checked = true;
            }
            checkboxPouzeDL.Enabled = false; // bude odemcen pri vyvolani vyuctovani
            checkboxPouzeDL.DataChanged += CheckboxPouzeDL_DataChanged;
            Add(checkboxPouzeDL);

            // This checkbox stays hidden and disabled and only reflects state. NastavitPodleKnihy
            // ticks it, and the label below it shows the visible text.
            checkboxPodleKnihy = new AXCheckBoxControl(this, nameof(checkboxPodleKnihy))
            {
                Caption = "Zápůjčy vybrané v knize"
            };
            checkboxPodleKnihy.Checked = false;
            checkboxPodleKnihy.Enabled = false;
            checkboxPodleKnihy.Visible = false;
            Add(checkboxPodleKnihy);

            labelPodleKnihy = new AXLabelControl(this, nameof(labelPodleKnihy))
            {
                Caption = " "
            };
            Add(labelPodleKnihy);

            txtBoxDnyZapujcky = new AXTextDataField(this, nameof(txtBoxDnyZapujcky))
            {
                Caption = "Dny v zápujčce",
                DataMemberInfo = typeof(int),
                Data = 10,
            };
            Add(txtBoxDnyZapujcky);

            dateEditPoDen = new AXDateTimeDataField(this, nameof(dateEditPoDen))
            {
                Caption = "Po datum"
            };
            Add(dateEditPoDen);
            // The default cutoff is yesterday. For example, opening the form on 15 March proposes
            // 14 March.
            dateEditPoDen.Data = DateTime.Today.AddDays(-1);

            ButtonVybrat = new AXButtonDataField(this)
            {
                Name = nameof(ButtonVybrat),
                Caption = "Vybrat zápůjčky"
            };
            ButtonVybrat.Clicked += ButtonVybrat_Clicked;
            Add(ButtonVybrat);

            TxtBoxPocetVybranych = new AXTextDataField(this, nameof(TxtBoxPocetVybranych));
            TxtBoxPocetVybranych.Data = KliceZapujcek.Count();
            TxtBoxPocetVybranych.Caption = "Počet vybraných zápůjček";
            Add(TxtBoxPocetVybranych);

            checkboxTiskFV = new AXCheckBoxControl(this, nameof(checkboxTiskFV))
            {
                Caption = "Vytisknout FV",
                AlwaysEditable = true
            };
            checkboxTiskFV.Checked = false;
            checkboxTiskFV.Enabled = false;
            Add(checkboxTiskFV);

            spinPocetVytiskuFV = new AXSpinControl(this, nameof(spinPocetVytiskuFV))
            {
                Caption = "Počet výtisků",
                Mask = "n0",
                AlwaysEditable = true
            };
            // The configured number of copies is used only when it is above 1. A setting of 0, 1
            // or a negative value gives a single copy.
            if (SupervisorKlasikCore.Nastaveni.PriVyuctovanKopiiFV > 1)
            {
                spinPocetVytiskuFV.Data = SupervisorKlasikCore.Nastaveni.PriVyuctovanKopiiFV;
            }
            else
            {
                spinPocetVytiskuFV.Data = 1;
            }
            spinPocetVytiskuFV.Enabled = true;
            Add(spinPocetVytiskuFV);

            ButtonVystavit = new AXButtonDataField(this)
            {
                Name = "ButtonZapsat",
                Caption = "Vytvořit DL a fakturu"
            };
            ButtonVystavit.Clicked += ButtonVystavit_Clicked;
            ButtonVystavit.Enabled = false;
            Add(ButtonVystavit);

            MemoDataFieldProtokol = new AXMemoDataField(this, nameof(MemoDataFieldProtokol))
            {
                Caption = "Protokol"
            };
            Add(MemoDataFieldProtokol);

            zapujckykFakturaci = new UpdatabelCollection<BLZakazky.VyberZapujckyPrubeznaFakturace>();


            // The grid is disabled until a selection returns at least one loan, and it is disabled
            // again after billing.
            Tabulka = new AXViewerControl(this, "tabulka")
            {
                Enabled = false
            };

            Add(Tabulka);

            ButtonOznacitVse = new AXButtonDataField(this)
            {
                Name = nameof(ButtonOznacitVse),
                Caption = "Označit všechny zápůjčky"
            };
            Add(ButtonOznacitVse);
            ButtonOznacitVse.Clicked += ButtonOznacitVse_Clicked;
            base.Init();

            ButtonOznacitNic = new AXButtonDataField(this)
            {
                Name = nameof(ButtonOznacitNic),
                Caption = "Zrušit označení zápůjček"
            };
            Add(ButtonOznacitNic);
            ButtonOznacitNic.Clicked += ButtonOznacitNic_Clicked;

            dateEditDUZP = new AXDateTimeDataField(this, nameof(dateEditDUZP))
            {
                Caption = "DUZP"
            };
            dateEditDUZP.Enabled = false;
            // A DUZP left empty is passed to the billing call as null. The invoice issue date
            // below is handled the same way.
            dateEditDUZP.Data = null;
            Add(dateEditDUZP);

            dateEditDatVystFV = new AXDateTimeDataField(this, nameof(dateEditDatVystFV))
            {
                Caption = "Datum vystaveí FV"
            };
            dateEditDatVystFV.Enabled = false;
            dateEditDatVystFV.Data = null;
            Add(dateEditDatVystFV);
        }

        /// <summary>
        /// Unticks every row in the grid. Before any selection Tabulka.Data is not the expected
        /// collection, so the cast yields null and nothing happens. Update is called once, after
        /// the whole loop.
        /// </summary>
        private void ButtonOznacitNic_Clicked(object sender, EventArgs e)
        {

            var data = Tabulka?.Data as UpdatabelCollection<BLZakazky.VyberZapujckyPrubeznaFakturace>;
            if (data != null)
            {
                foreach (var item in data)
                {
                    item.Fakturovat = false;
                }
                data.Update();
            }

        }

        /// <summary>
        /// Ticks every row, which is the counterpart of ButtonOznacitNic_Clicked. Only ticked rows
        /// (Fakturovat) are passed on for billing.
        /// </summary>
        private void ButtonOznacitVse_Clicked(object sender, EventArgs e)
        {
            var data = Tabulka?.Data as UpdatabelCollection<BLZakazky.VyberZapujckyPrubeznaFakturace>;
            if (data != null)
            {
                foreach (var item in data)
                {
                    item.Fakturovat = true;
                }
                data.Update();
            }
        }

        private void CheckboxPrubezna_DataChanged(object sender, EventArgs e)
        {
            if (checkboxPrubezna.Checked)
            {
                dateEditPoDen.Enabled = true;
            }
            else
            {
                dateEditPoDen.Enabled = false;
            }
        }

        private void CheckboxPouzeDL_DataChanged(object sender, EventArgs e)
        {
            nastavControlsPodlePouzeDL();
        }

        /// <summary>
        /// Makes the issue controls match the delivery-note-only checkbox. When it is ticked, the
        /// button caption changes and invoice printing, the copy count and the invoice issue date
        /// are switched off. When it is unticked, they are switched back on. The DUZP date is not
        /// touched here.
        /// </summary>
        private void nastavControlsPodlePouzeDL()
        {
            if (checkboxPouzeDL?.Checked == true)
            {
                ButtonVystavit.Caption = "Vytvořit DL";
                checkboxTiskFV.Checked = false;
                checkboxTiskFV.Enabled = false;
                spinPocetVytiskuFV.Enabled = false;
                dateEditDatVystFV.Enabled = false;
            }
            else
            {
                ButtonVystavit.Caption = "Vytvořit DL a fakturu";
                checkboxTiskFV.Enabled = true;
                spinPocetVytiskuFV.Enabled = true;
                dateEditDatVystFV.Enabled = true;
            }
        }

        /// <summary>
        /// Builds the list of loans to bill as of the cutoff date and fills the grid with it. The
        /// date in each row's KeDni marks how far that loan will be billed.
        /// </summary>
        private void ButtonVybrat_Clicked(object sender, EventArgs e)
        {

            try
            {
                
                ButtonVybrat.Enabled = false;
                // If no cutoff date is entered, the method does nothing. The finally block still
                // re-enables the button.
                if (dateEditPoDen.Data is DateTime pokeDni)
                {
                    if (checkboxKonecna.Checked || checkboxPrubezna.Checked || checkboxSluzbyProdej.Checked)
                    {
                        var datumKeDni = pokeDni;
                        SupervisorCore.ShowWaitWindow("Vybírají se zápůjčky");

                        var sess = DataSpace.Session;
                        // The base query keeps only loans that have a start date and a TypDL code
                        // of 3.
                        IQueryable<Zapujcka> query = from x in sess.Query<Zapujcka>()
                                                     where x.DatumZahajeni != null
                                                     where (int)x.TypDL == 3
                                                     select x;
                        
                        // The cost-centre filter applies only when the flag is set and the user's
                        // role has a centre with an integer Oid. Otherwise all centres are
                        // included.
                        if (jenZapujckyStrediskaUzivatele && Role.RolePrihlasenehouzivatele.Stredisko?.Oid is int oidStrediska)
                        {
                            query = query.Where(x => x.Sklad != null && 
                                                     x.Sklad.Stredisko != null && 
                                                     x.Sklad.Stredisko.Oid == oidStrediska);
                        }
                        
                        // OidZapujcek must already hold the loan keys when dleVyberuzKnihy is
                        // true, because the query calls Contains on it.
                        if (dleVyberuzKnihy) //vybrat jen zapujcky vybrane v knize zapujcek
                        {
                            query = query.Where(x => OidZapujcek.Contains(x.Oid));
                        }
                        // Only loans with a StavZapujcky code of 2 or 3 are considered.
                        query = query.Where(x => (int)x.StavZapujcky == 3 ||
                                                 (int)x.StavZapujcky == 2);
                        // Rows that have a received deposit or no customer share an empty sort
                        // key. The others sort by the customer's legal-entity text. The DruhDL set
                        // here from the loan state is reset in the loop below.
                        List<BLZakazky.VyberZapujckyPrubeznaFakturace> list3 = (from x in query.OrderBy(x => x.JizPrijataJistina == 0 && x.Odberatel != null ? x.Odberatel.PravniSubjekt.ThisString : "")
                                                                                select new BLZakazky.VyberZapujckyPrubeznaFakturace
                                                                                {
                                                                                    Zapujcka = x,
                                                                                    DruhDL = x.StavZapujcky == StavZapujckyEnum.Vráceno ?
                                     BLZakazky.DruhFakturaceZapujckyEnum.Konečná : BLZakazky.DruhFakturaceZapujckyEnum.Průběžná,
                                                                                    Fakturovat = true
                                                                                }).ToList();

                        // eager loading dokladu zapujcky, tim se nacte fieldy i pro objekty DokladZapujcky a Doklad read only rychleji nez bez eager loadingu
                        List<Zapujcka> loadRoles = list3.Select(x => x.Zapujcka).ToList();
                        sess.PreFetch<Zapujcka>(loadRoles, "DokladyZapujcky");

                        List<DokladZapujcky> loadProperties = list3.SelectMany(x => (x.Zapujcka).DokladyZapujcky).ToList();
                        sess.PreFetch<DokladZapujcky>(loadProperties, "Doklad");

                        // Clearing first means that a repeated selection replaces the earlier list
                        // instead of appending to it.
                        zapujckykFakturaci.Clear();
                        foreach (var zakazkaOmezena in list3)
                        {
                            var zapujcka = zakazkaOmezena.Zapujcka;
                            // Each row starts as undetermined. The rules below either give it a
                            // kind and a KeDni, or leave it undetermined so that it is dropped.
                            zakazkaOmezena.DruhDL = BLZakazky.DruhFakturaceZapujckyEnum.Neurčeno;
                            // The billing start is the last continuous billing date when there is
                            // one. Otherwise it is the day before the start date, so a loan
                            // started on 5 May counts from 4 May.
                            DateTime? datumOdZapujckaProvedena = null;
                            if(zapujcka.PrubezneDLpoDen != null)
                            {
                                datumOdZapujckaProvedena = zapujcka.PrubezneDLpoDen;
                            }
                            else
                            {
                                if(zapujcka.DatumZahajeni != null)
                                {
                                    datumOdZapujckaProvedena = zapujcka.DatumZahajeni.Value.AddDays(-1);
                                }
                            }
                            // A loan with neither date keeps the undetermined kind and is never
                            // added to the list.
                            if(datumOdZapujckaProvedena != null)
                            {
                                var datumOd = datumOdZapujckaProvedena.Value;
                                // A returned loan gets final billing up to its end date only when
                                // DatumUkonceni is set. The cutoff date is not compared here.
                                if(zapujcka.StavZapujcky == StavZapujckyEnum.Vráceno)
                                {
                                    if(zapujcka.DatumUkonceni != null)
                                    {
                                        zakazkaOmezena.KeDni = zapujcka.DatumUkonceni.Value;
                                        zakazkaOmezena.DruhDL = BLZakazky.DruhFakturaceZapujckyEnum.Konečná;
                                        // vraceni zapujcky - muzeme provedt konecnou fakturaci
                                        // pokud uzivatel nechce musi vybrat jen fakturace pronajmu
                                    }
                                }
                                else
                                {
                                    // Month-end billing bills up to the last day of a month. A
                                    // cutoff of 31 March gives 31 March, because the next day is
                                    // the 1st. A cutoff of 15 March falls back to the last day of
                                    // February.
                                    if(zapujcka.PrubezneVyuctovat == VariantaPrubeznehoVyuctovaniEnum.Ke_konci_měsíce)
                                    {
                                        DateTime datumFakturace = datumKeDni;
                                        if(datumKeDni.AddDays(1).Day != 1) //pokud datum neni konec mesice bereme posledni den predchoziho mesice
                                        {
                                            datumFakturace = new DateTime(datumKeDni.Year, datumKeDni.Month, 1).AddDays(-1);
                                        }
                                        // The comparison is strict, so a loan already billed up to
                                        // that month end is not selected again.
                                        if(datumOd.Date < datumFakturace) //pri prubezne neni na datum do potreba
                                        {
                                            zakazkaOmezena.KeDni = datumFakturace;
                                            zakazkaOmezena.DruhDL = BLZakazky.DruhFakturaceZapujckyEnum.Průběžná;
                                        }
                                    }
                                    else if(zapujcka.PrubezneVyuctovat == VariantaPrubeznehoVyuctovaniEnum.Dle_periody) // kazdy den
                                    {
                                        // A period of zero or less never qualifies the loan for
                                        // periodic billing.
                                        if(zapujcka.PeriodaPrubeznehoVyuctovani > 0)
                                        {
                                            // With a billing start of 1 March and a period of 10,
                                            // the billing end is 11 March. The loan qualifies only
                                            // if the cutoff is on or after 11 March, and KeDni
                                            // becomes 11 March rather than the cutoff.
                                            var datumDo = datumOd.AddDays((double)zapujcka.PeriodaPrubeznehoVyuctovani);
                                            if(datumDo <= datumKeDni)
                                            {
                                                zakazkaOmezena.KeDni = datumDo;
                                                zakazkaOmezena.DruhDL = BLZakazky.DruhFakturaceZapujckyEnum.Průběžná;
                                            }
                                        }
                                    }
                                    else if(zapujcka.PrubezneVyuctovat == VariantaPrubeznehoVyuctovaniEnum.K_zadanému_datu) //zapujcka se bude vyuctovat manualne = tj. kdykoliv zadat DL 
                                    {
                                        // Manual-date billing bills right up to the cutoff, but
                                        // only when the billing start is strictly earlier than the
                                        // cutoff.
                                        if(datumOd < datumKeDni)
                                        {
                                            zakazkaOmezena.KeDni = datumKeDni;
                                            zakazkaOmezena.DruhDL = BLZakazky.DruhFakturaceZapujckyEnum.Průběžná;
                                        }
                                    }


                                }
                                // Service and sale billing is a fallback. It is checked only for
                                // loans that are still out and that no continuous rule has already
                                // classified.
                                if(zapujcka.StavZapujcky == StavZapujckyEnum.Zapůjčeno &&
                                   zakazkaOmezena.DruhDL == BLZakazky.DruhFakturaceZapujckyEnum.Neurčeno)
                                {
                                    // DateTime.MinValue means no row qualified. Otherwise the
                                    // variable ends up holding the latest return date among
                                    // unbilled service or sale rows, not charged by the day, that
                                    // were returned on or before the cutoff.
                                    DateTime datumSluzbaVratka = DateTime.MinValue;
                                    foreach (var radek in zapujcka.Radky)
                                    {
                                        if (!radek.JeZapujckaNaDny)
                                        {
                                            if (radek.JeSluzba || radek.JeProdej)
                                            {
                                                if (radek.DatumVratky != null)
                                                {
                                                    var datumVratky = radek.DatumVratky.Value;
                                                    if (!radek.JizUctovan && datumVratky <= datumKeDni)
                                                    {
                                                        datumSluzbaVratka = datumVratky > datumSluzbaVratka ? datumVratky : datumSluzbaVratka;
                                                    }
                                                }
                                            }
                                        }
                                    }
                                    // For example, qualifying rows returned on 3 and 9 March with
                                    // a cutoff of 10 March give a KeDni of 9 March.
                                    if (datumSluzbaVratka != DateTime.MinValue)
                                    {
                                        zakazkaOmezena.KeDni = datumSluzbaVratka;
                                        zakazkaOmezena.DruhDL = BLZakazky.DruhFakturaceZapujckyEnum.Prodej_služba;
                                    }
                                }
                            }
                            // A row is kept only when its kind's checkbox is ticked. Undetermined
                            // rows and rows of unticked kinds are discarded.
                            if (zakazkaOmezena.DruhDL == BLZakazky.DruhFakturaceZapujckyEnum.Konečná && checkboxKonecna.Checked)
                            {
                                zapujckykFakturaci.Add(zakazkaOmezena);
                            }
                            else if (zakazkaOmezena.DruhDL == BLZakazky.DruhFakturaceZapujckyEnum.Průběžná && checkboxPrubezna.Checked)
                            {
                                zapujckykFakturaci.Add(zakazkaOmezena);
                            }
                            else if (zakazkaOmezena.DruhDL == BLZakazky.DruhFakturaceZapujckyEnum.Prodej_služba && checkboxSluzbyProdej.Checked)
                            {
                                zapujckykFakturaci.Add(zakazkaOmezena);
                            }
                        }
                        Tabulka.Data = zapujckykFakturaci;
                        // A non-empty result locks the selection inputs and unlocks the issue
                        // controls, so the grid cannot drift from the chosen criteria before
                        // issuing.
                        if (zapujckykFakturaci.Count > 0)
                        {
                            checkboxPrubezna.Enabled = false;
                            checkboxKonecna.Enabled = false;
                            txtBoxDnyZapujcky.Enabled = false;
                            dateEditPoDen.Enabled = false;
                            ButtonVybrat.Enabled = false;
                            ButtonVystavit.Enabled = true;
                            checkboxPouzeDL.Enabled = true;
                            Tabulka.Enabled = true;
                            dateEditDUZP.Enabled = true;
                            // This call applies the current delivery-note-only state, which may
                            // come from the application setting, to the newly enabled controls.
                            nastavControlsPodlePouzeDL();
                        }
                        else
                        {
                            SupervisorCore.ShowDialogMessage($"Žádné zápůjčky k vyúčtování ke dni {datumKeDni:d}");
                        }
                    }
                    else
                    {
                        SupervisorCore.ShowDialogMessage("Zvolte alespoň jednu možnost fakturace");
                    }
                }
            }
            catch (Exception ex)
            {
                SupervisorCore.ShowException(ex);
            }
            finally
            {
                // Because this line depends on the issue button, the selection button stays
                // disabled after a successful selection. It comes back after an empty result, an
                // error or a missing date. The wait window is hidden even if it was never shown.
                ButtonVybrat.Enabled = !ButtonVystavit.Enabled;
                SupervisorCore.HideWaitForm();
            }

        }

        /// <summary>
        /// Bills the ticked rows as of the same cutoff date that was used for selection.
        /// Exceptions, including those from the awaited call, are caught here, because an async
        /// void handler would otherwise let them escape.
        /// </summary>
        private async void ButtonVystavit_Clicked(object sender, EventArgs e)
        {
            StringBuilderWithTranslation protokol = null;
            try
            {
                if (dateEditPoDen.Data is DateTime datumKeDni)
                {
                    
                    ShowWaitWindow("Probíhá vyúčtování ...");
                    protokol = new StringBuilderWithTranslation();
                    // Ticking delivery notes only turns off invoicing in the billing call. It also
                    // makes the printing step below skip.
                    bool fakturovat = !checkboxPouzeDL.Checked;                    
                    DateTime? datumDUZP = null;
                    if (dateEditDUZP.Data is DateTime dUZP)
                    {
                        datumDUZP = dUZP;
                    }
                    DateTime? datumVystFV = null;
                    if(dateEditDatVystFV.Data is DateTime datVystFV)
                    {
                        datumVystFV = datVystFV;
                    }
                    // Only rows whose Fakturovat flag is still true are passed on. The protocol
                    // builder collects the messages that the call writes.
                    var fakturaceDL = await BLZakazky.FakturujZapujcky(datumKeDni, protokol, zapujckykFakturaci.Where(x => x.Fakturovat), fakturovat, datumDUZP, datumVystFV);
                    // Printing runs only when invoicing was done, printing is ticked, the copy
                    // count is an integer above zero and the result lists invoices to print.
                    if (fakturovat &&
                        checkboxTiskFV.Checked &&
                        spinPocetVytiskuFV.Data is int pocetKopii)
                    {
                        if (pocetKopii > 0)
                        {
                            if (fakturaceDL.FakturyKTisku?.Any() == true)
                            {
                                ChovaniAplikace.VytiskniData(typeof(FakturaVystavena),
                                    fakturaceDL.FakturyKTisku.Select(x => new UrceniDat<FakturaVystavena>(x)).ToArray(),
                                    pocetkopii: pocetKopii);

                            }
                        }
                    }

                    // After billing, the issue controls are locked so that the same selection
                    // cannot be billed twice. The selection button also stays disabled.
                    checkboxPouzeDL.Enabled = false;
                    ButtonVystavit.Enabled = false;
                    Tabulka.Enabled = false;


                    checkboxTiskFV.Enabled = false;
                    spinPocetVytiskuFV.Enabled = false;
                    
                }
                else
                {
                    SupervisorCore.ShowDialogMessage("Nezadáno datum ke dni");
                }
            }
            catch (Exception ex)
            {
                SupervisorCore.ShowException(ex);
            }
            finally
            {
                // The protocol is shown even after an exception, because it is created before the
                // billing call and filled while the call runs.
                if (protokol != null)
                {
                    MemoDataFieldProtokol.Data = protokol;
                }
                SupervisorCore.HideWaitForm();
            }
        }

        /// <summary>
        /// Switches selection to loans chosen in the loan book. Call it before selection, with
        /// OidZapujcek set, so that the query filters on those keys.
        /// </summary>
        public void NastavitPodleKnihy()
        {
            checkboxPodleKnihy.Checked = true;
            labelPodleKnihy.Caption = "Jen označené zápůjčky z knihy";
            dleVyberuzKnihy = true;
        }

        #region Overrides

        /// <summary>
        /// Supplies the window caption.
        /// </summary>
        public override string GetCaption()
        {
            return "Vyúčtování zápůjček";
        }

        #endregion
    }
}
