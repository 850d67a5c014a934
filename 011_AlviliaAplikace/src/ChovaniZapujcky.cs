/*
 * Adds Zapujcka-specific actions to the record menus and carries each one out: signing, the
 * handover and return protocols, taking a deposit, settlement, bulk settlement, cancelling and
 * redoing a settlement, shifting the planned end, and two administrator tools. DejMenuAkci picks
 * the buttons from the form type, the PujcovnaProtokoly setting and the user's role, and every
 * handler starts again from the menu item's form and its focused or selected records. Handlers
 * that change data open their own DatovyProstor, load the Zapujcka or DokladZapujcky again by Oid
 * in that session, edit delivery notes, invoices and cash documents there, and then save or cancel
 * the whole space. The storno and correction paths share helpers that reject an invoice that is
 * already posted or falls in a closed VAT month. Card amounts for the payment terminal are only
 * collected during the data work and are sent after the data space is disposed and the list is
 * reloaded.
 */
using Torravio.Framework;
using Torravio.Framework.Application;
using Torravio.Graphics;
using DevExpress.Xpo;
using DevExpress.XtraEditors;
using Alvilia.Aplikace.Forms;
using System;
using System.Collections.Generic;
using System.Linq;
using DevExpress.Data.Filtering;
using static Torravio.Framework.SupervisorCore;
using System.Threading.Tasks;
using System.Linq.Expressions;
using System.IO;

namespace Alvilia.Aplikace
{
    /// <summary>
    /// The class is marked with AXProxy for Zapujcka and extends ChovaniZakazky, whose menu, lookup
    /// setup and VyfakturujZakazku it overrides or extends.
    /// </summary>
    [AXProxy(typeof(Zapujcka))]
    public class ChovaniZapujcky : ChovaniZakazky
    {
        /// <summary>
        /// Builds the action menu by taking the base list and appending buttons, each bound to the
        /// current form and to one handler of this class. The set depends on the form type and
        /// settings. For example, an administrator on a FormKniha with PujcovnaProtokoly on gets
        /// ten extra buttons (handover, deposit, return, settle, bulk settle, storno, correction,
        /// period shift, check, link repair). A non-administrator on a FormKniha with protocols off
        /// gets six. Signing only appears on a FormDoklad.
        /// </summary>
        public override List<AXMenuItem> DejMenuAkci(IAXInteractive proPrvek)
        {
            var viditelneAkce = base.DejMenuAkci(proPrvek);

            // A missing role counts as not administrator. The flag only hides the last two
            // buttons; their handlers check the role again through
            // JeMozneSpustitAdministratorskouAkci.
            bool jeAdmin = Role.RolePrihlasenehouzivatele?.JeAdministrator == true;

            // The signature button is offered only on the detail form, because SignButton_Clicked
            // needs a FormDoklad with a focused Zapujcka that it can save.
            if (proPrvek.Form is Alvilia.Aplikace.Forms.FormDoklad)
            {
                AXMenuButton setakButton = new AXMenuButton(proPrvek.Form, null);
                setakButton.Caption = SupervisorCore.Translate("Podepsat");
                setakButton.ImageName = "icon%20builder/security_fingerprint";
                setakButton.BeginGroup = true;
                setakButton.Clicked += SignButton_Clicked;
                setakButton.Enabled = true;
                viditelneAkce.Add(setakButton);
            }


            // PujcovnaProtokoly controls both protocol buttons (handover here and return below);
            // with it off, neither appears on any form.
            if (SupervisorKlasikCore.Nastaveni.PujcovnaProtokoly)
            {
                if (proPrvek.Form is Alvilia.Aplikace.Forms.FormKniha || proPrvek.Form is Alvilia.Aplikace.Forms.FormDoklad)
                {
                    AXMenuButton prikazButton = new AXMenuButton(proPrvek.Form, null);
                    prikazButton.Caption = SupervisorCore.Translate("Protokol předání");
                    prikazButton.ImageName = "DrillDown";
                    prikazButton.Clicked += ButPredani_Clicked;
                    prikazButton.Enabled = true;
                    prikazButton.BeginGroup = true;

                    viditelneAkce.Add(prikazButton);
                }
            }

            // The deposit action appears on both the list and the detail form, and does not depend
            // on the protocol setting.
            if (proPrvek.Form is Alvilia.Aplikace.Forms.FormKniha || proPrvek.Form is Alvilia.Aplikace.Forms.FormDoklad)
            {
                AXMenuButton vyuctovatButton = new AXMenuButton(proPrvek.Form, null);
                vyuctovatButton.Caption = SupervisorCore.Translate("Převzetí jistiny,smlouva a uzavřít");
                vyuctovatButton.ImageName = "Currency";
                vyuctovatButton.Clicked += PrevzitJistinuButton_Clicked;
                vyuctovatButton.Enabled = true;

                viditelneAkce.Add(vyuctovatButton);
            }


            if (SupervisorKlasikCore.Nastaveni.PujcovnaProtokoly)
            {
                if (proPrvek.Form is Alvilia.Aplikace.Forms.FormKniha || proPrvek.Form is Alvilia.Aplikace.Forms.FormDoklad)
                {
                    AXMenuButton prikazButton = new AXMenuButton(proPrvek.Form, null);
                    prikazButton.Caption = SupervisorCore.Translate("Protokol vrácení");
                    prikazButton.ImageName = "MoveDown";
                    prikazButton.Clicked += ButVraceni_Clicked;
                    prikazButton.Enabled = true;

                    viditelneAkce.Add(prikazButton);
                }
            }

            // Single-record settlement; VyuctovatButton_Clicked works on the focused record only,
            // even when more rows are selected.
            if (proPrvek.Form is Alvilia.Aplikace.Forms.FormKniha || proPrvek.Form is Alvilia.Aplikace.Forms.FormDoklad)
            {
                AXMenuButton vyuctovatButton = new AXMenuButton(proPrvek.Form, null);
                vyuctovatButton.Caption = SupervisorCore.Translate("Vyúčtovat");
                vyuctovatButton.ImageName = "Forward";
                vyuctovatButton.Clicked += VyuctovatButton_Clicked;
                vyuctovatButton.Enabled = true;

                viditelneAkce.Add(vyuctovatButton);
            }

            // Bulk settlement uses the same icon as single settlement but passes every selected
            // key to a separate task form.
            if (proPrvek.Form is Alvilia.Aplikace.Forms.FormKniha || proPrvek.Form is Alvilia.Aplikace.Forms.FormDoklad)
            {
                AXMenuButton vyuctovatButton = new AXMenuButton(proPrvek.Form, null);
                vyuctovatButton.Caption = SupervisorCore.Translate("Hromadné vyúčtování");
                vyuctovatButton.ImageName = "Forward";
                vyuctovatButton.Clicked += VyuctovatNovaUlohaButton_Clicked;
                vyuctovatButton.Enabled = true;

                viditelneAkce.Add(vyuctovatButton);
            }
            // Storno and correction are added together under the same form condition, and both go
            // through the display-mode check in JeMozneSpustitAkciVyuctovani.
            if (proPrvek.Form is Alvilia.Aplikace.Forms.FormKniha || proPrvek.Form is Alvilia.Aplikace.Forms.FormDoklad)
            {
                AXMenuButton stornovat = new AXMenuButton(proPrvek.Form, null);
                stornovat.Caption = SupervisorCore.Translate("Stornovat vyúčtování");
                stornovat.ImageName = "Undo";
                stornovat.Clicked += StornoVyuctovani_Clicked;
                stornovat.Enabled = true;

                viditelneAkce.Add(stornovat);

                AXMenuButton opravit = new AXMenuButton(proPrvek.Form, null);
                opravit.Caption = SupervisorCore.Translate("Opravit vyúčtování");
                opravit.ImageName = "Edit";
                opravit.Clicked += OpravaVyuctovani_Clicked;
                opravit.Enabled = true;

                viditelneAkce.Add(opravit);
            }

            // The period shift exists only on the list form because it works on
            // SelectedDataObjects. Its ShowMode is set to All, whereas the administrator buttons
            // below use ListForm.
            if (proPrvek.Form is Alvilia.Aplikace.Forms.FormKniha)
            {
                AXMenuButton posunButton = new AXMenuButton(proPrvek.Form, null);
                posunButton.Caption = SupervisorCore.Translate("Posun období");
                posunButton.Clicked += PosunObdobi_Clicked;
                posunButton.ShowMode = AXMenuItem.MenuShowModeEnum.All;
                posunButton.Enabled = true;

                viditelneAkce.Add(posunButton);
            }

            // The settlement check is an administrator-only list action; it hands the selected
            // keys to a report task.
            if (jeAdmin && proPrvek.Form is Alvilia.Aplikace.Forms.FormKniha)
            {
                AXMenuButton posunButton = new AXMenuButton(proPrvek.Form, null);
                posunButton.Caption = SupervisorCore.Translate("Kontrola vyúčtování");
                posunButton.ImageName = "Currency";
                posunButton.Clicked += KontrolaVyuctovani_Clicked;
                posunButton.ShowMode = AXMenuItem.MenuShowModeEnum.ListForm;
                posunButton.Enabled = true;

                viditelneAkce.Add(posunButton);
            }

            // Link repair is administrator-only and is offered on both forms, but its ShowMode is
            // ListForm like the check above.
            if (jeAdmin && (proPrvek.Form is Alvilia.Aplikace.Forms.FormKniha || proPrvek.Form is Alvilia.Aplikace.Forms.FormDoklad))
            {
                AXMenuButton vyuctovatButton = new AXMenuButton(proPrvek.Form, null);
                vyuctovatButton.Caption = SupervisorCore.Translate("Opravit vazby vyúčtování");
                vyuctovatButton.ImageName = "Edit";
                vyuctovatButton.Clicked += OpravaVazebVyuctovani_Clicked;
                vyuctovatButton.ShowMode = AXMenuItem.MenuShowModeEnum.ListForm;
                vyuctovatButton.Enabled = true;

                viditelneAkce.Add(vyuctovatButton);
            }

            return viditelneAkce;
        }

        /// <summary>
        /// Runs only when the user is an administrator and, on a detail form, only in display mode.
        /// After confirmation it passes the focused loan's Oid to
        /// BLOpravyDat.OpravaVazebVyuctovaniZapujcky and shows the returned protocol text.
        /// </summary>
        private void OpravaVazebVyuctovani_Clicked(object sender, EventArgs e)
        {
            if (!JeMozneSpustitAdministratorskouAkci() || !JeMozneSpustitAkciVyuctovani(sender))
                return;

            var zapujcka = DejZapujckuZAkce(sender);
            if (zapujcka != null)
            {
                // A Yes answer is compared against AXDialogResultEnum.OK here, as in the other
                // confirmations of this class. Any other answer ends the action without changes.
                if (SupervisorCore.ShowDialogMessage($"Opravit vazby vyúčtování pouze pro zápůjčku {zapujcka.Cislo}?", $"Oprava vazeb vyúčtování", AXDialogButtons.YesNo, AXDialogIcons.Question) != AXDialogResultEnum.OK)
                    return;

                SupervisorCore.ShowWaitWindow("Probíhá oprava vazeb vyúčtování ...");
                string prot;
                // The wait window is hidden in finally whether the call succeeds or throws. After
                // an exception the handler returns before the protocol dialog.
                try
                {
                    prot = BLOpravyDat.OpravaVazebVyuctovaniZapujcky(zapujcka.Oid);
                }
                catch (Exception ex)
                {
                    SupervisorCore.ShowException(ex);
                    return;
                }
                finally
                {
                    SupervisorCore.HideWaitForm();
                }
                SupervisorCore.ShowDialogMessageAdv(prot, "Oprava vazeb vyúčtování");
            }
            else
            {
                SupervisorCore.ShowDialogMessage("Nebyla nalezena aktuální zápůjčka.");
            }

        }

