/*
 * Defines one persisted group of payroll lines within a payroll document. It links the group to a
 * document, an employee, a form and cost dimensions such as centre, activity, order and machine.
 * Its lines are a collection of MzdovaSlozka rows, and most read-only properties are sums over
 * those rows filtered by the wage group of each row's DruhMzdy. The month-based figures take their
 * range from the document's Rok and Mesic. Reading ZamestnanecMesic also fills the three
 * non-persistent average fields, so the averages depend on that getter having run first.
 */
using DevExpress.Xpo;
using Torravio.Framework;
using System.Linq;
using System;

namespace Alvilia.Aplikace
{
    [DataInfo("Řádek mzdového dokladu")]
    [Mzdy]
    public class SkupinaMzdovehoDokladu : DatovyObjekt
    {
        /// <summary>
        /// Backing fields are read and written through GetMemberValue/SetMemberValue so XPO tracks
        /// changes. _ZamestnanecMesic acts only as a cache that the ZamestnanecMesic getter fills.
        /// </summary>
        MzdovyDoklad _Doklad;
        int _Poradi;
        MzdovyFormular _Formular;
        Zamestnanec _Zamestnanec;
        ZamestnanecMesic _ZamestnanecMesic;
        bool _DoplnenoProgramem;
        decimal _PrumerHodinovy;
        decimal _PrumerDenni;
        decimal _PrumerNemNahr;
        PracovniSmena _Smena;
        DateTime? _DatumOD;
        DateTime? _DatumDo;
        string _Poznamka;
        Stredisko _Stredisko;
        Cinnost _Cinnost;
        Zakazka _Zakazka;
        Stroj _Stroj;
        ZamestnanecNemocenska _Nemocenska;
        ZamestnanecDovolena _Dovolena;

        public SkupinaMzdovehoDokladu(Session session) : base(session)
        {
        }

        public override bool GenerujeGUID => false;

