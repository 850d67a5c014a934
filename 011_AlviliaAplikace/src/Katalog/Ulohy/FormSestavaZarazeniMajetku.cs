/*
 * Builds a report of asset changes within one accounting year. Init adds a year lookup, which
 * defaults to the current year, and a filter condition on the asset account. DejData reads the
 * chosen year from that lookup and filters the change rows to it. It then merges them into one row
 * per asset and change kind. DejObjektPopisu uses the same lookup to name the year in the report
 * header.
 */
using Torravio.Framework;
using Torravio.Framework.Application;
using DevExpress.Xpo;
using Alvilia.Aplikace.Forms;
using System.Collections.Generic;
using System.Linq;

namespace Alvilia.Aplikace.Katalog.Ulohy
{
    public class FormSestavaZarazeniMajetku : FormSestavaTyp2<RadekZmenaMajetku>
    {
        /// <summary>
        /// Stays null until Init creates it, so DejData and DejObjektPopisu depend on Init having
        /// run.
        /// </summary>
        AXLookUpControl hledacekRok = null;

        public FormSestavaZarazeniMajetku() : base(null)
        {
        }

        protected override void Init()
        {
            base.Init();

            hledacekRok               = new AXLookUpControl(this, nameof(hledacekRok));
            hledacekRok.LookupClassinfo = DataSpace.Session.GetClassInfo(typeof(UcetniRok));
            hledacekRok.Caption       = "Rok";
            hledacekRok.Data          = UcetniRok.DejAktualniRok(DataSpace);
            hledacekRok.Enabled       = true;
            Add(hledacekRok);

            // Registers a user condition on the Majetek.Ucet path, labelled as the asset account.
            Podminky.PridejPodminku<Ucet>("MajetekUcet", "Majetek.Ucet", "Účet majetku");
        }

        public override List<string> DejVarianty()
        {
            return new() { "Zařazení" };
        }

        public override System.Collections.IList DejData()
        {
            System.Collections.IList data = null;

            // Only the single variant from DejVarianty produces rows; any other value returns
            // null.
            if (ZvolenaVarianta == "Zařazení")
            {
                // With no year selected, data stays null.
                if (hledacekRok?.Data is UcetniRok rok)
                {
                    // Keeps rows where JeZarazeni is set, JeDrobny is not, and the change date
                    // falls inside the year, comparing dates only. Rows are grouped by asset Oid
                    // and change-kind Oid, and Max picks one value for each descriptive column. A
                    // null Ucet becomes an empty code and name. CenaPorizeni adds Castka only
                    // where DruhZmenyUcetni is 1. For example, 1000 with kind 1 and 200 with kind
                    // 2 give 1000.
                    data = DejQuery()
                           .Where(z => z.DruhZmeny.JeZarazeni &&
                                       !z.Majetek.JeDrobny &&
                                       z.DatumZmeny.Value.Date >= rok.DatumOd.Date &&
                                       z.DatumZmeny.Value.Date <= rok.DatumDo.Date)
                           .GroupBy(z => new { kartaOid = z.Majetek.Oid, dpOid = z.DruhZmeny.Oid })
                           .Select(g => new
                           {
                               InventarniCislo     = g.Max(x => x.Majetek.Cislo),
                               MajetekOid          = g.Key.kartaOid,
                               Nazev               = g.Max(x => x.Majetek.Nazev),
                               DPKod               = g.Max(x => x.DruhZmeny.Kod),
                               DPNazev             = g.Max(x => x.DruhZmeny.Nazev),
                               DatumZarazeni       = g.Max(x => x.DatumZmeny),
                               OdpisovaSkupinaKod  = g.Max(x => x.Majetek.OdpisovaSkupina.Kod),
                               OdpisovaSkupinaNazev= g.Max(x => x.Majetek.OdpisovaSkupina.Nazev),
                               KlasifikaceKod      = g.Max(x => x.Majetek.Klasifikace.Kod),
                               KlasifikaceNazev    = g.Max(x => x.Majetek.Klasifikace.Nazev),
                               KlasifikaceCZCPA    = g.Max(x => x.Majetek.Klasifikace.CZ_CPA_CC),
                               ZpusobOdpisu        = g.Max(x => x.Majetek.ZpusobDanovychOdpisu),
                               OdpisDanovyZkratka  = g.Max(x => x.Majetek.OdpisDanovyZkratka),
                               OdpisUcetniZkratka  = g.Max(x => x.Majetek.OdpisUcetniZkratka),
                               UcetKod             = g.Max(x => x.Majetek.Ucet != null ? x.Majetek.Ucet.Kod : ""),
                               UcetNazev           = g.Max(x => x.Majetek.Ucet != null ? x.Majetek.Ucet.Nazev : ""),
                               CenaPorizeni        = g.Sum(x => (int)x.DruhZmeny.DruhZmenyUcetni == 1 ? x.Castka : 0)
                           })
                           .ToList();
                }
            }
            return data;
        }

        public override object DejObjektPopisu()
        {
            // Radek2 is null when no year is selected, so the header gets only the criteria line.
            string radek2 = hledacekRok.Data is UcetniRok ? $"V roce {((UcetniRok)hledacekRok.Data).Nazev}" : null;
            return new { Radek1 = DejPopisCriteria(), Radek2 = radek2 };
        }
    }
}
