/*
 * A list form for Zapujcka records that adds two action buttons, one to lend and one to return.
 * Each button handler opens the detail card for the focused record, loads it with Opravit, and
 * checks its StavZapujcky. If the state fits, the handler pre-fills dates on the loaded object and
 * shows the card; if not, it shows a message and disposes the card.
 */
using Torravio.Framework;
using Torravio.Framework.Application;
using System;
using System.Linq;
using System.Windows.Forms;

namespace Alvilia.Aplikace
{
    public class FormKnihaZapujcek : Alvilia.Aplikace.Forms.FormKniha<Zapujcka>
    {
        private AXMenuButton TlacitkoZapujcit;
        private AXMenuButton TlacitkoVratit;
        public FormKnihaZapujcek(AXFormTask task = null) : base(task)
        {

        }

        /// <summary>
        /// Calls the base menu first, then appends the lend and return buttons. The lend button
        /// starts disabled and the return button enabled.
        /// </summary>
        public override void GenerujMenu()
        {
            base.GenerujMenu();

            TlacitkoZapujcit = PridejTlacitkoAkce("Zapůjčit", TlacitkoZapujcit_Clicked);
            TlacitkoZapujcit.ImageName = "MoveUp";
            TlacitkoZapujcit.Enabled = false;


            TlacitkoVratit = PridejTlacitkoAkce("Vrátit", TlacitkoVratit_Clicked);
            TlacitkoVratit.ImageName = "MoveDown";
            TlacitkoVratit.Enabled = true;
        }

        private void TlacitkoVratit_Clicked(object sender, EventArgs e)
        {
            // Nothing happens unless a record is focused and has a key.
            if (FocusedDataObject?.Key != null)
            {
                // The cast yields null if the detail form is not a KartaZapujckaForm, and the
                // handler then does nothing.
                var form = ChovaniAplikace.DejFormDetailu(this, typeof(Zapujcka)) as KartaZapujckaForm;
                if (form != null)
                {
                    form.Opravit(FocusedDataObject?.Key,false);
                    if(form.FocusedDataObject is Zapujcka zap)
                    {
                        if(zap.StavZapujcky== StavZapujckyEnum.Zapůjčeno)
                        {
                            DateTime now = DateTime.Now;
                            DateTime datum = now.Date;
                            // Drops seconds and fractions by rebuilding the time from the date,
                            // hours and minutes. For example, 14:37:52.3 becomes 14:37:00.
                            datum = datum.AddHours(now.Hour);
                            now = datum.AddMinutes(now.Minute);

                            // Only rows not yet returned get the new return date, so earlier
                            // return dates are kept.
                            foreach (var rad in zap.Radky.Where(x=>x.DatumVratky==null))
                            {
                                rad.DatumVratky = now;
                            }

                            form.Show();
                        }
                        else
                        {
                            SupervisorCore.ShowDialogMessage("Není va stavu zapůjčeno", "");
                            // The card was created and loaded but will not be shown, so it is
                            // disposed here.
                            form.Dispose();
                        }
                    }
                }
            }
        }

        private void TlacitkoZapujcit_Clicked(object sender, EventArgs e)
        {
            if (FocusedDataObject?.Key != null)
            {
                var form = ChovaniAplikace.DejFormDetailu(this, typeof(Zapujcka)) as KartaZapujckaForm;
                if (form != null)
                {
                    form.Opravit(FocusedDataObject?.Key, false);
                    if (form.FocusedDataObject is Zapujcka zap)
                    {
                        if (zap.StavZapujcky == StavZapujckyEnum.Nabídka || zap.StavZapujcky == StavZapujckyEnum.Rezervace)
                        {
                            // Unlike the return date, this keeps the full current time, including
                            // seconds.
                            zap.DatumUkonceniPlan = DateTime.Now;
                            form.Show();
                        }
                        else
                        {
                            SupervisorCore.ShowDialogMessage("Není va stavu nabídky nebo rezervace", "");
                            form.Dispose();
                        }

                    }

                }
            }
        }


        public override void PriAktualizaciMenu()
        {
            base.PriAktualizaciMenu();
        }
    }
}
