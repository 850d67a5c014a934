/*
 * Persistent XPO record of one trip: who drove, which request and report it belongs to, actual and
 * planned times, odometer and fuel readings, places and cargo. Alias properties take the date from
 * the report and the planned times from the request, so queries can filter on them as well. Two
 * instance methods find the latest earlier refuelling trip of the same machine and derive the
 * distance and average consumption since then. PrepocitejJizdy runs both over recent trips,
 * distance first, and saves once. VypocitejSpotrebu does not touch trips; it creates locations for
 * unfinished orders and deactivates the others.
 */
using System;
using System.Linq;
using Torravio.Framework;
using DevExpress.Xpo;
namespace Alvilia.Aplikace;

[DataInfo("Jízda")]
public class Jizda : DatovyObjekt
{
   public Jizda(Session session) : base(session)
   {
   }

   /// <summary>
   /// Always returns false, whatever the instance holds, so the base class sees this flag off for
   /// every trip.
   /// </summary>
   public override bool GenerujeGUID
   {
      get
      {
         return false;
      }
   }
   /// <summary>
   /// Backing field read and written only through the base class's GetMemberValue/SetMemberValue by
   /// property name; every stored property below follows this pattern.
   /// </summary>
   Zamestnanec _Zamestnanec;
   /// <summary>
   /// Zaměstnanec
   /// </summary>
   [AXBindable("Zaměstnanec")]
   public Zamestnanec Zamestnanec
   {
      get { return GetMemberValue(nameof(Zamestnanec), ref _Zamestnanec); }
      set
      {
         SetMemberValue(nameof(Zamestnanec), value, ref _Zamestnanec);
      }
   }

   /// <summary>
   /// The PersistentAlias lets criteria such as the 70-day filter in PrepocitejJizdy query this
   /// value; the getter returns null when no report is attached.
   /// </summary>
   [AXBindable("Datum")]

   [PersistentAlias("Vykaz.Datum")]
   public DateTime? Datum
   {
      get
      {
         return Vykaz?.Datum;
      }

   }

   PozadavekNaJizdu _Pozadavek;
   /// <summary>
   /// Požadavek
   /// </summary>
   [AXBindable("Požadavek")]

   public PozadavekNaJizdu Pozadavek
   {
      get { return GetMemberValue(nameof(Pozadavek), ref _Pozadavek); }
      set
      {
         SetMemberValue(nameof(Pozadavek), value, ref _Pozadavek);
      }
   }
   /// <summary>
   /// The calculation methods read Vykaz.Stroj.Oid for this trip, so they need Vykaz and its Stroj
   /// to be set before they are called.
   /// </summary>
   VykazJizd _Vykaz;
   /// <summary>
   /// Výkaz
   /// </summary>
   [AXBindable("Výkaz")]
   [Association("VykazJizd-Jizdy")]
   public VykazJizd Vykaz
   {
      get { return GetMemberValue(nameof(Vykaz), ref _Vykaz); }
      set
      {
         SetMemberValue(nameof(Vykaz), value, ref _Vykaz);
      }
   }
   VykazPrace _VykazPrace;
   /// <summary>
   /// Výkaz práce
   /// </summary>
   [AXBindable("Výkaz práce")]
   public VykazPrace VykazPrace
   {
      get { return GetMemberValue(nameof(VykazPrace), ref _VykazPrace); }
      set
      {
         SetMemberValue(nameof(VykazPrace), value, ref _VykazPrace);
      }
   }

   /// <summary>
   /// Taken from the request's Zacatek; null when Pozadavek is not set. PlanKonec works the same
   /// way with Konec.
   /// </summary>
   [AXBindable("Plán začátek")]

   [PersistentAlias("Pozadavek.Zacatek")]
   public DateTime? PlanZacatek
   {
      get
      {
         return Pozadavek?.Zacatek;
      }

   }

   DateTime? _Zacatek;
   /// <summary>
   /// Začátek
   /// </summary>
   [AXBindable("Začátek")]

