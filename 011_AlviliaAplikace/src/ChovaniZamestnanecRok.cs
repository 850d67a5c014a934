/*
 * Adds employee-year behaviour. Following an employee member opens that employee for editing, and
 * a book form gets a menu action that computes the annual tax settlement for the selected rows.
 * That action loads the selected rows into its own data space, checks each row's year and flag,
 * runs the two calculation steps, saves everything at once and shows a per-employee summary.
 */
using Alvilia.Aplikace.Forms;
using DevExpress.Data.Filtering;
using Torravio.Framework;
using Torravio.Framework.Application;

namespace Alvilia.Aplikace
{
    [AXProxy(typeof(ZamestnanecRok))]
    public class ChovaniZamestnanecRok : ChovaniDatVAplikaci
    {
        public override void OdskocZDat(object data, string jakodClen, IAXDataDescription dat, IAXInteractive zPrvku)
        {
            // Matches any member path that contains "Zamestnanec". The employee is opened only
            // when its Oid is positive; otherwise the base handling runs.
            if (jakodClen.Contains("Zamestnanec"))
            {
                var oid = dat.GetValue<int>("Zamestnanec.Oid");
                if (oid > 0)
                {
                    ChovaniAplikace.OpravData(typeof(Zamestnanec), new object[] { oid });
                    return;
                }
            }
            base.OdskocZDat(data, jakodClen, dat, zPrvku);
        }

        public override List<AXMenuItem> DejMenuAkci(IAXInteractive proPrvek)
        {
            List<AXMenuItem> result = base.DejMenuAkci(proPrvek);
            
            // The settlement action is offered only on FormKniha; other forms get just the base
            // menu.
            if (proPrvek.Form is FormKniha)
            {
                var itmNap = new AXMenuItem(proPrvek.Form, null)
                {
                    Enabled = true,
                    Caption = "Vypočíst zúčtování daně",
                    ImageName = "Redo"
                };
                itmNap.Clicked += RocniZuctovani_Clicked;
                result.Add(itmNap);
            }

            return result;
        }

        private void RocniZuctovani_Clicked(object sender, EventArgs e)
        {
            if (sender is AXMenuItem m)
            {
                var fed = (FormData)m.Form;
                // An editable form that is not in Zobrazeni state is ignored, so the calculation
                // never runs while the form is being edited.
                if (fed is FormEditovatelneData && ((FormEditovatelneData)m.Form).StavEditace != TypPraceSDatyEnum.Zobrazeni)
                {
                    return;
                }

                // Selected keys are cast to int to match Oid. The projection is evaluated lazily
                // when the query below is enumerated.
                var idcka = fed.SelectedDataObjects.Select(x => (int)x.Key);

                using (DatovyProstor dp = new())
                {
                    var zamestnanci = dp.Query<ZamestnanecRok>()
                        .Where(x => idcka.Contains(x.Oid));
                    string msg = null;
                    int zaRok = 0;
                    int rok = UzaverkaMezd.AktualniUzaverka?.Rok ?? 0;
                    // The settlement is for the year before the current payroll closing, for
                    // example a closing in 2024 gives zaRok 2023. Without a closing, or with a
                    // year not above 1900, zaRok stays 0.
                    if (rok > 1900) zaRok = rok - 1;

                    // Takes the latest month's payroll parameters for zaRok. mp is null when no
                    // parameters exist for that year.
                    MzdoveParametry mp = dp.Query<MzdoveParametry>().Where(x => x.Rok == zaRok).OrderByDescending(x => x.Mesic).FirstOrDefault();

                    // Rows without an employee are skipped. The rest are processed in
                    // employee-name order, each adding one line to the summary.
                    foreach (var itm in zamestnanci.Where(x => x.Zamestnanec != null).OrderBy(x => x.Zamestnanec.ThisString))
                    {
                        if (itm.Rok != zaRok)
                        {
                            msg += string.Format("{0} - přípusný pouze rok {1}", itm.ThisString, zaRok);
                        }
                        else if (!itm.PozadujeRocniZuctovani)
                        {
                            msg += string.Format("{0} - nepožaduje zúčtování", itm.ThisString);
                        }
                        else
                        {
                            BLMzdyZalnovio.NapoctPodkladyProRocniZuctovaniDaneZamestnance(itm);
                            BLMzdyZalnovio.VypoctiRocniZuctovaniDaneZamestnance(itm, mp);
                            // The summary line shows RZD_preplateknedoplatek as it stands right
                            // after VypoctiRocniZuctovaniDaneZamestnance.
                            msg += string.Format("{0} - přeplatek {1}", itm.ThisString, itm.RZD_preplateknedoplatek);
                        }
                        msg += Environment.NewLine;
                    }

                    // All computed rows are saved in one call. On failure, any exception is logged
                    // and only the failure message is shown instead of the summary.
                    if (!dp.Save(true))
                    {
                        if (dp.Exception != null)
                        {
                            SupervisorCore.LogException(dp.Exception);
                        }
                        SupervisorCore.ShowDialogMessage("Nepovedlo se uložit vypočty");
                        return;
                    }
                    SupervisorCore.ShowDialogMessage(msg);
                }
            }
        }
    }
}
