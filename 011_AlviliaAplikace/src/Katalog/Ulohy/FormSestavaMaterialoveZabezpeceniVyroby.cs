/*
 * Builds the "MRP" variant of a product report that weighs each product's stock against its open
 * issue and receipt requirements. Init adds product filter conditions and a checkbox. DejData
 * takes the products that open production-order issue requirements ask for and pairs their stock
 * with open requirement totals per date and side. When the checkbox is ticked, it keeps only
 * products whose requirements exceed their stock.
 */
using Torravio.Framework.Application;
using DevExpress.Xpo;
using Alvilia.Aplikace.Forms;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;

#region REFACTORED

namespace Alvilia.Aplikace.Katalog.Ulohy;

public class FormSestavaMaterialoveZabezpeceniVyroby : FormSestavaTyp2<Produkt>
{
    /// <summary>
    /// When checked, DejData drops every product whose net open demand fits within its stock.
    /// </summary>
    private AXCheckBoxControl checkJenMinusy;

    public FormSestavaMaterialoveZabezpeceniVyroby() : base(null)
    {
    }

    protected override void Init()
    {
        base.Init();
        Podminky.PridejPodminku<string>("ProduktKod", "Kod", "Kód produktu");
        Podminky.PridejPodminku<string>("ProduktNazev", "Nazev", "Název produktu");
        Podminky.PridejPodminku<MaterialovaSkupina>("ProduktMS", "MS", "MS");
        Podminky.PridejPodminku<TypProduktu>("ProduktTyp", "Typ", "Typ produktu");
        Podminky.PridejPodminku<Vyrobce>("Vyrobce", "Vyrobce", "Výrobce");
        checkJenMinusy = new AXCheckBoxControl(this, "checkJenMinusy")
        {
            Caption = "Pouze chybějicí materiál?",
            Checked = false,
            Enabled = true
        };
        Add(checkJenMinusy);
    }

    /// <summary>
    /// "MRP" is the only variant, so DejData returns null for any other choice.
    /// </summary>
    public override List<string> DejVarianty() => new() { "MRP" };

    public override IList DejData()
    {
        IList VratData = null;

        if (ZvolenaVarianta == "MRP")
        {
            // Only unfulfilled issue-side requirements of production orders with a product decide
            // which products appear in the report.
            var pozadavky = DataSpace.Query<PozadavekNaProdukt>().Where(
            x => (x.Doklad is VyrobniPrikaz)
                && (x.Produkt != null)
                && ((int)x.Strana == (int)DruhPrijemVydejEnum.Výdej)
                && !x.Vybaveno);

            var komponenty = pozadavky.GroupBy(k => new { produktOid = k.Produkt.Oid }).Select(g => g.Key.produktOid).ToList();
            // Each product's stock balance comes from ZustatekNaSkladech, and the product set is
            // narrowed further by DejQuery.
            var S = DejQuery().Where(x => komponenty.Contains(x.Oid)).Select(x => new
            {
                ProduktOid = x.Oid,
                x.Nazev,
                x.Kod,
                mnozstvi = x.ZustatekNaSkladech,
                Datum = (DateTime?)null,
            }).ToList();
            // Open requirements from any document are summed here, grouped by product, date and
            // side, so in each row either vydej or prijem is zero.
            var pohyby = DataSpace.Query<PozadavekNaProdukt>().Where(
                x => !x.Vybaveno)
                .GroupBy(k => new { ProduktOid = k.Produkt.Oid, k.Datum, k.Strana })
                .Select(xg => new
                {
                    ProduktOid = xg.Key.ProduktOid,
                    Datum = (DateTime?)xg.Key.Datum,
                    strana = xg.Key.Strana,
                    vydej = xg.Sum(x => (int)x.Strana == (int)DruhPrijemVydejEnum.Výdej ? x.Mnozstvi : 0d),
                    prijem = xg.Sum(x => (int)x.Strana == (int)DruhPrijemVydejEnum.Příjem ? x.Mnozstvi : 0d),
                })
            .ToList();

            // A left join, so a product with no open movements still gives one row with a null
            // date and zero quantities.
            var F = from s in S
                    join p in pohyby on s.ProduktOid equals p.ProduktOid into sp
                    from g in sp.DefaultIfEmpty()
                    select new
                    {
                        s.Kod,
                        s.Nazev,
                        skladem = s.mnozstvi,
                        Datum = (DateTime?)g?.Datum,
                        vydej = g?.vydej ?? 0,
                        prijem = g?.prijem ?? 0,
                    };

            if (checkJenMinusy.Checked)
            {
                // Every row of a product repeats its stock, so Max returns that stock. For
                // example, stock 10 with issues 8 and 5 and a receipt of 2 gives 13 - 2 = 11 > 10,
                // and the product is kept.
                var minusove = F.GroupBy(x => x.Kod).Where(xg => (xg.Sum(y => y.vydej - y.prijem) > xg.Max(y => y.skladem)))
                    .Select(xg => xg.Key);
                VratData = F.Where(x => minusove.Contains(x.Kod)).ToList();
            }
            else
            {
                VratData = F.ToList();
            }
        }
        return VratData;
    }

    public override object DejObjektPopisu() => new { DataCriteria = DejPopisCriteria(), Sklad = "", Obdobi = "" };
}
#endregion