   public DateTime? Zacatek
   {
      get { return GetMemberValue(nameof(Zacatek), ref _Zacatek); }
      set
      {
         SetMemberValue(nameof(Zacatek), value, ref _Zacatek);
      }
   }

   [AXBindable("Plán konec")]

   [PersistentAlias("Pozadavek.Konec")]
   public DateTime? PlanKonec
   {
      get
      {
         return Pozadavek?.Konec;
      }

   }

   DateTime? _Konec;
   /// <summary>
   /// Konec
   /// </summary>
   [AXBindable("Konec")]

   public DateTime? Konec
   {
      get { return GetMemberValue(nameof(Konec), ref _Konec); }
      set
      {
         SetMemberValue(nameof(Konec), value, ref _Konec);
      }
   }
   TimeSpan _DobaJizdy;
   /// <summary>
   /// Doba jízdy
   /// </summary>
   [AXBindable("Doba jízdy")]

   public TimeSpan DobaJizdy
   {
      get { return GetMemberValue(nameof(DobaJizdy), ref _DobaJizdy); }
      set
      {
         SetMemberValue(nameof(DobaJizdy), value, ref _DobaJizdy);
      }
   }
   TimeSpan _DobaCekani;
   /// <summary>
   /// Doba čekání
   /// </summary>
   [AXBindable("Doba čekání")]

   public TimeSpan DobaCekani
   {
      get { return GetMemberValue(nameof(DobaCekani), ref _DobaCekani); }
      set
      {
         SetMemberValue(nameof(DobaCekani), value, ref _DobaCekani);
      }
   }
   /// <summary>
   /// Written by VypocitejUjetouVzdalenostOdPoslednihoTankovani and then used as the divisor in
   /// VypocitejPrumernouSpotrebuOdPoslednihoTankovani; null when no earlier refuelling was found.
   /// </summary>
   int? _UjetaVzdalenostOdPoslTankovani;
   /// <summary>
   /// Ujetá Vzdálenost Od Posledního Tankování
   /// </summary>
   [AXBindable("Ujetá Vzdálenost Od Posledního Tankování")]
   [NeKopirovat]
   public int? UjetaVzdalenostOdPoslTankovani
   {
      get
      {
         return GetMemberValue<int?>(nameof(UjetaVzdalenostOdPoslTankovani), ref _UjetaVzdalenostOdPoslTankovani);
      }
      set
      {
         SetMemberValue(nameof(UjetaVzdalenostOdPoslTankovani), value, ref _UjetaVzdalenostOdPoslTankovani);
      }
   }

   /// <summary>
   /// Fuel in the tank after this trip's refuelling, evaluated from the alias: with
   /// TankovaniMnozstvi 40 and StavNadrze 10 it yields 50. The consumption calculation reads this
   /// value from the earlier refuelling trip.
   /// </summary>
   [AXBindable("Stav Nádrže Po Tankování")]

   [PersistentAlias("TankovaniMnozstvi + StavNadrze")]
   public double? StavNadrzePoTankovani
   {
      get => AXEvaluateAliasCached<double?>(nameof(StavNadrzePoTankovani));

   }

   double? _prumernaSpotrebaOdPoslednihoTankovani;
   /// <summary>
   /// Průměrná Spotřeba Od Posledního Tankování
   /// </summary>
   [AXBindable("Průměrná Spotřeba Od Posledního Tankování")]
   [NeKopirovat]
   public double? PrumernaSpotrebaOdPoslednihoTankovani
   {
      get
      {
         return GetMemberValue<double?>(nameof(PrumernaSpotrebaOdPoslednihoTankovani), ref _prumernaSpotrebaOdPoslednihoTankovani);
      }
      set
      {
         SetMemberValue(nameof(PrumernaSpotrebaOdPoslednihoTankovani), value, ref _prumernaSpotrebaOdPoslednihoTankovani);
      }
   }

