/*
 * Edits an offer document and adds menu actions around it: importing, loading from orders, issuing
 * an order, creating a business or service order, approving and cancelling. GenerujMenu creates
 * the buttons and wires them to the handlers, and PriAktualizaciMenu switches them on or off from
 * the current editing mode (StavEditace) and the offer's state. Handlers that act from display
 * mode clear DatovyProstor.ReadOnly, lock the offer, change and save it, call Prerusit(false) and
 * then set ReadOnly back. RozhodniOStavu decides whether a requested edit may go ahead or falls
 * back to display.
 */
using System;
using Torravio.Framework;
using Torravio.Framework.Application;
using static Torravio.Framework.SupervisorCore;
using DevExpress.Xpo;
using Alvilia.Aplikace.Forms;

namespace Alvilia.Aplikace
{
    /// <summary>
    /// Úprava dokladu a souvisejících objektů
    /// </summary>
    public class FormDokladNabidka : FormDoklad<Nabidka>
    {
        #region Menu tlačítka

        /// <summary>
        /// Menu buttons filled in by GenerujMenu. The five created inside its Projekt2010 check
        /// stay null when that flag is set, which is why PriAktualizaciMenu null-checks each one.
        /// </summary>
        AXMenuButton tlacitkoObjednavka;
        AXMenuButton tlacitkoStrornuj;
        AXMenuButton tlacitkoSchvalit;
        AXMenuButton tlacitkoZakazka;
        AXMenuButton tlacitkoSerZakazka;
        AXMenuButton tlacitkoNactiZObjednavek;
        AXMenuButton tlacitkoImport;

        #endregion

        /// <summary>
        /// Inicializuje novou instanci třídy <see cref="FormDokladNabidka"/>.
        /// </summary>
        public FormDokladNabidka(AXFormTask task = null) : base(task)
        {
        }

        /// <summary>
        /// Opens a new business order (ObchodniZakazka) linked to this offer. The offer must be
        /// saved first, so a pending edit is saved or the handler gives up.
        /// </summary>
        private void tlacitkoZakazka_Clicked(object sender, EventArgs e)
        {
            // Stays true in display mode. It turns false when the user declines the save or Ulozit
            // fails.
            bool ulozitNabidku = true;
            if (StavEditace != TypPraceSDatyEnum.Zobrazeni)
            {
                if (SupervisorCore.ShowDialogMessage("Před vytvořením zakázky je třeba nabídku uložit, přejete si nabídku uložit?", "", AXDialogButtons.YesNo) == AXDialogResultEnum.Yes)
                {
                    if (!Ulozit()) ulozitNabidku = false;
                }
                else
                {
                    ulozitNabidku = false;
                }
            }

            // The save result is checked only after the detail form is obtained. So a declined or
            // failed save can still show the existing-order question before the handler returns.
            Nabidka doklad = Doklad;
            if (doklad != null)
            {
                // A second order for the same offer is allowed, but only after the user confirms.
                if (doklad.Zakazka != null)
                    if (SupervisorCore.ShowDialogMessage("Pro nabídku již existuje zakázka " + doklad.Zakazka.ThisString + ", opravdu pokračovat a založit novou zakázku?", "", AXDialogButtons.YesNo) == AXDialogResultEnum.No) return;

                FormDoklad formDetailu = ChovaniAplikace.DejFormDetailu(this, typeof(ObchodniZakazka)) as FormDoklad;
                if (formDetailu != null)
                {
                    if (!ulozitNabidku) return;
                    // Picks the default series for the current accounting year. If there is none,
                    // Poridit is skipped and the form is shown without starting a new record.
                    RadaDokladu rada = RadaDokladu.DejVychoziRadu(typeof(ObchodniZakazka), UcetniRok.AktualniRok, TypPraceSDatyEnum.Zalozeni, DataSpace);
                    if (rada != null)
                        formDetailu.Poridit(rada, 0, null);
                    ObchodniZakazka zakazka = formDetailu.FocusedDataObject as ObchodniZakazka;
                    if (zakazka != null)
                        zakazka.Nabidka = zakazka.Session.GetObjectByKey<Nabidka>(doklad.Oid);
                    formDetailu.Show();
                    // The offer form goes back to display mode after the order form opens.
                    if (StavEditace != TypPraceSDatyEnum.Zobrazeni)
                        Zobrazit();
                }
            }
        }

