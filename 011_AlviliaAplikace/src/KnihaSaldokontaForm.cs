/*
 * Provides a ledger form over PolozkaSaldokonta that adds an "Export pohledávek" submenu with two
 * bank buttons to the action group. The ČSOB handler only runs its task and shows the returned
 * form. The KB handler passes the keys of the selected rows to the export form before showing it.
 */
using Alvilia.Aplikace.Forms;
using System;
using System.Collections.Generic;
using Torravio.Framework.Application;
using static Torravio.Framework.AXForm;
using System.Drawing.Printing;
using Torravio.Framework;

namespace Alvilia.Aplikace
{
  public class KnihaSaldokontaForm : FormKniha<PolozkaSaldokonta>
  {
    public KnihaSaldokontaForm(AXFormTask? task = null) : base(task)
    {

    }

    public override void GenerujMenu()
    {
      base.GenerujMenu();
      // The submenu is filled with both buttons before being added to AkceGroup.
      var akceExportPohledavek = new AXMenu(this, "export") { ImageName = "DrillDownOnArguments_Chart" };
      akceExportPohledavek.Enabled = true;
      akceExportPohledavek.Caption = "Export pohledávek";

      AXMenuButton tlacitkoExportCSOB = new AXMenuButton(this, "ExportCSOB");
      tlacitkoExportCSOB.Enabled = true;
      tlacitkoExportCSOB.Caption = "ČSOB";
      tlacitkoExportCSOB.Clicked += exportCSOB_Clicked;
      akceExportPohledavek.Items.Add(tlacitkoExportCSOB);

      AXMenuButton tlacitkoExportKoB = new AXMenuButton(this, "ExportKB");
      tlacitkoExportKoB.Enabled = true;
      tlacitkoExportKoB.Caption = "Komerční banka";
      tlacitkoExportKoB.Clicked += exportKB_Clicked;
      akceExportPohledavek.Items.Add(tlacitkoExportKoB);


      AkceGroup.Items.Add(akceExportPohledavek);
    }

    private async void exportCSOB_Clicked(object? sender, EventArgs e)
    {
      // plugin pro export pro ČSOB
      (await new ExportPohledavekCSOBTask().RunEx()).Show();
    }

    private async void exportKB_Clicked(object? sender, EventArgs e)
    {
      AXForm formaTask = await new ExportPohledavekKBTask().RunEx();
      // If the task returns any other form type, nothing is shown.
      if (formaTask is ExportPohledavekKB exportPohledavekKB)
      {
        List<int> keys = new List<int>();
        // Only selected rows that are already loaded are used. Each Key is cast to int, and an
        // empty selection yields an empty list.
        foreach (IAXDataDescription pohledavkaRadek in Tabulka.SelectedDataObjectsLoaded)
        {
          keys.Add((int)pohledavkaRadek.Key);
        }
        // Keys are assigned before Show, so the form has them when it opens.
        exportPohledavekKB.KlicePohledavekKNacteni = keys;

        exportPohledavekKB.Show();
      }
    }
  }
}