        [AXBindable("Doklad")]
        [Association("MD-SkupinyMD")]
        public MzdovyDoklad Doklad { get => GetMemberValue(ref _Doklad); set => SetMemberValue(ref _Doklad, value); }
        [AXBindable("Pořadí")]
        public int Poradi { get => GetMemberValue(ref _Poradi); set => SetMemberValue(ref _Poradi, value); }
        [AXBindable("Formulář")]
        public MzdovyFormular Formular { get => GetMemberValue(ref _Formular); set => SetMemberValue(ref _Formular, value); }
        [AXBindable("Zaměstnanec")]
        [Association("Zamestnanec-SkupinaMzdovehoDokladu")]
        public Zamestnanec Zamestnanec { get => GetMemberValue(ref _Zamestnanec); set => SetMemberValue(ref _Zamestnanec, value); }
        [NonPersistent]
        [AXBindable("ZemestnanecMesic")]
        public ZamestnanecMesic ZamestnanecMesic
        {
            // Three paths. If the document has the same employee, the month record and averages
            // are copied from the document. If the employee, document, month or year is missing,
            // the result is null and the averages are left unchanged. Otherwise the record is
            // queried and the averages are recomputed, but only when the cache is empty or belongs
            // to another employee. A cached record for the same employee is returned without a new
            // query.
            get
            {
                if (Doklad?.Zamestnanec != null && Doklad.Zamestnanec == Zamestnanec)
                {
                    // Averages are assigned through their setters, so reading this property
                    // changes PrumerHodinovy, PrumerDenni and PrumerNemNahr as a side effect.
                    _ZamestnanecMesic = Doklad.ZamestnanecMesic;
                    PrumerHodinovy = Doklad.PrumerHodinovy;
                    PrumerDenni = Doklad.PrumerDenni;
                    PrumerNemNahr = Doklad.PrumerNemNahr;
                }
                else
                {
                    if (Zamestnanec == null || Doklad == null || Doklad.Mesic == 0 || Doklad.Rok == 0)
                    {
                        _ZamestnanecMesic = null;
                    }
                    else
                    {
                        if (_ZamestnanecMesic == null || _ZamestnanecMesic.Zamestnanec != Zamestnanec)
                        {
                            // Takes the newest month record at or before the document's month: any
                            // earlier year, or the same year up to and including that month. A later
                            // month of the same year is never matched.
                            _ZamestnanecMesic = new XPQuery<ZamestnanecMesic>(Session).Where(x => x.Zamestnanec == Zamestnanec && ((x.Rok < Doklad.Rok) || (x.Rok == Doklad.Rok && x.Mesic <= Doklad.Mesic))).OrderByDescending(x => x.Rok).ThenByDescending(x => x.Mesic).FirstOrDefault();
                            // Accumulators passed by ref; DejPrumery writes the hourly, daily and
                            // sickness averages into them for the document's year and month.
                            decimal dnyHodiny = 0;
                            decimal denni = 0;
                            decimal nemocenska = 0;
                            BLMzdyZalnovio.DejPrumery(Zamestnanec, Doklad.Rok, Doklad.Mesic, ref dnyHodiny, ref denni, ref nemocenska, Doklad.Session, Doklad.MzdoveParametry);
                            PrumerHodinovy = dnyHodiny;
                            PrumerDenni = denni;
                            PrumerNemNahr = nemocenska;
                        }
                    }
                }

                return _ZamestnanecMesic;
            }
        }
        bool _Pausal;
        /// <summary>The group of the computed flat-rate items (taxes, insurance, deductions) of the employee.</summary>
        [AXBindable("Paušál")]
        public bool Pausal { get => GetMemberValue(ref _Pausal); set => SetMemberValue(ref _Pausal, value); }
        /// <summary>
        /// Not persisted: DoplnenoProgramem and the three averages live only in this object
        /// instance and are lost on reload until ZamestnanecMesic is read again.
        /// </summary>
        [NonPersistent]
        [AXBindable("Doplněno programem")]
        public bool DoplnenoProgramem { get => GetMemberValue(ref _DoplnenoProgramem); set => SetMemberValue(ref _DoplnenoProgramem, value); }
        [NonPersistent]
        [AXBindable("Průměr hod.")]
        public decimal PrumerHodinovy { get => GetMemberValue(ref _PrumerHodinovy); set => SetMemberValue(ref _PrumerHodinovy, value); }
        [NonPersistent]
        [AXBindable("Průměr den.")]
        public decimal PrumerDenni { get => GetMemberValue(ref _PrumerDenni); set => SetMemberValue(ref _PrumerDenni, value); }
        [NonPersistent]
        [AXBindable("Průměr náhr. nem.")]
        public decimal PrumerNemNahr { get => GetMemberValue(ref _PrumerNemNahr); set => SetMemberValue(ref _PrumerNemNahr, value); }
        [AXBindable("Denní úvazek")]
        public PracovniSmena Smena { get => GetMemberValue(ref _Smena); set => SetMemberValue(ref _Smena, value); }
        [AXBindable("Datum OD")]
        public DateTime? DatumOD { get => GetMemberValue<DateTime?>(ref _DatumOD); set => SetMemberValue(ref _DatumOD, value); }
        [AXBindable("Datum DO")]
        public DateTime? DatumDO { get => GetMemberValue<DateTime?>(ref _DatumDo); set => SetMemberValue(ref _DatumDo, value); }
        [AXBindable("Poznamka")]
        public string Poznamka { get => GetMemberValue(ref _Poznamka); set => SetMemberValue(ref _Poznamka, value); }
        [AXBindable("Středisko")]
        public Stredisko Stredisko { get => GetMemberValue(ref _Stredisko); set => SetMemberValue(ref _Stredisko, value); }
        [AXBindable("Činnost")]
        public Cinnost Cinnost { get => GetMemberValue(ref _Cinnost); set => SetMemberValue(ref _Cinnost, value); }
        [AXBindable("Zakázka")]
        public Zakazka Zakazka { get => GetMemberValue(ref _Zakazka); set => SetMemberValue(ref _Zakazka, value); }
        [AXBindable("Stroj")]
        public Stroj Stroj { get => GetMemberValue(ref _Stroj); set => SetMemberValue(ref _Stroj, value); }
        [AXBindable("Nemocenská")]
        public ZamestnanecNemocenska Nemocenska { get => GetMemberValue(ref _Nemocenska); set => SetMemberValue(ref _Nemocenska, value); }
        [AXBindable("Dovolená")]
        public ZamestnanecDovolena Dovolena { get => GetMemberValue(ref _Dovolena); set => SetMemberValue(ref _Dovolena, value); }
        /// <summary>
        /// Every aggregate property below reads this collection in memory, so evaluating them loads
        /// all rows of the group. The PersistentAlias expressions match rows by SkupinaDokladu.Oid,
        /// the other end of this association.
        /// </summary>
        [Association("SkupinaMD-RadkyMD"), AXBindable("Řádky")]
        [PevnaVazba]
        public XPCollection<MzdovaSlozka> Radky
            => GetCollection<MzdovaSlozka>();
        [AXBindable("Pracovní dny předpis")]
        public decimal PracovniDnyVMesici
        {
            get
            {
                // Stays 0 when there is no document or its year or month is not positive. For
                // month 4 the range runs from day 1 to day 30: the first of the next month minus
                // one day.
                decimal dny = 0;
                var d = Doklad;
                if (d != null && d.Rok > 0 && d.Mesic > 0)
                {
                    DateTime odDne = new DateTime(d.Rok, d.Mesic, 1);
                    DateTime poDen = odDne.AddMonths(1).AddDays(-1);
                    // Counts days of kind PD_Svátky in the month and passes the employee, unlike
                    // KalendarniDnyVMesici.
                    dny = BLMzdyZalnovio.DejDnyVObdobi2(odDne, poDen, BLMzdyZalnovio.KtereDnyEnum.PD_Svátky, Zamestnanec);
                }

                return dny;
            }
        }
        [AXBindable("Pracovní hodiny předpis")]
        public decimal PracovniHodinyVMesici
        {
            get
            {
                decimal hodiny = 0;
                var d = Doklad;
                if (d != null && d.Rok > 0 && d.Mesic > 0)
                {
                    DateTime odDne = new DateTime(d.Rok, d.Mesic, 1);
                    DateTime poDen = odDne.AddMonths(1).AddDays(-1);
                    // The range is narrowed to employment. With a start on day 10 of a 30-day
                    // month, only shifts dated from day 10 through day 30 count. A termination
                    // before month end cuts the range the same way.
                    if (Zamestnanec.DatumNastupu.Date > odDne.Date)
                        odDne = Zamestnanec.DatumNastupu.Date;
                    if (Zamestnanec.DatumUkonceni.HasValue && Zamestnanec.DatumUkonceni.Value.Date < poDen.Date)
                        poDen = Zamestnanec.DatumUkonceni.Value.Date;
                    // Sums Uvazek of the person's shifts whose ZakladniDobaOd date falls inside
                    // the range and whose DruhSmeny exists and is marked JePracovni; other shifts
                    // add nothing.
                    foreach (var smena in Zamestnanec.Osoba.Smeny.Where(x => x.ZakladniDobaOd.Date >= odDne && x.ZakladniDobaOd.Date <= poDen && x.DruhSmeny != null && x.DruhSmeny.JePracovni))
                        hodiny += smena.Uvazek;
                }

                return hodiny;
            }
        }
        [AXBindable("Kalendářní dny předpis")]
        public decimal KalendarniDnyVMesici
        {
            get
            {
                decimal dny = 0;
                var d = Doklad;
                if (d != null && d.Rok > 0 && d.Mesic > 0)
                {
                    DateTime odDne = new DateTime(d.Rok, d.Mesic, 1);
                    DateTime poDen = odDne.AddMonths(1).AddDays(-1);
                    // Uses BLMzdy without an employee, so the count covers the whole calendar
                    // month regardless of employment dates.
                    dny = BLMzdy.DejDnyVObdobi(odDne, poDen, BLMzdy.KtereDnyEnum.Kalendářní_dny);
                }

                return dny;
            }
        }
        /// <summary>
        /// The getter keeps rows whose DruhMzdy.Skupina, converted to its integer value, is at most
        /// 3. Rows without DruhMzdy are skipped.
        /// </summary>
        [AXBindable("Mzda", "n2")]
        [PersistentAlias("[<MzdovaSlozka>][SkupinaDokladu.Oid = ^.Oid].sum(Castka)")]
        public decimal Mzda => Radky.Where(x => x.DruhMzdy != null && Convert.ToInt32(x.DruhMzdy.Skupina) <= 3).Sum(x => x.Castka);
        /// <summary>
        /// The alias applies the same Skupina&lt;=3 filter in criteria language so XPO can evaluate
        /// it in queries; the getter computes the value from loaded rows.
        /// </summary>
        [AXBindable("Hrubá mzda", "n2")]
        [PersistentAlias("[<MzdovaSlozka>][SkupinaDokladu.Oid = ^.Oid and DruhMzdy.Skupina<=3].sum(Castka)")]
        public decimal HrubaMzda => Radky.Where(x => x.DruhMzdy != null && Convert.ToInt32(x.DruhMzdy.Skupina) <= 3).Sum(x => x.Castka);
        /// <summary>
        /// Sums Dny of rows whose wage type is flagged PracovniDny. DnyKalendarni does the same
        /// with the KalendarniDny flag.
        /// </summary>
        [AXBindable("PD", "n1")]
        [PersistentAlias("[<MzdovaSlozka>][SkupinaDokladu.Oid = ^.Oid and DruhMzdy.PracovniDny].sum(Dny)")]
        public decimal DnyPracovni => Radky.Where(x => x.DruhMzdy != null && x.DruhMzdy.PracovniDny).Sum(x => x.Dny);
        [AXBindable("KD", "n1")]
        [PersistentAlias("[<MzdovaSlozka>][SkupinaDokladu.Oid = ^.Oid and DruhMzdy.KalendarniDny].sum(Dny)")]
        public decimal DnyKalendarni => Radky.Where(x => x.DruhMzdy != null && x.DruhMzdy.KalendarniDny).Sum(x => x.Dny);
        /// <summary>
        /// The null-conditional comparison with true skips rows without DruhMzdy, the same as the
        /// explicit null checks above.
        /// </summary>
        [AXBindable("Hodiny", "n1")]
        [PersistentAlias("[<MzdovaSlozka>][SkupinaDokladu.Oid = ^.Oid and DruhMzdy.PracovniDny].sum(Hodiny)")]
        public decimal HodinyPracovni => Radky.Where(x => x.DruhMzdy?.PracovniDny == true).Sum(x => x.Hodiny);