        /// <summary>
        /// Same flow as the business order, but for a service order (ServisniZakazka). It also
        /// copies the offer's priority.
        /// </summary>
        private void tlacitkoSerZakazka_Clicked(object sender, EventArgs e)
        {
            bool ulozitNabidku = true;
            if (StavEditace != TypPraceSDatyEnum.Zobrazeni)
            {

                if (SupervisorCore.ShowDialogMessage("Před vytvořením zakázky je třeba nabídku uložit, přejete si nabídku uložit?", "", AXDialogButtons.YesNo) == AXDialogResultEnum.Yes)
                {
                    if (!Ulozit()) ulozitNabidku = false;
                }
                else
                {
                    ulozitNabidku = false;
                }
            }

            Nabidka doklad = Doklad;
            if (doklad != null)
            {
                if (doklad.Zakazka != null)
                    if (SupervisorCore.ShowDialogMessage("Pro nabídku již existuje zakázka " + doklad.Zakazka.ThisString + ", opravdu pokračovat a založit novou zakázku?", "", AXDialogButtons.YesNo) == AXDialogResultEnum.No) return;

                FormDoklad formDetailu = ChovaniAplikace.DejFormDetailu(this, typeof(ServisniZakazka)) as FormDoklad;
                if (formDetailu != null)
                {
                    if (!ulozitNabidku) return;
                    RadaDokladu rada = RadaDokladu.DejVychoziRadu(typeof(ServisniZakazka), UcetniRok.AktualniRok, TypPraceSDatyEnum.Zalozeni, DataSpace);
                    if (rada != null)
                        formDetailu.Poridit(rada, 0, null);
                    ServisniZakazka zakazka = formDetailu.FocusedDataObject as ServisniZakazka;
                    if (zakazka != null)
                    {
                        zakazka.Nabidka = zakazka.Session.GetObjectByKey<Nabidka>(doklad.Oid);
                        // The priority is re-read by Oid in the order's session for the same
                        // reason as the offer. A null priority is simply not copied.
                        Priorita priorita = doklad.Priorita;
                        if (priorita != null)
                            zakazka.Priorita2 = zakazka.Session.GetObjectByKey<Priorita>(priorita.Oid);
                    }
                    formDetailu.Show();
                    if (StavEditace != TypPraceSDatyEnum.Zobrazeni)
                        Zobrazit();
                }
            }
        }

        /// <summary>
        /// Vygeneruje a doplní na formulář tlačítka (menu).
        /// </summary>
        public override void GenerujMenu()
        {
            // Base menu items come first, and the offer-specific actions are appended after them.
            base.GenerujMenu();

            // The five document-flow actions (load, import, issue order, business order, service
            // order) exist only when Projekt2010 is false.
            if (!SupervisorKlasikCore.Projekt2010)
            {
                tlacitkoNactiZObjednavek = PridejTlacitkoAkce("NacistZObjednavky", nactiZObjednavek_Clicked);
                tlacitkoNactiZObjednavek.ImageName = "Backward";
                tlacitkoNactiZObjednavek.Caption = "Načíst z objednávky";

                tlacitkoImport = PridejTlacitkoAkce(nameof(tlacitkoImport), import_clicked);
                tlacitkoImport.ImageVisibility = AXControl.AXImageVisibilityEnum.Any;
                tlacitkoImport.ImageName = "Download";
                tlacitkoImport.Caption = "Import nabídky";
                tlacitkoImport.Enabled = true;

                tlacitkoObjednavka = PridejTlacitkoAkce("VystavitOD", tlacitkoObjednavka_Clicked);
                tlacitkoObjednavka.Enabled = true;
                tlacitkoObjednavka.Caption = "Vystavit objednávku";
                tlacitkoObjednavka.ImageName = "Forward";

                tlacitkoZakazka = PridejTlacitkoAkce("VystavitZAK", tlacitkoZakazka_Clicked);
                tlacitkoZakazka.Enabled = true;
                tlacitkoZakazka.Caption = "Založit zakázku";
                tlacitkoZakazka.ImageName = "Forward";

                tlacitkoSerZakazka = PridejTlacitkoAkce("VystavitSERZAK", tlacitkoSerZakazka_Clicked);
                tlacitkoSerZakazka.Enabled = true;
                tlacitkoSerZakazka.Caption = "Založit servis";
                tlacitkoSerZakazka.ImageName = "Forward";
            }

            // Approve starts disabled. PriAktualizaciMenu enables it only in display mode and only
            // for an offer whose Stav has SystemovyStav EDI_NaJihlavu.
            tlacitkoSchvalit = PridejTlacitkoAkce("Schvalit", schvalit_Clicked, "Lock");
            tlacitkoSchvalit.Caption = "Schválit";
            tlacitkoSchvalit.ImageName = "CheckBox";
            tlacitkoSchvalit.Enabled = false;
            tlacitkoSchvalit.ImageVisibility = AXControl.AXImageVisibilityEnum.None;

            tlacitkoStrornuj = PridejTlacitkoAkce("Cancel", tlacitkoStornuj_Clicked, "Cance");
            tlacitkoStrornuj.ImageName = "Cancel";
            tlacitkoStrornuj.Caption = "Stornovat";
            tlacitkoStrornuj.Enabled = true;
            tlacitkoStrornuj.ImageVisibility = AXControl.AXImageVisibilityEnum.None;
        }

