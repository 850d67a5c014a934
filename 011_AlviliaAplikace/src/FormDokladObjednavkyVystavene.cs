/*
 * Form for an issued purchase order that adds action buttons to the base document form and fills
 * the order from outside data. GenerujMenu creates the buttons, and PriAktualizaciMenu enables
 * some of them by edit state. Closing, approving and cancelling share one pattern: in view mode
 * the handler makes DatovyProstor writable, locks the document, changes it, saves and restores
 * read-only; in edit or create mode it only changes the object in memory. Parameter properties
 * carry keys of stock cards, requests and received orders, which PoNacti imports once after
 * loading and then clears.
 */
using Torravio.Framework;
using Torravio.Framework.Application;
using DevExpress.Xpo;
using Alvilia.Aplikace.Forms;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Alvilia.Aplikace
{
    /// <summary>
    /// Typed to ObjednavkaVystavena, so Doklad in the handlers below is the issued order being
    /// shown or edited.
    /// </summary>
    public class FormDokladObjednavkyVystavene : FormDoklad<ObjednavkaVystavena>
    {
        /// <summary>
        /// The task may be omitted; it is passed unchanged to the base form.
        /// </summary>
        public FormDokladObjednavkyVystavene(AXFormTask task = null)
            : base(task)
        {
        }

        /// <summary>
        /// These fields stay null when GenerujMenu returns early, which is why PriAktualizaciMenu
        /// checks each one before use.
        /// </summary>
        AXMenuButton tlacitkoPrijemka;
        AXMenuButton tlacitkoNactiProdukty;
        AXMenuButton tlacitkoPrepracuj;
        AXMenuButton tlacitkoStrornuj;
        AXMenuButton tlacitkoSchvalit;
        AXMenuButton tlacitkoUzavri;

        public override void GenerujMenu()
        {
            base.GenerujMenu();

            // With Projekt2010 set, only the base menu is built and none of the buttons below
            // exist.
            if (SupervisorKlasikCore.Projekt2010)
            {
                return;
            }

            // Every button starts enabled; PriAktualizaciMenu later overrides this for the
            // receipt, load-products and close buttons.
            tlacitkoPrijemka = PridejTlacitkoAkce("Vystavit příjemku", tlacitkoPrijemka_Clicked);
            tlacitkoPrijemka.Enabled = true;
            tlacitkoPrijemka.ImageName = "Forward";

            tlacitkoNactiProdukty = PridejTlacitkoAkce("Načíst produkty", tlacitkoProdukty_Clicked);
            tlacitkoNactiProdukty.ImageName = "Download";
            tlacitkoNactiProdukty.Enabled = true;

            tlacitkoSchvalit = PridejTlacitkoAkce("Schvalit", tlacitkoSchvalit_Clicked, "Lock");
            tlacitkoSchvalit.Caption = "Schválit";
            tlacitkoSchvalit.ImageName = "CheckBox";
            tlacitkoSchvalit.Enabled = true;
            tlacitkoSchvalit.ImageVisibility = AXControl.AXImageVisibilityEnum.SmallWithoutText;

            tlacitkoPrepracuj = PridejTlacitkoAkce("Prepracovat", tlacitkoPrepracuj_Clicked, "Lock");
            tlacitkoPrepracuj.Caption = "Přepracovat";
            tlacitkoPrepracuj.ImageName = "Edit";
            tlacitkoPrepracuj.Enabled = true;

            tlacitkoUzavri = PridejTlacitkoAkce("Close", tlacitkoUzavri_Clicked, "Apply");
            tlacitkoUzavri.ImageName = "Apply";
            tlacitkoUzavri.Caption = "Uzavřít";
            tlacitkoUzavri.Enabled = true;
            tlacitkoPrepracuj.ImageVisibility = AXControl.AXImageVisibilityEnum.SmallWithoutText;

            tlacitkoStrornuj = PridejTlacitkoAkce("Stornovat", tlacitkoStornuj_Clicked, "Cancel");
            tlacitkoStrornuj.Caption = "Stornovat";
            tlacitkoStrornuj.Enabled = true;
            tlacitkoStrornuj.ImageVisibility = AXControl.AXImageVisibilityEnum.Any;

            // Kept in a local variable rather than a field, so PriAktualizaciMenu never disables
            // it and it stays enabled in every edit state.
            var tlacitkoRozbit = PridejTlacitkoAkce("Množství podle robota", ButtonRozbit_Clicked1);
            tlacitkoRozbit.Caption = "Množství podle robota";
            tlacitkoRozbit.ImageName = "cart";
            tlacitkoRozbit.Enabled = true;



        }

        /// <summary>
        /// Proposes order quantities for every stock card whose supplier is the order's subject,
        /// and writes them into the order's product requests.
        /// </summary>
        private void ButtonRozbit_Clicked1(object sender, EventArgs e)
        {
            try
            {
                // Works on FocusedDataObject, not on Doklad, and does nothing when that is not an
                // issued order.
                var OV = FocusedDataObject as ObjednavkaVystavena;

                if (OV != null)
                {
                    // A subject with no key (Oid of zero or less) or no subject at all skips the
                    // calculation, since the query filters by supplier key.
                    if (OV.Subjekt?.Oid > 0)
                    {
                        var vypocetRezervaci = BLRezervace.DejBLRezervaci(OV.Space);
                        // The user enters the coverage horizon in days, with 30 offered; a null or
                        // non-positive answer leaves the order untouched.
                        int? dny = DevExpress.XtraEditors.XtraInputBox.Show("Na kolik dnů?", "Dotaz", 30);
                        if (dny > 0 && vypocetRezervaci != null)
                        {
                            SupervisorCore.ShowWaitWindow("robot vybírá produkty k objednání...");

                            // The filter keeps cards with a positive shortfall: target =
                            // RobotMinimalniMnozstvi * dny / PocetDnuZasobyMin (0 when the minimum
                            // days are unset), shortfall = target + ordered − (balance + advised +
                            // in transit). Example: minimum 10, 15 days, dny 30 gives target 20;
                            // ordered 5, available 12 gives 13, so the card is kept.
                            var kand = OV.Session.Query<SkladovaKarta>()
                                .Where(x => x.Polozka.JeSkladovaPolozka &&
                                    x.Polozka.Dodavatel.Oid == OV.Subjekt.Oid &&
                                    (x.PocetDnuZasobyMin > 0 ? x.RobotMinimalniMnozstvi * dny / x.PocetDnuZasobyMin.Value : 0) + x.ObjednaneMnozstvi - (x.ZustatekMnozstvi + x.AvizoMnozstvi + x.NaCeste) > 0)
                                .Select(x => new
                                {
                                    produktoid = x.Polozka.Oid,
                                    skladoid = x.Sklad.Oid,
                                    objednano = x.ObjednaneMnozstvi,
                                    cilenazasoba = x.Polozka.CilenaZasoba,
                                    robot = x.Polozka.CilenaZasoba ?
                                        (x.PocetDnuZasobyMin > 0 ? x.RobotMinimalniMnozstvi * dny / x.PocetDnuZasobyMin.Value : 0) :
                                        0,
                                    kdispozici = x.ZustatekMnozstvi + x.AvizoMnozstvi + x.NaCeste
                                }).ToArray();

                            // Change events on the requests collection are suspended while many
                            // quantities are set, and resumed after the loop.
                            OV.PozadavkyNaProdukt.SuspendChangedEvents();

                            // In the projection robot is zero for items without CilenaZasoba, so
                            // such rows survive here only through a positive ordered quantity.
                            foreach (var y in kand.Where(x => x.robot > 0 || x.objednano > 0))
                            {
                                // Items without a target stock are ordered only when ordered
                                // exceeds available; then robot is 0 and the amount is ordered −
                                // available, e.g. 8 − 3 = 5.
                                if (y.cilenazasoba || y.objednano > y.kdispozici)
                                {
                                    // Rounding is delegated to SkladovaKarta and depends on
                                    // whether the item keeps a target stock; a result of zero or
                                    // less creates nothing.
                                    var mn = SkladovaKarta.ZaokrouhliMnozstviKObjednani(((y.robot ?? 0) + y.objednano - (double)y.kdispozici), y.cilenazasoba);
                                    if (mn > 0)
                                    {
                                        // A request is matched by product and warehouse key, so
                                        // the same product in two warehouses gets two separate
                                        // requests.
                                        var pod = OV.PozadavkyNaProdukt.FirstOrDefault(x => x.Produkt?.Oid == y.produktoid && x.Sklad?.Oid == y.skladoid);
                                        if (pod == null)
                                        {
                                            // A missing request is created in the order's session
                                            // with both references loaded by key from the query's
                                            // projection.
                                            pod = new PozadavekNaProdukt(OV.Session)
                                            {
                                                Doklad = OV,
                                                Produkt = OV.Session.GetObjectByKey<Produkt>(y.produktoid),
                                                Sklad = OV.Session.GetObjectByKey<Sklad>(y.skladoid)
                                            };
                                        }

                                        // The computed amount replaces any quantity already in a
                                        // matching request; it is not added to it.
                                        pod.Mnozstvi = mn;
                                    }
                                }
                            }

                            OV.PozadavkyNaProdukt.ResumeChangedEvents();
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                SupervisorCore.ShowException(ex);
            }
            finally
            {
                // Runs on every path, including the early exits where the wait window was never
                // shown.
                SupervisorCore.HideWaitForm();
            }

        }


        /// <summary>
        /// Only in view mode, creates a new receipt form and hands it this order's key so the
        /// receipt form can load lines from it.
        /// </summary>
        private void tlacitkoPrijemka_Clicked(object sender, EventArgs e)
        {
            if (StavEditace == TypPraceSDatyEnum.Zobrazeni && Doklad != null)
            {
                var f = ChovaniAplikace.ZalozData(this, typeof(Prijemka)) as FormDokladPrijemka;
                if (f != null)
                {
                    f.KliceObjednavekKNacteni = new int[] { Doklad.Oid };
                }
            }
        }

        /// <summary>
        /// Closes the order after the user confirms with OK.
        /// </summary>
        private void tlacitkoUzavri_Clicked(object sender, EventArgs e)
        {
            if (SupervisorCore.ShowDialogMessage("Opravdu si přejete uzavřít objednávku?", "Dotaz", SupervisorCore.AXDialogButtons.OkCancel) == SupervisorCore.AXDialogResultEnum.Ok)
            {
                if (Doklad != null)
                {
                    var OV = Doklad;
                    var chyba = "";
                    var bl = true;

                    if (StavEditace == TypPraceSDatyEnum.Zobrazeni)
                    {
                        // The data space is unlocked only for the lock-and-save sequence and set
                        // back to read-only after it, whether the lock succeeded or not.
                        DatovyProstor.ReadOnly = false;

                        if (OV.ZablokujKOprave())
                        {
                            // Save runs only when Uzavrit succeeds; Prerusit(false) follows in
                            // both cases, ending the temporary edit before the result message.
                            bl = OV.Uzavrit(ref chyba);

                            if (bl)
                            {
                                bl = Ulozit();
                            }

                            Prerusit(false);

                            if (!bl)
                            {
                                SupervisorCore.ShowDialogMessage($"Chyba při uzavření objednávky:{System.Environment.NewLine} {chyba}", "", SupervisorCore.AXDialogButtons.Ok);
                            }
                            else
                            {
                                SupervisorCore.ShowDialogMessage($"Doklad uzavřen.", "", SupervisorCore.AXDialogButtons.Ok, SupervisorCore.AXDialogIcons.Information);
                            }
                        }
                        else
                        {
                            SupervisorCore.ShowDialogMessage($"Chyba při uzavření:{System.Environment.NewLine}Objednávku se nepodařilo zablokovat k opravě", "", SupervisorCore.AXDialogButtons.Ok);
                        }

                        DatovyProstor.ReadOnly = true;
                    }
                    else if (StavEditace == TypPraceSDatyEnum.Oprava || StavEditace == TypPraceSDatyEnum.Zalozeni)
                    {
                        // In edit or create mode the close happens in memory only; it is persisted
                        // by the form's normal save.
                        if (!OV.Uzavrit(ref chyba))
                        {
                            SupervisorCore.ShowDialogMessage($"Chyba při stornu:{System.Environment.NewLine} {chyba}", "", SupervisorCore.AXDialogButtons.Ok);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Delegates product loading to NacteniProduktyDoOVAkce, passing this form; nothing happens
        /// without a document.
        /// </summary>
        private void tlacitkoProdukty_Clicked(object sender, EventArgs e)
        {
            if (Doklad != null)
            {
                new NacteniProduktyDoOVAkce().SpustAkci(this);
            }
        }

        /// <summary>
        /// Fills sales prices on the order, only while it is being edited or created.
        /// </summary>
        private void tlacitkoDoplneniCen_Clicked(object sender, EventArgs e)
        {
            if (StavEditace == TypPraceSDatyEnum.Oprava || StavEditace == TypPraceSDatyEnum.Zalozeni)
            {
                if (Doklad != null)
                {
                    Doklad.DoplnProdejniCeny();
                }
            }
        }

        /// <summary>
        /// Approves the order by setting Schvaleno, after a rights check on that property.
        /// </summary>
        private void tlacitkoSchvalit_Clicked(object sender, EventArgs e)
        {
            if (Doklad != null)
            {
                var OV = Doklad;
                var chyba = "";

                // The comparison with != true treats both false and null from HasDataRight as
                // missing rights.
                if (OV.DatovyProstor.GetIAXObjectRights(typeof(ObjednavkaVystavena)).HasDataRight(RightEnum.ReadWriteDelete, nameof(OV.Schvaleno), OV) != true)
                {
                    SupervisorCore.ShowDialogMessage("Nedostatečná práva ke  schválení objednávky.", "", SupervisorCore.AXDialogButtons.Ok);
                }
                else if (!OV.Schvaleno)
                {
                    if (StavEditace == TypPraceSDatyEnum.Zobrazeni)
                    {
                        DatovyProstor.ReadOnly = false;

                        // After a successful lock the flag is set and saved; unlike close and
                        // storno, Prerusit(false) runs here only when the save fails.
                        if (OV.ZablokujKOprave())
                        {
                            OV.Schvaleno = true;

                            if (!Ulozit())
                            {
                                Prerusit(false);
                                SupervisorCore.ShowDialogMessage($"Chyba při schválení:{System.Environment.NewLine} {chyba}", "", SupervisorCore.AXDialogButtons.Ok);
                            }
                        }
                        else
                        {
                            SupervisorCore.ShowDialogMessage($"Chyba při schválení:{System.Environment.NewLine}Objednávku se nepodařilo schválení", "", SupervisorCore.AXDialogButtons.Ok);
                        }

                        DatovyProstor.ReadOnly = true;
                    }
                    else if (StavEditace == TypPraceSDatyEnum.Oprava || StavEditace == TypPraceSDatyEnum.Zalozeni)
                    {
                        // In edit or create mode approval only sets the flag; the normal save
                        // persists it.
                        OV.Schvaleno = true;
                    }
                }
                else
                {
                    SupervisorCore.ShowDialogMessage($"Doklad už je schválen.", "", SupervisorCore.AXDialogButtons.Ok);
                }
            }
        }

        private void tlacitkoPrepracuj_Clicked(object sender, EventArgs e)
        {
        }

        /// <summary>
        /// Cancels (storno) the order using the same lock, change, save and Prerusit sequence as
        /// closing.
        /// </summary>
        private void tlacitkoStornuj_Clicked(object sender, EventArgs e)
        {
            if (Doklad != null)
            {
                var OV = Doklad;
                var chyba = "";
                var bl = true;

                if (StavEditace == TypPraceSDatyEnum.Zobrazeni)
                {
                    DatovyProstor.ReadOnly = false;

                    if (OV.ZablokujKOprave())
                    {
                        bl = OV.Stornovat(ref chyba);

                        if (bl)
                        {
                            bl = Ulozit();
                        }

                        Prerusit(false);

                        if (!bl)
                        {
                            SupervisorCore.ShowDialogMessage($"Chyba při stornu:{System.Environment.NewLine} {chyba}", "", SupervisorCore.AXDialogButtons.Ok);
                        }
                        else
                        {
                            SupervisorCore.ShowDialogMessage($"Doklad stornován.", "", SupervisorCore.AXDialogButtons.Ok, SupervisorCore.AXDialogIcons.Information);
                        }
                    }
                    else
                    {
                        SupervisorCore.ShowDialogMessage($"Chyba při stornu:{System.Environment.NewLine}Objednávku se nepodařilo zablokovat k opravě", "", SupervisorCore.AXDialogButtons.Ok);
                    }

                    DatovyProstor.ReadOnly = true;
                }
                else if (StavEditace == TypPraceSDatyEnum.Oprava || StavEditace == TypPraceSDatyEnum.Zalozeni)
                {
                    // In edit mode only the in-memory storno is attempted, and its error text is
                    // shown if it fails.
                    if (!OV.Stornovat(ref chyba))
                    {
                        SupervisorCore.ShowDialogMessage($"Chyba při stornu:{System.Environment.NewLine} {chyba}", "", SupervisorCore.AXDialogButtons.Ok);
                    }
                }
            }
        }

        /// <summary>
        /// Receipts can be issued only from a saved order in view mode, while loading products and
        /// closing are offered only during editing or creation.
        /// </summary>
        public override void PriAktualizaciMenu()
        {
            base.PriAktualizaciMenu();
            if (tlacitkoPrijemka != null)
            {
                tlacitkoPrijemka.Enabled = StavEditace == TypPraceSDatyEnum.Zobrazeni;
            }
            if (tlacitkoNactiProdukty != null)
            {
                tlacitkoNactiProdukty.Enabled = StavEditace == TypPraceSDatyEnum.Oprava || StavEditace == TypPraceSDatyEnum.Zalozeni;
            }
            if (tlacitkoUzavri != null)
            {
                tlacitkoUzavri.Enabled = StavEditace == TypPraceSDatyEnum.Oprava || StavEditace == TypPraceSDatyEnum.Zalozeni;
            }
        }

        /// <summary>
        /// Backing field for the stock-card keys, each key paired with a numeric value.
        /// </summary>
        Dictionary<int, double> _KliceSkladovýchKaretKNacteni;
        [Parameter]
        public Dictionary<int, double> KliceSkladovýchKaretKNacteni
        {
            get
            {
                return _KliceSkladovýchKaretKNacteni;
            }
            // Setting the keys imports them at once when a document exists; NactiSkladoveKarty
            // then assigns null, re-entering this setter, which stops at the null check. Without a
            // document the keys stay stored for PoNacti.
            set
            {
                _KliceSkladovýchKaretKNacteni = value;
                NactiSkladoveKarty();
            }
        }

        /// <summary>
        /// Request keys can be set only from within the same assembly and are consumed by
        /// NactiPozadavky.
        /// </summary>
        [Parameter]
        public IEnumerable<global::Torravio.Framework.IAXDataDescription> KlicePozadavkuKNacteni
        {
            get;
            internal set;
        }

        [Parameter]
        public IEnumerable<global::Torravio.Framework.IAXDataDescription> KliceObjednavekKNacteni
        {
            get;
            set;
        }

        /// <summary>
        /// Imports movements from the stored stock-card keys into the document and clears them, so
        /// a second call does nothing.
        /// </summary>
        private void NactiSkladoveKarty()
        {
            if (KliceSkladovýchKaretKNacteni != null)
            {
                if (Doklad != null)
                {
                    SupervisorCore.ShowWaitWindow("načítám produkty k objednání ...");
                    Doklad.NactiPohybyZeSkladovychKaret(KliceSkladovýchKaretKNacteni);
                    KliceSkladovýchKaretKNacteni = null;
                    SupervisorCore.HideWaitForm();
                }
            }
        }


        /// <summary>
        /// After the base load, imports run in a fixed order: stock cards, then received orders,
        /// then requests; each source is cleared after use.
        /// </summary>
        public override void PoNacti()
        {
            base.PoNacti();
            NactiSkladoveKarty();
            NactiObjednavkyDosle();
            NactiPozadavky();
        }

        /// <summary>
        /// Loads lines from received orders whose keys were passed in; it expects Doklad to be
        /// loaded.
        /// </summary>
        private void NactiObjednavkyDosle()
        {
            if (KliceObjednavekKNacteni != null)
            {
                var chyba = "";
                // Each key is cast to int; the import reports problems through the ref string
                // rather than by returning a result.
                Doklad.NactiZObjednavekDoslych(KliceObjednavekKNacteni.Select(x => (int)x.Key).ToList(), ref chyba);
                KliceObjednavekKNacteni = null;
                // An error text that is empty or only whitespace is treated as success and shows
                // no dialog.
                if (!string.IsNullOrWhiteSpace(chyba))
                {
                    SupervisorCore.ShowDialogMessage(chyba, "", SupervisorCore.AXDialogButtons.Ok);
                }
            }
        }

        /// <summary>
        /// Loads lines from product requests by key, clears the keys and shows any error text, like
        /// NactiObjednavkyDosle.
        /// </summary>
        private void NactiPozadavky()
        {
            if (KlicePozadavkuKNacteni != null)
            {
                var chyba = "";
                Doklad.NactiZPozadavku(KlicePozadavkuKNacteni.Select(x => (int)x.Key).ToList(), ref chyba);
                KlicePozadavkuKNacteni = null;
                if (!string.IsNullOrWhiteSpace(chyba))
                {
                    SupervisorCore.ShowDialogMessage(chyba, "", SupervisorCore.AXDialogButtons.Ok);
                }
            }
        }



    }
}