        /// <summary>
        /// A net total: rows in the tax/insurance and deduction groups are subtracted and all
        /// others added. Rows without DruhMzdy count as positive. A group with 30000 basic wage and
        /// a 5000 deduction gives 25000.
        /// </summary>
        [AXBindable("Částka", "n2")]
        [PersistentAlias("[<MzdovaSlozka>][SkupinaDokladu.Oid = ^.Oid].sum(Iif(DruhMzdy.Skupina=7 or DruhMzdy.Skupina=8,-Castka,Castka))")]
        public decimal Castka => Radky.Sum(x => x.DruhMzdy != null && (x.DruhMzdy.Skupina == SkupinaDruhuMezdEnum.DaněSociálníZdravotní || x.DruhMzdy.Skupina == SkupinaDruhuMezdEnum.SrážkyZeMzdy) ? -x.Castka : x.Castka);
        /// <summary>
        /// Each per-group total sums Castka of rows whose DruhMzdy.Skupina equals one enum member.
        /// Rows without DruhMzdy are excluded by the null-conditional.
        /// </summary>
        [AXBindable("Základní mzda", "n2")]
        [PersistentAlias("[<MzdovaSlozka>][SkupinaDokladu.Oid = ^.Oid and DruhMzdy.Skupina=0].sum(Castka)")]
        public decimal CastkaZaklad => Radky.Where(x => x.DruhMzdy?.Skupina == SkupinaDruhuMezdEnum.ZákladníMzda).Sum(x => x.Castka);
        [AXBindable("Prémie", "n2")]
        [PersistentAlias("[<MzdovaSlozka>][SkupinaDokladu.Oid = ^.Oid and DruhMzdy.Skupina=2].sum(Castka)")]
        public decimal CastkaPremie => Radky.Where(x => x.DruhMzdy?.Skupina == SkupinaDruhuMezdEnum.Prémie).Sum(x => x.Castka);
        [AXBindable("Příplatky", "n2")]
        [PersistentAlias("[<MzdovaSlozka>][SkupinaDokladu.Oid = ^.Oid and DruhMzdy.Skupina=1].sum(Castka)")]
        public decimal CastkaPriplatky => Radky.Where(x => x.DruhMzdy?.Skupina == SkupinaDruhuMezdEnum.Příplatky).Sum(x => x.Castka);
        /// <summary>
        /// Covers five groups and applies the same sign rule as Castka, so it is a net figure. Two
        /// 1000 compensation rows and a 300 deduction give 1700.
        /// </summary>
        [AXBindable("Ostatní", "n2")]
        [PersistentAlias("[<MzdovaSlozka>][SkupinaDokladu.Oid = ^.Oid and DruhMzdy.Skupina in (3,4,5,7,8)].sum(Iif(DruhMzdy.Skupina=7 or DruhMzdy.Skupina=8,-Castka,Castka))")]
        public decimal CastkaOstatni => Radky.Where(x => x.DruhMzdy?.Skupina == SkupinaDruhuMezdEnum.NáhradyMzdy ||
                                                                         x.DruhMzdy?.Skupina == SkupinaDruhuMezdEnum.JinéOdměny ||
                                                                         x.DruhMzdy?.Skupina == SkupinaDruhuMezdEnum.NáhradyNákladů ||
                                                                         x.DruhMzdy?.Skupina == SkupinaDruhuMezdEnum.DaněSociálníZdravotní ||
                                                                         x.DruhMzdy?.Skupina == SkupinaDruhuMezdEnum.SrážkyZeMzdy).Sum(x => x.DruhMzdy != null && (x.DruhMzdy.Skupina == SkupinaDruhuMezdEnum.DaněSociálníZdravotní || x.DruhMzdy.Skupina == SkupinaDruhuMezdEnum.SrážkyZeMzdy) ? -x.Castka : x.Castka);

        /// <summary>
        /// Produces "document - form name". A missing document or form leaves that side empty,
        /// because string.Format renders a null argument as an empty string.
        /// </summary>
        public override string DejKratkyPopis()
        {
            return string.Format("{0} - {1}", Doklad?.ThisString, Formular?.Nazev);
        }
    }
}