        /// <summary>
        /// Runs the document import for the current offer. Validation exceptions are logged at
        /// Information severity and shown as a plain message. Any other exception goes through
        /// ShowException.
        /// </summary>
        void import_clicked(object sender, EventArgs e)
        {
            try
            {
                ChovaniDokladu.ImportDokladu(Doklad);
            }
            catch (AXValidationException vex)
            {
                SupervisorCore.LogException(vex, LogSeverityEnum.Information);
                SupervisorCore.ShowDialogMessage(vex.Message, "");
            }
            catch (Exception ex)
            {
                SupervisorCore.ShowException(ex);
            }
        }

        /// <summary>
        /// Runs only while the offer is being edited or created and one is loaded. In display mode
        /// the click does nothing.
        /// </summary>
        void nactiZObjednavek_Clicked(object sender, EventArgs e)
        {
            if (StavEditace == TypPraceSDatyEnum.Oprava
                || StavEditace == TypPraceSDatyEnum.Zalozeni)
            {
                if (Doklad != null)
                    new NacteniObjednavekDoNabidekAkce().SpustAkci(this);
            }
        }

        /// <summary>
        /// Nastaví režim dostupnosti tlačítek v menu (metoda je volaná po úpravách v DS nebo na GUI).
        /// </summary>
        public override void PriAktualizaciMenu()
        {
            // The null checks cover the buttons that GenerujMenu leaves uncreated. Load and import
            // are tied to edit/create mode, while issuing an order and cancelling need display
            // mode.
            base.PriAktualizaciMenu();
            if (tlacitkoNactiZObjednavek != null)
                tlacitkoNactiZObjednavek.Enabled = StavEditace == TypPraceSDatyEnum.Oprava || StavEditace == TypPraceSDatyEnum.Zalozeni;
            if (tlacitkoImport != null)
                tlacitkoImport.Enabled = StavEditace == TypPraceSDatyEnum.Oprava || StavEditace == TypPraceSDatyEnum.Zalozeni;
            if (tlacitkoObjednavka != null)
                tlacitkoObjednavka.Enabled = StavEditace == TypPraceSDatyEnum.Zobrazeni;
            if (tlacitkoSchvalit != null)
                tlacitkoSchvalit.Enabled = StavEditace == TypPraceSDatyEnum.Zobrazeni && Doklad != null && Doklad.Stav != null && Doklad.Stav.SystemovyStav == SystemoveStavNabidkyEnum.EDI_NaJihlavu;
            if (tlacitkoStrornuj != null)
                tlacitkoStrornuj.Enabled = Doklad != null && StavEditace == TypPraceSDatyEnum.Zobrazeni;
        }

