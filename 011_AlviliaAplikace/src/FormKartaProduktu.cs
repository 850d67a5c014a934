/*
 * Adds two actions to the product card's menu and keeps their state in step with editing. One
 * action checks the focused product's stock count cards, offers to repair them and reloads its
 * balances. The other recalculates stock prices for that product. Both lift the data space's
 * read-only flag while they work and set it back afterwards. The card also validates products with
 * variants before saving, and opens the linked loan from availability rows.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using Torravio.Framework;
using Torravio.Framework.Application;
using static Torravio.Framework.SupervisorCore;
using Alvilia.Aplikace.Forms;

namespace Alvilia.Aplikace
{
    public class FormKartaProduktu : FormKarta<Produkt>
    {
        #region Controls
        private AXMenuButton tlacitkoObjednavka;
        private AXMenuButton tlacitkoPrepocetCen;
        #endregion

        public FormKartaProduktu(AXFormTask task = null)
            : base(task)
        {
        }

        protected override void Init()
        {
            base.Init();
        }

        protected override void PredUlozit()
        {
            // Validation runs only when the product has at least one variant. With an empty
            // Varianty collection it is skipped, and base preparation runs in both cases.
            if (Data is Produkt produkt && produkt.Varianty.Any())
            {
                produkt.Validate();
            }

            base.PredUlozit();
        }

        public override void GenerujMenu()
        {
            base.GenerujMenu();

            // The button is kept in a field so PriAktualizaciMenu can toggle it. The Enabled value
            // set here is replaced on each menu update.
            tlacitkoObjednavka = PridejTlacitkoAkce("KontrolaSkladoveKarty", tlacitkoKontrolaKarty_Clicked);
            tlacitkoObjednavka.BeginGroup = true;
            tlacitkoObjednavka.Enabled = true;
            tlacitkoObjednavka.Caption = "Zkontrolovat nápočty";
            tlacitkoObjednavka.ImageName = "Summary";

            tlacitkoPrepocetCen = PridejTlacitkoAkce("PrepocetCen", tlacitkoPrepocetCen_Clicked);
            tlacitkoPrepocetCen.Enabled = true;
            tlacitkoPrepocetCen.Caption = "Přepočíst skladové ceny";
            tlacitkoPrepocetCen.ImageName = "Replace";
        }

        public override bool OpenLink(IAXInteractive forControl)
        {
            // Handles only columns whose view has a CursorDostupnostPujcovnyZmeny row focused. It
            // opens that row's Zapujcka by ZapujckaOid and returns true. Any other control falls
            // through to the base handling.
            if (forControl is AXColumnBase sloupec
                && sloupec.View?.FocusedObject is CursorDostupnostPujcovnyZmeny cursor)
            {
                ChovaniAplikace.ZobrazData(typeof(Zapujcka), cursor.ZapujckaOid);
                return true;
            }
            return base.OpenLink(forControl);
        }

        private async void tlacitkoPexport_Clicked(object sender, EventArgs e)
        {
            await FocusedDataObject?.VyeportovatDoEshopu();
        }

        private void tlacitkoKontrolaKarty_Clicked(object sender, EventArgs e)
        {
            try
            {
                if (Collection.FocusedObject is Produkt produkt)
                {
                    // The data space is made writable so the check and repair can run. It is made
                    // read-only again after the dialogs, or in the inner catch if the check fails.
                    DatovyProstor.ReadOnly = false;

                    SupervisorCore.ShowWaitWindow("Kontrola nápočtových karet");

                    string chyby;

                    try
                    {
                        // An empty or whitespace result means no faulty counts were found.
                        chyby = BLSklady.ZkontrolujSkladoveKartyProduktu(produkt);
                    }
                    catch (Exception ex)
                    {
                        // On failure the wait window is closed and read-only is restored before
                        // returning. The outer finally then closes the wait window a second time.
                        SupervisorCore.HideWaitForm();
                        SupervisorCore.ShowException(ex);
                        DatovyProstor.ReadOnly = true;
                        return;
                    }

                    SupervisorCore.HideWaitForm();

                    if (string.IsNullOrWhiteSpace(chyby))
                    {
                        SupervisorCore.ShowDialogMessage("Nápočty bez chyby", "OK", SupervisorCore.AXDialogButtons.OK, SupervisorCore.AXDialogIcons.Information);
                    }
                    else if (SupervisorCore.ShowDialogMessage($"Nalezeny chybné nápočty:{Environment.NewLine}{Environment.NewLine}{chyby}{Environment.NewLine}{Environment.NewLine}Opravit?", "Chyba", SupervisorCore.AXDialogButtons.YesNo, SupervisorCore.AXDialogIcons.Question) == SupervisorCore.AXDialogResultEnum.Yes)
                    {
                        // Repair runs only after the user answers Yes. Both balance collections
                        // are then reloaded so the card shows the repaired values.
                        SupervisorCore.ShowWaitWindow("Oprava nápočtových karet");

                        BLSklady.OpravSkladoveKartyProduktu(produkt);

                        produkt.SkladoveZustatky.Reload();
                        produkt.ZustatkySeriiLokaci.Reload();

                        SupervisorCore.HideWaitForm();
                    }
                    else
                    {
                        Prerusit(false);
                    }

                    DatovyProstor.ReadOnly = true;
                }
            }
            catch (Exception ex)
            {
                SupervisorCore.ShowException(ex);
            }
            finally
            {
                // Runs on every path, so the wait window is closed even when the repair or a
                // reload throws.
                SupervisorCore.HideWaitForm();
            }
        }

        private void tlacitkoPrepocetCen_Clicked(object sender, EventArgs e)
        {
            if(Collection.FocusedObject is Produkt produkt)
            {
                DatovyProstor.ReadOnly = false;

                try
                {
                    // The method takes a list of ids. Here it gets a one-element list holding the
                    // focused product's Oid, and the returned text is shown as it is.
                    var chyby = BLSkladyCore.PrepoctiSkladoveCenyVybranychPolozek(new List<int>() { produkt.Oid });

                    SupervisorCore.ShowDialogMessage(chyby, "");
                }
                catch (Exception ex)
                {
                    SupervisorCore.ShowException(ex);
                }
                finally
                {
                    // Read-only is restored whether the recalculation succeeded or threw.
                    DatovyProstor.ReadOnly = true;
                }
            }
        }

        public override void PriAktualizaciMenu()
        {
            base.PriAktualizaciMenu();

            // The null check covers menu updates that run before GenerujMenu has created the
            // button.
            if (tlacitkoObjednavka != null)
            {
                // The check is enabled only in the Oprava editing state and disabled in every
                // other state.
                tlacitkoObjednavka.Enabled = StavEditace == TypPraceSDatyEnum.Oprava;
            }
        }
    }
}
