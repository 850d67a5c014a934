/*
 * Adds a "Generuj feed" button to the action menu of Eshop records and generates the feed for the
 * focused Eshop when the button is clicked. DejMenuAkci extends the base menu and attaches an
 * async click handler. The handler checks that the form focuses an Eshop and offers to save
 * pending edits on an edit card. It then loads that Eshop in a fresh session and awaits
 * B2BHelper.GenerojFeed behind a wait window, showing any error to the user.
 */
using System;
using System.Collections.Generic;
using Torravio.Framework;
using Torravio.Framework.Application;
using Alvilia.Aplikace.Forms;

namespace Alvilia.Aplikace
{
    /// <summary>
    /// Chování eshopů
    /// </summary>
    [AXProxy(new Type[] { typeof(Eshop) })]
    public class ChovaniEshopu : ChovaniDatVAplikaci
    {
        /// <summary>
        /// Vrací i akci generování feedu
        /// </summary>
        /// <param name="proPrvek"></param>
        /// <returns></returns>
        public override List<AXMenuItem> DejMenuAkci(IAXInteractive proPrvek)
        {
            var rv = base.DejMenuAkci(proPrvek);

            var exportMenu = new AXMenuButton(proPrvek.Form) { Caption = "Generuj feed", Enabled = true, ImageName = "Publish", ForControl = proPrvek };

            rv.Add(exportMenu);
            exportMenu.Clicked += Export_Clicked; ;

            return rv;
        }



        // Being async void, the handler hands control back to the UI at the await; exceptions
        // raised during generation are caught by its own try block, not by the caller.
        private async void Export_Clicked(object sender, System.EventArgs e)
        {
            var mi = sender as AXMenuItem;
            if (mi != null)
            {
                var ctrl = mi.Form as IAXFocusedDataProvider;
                if (ctrl != null)
                {
                    // The null-conditional check means a form with no focused object, or one
                    // focused on another type, does nothing.
                    if (ctrl.FocusedDataObject?.DataType == typeof(Eshop))
                    {
                        try
                        {
                            var fk = ctrl as FormKarta;
                            // The save prompt applies only to an edit card that is not in display
                            // mode and has pending changes; other forms go straight to generation.
                            if (fk != null
                                && fk.StavEditace != TypPraceSDatyEnum.Zobrazeni
                                && fk.DataSpace.ChangedObjectsExist)
                            {
                                // Answering No continues to generation without saving.
                                if (SupervisorCore.ShowDialogMessage("Data nebyla uložena. Chcete je uložit před generováním feedu?", "",
                                        SupervisorCore.AXDialogButtons.YesNo) == SupervisorCore.AXDialogResultEnum.Yes)
                                {
                                    if (!fk.DataSpace.Save(true))
                                    {
                                        // A failed save is logged and shown; the feed is not
                                        // generated from the stale stored data.
                                        SupervisorCore.LogException(fk.DataSpace.Exception, LogSeverityEnum.Event);
                                        SupervisorCore.ShowException(fk.DataSpace.Exception);
                                        return;
                                    }
                                }
                            }
                            SupervisorCore.ShowWaitWindow("Generuji feed ...");
                            // The Eshop is reloaded in its own session rather than taken from the
                            // form's data space, and that session is disposed only after the
                            // awaited generation finishes.
                            using (var session = SupervisorCore.GetSession())
                            {
                                var editor = ctrl.FocusedDataObject.GetDataObject(session) as Eshop;
                                if (editor != null)
                                {
                                    await B2BHelper.GenerojFeed(editor);
                                }
                            }
                        }
                        catch (Exception ex)
                        {
                            SupervisorCore.ShowException(ex);
                        }
                        finally
                        {
                            // Runs after success, after a shown error, and after the early return
                            // on a failed save.
                            SupervisorCore.HideWaitForm();
                        }
                    }

                }
            }
        }


    }
}