        /// <summary>
        /// Approves the offer. From display mode it does its own lock, approve, save and leave-edit
        /// cycle. In edit or create mode it only calls Schvalit and leaves saving to the user.
        /// </summary>
        private void schvalit_Clicked(object sender, EventArgs e)
        {
            if (Doklad != null)
            {
                Nabidka doklad = Doklad;
                string hlaska = "";
                bool vyhovelo = true;
                if (StavEditace == TypPraceSDatyEnum.Zobrazeni)
                {
                    // The data space must be writable for ZablokujKOprave, Schvalit and Ulozit to
                    // change the offer.
                    DatovyProstor.ReadOnly = false;
                    if (doklad.ZablokujKOprave())
                    {
                        // Ulozit runs only when Schvalit succeeds. The message comes from hlaska,
                        // which Schvalit fills on failure.
                        vyhovelo = doklad.Schvalit(ref hlaska);
                        if (vyhovelo)
                            vyhovelo = Ulozit();

                        // Ends the temporary edit whether or not approval succeeded, so the form
                        // returns to display either way.
                        Prerusit(false);
                        if (!vyhovelo)
                            SupervisorCore.ShowDialogMessage("Chyba při schválení:" + Environment.NewLine + " " + hlaska, "", AXDialogButtons.Ok, AXDialogIcons.Warning);
                        else
                            SupervisorCore.ShowDialogMessage("Nabídka schválena.", "", AXDialogButtons.Ok, AXDialogIcons.Information);
                    }
                    else
                    {
                        SupervisorCore.ShowDialogMessage("Chyba při schválení:" + Environment.NewLine + "Nabídku se nepodařilo zablokovat", "", AXDialogButtons.Ok, AXDialogIcons.Warning);
                    }

                    // Reached on both the locked and the lock-failed paths, so ReadOnly is
                    // restored before returning.
                    DatovyProstor.ReadOnly = true;
                    return;
                }

                // Here the form is already editing, so no lock or save is done and the approval
                // stays unsaved in the form.
                if (StavEditace == TypPraceSDatyEnum.Oprava || StavEditace == TypPraceSDatyEnum.Zalozeni)
                {
                    if (!doklad.Schvalit(ref hlaska))
                    {
                        SupervisorCore.ShowDialogMessage("Chyba při rezervaci:" + Environment.NewLine + " " + hlaska, "", AXDialogButtons.Ok, AXDialogIcons.Warning);
                        return;
                    }
                    SupervisorCore.ShowDialogMessage("Doklad schválen.", "", AXDialogButtons.Ok, AXDialogIcons.Information);
                }
            }
        }

        /// <summary>
        /// Doplní objekty (sama neměni režim formuláře).
        /// </summary>
        protected override TypPraceSDatyEnum RozhodniOStavu(TypPraceSDatyEnum seStavem, out string hlaska)
        {
            // Focuses the first object of the collection before the decision, so Doklad refers to
            // that object.
            Collection.SetFocusedObjectFirstFromCollection();
            UpdateCaption();

            // Only a base decision of Oprava is refined. Any other result, or a missing offer, is
            // returned unchanged.
            TypPraceSDatyEnum rozhodnuto = base.RozhodniOStavu(seStavem, out hlaska);
            if (rozhodnuto == TypPraceSDatyEnum.Oprava && Doklad != null)
            {
                Nabidka doklad = Doklad;
                // These states allow editing as they are. They are tested before the ordering
                // comparison below, so they stay editable whatever their enum values.
                if (doklad.SystemovyStav == SystemoveStavNabidkyEnum.Zápis
                    || doklad.SystemovyStav == SystemoveStavNabidkyEnum.Neurčeno
                    || doklad.SystemovyStav == SystemoveStavNabidkyEnum.Zrušeno
                    || doklad.SystemovyStav == SystemoveStavNabidkyEnum.EDI_NaJihlavu
                    || doklad.SystemovyStav == SystemoveStavNabidkyEnum.EDI_NevalidniDataJSON) 
                    return rozhodnuto;

                // Relies on enum order. Every state at or above Odeslano blocks editing, and the
                // message names the state's Nazev.
                if (doklad.SystemovyStav >= SystemoveStavNabidkyEnum.Odeslano)
                {
                    hlaska = string.Format("Doklad ve stavu {0}{1}již nelze opravit.", doklad.Stav.Nazev, Environment.NewLine);
                    return TypPraceSDatyEnum.Zobrazeni;
                }

                Collection.SetFocusedObjectFirstFromCollection();
                SystemoveStavNabidkyEnum puvodniStav = doklad.SystemovyStav;
                string hlaskaPrep = "";
                // Any other state must be reworked through Prepracovat before editing. If that
                // fails, the form stays in display mode with an error text.
                if (!doklad.Prepracovat(ref hlaskaPrep))
                {
                    hlaska = "Chyba:" + Environment.NewLine + " " + hlaskaPrep;
                    rozhodnuto = TypPraceSDatyEnum.Zobrazeni;
                }

            }

            return rozhodnuto;
        }