        /// <summary>
        /// Shifts the planned end of every selected loan to one date the user types in. Each loan
        /// goes through BLZakazky.PosunPlanovaneUkonceniZapujcky, and the result is a protocol that
        /// lists each loan with its count of successes and errors.
        /// </summary>
        private void PosunObdobi_Clicked(object sender, EventArgs e)
        {
            try
            {
                var menuItem = sender as AXMenuItem;
                FormData form = menuItem?.Form as FormData;
                if (form != null && form.SelectedDataObjects.Any())
                {
                    // The input box is prefilled with the date a week from today at 16:00, in the
                    // current culture's text format, which DateTime.Parse below reads back.
                    string response = XtraInputBox.Show(
                        "Zadejte nové plánované ukončení:",
                        "Posun období",
                        DateTime.Today.AddDays(7).AddHours(16).ToString());

                    // Both an empty answer (including a cancelled box) and text that does not
                    // parse leave newDateTime null. Either way the user gets the invalid-format
                    // message and nothing is shifted.
                    DateTime? newDateTime = null;
                    if (!string.IsNullOrEmpty(response))
                    {
                        try
                        {
                            newDateTime = DateTime.Parse(response);
                        }
                        catch (Exception) { }
                    }

                    if (newDateTime != null)
                    {
                        DateTime datum = (DateTime)newDateTime;

                        SupervisorCore.ShowWaitWindow($"Načtení zápůjček");
                        // The keys come from the selected rows. The loans are loaded again in a
                        // new data space in one query, so any key that no longer matches a loan is
                        // simply skipped.
                        var klice = form.SelectedDataObjects.Select(x => x.Key).ToList();

                        using (DatovyProstor prostor = new DatovyProstor<Zapujcka>())
                        {
                            var zapujcky = prostor.Session.Query<Zapujcka>()
                            .Where(x => klice.Contains(x.Oid))
                            .Select(x => x).ToList();

                            // pocetPS counts selected keys, not loaded loans. It is only the
                            // denominator of the progress text, e.g. "2/3" after the second of
                            // three loans.
                            int pocetPS = klice.Count;
                            string protokol = "";
                            int ok = 0, chyba = 0;
                            foreach (Zapujcka zapujcka in zapujcky)
                            {
                                string chybaSocha = "";
                                // The call returns success and may still fill chybaSocha with a
                                // warning. A success with text is logged as OK with a warning, and
                                // a failure is logged as an error with that text.
                                if (BLZakazky.PosunPlanovaneUkonceniZapujcky(zapujcka, datum, ref chybaSocha))
                                {
                                    ok++;
                                    if (string.IsNullOrWhiteSpace(chybaSocha))
                                    {
                                        protokol += $"Zápůjčka {zapujcka.Cislo} - OK{Environment.NewLine}";
                                    }
                                    else
                                        protokol += $"Zápůjčka {zapujcka.Cislo} - OK - upozornění: {chybaSocha}{Environment.NewLine}";
                                }
                                else
                                {
                                    protokol += $"Zápůjčka {zapujcka.Cislo} - Chyba: {chybaSocha}{Environment.NewLine}";
                                    chyba++;
                                }
                                SupervisorCore.ShowWaitWindow($"{chyba + ok}/{pocetPS}");
                            }
                            SupervisorCore.HideWaitForm();

                            // The totals are put in front of the per-loan lines. Three loans with
                            // one failure give "Posunuto 2", "Chyba 1", an empty line, then three
                            // detail lines.
                            protokol = $"Posunuto {ok}" + Environment.NewLine + $"Chyba {chyba}" + Environment.NewLine + Environment.NewLine + protokol;
                            SupervisorCore.ShowDialogMessageAdv(protokol, "Protokol posunu zápůjček");
                        }
                    }
                    else
                    {
                        SupervisorCore.ShowDialogMessageAdv("Neplatný formát data");
                    }
                }
            }
            catch (Exception x)
            {
                SupervisorCore.ShowException(x);
            }
            finally
            {
                // HideWaitForm is also called here after the explicit hide above, so the wait
                // window is closed on the exception path and on the early paths too.
                SupervisorCore.HideWaitForm();
            }
        }

        /// <summary>
        /// Cancels the latest settlement of the focused loan; the display-mode check comes first so
        /// that unsaved edits on a detail form are not mixed with the storno.
        /// </summary>
        private void StornoVyuctovani_Clicked(object sender, EventArgs e)
        {
            if (!JeMozneSpustitAkciVyuctovani(sender))
                return;

            var zapujcka = DejZapujckuZAkce(sender);
            if (zapujcka != null)
                StornovatVyuctovani(zapujcka);
        }

        /// <summary>
        /// Redoes a settlement of the focused loan; the same display-mode precondition as the
        /// storno applies before DejZapujckuZAkce is read.
        /// </summary>
        private void OpravaVyuctovani_Clicked(object sender, EventArgs e)
        {
            if (!JeMozneSpustitAkciVyuctovani(sender))
                return;

            var zapujcka = DejZapujckuZAkce(sender);
            if (zapujcka != null)
                OpravitVyuctovani(zapujcka);
        }

        /// <summary>
        /// Returns true for any sender whose form is not a FormDoklad, including list forms and a
        /// null sender. A detail form passes only in display mode (Zobrazeni). Otherwise the user
        /// is told so and false is returned.
        /// </summary>
        private bool JeMozneSpustitAkciVyuctovani(object sender)
        {
            if ((sender as AXMenuItem)?.Form is not Alvilia.Aplikace.Forms.FormDoklad doklad)
                return true;

            if (doklad.StavEditace != TypPraceSDatyEnum.Zobrazeni)
            {
                SupervisorCore.ShowDialogMessage("Akci lze spustit jen v režimu zobrazení.");
                return false;
            }

            return true;
        }

        /// <summary>
        /// Administrator gate used by the two admin handlers; a null role fails it and shows a
        /// message, so callers only need to return on false.
        /// </summary>
        private bool JeMozneSpustitAdministratorskouAkci()
        {
            if (Role.RolePrihlasenehouzivatele?.JeAdministrator == true)
                return true;

            SupervisorCore.ShowDialogMessage("Akce je dostupná pouze administrátorům.");
            return false;
        }

        /// <summary>
        /// Resolves the focused row through the form's own DataSpace. The result is null when the
        /// sender is not a FormData, nothing is focused or the object is not a Zapujcka. Callers
        /// treat null as "nothing to do".
        /// </summary>
        private Zapujcka DejZapujckuZAkce(object sender)
        {
            if ((sender as AXMenuItem)?.Form is FormData form)
                return form.FocusedDataObject?.GetDataObject(form.DataSpace) as Zapujcka;

            return null;
        }

        /// <summary>
        /// Cancels a settlement. The target is chosen first from the form's copy of the loan: the
        /// newest DL_konečný by KeDni, otherwise the newest DL_průběžný or DL_prodej. EET, a
        /// blocked invoice and the user's confirmation can each stop it. The real work then runs on
        /// a copy loaded into a fresh DatovyProstor. Whatever is left in chyba at the end,
        /// including "OK" on success, is shown to the user.
        /// </summary>
        private void StornovatVyuctovani(Zapujcka zapujcka)
        {
            string chyba = "";
            // KeDni is nullable, and in a descending order entries without it sort after all dated
            // ones, so a dated final settlement wins over an undated one.
            var dlVyuctovani = zapujcka.DokladyZapujcky
                .Where(x => x.DruhDokladu == DruhDokladuZapujckyEnum.DL_konečný)
                .OrderByDescending(x => x.KeDni)
                .FirstOrDefault();

            if (dlVyuctovani == null)
            {
                dlVyuctovani = zapujcka.DokladyZapujcky
                    .Where(x => x.DruhDokladu == DruhDokladuZapujckyEnum.DL_průběžný || x.DruhDokladu == DruhDokladuZapujckyEnum.DL_prodej)
                    .OrderByDescending(x => x.KeDni)
                    .FirstOrDefault();
            }

            if (dlVyuctovani != null)
            {
                // When the chosen entry's Doklad is not a DodaciList, the user sees the same "no
                // DL" message as when no entry exists.
                var dlDoStorna = dlVyuctovani.Doklad as DodaciList;
                if (dlDoStorna != null)
                {
                    // A DL recorded as an EET sale is never cancelled here, whatever its invoice
                    // state.
                    if (dlDoStorna.JeTrzbaEET)
                    {
                        chyba = $"DL {dlDoStorna.ThisString} je v evidenci EET{Environment.NewLine}Již nejde stornovat";
                    }
                    else if (JeFakturaBlokovanaProUpravuVyuctovani(dlDoStorna.Faktura, "stornovat", ref chyba))
                    {
                    }
                    else if (SupervisorCore.ShowDialogMessage(DejDotazNaStornoVyuctovani(dlVyuctovani, dlDoStorna), "Storno DL", AXDialogButtons.YesNo, AXDialogIcons.Question) != AXDialogResultEnum.OK)
                    {
                    }
                    else
                    {
                        SupervisorCore.ShowWaitWindow($"Probíhá storno vyúčtování ...");
                        try
                        {
                            // Everything is redone in a new data space, starting from the
                            // DokladZapujcky Oid, so that the deletions and changes below are
                            // saved or dropped together by one Save call.
                            using (DatovyProstor prostor = new DatovyProstor<DodaciList>())
                            {
                                try
                                {
                                    var dz = prostor.Query<DokladZapujcky>().FirstOrDefault(x => x.Oid == dlVyuctovani.Oid);
                                    var dl = dz.Doklad as DodaciList;
                                    if (dl != null)
                                    {
                                        var faktura = dl.Faktura;
                                        // The invoice is checked again here on this session's
                                        // copy, because this copy is the one that will be changed.
                                        // The if-else chain then locks the DL and, when present,
                                        // the invoice; any failure leaves the rest of the chain
                                        // unrun and nothing saved.
                                        if (JeFakturaBlokovanaProUpravuVyuctovani(faktura, "stornovat", ref chyba))
                                        {
                                        }
                                        else if (!dl.ZablokujKOprave())
                                            chyba = "Nepodařilo se zablokovat DL";
                                        else if (string.IsNullOrWhiteSpace(chyba) && faktura != null && !faktura.ZablokujKOprave())
                                            chyba = "Nepodařilo se zablokovat FV";
                                        else if (string.IsNullOrWhiteSpace(chyba))
                                        {
                                            // Invoice rows are removed before the stock movements
                                            // are deleted. If the invoice group cannot be found,
                                            // pokracuj stays false and neither the movements nor
                                            // the entry kind are touched.
                                            bool pokracuj = true;

                                            //vymazání řádků faktury podle DL, pokud byl vyfakturován
                                            if (faktura != null)
                                            {
                                                string chyba2 = "";
                                                pokracuj = VymazRadkyFakturyPodleDL(faktura, dl, ref chyba2);
                                                if (!pokracuj)
                                                {
                                                    chyba = chyba2;
                                                }
                                            }


                                            if (pokracuj)
                                            {
                                                //smazání skladových pohybů DL
                                                prostor.Session.Delete(dl.PohybyProduktu);
                                                {
                                                    // The DL is kept and relabelled rather than deleted.
                                                    // The invoice it was billed on is stored on the
                                                    // DokladZapujcky so that OpravitVyuctovani can later
                                                    // put rows back into the same invoice.
                                                    dl.Poznamka = "Smlouva o zápujčce - stornováno";
                                                    dz.FakturaStornovanehoDL = faktura;
                                                    // The entry changes to the storno kind given by
                                                    // DejDruhStorna, which is what
                                                    // DejDLVyuctovaniKOprave later looks for with
                                                    // JeDruhStornaVyuctovani.
                                                    dz.DruhDokladu = DokladZapujcky.DejDruhStorna(dlVyuctovani.DruhDokladu);
                                                    //vyvolání přepočtu zapujcky
                                                    if (dlVyuctovani.DruhDokladu == DruhDokladuZapujckyEnum.DL_konečný && dz.Zapujcka != null)
                                                    {
                                                        // Only cancelling a final settlement adds Zapujcka
                                                        // validation to the data space and forces validation
                                                        // of the loan, so the loan is recalculated in the
                                                        // same save.
                                                        prostor.PridejValidacniLogiku(typeof(Zapujcka));
                                                        dz.Zapujcka.ForceObjectValidation();
                                                    }
                                                    // Save(true) commits the deletions, the relabelling
                                                    // and the invoice changes at once. On failure the
                                                    // exception text is appended to chyba, and on
                                                    // success chyba becomes "OK".
                                                    if (!prostor.Save(true))
                                                        chyba += $"Nezdařilo se storno DL - chyba při uložení do databáse:{Environment.NewLine}{prostor.Exception.ToString()}";
                                                    else
                                                        chyba = "OK";
                                                }
                                            }
                                        }
                                    }
                                }
                                catch (Exception ex)
                                {
                                    // Exceptions in the data work are turned into a message
                                    // appended to chyba instead of propagating, so the wait window
                                    // and the final message still run.
                                    chyba = chyba + $"Neočekávaná chyba:{Environment.NewLine}{ex.Message}";
                                }
                            }
                        }
                        finally
                        {
                            SupervisorCore.HideWaitForm();
                        }
                    }
                }
                else
                {
                    chyba = "Žádný DL průběžného vyúčtování";
                }
            }
            else
            {
                chyba = "Žádný DL průběžného vyúčtování";
            }

            if (!string.IsNullOrWhiteSpace(chyba))
                SupervisorCore.ShowDialogMessage(chyba);
        }


