/*
 * Form for an outgoing stock document (Vydejka) that fills the document from parameter values once
 * it has loaded, and adds menu actions that build its movement lines. PoNacti reads the order keys
 * only while creating or editing, the inventory and production-order keys in any state, and the
 * service-order and subject keys only while creating. GenerujMenu keeps each added button in a
 * field, and PriAktualizaciMenu enables each of them only while creating or editing. The
 * warehouse-transfer action turns quantities from ObjednavkaDosla.DejObjednavkyKVybaveni into
 * movement lines. The two dialog actions suspend the lines' change events while their dialog is
 * open.
 */
using Torravio.Framework;
using Torravio.Framework.Application;
using DevExpress.Xpo;
using DevExpress.Xpo.DB;
using Alvilia.Aplikace.Core;
using Alvilia.Aplikace.Forms;
using Alvilia.Komunikace.Core;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace Alvilia.Aplikace
{
    public class FormDokladVydejka : FormDoklad<Vydejka>
    {
        AXMenuButton TlacitkoNactiNulovePolozky;

        AXMenuButton TlacitkoNactiPodleKusovniku;

        /// <summary>
        /// Zero means there is no service order to convert; PoNacti calls NactiServisniZakazku only
        /// when this is above zero and the form is creating.
        /// </summary>
        int _klicSevisniZakazkyKPrevod = 0;

        AXMenuButton TlacitkoNactiPodleObjednavky;

        /// <summary>
        /// Null means nothing to load. NactiVP passes these production-order keys on whenever they
        /// are set.
        /// </summary>
        IEnumerable<int> _KliceVPKNacteni = null;

        /// <summary>
        /// NactiObjednavky resets this to null after loading, so a later PoNacti does not load the
        /// same orders a second time.
        /// </summary>
        IEnumerable<int> _KliceObjenavekKNacteni = null;

        AXMenuButton tlacitkoRozpisNaSarze;

        AXMenuButton generujPrevod;

        public FormDokladVydejka(AXFormTask task = null) : base(task)
        {
        }

        /// <summary>
        /// Zero skips NactiInventuru. The four oid parameters below are looked up only when
        /// positive; otherwise null is passed for them.
        /// </summary>
        [Parameter]
        public int klicInventuryKNacteni { get; set; }

        [Parameter]
        public int oidDPInventury { get; set; }

        [Parameter]
        public int oidStrediskoDPInventury { get; set; }

        [Parameter]
        public int oidCinnostInventury { get; set; }

        [Parameter]
        public int oidZakazkaInventury { get; set; }

        [Parameter]
        public int klicSevisniZakazkyKPrevod
        {
            get
            {
                return _klicSevisniZakazkyKPrevod;
            }
            set
            {
                _klicSevisniZakazkyKPrevod = value;
            }
        }

        [Parameter]
        public IEnumerable<int> KliceVPKNacteni
        {
            get
            {
                return _KliceVPKNacteni;
            }
            set
            {
                _KliceVPKNacteni = value;
            }
        }

        [Parameter]
        public IEnumerable<int> KliceObjenavekKNacteni
        {
            get
            {
                return _KliceObjenavekKNacteni;
            }
            set
            {
                _KliceObjenavekKNacteni = value;
            }
        }

        [Parameter]
        public int KlicSubjektu { get; set; }

        /// <summary>
        /// Shows a wait window, resolves the optional movement kind, centre, activity and job from
        /// their oids, and asks the document to create lines from the inventory. Surpluses are
        /// counted only when the InventurniPrebytkyPrijemkou setting is off; when it is on, the
        /// flag passed is false.
        /// </summary>
        public void NactiInventuru()
        {
            if (klicInventuryKNacteni != 0)
            {
                var doklad = Doklad as Vydejka;
                if (doklad != null)
                {
                    SupervisorCore.ShowWaitWindow("načítám podklady k výdejce ...");
                    bool pouzeInventuraUctoPrebytky = true;
                    if (SupervisorKlasikCore.Nastaveni.InventurniPrebytkyPrijemkou)
                    {
                        pouzeInventuraUctoPrebytky = false;
                    }
                    DruhPohybuMaterialu DP = null;
                    Stredisko stredisko = null;
                    Cinnost cinnost = null;
                    Zakazka vybranaZakazka = null;
                    // An oid of zero or less leaves the object null, and null is what
                    // NactiPohybyZInventury receives.
                    if (oidDPInventury > 0)
                    {
                        DP = doklad.Session.GetObjectByKey<DruhPohybuMaterialu>(oidDPInventury);
                    }
                    if (oidStrediskoDPInventury > 0)
                    {
                        stredisko = doklad.Session.GetObjectByKey<Stredisko>(oidStrediskoDPInventury);
                    }
                    if (oidCinnostInventury > 0)
                    {
                        cinnost = doklad.Session.GetObjectByKey<Cinnost>(oidCinnostInventury);
                    }
                    if (oidZakazkaInventury > 0)
                    {
                        vybranaZakazka = doklad.Session.GetObjectByKey<Zakazka>(oidZakazkaInventury);
                    }
                    doklad.NactiPohybyZInventury(klicInventuryKNacteni, DP, stredisko, cinnost, vybranaZakazka, pouzeInventuraUctoPrebytky);
                    SupervisorCore.HideWaitForm();
                }
            }
        }

        /// <summary>
        /// Turns a service order into a transfer. The source warehouse becomes the service
        /// warehouse and the target becomes the branch warehouse, and one line with quantity 1 of
        /// the serviced product is added. If the key matches no ServisniZakazka, the document is
        /// left unchanged.
        /// </summary>
        public void NactiServisniZakazku()
        {
            if (klicSevisniZakazkyKPrevod != 0)
            {
                var doklad = Doklad as Vydejka;
                if (doklad != null)
                {
                    ServisniZakazka servZak = doklad.Session.GetObjectByKey<ServisniZakazka>(klicSevisniZakazkyKPrevod);
                    if (servZak != null)
                    {
                        doklad.ZeSkladu = servZak.SkladServis;
                        doklad.NaSklad = servZak.SkladPobocka;
                        // The new line is added to the document before its fields are filled in.
                        // The series is copied only when the service order has one.
                        var novyPohyb = new PohybProduktu(doklad.Session);
                        doklad.PohybyProduktu.Add(novyPohyb);
                        novyPohyb.Sklad = servZak.SkladServis;
                        novyPohyb.Produkt = servZak.Produkt;
                        if (servZak.Serie != null)
                        {
                            novyPohyb.Serie = servZak.Serie;
                        }
                        novyPohyb.Mnozstvi = 1;
                        novyPohyb.NaSklad = servZak.SkladPobocka;
                    }
                }
            }
        }

        /// <summary>
        /// Each loader is guarded by its own key, so PoNacti can run several of them, in this
        /// order: orders, inventory, production orders, service order, subject.
        /// </summary>
        public override void PoNacti()
        {
            base.PoNacti();

            if (((StavEditace == TypPraceSDatyEnum.Zalozeni) || (StavEditace == TypPraceSDatyEnum.Oprava)))
            {
                NactiObjednavky();
            }
            NactiInventuru();
            NactiVP();
            if (klicSevisniZakazkyKPrevod > 0 && StavEditace == TypPraceSDatyEnum.Zalozeni)
            {
                NactiServisniZakazku();
            }
            if (KlicSubjektu > 0 && StavEditace == TypPraceSDatyEnum.Zalozeni)
            {
                if (Doklad is Vydejka doklad)
                {
                    // FirstOrDefault returns null when no Subjekt has this Oid, and in that case
                    // Subjekt is set to null.
                    doklad.Subjekt = doklad.Session.Query<Subjekt>().FirstOrDefault(x => x.Oid == KlicSubjektu);
                }
            }
        }

        /// <summary>
        /// Loads lines from the received orders. The keys are cleared straight after the call, and
        /// the message the load fills in is shown only when it is not blank.
        /// </summary>
        public void NactiObjednavky()
        {
            if (KliceObjenavekKNacteni != null && ((Vydejka)Doklad) != null)
            {
                string message = null;

                ((Vydejka)Doklad).NactiPohybyZObjednavekDoslych(KliceObjenavekKNacteni, ref message);
                KliceObjenavekKNacteni = null;
                if (!string.IsNullOrWhiteSpace(message))
                {
                    SupervisorCore.ShowDialogMessage(message);
                }
            }
        }

        /// <summary>
        /// Loads lines from the production orders whenever keys are set. Unlike NactiObjednavky, it
        /// neither clears the keys nor shows a message.
        /// </summary>
        void NactiVP()
        {
            if (KliceVPKNacteni != null && ((Vydejka)Doklad) != null)
            {
                ((Vydejka)Doklad).NactiPohybyZVyrobnichPrikazu(KliceVPKNacteni);
            }
        }

        /// <summary>
        /// Adds the bill-of-materials and transfer actions to the action bar and the zero-items
        /// write-off to the drop-down of further actions. Each button is kept in a field so
        /// PriAktualizaciMenu can enable or disable it.
        /// </summary>
        public override void GenerujMenu()
        {
            base.GenerujMenu();
            TlacitkoNactiPodleKusovniku = (AXMenuButton)PridejTlacitkoAkce("Výdej dle kusovníku", TlacitkoNactiPodleKusovniku_Clicked, "FieldList");
            TlacitkoNactiNulovePolozky = (AXMenuButton)PridejTlacitkoDoZavesnehoMenuDalsichAkci("Odpis nulových položek", TlacitkoNactiNulovePolozky_Clicked);
            TlacitkoNactiNulovePolozky.ImageVisibility = (AXControl.AXImageVisibilityEnum)255;
            // The transfer button gets its caption and image after it is created; clicking it runs
            // nactipohybyPrevoduPodleDL.
            generujPrevod = (AXMenuButton)PridejTlacitkoAkce(@"NacistZObjednavky", tlacitkoNactiPodleDL_Clicked);
            generujPrevod.ImageName = "Replace";
            generujPrevod.Caption = "Převod mezi sklady";
            TlacitkoNactiPodleObjednavky = PridejTlacitkoAkce(@"NacistZObjednavky", tlacitkoNactiPodleObjednavky_Clicked);
            TlacitkoNactiPodleObjednavky.ImageName = "Issue";
            TlacitkoNactiPodleObjednavky.Caption = "Načist z objednávky";
            tlacitkoRozpisNaSarze = (AXMenuButton)PridejTlacitkoAkce(@"tlacitkoRozpisNaSarze", tlacitkoRozpisNaSarze_Clicked);
            tlacitkoRozpisNaSarze.ImageName = "icon%20builder/shopping_box";
            tlacitkoRozpisNaSarze.Caption = "Rozepsat doklad na šarže";
        }

        /// <summary>
        /// Starts the NacteniObjednavekDoVydejkyAkce action with no arguments. Nothing happens
        /// unless the form is creating or editing and holds a document.
        /// </summary>
        private void tlacitkoNactiPodleObjednavky_Clicked(object sender, EventArgs e)
        {
            if (StavEditace == TypPraceSDatyEnum.Zalozeni || StavEditace == TypPraceSDatyEnum.Oprava)
            {
                if (Doklad != null)
                {
                    new NacteniObjednavekDoVydejkyAkce().SpustAkci(this, new object[0]);
                }
            }
        }

        /// <summary>
        /// Gets the document's VydejkaValidace, lets it split the lines into batches (šarže), and
        /// then shows whatever message the split produced. The message is shown even when it is
        /// empty.
        /// </summary>
        void tlacitkoRozpisNaSarze_Clicked(object sender, EventArgs e)
        {
            if (StavEditace == TypPraceSDatyEnum.Zalozeni || StavEditace == TypPraceSDatyEnum.Oprava)
            {
                if (Doklad is Vydejka doklad)
                {
                    if (doklad.DejValidace<VydejkaValidace>() is VydejkaValidace validace)
                    {
                        string messageRozepsani = "";

                        validace.RozepisVydejeProduktuNaSarze(doklad, ref messageRozepsani);
                        SupervisorCore.ShowDialogMessage(messageRozepsani);
                    }
                }

            }
        }

        void tlacitkoNactiPodleDL_Clicked(object sender, EventArgs e)
        {
            nactipohybyPrevoduPodleDL();
        }

        /// <summary>
        /// Works only when both warehouses are set. For each product it either updates the existing
        /// line for that product or creates a new one. Because of this, running the action again
        /// overwrites quantities instead of adding duplicate lines.
        /// </summary>
        void nactipohybyPrevoduPodleDL(bool namobil = true)
        {
            if (generujPrevod != null)
            {
                if (Doklad is Vydejka doklad && doklad.ZeSkladu != null && doklad.NaSklad != null)
                {
                    SupervisorCore.ShowWaitWindow("načítám podklady k výdejce ...");
                    // Change events stay suspended while the lines are rewritten, so every way out
                    // of this block has to resume them and close the wait window, the early return
                    // included.
                    doklad.PohybyProduktu.SuspendChangedEvents();

                    // The key is a product Oid, as the lookups below show. Item1 becomes the line
                    // quantity, and Item1 minus Item2 becomes the requested quantity.
                    var prevody = new Dictionary<int, Tuple<double, double>>();

                    ObjednavkaDosla.DejObjednavkyKVybaveni(doklad.ZeSkladu.Oid, prevody, doklad.NaSklad.Oid, true, false, false, doklad.VariantaPrevoduMeziSklady);
                    // With nothing to move the wait window is closed and events are resumed
                    // before returning.
                    if (prevody.Any() == false)
                    {
                        doklad.PohybyProduktu.ResumeChangedEvents();
                        SupervisorCore.HideWaitForm();
                        return;
                    }

                    var batchIds = prevody.Select(x => x.Key).Distinct().ToArray();
                    var druhPohybu = this.DataSpace.Query<DruhPohybuMaterialu>().FirstOrDefault(x => x.Kod == "80");

                    var produkty = new Dictionary<int, Produkt>();
                    // Loads the products in chunks of at most 1000 Oids per query, and Except
                    // drops each chunk from the list. For example, 2500 keys take three queries of
                    // 1000, 1000 and 500.
                    while (batchIds.Any())
                    {
                        var oidsbatch = batchIds.Take(1000);
                        foreach (var pre in this.DataSpace.Session.Query<Produkt>().Where(x => oidsbatch.Contains(x.Oid)))
                        {
                            produkty.Add(pre.Oid, pre);
                        }

                        batchIds = batchIds.Except(oidsbatch).ToArray();
                    }

                    // Preloads the stock cards of the source warehouse for all the products at
                    // once, before the loop touches them line by line.
                    BLRezervace.DejBLRezervaci(this.DatovyProstor).PrednactiSkladoveKarty(doklad.ZeSkladu, produkty.Values);

                    foreach (var prevod in prevody)
                    {
                        var pohyb = doklad.PohybyProduktu.FirstOrDefault(x => x.Produkt?.Oid == prevod.Key);
                        if (pohyb == null)
                        {
                            // The new line is linked through its Doklad property and gets the
                            // movement kind whose code is "80". That kind is null if no such code
                            // exists.
                            pohyb = new PohybProduktu(doklad.Session)
                            {
                                Doklad = doklad,
                                DP = druhPohybu,
                                Produkt = produkty[prevod.Key]
                            };
                        }
                        // Example: Item1 = 10 and Item2 = 4 give Pozadovano 6 and Mnozstvi 10,
                        // with the note "rezervace 6 … | na sklad 4 …". The unit code is left
                        // blank when the line has no unit.
                        pohyb.Pozadovano = prevod.Value.Item1-prevod.Value.Item2;
                        pohyb.Mnozstvi = prevod.Value.Item1;

                        pohyb.Poznamka = $"rezervace {prevod.Value.Item1-prevod.Value.Item2} {pohyb.Jednotka?.Kod} | na sklad {prevod.Value.Item2} {pohyb.Jednotka?.Kod}";
                    }

                    doklad.PohybyProduktu.ResumeChangedEvents();
                    SupervisorCore.HideWaitForm();
                }
            }
        }

        /// <summary>
        /// The null checks cover calls made before GenerujMenu has created the buttons. The
        /// transfer button also needs both warehouses set, which matches the guard in
        /// nactipohybyPrevoduPodleDL.
        /// </summary>
        public override void PriAktualizaciMenu()
        {
            base.PriAktualizaciMenu();
            if (TlacitkoNactiNulovePolozky != null)
            {
                TlacitkoNactiNulovePolozky.Enabled = StavEditace == TypPraceSDatyEnum.Zalozeni || StavEditace == TypPraceSDatyEnum.Oprava;
            }
            if (TlacitkoNactiPodleKusovniku != null)
            {
                TlacitkoNactiPodleKusovniku.Enabled = StavEditace == TypPraceSDatyEnum.Zalozeni || StavEditace == TypPraceSDatyEnum.Oprava;
            }
            if (generujPrevod != null)
            {
                generujPrevod.Enabled = (StavEditace == TypPraceSDatyEnum.Zalozeni || StavEditace == TypPraceSDatyEnum.Oprava) && Doklad is Vydejka doklad && doklad.ZeSkladu != null && doklad.NaSklad != null;
            }
            if (TlacitkoNactiPodleObjednavky != null)
            {
                TlacitkoNactiPodleObjednavky.Enabled = (StavEditace == TypPraceSDatyEnum.Zalozeni || StavEditace == TypPraceSDatyEnum.Oprava) && Doklad != null;
            }
            if (tlacitkoRozpisNaSarze != null)
            {
                tlacitkoRozpisNaSarze.Enabled = StavEditace == TypPraceSDatyEnum.Zalozeni || StavEditace == TypPraceSDatyEnum.Oprava;
            }

        }

        /// <summary>
        /// Opens the zero-items dialog on the focused document, cast to Vydejka, with no OK button.
        /// Line change events are suspended until the dialog has been disposed.
        /// </summary>
        void TlacitkoNactiNulovePolozky_Clicked(object sender, EventArgs e)
        {
            Doklad.PohybyProduktu.SuspendChangedEvents();
            using (var dialog = new DialogNacteniNulovychPoloze())
            {
                dialog.DataSpace = DataSpace;
                dialog.IsNested = true;
                dialog.ShowOKButton = false;
                dialog.doklad = (Vydejka)FocusedDataObject;
                dialog.ShowDialog();
            }

            Doklad.PohybyProduktu.ResumeChangedEvents();
        }

        /// <summary>
        /// Works the same way as the zero-items action, but opens the dialog that loads lines from
        /// a bill of materials.
        /// </summary>
        void TlacitkoNactiPodleKusovniku_Clicked(object sender, EventArgs e)
        {
            Doklad.PohybyProduktu.SuspendChangedEvents();
            using (var dialog = new DialogNacteniZKusovniku())
            {
                dialog.DataSpace = DataSpace;
                dialog.IsNested = true;
                dialog.ShowOKButton = false;
                dialog.doklad = (Vydejka)FocusedDataObject;
                dialog.ShowDialog();
            }

            Doklad.PohybyProduktu.ResumeChangedEvents();
        }
    }
}
