/*
 * Builds report rows from MzdovaSlozka records for a chosen year and month range, in one of three
 * variants returned by DejVarianty. Init adds a year control and two month controls, seeded from
 * the current payroll closing, and registers the filter conditions. DejData takes the period from
 * RokTisku/MesicTisku when they are above zero, otherwise from the controls, and filters DejQuery
 * by that period. The detailed variant groups and sums records, then fills deduction notes from a
 * second query; the other two variants return one row per record. DejObjektPopisu resolves the
 * period with the same precedence for the report description.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Torravio.Framework;
using Torravio.Framework.Application;
using DevExpress.Data;
using DevExpress.Xpo;
using DevExpress.XtraEditors;
using Alvilia.Aplikace.Forms;

namespace Alvilia.Aplikace.Katalog.Ulohy;

public class FormSestavaMzdoveSlozky : FormSestavaTyp2<MzdovaSlozka>
{
   /// <summary>
   /// RokTisku and MesicTisku override the controls only when greater than zero; a set MesicTisku
   /// becomes both the start and end month.
   /// </summary>
   public int RokTisku = 0;
   public int MesicTisku = 0;
   /// <summary>
   /// When true, the "Zaměstnanec, CDM" variant keeps only records whose DruhMzdy.Kod equals "356".
   /// </summary>
   public bool HromadneUlozeniSestavyStravenkovyPausal = false;
   private AXSpinControl ControlRok;
   private AXSpinControl ControlMesicOd;
   private AXSpinControl ControlMesicDo;
   /// <summary>
   /// Field initializers run when the form is constructed, so these hold the closing period as it
   /// was at that moment and serve only as the controls' starting values.
   /// </summary>
   public int AktualniMesic = SupervisorKlasikCore.ProstrediUzivatele.AktualniUzaverkaMezd.Mesic;
   public int AktualniRok = SupervisorKlasikCore.ProstrediUzivatele.AktualniUzaverkaMezd.Rok;

   public FormSestavaMzdoveSlozky() : base(null)
   {
   }

   protected override void Init()
   {
      base.Init();
      // The year control has no MinValue/MaxValue, unlike the month controls, which are limited to
      // 1–12.
      ControlRok = new AXSpinControl(this, "controlrok") { Caption = "Rok", Data = AktualniRok, Enabled = true };
      Add(ControlRok);
      ControlMesicOd = new AXSpinControl(this, "controlmesicod") { Caption = "Měsíc Od", Data = AktualniMesic, Enabled = true, MinValue = 1, MaxValue = 12 };
      Add(ControlMesicOd);
      // Both month controls start at the same month, so the default range is a single month;
      // nothing enforces Od <= Do, and a reversed range matches no records.
      ControlMesicDo = new AXSpinControl(this, "controlmesicdo") { Caption = "Měsíc Do", Data = AktualniMesic, Enabled = true, MinValue = 1, MaxValue = 12 };
      Add(ControlMesicDo);
      
      #region Podminky
      // Conditions on employee attributes (KZAM, Profese) reach the employee through the
      // SkupinaDokladu.Zamestnanec path.
      Podminky.PridejPodminku<Zamestnanec>("Zamestnanec", "SkupinaDokladu.Zamestnanec", "Zaměstnanec");
      Podminky.PridejPodminku<DruhMzdy>("DruhMzdy", "DruhMzdy", "CDM");
      Podminky.PridejPodminku<Stredisko>("Stredisko", "Stredisko", "Středisko");
      Podminky.PridejPodminku<Cinnost>("Cinnost", "Cinnost", "Činnost");
      Podminky.PridejPodminku<Zakazka>("Zakazka", "Zakazka", "Zakázka");
      Podminky.PridejPodminku<KlasifikaceZamestnani>("KlasifikaceZamestnani", "SkupinaDokladu.Zamestnanec.KlasifikaceZamestnani", "KZAM");
      Podminky.PridejPodminku<Profese>("Profese", "SkupinaDokladu.Zamestnanec.Profese", "Profese");
      #endregion
   }

   public override List<string> DejVarianty()
   {
      // These strings must match the case labels in DejData exactly; any other selected variant
      // makes DejData return null.
      return ["Detailní výpis", "Zaměstnanec, CDM", "CDM"];
   }

   public override IList DejData()
   {
      IList tisk = null;
      
      #region Data
      //Pokud jsou rok a mesic tisku zadany, pouziji tyto hodnoty, v opacnem pripade jsou hodnoty z controlu
      int rok = 0;
      int mesicOd = 0;
      int mesicDo = 0;
      // Example: RokTisku 0 and MesicTisku 3 take the year from ControlRok and use month 3 as both
      // bounds.
      if (RokTisku > 0)
      {
         rok = RokTisku;
      }
      else
      {
         rok = (int)ControlRok.Data;
      }
      if (MesicTisku > 0)
      {
         mesicOd = MesicTisku;
         mesicDo = MesicTisku;
      }
      else
      {
         mesicOd = (int)ControlMesicOd.Data;
         mesicDo = (int)ControlMesicDo.Data;
      }

      // No default branch exists, so an unmatched ZvolenaVarianta leaves tisk null.
      switch (ZvolenaVarianta)
      {
         case "Detailní výpis":
            // Both bounds are inclusive, so months 1 to 3 cover January, February and March of the
            // chosen year.
            var dny = DejQuery().Where(p => p.SkupinaDokladu.Doklad.Rok == rok && p.SkupinaDokladu.Doklad.Mesic >= mesicOd && p.SkupinaDokladu.Doklad.Mesic <= mesicDo);
            // Records that share code, employee number, month and document number collapse into
            // one output row.
            var q = dny.GroupBy(p => new
            {
               Kod = p.DruhMzdy.Kod,
               ZamCislo = p.SkupinaDokladu.Zamestnanec.OsobniCislo,
               Mesic = p.SkupinaDokladu.Doklad.Mesic,
               Doklad = p.SkupinaDokladu.Doklad.Cislo
            });
            // Dny, Hodiny, Mnozstvi and Castka are summed; Sazba, names, group, deduction Oid and
            // Poznamka take the group maximum. Example: Castka 100 and 250 with Sazba 50 and 60
            // give Castka 350 and Sazba 60. ToList materializes the rows so that notes can be
            // assigned to them afterwards.
            var e = q.Select(ps => new TridaVyberu
            {
               Kod = ps.Key.Kod,
               ZamestnanecCislo = ps.Key.ZamCislo,
               Mesic = ps.Key.Mesic,
               Doklad = ps.Key.Doklad,
               SkupinaMD = ps.Max(x => x.DruhMzdy.Skupina),
               ZamestnanecJmeno = ps.Max(x => x.SkupinaDokladu.Zamestnanec.Osoba.Jmeno),
               ZamestnanecPrijmeni = ps.Max(x => x.SkupinaDokladu.Zamestnanec.Osoba.Prijmeni),
               Dny = ps.Sum(x => x.Dny),
               Hodiny = ps.Sum(x => x.Hodiny),
               Sazba = ps.Max(x => x.Sazba),
               Mnozstvi = ps.Sum(x => x.Mnozstvi),
               Castka = ps.Sum(x => x.Castka),
               OidSrazky = ps.Max(x => x.Srazka.Oid),
               Poznamka = ps.Max(x => x.Poznamka),
            }).ToList();

            // Slovník oid -> poznámka ze srážky
            var result = new Dictionary<int, string>();

            // Doplnění poznámek srážek
            var OidsSrazek = e.Where(x => x.OidSrazky > 0).Select(x => x.OidSrazky).Distinct().ToList();
            // Only deductions referenced by the grouped rows and having a non-empty note are
            // fetched, which keeps the lookup small.
            var srazky = DatovyProstor.Session.Query<ZamestnanecSrazka>().Where(s => OidsSrazek.Contains(s.Oid) && !string.IsNullOrEmpty(s.Poznamka));
            var strsez = srazky.Select(s => new { Oid = s.Oid, Poznamka = s.Poznamka });
            result = strsez.Where(s => !string.IsNullOrEmpty(s.Poznamka)).ToDictionary(s => s.Oid, s => s.Poznamka);

            // Škátlování do výsledku
            foreach (var m in e.Where(x => result.ContainsKey(x.OidSrazky)))
            {
               // Rows with no matching deduction note keep PoznamkaSrazky unset (null).
               m.PoznamkaSrazky = result[m.OidSrazky];
            }

            // The result is a List<TridaVyberu>, unlike the other variants, which return lists of
            // anonymous objects.
            tisk = e;
            break;
         case "Zaměstnanec, CDM":
            //Hromadne se pocita strava pausal, pokud je menovka prilozena u fomrulare, bude se pocitat pro kazdeho zamestnance s tarifni stravou tento pausal.
            //Proto je nutno filtrovat mezdove slozky, pro ktere je pausal vypocitavan
            var strav = DejQuery();
            
            if (HromadneUlozeniSestavyStravenkovyPausal)
            {
               // The queries are composed, so this code filter and the following period filter
               // apply together.
               strav = strav.Where(x => x.DruhMzdy.Kod == "356");
            }
            var dat = strav.Where(p => p.SkupinaDokladu.Doklad.Rok == rok && p.SkupinaDokladu.Doklad.Mesic >= mesicOd && p.SkupinaDokladu.Doklad.Mesic <= mesicDo);
            // Each record becomes its own row. PD and KD carry Dny only when the DruhMzdy flag is
            // set, otherwise 0; for example, Dny 5 with PracovniDny true and KalendarniDny false
            // gives PD 5 and KD 0. HodinyOdracovane and HodinyPrescas split Hodiny by the
            // PracovniDny and Prescas flags in the same way.
            tisk = dat.Select(p => new
            {
               ZamestnanecCislo = p.SkupinaDokladu.Zamestnanec.OsobniCislo,
               ZamestnanecJmeno = p.SkupinaDokladu.Zamestnanec.Osoba.Jmeno,
               ZamestnanecPrijmeni = p.SkupinaDokladu.Zamestnanec.Osoba.Prijmeni,
               PD = p.DruhMzdy.PracovniDny ? p.Dny : 0,
               KD = p.DruhMzdy.KalendarniDny ? p.Dny : 0,
               Dny = p.Dny,
               Hodiny = p.Hodiny,
               Kod = p.DruhMzdy.Kod,
               //Tato podminka je kvuli mzdove slozky Mzda dle schval. ZL, ktera se prepisovala do Dnu, aby se mala slozka rozsekat na mensi casti a mohli proto pouzit i stavy pro PD a KD
               HodinyOdracovane = p.DruhMzdy.PracovniDny ? p.Hodiny : 0,
               HodinyPrescas = p.DruhMzdy.Prescas ? p.Hodiny : 0,
               Castka = p.Castka,
               DruhMezd = p.DruhMzdy.ThisString,
               Mnozstvi = p.Mnozstvi,
               Sazba = p.Sazba,
               Doklad = p.SkupinaDokladu.Doklad.ThisString,
               Mesic = p.SkupinaDokladu.Doklad.Mesic,
               SkupinaMD = p.DruhMzdy.Skupina,
               Stredisko = p.Stredisko,
               StrediskoNazev = p.Stredisko.Nazev,
               Zakazka = p.Zakazka,
               Cinnost = p.Cinnost.DejKratkyPopis(),
               PoznamkaSrazky = p.Srazka == null ? string.Empty : p.Srazka.Poznamka.ToString(),
               Poznamka = p.Poznamka,
            }).ToList();
            break;
         case "CDM":

            // Uses the same projection as the previous variant, but without the optional code
            // filter.
            var dic = DejQuery().Where(p => p.SkupinaDokladu.Doklad.Rok == rok && p.SkupinaDokladu.Doklad.Mesic >= mesicOd && p.SkupinaDokladu.Doklad.Mesic <= mesicDo);
            tisk = dic.Select(p => new
            {
               ZamestnanecCislo = p.SkupinaDokladu.Zamestnanec.OsobniCislo,
               ZamestnanecJmeno = p.SkupinaDokladu.Zamestnanec.Osoba.Jmeno,
               ZamestnanecPrijmeni = p.SkupinaDokladu.Zamestnanec.Osoba.Prijmeni,
               PD = p.DruhMzdy.PracovniDny ? p.Dny : 0,
               KD = p.DruhMzdy.KalendarniDny ? p.Dny : 0,
               Dny = p.Dny,
               Hodiny = p.Hodiny,
               //Tato podminka je kvuli mzdove slozky Mzda dle schval. ZL, ktera se prepisovala do Dnu, aby se mala slozka rozsekat na mensi casti a mohli proto pouzit i stavy pro PD a KD
               HodinyOdracovane = p.DruhMzdy.PracovniDny ? p.Hodiny : 0,
               HodinyPrescas = p.DruhMzdy.Prescas ? p.Hodiny : 0,
               Castka = p.Castka,
               DruhMezd = p.DruhMzdy.ThisString,
               Mnozstvi = p.Mnozstvi,
               Sazba = p.Sazba,
               Doklad = p.SkupinaDokladu.Doklad.ThisString,
               Mesic = p.SkupinaDokladu.Doklad.Mesic,
               SkupinaMD = p.DruhMzdy.Skupina,
               Stredisko = p.Stredisko,
               StrediskoNazev = p.Stredisko.Nazev,
               Zakazka = p.Zakazka,
               Cinnost = p.Cinnost.DejKratkyPopis(),
               PoznamkaSrazky = p.Srazka == null ? string.Empty : p.Srazka.Poznamka.ToString(),
               Poznamka = p.Poznamka,
            }).ToList();
            break;
      }
      #endregion

      return tisk;
   }

   /// <summary>
   /// Row type for the detailed variant. It is a class with setters because PoznamkaSrazky is
   /// filled in after the query, which the read-only properties of an anonymous type would not
   /// allow.
   /// </summary>
   public class TridaVyberu
   {
      public string Kod { get; set; }
      public int ZamestnanecCislo { get; set; }
      public int Mesic { get; set; }
      public long Doklad { get; set; }
      public SkupinaDruhuMezdEnum SkupinaMD { get; set; }
      public string ZamestnanecJmeno { get; set; }
      public string ZamestnanecPrijmeni { get; set; }
      public decimal Dny { get; set; }
      public decimal Hodiny { get; set; }
      public decimal Sazba { get; set; }
      public decimal Mnozstvi { get; set; }
      public decimal Castka { get; set; }
      public int OidSrazky { get; set; }
      public string PoznamkaSrazky { get; set; }
      public string Poznamka { get; set; }
   }


   public override object DejObjektPopisu()
   {
      // Uses the same precedence as DejData, so the description shows the period actually printed;
      // with MesicTisku set, Mesic and Mesic2 are equal.
      return new { Zaderaci = DejPopisCriteria(),
         Rok = RokTisku > 0 ? RokTisku : (int)ControlRok.Data,
         Mesic = MesicTisku > 0 ? MesicTisku : (int)ControlMesicOd.Data,
         Mesic2 = MesicTisku > 0 ? MesicTisku : (int)ControlMesicDo.Data
      };
   }
}