        /// <summary>
        /// Cancels the offer with the same two paths as approval. The second argument of Stornovat
        /// is passed as true in both.
        /// </summary>
        private void tlacitkoStornuj_Clicked(object sender, EventArgs e)
        {
            if (Doklad != null)
            {
                Nabidka doklad = Doklad;
                string z = "";
                bool vyhovelo = true;
                if (StavEditace == TypPraceSDatyEnum.Zobrazeni)
                {
                    // As in approval, the lock, cancel, save and Prerusit(false) steps run on a
                    // temporarily writable data space. ReadOnly is restored on every path through
                    // this block.
                    DatovyProstor.ReadOnly = false;
                    if (doklad.ZablokujKOprave())
                    {
                        vyhovelo = doklad.Stornovat(ref z, true);
                        if (vyhovelo)
                            vyhovelo = Ulozit();

                        Prerusit(false);
                        if (!vyhovelo)
                            SupervisorCore.ShowDialogMessage("Chyba při stornu:" + Environment.NewLine + " " + z);
                        else
                            SupervisorCore.ShowDialogMessage("Doklad stornován.", "", AXDialogButtons.Ok, AXDialogIcons.Information);
                    }
                    else
                    {
                        SupervisorCore.ShowDialogMessage("Chyba při stornu:" + Environment.NewLine + "Nabídku se nepodařilo zablokovat k opravě");
                    }

                    DatovyProstor.ReadOnly = true;
                    return;
                }

                // While editing, the cancel is applied to the object in the form without saving.
                // Only a failure is reported.
                if (StavEditace == TypPraceSDatyEnum.Oprava || StavEditace == TypPraceSDatyEnum.Zalozeni)
                {
                    if (!doklad.Stornovat(ref z, true))
                        SupervisorCore.ShowDialogMessage("Chyba při stornu:" + Environment.NewLine + " " + z);
                }
            }
        }

        /// <summary>
        /// Fills in selling prices through DoplnProdejniCeny. It acts only while editing or
        /// creating.
        /// </summary>
        private void tlacitkodoplneniCen_Clicked(object sender, EventArgs e)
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
        /// Opens an incoming-order form and prefills it from this offer. It acts only in display
        /// mode with an offer loaded.
        /// </summary>
        private void tlacitkoObjednavka_Clicked(object sender, EventArgs e)
        {
            if (StavEditace == TypPraceSDatyEnum.Zobrazeni && Doklad != null)
            {
                IAXInteractive iObjednavka = ChovaniAplikace.DejFormDetailuAUkaz(this, typeof(ObjednavkaDosla));
                if (iObjednavka is FormDokladObjednavkyDosle)
                {
                    FormDokladObjednavkyDosle objednavka = (FormDokladObjednavkyDosle)iObjednavka;

                    // The form takes offer keys as an array. Here it holds just this offer's Oid,
                    // and NactiNabidky reads it after the keys are set.
                    int[] t = { Doklad.Oid };
                    objednavka.KliceNabidekNacteni = t;
                    objednavka.NactiNabidky();
                    RadaDokladu rada = null;
                    // The delivery-note series code comes from the offer's template, but only when
                    // that template is a SablonaObjednavkaDosla.
                    if (Doklad?.Sablona != null && Doklad.Sablona is SablonaObjednavkaDosla)
                    {
                        string shortName = ((SablonaObjednavkaDosla)Doklad.Sablona).KodRadyDLHodnota;
                        rada = RadaDokladu.DejRadu(typeof(DodaciList), UcetniRok.AktualniRok, shortName, DataSpace);
                    }
                    // When no series is found by that code, or the template gives none, the new
                    // order is started with a null series.
                    if (rada == null)
                    {
                        objednavka.Poridit(null, 0);
                        return;
                    }
                    objednavka.Poridit(rada, 0);
                }
            }
        }
    }
}
