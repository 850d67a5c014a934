/*
 * Lists orders whose delivery method is anything but personal pickup, and dispatches the selected
 * ones. Dispatch issues delivery notes for the chosen warehouse. When invoices result, their PDFs
 * are written on a background thread. After that the list is reloaded, and when JeBrirovan is set,
 * catalogue changes and stock are exported through BLYpsilon. Any exception is shown to the user.
 */
using DevExpress.Xpo;
using DevExpress.Xpo.DB.Helpers;
using Torravio.Framework;
using Torravio.Framework.Application;
using System;
using System.Linq;
using System.Threading.Tasks;
using Svg;
using Svg.Skia;
using SkiaSharp;
using DevExpress.XtraPrinting;
using System.Drawing.Design;
using System.Net.NetworkInformation;
using DevExpress.XtraPrinting.Native;
using Alvilia.Aplikace.Forms;
using System.Drawing.Drawing2D;
using DevExpress.Data.Filtering;

namespace Alvilia.Aplikace
{
    public partial class FormEshopVychystaniPreprava : FormEshopVychystaniObjednavek
    {
        public FormEshopVychystaniPreprava(AXFormTask task = null) : 
            
            base(task, x => x.ZpusobDodani.Typ != TypDodaniEnum.Osobní_odběr, "Vyskladnit a odeslat") { }

        
        /// <summary>
        /// Writes the PDF of each invoice the dispatch issued into the folder Faktury in the user's documents,
        /// named after the invoice; an invoice with no print report is skipped.
        /// </summary>
        private static void VytvorLokalniFaktury(ObjednavkaDoslaValidace.VysledekVychystaniObjednavek vysledek)
        {
            string slozka = System.IO.Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.MyDocuments), "Faktury");
            System.IO.Directory.CreateDirectory(slozka);
            // The method runs inside Task.Run, so it opens its own DatovyProstor, which is
            // disposed when the method ends, instead of using the form's.
            using var prostor = new DatovyProstor();
            foreach (int oid in vysledek.faktury)
            {
                var faktura = prostor.Session.GetObjectByKey<FakturaVystavena>(oid);
                if (faktura == null) continue;
                using AXReport report = AplikaceHelper.DejReport(faktura, null);
                if (report == null) continue;
                // Characters that are invalid in file names are dropped; for example "A/B:1"
                // becomes "AB1".
                string nazev = string.Concat(faktura.ThisString.Split(System.IO.Path.GetInvalidFileNameChars()));
                report.ExportToPdf(System.IO.Path.Combine(slozka, nazev + ".pdf"));
            }
        }

        protected override async void AkceClicked(object sender, EventArgs e) {
            try
            {
                // Keys are cast to int for the dispatch call, and a null SkladOid passes "no
                // warehouse chosen" through.
                var dodakyfaktury = ChovaniObjednavekDoslych.HromadneVybaveniObjednavekDodacimiListy(Tabulka.SelectedDataObjects.Select(x => (int)x.Key).ToArray(), SkladOid);
                // Null-safe, so no PDF work starts when the dispatch returned no invoice list or
                // an empty one.
                if(dodakyfaktury.faktury?.Any() == true) 
                {
                    await System.Threading.Tasks.Task.Run(() => VytvorLokalniFaktury(dodakyfaktury));
                }
                SupervisorCore.ShowWaitWindow("Probíhá znovunačtení objednávek", null);
                Collection.Filters.SystemFilters["filtrkvybaveni"] = DejDiltrAkce();
                SupervisorCore.HideWaitForm();
                if (SupervisorKlasikCore.JeBrirovan) { // pokud je Brirovan, pošli data o skladu do média Ypsilon.
                    // Both exports run one after the other on a pool thread; Wait makes the second
                    // start only after the first finishes.
                    await System.Threading.Tasks.Task.Run(() => { BLYpsilon.ExportKataloguZmen().Wait(); BLYpsilon.ExportStavuAsync().Wait(); });
                }
            }
            catch (Exception ex)
            {
                SupervisorCore.ShowException(ex);
            }
            finally
            {
                // Runs even when an exception is thrown between showing and hiding the reload wait
                // window, so that window never stays open.
                SupervisorCore.HideWaitForm();
            }

        }
    }
}