        /// <summary>
        /// Builds the storno confirmation text. The title depends on the entry kind (DL_prodej and
        /// other kinds get the generic title), and the body says whether the DL is already invoiced
        /// and that the matching invoice rows will be removed too.
        /// </summary>
        private string DejDotazNaStornoVyuctovani(DokladZapujcky dokladZapujcky, DodaciList DLvyuctovani)
        {
            string nazev = "Storno vyúčtování";
            if (dokladZapujcky.DruhDokladu == DruhDokladuZapujckyEnum.DL_průběžný)
                nazev = "Storno průběžného vyúčtování";
            else if (dokladZapujcky.DruhDokladu == DruhDokladuZapujckyEnum.DL_konečný)
                nazev = "Storno konečného vyúčtování";

            if (DLvyuctovani.Faktura != null)
                return $"{nazev} - {DLvyuctovani.ThisString}?" +
                    $"{Environment.NewLine}" +
                    $"DL je již vyfakturovaný fakturou {DLvyuctovani.Faktura.ThisString}" +
                    $"{Environment.NewLine}" +
                    $"a budou vymazány i odpovídající řádky z faktury." +
                    $"{Environment.NewLine}" +
                    $"Stornovat?";
            else
                return $"{nazev} - {DLvyuctovani.ThisString}?" +
                    $"{Environment.NewLine}" +
                    $"DL není vyfakturovaný." +
                    $"{Environment.NewLine}" +
                    $"Stornovat?";
        }


        /// <summary>
        /// Removes the DL's part from the invoice. The group is found from DL.SkupinaFaktury, or
        /// else the invoice group whose Podklad is this DL. Every row of that group is deleted, the
        /// DL's link is cleared, the group is deleted and the invoice is recalculated and
        /// validated. It returns false with a message only when no group is found, and changes
        /// nothing in that case.
        /// </summary>
        private bool VymazRadkyFakturyPodleDL(FakturaVystavena faktura, DodaciList DL, ref string chyba)
        {
            SkupinaFakturyVystavene skupina = DL.SkupinaFaktury;
            if (skupina == null)
                skupina = faktura.Skupiny.FirstOrDefault(x => x.Podklad?.Oid == DL.Oid);
            if (skupina == null)
            {
                chyba = $"Ve faktuře {faktura.ThisString} nebyla nalezena skupina pro DL {DL.ThisString}";
                return false;
            }

            // The matching rows are copied into a list before deletion, so the loop does not walk
            // the collection it is changing.
            foreach (var radek in faktura.Radky.Where(x => x.Skupina?.Oid == skupina.Oid).ToList())
            {
                radek.Delete();
            }

            DL.SkupinaFaktury = null;
            // The group may already be marked deleted by the row deletions; the check avoids
            // deleting it a second time.
            if (!skupina.IsDeleted)
            {
                skupina.Delete();
            }

            // Recalculating and forcing validation updates the invoice totals in this session; the
            // caller's Save persists them.
            faktura.PrepoctiDoklad();
            faktura.ForceObjectValidation();

            return true;
        }

        /// <summary>
        /// Redoes a settlement chosen by DejDLVyuctovaniKOprave, which may be a cancelled one. The
        /// invoice is the DL's own or, after a storno, the one kept in FakturaStornovanehoDL. In a
        /// fresh data space it restores the kind before the storno and works out the date. It
        /// checks the VAT month and adjusts the kind from the return state, then deletes the old
        /// stock movements and builds the DL again. Rows are loaded back into the invoice and
        /// everything is saved together. Any outcome other than "OK" cancels the data space in the
        /// finally block.
        /// </summary>
        private void OpravitVyuctovani(Zapujcka zapujcka)
        {
            string chyba = "";
            DokladZapujcky DLvyuctovaniDZ = DejDLVyuctovaniKOprave(zapujcka);
            if (DLvyuctovaniDZ != null)
            {
                var dlDoOpravy = DLvyuctovaniDZ.Doklad as DodaciList;
                if (dlDoOpravy != null)
                {
                    if (dlDoOpravy.JeTrzbaEET)
                    {
                        chyba = $"DL {dlDoOpravy.ThisString} je v evidenci EET{Environment.NewLine}Již nejde opravit";
                    }
                    else if (JeFakturaBlokovanaProUpravuVyuctovani(dlDoOpravy.Faktura ?? DLvyuctovaniDZ.FakturaStornovanehoDL, "opravit", ref chyba))
                    {
                    }
                    else if (SupervisorCore.ShowDialogMessage(DejDotazNaOpravuVyuctovani(DLvyuctovaniDZ, dlDoOpravy), "Oprava vyúčtování", AXDialogButtons.YesNo, AXDialogIcons.Question) != AXDialogResultEnum.OK)
                    {
                    }
                    else
                    {
                        SupervisorCore.ShowWaitWindow($"Probíhá oprava vyúčtování ...");
                        try
                        {
                            using (DatovyProstor prostor = new DatovyProstor<DodaciList>())
                            {
                                try
                                {
                                    var dz = prostor.Query<DokladZapujcky>().FirstOrDefault(x => x.Oid == DLvyuctovaniDZ.Oid);
                                    // The DodaciList is resolved in this session from the entry
                                    // reloaded by Oid; a missing entry or a non-DL document ends
                                    // in the "Nenalezen DL k opravě" message.
                                    var dl = dz?.Doklad as DodaciList;
                                    if (dl != null)
                                    {
                                        var faktura = dl.Faktura ?? dz.FakturaStornovanehoDL;
                                        if (JeFakturaBlokovanaProUpravuVyuctovani(faktura, "opravit", ref chyba))
                                        {
                                        }
                                        else if (!dl.ZablokujKOprave())
                                            chyba = "Nepodařilo se zablokovat DL";
                                        else if (string.IsNullOrWhiteSpace(chyba) && faktura != null && !faktura.ZablokujKOprave())
                                            chyba = "Nepodařilo se zablokovat FV";
                                        else if (string.IsNullOrWhiteSpace(chyba))
                                        {
                                            // The settlement date is the entry's KeDni, or the DL
                                            // date when KeDni is empty. A final settlement may
                                            // later be moved forward to the last return date.
                                            DateTime datum = dz.KeDni ?? dl.Datum;
                                            string chyba2 = "";
                                            // The kind is put back to its pre-storno value first,
                                            // so that the checks below and the choice of rebuild
                                            // method in OpravDLVyuctovani see the real settlement
                                            // kind.
                                            dz.DruhDokladu = DokladZapujcky.DejDruhPredStornem(dz.DruhDokladu);
                                            if (dz.DruhDokladu == DruhDokladuZapujckyEnum.DL_konečný)
                                                datum = DejDatumOpravyKonecnehoVyuctovani(dz.Zapujcka, datum);

                                            // A date in a closed VAT month stops everything.
                                            // Cancel drops the kind change above, and the early
                                            // return still runs both finally blocks, which close
                                            // the wait window.
                                            if (JeDatumVyuctovaniVUzavrenemDPH(prostor.Session, datum, ref chyba2))
                                            {
                                                prostor.Cancel();
                                                SupervisorCore.ShowDialogMessage(chyba2);
                                                return;
                                            }

                                            // The kind may change again here: a final settlement
                                            // with an open line becomes DL_průběžný, and an
                                            // interim or sale one whose lines are all closed
                                            // becomes DL_konečný.
                                            if (!PripravDruhDokladuProOpravuVyuctovani(dz, datum, ref chyba2))
                                            {
                                                chyba = chyba2;
                                            }
                                            else
                                            {
                                                //smazání dosavadních sklad
                                                prostor.Session.Delete(dl.PohybyProduktu);

                                                //vytvoření opravného DL
                                                var novyDL = OpravDLVyuctovani(dz, dl, datum, ref chyba2);
                                                // When the rebuild returns null, chyba2 holds the
                                                // reason from the loan's DL creation method or from
                                                // OpravPrubeznyDLVyuctovani.
                                                if (novyDL == null)
                                                {
                                                    chyba = $"Nepodařilo se opravit DL{Environment.NewLine}{chyba2}";
                                                }
                                                else
                                                {
                                                    //update dosavadního DL
                                                    novyDL.PrepoctiDoklad();
                                                    // The rebuilt DL is recalculated and validated
                                                    // before the invoice reads its movements, so the
                                                    // invoice gets the new amounts.
                                                    novyDL.ForceObjectValidation();

                                                    //doplnění řádků faktury z DL, pokud byl vyfakturován
                                                    if (faktura != null)
                                                    {
                                                        // Invoice validation is added to the data space
                                                        // before the rows are loaded. A failed load cancels
                                                        // the whole correction and returns after its own
                                                        // message, so the final message is skipped.
                                                        prostor.PridejValidacniLogiku(typeof(FakturaVystavena));
                                                        string chyba3 = "";
                                                        bool nahrayat = faktura.NactiPohybyZDodacichListu(novyDL, ref chyba3);
                                                        if (!nahrayat)
                                                        {
                                                            prostor.Cancel();
                                                            SupervisorCore.ShowDialogMessage($"Nepodařilo se načíst DL do faktury.{Environment.NewLine}{chyba3}");
                                                            return;
                                                        }
                                                        // Only a final settlement redates the invoice, via
                                                        // UpravDatumFakturyPoOprave, which keeps the same
                                                        // gap to the due date.
                                                        if (dz.DruhDokladu == DruhDokladuZapujckyEnum.DL_konečný)
                                                            UpravDatumFakturyPoOprave(faktura, datum);


                                                        // A warning from the invoice load replaces chyba.
                                                        // After a successful save the user then sees that
                                                        // warning instead of "OK", and the finally block
                                                        // calls Cancel because chyba is not "OK".
                                                        if (!string.IsNullOrWhiteSpace(chyba3))
                                                            chyba = chyba3;
                                                    }

                                                    if (dz.DruhDokladu == DruhDokladuZapujckyEnum.DL_konečný && dz.Zapujcka != null)
                                                    {
                                                        prostor.PridejValidacniLogiku(typeof(Zapujcka));
                                                        dz.Zapujcka.ForceObjectValidation();
                                                    }

                                                    if (!prostor.Save(true))
                                                        chyba += $"Nezdařila se oprava vyúčtování - chyba při uložení do databáse:{Environment.NewLine}{prostor.Exception.ToString()}";
                                                    else {
                                                        if (string.IsNullOrWhiteSpace(chyba))
                                                            chyba = "OK";
                                                    }
                                                }
                                            }
                                        }
                                    }
                                    else
                                    {
                                        chyba = "Nenalezen DL k opravě";
                                    }
                                }
                                catch (Exception ex)
                                {
                                    chyba = chyba + $"Neočekávaná chyba:{Environment.NewLine}{ex.Message}";
                                }
                                finally
                                {
                                    // Cancel runs for every outcome except exactly "OK": errors,
                                    // exceptions and early returns all drop the uncommitted
                                    // changes of this data space.
                                    if (chyba != "OK")
                                        prostor.Cancel();
                                }
                            }
                        }
                        finally
                        {
                            SupervisorCore.HideWaitForm();
                        }
                    }
                }
                else
                {
                    chyba = "Žádný DL průběžného vyúčtování";
                }
            }
            else
            {
                chyba = "Žádný DL průběžného vyúčtování";
            }

            if (!string.IsNullOrWhiteSpace(chyba))
                SupervisorCore.ShowDialogMessage(chyba);
        }


        /// <summary>
        /// Chooses the entry to correct from the settlement kinds that point to a DodaciList.
        /// Cancelled entries come first, taking the oldest by KeDni or DL date and then by DL Oid.
        /// Only when there are none is the newest regular settlement taken. So with two cancelled
        /// entries, the earlier one is redone first and the later one on the next run.
        /// </summary>
        private DokladZapujcky DejDLVyuctovaniKOprave(Zapujcka zapujcka)
        {
            var dlVyuctovani = zapujcka.DokladyZapujcky
                .Where(x => DokladZapujcky.JeDruhVyuctovani(x.DruhDokladu) && x.Doklad is DodaciList)
                .ToList();

            var dokladStorna = dlVyuctovani
                .Where(x => DokladZapujcky.JeDruhStornaVyuctovani(x.DruhDokladu))
                .OrderBy(x => x.KeDni ?? x.Doklad.Datum)
                .ThenBy(x => x.Doklad.Oid)
                .FirstOrDefault();

            if (dokladStorna != null)
                return dokladStorna;

            var dokladNastorno = dlVyuctovani
                .Where(x => !DokladZapujcky.JeDruhStornaVyuctovani(x.DruhDokladu))
                .OrderByDescending(x => x.KeDni ?? x.Doklad.Datum)
                .ThenByDescending(x => x.Doklad.Oid)
                .FirstOrDefault();

            return dokladNastorno;
        }


