/*
 * Builds a report of fixed assets removed from the register during a chosen accounting year. Init
 * adds a year picker, which defaults to the current year, and a filter on the asset's account.
 * DejData reads the picked year and takes change records from DejQuery. It aggregates them per
 * asset, then filters and reshapes the rows in memory. DejObjektPopisu builds the report caption
 * from the same picker, so both methods depend on Init having created hledacekRok first.
 */
using Torravio.Framework.Application;
using Alvilia.Aplikace.Forms;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace Alvilia.Aplikace.Katalog.Ulohy
{
    public class FormSestavaVyrazeniMajetku : FormSestavaTyp2<RadekZmenaMajetku>
    {
        AXLookUpControl hledacekRok;

        public FormSestavaVyrazeniMajetku() : base(null)
        {
        }

        protected override void Init()
        {
            base.Init();

            hledacekRok = new AXLookUpControl(this, "hledacekRok");
            hledacekRok.LookupClassinfo = DataSpace.Session.GetClassInfo(typeof(UcetniRok));
            hledacekRok.Caption = "Rok";
            // Starts on the current accounting year so the report has a period without user input.
            hledacekRok.Data = UcetniRok.DejAktualniRok(DataSpace);
            hledacekRok.Enabled = true;
            this.Add(hledacekRok);

            // Registers a filter on the asset's account path with a user-facing label, using the
            // Where variant.
            Podminky.PridejPodminku<Ucet>("MajetekUcet", "Majetek.Ucet", "Účet majetku", VariantaPodminkySestavyEnum.Where);
        }

        public override List<string> DejVarianty()
        {
            // DejData compares against this exact string, so both must stay identical.
            return new List<string>()
            {
                "Vyřazení",
            };
        }
        public override IList DejData()
        {
            // Stays null for any other variant, or when no year is picked.
            IList v = null;
            if(ZvolenaVarianta == "Vyřazení")
            {
                var rok = hledacekRok?.Data as UcetniRok;
                if(rok != null)
                {
                    // Loads every change type into memory once, so the per-row DruhVyrazeni lookup
                    // below needs no further queries.
                    var queryDP = DataSpace.Query<DruhZmenyMajetku>().Select(x=>x).ToList();

                    // Keeps non-minor assets and accounting or tax changes dated up to the year's
                    // end, then groups them per asset. VstupniCena sums codes 1 and 2 over all
                    // time. The other three sums count only changes from the year's start. DPOid
                    // is the highest code-7 change type id within the year, or 0 if there is none.
                    v = DejQuery()
                        .Where(z=>!z.Majetek.JeDrobny && (z.DruhZmeny.JeUcetniZmena || z.DruhZmeny.JeDanovaZmena) && z.DatumZmeny.Value.Date <= rok.DatumDo.Date)
                        .GroupBy(z =>new  { kartaOid = z.Majetek.Oid })
                        .Select(g => new
                    {
                        InventarniCislo = g.Max(x => x.Majetek.Cislo),
                        MajetekOid = g.Key.kartaOid,
                        Nazev = g.Max(x => x.Majetek.Nazev),
                        UcetKod = g.Max(x => x.Majetek.Ucet !=null ? x.Majetek.Ucet.Kod : ""),
                        UcetNazev = g.Max(x => x.Majetek.Ucet != null ? x.Majetek.Ucet.Nazev : ""),
                        KlasifikaceKod = g.Max(x => x.Majetek.Klasifikace.Kod),
                        KlasifikaceNazev = g.Max(x => x.Majetek.Klasifikace.Nazev),
                        KlasifikaceCZCPA = g.Max(x => x.Majetek.Klasifikace.CZ_CPA_CC),
                        OdpisovaSkupinaKod = g.Max(x => x.Majetek.OdpisovaSkupina.Kod),
                        OdpisovaSkupinaNazev = g.Max(x => x.Majetek.Ucet != null ? x.Majetek.OdpisovaSkupina.Nazev : ""),
                        VstupniCena = g.Sum(x => ((int)x.DruhZmeny.DruhZmenyUcetni == 1 || (int)x.DruhZmeny.DruhZmenyUcetni == 2) ? x.Castka : 0),
                        ZustaktovaCenaUcetni = g.Sum(x => ((int)x.DruhZmeny.DruhZmenyUcetni == 7 && x.DatumZmeny.Value.Date >= rok.DatumOd.Date) ? x.Castka : 0),
                        ZustaktovaCenaDanova = g.Sum(x => ((int)x.DruhZmeny.DruhZmenyDanovy == 7 && x.DatumZmeny.Value.Date >= rok.DatumOd.Date) ? x.Castka : 0),
                        VstupniCenaVyrazeni = g.Sum(x => ((int)x.DruhZmeny.DruhZmenyUcetni == 6 && x.DatumZmeny.Value.Date >= rok.DatumOd.Date) ? x.Castka : 0),
                        DatumZarazeni = g.Min(x => x.DruhZmeny.JeZarazeni ? x.DatumZmeny : (DateTime?)null),
                        DatumVyrazeni = g.Max(x => x.DruhZmeny.JeVyrazeni ? x.DatumZmeny : (DateTime?)null),
                        DPOid = g.Max(x => ((int)x.DruhZmeny.DruhZmenyUcetni == 7 && x.DatumZmeny.Value.Date >= rok.DatumOd.Date) ? x.DruhZmeny.Oid : 0)
                    }).ToList()
                    .Where(q => q.DatumVyrazeni != null && q.DatumVyrazeni.Value.Date >= rok.DatumOd.Date)
                    .Select(q => new
                    {
                        q.InventarniCislo,
                        q.Nazev,
                        q.UcetKod,
                        q.UcetNazev,
                        q.OdpisovaSkupinaNazev,
                        q.VstupniCena,
                        q.ZustaktovaCenaUcetni,
                        q.ZustaktovaCenaDanova,
                        q.VstupniCenaVyrazeni,
                        q.DatumZarazeni,
                        q.DatumVyrazeni,
                        DruhVyrazeni = queryDP.Where(p=>p.Oid == q.DPOid).Select(p => new { p.Kod, p.Nazev }).FirstOrDefault()
                    }).ToList();
                }


            }
            return v;
        }


        /// <summary>
        /// Returns an anonymous object pairing the filter description with the period caption.
        /// </summary>
        public override object DejObjektPopisu()
        {
            // Yields "V roce" followed by the year's name when a year is picked; otherwise the
            // caption is null.
            string periodPodpisu = (hledacekRok.Data as UcetniRok) is UcetniRok ? $"V roce {(hledacekRok.Data as UcetniRok).Nazev}" : null;
            return new { Criteria = this.DejPopisCriteria(), Popisek = periodPodpisu };
        }
    }
}