   /// <summary>
   /// Expects UjetaVzdalenostOdPoslTankovani to be computed already. A distance of 0 clears the
   /// result instead of dividing. A null distance is not equal to 0, so the method goes on, and the
   /// lifted division then yields null.
   /// </summary>
   public void VypocitejPrumernouSpotrebuOdPoslednihoTankovani()
   {
      if (UjetaVzdalenostOdPoslTankovani == 0)
      {
         PrumernaSpotrebaOdPoslednihoTankovani = null;
         return;
      }

      // Same filter as in VypocitejUjetouVzdalenostOdPoslednihoTankovani: trips of the same
      // machine that ended no later than this one started, refuelled a positive amount and have a
      // refuelling odometer reading. Sorting by Konec descending picks the latest. Both methods
      // must match this way so distance and fuel refer to the same refuelling.
      var dojezdpolsledniho = DatovyProstor.Query<Jizda>().Where(
         j => j.Zacatek != null &&
         j.Konec != null &&
         j.Konec <= this.Zacatek &&
         j.Vykaz.Stroj.Oid == Vykaz.Stroj.Oid &&
         j.TankovaniMnozstvi > 0 &&
         j.PHMTachometr!= null ).OrderByDescending(x => x.Konec).FirstOrDefault()?.StavNadrzePoTankovani;

      // Fuel used per 100 units of distance. If the earlier trip had 50 after refuelling, this
      // trip has 38 left and has covered 200, the result is (50 − 38) / 200 × 100 = 6. With no
      // earlier trip the level falls back to 0: (0 − 38) / 200 × 100 = −19.
      PrumernaSpotrebaOdPoslednihoTankovani = (((dojezdpolsledniho ?? 0) - StavNadrze) / UjetaVzdalenostOdPoslTankovani) * 100;
   }
   /// <summary>
   /// Distance since the last refuelling of the same machine, taken as the difference of the two
   /// refuelling odometer readings. For example, 12 400 now minus 12 200 then gives 200.
   /// </summary>
   public void VypocitejUjetouVzdalenostOdPoslednihoTankovani()
   {
      var pohonneHmotyTankovani = DatovyProstor.Query<Jizda>().Where(
         j => j.Zacatek != null &&
         j.Konec != null &&
         j.Konec <= this.Zacatek &&
         j.Vykaz.Stroj.Oid == Vykaz.Stroj.Oid &&
         j.TankovaniMnozstvi > 0 &&
         j.PHMTachometr!= null ).OrderByDescending(x => x.Konec).FirstOrDefault()?.PHMTachometr;


      // With no matching earlier trip the distance is cleared. A null PHMTachometr on this trip
      // also gives null through lifted subtraction.
      if (pohonneHmotyTankovani != null)
      {
         UjetaVzdalenostOdPoslTankovani = (PHMTachometr - pohonneHmotyTankovani);
      }
      else
      {
         UjetaVzdalenostOdPoslTankovani = null;
      }
   }
   /// <summary>
   /// Works on locations and orders only. First it makes sure every unfinished order has at least
   /// one Lokalita, matched by order Oid; new locations start active. Then it deactivates locations
   /// whose order is finished. One save covers both steps, and a failure is shown through
   /// SupervisorCore.ShowException.
   /// </summary>
   [GodFunction]
   public static void VypocitejSpotrebu()
   {
      using (var dp = new DatovyProstor<Lokalita>())
      {
         foreach (var zakazka in dp.Query<Zakazka>().Where(x => x.Stav.JeUkoncena == false))
         {
            if (dp.Query<Lokalita>().Where(x => x.Zakazka.Oid == zakazka.Oid).FirstOrDefault() == null)
            {
               var l = new Lokalita(dp);
               l.Zakazka = zakazka;
               l.Aktivni = true;
            }
         }

         // jen nedokoncene aktivni
         foreach (var lokalita in dp.Query<Lokalita>().Where(x => x.Zakazka != null))
         {
            // Can only switch Aktivni off, never on. An order whose Stav is null gives null ==
            // false, which is false, so its location is deactivated as well.
            lokalita.Aktivni = lokalita.Aktivni && lokalita.Zakazka.Stav?.JeUkoncena == false;
         }

         if (!dp.Save())
         {
            SupervisorCore.ShowException(dp.Exception);
         }
      }
   }
   PohybPrace _Prace;
   /// <summary>
   /// Práce
   /// </summary>
   [AXBindable("Práce")]
   public PohybPrace Prace
   {
      get { return GetMemberValue(nameof(Prace), ref _Prace); }
      set
      {
         SetMemberValue(nameof(Prace), value, ref _Prace);
      }
   }
   Lokalita _Odkud;
   /// <summary>
   /// Odkud
   /// </summary>
   [AXBindable("Odkud")]
   public Lokalita Odkud
   {
      get { return GetMemberValue(nameof(Odkud), ref _Odkud); }
      set
      {
         SetMemberValue(nameof(Odkud), value, ref _Odkud);
      }
   }
   /// <summary>
   /// Odkud text
   /// </summary>
   [AXBindable("Odkud text")]
   [Size(128)]
   public string OdkudText
   {
      // No backing field here; the value is stored by name in the base class. Size(128) sets the
      // column length; KamText works the same way, and NakladText allows 1024.
      get { return GetMemberValue<string>(nameof(OdkudText)); }
      set
      {
         SetMemberValue(value, nameof(OdkudText));
      }
   }
   Lokalita _Kam;
   /// <summary>
   /// Kam
   /// </summary>
   [AXBindable("Kam")]
   public Lokalita Kam
   {
      get { return GetMemberValue(nameof(Kam), ref _Kam); }
      set
      {
         SetMemberValue(nameof(Kam), value, ref _Kam);
      }
   }
   /// <summary>
   /// Kam text
   /// </summary>
   [AXBindable("Kam text")]
   [Size(128)]
   public string KamText
   {
      get { return GetMemberValue<string>(nameof(KamText)); }
      set
      {
         SetMemberValue(value, nameof(KamText));
      }
   }
   int _StavTachometruKmZacatek;
   /// <summary>
   /// StavTachometruKmZacatek
   /// </summary>
   [AXBindable("StavTachometruKmZacatek")]
   public int StavTachometruKmZacatek
   {
      get { return GetMemberValue(nameof(StavTachometruKmZacatek), ref _StavTachometruKmZacatek); }
      set
      {
         SetMemberValue(nameof(StavTachometruKmZacatek), value, ref _StavTachometruKmZacatek);
      }
   }
   int _CisloJizdy;
   /// <summary>
   /// Číslo Jízdy
   /// </summary>
   [AXBindable("Číslo Jízdy")]
   public int CisloJizdy
   {
      get { return GetMemberValue(nameof(CisloJizdy), ref _CisloJizdy); }
      set
      {
         SetMemberValue(nameof(CisloJizdy), value, ref _CisloJizdy);
      }
   }
   int _StavTachometruKmKonec;
   /// <summary>
   /// StavTachometruKmKonec
   /// </summary>
   [AXBindable("StavTachometruKmKonec")]
   public int StavTachometruKmKonec
   {
      get { return GetMemberValue(nameof(StavTachometruKmKonec), ref _StavTachometruKmKonec); }
      set
      {
         SetMemberValue(nameof(StavTachometruKmKonec), value, ref _StavTachometruKmKonec);
      }
   }
   double _TankovaniMnozstvi;
   /// <summary>
   /// TankovaniMnozstvi
   /// </summary>
   [AXBindable("TankovaniMnozstvi")]
   [NeKopirovat]
   public double TankovaniMnozstvi
   {
      get { return GetMemberValue(nameof(TankovaniMnozstvi), ref _TankovaniMnozstvi); }
      set
      {
         SetMemberValue(nameof(TankovaniMnozstvi), value, ref _TankovaniMnozstvi);
      }
   }
   double _StavNadrze;
   /// <summary>
   /// StavNadrze
   /// </summary>
   [AXBindable("StavNadrze")]
   public double StavNadrze
   {
      get { return GetMemberValue(nameof(StavNadrze), ref _StavNadrze); }
      set
      {
         SetMemberValue(nameof(StavNadrze), value, ref _StavNadrze);
      }
   }
   string _PozadavekNaUdrzbu;
   /// <summary>
   /// PozadavekNaUdrzbu
   /// </summary>
   [AXBindable("PozadavekNaUdrzbu")]
   public string PozadavekNaUdrzbu
   {
      get { return GetMemberValue(nameof(PozadavekNaUdrzbu), ref _PozadavekNaUdrzbu); }
      set
      {
         SetMemberValue(nameof(PozadavekNaUdrzbu), value, ref _PozadavekNaUdrzbu);
      }
   }
   DateTime? _PHMCas;
   /// <summary>
   /// PHMCas
   /// </summary>
   [AXBindable("PHMCas")]
   public DateTime? PHMCas
   {
      get { return GetMemberValue(nameof(PHMCas), ref _PHMCas); }
      set
      {
         SetMemberValue(nameof(PHMCas), value, ref _PHMCas);
      }
   }