        /// <summary>
        /// Builds the confirmation text for a correction. The title reflects the pre-storno kind
        /// and whether the entry is cancelled. The body says whether invoice rows will be added
        /// back (cancelled and invoiced), corrected (invoiced) or whether the DL was never
        /// invoiced.
        /// </summary>
        private string DejDotazNaOpravuVyuctovani(DokladZapujcky dokladZapujcky, DodaciList DLvyuctovani)
        {
            var fakt = DLvyuctovani.Faktura ?? dokladZapujcky.FakturaStornovanehoDL;
            var jeStorno = DokladZapujcky.JeDruhStornaVyuctovani(dokladZapujcky.DruhDokladu);
            var druh = DokladZapujcky.DejDruhPredStornem(dokladZapujcky.DruhDokladu);
            string nazev = jeStorno ? "Oprava stornovaného vyúčtování" : "Oprava vyúčtování";
            
            if (druh == DruhDokladuZapujckyEnum.DL_průběžný)
                nazev = jeStorno ? "Oprava stornovaného průběžného vyúčtování" : "Oprava průběžného vyúčtování";
            else if (druh == DruhDokladuZapujckyEnum.DL_konečný)
                nazev = jeStorno ? "Oprava stornovaného konečného vyúčtování" : "Oprava konečného vyúčtování";

            if (fakt != null && jeStorno)
                return $"{nazev} - {DLvyuctovani.ThisString}?" +
                    $"{Environment.NewLine}" +
                    $"DL byl vyfakturovaný fakturou {fakt.ThisString}" +
                    $"{Environment.NewLine}" +
                    $"a budou do ní doplněny odpovídající řádky dle DL." +
                    $"{Environment.NewLine}" +
                    $"Opravit?";
            else if (fakt != null)
                return $"{nazev} - {DLvyuctovani.ThisString}?" +
                    $"{Environment.NewLine}" +
                    $"DL byl vyfakturovaný fakturou {fakt.ThisString}" +
                    $"{Environment.NewLine}" +
                    $"a budou v ní opraveny odpovídající řádky dle DL." +
                    $"{Environment.NewLine}" +
                    $"Opravit?";
            else
                return $"{nazev} - {DLvyuctovani.ThisString}?" +
                    $"{Environment.NewLine}" +
                    $"DL nebyl vyfakturovaný." +
                    $"{Environment.NewLine}" +
                    $"Opravit?";

        }

        /// <summary>
        /// Returns true and writes a user message when the invoice may not be touched: it is
        /// already posted (JeZuctovan) or its VAT month is closed. A null invoice is never blocked.
        /// The message replaces any earlier content of protokol instead of adding to it, and akce
        /// is only inserted into the text.
        /// </summary>
        private bool JeFakturaBlokovanaProUpravuVyuctovani(FakturaVystavena faktura, string akce, ref string protokol)
        {
            if (faktura == null)
                return false;

            if (faktura.JeZuctovan)
            {
                protokol = $"Nelze {akce} vyúčtování.{Environment.NewLine}Faktura {faktura.ThisString} je již zúčtovaná.{Environment.NewLine}Akci půjde provést až po odúčtování faktury.";
                return true;
            }

            if (faktura.MesicDPH?.Uzavren == true)
            {
                protokol = $"Nelze {akce} vyúčtování.{Environment.NewLine}Faktura {faktura.ThisString} spadá do uzavřeného období DPH {faktura.MesicDPH}.";
                return true;
            }

            return false;
        }

        /// <summary>
        /// Queries MesicDPH for the year and month of the given date; only a record marked Uzavren
        /// blocks. A month with no record counts as open.
        /// </summary>
        private bool JeDatumVyuctovaniVUzavrenemDPH(Session session, DateTime datum, ref string chyba)
        {
            var uzavrenoDPH = session.Query<MesicDPH>().Any(x => x.Rok == datum.Year && x.Mesic == datum.Month && x.Uzavren);
            if (!uzavrenoDPH)
                return false;

            chyba = $"Nelze provést vyúčtování k datu {datum:d}, protože období DPH je uzavřené.{Environment.NewLine}Zvolte pozdější datum v otevřeném období nebo nejprve znovu otevřete období DPH.";
            return true;
        }

        /// <summary>
        /// Sets the entry kind to match the loan's return state on keDni. A final settlement with
        /// an open line becomes interim. An interim or sale settlement whose lines are all closed
        /// becomes final. It fails only when the entry or its loan is missing. Note that a loan
        /// with no non-cancelled lines counts as all closed.
        /// </summary>
        private bool PripravDruhDokladuProOpravuVyuctovani(DokladZapujcky dz, DateTime keDni, ref string chyba)
        {
            if (dz?.Zapujcka == null)
            {
                chyba = "Nenalezena zápůjčka k DL";
                return false;
            }

            if (dz.DruhDokladu == DruhDokladuZapujckyEnum.DL_konečný && ObsahujeNeuzavreneRadkyKeDni(dz.Zapujcka, keDni))
            {
                dz.DruhDokladu = DruhDokladuZapujckyEnum.DL_průběžný;
                return true;
            }

            if (dz.DruhDokladu == DruhDokladuZapujckyEnum.DL_průběžný || dz.DruhDokladu == DruhDokladuZapujckyEnum.DL_prodej)
            {
                if (JsouVsechnyRadkyUzavreneKeDni(dz.Zapujcka, keDni))
                {
                    dz.DruhDokladu = DruhDokladuZapujckyEnum.DL_konečný;
                }
            }

            return true;
        }

        /// <summary>
        /// Returns the latest return date of the non-cancelled lines when it falls on a later day
        /// than the original date. That date is cut to midnight; otherwise the original value is
        /// kept with its time. Example: original day 10 at 13:00 and last return on day 12 gives
        /// day 12 at 00:00. No returns, or a null loan, keeps the original.
        /// </summary>
        private DateTime DejDatumOpravyKonecnehoVyuctovani(Zapujcka zapujcka, DateTime puvodniDatum)
        {
            DateTime? maxDatumVratky = zapujcka?.Radky
                .Where(x => !x.Stornovano && x.DatumVratky != null)
                .Max(x => x.DatumVratky);

            if (maxDatumVratky != null && maxDatumVratky.Value.Date > puvodniDatum.Date)
                return maxDatumVratky.Value.Date;

            return puvodniDatum;
        }

        /// <summary>
        /// Moves the invoice's Datum, DUZP and DatumPorizeni to the new date and shifts the due
        /// date by the same number of days. The gap is read before DatumPorizeni is overwritten:
        /// issued on the 1st and due on the 15th gives 14, so a move to the 20th gives a due date
        /// 14 days after the 20th. Without a PolozkaSalda only the three dates change.
        /// </summary>
        private void UpravDatumFakturyPoOprave(FakturaVystavena faktura, DateTime datum)
        {
            var odstupSplatnosti = faktura.PolozkaSalda?.DatumSplatnosti.Date.Subtract(faktura.DatumPorizeni.Date).TotalDays;

            faktura.Datum = datum;
            faktura.DUZP = datum;
            faktura.DatumPorizeni = datum;

            if (odstupSplatnosti != null)
            {
                int odstup = (int)odstupSplatnosti;
                if (faktura.PolozkaSalda != null)
                    faktura.PolozkaSalda.DatumSplatnosti = datum.Date.AddDays(odstup);
            }
        }

        /// <summary>
        /// Simply the negation of ObsahujeNeuzavreneRadkyKeDni, so the same date-only comparison
        /// and the skipping of cancelled lines apply.
        /// </summary>
        private bool JsouVsechnyRadkyUzavreneKeDni(Zapujcka zapujcka, DateTime keDni)
        {
            return !ObsahujeNeuzavreneRadkyKeDni(zapujcka, keDni);
        }

        /// <summary>
        /// A non-cancelled line is open when it has no return date or was returned on a later day
        /// than keDni. Only the date part is compared, so a line returned on the same day at any
        /// hour counts as closed.
        /// </summary>
        private bool ObsahujeNeuzavreneRadkyKeDni(Zapujcka zapujcka, DateTime keDni)
        {
            return zapujcka.Radky.Where(x => !x.Stornovano).Any(x => x.DatumVratky == null || x.DatumVratky.Value.Date > keDni.Date);
        }

        /// <summary>
        /// Rebuilds the DL for the entry's current kind. Final and sale settlements get a fresh DL
        /// from the loan's creation methods. An interim one is rebuilt into the original DL by
        /// OpravPrubeznyDLVyuctovani. Any other kind fails with a message. KeDni is moved to the
        /// new date only when a DL came back.
        /// </summary>
        private DodaciList OpravDLVyuctovani(DokladZapujcky dz, DodaciList dl, DateTime keDni, ref string chyba)
        {
            if (dz?.Zapujcka == null)
            {
                chyba = "Nenalezena zápůjčka k DL";
                return null;
            }

            DodaciList novyDL = null;
            switch (dz.DruhDokladu)
            {
                case DruhDokladuZapujckyEnum.DL_konečný:
                    novyDL = dz.Zapujcka.VytvorKonecnyDL(keDni, ref chyba);
                    break;
                case DruhDokladuZapujckyEnum.DL_prodej:
                    novyDL = dz.Zapujcka.VytvorDLProdej(keDni, ref chyba, false);
                    break;
                case DruhDokladuZapujckyEnum.DL_průběžný:
                    novyDL = OpravPrubeznyDLVyuctovani(dz, dl, keDni, ref chyba);
                    break;
                default:
                    chyba = "Nepodporovaný druh DL k opravě";
                    return null;
            }

            if (novyDL != null)
                dz.KeDni = keDni;

            return novyDL;
        }

        /// <summary>
        /// Rebuilds an interim settlement inside the original DL. A temporary DL is created for the
        /// right period, its header fields and stock movements are copied over, and then the
        /// temporary DL and its DokladZapujcky entry are deleted. So the original DL, and its
        /// identity, stays attached to the invoice and the loan.
        /// </summary>
        private DodaciList OpravPrubeznyDLVyuctovani(DokladZapujcky dz, DodaciList puvodniDL, DateTime keDni, ref string chyba)
        {
            var zapujcka = dz.Zapujcka;

            //Musíme najít předchozí průběžné vyúčtování 
            //pokud je to první, tak datum zahájení
            DateTime? odDatumu = zapujcka.DokladyZapujcky
                .Where(x => x.Oid != dz.Oid && x.DruhDokladu == DruhDokladuZapujckyEnum.DL_průběžný && x.Doklad is DodaciList)
                .Where(x => x.KeDni == null || x.KeDni.Value.Date < keDni.Date)
                .OrderByDescending(x => x.KeDni ?? x.Doklad.Datum)
                .Select(x => (DateTime?)(x.KeDni ?? x.Doklad.Datum))
                .FirstOrDefault();

            // The period starts the day after the previous interim settlement. Other DL_průběžný
            // entries count if they are before keDni or have no KeDni. With none, the day before
            // DatumZahajeni is used. Example: previous settlement on day 10 gives a period from
            // day 11; a first settlement for a loan started on day 5 starts on day 5.
            if (odDatumu == null && zapujcka.DatumZahajeni != null)
                odDatumu = zapujcka.DatumZahajeni.Value.AddDays(-1);

            if (odDatumu == null)
            {
                chyba = $"Nelze stanovit počáteční datum průběžného vyúčtování";
                return null;
            }

            var novyDL = zapujcka.VytvorPrubeznyDL(odDatumu.Value.Date.AddDays(1), keDni, ref chyba, null);
            if (novyDL == null)
                return null;

            puvodniDL.PotlacitLimitPohledavek = novyDL.PotlacitLimitPohledavek;
            puvodniDL.Typ = novyDL.Typ;
            puvodniDL.Subjekt = novyDL.Subjekt;
            puvodniDL.Datum = novyDL.Datum;
            puvodniDL.PravniSubjektJmeno = novyDL.PravniSubjektJmeno;
            puvodniDL.Zakazka = novyDL.Zakazka;
            puvodniDL.Poznamka = novyDL.Poznamka;
            puvodniDL.CiziZakazka = novyDL.CiziZakazka;
            puvodniDL.HS_Obj = novyDL.HS_Obj;
            // The movements are copied into a list first, so that moving each one's Doklad to the
            // original DL does not change the sequence being walked.
            foreach (var ps in novyDL.PohybyProduktu.ToList())
            {
                ps.Doklad = puvodniDL;
            }
            // The temporary DL's DokladZapujcky entry is removed if the creation method added one,
            // so the loan keeps only the entry for the original DL.
            var dl = zapujcka.DokladyZapujcky.FirstOrDefault(x => x.Doklad?.Oid == novyDL.Oid);
            if (dl != null)
                dl.Delete();

            novyDL.Delete();

            return puvodniDL;
        }

