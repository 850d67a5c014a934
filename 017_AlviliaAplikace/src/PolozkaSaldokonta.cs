/*
 * Holds one settlement item: a stored amount due (CastkaPredpis) with its currency rate, dates,
 * symbols and partner data, plus many read-only values that XPO evaluates from PersistentAlias
 * criteria over the item's movements (PohybSaldokonta), accounting entries (UcetniZapis) and
 * reminders. The aliases build on each other: paid and delivered sums feed the remaining amounts,
 * those feed the who-owes-whom splits (Maji*, Mame*), and those feed the totals and their
 * converted "NarMena" variants. The item's own Druh decides the sign of every movement sum, so
 * changing Druh re-signs all derived amounts. CastkaUhrazeno2 and JeNeuhrazena are stored
 * snapshots written by the static recalculation routine, not kept in step with movements
 * automatically.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using DevExpress.Xpo;
using Torravio.Framework;

namespace Alvilia.Aplikace
{
    [DataInfo("Položka saldokonta")]
    public class PolozkaSaldokonta : DatovyObjekt
    {

        /// <summary>
        /// Backing fields read and written only through GetMemberValue/SetMemberValue in the
        /// matching properties; note that _CastkaKDodani backs CastkaPredpis and _Ičo backs Ico.
        /// </summary>
        string _Ičo;
        Ucet _Ucet;
        BankovniUcet _BankovniUcet;
        decimal _CastkaKDodani;
        DateTime _DatumSplatnosti;
        DateTime? _DatumSplatnostiRealny;
        DateTime _DatumZapisu;
        Doklad _Doklad;
        DruhPolozkySaldaEnum _Druh;
        string _KonstantniSymbol;
        float _KurzMeny;
        Mena _Mena;
        string _NazevSubjektu;
        string _Polozka;
        string _SpecifickySymbol;
        Subjekt _Subjekt;
        string _Text;
        string _VariabilniSymbol;
        ZpusobUhrady _ZpusobUhrady;
        string _KlicoveSlova;
        decimal _CastkaUhrazeno2;
        bool _JeNeuhrazena;
        PlatebniTerminal _PlatebniTerminal;
        bool _Neupominat;


        public PolozkaSaldokonta(Session session) : base(session) { }

        /// <summary>
        /// Receives a keyword string and stores it in the persisted KlicovaSlova property, so
        /// keywords built from DejObjektyKlicovychSlov end up saved with the item.
        /// </summary>
        protected override void PriZapisuKlicovychSlov(string klicovaslova)
        {
            KlicovaSlova = klicovaslova;
        }

        [AXBindable("Klíčová slova")]
        [Size(4000)]
        [NeKopirovat]
        [Keywords(), Nelogovat()]
        public string KlicovaSlova
        {
            get
            {
                return GetMemberValue(nameof(KlicovaSlova), ref _KlicoveSlova);
            }
            set
            {
                SetMemberValue(nameof(KlicovaSlova), value, ref _KlicoveSlova);
            }
        }

        /// <summary>
        /// Builds the long text from item number, partner name, VS and the rounded amount due; a
        /// missing currency leaves the code empty instead of failing, because Mena?.Kod yields null
        /// inside the interpolation.
        /// </summary>
        public override string DejDlouhyPopis()
        {
            return $"{Polozka} {NazevSubjektu} VS:{VariabilniSymbol} -- Předpis:{CastkaPredpis.Round()} {Mena?.Kod}";
        }

        public override string DejKratkyPopis()
        {
            return $"{Polozka} VS{VariabilniSymbol} {NazevSubjektu}";
        }

        /// <summary>
        /// The item number and VS are always included; with detailni the partner, rounded amount
        /// due and remainder, text, document, note and the document's GUID keywords are appended,
        /// and any of these may be null when the related value is not set.
        /// </summary>
        public override List<object> DejObjektyKlicovychSlov(bool detailni = true)
        {
            List<object> list = new List<object>();
            list.AddRange([Polozka, VariabilniSymbol]);

            if (detailni)
            {
                list.AddRange([NazevSubjektu, CastkaPredpis.Round(), CastkaZbyvaUhradit.Round(), Text, Doklad, Poznamka, Doklad?.GUID?.KlicovaSlova]);
            }

            return list;
        }

        [AXBindable("Bankovní účet")]
        [PevnaVazba()]
        public BankovniUcet BankovniUcet
        {
            get
            {
                return GetMemberValue(nameof(BankovniUcet), ref _BankovniUcet);
            }
            set
            {
                SetMemberValue(nameof(BankovniUcet), value, ref _BankovniUcet);
            }
        }

        /// <summary>
        /// Copies only when the target is also a PolozkaSaldokonta and this item's Druh is one of
        /// the three "Jiné" kinds; for any other kind or target type the call does nothing and
        /// reports nothing.
        /// </summary>
        public override void ZkopirujSe(DatovyObjekt doObjektu)
        {
            if (doObjektu is PolozkaSaldokonta)
            {
                if (this.Druh == DruhPolozkySaldaEnum.Jiné_saldokonto || this.Druh == DruhPolozkySaldaEnum.Jiná_pohledávka || this.Druh == DruhPolozkySaldaEnum.Jiný_závazek)
                {
                    base.ZkopirujSe(doObjektu);
                }
            }
        }

        /// <summary>
        /// Flattens the bank account into "number/bank code" text; with no account the getter
        /// returns just "/".
        /// </summary>
        [AXBindable("Číslo BÚ")]
        [NonPersistent()]
        public string CisloBU
        {
            get
            {
                return $"{BankovniUcet?.Cislo}/{BankovniUcet?.KodBanky}";
            }
            set
            {
                // A null value is ignored; otherwise a missing account is created in this item's
                // session before the parts are written.
                if (value != null)
                {
                    if (BankovniUcet == null)
                        BankovniUcet = new BankovniUcet(this.Session);
                    // Example: "123456/0800" sets Cislo to "123456" and KodBanky to "0800"; text
                    // without a slash sets only Cislo and leaves KodBanky as it was, and parts
                    // after a second slash are dropped.
                    var split = value.Split('/');
                    BankovniUcet.Cislo = split[0];
                    if (split.Length > 1)
                        BankovniUcet.KodBanky = split[1];
                }
            }
        }

        /// <summary>
        /// Returns empty text when there is no bank account; the setter, like CisloBU, creates the
        /// account on first non-null write.
        /// </summary>
        [AXBindable("IBAN BÚ")]
        [NonPersistent()]
        public string BUvratkyIBAN
        {
            get
            {
                return $"{BankovniUcet?.IBAN}";
            }
            set
            {
                if (value != null)
                {
                    if (BankovniUcet == null)
                        BankovniUcet = new BankovniUcet(this.Session);
                    BankovniUcet.IBAN = value;
                }
            }
        }

        [AXBindable("BIC BÚ")]
        [NonPersistent()]
        public string BUvratkyBIC
        {
            get
            {
                return $"{BankovniUcet?.BIC}";
            }
            set
            {
                if (value != null)
                {
                    if (BankovniUcet == null)
                        BankovniUcet = new BankovniUcet(this.Session);
                    BankovniUcet.BIC = value;
                }
            }
        }


        /// <summary>
        /// Sums Castka*Strana of movements with Druh=0 that point to this item, 0 when there are
        /// none, and keeps the sign for item kinds 0, 2, 3, 4 and 11 but flips it for all others,
        /// the opposite of the sign rule in CastkaUhrazeno.
        /// </summary>
        [AXBindable("Dodáno", "n2")]
        [PersistentAlias("IsNull([<PohybSaldokonta>][PolozkaSalda.Oid = ^.Oid and Druh=0].sum(Castka*Strana),0)*iif(Druh in (0,2,3,4,11),1,-1)")]
        public decimal CastkaDodano { get { return AXEvaluateAliasCached<decimal>("CastkaDodano"); } }


        /// <summary>
        /// Converts to the national currency by multiplying by the float rate cast to decimal and
        /// rounding to 2 places.
        /// </summary>
        [AXBindable("Dodáno Kč", "n2")]
        [PersistentAlias("Round(CastkaDodano*ToDecimal(KurzMeny),2)")]
        public decimal CastkaDodanoNarMena { get { return AXEvaluateAlias<decimal>("CastkaDodanoNarMena"); } }


        [AXBindable("K úhradě", "n2")]
        [PersistentAlias("CastkaPredpis")]
        public decimal CastkaKUhrade { get { return AXEvaluateAlias<decimal>("CastkaKUhrade"); } }

        [AXBindable("K úhradě Kč", "n2")]
        [PersistentAlias("ToDecimal(Round(CastkaPredpis*ToDecimal(KurzMeny),2))")]
        public decimal CastkaKUhradeNarMena { get { return AXEvaluateAlias<decimal>("CastkaKUhradeNarMena"); } }


        /// <summary>
        /// When the Pohyby collection is already loaded the sum is taken in memory, so unsaved
        /// movements count; otherwise the cached alias query is used. The in-memory path does not
        /// apply Strana, matching the alias, which sums Castka alone.
        /// </summary>
        [AXBindable("Odesláno", "n2")]
        [PersistentAlias("IsNull([<PohybSaldokonta>][PolozkaSalda.Oid = ^.Oid and Druh=1].sum(Castka),0)")]
        public decimal CastkaOdeslano { get { if (Pohyby.IsLoaded) { return Pohyby.Where(x => x.Druh == DruhPohybuSaldaOperativniEnum.Předáno_k_úhradě).Select(x => x.Castka).DefaultIfEmpty(0).Sum(); } else { return AXEvaluateAliasCached<decimal>("CastkaOdeslano"); } } }


        /// <summary>
        /// The base amount that every remaining, owed, converted and flag value on this class is
        /// derived from; indexed for queries.
        /// </summary>
        [AXBindable("Částka", "n2")]
        [DevExpress.Xpo.Indexed()]
        public decimal CastkaPredpis
        {
            get
            {
                return GetMemberValue(nameof(CastkaPredpis), ref _CastkaKDodani);
            }
            set
            {
                SetMemberValue(nameof(CastkaPredpis), value, ref _CastkaKDodani);
            }
        }

        [AXBindable("Částka Kč", "n2")]
        [PersistentAlias("Round(CastkaPredpis*ToDecimal(KurzMeny),2)")]
        public decimal CastkaPredpisNarMena { get { return AXEvaluateAlias<decimal>("CastkaPredpisNarMena"); } }


        /// <summary>
        /// Sums Castka*Strana over movements of kinds 2, 3 and 4 and flips the sign for item kinds
        /// 0, 2, 3, 4 and 11. Example: an item of kind 0 with one movement Castka 100, Strana -1
        /// gives (100*-1)*-1 = 100 paid.
        /// </summary>
        [AXBindable("Uhrazeno", "n2")]
        [PersistentAlias("IsNull(Pohyby[Druh=2 or Druh=3 or Druh=4].sum(Castka*Strana), 0)*iif(Druh in (0,2,3,4,11),-1,1)")]
        public decimal CastkaUhrazeno
        {
            get
            {

                // Evaluates directly when there is no data space, when the item is unsaved, or
                // when any loaded movement points to this item, because in those cases pending
                // in-memory movements must be seen and a cached figure could be stale.
                if (DatovyProstor == null || IsNew || DatovyProstor.GetLoadedObjects<PohybSaldokonta>().Any(x => x.PolozkaSalda?.Oid == Oid))
                {
                    return AXEvaluateAlias<decimal>("CastkaUhrazeno");
                }
                else
                {
                    // Asks the data space's settlement cache, handing it a delegate that computes
                    // the same alias, and uses its castkauhrazeno value when it returns one.
                    var cc = DatovyProstor.DejSaldocache(this, x => x.AXEvaluateAlias<decimal>("CastkaUhrazeno"));
                    // No cached entry: fall back to evaluating the alias directly so the getter
                    // still returns a value.
                    if (cc == null)
                    {
                        return AXEvaluateAlias<decimal>("CastkaUhrazeno");
                    }
                    else
                        return cc.Value.castkauhrazeno;
                }
            }
        }

        [AXBindable("Uhrazeno bankou", "n2")]
        [PersistentAlias("IsNull(Pohyby[Druh=2 and UhradaBankou].sum(Castka*Strana), 0)*iif(Druh in (0,2,3,4,11),-1,1)")]
        public decimal CastkaUhrazenoBankou { get { return AXEvaluateAlias<decimal>("CastkaUhrazenoBankou"); } }



        /// <summary>
        /// Rebuilds the paid snapshot for recent items in its own session: each selected item gets
        /// CastkaUhrazeno2 set to the live CastkaUhrazeno, JeNeuhrazena set to true and its
        /// keywords regenerated before Save.
        /// </summary>
        [GodFunction()]
        public static void PrepoctiSaldoZbyvaUhradit()
        {
            using (var session = SupervisorCore.GetSession())
            {
                // Selects items whose DatumVzniku falls within the past year, that have at least
                // one movement and whose live remainder is nonzero; ToList materialises the set
                // before items are modified. Fully paid items are skipped, so their stored
                // snapshot and flag stay as they were.
                foreach (var item in session.Query<PolozkaSaldokonta>().Where(x => x.DatumVzniku > DateTime.Now.AddYears(-1) && x.Pohyby.Any() && x.CastkaZbyvaUhradit != 0).ToList())
                {
                    item.CastkaUhrazeno2 = item.CastkaUhrazeno;
                    item.JeNeuhrazena = true;
                    item.KlicovaSlova = item.DejKlicovaSlova();
                    item.Save();
                }
            }
        }

        /// <summary>
        /// Delegates regeneration of the stored descriptions for this type to the shared
        /// DatovyObjekt.PregenerovaniPopisu helper.
        /// </summary>
        [GodFunction()]
        public static void RefreshPopisyPolozkaSaldokonta()
        {
            DatovyObjekt.PregenerovaniPopisu<PolozkaSaldokonta>();
        }

        /// <summary>
        /// Stored, indexed copy of the paid amount that can be filtered on without evaluating
        /// movement subqueries; it is only as current as the last write, such as the one in
        /// PrepoctiSaldoZbyvaUhradit.
        /// </summary>
        [AXBindable("CastkaUhrazeno2")]
        [NeKopirovat()]
        [Indexed()]
        [Nullable(false)]
        public decimal CastkaUhrazeno2
        {
            get
            {
                return GetMemberValue(nameof(CastkaUhrazeno2), ref _CastkaUhrazeno2);
            }
            set
            {
                SetMemberValue(nameof(CastkaUhrazeno2), value, ref _CastkaUhrazeno2);
            }
        }

        /// <summary>
        /// Stored, indexed flag; in the code shown it is set to true for items that still have a
        /// remainder and is never cleared here.
        /// </summary>
        [AXBindable("JeNeuhrazena")]
        [NeKopirovat()]
        [Indexed()]
        [Nullable(false)]
        public bool JeNeuhrazena
        {
            get
            {
                return GetMemberValue(nameof(JeNeuhrazena), ref _JeNeuhrazena);
            }
            set
            {
                SetMemberValue(nameof(JeNeuhrazena), value, ref _JeNeuhrazena);
            }
        }

        /// <summary>
        /// Rounds half away from zero to whole hellers. Example: paid 12.34 at rate 25.123 gives
        /// 12.34*2512.3 = 31001.782, Floor(31002.282)/100 = 310.02; for -12.34 the Ceiling branch
        /// gives -310.02. Rounding the rate*100 to 3 places first trims float noise from KurzMeny.
        /// </summary>
        [AXBindable("Uhrazeno Kč", "n2")]
        [PersistentAlias("ToDecimal(iif(CastkaUhrazeno>0,Floor(ToDecimal(Round(CastkaUhrazeno,2)*ToDecimal(Round(KurzMeny*100,3)))+0.5)/100,Ceiling(ToDecimal(Round(CastkaUhrazeno,2)*ToDecimal(Round(KurzMeny*100,3)))- 0.5)/100))")]
        public decimal CastkaUhrazenoNarMena { get { return AXEvaluateAlias<decimal>("CastkaUhrazenoNarMena"); } }

        /// <summary>
        /// The unrounded intermediate of CastkaUhrazenoNarMena, in hundredths of the national
        /// currency, which is why it is shown with six decimals.
        /// </summary>
        [AXBindable("Uhrazeno xx", "n6")]
        [PersistentAlias("ToDecimal(Round(CastkaUhrazeno,2)*ToDecimal(Round(KurzMeny*100,3)))")]
        public decimal CastkaUhrazenoXX { get { return AXEvaluateAlias<decimal>("CastkaUhrazenoXX"); } }


        /// <summary>
        /// Amount due minus delivered; negative when more was delivered than prescribed.
        /// </summary>
        [AXBindable("Zbývá dodat", "n2")]
        [PersistentAlias("CastkaPredpis-CastkaDodano")]
        public decimal CastkaZbyvaDodat { get { return AXEvaluateAlias<decimal>("CastkaZbyvaDodat"); } }


        [AXBindable("Zbývá dodat Kč", "n2")]
        [PersistentAlias("Round((CastkaPredpis-CastkaDodano)*ToDecimal(KurzMeny),2)")]
        public decimal CastkaZbyvaDodatNarMena { get { return AXEvaluateAlias<decimal>("CastkaZbyvaDodatNarMena"); } }


        /// <summary>
        /// Uses the live paid sum, unlike CastkaZbyvaUhradit2, which uses the stored
        /// CastkaUhrazeno2 snapshot and can differ until the snapshot is refreshed.
        /// </summary>
        [AXBindable("Zbývá uhradit", "n2")]
        [PersistentAlias("CastkaPredpis-CastkaUhrazeno")]
        public decimal CastkaZbyvaUhradit { get { return AXEvaluateAlias<decimal>("CastkaZbyvaUhradit"); } }

        [AXBindable("Zbývá uhradit 2", "n2")]
        [PersistentAlias("CastkaPredpis-CastkaUhrazeno2")]
        public decimal CastkaZbyvaUhradit2 { get { return AXEvaluateAlias<decimal>("CastkaZbyvaUhradit2"); } }


        [AXBindable("Zbývá uhradit Kč", "n2")]
        [PersistentAlias("ToDecimal(Round((CastkaPredpis-CastkaUhrazeno)*ToDecimal(KurzMeny),2))")]
        public decimal CastkaZbyvaUhraditNarMena { get { return AXEvaluateAlias<decimal>("CastkaZbyvaUhraditNarMena"); } }


        [AXBindable("Datum dodání")]
        [PersistentAlias("[<PohybSaldokonta>][PolozkaSalda.Oid = ^.Oid and Druh=0].max(Datum)")]
        public DateTime DatumDodani { get { return AXEvaluateAliasCached<DateTime>("DatumDodani"); } }


        [AXBindable("Datum odeslání")]
        [PersistentAlias("[<PohybSaldokonta>][PolozkaSalda.Oid = ^.Oid and Druh=1].max(Datum)")]
        public DateTime DatumOdeslani { get { return AXEvaluateAliasCached<DateTime>("DatumOdeslani"); } }


        [AXBindable("Datum splatnosti")]
        [Indexed()]
        public DateTime DatumSplatnosti
        {
            get
            {
                return GetMemberValue(nameof(DatumSplatnosti), ref _DatumSplatnosti);
            }
            set
            {
                SetMemberValue(nameof(DatumSplatnosti), value, ref _DatumSplatnosti);
            }
        }

        /// <summary>
        /// Optional due date that, when set, overrides DatumSplatnosti in DatumSplatnostiZpresneny.
        /// </summary>
        [AXBindable("DatumSplatnostiRealny")]
        public DateTime? DatumSplatnostiRealny
        {
            get
            {
                return GetMemberValue(nameof(DatumSplatnostiRealny), ref _DatumSplatnostiRealny);
            }
            set
            {
                SetMemberValue(nameof(DatumSplatnostiRealny), value, ref _DatumSplatnostiRealny);
            }
        }

        /// <summary>
        /// Falls back to the nominal due date when no refined date is stored.
        /// </summary>
        [AXBindable("Datum splatnosti zpřesněný")]
        [PersistentAlias("iif(DatumSplatnostiRealny is null, DatumSplatnosti, DatumSplatnostiRealny)")]
        public DateTime? DatumSplatnostiZpresneny { get { return AXEvaluateAlias<DateTime>("DatumSplatnostiZpresneny"); } }


        /// <summary>
        /// Latest date among movements of kinds 2, 3 and 4; null when there are none.
        /// </summary>
        [AXBindable("Datum úhrady")]
        [PersistentAlias("[<PohybSaldokonta>][PolozkaSalda.Oid = ^.Oid and (Druh=2 or Druh=3 or Druh=4)].max(Datum)")]
        public DateTime? DatumUhrady { get { return AXEvaluateAliasCached<DateTime?>("DatumUhrady"); } }


        /// <summary>
        /// For item kinds 1 and 11 settlement is the last delivery and origin (DatumVzniku) is the
        /// last payment; for every other kind the two are swapped.
        /// </summary>
        [AXBindable("Datum vyrovnání")]
        [PersistentAlias("iif(Druh in (1,11), DatumDodani,DatumUhrady)")]
        public DateTime DatumVyrovnani { get { return AXEvaluateAlias<DateTime>("DatumVyrovnani"); } }


        [AXBindable("Datum vzniku")]
        [PersistentAlias("iif(Druh in (1,11), DatumUhrady,DatumDodani)")]
        public DateTime DatumVzniku { get { return AXEvaluateAlias<DateTime>("DatumVzniku"); } }


        [AXBindable("Ze dne")]
        [Indexed()]
        public DateTime DatumZapisu
        {
            get
            {
                return GetMemberValue(nameof(DatumZapisu), ref _DatumZapisu);
            }
            set
            {
                SetMemberValue(nameof(DatumZapisu), value, ref _DatumZapisu);
            }
        }

        /// <summary>
        /// Days from origin to the last payment; null while nothing is paid.
        /// </summary>
        [AXBindable("Doba do úhrady")]
        [PersistentAlias("Iif(DatumUhrady is null, null, DateDiffDay(DatumVzniku,DatumUhrady))")]
        public int? DnyDoUhrady { get { return AXEvaluateAlias<int?>("DnyDoUhrady"); } }


        /// <summary>
        /// Once paid, it is the days from due date to last payment, negative for early payment;
        /// while unpaid it counts days overdue up to today and never drops below 0, so a due date
        /// 10 days ago gives 10.
        /// </summary>
        [AXBindable("Dny po splatnosti")]
        [PersistentAlias("Iif(DatumUhrady is not null, DateDiffDay(DatumSplatnosti,DatumUhrady), Max(0,DateDiffDay(DatumSplatnosti, LocalDateTimeToday())))")]
        public int? DnyPoSplatnosti { get { return AXEvaluateAlias<int?>("DnyPoSplatnosti"); } }


        /// <summary>
        /// Days from origin to due date, using DatumVzniku as computed above.
        /// </summary>
        [AXBindable("Doba splatnosti")]
        [PersistentAlias("DateDiffDay(DatumVzniku,DatumSplatnosti)")]
        public int DnySplatnosti { get { return AXEvaluateAlias<int>("DnySplatnosti"); } }


        [AXBindable("Doklad")]
        [NeKopirovat()]
        public Doklad Doklad
        {
            get
            {
                return GetMemberValue(nameof(Doklad), ref _Doklad);
            }
            set
            {
                SetMemberValue(nameof(Doklad), value, ref _Doklad);
            }
        }

        /// <summary>
        /// Drives the sign of every movement sum and which branch the owed/due aliases take.
        /// </summary>
        [AXBindable("Druh")]
        public DruhPolozkySaldaEnum Druh
        {
            get
            {
                return GetMemberValue(nameof(Druh), ref _Druh);
            }
            set
            {
                SetMemberValue(nameof(Druh), value, ref _Druh);
            }
        }

        /// <summary>
        /// Buckets Druh by range: below 10 gives 'P', 10 to 19 gives 'Z', 20 and above gives 'J';
        /// the three flags below use the same ranges.
        /// </summary>
        [AXBindable("Typ")]
        [PersistentAlias("Iif(Druh<10,'P',Iif(Druh>=10 and Druh<20,'Z','J'))")]
        public string Typ { get { return AXEvaluateAlias<string>("Typ"); } }


        [AXBindable("Pohledávka?")]
        [PersistentAlias("Iif(Druh<10,true,false)")]
        public bool JePohledavka { get { return AXEvaluateAlias<bool>("JePohledavka"); } }


        [AXBindable("Závazek?")]
        [PersistentAlias("Iif(Druh>=10 and Druh<20,true,false)")]
        public bool JeZavazek { get { return AXEvaluateAlias<bool>("JeZavazek"); } }


        [AXBindable("Jiné saldo?")]
        [PersistentAlias("Iif(Druh>=20,true,false)")]
        public bool JeJineSaldo { get { return AXEvaluateAlias<bool>("JeJineSaldo"); } }


        /// <summary>
        /// True when the amount due is negative.
        /// </summary>
        [AXBindable("Dobropis?")]
        [PersistentAlias("Iif(CastkaPredpis<0,true,false)")]
        public bool JeDobropis { get { return AXEvaluateAlias<bool>("JeDobropis"); } }



        [AXBindable("Konstantní symbol")]
        public string KonstantniSymbol
        {
            get
            {
                return GetMemberValue(nameof(KonstantniSymbol), ref _KonstantniSymbol);
            }
            set
            {
                SetMemberValue(nameof(KonstantniSymbol), value, ref _KonstantniSymbol);
            }
        }

        /// <summary>
        /// Stored as float, so every alias wraps it in ToDecimal before multiplying with decimal
        /// amounts.
        /// </summary>
        [AXBindable("Kurz", "n6")]
        public float KurzMeny
        {
            get
            {
                return GetMemberValue(nameof(KurzMeny), ref _KurzMeny);
            }
            set
            {
                SetMemberValue(nameof(KurzMeny), value, ref _KurzMeny);
            }
        }

        /// <summary>
        /// Kinds 0, 2, 3, 4, 11 give any excess of delivered over due; kinds 1, 10, 12, 13, 14 give
        /// any shortfall of delivered; otherwise 0. Example: kind 10, due 500, delivered 300 gives
        /// 200.
        /// </summary>
        [AXBindable("Oni mají dodat", "n2")]
        [PersistentAlias("iif(Druh in (0,2,3,4,11) and CastkaDodano-CastkaPredpis>0,CastkaDodano-CastkaPredpis,iif(Druh in (1,10,12,13,14) and CastkaPredpis-CastkaDodano>0,CastkaPredpis-CastkaDodano,0))")]
        public decimal MajiDodat { get { return AXEvaluateAlias<decimal>("MajiDodat"); } }


        /// <summary>
        /// Converted without rounding, unlike the rounded "Kč" amounts above.
        /// </summary>
        [AXBindable("Oni mají dodat Kč", "n2")]
        [PersistentAlias("MajiDodat*ToDecimal(KurzMeny)")]
        public decimal MajiDodatNarMena { get { return AXEvaluateAlias<decimal>("MajiDodatNarMena"); } }


        /// <summary>
        /// Mirrors MajiDodat using the paid sum: for kinds 0, 2, 3, 4, 11 it is any unpaid part of
        /// the amount due. Example: kind 0, due 1000, paid 400 gives 600; overpayment gives 0 here.
        /// </summary>
        [AXBindable("Oni mají zaplatit", "n2")]
        [PersistentAlias("iif(Druh in (0,2,3,4,11) and CastkaPredpis-CastkaUhrazeno>0,CastkaPredpis-CastkaUhrazeno,iif(Druh in (1,10,12,13,14) and CastkaUhrazeno-CastkaPredpis>0,CastkaUhrazeno-CastkaPredpis,0))")]
        public decimal MajiZaplatit { get { return AXEvaluateAlias<decimal>("MajiZaplatit"); } }


        [AXBindable("Oni Mají zaplatit Kč", "n2")]
        [PersistentAlias("ToDecimal(MajiZaplatit*ToDecimal(KurzMeny))")]
        public decimal MajiZaplatitNarMena { get { return AXEvaluateAlias<decimal>("MajiZaplatitNarMena"); } }


        /// <summary>
        /// For kinds 0, 2, 3, 4, 11 it is any part still to be delivered; for kinds 1, 10, 12, 13,
        /// 14 it is any excess delivered; kinds in neither list give 0.
        /// </summary>
        [AXBindable("My máme dodat", "n2")]
        [PersistentAlias("iif(Druh in (0,2,3,4,11) and CastkaPredpis-CastkaDodano>0,CastkaPredpis-CastkaDodano,iif(Druh in (1,10,12,13,14) and CastkaDodano-CastkaPredpis>0,CastkaDodano-CastkaPredpis,0))")]
        public decimal MameDodat { get { return AXEvaluateAlias<decimal>("MameDodat"); } }


        [AXBindable("My máme dodat Kč", "n2")]
        [PersistentAlias("MameDodat*ToDecimal(KurzMeny)")]
        public decimal MameDodatNarMena { get { return AXEvaluateAlias<decimal>("MameDodatNarMena"); } }


        /// <summary>
        /// Takes the unpaid part from MameZaplatitBezOdeslano and subtracts what was sent for
        /// payment but not yet paid by bank, floored at 0. Example: kind 10, due 1000, paid 200
        /// gives 800; sent 500, paid by bank 200 leaves 300 in transit, so 500.
        /// </summary>
        [AXBindable("My máme zaplatit", "n2")]
        [PersistentAlias("Max(iif(Druh in (0,2,3,4,11) and CastkaUhrazeno-CastkaPredpis>0,CastkaUhrazeno-CastkaPredpis,iif(Druh in (1,10,12,13,14) and CastkaPredpis-CastkaUhrazeno>0,CastkaPredpis-CastkaUhrazeno,0))-Iif(CastkaOdeslano-CastkaUhrazenoBankou>0,CastkaOdeslano-CastkaUhrazenoBankou,0),0)")]
        public decimal MameZaplatit { get { return AXEvaluateAlias<decimal>("MameZaplatit"); } }

        [AXBindable("My máme zaplatit - bez odesláno", "n2")]
        [PersistentAlias("iif(Druh in (0,2,3,4,11) and CastkaUhrazeno-CastkaPredpis>0,CastkaUhrazeno-CastkaPredpis,iif(Druh in (1,10,12,13,14) and CastkaPredpis-CastkaUhrazeno>0,CastkaPredpis-CastkaUhrazeno,0))")]
        public decimal MameZaplatitBezOdeslano { get { return AXEvaluateAlias<decimal>("MameZaplatitBezOdeslano"); } }


        [AXBindable("My máme zaplatit Kč", "n2")]
        [PersistentAlias("ToDecimal(MameZaplatit*ToDecimal(KurzMeny))")]
        public decimal MameZaplatitNarMena { get { return AXEvaluateAlias<decimal>("MameZaplatitNarMena"); } }


        /// <summary>
        /// Plain alias of MameZaplatit.
        /// </summary>
        [AXBindable("My máme odeslat - nepoužívat", "n2")]
        [PersistentAlias("MameZaplatit")]
        public decimal MameOdeslat { get { return AXEvaluateAlias<decimal>("MameOdeslat"); } }


        [AXBindable("Měna")]
        public Mena Mena
        {
            get
            {
                return GetMemberValue(nameof(Mena), ref _Mena);
            }
            set
            {
                SetMemberValue(nameof(Mena), value, ref _Mena);
            }
        }

        /// <summary>
        /// Sum of what is owed in payment and in delivery from this side; OniDluzi is the
        /// counterpart for the partner.
        /// </summary>
        [AXBindable("My dlužíme", "n2")]
        [PersistentAlias("MameZaplatit+MameDodat")]
        public decimal MyDluzime { get { return AXEvaluateAlias<decimal>("MyDluzime"); } }


        [AXBindable("My dlužíme Kč", "n2")]
        [PersistentAlias("ToDecimal(MyDluzime*ToDecimal(KurzMeny))")]
        public decimal MyDluzimeNarMena { get { return AXEvaluateAlias<decimal>("MyDluzimeNarMena"); } }


        [AXBindable("Název partnera")]
        [DevExpress.Xpo.Size(512)]
        [Torravio.Framework.FulltextIndex()]
        public string NazevSubjektu
        {
            get
            {
                return GetMemberValue(nameof(NazevSubjektu), ref _NazevSubjektu);
            }
            set
            {
                SetMemberValue(nameof(NazevSubjektu), value, ref _NazevSubjektu);
            }
        }

        [AXBindable("Ičo")]
        public string Ico
        {
            get
            {
                return GetMemberValue(nameof(Ico), ref _Ičo);
            }
            set
            {
                SetMemberValue(nameof(Ico), value, ref _Ičo);
            }
        }

        [AXBindable("Platební terminál")]
        public PlatebniTerminal PlatebniTerminal
        {
            get
            {
                return GetMemberValue(nameof(PlatebniTerminal), ref _PlatebniTerminal);
            }
            set
            {
                SetMemberValue(nameof(PlatebniTerminal), value, ref _PlatebniTerminal);
            }
        }

        [AXBindable("Oni dluží", "n2")]
        [PersistentAlias("MajiZaplatit+MajiDodat")]
        public decimal OniDluzi { get { return AXEvaluateAlias<decimal>("OniDluzi"); } }


        [AXBindable("Oni dluží Kč", "n2")]
        [PersistentAlias("ToDecimal(OniDluzi*ToDecimal(KurzMeny))")]
        public decimal OniDluziNarMena { get { return AXEvaluateAlias<decimal>("OniDluziNarMena"); } }


        /// <summary>
        /// Movements of this item; CastkaUhrazeno and CastkaUhrazenoBankou aggregate over this
        /// association, and CastkaOdeslano sums it in memory when loaded.
        /// </summary>
        [Association("PolozkaSalda-PohybSalda")]
        [AXBindable("Pohyby")]
        public XPCollection<PohybSaldokonta> Pohyby
        {
            get
            {
                return GetCollection<PohybSaldokonta>(nameof(Pohyby));
            }
        }



        [Association("PolozkaSalda-UcetniObrat")]
        [AXBindable("Účetní obraty")]
        public XPCollection<UcetniZapis> UcetniObraty
        {
            get
            {
                return GetCollection<UcetniZapis>(nameof(UcetniObraty));
            }
        }
        [Association("PolozkaSalda-Upominka")]
        [AXBindable("Upomínky")]
        public XPCollection<UpominkaPohledavky> Upominky
        {
            get
            {
                return GetCollection<UpominkaPohledavky>(nameof(Upominky));
            }
        }


        /// <summary>
        /// Item number; the unique index rejects a second item with the same value, and it is part
        /// of both descriptions and of the keywords.
        /// </summary>
        [AXBindable("Položka", DefaultOperator = AXDefaultOperatorEnum.Contains)]
        [Kopirovat(true, true)]
        [Indexed(Unique = true)]
        [Torravio.Framework.MainDisplay()]
        [Keywords()]
        public string Polozka
        {
            get
            {
                return GetMemberValue(nameof(Polozka), ref _Polozka);
            }
            set
            {
                SetMemberValue(nameof(Polozka), value, ref _Polozka);
            }
        }

        [AXBindable("Specifický symbol")]
        public string SpecifickySymbol
        {
            get
            {
                return GetMemberValue(nameof(SpecifickySymbol), ref _SpecifickySymbol);
            }
            set
            {
                SetMemberValue(nameof(SpecifickySymbol), value, ref _SpecifickySymbol);
            }
        }

        [Association("Subjekt-Saldo")]
        [AXBindable("Partner")]
        public Subjekt Subjekt
        {
            get
            {
                return GetMemberValue(nameof(Subjekt), ref _Subjekt);
            }
            set
            {
                SetMemberValue(nameof(Subjekt), value, ref _Subjekt);
            }
        }

        [AXBindable("Text")]
        public string Text
        {
            get
            {
                return GetMemberValue(nameof(Text), ref _Text);
            }
            set
            {
                SetMemberValue(nameof(Text), value, ref _Text);
            }
        }

        /// <summary>
        /// Has no backing field and uses unlimited column size, so long notes are stored in full.
        /// </summary>
        [AXBindable("Poznámka")]
        [Size(-1)]
        public string Poznamka
        {
            get
            {
                return GetMemberValue<string>(nameof(Poznamka));
            }
            set
            {
                SetMemberValue(value, nameof(Poznamka));
            }
        }

        [AXBindable("Variabilní symbol", ShortDisplayName = "VS")]
        [Indexed()]
        public string VariabilniSymbol
        {
            get
            {
                return GetMemberValue(nameof(VariabilniSymbol), ref _VariabilniSymbol);
            }
            set
            {
                SetMemberValue(nameof(VariabilniSymbol), value, ref _VariabilniSymbol);
            }
        }

        [AXBindable("Způsob úhrady")]
        public ZpusobUhrady ZpusobUhrady
        {
            get
            {
                return GetMemberValue(nameof(ZpusobUhrady), ref _ZpusobUhrady);
            }
            set
            {
                SetMemberValue(nameof(ZpusobUhrady), value, ref _ZpusobUhrady);
            }
        }

        [AXBindable("Účet")]
        public Ucet Ucet
        {
            get
            {
                return GetMemberValue(nameof(Ucet), ref _Ucet);
            }
            set
            {
                SetMemberValue(nameof(Ucet), value, ref _Ucet);
            }
        }

        /// <summary>
        /// Amount due in national currency, the baseline against which the MD and Dal postings are
        /// compared below.
        /// </summary>
        [AXBindable("Účetní předpis Kč", "n2")]
        [PersistentAlias("Round(CastkaPredpis*ToDecimal(KurzMeny),2)")]
        public decimal UcetniPredpis { get { return AXEvaluateAliasCached<decimal>("UcetniPredpis"); } }


        /// <summary>
        /// Sums CastkaKC of accounting entries for this item with Strana=1; the Dal variant uses
        /// Strana=-1, and the CM variants sum Castka instead of CastkaKC.
        /// </summary>
        [AXBindable("Zúčtováno MD", "n2")]
        [PersistentAlias("IsNull([<UcetniZapis>][PolozkaSalda.Oid = ^.Oid and Strana=1].sum(CastkaKC),0)")]
        public decimal ZuctovanoMD { get { return AXEvaluateAliasCached<decimal>("ZuctovanoMD"); } }


        [AXBindable("Zbýva zúčtovat MD", "n2")]
        [PersistentAlias("UcetniPredpis-ZuctovanoMD")]
        public decimal ZbyvaZuctovatMD { get { return AXEvaluateAliasCached<decimal>("ZbyvaZuctovatMD"); } }


        [AXBindable("Zúčtováno Dal", "n2")]
        [PersistentAlias("IsNull([<UcetniZapis>][PolozkaSalda.Oid = ^.Oid and Strana=-1].sum(CastkaKC),0)")]
        public decimal ZuctovanoDal { get { return AXEvaluateAliasCached<decimal>("ZuctovanoDal"); } }


        [AXBindable("Zbýva zúčtovat Dal", "n2")]
        [PersistentAlias("UcetniPredpis-ZuctovanoDal")]
        public decimal ZbyvaZuctovatDal { get { return AXEvaluateAliasCached<decimal>("ZbyvaZuctovatDal"); } }


        /// <summary>
        /// Net posting in a single aggregate: Strana=1 entries add and all others subtract.
        /// </summary>
        [AXBindable("Zúčtováno MD-Dal", "n2")]
        [PersistentAlias("IsNull([<UcetniZapis>][PolozkaSalda.Oid = ^.Oid].sum(iif(Strana=1,CastkaKC,-CastkaKC)),0)")]
        public decimal ZuctovanoMDminusDal { get { return AXEvaluateAliasCached<decimal>("ZuctovanoMDminusDal"); } }

        [AXBindable("Zúčtováno MD v CM", "n2")]
        [PersistentAlias("IsNull([<UcetniZapis>][PolozkaSalda.Oid = ^.Oid and Strana=1].sum(Castka),0)")]
        public decimal ZuctovanoMDCM { get { return AXEvaluateAliasCached<decimal>("ZuctovanoMDCM"); } }

        [AXBindable("Zúčtováno Dal v CM", "n2")]
        [PersistentAlias("IsNull([<UcetniZapis>][PolozkaSalda.Oid = ^.Oid and Strana=-1].sum(Castka),0)")]
        public decimal ZuctovanoDalCM { get { return AXEvaluateAliasCached<decimal>("ZuctovanoDalCM"); } }


        [AXBindable("Zúčtováno MD-Dal v CM", "n2")]
        [PersistentAlias("IsNull([<UcetniZapis>][PolozkaSalda.Oid = ^.Oid].sum(iif(Strana=1,Castka,-Castka)),0)")]
        public decimal ZuctovanoMDminusDalCM { get { return AXEvaluateAliasCached<decimal>("ZuctovanoMDminusDalCM"); } }


        /// <summary>
        /// True when the MD and Dal sums are exactly equal, including when neither side has any
        /// entries.
        /// </summary>
        [AXBindable("Vyrovnáno?")]
        [PersistentAlias("ZuctovanoMD=ZuctovanoDal")]
        public bool Vyrovnana { get { return AXEvaluateAlias<bool>("Vyrovnana"); } }


        /// <summary>
        /// Exact equality, so both an overpayment and a partial payment give false.
        /// </summary>
        [AXBindable("Uhrazeno?")]
        [PersistentAlias("CastkaUhrazeno=CastkaPredpis")]
        public bool JeUhrazena { get { return AXEvaluateAlias<bool>("JeUhrazena"); } }

        [AXBindable("Dodáno?")]
        [PersistentAlias("CastkaDodano=CastkaPredpis")]
        public bool JeDodana { get { return AXEvaluateAlias<bool>("JeDodana"); } }


        [AXBindable("Neupomínat?")]
        public bool Neupominat
        {
            get
            {
                return GetMemberValue(nameof(Neupominat), ref _Neupominat);
            }
            set
            {
                SetMemberValue(nameof(Neupominat), value, ref _Neupominat);
            }
        }

        /// <summary>
        /// Highest Verze among this item's reminders, 0 when none exist.
        /// </summary>
        [AXBindable("Upomínka č.")]
        [PersistentAlias("IsNull([<UpominkaPohledavky>][PolozkaSalda.Oid = ^.Oid].max(Verze),0)")]
        public int PosledniUpominka { get { return AXEvaluateAlias<int>("PosledniUpominka"); } }


        /// <summary>
        /// Revaluation rows linked to this item through the PolozkaSalda-Preceneni association.
        /// </summary>
        [Association("PolozkaSalda-Preceneni")]
        [AXBindable("Přecenění")]
        public XPCollection<RadekPreceneniSalda> Preceneni
        {
            get
            {
                return GetCollection<RadekPreceneniSalda>(nameof(Preceneni));
            }
        }

    }
}
