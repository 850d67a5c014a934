/*
 * Builds an asset inventory report as of a chosen cut-off date from asset change rows. Init adds a
 * cut-off date field and an asset-kind combo, then registers the filter conditions. DejData reads
 * both controls and keeps accounting and placement changes up to that date. It totals them per
 * asset, finds each asset's latest placement values through an in-memory lookup, keeps only assets
 * that were entered and not retired, and then applies the Having conditions. DejObjektPopisu
 * returns the chosen settings for the report header.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection.Emit;
using Torravio.Framework;
using Torravio.Framework.Application;
using DevExpress.Spreadsheet;
using Alvilia.Aplikace.Forms;
using static Alvilia.Aplikace.Uzivatel;

namespace Alvilia.Aplikace.Katalog.Ulohy
{
    public class FormSestavaInventuraMajetku : FormSestavaTyp2<RadekZmenaMajetku>
    {
        /// <summary>
        /// DejData and DejObjektPopisu cast this field's Data to DateTime, so it must always hold a
        /// date.
        /// </summary>
        AXDateTimeDataField datetimeEditControlDo;
        /// <summary>
        /// DejData compares the selected text literally against its switch labels, so item texts
        /// and case labels must stay identical.
        /// </summary>
        AXComboEdit comboDruhMajetku;

        public FormSestavaInventuraMajetku() : base(null)
        {
        }

        protected override void Init()
        {
            base.Init();

            datetimeEditControlDo = new AXDateTimeDataField(this, "datetimeEditControlPoDen");
            datetimeEditControlDo.Caption = "Ke dni";
            // Defaults to today's date, which keeps the DateTime casts valid before the user picks
            // a date.
            datetimeEditControlDo.Data = DateTime.Now.Date;
            datetimeEditControlDo.Enabled = true;
            this.Add(datetimeEditControlDo);

            comboDruhMajetku = new AXComboEdit(this, "comboDruhMajetku");
            comboDruhMajetku.Caption = "Druh majetku";
            comboDruhMajetku.Enabled = true;
            comboDruhMajetku.Items.Add("Jen drobný");
            comboDruhMajetku.Items.Add("Jen dlouhodobý");
            comboDruhMajetku.Items.Add("Drobný i dlouhodobý");
            this.Add(comboDruhMajetku);
            comboDruhMajetku.Enabled = true;
            // This default matches no case in DejData's switch, so both small and long-term assets
            // are included.
            comboDruhMajetku.Data = "Drobný i dlouhodobý";

            Podminky.PridejPodminku<Majetek>("Majetek", "Majetek", "Majetek");
            Podminky.PridejPodminku<string>("MajetekNazev", "Majetek.Nazev", "Název majetku");
            Podminky.PridejPodminku<bool>("JeDrobny", "Majetek.JeDrobny", "Drobný majetek?", VariantaPodminkySestavyEnum.Where, null, false);
            Podminky.PridejPodminku<Ucet>("MajetekUcet", "Majetek.Ucet", "Účet majetku");
            Podminky.PridejPodminku<OdpisovaSkupinaMajetku>("OdpisovaSKupina", "Majetek.OdpisovaSkupina", "Odp. skupina");
            // These four Having conditions use the property names Stredisko, Cinnost, Osoba and
            // Misto of the final result rows. They are applied through Podminky.CriteriaHaving
            // only after those rows are built in memory.
            Podminky.PridejPodminku<Stredisko>("Stredisko", "Stredisko", "Středisko", VariantaPodminkySestavyEnum.Having, null, null).FakedataObject = true;
            Podminky.PridejPodminku<Cinnost>("Cinnost", "Cinnost", "Činnost", VariantaPodminkySestavyEnum.Having, null, null).FakedataObject = true;
            Podminky.PridejPodminku<Osoba>("Osoba", "Osoba", "Osoba", VariantaPodminkySestavyEnum.Having, null, null).FakedataObject = true;
            Podminky.PridejPodminku<UmisteniMajetku>("Misto", "Misto", "Umístění", VariantaPodminkySestavyEnum.Having, null, null).FakedataObject = true;
        }

        public override List<string> DejVarianty()
        {
            // There is only one variant, and DejData produces rows only when ZvolenaVarianta
            // equals this exact string.
            List<string> varianty = new();
            varianty.Add("Evidenční stav");
            return varianty;
        }

        public override IList DejData()
        {
            IList result = null;
            // Dropping the time makes the cut-off inclusive for the whole day: with datumDo 31.12,
            // a change at 31.12 15:00 is still counted.
            var datumDo = ((DateTime)datetimeEditControlDo.Data).Date;

            if (ZvolenaVarianta == "Evidenční stav")
            {
                // Only changes flagged as accounting changes or placement changes take part, and
                // only those dated up to the cut-off.
                var query = DejQuery()
                        .Where(z => (z.DruhZmeny.JeUcetniZmena || z.DruhZmeny.JeZmenaUmisteni) && z.DatumZmeny.Value.Date <= datumDo);

                // Filtrování podle druhu majetku (drobný/dlouhodobý)
                switch (comboDruhMajetku.Data.ToString())
                {
                    // Any other combo text, including "Drobný i dlouhodobý", leaves the query
                    // unfiltered.
                    case "Jen dlouhodobý":
                        query = query.Where(x => x.Majetek.JeDrobny == false);
                        break;
                    case "Jen drobný":
                        query = query.Where(x => x.Majetek.JeDrobny == true);
                        break;
                        // Pro "Drobný i dlouhodobý" nebudeme filtrovat
                }

                // Groups the changes per asset; Max picks the asset's own fields, which are the
                // same on every row in the group. VstupniCena sums acquisition and
                // technical-improvement amounts, and Odpisy sums depreciation amounts. Each
                // DatumZmeny* field is the latest placement change that set that dimension, or
                // null if there was none.
                var query1 = query.GroupBy(z => z.Majetek.Oid)
                    .Select(g => new
                    {
                        MajetekOid = g.Key,
                        InventarniCislo = g.Max(x => x.Majetek.Cislo),
                        Nazev = g.Max(x => x.Majetek.Nazev),
                        StrojKod = g.Max(x => x.Majetek.Stroj != null ? x.Majetek.Stroj.Kod : ""),
                        Investicni = g.Max(x => x.Majetek.JeDrobny ? 0 : 1),
                        JeInvesticni = g.Max(x => x.Majetek.JeDrobny ? "" : "A"),
                        Ucet = g.Max(x => x.Majetek.Ucet != null ? x.Majetek.Ucet.Kod : ""),
                        VstupniCena = g.Sum(x => (x.DruhZmeny.DruhZmenyUcetni == CastkaZmenyMajetkuEnum.Pořízení || x.DruhZmeny.DruhZmenyUcetni == CastkaZmenyMajetkuEnum.Technické_zhodnocení) ? x.Castka : 0m),
                        Mnozstvi = g.Max(x => x.Majetek.Mnozstvi),
                        MnozstviOld = g.Sum(x => (x.DruhZmeny.DruhZmenyUcetni == CastkaZmenyMajetkuEnum.Pořízení || x.DruhZmeny.DruhZmenyUcetni == CastkaZmenyMajetkuEnum.Technické_zhodnocení) ? x.Mnozstvi : 0m),
                        Odpisy = g.Sum(x => (x.DruhZmeny.DruhZmenyUcetni == CastkaZmenyMajetkuEnum.Odpis) ? x.Castka : 0m),
                        CenaVyrazeni = g.Sum(x => (x.DruhZmeny.DruhZmenyUcetni == CastkaZmenyMajetkuEnum.Vyřazení_vstupní_cena) ? x.Castka : 0m),
                        DatumZarazeni = g.Max(x => (x.DruhZmeny.JeZarazeni ? x.DatumZmeny : null)),
                        DatumVyrazeni = g.Max(x => (x.DruhZmeny.JeVyrazeni ? x.DatumZmeny : null)),
                        DatumZmenyStrediska = g.Max(x => (x.DruhZmeny.JeZmenaUmisteni && x.Stredisko != null ? x.DatumZmeny : null)),
                        DatumZmenyCinnosti = g.Max(x => (x.DruhZmeny.JeZmenaUmisteni && x.Cinnost != null ? x.DatumZmeny : null)),
                        DatumZmenyOsoby = g.Max(x => (x.DruhZmeny.JeZmenaUmisteni && x.Osoba != null ? x.DatumZmeny : null)),
                        DatumZmenyUmisteni = g.Max(x => (x.DruhZmeny.JeZmenaUmisteni && x.Umisteni != null ? x.DatumZmeny : null))
                    }).ToList();

                // Projects each placement change with its centre, person, place and activity, so
                // the latest value per dimension can be matched by date.
                var query0 = query.Where(z => z.DruhZmeny.JeZmenaUmisteni && z.DatumZmeny.Value.Date <= datumDo)
                       .Select(z => new
                       {
                           MajetekOid = z.Majetek.Oid,
                           datumZmeny = z.DatumZmeny,
                           strediskoOid = z.Stredisko.Oid,
                           strediskoKod = z.Stredisko.Kod,
                           strediskoNazev = z.Stredisko.Nazev,
                           osobaNazev = z.Osoba.ThisString,
                           osobaOid = z.Osoba.Oid,
                           mistoOid = z.Umisteni.Oid,
                           mistoKod = z.Umisteni.Kod,
                           mistoNazev = z.Umisteni.Nazev,
                           cinnostNazev = z.Cinnost.ThisString,
                           cinnostOid = z.Cinnost.Oid
                       });

                // Keys the placement changes by asset in memory. A missing key yields an empty
                // sequence, so the FirstOrDefault lookups below return null.
                var query2 = query0.ToLookup(x => x.MajetekOid);

                // Keeps assets that have an entry change and no retirement change up to the
                // cut-off date.
                result = (from q in query1
                          where q.DatumZarazeni.HasValue && q.DatumVyrazeni.HasValue == false
                          select new
                          {
                              q.InventarniCislo,
                              q.Nazev,
                              q.VstupniCena,
                              Mnozstvi = (q.Mnozstvi > 0 ? q.Mnozstvi : 1),
                              q.Odpisy,
                              q.JeInvesticni,
                              Investicni = q.Investicni == 1 ? q.VstupniCena - q.Odpisy : 0m,
                              q.CenaVyrazeni,
                              q.DatumZarazeni,
                              q.Ucet,
                              q.StrojKod,
                              Stredisko = query2[q.MajetekOid].Where(p => p.MajetekOid == q.MajetekOid && p.datumZmeny == q.DatumZmenyStrediska).Select(p => new { p.strediskoOid, p.strediskoNazev, p.strediskoKod }).FirstOrDefault(),
                              Cinnost = query2[q.MajetekOid].Where(p => p.MajetekOid == q.MajetekOid && p.datumZmeny == q.DatumZmenyCinnosti).Select(p => new { p.cinnostOid, p.cinnostNazev }).FirstOrDefault(),
                              Misto = query2[q.MajetekOid].Where(p => p.MajetekOid == q.MajetekOid && p.datumZmeny == q.DatumZmenyUmisteni).Select(p => new { p.mistoOid, p.mistoNazev, p.mistoKod }).FirstOrDefault(),
                              Osoba = query2[q.MajetekOid].Where(p => p.MajetekOid == q.MajetekOid && p.datumZmeny == q.DatumZmenyOsoby).Select(p => new { p.osobaOid, p.osobaNazev }).FirstOrDefault()
                          }).ToList().AsQueryable().AddWherePart(Podminky.CriteriaHaving).ToList();

            }
            // Stays null for any variant other than "Evidenční stav".
            return result;
        }

        public override object DejObjektPopisu()
        {
            // Reports the asset-kind text, the description of the conditions and the cut-off date
            // chosen for this run.
            return new
            {
                DruhMajetku = comboDruhMajetku.Data.ToString(),
                Podminky = DejPopisCriteria(),
                Datum = (DateTime)datetimeEditControlDo.Data
            };
        }
    }
}
