/*
 * Keeps the filing period and filing type in step with the form's header. Choosing a type stores
 * it in Hlavicka and derives TypPodaniKod. A change of year or month replaces the filing id for
 * the R_Řádné type, then warns about an existing report for the new period. The fields
 * rokAktualnihoIdPodani and mesicAktualnihoIdPodani record which period the current id belongs to.
 * NastavObdobiAktualnihoIdPodani sets them without touching the id. The file also stores a chosen
 * output folder and looks up the result of the latest sent report for the selected period.
 */
using System;
using Torravio.Framework;
using Torravio.Framework.Application;
using static Torravio.Framework.Supervisor;
using Alvilia.Aplikace.Forms;
using MimeKit;
using System.Collections.Generic;
using DevExpress.XtraGrid.Views.Grid;
using DevExpress.XtraPrinting;
using Newtonsoft.Json;
using System.Threading.Tasks;
using System.Linq;
using System.ServiceModel.Dispatcher;
using DevExpress.XtraWaitForm;
using System.ServiceModel;
using System.Windows.Forms;
using DevExpress.Xpo;

namespace Alvilia.Aplikace.Mzdy.Ulohy.JMHZ;

public partial class JMHZ_MHForm : FormSestavaTyp2<ZamestnanecMesic>
{
    private void TypPodani_DataChanged(object sender, EventArgs e)
    {
        // The cast gives null when Data is not a JMHZTypPodaniEnum, and then the type code is
        // cleared.
        var typ = ((AXDataComponent)TypPodani).Data as JMHZTypPodaniEnum?;
        if (typ != null)
        {
            Hlavicka.TypPodani = (JMHZTypPodaniEnum)typ;
            TypPodaniKod = DejTypPodaniKod((JMHZTypPodaniEnum)typ);
        }
        else TypPodaniKod = string.Empty;
    }

    private void Obdobi_DataChanged(object sender, EventArgs e)
    {
        ResetujIdPodaniPriZmeneObdobi();
        UpozorniNaExistujiciRadneHlaseniProAktualniObdobi();
    }

    private void ResetujIdPodaniPriZmeneObdobi()
    {
        // While this flag is set, a period change keeps both the id and the loaded report.
        if (potlacitKontroluExistujicihoRadnehoHlaseni)
            return;

        if (Hlavicka == null || Hlavicka.TypPodani != JMHZTypPodaniEnum.R_Řádné)
            return;

        var rok = DejAktualniRokHlaseni();
        var mesic = DejAktualniMesicHlaseni();
        if (rok <= 0 || mesic <= 0)
            return;

        // The id already belongs to this period. For example, a stored 2024/5 with the period
        // still reading 2024/5 keeps the id.
        if (rokAktualnihoIdPodani == rok && mesicAktualnihoIdPodani == mesic)
            return;

        // An empty id stays empty. Only an existing id gets a fresh Guid, and the bound IDPodani
        // control is then refreshed to show it.
        if (!string.IsNullOrWhiteSpace(Hlavicka.IdPodani))
        {
            Hlavicka.IdPodani = Guid.NewGuid().ToString();
            if (IDPodani != null)
                IDPodani.Update();
        }

        rokAktualnihoIdPodani = rok;
        mesicAktualnihoIdPodani = mesic;
        // Zeroing the loaded report Oid detaches the form from the report read for the previous
        // period.
        nacteneJmhzHlaseniOid = 0;
    }

    private void NastavObdobiAktualnihoIdPodani()
    {
        var rok = DejAktualniRokHlaseni();
        var mesic = DejAktualniMesicHlaseni();
        if (rok <= 0 || mesic <= 0)
            return;

        rokAktualnihoIdPodani = rok;
        mesicAktualnihoIdPodani = mesic;
    }


    public string Company_VS { get { return Hlavicka.VariabilniSymbol; } }
    public string Company_ICO { get; set; }


    private void NazevSouboru_LinkOpened(object sender, EventArgs e)
    {
        using (FolderBrowserDialog folderBrowserDialog = new FolderBrowserDialog())
        {
            DialogResult result = folderBrowserDialog.ShowDialog();

            if (result == DialogResult.OK && !string.IsNullOrWhiteSpace(folderBrowserDialog.SelectedPath))
            {
                ((AXDataComponent)NazevSouboru).Data = folderBrowserDialog.SelectedPath;

                using (Session session = SupervisorCore.GetSession())
                {
                    // There is one CestaKSouboru row per koduloziste. The existing row is updated,
                    // or a new one is created when none is found.
                    var cesta = session.Query<CestaKSouboru>().Where(x => x.Kod == koduloziste).FirstOrDefault();

                    if (cesta == null)
                    {
                        cesta = new CestaKSouboru(session)
                        {
                            Kod = koduloziste
                        };
                    }                    
                  
                    cesta.Cesta = folderBrowserDialog.SelectedPath;
                    cesta.Save();
                }
            }
        }
    }

    public override List<string> DejVarianty()
    {
        return new List<string>() { "Přehled o výši pojistného a vyplacených dávkách" };
    }
    async Task NactiVysledekJmhzZVrepuAsync()
    {
        // A positive print year or month wins over the selector. Otherwise the selector text is
        // parsed, and rok or mesic becomes 0 when parsing fails.
        if (RokTisku > 0)
            rok = RokTisku;
        else int.TryParse(((AXDataComponent)Rok).Data?.ToString(), out rok);

        if (MesicTisku > 0)
            mesic = MesicTisku;
        else int.TryParse(((AXDataComponent)Mesic).Data?.ToString(), out mesic);

        // No zero padding is added, so month 3 of 2024 searches for "JMHZ 3-2024".
        string poznamka = $"JMHZ {mesic}-{rok}";
        using (var databazovyProstor = new DatovyProstor())
        {
            // Notes are matched by substring, and the row with the highest Oid is taken as the
            // newest.
            var odeslaneMhlaseni = DevExpress.Xpo.XPQueryExtensions.Query<VREPZprava>(databazovyProstor.Session).Where(x => x.Poznamka != null && x.Poznamka.Contains(poznamka)).OrderByDescending(x => x.Oid).FirstOrDefault();

            if (odeslaneMhlaseni == null)
            {
                SupervisorCore.ShowDialogMessage($"Měsíční podání {mesic}/{rok} nebylo ještě podáno.");
                return;
            }

            await ChovaniVREPZpravy.NactiAVypisVysledekPodaniVrep(odeslaneMhlaseni.CorrelationID, odeslaneMhlaseni.CSSZClass);
        }
    }

   

    /// <summary>
    /// The async void handler awaits the lookup, so the lookup runs after the click returns.
    /// </summary>
    async void DotazNaVysledekJmhzPresVREP_Clicked(object sender, EventArgs e)
    {
        await NactiVysledekJmhzZVrepuAsync();

    }
}
