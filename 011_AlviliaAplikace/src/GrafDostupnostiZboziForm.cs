/*
 * Shows when a product becomes available in a warehouse, using a graph of availability rows and
 * two labels for the product name and an availability sentence. Init creates and registers the
 * graph and both labels under fixed names. NastavGraf writes to these controls, so they must exist
 * before it runs. It reads the product's day count and name, loads the rows for the product and
 * warehouse, binds them to the graph, and then picks the label text.
 */
using System;
using System.Linq;
using Torravio.Framework.Application;
using Alvilia.Aplikace.Forms;

namespace Alvilia.Aplikace;

public class GrafDostupnostiZboziForm : FormKlasik
{
    public GrafDostupnostiZboziForm(Torravio.Framework.AXFormTask task = null)
        : base(task)
    {
    }

    private AXSimpleGraphControl Graf;
    private AXLabelControl nazevProduktu;
    private AXLabelControl dostupnostProduktu;
    public override string SerializationType => base.SerializationType;

    public void NastavGraf(int produkt, int sklad)
    {
        Run();

        string popisek = null;
        int? odDnes                  = null;

        var dostupnost = DataSpace.Query<Produkt>()
            .Where(x => x.Oid == produkt)
            .Select(x => new
                         {
                             dny =  x.Dostupnost == null
                                        ? null
                                        : (double?)x.Dostupnost.DostupnostVDnech,
                             nazev = x.Nazev
                         }
                   )
            .FirstOrDefault();
        if (dostupnost.dny != null)
        {
            // Convert.ToInt32 rounds to the nearest whole day, and halves go to the even
            // neighbour, so 2.5 gives 2 and 3.5 gives 4. The value stays null when the product has
            // no availability record.
            odDnes = Convert.ToInt32(dostupnost.dny);
        }

        var radky = SkladovaKarta.DejRadkyDostupnosti(produkt, sklad, odDnes);
        Graf.Data = radky;
        // The first row in the returned order that has a positive available quantity sets the
        // date. The result is null when no row has stock.
        var zacatek = radky.FirstOrDefault(x => x.KDispozici > 0)?.Datum;
        if (zacatek != null)
        {
            var rozdil = zacatek.Value - DateTime.Today;
            // Here the days counted from today replace the product's own day count. A date three
            // days ahead gives 3 and "za 3 dnů", and today's date gives 0 and the "available now"
            // text.
            odDnes = rozdil.Days;
            if (odDnes == 0)
            {
                popisek = $"Dostupné ihned.";
            }
            else
            {
                popisek =
                    $"Dostupné v {zacatek:dddd d.M.yyyy} (za {odDnes} dnů)";
            }
        }
        else
        {
            if (odDnes == null)
            {
                dostupnostProduktu.CaptionColorName = "Critical";
                popisek = "Nelze stanovit datum dodání.";
            }
            else
            {
                if (odDnes == 0)
                {
                    popisek = "Nedostupné.";
                }
                else
                {
                    popisek = popisek =
                        $"Dostupné v {DateTime.Now.AddDays((int)odDnes):dddd d.M.yyyy} (za {odDnes} dnů)";
                }
            }
        }

        dostupnostProduktu.Data = popisek;
        nazevProduktu.Data      = dostupnost.nazev;
    }

    protected override void Init()
    {
        base.Init();
        Graf = new AXSimpleGraphControl(this, "graf");
        Add(Graf);
        nazevProduktu = new AXLabelControl(this, "nazevProduktu");
        Add(nazevProduktu);
        dostupnostProduktu = new AXLabelControl(this, "dostupnostProduktu");
        Add(dostupnostProduktu);

    }
}
