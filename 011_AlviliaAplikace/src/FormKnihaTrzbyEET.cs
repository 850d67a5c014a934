/*
 * Adds two toolbar actions to the TrzbaEET book: one opens the EET test dialog modally, the other
 * sends every signed sale in a batch. The batch runs in its own DatovyProstor, reuses one EET
 * object refilled for each sale, records FIK or error text on the sale, saves after each one and
 * ends with a count summary.
 */
using System;
using System.Text;
using Torravio.Framework;
using Torravio.Framework.Application;
using Sys = System;
using Collections = System.Collections.Generic;
using Linq = System.Linq;
using GenericList = System.Collections.Generic.List<object>;
using System.Collections.Generic;
using System.Linq;
using Alvilia.Aplikace.Forms;

namespace Alvilia.Aplikace
{
    public class FormKnihaTrzbyEET : FormKniha<TrzbaEET>
    {
        private AXMenuButton TlacitkoTestEET;
        private AXMenuButton TlacitkoOdesliEET;

        public FormKnihaTrzbyEET(AXFormTask task = null)
            : base(task)
        {
        }



        public override void GenerujMenu()
        {
            base.GenerujMenu();

            TlacitkoTestEET = PridejTlacitkoAkce("Otestovat EET", this.TlacitkoTestEET_Clicked, null);
            TlacitkoTestEET.ImageName = "Question";
            TlacitkoTestEET.Enabled = true;
            TlacitkoOdesliEET = PridejTlacitkoAkce("Odeslat EET", this.TlacitkoOdesliEET_Clicked, null);
            TlacitkoOdesliEET.ImageName = "Show";
            TlacitkoOdesliEET.Enabled = true;
        }

        private void TlacitkoOdesliEET_Clicked(object sender, EventArgs e)
        {


            using (DatovyProstor ds = new DatovyProstor())
            {
                // Only the Ostrý_provoz setting reads the certificate number from settings; any
                // other DruhEET uses the built-in test certificate.
                string sercis;
                if (SupervisorKlasikCore.Nastaveni.DruhEET == DruhEETEnum.Ostrý_provoz)
                {
                    sercis = SupervisorKlasikCore.Nastaveni.CisloCerifikatuEET;
                }
                else sercis = EET.EET.sercis_zkusebniho_certifikatu;

                var eet = new EET.EET(sercis);
                // Only Podepsano sales are sent; a failed send keeps that state, so a later run
                // picks the sale up again.
                var tuple = ds.Query<TrzbaEET>().Where(x => x.Stav == StavTrzbyEET.Podepsano);
                int pocetOk = 0;
                int pocetChyba = 0;

                System.Text.StringBuilder sb = new System.Text.StringBuilder();
                string chybaUloz = null;
                foreach (TrzbaEET trzba in tuple)
                {
                    // NaplnEET fills the shared EET object with this sale's data before sending.
                    trzba.NaplnEET(eet);
                    if (eet.OdesliPlatbu())
                    {

                        trzba.FIK = eet.FIK;
                        trzba.DatumOdpovedi = eet.DatumOdpovedi;
                        trzba.DatumRegistrace = DateTime.Now;
                        trzba.Stav = StavTrzbyEET.Odeslano;
                        // Success appends a timestamped line to Chyba, which serves as the sale's
                        // running log.
                        trzba.Chyba += $"{trzba.DatumRegistrace:d.MM.yyyy H:mm:ss} Úspěšně odesláno{Environment.NewLine}";
                        pocetOk++;
                        // A failure to save the form's data space saves the sale, then throws and
                        // ends the loop.
                        if (!this.DatovyProstor.Save())
                        {

                            SupervisorCore.LogException(DatovyProstor.Exception);
                            ds.Save();
                            throw (DatovyProstor.Exception);
                        }

                    }
                    else
                    {
                        string chyba = eet.ChybaText;
                        // A failed send leaves Stav unchanged and counts the sale in pocetChyba.
                        trzba.Chyba += $"{DateTime.Now:d.MM.yyyy H:mm:ss} Chyba při odeslání: {chyba}{Environment.NewLine}";
                        trzba.DatumOdpovedi = eet.DatumOdpovedi;
                        pocetChyba++;
                        // Here a failed save of the form's data space throws before ds is saved.
                        if (!this.DatovyProstor.Save())
                        {

                            SupervisorCore.LogException(DatovyProstor.Exception);
                            throw (DatovyProstor.Exception);
                        }

                    }

                    // The sales were queried from ds, so this save persists them; a failure
                    // records its message and stops the loop, leaving later sales for another run.
                    if (!ds.Save())
                    {
                        chybaUloz = ds.Exception.Message;
                        break;
                    }

                }

                // The counts cover only the sales processed before any break.
                sb.AppendLine($"Odesláno {pocetOk} tržeb");
                sb.AppendLine($"Chyba u {pocetChyba} tržeb");
                if (!string.IsNullOrWhiteSpace(chybaUloz))
                {
                    sb.AppendLine();
                    sb.AppendLine($"ZPRACOVÁNÍ PŘERUŠENO{Environment.NewLine}Chyba při uložení dat: {chybaUloz}");
                }

                // The summary appears even when no sale was found, showing zero counts.
                SupervisorCore.ShowDialogMessage(sb.ToString(), "Hromadné odeslání EET");
            }
        }
        private void TlacitkoTestEET_Clicked(object sender, EventArgs e)
        {
            // The dialog is shown modally and disposed once it closes.
            using (DialogTestEET dlg = new DialogTestEET(null))
            {
                dlg.ShowDialog();
            }
        }
    }
}