        /// <summary>
        /// Settles one loan. If the detail form is in edit mode it is saved first. The settlement
        /// dialog runs through RunAction, then in one data space the DL is created, optionally
        /// invoiced, and the deposit is optionally returned to the customer, with a save after each
        /// step. Card amounts for the terminal are kept in the locals above and sent only at the
        /// end, after the form is closed and the list reloaded.
        /// </summary>
        private async void VyuctovatButton_Clicked(object sender, EventArgs e)
        {
            decimal castkaJistinyDoTerminalu = 0;
            string variabilniSymbolTerminalu = null;
            decimal castkaZDLDoTerminalu = 0;
            string variabilniSymbolZDLKTerminalu = null;
            int? dlDokladOidKTerminalu = null;
            AXForm formKUzavreni = null;

            try
            {
                if (sender is AXMenuItem)
                {
                    var form = (FormData)((AXMenuItem)sender).Form;
                    bool pokracovat = true;

                    if (form is Alvilia.Aplikace.Forms.FormDoklad dok)
                    {
                        // formKUzavreni is the detail form to close after a settled dialog. After
                        // a successful save it becomes the form returned by Zobrazit; list forms
                        // leave it null.
                        formKUzavreni = form;
                        if (dok.StavEditace != TypPraceSDatyEnum.Zobrazeni)
                        {
                            pokracovat = false;
                            if (SupervisorCore.ShowDialogMessage("Zápůjčka je v režimu editace. Uložit a pak vyúčtovat?", "Editace", AXDialogButtons.OkCancel, AXDialogIcons.Warning) == AXDialogResultEnum.OK)
                            {
                                // If saving fails, pokracovat stays false. The handler then skips
                                // the settlement but still reloads the list and runs the terminal
                                // part, which has no amounts at that point.
                                if (dok.Ulozit())
                                {
                                    pokracovat = true;
                                    formKUzavreni = dok.Zobrazit() as AXForm;
                                }
                                else
                                {
                                    SupervisorCore.HideWaitForm();
                                    SupervisorCore.ShowDialogMessage("Nepodařilo se uložit zápůjčku. Vyúčtování přerušeno.", "", AXDialogButtons.Ok, AXDialogIcons.Error);
                                }
                            }
                            else
                                return;
                        }
                    }

                    if (pokracovat)
                    {
                        IAXObject doklad = form.FocusedDataObject?.GetDataObject(form.DataSpace);
                        Zapujcka zap = doklad as Zapujcka;

                        if (zap != null)
                        {
                            // The settlement dialog runs as a platform action. Its Task<object>
                            // result is read as VysledekDialoguDokonceniZApujcky, and a cancelled
                            // dialog or a result of any other type gives null, which skips
                            // everything below.
                            var vysledek = await (Task<object>)SupervisorCore.PlatformSuperVisor.RunAction("VyuctovaniZapujcky", new object[] { zap, form }) as VysledekDialoguDokonceniZApujcky?;
                            if (vysledek != null)
                            {
                                if (vysledek.Value.Vyuctovat == true || vysledek.Value.VratitJistinu == true)
                                {
                                    using (DatovyProstor prostor = new DatovyProstor<Zapujcka>())
                                    {
                                        try
                                        {
                                            try
                                            {
                                                string error = "";
                                                bool ok = true;

                                                // The loan is loaded again by Oid in the new
                                                // session, so all changes go through this data space
                                                // and not through the form's copy.
                                                Zapujcka zapujcka = prostor.Session.GetObjectByKey<Zapujcka>(zap.Oid);
                                                string prot = "";

                                                if (vysledek.Value.Vyuctovat == true)
                                                {
                                                    SupervisorCore.ShowWaitWindow("Vyúčtování DL ...");
                                                    if (zapujcka != null)
                                                    {
                                                        // The check uses the chosen settlement date, or
                                                        // today when none was given. A closed VAT month ends
                                                        // the handler before anything is changed.
                                                        if (JeDatumVyuctovaniVUzavrenemDPH(prostor.Session, vysledek.Value.DatumVyuctovani ?? DateTime.Today, ref error))
                                                        {
                                                            SupervisorCore.HideWaitForm();
                                                            SupervisorCore.ShowDialogMessage(error);
                                                            return;
                                                        }

                                                        // The settlement type and the cash and card amounts
                                                        // from the dialog are written on the loan before the
                                                        // DL is created.
                                                        if (vysledek.Value.VyuctovatNaFakturu == true)
                                                            zapujcka.TypDL = ZpusobVyuctovaniZapujckyEnum.DL_k_fakturaci;
                                                        else
                                                            zapujcka.TypDL = ZpusobVyuctovaniZapujckyEnum.Prodejka;
                                                        zapujcka.CastkaHotove = vysledek.Value.CastkaHotove;
                                                        zapujcka.CastkaKartou = vysledek.Value.CastkaKartou;

                                                        DodaciList dl = null;
                                                        FakturaVystavena faktura = null;
                                                        //konečné vyúčtování
                                                        if (vysledek.Value.TypVyuctovani == TypVyuctovaniZapujckyEnum.Konečné)
                                                        {
                                                            DateTime dat = vysledek.Value.DatumVyuctovani ?? DateTime.Today;

                                                            DokladZapujcky prubeznyZDL = null;
                                                            // With no final DL yet, the latest cancelled interim
                                                            // settlement is reused as the final one. Its kind
                                                            // becomes DL_konečný and its kept invoice is reused,
                                                            // unless that invoice is blocked. If the final DL
                                                            // cannot be created, the kind is set back to
                                                            // DL_storno_průběžný.
                                                            if (!zapujcka.DokladyZapujcky.Any(x => x.DruhDokladu == DruhDokladuZapujckyEnum.DL_konečný && x.Doklad is DodaciList))
                                                            {
                                                                prubeznyZDL = zapujcka.DokladyZapujcky
                                                                    .Where(x => x.DruhDokladu == DruhDokladuZapujckyEnum.DL_storno_průběžný && x.Doklad is DodaciList)
                                                                    .OrderByDescending(x => x.KeDni ?? x.Doklad.Datum)
                                                                    .ThenByDescending(x => x.Doklad.Oid)
                                                                    .FirstOrDefault();
                                                                if (prubeznyZDL != null)
                                                                {
                                                                    faktura = prubeznyZDL.FakturaStornovanehoDL;
                                                                    if (JeFakturaBlokovanaProUpravuVyuctovani(faktura, "opravit", ref error))
                                                                    {
                                                                        SupervisorCore.HideWaitForm();
                                                                        SupervisorCore.ShowDialogMessage(error);
                                                                        prostor.Cancel();
                                                                        return;
                                                                    }
                                                                    prubeznyZDL.DruhDokladu = DruhDokladuZapujckyEnum.DL_konečný;
                                                                }
                                                            }

                                                            dl = zapujcka.VytvorKonecnyDL(dat, ref error);
                                                            if (dl == null && prubeznyZDL != null)
                                                                prubeznyZDL.DruhDokladu = DruhDokladuZapujckyEnum.DL_storno_průběžný;
                                                        }
                                                        else if (vysledek.Value.TypVyuctovani == TypVyuctovaniZapujckyEnum.Průběžné)
                                                        {
                                                            DateTime dat = vysledek.Value.DatumVyuctovani ?? DateTime.Today;
                                                            dl = zapujcka.VytvorPrubeznyDL(dat, ref error);
                                                        }
                                                        else if (vysledek.Value.TypVyuctovani == TypVyuctovaniZapujckyEnum.Prodej)
                                                        {
                                                            DateTime dat = vysledek.Value.DatumVyuctovani ?? DateTime.Today;
                                                            dl = zapujcka.VytvorDLProdej(dat, ref error, true);
                                                        }



                                                        if (dl != null)
                                                        {
                                                            // The invoice that the new DL will go into (its own
                                                            // or the reused one) is checked before the first
                                                            // save; a blocked invoice cancels the data space.
                                                            if (JeFakturaBlokovanaProUpravuVyuctovani(dl.Faktura ?? faktura, "opravit", ref error))
                                                            {
                                                                SupervisorCore.HideWaitForm();
                                                                SupervisorCore.ShowDialogMessage(error);
                                                                prostor.Cancel();
                                                                return;
                                                            }

                                                            // First save: the DL and the loan changes are
                                                            // committed before invoicing, so a later invoice
                                                            // failure does not undo the DL unless the data space
                                                            // is cancelled afterwards.
                                                            ok = prostor.Save(true);
                                                            if (!ok)
                                                            {
                                                                SupervisorCore.HideWaitForm();
                                                                SupervisorCore.ShowDialogMessage($"Chyba při uložení DL{Environment.NewLine}{prostor?.Exception?.Message}");
                                                            }
                                                            else
                                                            {
                                                                prot += $"Vystaven DL č.: {dl.Cislo}{Environment.NewLine}";

                                                                // A non-invoiced sales receipt without payment
                                                                // transactions marks its card amount for the
                                                                // terminal. A negative amount is later refunded, and
                                                                // a positive one is sent with this DL.
                                                                if (!vysledek.Value.Fakturovatdl && dl.Typ == TypDodacihoListuEnum.Prodejka && dl.PlatebniTransakce.Count == 0)
                                                                {
                                                                    castkaZDLDoTerminalu = dl.CastkaKartouNarMena;
                                                                    variabilniSymbolZDLKTerminalu = zapujcka.Cislo.ToString();
                                                                    dlDokladOidKTerminalu = dl.Oid;
                                                                }
                                                                //SDVSS-120
                                                                if (vysledek.Value.TisknoutDL == true && vysledek.Value.TisknoutParagon > 0 && dl != null)
                                                                {
                                                                    if (vysledek.Value.KlicSestavyParagonu > 0)
                                                                        dl.Vytisknout(vysledek.Value.TisknoutParagon, Serializace.CacheSerializaci.FirstOrDefault(x => x.Oid == vysledek.Value.KlicSestavyParagonu)?.Nazev);
                                                                    else
                                                                        dl.Vytisknout(vysledek.Value.TisknoutParagon);

                                                                }
                                                                SupervisorCore.HideWaitForm();

                                                                //vystavení faktury
                                                                if (vysledek.Value.Fakturovatdl == true && dl != null && (vysledek.Value.TypVyuctovani != TypVyuctovaniZapujckyEnum.Konečné || dl.Castka != 0))
                                                                {
                                                                    FakturaVystavena fakt = faktura;
                                                                    if (dl.Faktura == null && fakt == null)
                                                                    {
                                                                        SupervisorCore.ShowWaitWindow($"Vystavení faktury ...");

                                                                        bool fakturaVytvorena = false;
                                                                        string chyba = "";

                                                                        //pořízení faktury
                                                                        SablonaDokladu sablona = dl.Sablona;
                                                                        SablonaDodaciList sablonaDL = sablona as SablonaDodaciList;
                                                                        if (sablonaDL != null)
                                                                        {
                                                                            RadaDokladu rada = sablonaDL.RadaFakturHodnota;
                                                                            // When the DL template has no series object but has
                                                                            // a series code, the series is looked up by the
                                                                            // invoice data type, the fiscal year containing the
                                                                            // DL date, and the code. No matching year or series
                                                                            // gives the "Nelze určit řadu faktur" error.
                                                                            if (rada == null && !string.IsNullOrWhiteSpace(sablonaDL.KodRadyFakturHodnota))
                                                                            {
                                                                                var dataInfoDL = SupervisorKlasikCore.DejDataInfo(typeof(FakturaVystavena), prostor.Session);
                                                                                var rokOid = prostor.Session.Query<UcetniRok>()
                                                                                    .Where(x => x.DatumOd.Date <= dl.Datum.Date && x.DatumDo.Date >= dl.Datum.Date)
                                                                                    .FirstOrDefault()?.Oid;
                                                                                rada = prostor.Session.Query<RadaDokladu>()
                                                                                    .Where(x => x.TypDokladu != null && x.TypDokladu == dataInfoDL && x.UcetniRok.Oid == rokOid &&
                                                                                    x.Rada == sablonaDL.KodRadyFakturHodnota).FirstOrDefault();
                                                                            }

                                                                            if (rada != null)
                                                                            {
                                                                                if (Doklad.Poridit(rada, null) is FakturaVystavena vznikla)
                                                                                {
                                                                                    fakt = vznikla;
                                                                                    fakturaVytvorena = true;
                                                                                }
                                                                                else
                                                                                {
                                                                                    chyba = $" FV nejde pořídit (neočekávána chyba)";
                                                                                }
                                                                            }
                                                                            else
                                                                            {
                                                                                chyba = $"Nelze určit řadu faktur";
                                                                            }
                                                                        }
                                                                        else
                                                                        {
                                                                            chyba = $"Nelze určit řadu faktur, chybí šablona DL";
                                                                        }

                                                                        // The error is reported only when no invoice was
                                                                        // created; ok becomes false, so the loading below is
                                                                        // skipped and the data space is cancelled at the
                                                                        // end.
                                                                        if (!fakturaVytvorena && !string.IsNullOrWhiteSpace(chyba))
                                                                        {
                                                                            ok = false;
                                                                            SupervisorCore.HideWaitForm();
                                                                            SupervisorCore.ShowDialogMessage(chyba);
                                                                        }
                                                                    }
                                                                    else
                                                                    {
                                                                        SupervisorCore.ShowWaitWindow($"Oprava faktury ...");
                                                                        // An existing invoice on the DL, or the one reused
                                                                        // from a cancelled interim settlement, is updated
                                                                        // instead of a new one being created.
                                                                        fakt = dl.Faktura ?? faktura;
                                                                    }
                                                                    if (fakt != null)
                                                                    {
                                                                        string s1 = "";
                                                                        // A new invoice skips this early check. The second
                                                                        // check below, after the rows are loaded, applies to
                                                                        // new and existing invoices alike and cancels the
                                                                        // data space when it fails.
                                                                        if (!fakt.IsNew && JeFakturaBlokovanaProUpravuVyuctovani(fakt, "vyfakturovat", ref s1))
                                                                        {
                                                                            SupervisorCore.ShowDialogMessage(s1);
                                                                            ok = false;
                                                                        }

                                                                        if (ok)
                                                                        {
                                                                            // Rounding is set to 0 decimal places before the DL
                                                                            // movements are loaded, so the loaded rows and
                                                                            // totals use it.
                                                                            fakt.DesetinnychMistZaokrohleni = 0;
                                                                            string chybaF = "";
                                                                            var nahrayat = fakt.NactiPohybyZDodacichListu(dl, ref chybaF);
                                                                            if (!nahrayat)
                                                                            {
                                                                                SupervisorCore.ShowDialogMessage($"Nepodařilo se načíst DL do faktury.{Environment.NewLine}{chybaF}");
                                                                                prostor.Cancel();
                                                                                return;
                                                                            }

                                                                            // A payment method is set only when the dialog gave
                                                                            // a positive Oid; otherwise the invoice keeps its
                                                                            // own.
                                                                            if (vysledek.Value.OidZpusobuUhradyFaktury > 0)
                                                                                fakt.ZpusobUhrady = fakt.Session.GetObjectByKey<ZpusobUhrady>(vysledek.Value.OidZpusobuUhradyFaktury);

                                                                            if (JeFakturaBlokovanaProUpravuVyuctovani(fakt, "vyfakturovat", ref s1))
                                                                            {
                                                                                SupervisorCore.ShowDialogMessage(s1);
                                                                                prostor.Cancel();
                                                                                return;
                                                                            }

                                                                            ok = prostor.Save(true);
                                                                            if (!ok)
                                                                            {
                                                                                SupervisorCore.ShowDialogMessage($"Chyba při faktury{Environment.NewLine}{prostor?.Exception?.Message}");
                                                                            }
                                                                            else
                                                                            {
                                                                                // When the invoice is paid from a deposit (Záloha),
                                                                                // the terminal amount becomes the invoice amount
                                                                                // after the deposit deduction, with the invoice's
                                                                                // variable symbol and Oid, replacing any amount set
                                                                                // from the DL.
                                                                                var z = fakt.ZpusobUhrady;
                                                                                if (z != null && z.Typ == ZpusobUhrady.TypZpusobuUhradyEnum.Záloha)
                                                                                {
                                                                                    castkaZDLDoTerminalu = fakt.CastkaPoOdpoctuZalohy;
                                                                                    variabilniSymbolZDLKTerminalu = fakt.VariabilniSymbol;
                                                                                    dlDokladOidKTerminalu = fakt.Oid;
                                                                                }
                                                                            }
                                                                            if (ok)
                                                                                prot += $"Vystavena FV č.: {fakt.Cislo}{Environment.NewLine}";

                                                                            //SDVSS-120
                                                                            if (ok && vysledek.Value.TisknoutFV && vysledek.Value.PocetKopiiFV > 0 && fakt != null)
                                                                            {
                                                                                if (vysledek.Value.KlicSestavyFV > 0)
                                                                                    fakt.Vytisknout(vysledek.Value.PocetKopiiFV, Serializace.CacheSerializaci.FirstOrDefault(x => x.Oid == vysledek.Value.KlicSestavyFV)?.Nazev);
                                                                                else
                                                                                    fakt.Vytisknout(vysledek.Value.PocetKopiiFV);
                                                                            }
                                                                        }
                                                                    }
                                                                }
                                                            }
                                                        }
                                                        else
                                                        {
                                                            // A null DL stops the settlement with the error from
                                                            // the creation method, and ok = false later cancels
                                                            // the data space.
                                                            ok = false;
                                                            SupervisorCore.ShowDialogMessage($"Nepodařilo se vytvořit DL.{Environment.NewLine}{error}");
                                                        }
                                                    }
                                                }

                                                //vratka jistiny
                                                if (ok && vysledek.Value.VratitJistinu == true && vysledek.Value.VratitCastkuJistiny > 0)
                                                {
                                                    if ((zapujcka.StavZapujcky >= StavZapujckyEnum.Vráceno) || zapujcka.StavZapujcky == StavZapujckyEnum.Zapůjčeno)
                                                    {
                                                        decimal castkaKartou = 0;
                                                        decimal castkaHotove = 0;
                                                        // The whole return amount goes either to card or to
                                                        // cash, following how the deposit was paid
                                                        // (JePlatbaJistinyKartou).
                                                        if (zapujcka.JePlatbaJistinyKartou)
                                                            castkaKartou = vysledek.Value.VratitCastkuJistiny;
                                                        else
                                                            castkaHotove = vysledek.Value.VratitCastkuJistiny;

                                                        //vydání
                                                        string chyba = "";
                                                        DruhPohybuPokladny druhVratkyJistiny = prostor.Session.GetObjectByKey<DruhPohybuPokladny>(Zapujcka.OidDPVydejJistiny);

                                                        PokladniDoklad pokladniDoklad = null;
                                                        var dokladJistiny = zapujcka.DokladyZapujcky.FirstOrDefault(x => x.DruhDokladu == DruhDokladuZapujckyEnum.Vratka_jistiny)?.Doklad;
                                                        DateTime datum = vysledek.Value.DatumVratkyJistina ?? DateTime.Now;


                                                        if (dokladJistiny is PokladniDoklad)
                                                            pokladniDoklad = (PokladniDoklad)dokladJistiny;

                                                        //vytvoření
                                                        if ((pokladniDoklad == null && castkaHotove != 0) || pokladniDoklad != null)
                                                        {
                                                            SupervisorCore.ShowWaitWindow($"Vratka jistiny ...");
                                                            if (pokladniDoklad == null)
                                                            {
                                                                pokladniDoklad = zapujcka.dejPokladniDoklad(datum);
                                                                if (pokladniDoklad != null)
                                                                {
                                                                    pokladniDoklad.DruhDokladu = DruhPokladnihoDokladuEnum.VÝDEJ;
                                                                    zapujcka.DokladyZapujcky.Add(new DokladZapujcky(prostor.Session) { DruhDokladu = DruhDokladuZapujckyEnum.Vratka_jistiny, Doklad = pokladniDoklad, KeDni = datum });
                                                                }
                                                            }
                                                            if (pokladniDoklad != null)
                                                            {
                                                                // The old rows are deleted and one new row is added
                                                                // with the cash amount. For a card return an
                                                                // existing document is therefore left with a 0 row.
                                                                prostor.Session.Delete(pokladniDoklad.Radky);
                                                                pokladniDoklad.Datum = datum;
                                                                pokladniDoklad.Subjekt = zapujcka.Odberatel;
                                                                pokladniDoklad.PravniSubjektJmeno = zapujcka.NazevOdberatele;
                                                                RadekPokladnihoDokladu radek = new RadekPokladnihoDokladu(prostor.Session);
                                                                pokladniDoklad.Radky.Add(radek);
                                                                radek.DruhPohybu = druhVratkyJistiny;
                                                                radek.Castka = castkaHotove;
                                                                radek.Stredisko = zapujcka.Stredisko;
                                                                radek.Zakazka = zapujcka;
                                                                pokladniDoklad.Zakazka = zapujcka;

                                                                DokladZapujcky dokZap = zapujcka.DokladyZapujcky.FirstOrDefault(x => x.DruhDokladu == DruhDokladuZapujckyEnum.Vratka_jistiny);
                                                                if (dokZap != null)
                                                                    dokZap.KeDni = datum;
                                                            }
                                                            else
                                                            {
                                                                chyba = $"Nezdařilo se vytvoření Pokladního dokladu - vratka jistiny";
                                                            }
                                                        }

                                                        // The card part is stored on the loan before saving.
                                                        // The terminal refund is prepared only after a
                                                        // successful save with no error, and only for a
                                                        // positive card amount.
                                                        zapujcka.JistinaVracenaKartou = castkaKartou;
                                                        ok = prostor.Save(true);

                                                        if (ok && string.IsNullOrWhiteSpace(chyba) && castkaKartou > 0)
                                                        {
                                                            castkaJistinyDoTerminalu = castkaKartou;
                                                            variabilniSymbolTerminalu = zapujcka.Cislo.ToString();
                                                        }

                                                        if (!ok)
                                                        {
                                                            chyba = $"Nezdařilo se úložení vratky jistiny {Environment.NewLine}{prostor.Exception.Message}";
                                                        }
                                                        if (!string.IsNullOrWhiteSpace(chyba))
                                                        {
                                                            SupervisorCore.HideWaitForm();
                                                            SupervisorCore.ShowDialogMessage(chyba);
                                                        }
                                                        else
                                                        {
                                                            if (pokladniDoklad != null && vysledek.Value.TisknoutVratkuJistiny)
                                                            {
                                                                pokladniDoklad.Vytisknout();
                                                            }
                                                            if (pokladniDoklad != null && vysledek.Value.ZobrazitDokladJistiny)
                                                            {
                                                                ChovaniAplikace.ZobrazData(typeof(PokladniDoklad), pokladniDoklad.Oid);
                                                            }
                                                        }

                                                        if (ok && pokladniDoklad != null)
                                                            prot += $"Vratka jistiny č.: {pokladniDoklad.Cislo}{Environment.NewLine}";
                                                    }
                                                }

                                                // The summary lists the documents that were issued.
                                                // It is shown only when at least one line was
                                                // written, and its heading follows ok.
                                                SupervisorCore.HideWaitForm();
                                                if (!string.IsNullOrWhiteSpace(prot))
                                                {
                                                    SupervisorCore.ShowDialogMessage($"{(ok ? "Vyúčtování dokončeno." : "Vyúčtování nebylo dokončeno.")}{Environment.NewLine}{prot}");
                                                }

                                                // On failure the data space is cancelled and the
                                                // handler returns. That skips closing the form,
                                                // reloading the list and any terminal call, even for
                                                // amounts collected before the failure.
                                                if (ok == false)
                                                {
                                                    prostor.Cancel();
                                                    return;
                                                }
                                            }
                                            catch
                                            {
                                                // Any exception cancels the data space and is
                                                // rethrown to the outer catch, which shows it after
                                                // the finally blocks have run.
                                                prostor.Cancel();
                                                throw;
                                            }
                                        }
                                        finally
                                        {
                                            // OdblokujDoklady(false) runs on every exit from the
                                            // data space, including the early returns above.
                                            prostor.OdblokujDoklady(false);
                                        }
                                    }
                                }

                                // The detail form closes only after a dialog result was processed;
                                // when the user cancels the dialog it stays open.
                                formKUzavreni?.Close(true, false);
                            }
                        }
                    }

                    //refresh listu
                    var pj = ((AXMenuItem)sender).Form?.Interaction?.Creator?.Form;
                    // The list to reload is the form that created the sender form's interaction
                    // (the book behind a detail), or else the sender form itself. Only a FormKniha
                    // is reloaded.
                    if (pj == null)
                        pj = ((AXMenuItem)sender)?.Form;
                    FormKniha knizka = pj as FormKniha;
                    if (knizka != null)
                        knizka.ReloadData(false);

                    // Terminal calls come last, outside the data space. A deposit paid by card is
                    // refunded. A negative DL amount is refunded as its absolute value (e.g. -250
                    // refunds 250). A positive amount is sent together with the document loaded
                    // again by Oid in a new data space.
                    if (castkaJistinyDoTerminalu > 0)
                        PlatebniTerminalSluzba.VratDoTerminalu(castkaJistinyDoTerminalu, variabilniSymbolTerminalu, true);

                    if (castkaZDLDoTerminalu < 0)
                        PlatebniTerminalSluzba.VratDoTerminalu(-castkaZDLDoTerminalu, variabilniSymbolZDLKTerminalu, true);
                    else if (castkaZDLDoTerminalu > 0)
                    {
                        using (DatovyProstor prostor = new DatovyProstor())
                        {
                            Doklad doklad =
                                dlDokladOidKTerminalu != null
                                ? prostor.Session.GetObjectByKey<Doklad>((int)dlDokladOidKTerminalu)
                                : null;
                            PlatebniTerminalSluzba.OdesliDoTerminalu(castkaZDLDoTerminalu, variabilniSymbolZDLKTerminalu, doklad, true);
                        }

                    }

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
        /// Records the deposit of one loan after the PoVznikuZapujcky dialog. The cash part goes to
        /// a Příjem_jistiny cash document, the card part to the loan's PolozkaJistiny ledger item.
        /// The loan's deposit fields are updated, saved, and the contract is optionally printed. A
        /// card amount is sent to the terminal only after the list is reloaded.
        /// </summary>
        private async void PrevzitJistinuButton_Clicked(object sender, EventArgs e)
        {
            decimal castkaJistinyDoTerminalu = 0;
            string variabilniSymbolTerminalu = null;
            AXForm formKUzavreni = null;

            if (sender is AXMenuItem mi)
            {
                var form = (FormData)mi.Form;
                bool pokracovat = true;

                if (form is Alvilia.Aplikace.Forms.FormDoklad dok)
                {
                    formKUzavreni = form;
                    if (dok.StavEditace != TypPraceSDatyEnum.Zobrazeni)
                    {
                        pokracovat = false;
                        if (SupervisorCore.ShowDialogMessage("Zápůjčka je v režimu editace. Uložit a pak jistina?", "Editace", AXDialogButtons.OkCancel, AXDialogIcons.Warning) == AXDialogResultEnum.OK)
                        {
                            if (dok.Ulozit())
                            {
                                pokracovat = true;
                                formKUzavreni = dok.Zobrazit() as AXForm;
                            }
                            else
                            {
                                SupervisorCore.ShowDialogMessage("Nepodařilo se uložit zápůjčku");
                            }
                        }
                        else
                            return;
                    }
                }

                if (pokracovat)
                {
                    IAXObject doklad = form.FocusedDataObject?.GetDataObject(form.DataSpace);
                    Zapujcka zap = doklad as Zapujcka;

                    if (zap != null)
                    {
                        // A null result (dialog cancelled or a different result type) skips all
                        // data work and closing the form; the list is still reloaded.
                        var vysledek = await (Task<object>)SupervisorCore.PlatformSuperVisor.RunAction("PoVznikuZapujcky", new object[] { zap, form }) as VysledekDialoguVznikuZApujcky?;
                        if (vysledek != null)
                        {
                            using (DatovyProstor prostor = new DatovyProstor<PokladniDoklad>())
                            {
                                Zapujcka zapujcka = prostor.Session.GetObjectByKey<Zapujcka>(zap.Oid);
                                if (zapujcka != null)
                                {
                                    //vznik jistiny
                                    if (vysledek.Value.PrijatJistinu == true)
                                    {
                                        string prot = "";
                                        DruhPohybuPokladny druhPrijemuJistiny = prostor.Session.GetObjectByKey<DruhPohybuPokladny>(Zapujcka.OidDPPrijemJistiny);

                                        PokladniDoklad pokladniDoklad = null;

                                        var dokladJistiny = zapujcka.DokladyZapujcky.FirstOrDefault(x => x.DruhDokladu == DruhDokladuZapujckyEnum.Příjem_jistiny)?.Doklad;
                                        if (dokladJistiny is PokladniDoklad)
                                            pokladniDoklad = (PokladniDoklad)dokladJistiny;

                                        decimal castkaJistinyHotove = 0;
                                        decimal castkaJistinyKartou = 0;
                                        // The whole amount goes to cash or to card according to
                                        // the dialog, so one of the two amounts is always 0.
                                        if (vysledek.Value.JistinaKartou)
                                            castkaJistinyKartou = vysledek.Value.PrijatCastkuJistiny;
                                        else
                                            castkaJistinyHotove = vysledek.Value.PrijatCastkuJistiny;

                                        DateTime datum =
                                        vysledek.Value.DatumPrijetiJistiny ?? DateTime.Now.Date;

                                        // The cash document is written when none exists and the
                                        // cash amount is non-zero, or when the existing one
                                        // differs in amount or date. Writing it resets the card
                                        // flags, and the card block below sets them again when a
                                        // card amount is present.
                                        if ((pokladniDoklad == null && castkaJistinyHotove != 0) || (pokladniDoklad != null && ((pokladniDoklad.Castka != castkaJistinyHotove) || pokladniDoklad.Datum != datum)))
                                        {
                                            zapujcka.JePlatbaJistinyKartou = false;
                                            zapujcka.JistinaPrijataKartou = 0;

                                            //SDVSS-346
                                            if (pokladniDoklad == null)
                                            {
                                                pokladniDoklad = zapujcka.dejPokladniDoklad(datum);
                                                if (pokladniDoklad != null)
                                                {
                                                    pokladniDoklad.DruhDokladu = DruhPokladnihoDokladuEnum.PŘÍJEM;
                                                    zapujcka.DokladyZapujcky.Add(new DokladZapujcky(prostor.Session) { DruhDokladu = DruhDokladuZapujckyEnum.Příjem_jistiny, Doklad = pokladniDoklad, KeDni = datum });
                                                }
                                            }
                                            if (pokladniDoklad != null)
                                            {
                                                pokladniDoklad.Datum = datum;
                                                // Existing rows are deleted and one row with the
                                                // cash amount is added, so a repeated run replaces
                                                // the amount instead of adding to it.
                                                prostor.Session.Delete(pokladniDoklad.Radky);
                                                pokladniDoklad.Subjekt = zapujcka.Odberatel;
                                                pokladniDoklad.PravniSubjektJmeno = zapujcka.NazevOdberatele;
                                                RadekPokladnihoDokladu radek = new RadekPokladnihoDokladu(prostor.Session);
                                                pokladniDoklad.Radky.Add(radek);
                                                radek.DruhPohybu = druhPrijemuJistiny;
                                                radek.Castka = castkaJistinyHotove;
                                                radek.Stredisko = zapujcka.Stredisko;
                                                radek.Zakazka = zapujcka;
                                                pokladniDoklad.Zakazka = zapujcka;

                                                DokladZapujcky dokZap = zapujcka.DokladyZapujcky.FirstOrDefault(x => x.DruhDokladu == DruhDokladuZapujckyEnum.Příjem_jistiny);
                                                if (dokZap != null)
                                                    dokZap.KeDni = datum;

                                            }
                                            else
                                            {
                                                prot = $"Nezdařilo se vytvoření Pokladního dokladu - převzetí jistiny";
                                            }
                                        }

                                        // The card block runs when there is no item yet and the
                                        // card amount is non-zero, or the existing item differs in
                                        // amount or in date from the loan's DatumPrijetiJistiny.
                                        // Switching a deposit of 1000 from card to cash ends with
                                        // the item's amount at 0 and both card fields cleared.
                                        if ((zapujcka.PolozkaJistiny == null && castkaJistinyKartou != 0) || (zapujcka.PolozkaJistiny != null && (zapujcka.PolozkaJistiny.CastkaPredpis != castkaJistinyKartou || zapujcka.PolozkaJistiny.DatumZapisu != zapujcka.DatumPrijetiJistiny)))
                                        {
                                            zapujcka.JistinaPrijataKartou = castkaJistinyKartou;
                                            if (castkaJistinyKartou == 0) zapujcka.JePlatbaJistinyKartou = false;
                                            else zapujcka.JePlatbaJistinyKartou = true;

                                            if (zapujcka.PolozkaJistiny == null)
                                            {
                                                PolozkaSaldokonta polozka = null;
                                                polozka = new PolozkaSaldokonta(prostor.Session);
                                                // A new ledger item is named "JIS-" plus the loan
                                                // number, uses the loan number as its variable
                                                // symbol and is created as a received advance.
                                                string druhJistiny = "JIS";

                                                polozka.Polozka = $"{druhJistiny}-{zapujcka.Cislo}";
                                                polozka.VariabilniSymbol = zapujcka.Cislo.ToString();
                                                polozka.Druh = DruhPolozkySaldaEnum.Prijatá_záloha;

                                                zapujcka.PolozkaJistiny = polozka;
                                            }

                                            if (zapujcka.PolozkaJistiny != null)
                                            {
                                                zapujcka.PolozkaJistiny.DatumZapisu = datum;
                                                zapujcka.PolozkaJistiny.CastkaPredpis = castkaJistinyKartou;
                                                zapujcka.PolozkaJistiny.Subjekt = zapujcka.Odberatel;
                                                zapujcka.PolozkaJistiny.NazevSubjektu = zapujcka.NazevOdberatele;
                                            }
                                            else
                                            {
                                                prot = $"Nezdařilo se vytvoření saldokontní položky - převzetí jistiny";
                                            }
                                        }

                                        // CastkaJistiny always takes the dialog amount, even when
                                        // neither document needed a change.
                                        zapujcka.CastkaJistiny = vysledek.Value.PrijatCastkuJistiny;
                                        bool ok = prostor.Save(true);

                                        // The terminal amount is set only after a successful save
                                        // with no protocol error, and only for a positive card
                                        // amount.
                                        if (ok && string.IsNullOrWhiteSpace(prot))
                                        {
                                            if (vysledek.Value.JistinaKartou && castkaJistinyKartou > 0)
                                            {
                                                castkaJistinyDoTerminalu = castkaJistinyKartou;
                                                variabilniSymbolTerminalu = zapujcka.Cislo.ToString();
                                            }
                                        }

                                        if (!ok)
                                        {
                                            prot = $"Nezdařilo se úložení dokladu jistiny";
                                        }
                                        else
                                        {
                                            // After a successful save the user is told how the
                                            // deposit was taken. The cash document is then printed
                                            // or opened on request; a cash deposit without a
                                            // document shows no message.
                                            if (zapujcka.JePlatbaJistinyKartou)
                                            {
                                                SupervisorCore.ShowDialogMessage($"Přijata jistina {castkaJistinyKartou:n2} kartou");
                                            }
                                            else
                                            {
                                                if (pokladniDoklad != null)
                                                {
                                                    SupervisorCore.ShowDialogMessage($"Přijata jistina {pokladniDoklad.Castka:n2} dokladem {pokladniDoklad.ThisString}");
                                                    if (vysledek.Value.TisknoutPrijemJistiny)
                                                    {
                                                        pokladniDoklad.Vytisknout();
                                                    }
                                                    if (vysledek.Value.ZobrazitDokladJistiny)
                                                    {
                                                        ChovaniAplikace.ZobrazData(typeof(PokladniDoklad), pokladniDoklad.Oid);
                                                    }
                                                }
                                            }
                                        }

                                        if (!string.IsNullOrWhiteSpace(prot))
                                        {
                                            SupervisorCore.ShowDialogMessage(prot);
                                        }
                                    }

                                    // The contract is printed whether or not a deposit was taken
                                    // in this dialog, with the chosen report or the default one.
                                    if (vysledek.Value.TisknoutSmlouvu > 0)
                                    {
                                        if (vysledek.Value.KlicSestavySmlouvy > 0)
                                            zapujcka.Vytisknout(vysledek.Value.TisknoutSmlouvu, Serializace.CacheSerializaci.FirstOrDefault(x => x.Oid == vysledek.Value.KlicSestavySmlouvy)?.Nazev);
                                        else
                                            zapujcka.Vytisknout(vysledek.Value.TisknoutSmlouvu);
                                    }

                                }
                            }
                            formKUzavreni?.Close(true, false);
                        }
                    }
                }

                //refresh listu
                var pj = mi.Form?.Interaction?.Creator?.Form;
                if (pj == null)
                    pj = mi?.Form;
                FormKniha knizka = pj as FormKniha;
                if (knizka != null)
                    knizka.ReloadData(false);

                // The card deposit is sent without a linked document (null), identified only by
                // the loan number as variable symbol.
                if (castkaJistinyDoTerminalu > 0)
                    PlatebniTerminalSluzba.OdesliDoTerminalu(castkaJistinyDoTerminalu, variabilniSymbolTerminalu, null, true);
            }
        }

        /// <summary>
        /// Opens a new return protocol for the focused loan. The detail form is saved first when it
        /// is being edited, and a failed save opens nothing.
        /// </summary>
        private void ButVraceni_Clicked(object sender, EventArgs e)
        {
            if (sender is AXMenuItem)
            {
                Alvilia.Aplikace.Forms.FormData form = (Alvilia.Aplikace.Forms.FormData)((AXMenuItem)sender).Form;
                bool pokracovat = true;

                if (form is Alvilia.Aplikace.Forms.FormDoklad dok)
                {
                    if (dok.StavEditace != TypPraceSDatyEnum.Zobrazeni)
                    {
                        pokracovat = false;
                        if (SupervisorCore.ShowDialogMessage("Zápůjčka je v režimu editace. Uložit a pak protokol?", "Editace", AXDialogButtons.OkCancel, AXDialogIcons.Warning) == AXDialogResultEnum.OK)
                        {
                            if (dok.Ulozit())
                            {
                                pokracovat = true;
                                dok.Zobrazit();
                            }
                            else
                            {
                                SupervisorCore.ShowDialogMessage("Nepodařilo se uložit zápůjčku");
                            }
                        }
                        else
                            return;
                    }
                }

                if (pokracovat)
                {
                    IAXObject doklad = form.FocusedDataObject?.GetDataObject(form.DataSpace);
                    Zapujcka zap = doklad as Zapujcka;

                    if (zap != null)
                    {
                        FormKarta detail = ChovaniAplikace.DejFormDetailu((AXMenuItem)sender, typeof(ProtokolVraceniZapujcky)) as FormKarta;
                        if (detail != null)
                        {
                            FormKarta karta = detail;
                            // Poridit creates the new protocol in the card's own session. The loan
                            // is then loaded by Oid into that same session, so the protocol
                            // references an object of its own session.
                            karta.Poridit(null, 0, null);
                            ProtokolVraceniZapujcky prot = karta.FocusedDataObject as ProtokolVraceniZapujcky;
                            if (prot != null)
                            {
                                prot.Zapujcka = prot.Session.GetObjectByKey<Zapujcka>(zap.Oid);
                            }
                            karta.Show();
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Same flow as the return protocol, but creating a ProtokolPredaniZapujcky; the list form
        /// skips the edit check and goes straight to the focused loan.
        /// </summary>
        private void ButPredani_Clicked(object sender, EventArgs e)
        {
            if (sender is AXMenuItem)
            {
                Alvilia.Aplikace.Forms.FormData form = (Alvilia.Aplikace.Forms.FormData)((AXMenuItem)sender).Form;
                bool pokracovat = true;

                if (form is Alvilia.Aplikace.Forms.FormDoklad dok)
                {
                    if (dok.StavEditace != TypPraceSDatyEnum.Zobrazeni)
                    {
                        pokracovat = false;
                        if (SupervisorCore.ShowDialogMessage("Zápůjčka je v režimu editace. Uložit a pak protokol?", "Editace", AXDialogButtons.OkCancel, AXDialogIcons.Warning) == AXDialogResultEnum.OK)
                        {
                            if (dok.Ulozit())
                            {
                                pokracovat = true;
                                dok.Zobrazit();
                            }
                            else
                            {
                                SupervisorCore.ShowDialogMessage("Nepodařilo se uložit zápůjčku");
                            }
                        }
                        else
                            return;
                    }
                }

                if (pokracovat)
                {
                    IAXObject doklad = form.FocusedDataObject?.GetDataObject(form.DataSpace);
                    Zapujcka zap = doklad as Zapujcka;

                    if (zap != null)
                    {
                        FormKarta detail = ChovaniAplikace.DejFormDetailu((AXMenuItem)sender, typeof(ProtokolPredaniZapujcky)) as FormKarta;
                        if (detail != null)
                        {
                            FormKarta karta = detail;
                            karta.Poridit(null, 0, null);
                            ProtokolPredaniZapujcky prot = karta.FocusedDataObject as ProtokolPredaniZapujcky;
                            if (prot != null)
                            {
                                prot.Zapujcka = prot.Session.GetObjectByKey<Zapujcka>(zap.Oid);
                            }
                            karta.Show();
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Captures a signature for the focused loan on a detail form and attaches it to the loan.
        /// The signature image is written to a fixed file name in the temporary folder; a failed or
        /// cancelled capture ends without changes.
        /// </summary>
        private async void SignButton_Clicked(object sender, EventArgs e)
        {
            if (!(sender is AXMenuItem menuItem))
                return;

            if (!(menuItem.Form is FormDoklad form))
                return;

            if (!(form.FocusedDataObject is Zapujcka zapujcka))
                return;

            try
            {
                var file = Path.Combine(Path.GetTempPath(), "sign.png");

                // The signer name comes from the customer's default contact and may be null. The
                // loan's long description is passed as the text of what is being signed.
                var jmenoPodepisujiciho = zapujcka.Odberatel?.VychoziVazba?.OsobaNazev;
                var popisPredmetu = zapujcka.DlouhyPopis;

                bool podpisOk = await Supervisor.GetSignotecSign(file, jmenoPodepisujiciho, popisPredmetu);
                if (!podpisOk)
                    return;

                // The capture is awaited, so the user may close the form meanwhile. A disposed
                // form is not saved; the user is told the signature was not stored.
                if (form.IsDisposed)
                {
                    SupervisorCore.ShowDialogMessage(
                        SupervisorCore.Translate(
                            "Podpis byl pořízen, ale formulář byl mezitím zavřen. Uložení nebylo provedeno."
                        ),
                        "",
                        AXDialogButtons.Ok,
                        null
                    );
                    return;
                }

                // The form is saved before the signature is attached; the session is passed to
                // Podepis only when the loan is still new.
                form.Ulozit();

                DatovyObjekt.Podepis(
                    zapujcka.Guid.Value,
                    File.ReadAllBytes(file),
                    new AxSignatureMetadata()
                    {
                        DateTimeUTC = DateTime.UtcNow,
                        DocumentName = "",
                        DocumentType = AxSignatureMetadata.VerifyTypeEnum.None,
                        Name = "Podpis",
                        Duration_ms = 0,
                        Points_count = 0
                    },
                    PodpisObjektu.TypObrazkuPodpisuEnum.bitmap,
                    null,
                    zapujcka.IsNew ? zapujcka.Session : null
                );
                file = null;

                // After attaching, the loan reloads its signature and is marked for saving and
                // validation so the form reflects the new state.
                zapujcka.PodpisReload();
                zapujcka.ForceObjectSaving();
                zapujcka.ForceObjectValidation();
            }
            catch (Exception x)
            {
                SupervisorCore.ShowException(x);
            }
        }

        /// <summary>
        /// Sets the lookup filter for several loan fields after the base setup. Each matching
        /// branch replaces info.Criteria instead of combining with it. Contacts and foreign orders
        /// are limited to the customer, or to the customer and its legal entity when one is set.
        /// Foreign orders must also be active.
        /// </summary>
        public override void NastavHledacek(HledacekInfo info, IAXInteractive zPrvku, string jakoClen, IAXDataDescription data)
        {
            base.NastavHledacek(info, zPrvku, jakoClen, data);
            if (jakoClen == "ZastupceOdberatele" || jakoClen == "KontaktniOsoba")
            {
                if (data is Zakazka)
                {
                    Subjekt odberatel = ((Zakazka)data).Odberatel;
                    if (odberatel != null)
                    {
                        if (odberatel.PravniSubjekt != null)
                        {
                            // Example: for a customer with a legal entity, a contact is offered
                            // when its default link's parent is either the customer or that legal
                            // entity.
                            info.Criteria = new BinaryOperator("VychoziVazba.Nadsubjekt.Oid", odberatel.Oid) | new BinaryOperator("VychoziVazba.Nadsubjekt.Oid", odberatel.PravniSubjekt.Oid);
                        }
                        else
                        {
                            info.Criteria = new BinaryOperator("VychoziVazba.Nadsubjekt.Oid", odberatel.Oid);
                        }
                    }
                }
            }
            if (jakoClen == "CiziZakazka" && data is Zakazka && ((Zakazka)data).Odberatel != null)
            {
                Subjekt odberatel = ((Zakazka)data).Odberatel;
                if (odberatel.PravniSubjekt != null)
                {
                    info.Criteria =
                        (new BinaryOperator("Subjekt.Oid", odberatel.Oid) | new BinaryOperator("Subjekt.Oid", odberatel.PravniSubjekt.Oid))
                        & new BinaryOperator("Aktivni", true);
                }
                else
                {
                    info.Criteria = new BinaryOperator("Subjekt.Oid", odberatel.Oid) & new BinaryOperator("Aktivni", true);
                }
            }
            // Zadavatel offers only records with Firma set, and Odberatel only records flagged
            // JeOdberatel, whatever the edited object is.
            if (jakoClen == "Zadavatel")
            {
                info.Criteria = new NullOperator("Firma").Not();
            }
            if (jakoClen == "Odberatel")
            {
                info.Criteria = new BinaryOperator("JeOdberatel", true);
            }
            // For a Zapujcka, the internal order lookup is limited to objects whose persistent
            // type is ObchodniZakazka, found through its data info.
            if (jakoClen == "VnitroZakazka" && data is Zapujcka)
            {
                info.Criteria = new BinaryOperator("ObjectType.Oid", SupervisorKlasikCore.DejDataInfo(typeof(ObchodniZakazka)).XPObjectType.Oid);
            }
        }

        /// <summary>
        /// Sets the start to the current time, only when the loan's data space is editable and the
        /// loan is already saved; otherwise it shows a message.
        /// </summary>
        private void Zapujcit_Clicked(object sender, EventArgs e)
        {
            if (sender is AXMenuItem)
            {
                IAXDataDescription dataDesc = (((AXMenuItem)sender)?.Form as FormData)?.FocusedDataObject;
                if (dataDesc is Zapujcka)
                {
                    Zapujcka zapujcka = (Zapujcka)dataDesc;
                    if (zapujcka.DatovyProstor.Editable && !zapujcka.IsNew)
                    {
                        zapujcka.DatumZahajeni = DateTime.Now;
                    }
                    else
                    {
                        SupervisorCore.ShowDialogMessage("Lze pouze v režimu opravy");
                    }

                }
            }
        }

        private void Vraceno_Clicked(object sender, EventArgs e)
        {
            if (sender is AXMenuItem)
            {
                IAXDataDescription dataDesc = (((AXMenuItem)sender)?.Form as FormData)?.FocusedDataObject;
                if (dataDesc is Zapujcka)
                {
                    Zapujcka zapujcka = (Zapujcka)dataDesc;
                    if (zapujcka.DatovyProstor.Editable && !zapujcka.IsNew)
                    {
                        // With PujcovneNaDny the end is today at midnight, otherwise the current
                        // time; the same editable and saved precondition applies.
                        zapujcka.DatumUkonceni = SupervisorKlasikCore.Nastaveni?.PujcovneNaDny == true ? DateTime.Today : DateTime.Now;
                    }
                    else
                    {
                        SupervisorCore.ShowDialogMessage("Lze pouze v režimu opravy");
                    }
                }
            }
        }

        /// <summary>
        /// Administrator-only: opens the loan check report for the selected loans. The keys are set
        /// before the form is shown, and NastavitPodleKnihy is called after Show.
        /// </summary>
        private async void KontrolaVyuctovani_Clicked(object sender, EventArgs e)
        {
            if (!JeMozneSpustitAdministratorskouAkci())
                return;

            var form = (sender as AXMenuItem)?.Form as FormData;
            if (form != null && form.SelectedDataObjects.Any())
            {
                var klice = form.SelectedDataObjects.Select(x => x.Key).ToList();
                int pocetPS = klice.Count;

                var sta = await new Alvilia.Aplikace.Zakazky.Ulohy.SestavaKontrolaZapujcek().RunEx() as Alvilia.Aplikace.Zakazky.Ulohy.FormSestavaKontrolaZapujcek;
                if (sta != null)
                {
                    sta.OidZapujcek = klice;
                    sta.Show();
                    sta.NastavitPodleKnihy();
                }
            }
        }

        /// <summary>
        /// Opens the bulk settlement task with the selected loan keys; unlike the check above it
        /// has no role check, and nothing happens without a selection.
        /// </summary>
        private async void VyuctovatNovaUlohaButton_Clicked(object sender, EventArgs e)
        {
            var form = (sender as AXMenuItem)?.Form as FormData;
            if (form != null && form.SelectedDataObjects.Any())
            {
                var klice = form.SelectedDataObjects.Select(x => x.Key).ToList();

                var task = await new UlohaHromadneVyuctovaniZapujcek().RunEx() as FormHromadneVyuctovaniZapujcek;
                if (task != null)
                {
                    task.OidZapujcek = klice;
                    task.Show();
                    task.NastavitPodleKnihy();
                }
            }
        }

        /// <summary>
        /// Replaces the base invoicing for loans: the selected keys go to the older interim
        /// invoicing task form, set before Show and followed by NastavitPodleKnihy; an empty
        /// selection does nothing.
        /// </summary>
        protected override async Task VyfakturujZakazku(FormData form)
        {
            if (form.SelectedDataObjects.Any())
            {
                var klice = form.SelectedDataObjects.Select(x => x.Key).ToList();
                int pocet = klice.Count;

                FormUlohaPrubeznaFakturaceZapujcek_Old task = await new UlohaPrubeznaFakturaceZapujcek_Old().RunEx() as FormUlohaPrubeznaFakturaceZapujcek_Old;
                if (task != null)
                {
                    task.OidZapujcek = klice;
                    task.Show();
                    task.NastavitPodleKnihy();
                }
            }
        }
    }
}