   /// <summary>
   /// The alias and the getter use the same formula, so queries and in-memory reads agree. Negative
   /// differences are clamped: start 1000 and end 980 give 0, while 1000 to 1150 gives 150.
   /// </summary>
   [AXBindable("Ujeté km")]

   [PersistentAlias("Max(0,StavTachometruKmKonec-StavTachometruKmZacatek)")]
   public int UjetaVzdalenostKm
   {
      get
      {return Math.Max(0, StavTachometruKmKonec - StavTachometruKmZacatek);}

   }
   /// <summary>
   /// Odometer reading at refuelling. Trips with null are skipped both by the refuelling lookup and
   /// by PrepocitejJizdy.
   /// </summary>
   int? _PHMTachometr;
   /// <summary>
   /// PHMTachometr
   /// </summary>
   [AXBindable("PHMTachometr")]
   public int? PHMTachometr
   {
      get { return GetMemberValue(nameof(PHMTachometr), ref _PHMTachometr); }
      set
      {
         SetMemberValue(nameof(PHMTachometr), value, ref _PHMTachometr);
      }
   }
   Produkt _Naklad;
   /// <summary>
   /// Náklad
   /// </summary>
   [AXBindable("Náklad")]
   public Produkt Naklad
   {
      get { return GetMemberValue(nameof(Naklad), ref _Naklad); }
      set
      {
         SetMemberValue(nameof(Naklad), value, ref _Naklad);
      }
   }
   /// <summary>
   /// Náklad text
   /// </summary>
   [AXBindable("Náklad text")]
   [Size(1024)]
   public string NakladText
   {
      get { return GetMemberValue<string>(nameof(NakladText)); }
      set
      {
         SetMemberValue(value, nameof(NakladText));
      }
   }
   string _Poznamka;
   /// <summary>
   /// Poznamka
   /// </summary>
   [AXBindable("Poznamka")]
   public string Poznamka
   {
      get { return GetMemberValue(nameof(Poznamka), ref _Poznamka); }
      set
      {
         SetMemberValue(nameof(Poznamka), value, ref _Poznamka);
      }
   }

   /// <summary>
   /// Recomputes trips dated within the last 70 days from now that have a refuelling odometer and a
   /// start time. Distance has to be computed before consumption because the consumption step
   /// divides by it. Unlike VypocitejSpotrebu, a failed save is only logged.
   /// </summary>
   [GodFunction]
   public static void PrepocitejJizdy()
   {
      using (var dp = new DatovyProstor())
      {
         foreach (var jizda in dp.Query<Jizda>().Where(x => x.Datum > DateTime.Now.AddDays(-70) && x.PHMTachometr != null && x.Zacatek!=null))
         {
            jizda.VypocitejUjetouVzdalenostOdPoslednihoTankovani();
            jizda.VypocitejPrumernouSpotrebuOdPoslednihoTankovani();
         }

         if (!dp.Save())
         {
            SupervisorCore.LogException(dp.Exception);
         }
      }
   }

}
