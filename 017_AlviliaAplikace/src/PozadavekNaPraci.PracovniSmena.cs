/*
 * Holds the business rule for work-request rows, a workplace codebook, a per-person working-day
 * calculator and the persistent work-shift record. The rule class reacts to property changes on a
 * work request. It prefills price, VAT group, subject, contract and line number, recomputes cost
 * and revenue totals, and keeps the subject and contract on a parent work plan in step with its
 * rows. The calendar class loads holidays and shifts once and then answers working-day and
 * day-count queries from in-memory sets. The shift class stores attendance and reported times and
 * derives totals, remainders, descriptions and a progress percentage from them.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using Torravio.Framework;
using DevExpress.Xpo;

namespace Alvilia.Aplikace
{
    [AXProxy(typeof(PozadavekNaPraci))]
    public class PozadavekNaPraciValidace : AXDataRule<PozadavekNaPraci>
    {
        public PozadavekNaPraciValidace(AXSpace dataSpace) : base(dataSpace) { }
        public override void OnChanged(PozadavekNaPraci data, IAXObjectChangedEventArgs e)
        {
            base.OnChanged(data, e);
            // On the first switch of a new request into editing, the row is prefilled with the
            // first work item flagged as default and its cost and revenue prices.
            if (data.IsNew && e.BecomeEditable)
            {
                data.Prace = data.Session.Query<PolozkaPrace>().FirstOrDefault(p => p.Vychozi);
                if (data.Prace != null)
                {
                    data.CenaNaklad = data.Prace.CenaNaklad;
                    data.CenaVynos = data.Prace.CenaVynos;
                }
            }
			if (e.Reason == IAXObjectChangedReasonEnum.Validation && !data.IsDeleted)
			{
				// Setting the document on a new row copies the header data. A work plan passes its
				// subject and contract. An offer passes its customer's discount, and 0 is used
				// when the subject or its discount is null.
				if (e.PropertyName == "Doklad" && data.IsNew)
				{
					if (data.Doklad is PlanPrace)
					{
						data.Subjekt = ((PlanPrace)data.Doklad).Subjekt;
						data.Zakazka = ((PlanPrace)data.Doklad).Zakazka;
					}
					if (data.Doklad is Nabidka)
					{
						data.Sleva = (float)(((Nabidka)data.Doklad).Subjekt?.Sleva ?? 0m);
					}
				}
				// Choosing a work item copies its name, keeping the old text when the name is
				// null, and its prices. When the item has a product, the VAT group is looked up at
				// the document's creation date, or today when there is no document.
				if (e.PropertyName == "Prace" && data.Prace != null)
				{
					data.Text1 = data.Prace.Nazev ?? data.Text1;
					data.CenaNaklad = data.Prace.CenaNaklad;
					data.CenaVynos = data.Prace.CenaVynos;
					if (data.Prace.Produkt != null)
					{
						DateTime platnostK = data.Doklad?.DatumPorizeni ?? DateTime.Today;
						data.SkupinaDPH = SkupinaDPH.DejSkupinuPdpPodleProduktu(data.Prace.Produkt, false, MistoPlneniDPHEnum.Tuzemsko, platnostK, new XPCollection<SkupinaDPH>(data.Session));
					}
				}
				if (e.PropertyName == "Zamestnanec" && data.Subjekt != null)
				{
					data.Stredisko = data.Subjekt.Stredisko;
					// The plan header keeps a subject while rows agree. The first row fills an
					// empty header, and a row with a different subject clears it. A row changed
					// after clearing fills it again.
					if (data.Doklad is PlanPrace)
					{
						PlanPrace doc = (PlanPrace)data.Doklad;
						if (doc.Subjekt == null)
						{
							doc.Subjekt = data.Subjekt;
						}
						else if (doc.Subjekt != data.Subjekt)
						{
							doc.Subjekt = null;
						}
					}
				}
				// Same header handling as for the subject, but for the contract. Then the row
				// takes the contract's responsible person, and takes the planned start and end
				// when the contract has them.
				if (e.PropertyName == "Zakazka" && data.Zakazka != null)
				{
					if (data.Doklad is PlanPrace)
					{
						PlanPrace doc = (PlanPrace)data.Doklad;
						if (doc.Zakazka == null)
						{
							doc.Zakazka = data.Zakazka;
						}
						else if (doc.Zakazka != data.Zakazka)
						{
							doc.Zakazka = null;
						}
					}
					data.Subjekt = data.Zakazka?.ZodpovednaOsoba;
					if (data.Zakazka.DatumZahajeniPlan.HasValue)
					{
						data.Datum = data.Zakazka.DatumZahajeniPlan.Value;
					}
					if (data.Zakazka.DatumUkonceniPlan.HasValue)
					{
						data.DatumDo = data.Zakazka.DatumUkonceniPlan.Value;
					}
				}
				if (e.PropertyName == "Mnozstvi" || e.PropertyName == "CenaNaklad")
				{
					data.CastkaNaklad = (Decimal)(data.Mnozstvi * (float)data.CenaNaklad);
				}
				if (data.Doklad != null)
				{
					// A new row gets a line number one past the highest in the document's product
					// requests, for example 6 after rows 1, 2 and 5, or 1 when the list is empty.
					if (e.PropertyName == "Doklad" && data.IsNew)
					{
						int cr = 0;
						if (data.Doklad.PozadavkyNaProdukt.Count > 0)
						{
							cr = data.Doklad.PozadavkyNaProdukt.Max(x => x.CisloRadku);
						}
						data.CisloRadku = cr + 1;
					}
					// On a work plan, a product change resets the cost price to zero when no work
					// item is set, or to the item's cost price otherwise.
					if (data.Doklad is PlanPrace && e.PropertyName == "Produkt")
					{
						if (data.Prace == null)
						{
							data.CenaNaklad = new decimal();
						}
						else
						{
							data.CenaNaklad = data.Prace.CenaNaklad;
						}
					}
				}
				// Hours and quantity are both multiplied by the price and added, and revenue is
				// reduced by Sleva as a percentage. Example: Hodin 2, Mnozstvi 3, CenaNaklad 100
				// gives 500. CenaVynos 200 with Sleva 10 gives (400 + 600) * 0.9 = 900. The factor
				// passes through float before becoming decimal.
				if (e.PropertyName == "Hodin" || e.PropertyName == "Mnozstvi" || e.PropertyName == "CenaNaklad" || e.PropertyName == "CenaVynos" || e.PropertyName == "Sleva")
				{
					data.CastkaNaklad = (Decimal)data.Hodin * data.CenaNaklad + (Decimal)data.Mnozstvi * data.CenaNaklad;
					data.CastkaVynos = ((Decimal)data.Hodin * data.CenaVynos + (Decimal)data.Mnozstvi * data.CenaVynos) * (Decimal)(1f - (data.Sleva) * 0.01f);
				}
				// A revenue change makes the owning document recompute its totals, and does
				// nothing when no document is set.
				if (e.PropertyName == "CastkaVynos")
				{
					data.Doklad?.PrepoctiDoklad();
				}
			}
			if (e.Reason == IAXObjectChangedReasonEnum.RulesValidation && !data.IsDeleted)
			{
				// A new row with no work item, subject or hours is removed instead of reported, so
				// an untouched blank row does not block saving. Any other row without a work item
				// gets the error text.
				if (data.IsNew && data.Prace == null && data.Subjekt == null && data.Hodin == 0)
				{
					data.Delete();
				}
				else if (data.Prace == null)
				{
					e.Error = "Nezadána položka práce";
				}
			}
            if (e.Reason == IAXObjectChangedReasonEnum.Deleting)
            {
                // Deleting a request also deletes its linked task, if it has one.
                data.Ukol?.Delete();
            }
        }
        public override Collection<string> PropertiesToValidate => new Collection<string> {
                "Prace", "Hodin", "Mnozstvi", "Zakazka", "CenaNaklad", "CenaVynos","CastkaNaklad",
                "CastkaVynos", "Doklad", "DatumDo", "Datum", "Nazev", "Rodic", "Zamestnanec", "SkupinaDPH", "Sleva","Splneno"
            };
    }

	[DataInfoAttribute("Pracoviště"), Ciselnik]
    public class Pracoviste : DatovyObjekt
    {
        public Pracoviste(Session session) : base(session) { }

        string _Kod;
        [AXBindable("Kód")]
        public string Kod
        {
            get => GetMemberValue(() => Kod, ref _Kod);
            set => SetMemberValue(() => Kod, value, ref _Kod);
        }

        string _Nazev;
        [AXBindable("Název")]
        public string Nazev
        {
            get => GetMemberValue(() => Nazev, ref _Nazev);
            set => SetMemberValue(() => Nazev, value, ref _Nazev);
        }

        public override string DejKratkyPopis()
        {
            // The short description is the code and the name separated by a space. A null part
            // leaves only the space.
            return $"{Kod} {Nazev}";
        }
    }

		public class PracovniDnyDovolene
    {
        /// <summary>
        /// Keys from KlicDne for person-days whose shift has a positive daily fund.
        /// </summary>
        private readonly HashSet<string> pracovniDny;
        /// <summary>
        /// Keys from KlicMesice for every person-month that has at least one loaded shift, with or
        /// without a fund.
        /// </summary>
        private readonly HashSet<string> mesiceSeSmenami;
        /// <summary>
        /// Public holidays inside the requested range, stored as dates without time.
        /// </summary>
        private readonly HashSet<DateTime> svatky;

        /// <summary>
        /// Loads the public holidays of the range and the shifts of the persons in the whole months
        /// the range touches; a shift with a working-time fund is a planned working day.
        /// </summary>
        public PracovniDnyDovolene(Session session, IEnumerable<int> osobyOid, DateTime datumOd, DateTime datumDo)
        {
            DateTime odDne = datumOd.Date;
            // An end before the start collapses the range to the single start day.
            DateTime poDne = datumDo.Date < odDne ? odDne : datumDo.Date;
            var osoby = osobyOid.Distinct().ToList();
            // The upper bound is the day after the end, so holidays anywhere on the last day still
            // match the half-open filter.
            DateTime poDni = poDne.AddDays(1);
            svatky = new HashSet<DateTime>(session.Query<StatniSvatek>()
                .Where(x => x.Datum >= odDne && x.Datum < poDni)
                .ToArray()
                .Select(x => x.Datum.Date));
            pracovniDny = new HashSet<string>();
            mesiceSeSmenami = new HashSet<string>();
            // Shifts are loaded for whole months. A range from the 20th of one month to the 5th of
            // the next loads both full months, so a month's shift pattern is known even for days
            // outside the range.
            DateTime odMesice = new DateTime(odDne.Year, odDne.Month, 1);
            DateTime poMesici = new DateTime(poDne.Year, poDne.Month, 1).AddMonths(1);
            foreach (PracovniSmena smena in session.Query<PracovniSmena>()
                .Where(x => x.Subjekt != null && osoby.Contains(x.Subjekt.Oid) && x.ZakladniDobaOd >= odMesice && x.ZakladniDobaOd < poMesici)
                .ToArray())
            {
                int osobaOid = smena.Subjekt.Oid;
                mesiceSeSmenami.Add(KlicMesice(osobaOid, smena.ZakladniDobaOd));
                // A zero-fund shift only marks its month as planned. JePracovniDen then treats
                // that day as free instead of falling back to the weekday rule.
                if (smena.DenniFond > 0)
                {
                    pracovniDny.Add(KlicDne(osobaOid, smena.ZakladniDobaOd));
                }
            }
        }

        /// <summary>
        /// Checks run in a fixed order. A holiday is never working, even with a shift. A shift with
        /// a fund makes the day working. A planned month without such a shift on this day makes it
        /// free. Only unplanned months use Monday to Friday. Holidays outside the constructor's
        /// range are not known here.
        /// </summary>
        public bool JePracovniDen(int osobaOid, DateTime den)
        {
            DateTime vybranyDen = den.Date;

            if (svatky.Contains(vybranyDen))
            {
                return false;
            }

            if (pracovniDny.Contains(KlicDne(osobaOid, vybranyDen)))
            {
                return true;
            }

            if (mesiceSeSmenami.Contains(KlicMesice(osobaOid, vybranyDen)))
            {
                return false;
            }

            return vybranyDen.DayOfWeek != DayOfWeek.Saturday && vybranyDen.DayOfWeek != DayOfWeek.Sunday;
        }

        public decimal HodnotaDne(int osobaOid, DateTime den, bool pulDen, DateTime datumDo)
        {
            if (!JePracovniDen(osobaOid, den))
            {
                return 0m;
            }

            // A non-working day counts 0, a working day 1, and the final day 0.5 when pulDen is
            // set.
            return pulDen && den.Date == datumDo.Date ? 0.5m : 1m;
        }

        /// <summary>
        /// Adds HodnotaDne for each day of the inclusive range, passing the clamped end so the half
        /// day falls on the last day counted. Example: Monday to Friday without holidays or shifts
        /// and pulDen set gives 4 + 0.5 = 4.5.
        /// </summary>
        public decimal SumaDnu(int osobaOid, DateTime datumOd, DateTime datumDo, bool pulDen)
        {
            DateTime odDne = datumOd.Date;
            DateTime poDne = datumDo.Date < odDne ? odDne : datumDo.Date;
            decimal suma = 0m;

            for (DateTime den = odDne; den <= poDne; den = den.AddDays(1))
            {
                suma += HodnotaDne(osobaOid, den, pulDen, poDne);
            }

            return suma;
        }

        public bool JeSvatek(DateTime den)
        {
            return svatky.Contains(den.Date);
        }

        private static string KlicDne(int osobaOid, DateTime datum)
        {
            // The key joins the person's Oid and the date's ticks at midnight, so any time on the
            // same day gives the same key.
            return osobaOid + "|" + datum.Date.Ticks.ToString();
        }

        private static string KlicMesice(int osobaOid, DateTime datum)
        {
            // The month part is year * 100 + month, which keeps months of different years
            // distinct.
            return osobaOid + "|" + (datum.Year * 100 + datum.Month).ToString();
        }
    }

		[DataInfoAttribute("Pracovní směna")]
    public class PracovniSmena : DatovyObjekt
    {
        public PracovniSmena(Session session) : base(session) { }

        bool _PrepocistDochazku;
        [NonPersistent]
        public bool PrepocistDochazku
        {
            get => _PrepocistDochazku;
            // Validation is forced only when the flag actually changes, so setting the same value
            // twice does not trigger another recalculation.
            set
            {
                if (_PrepocistDochazku == value)
                {
                    return;
                }
                _PrepocistDochazku = value;
                ForceObjectValidation();
            }
        }

        [AXBindable("Docházka")]
        [Association("Smena-Dochazka"), PevnaVazba]
        public XPCollection<ZaznamDochazky> Dochazka => GetCollection<ZaznamDochazky>();

        [NonPersistent]
        public bool PrepocistVykazanouPraci;

        [NonPersistent]
        public Zamestnanec Zamestnanec => Subjekt?.Uzivatel?.Zamestnanec;

        [AXBindable("Subjekt"), Association("Zamestnanec-Subjekt")]
        public Subjekt Subjekt
        {
            get => GetMemberValue<Subjekt>();
            set => SetMemberValue<Subjekt>(value);
        }

        DruhSmeny _DruhSmeny;
        [AXBindable("Druh směny")]
        public DruhSmeny DruhSmeny
        {
            get => GetMemberValue(() => DruhSmeny, ref _DruhSmeny);
            set => SetMemberValue(() => DruhSmeny, value, ref _DruhSmeny);
        }

        Pracoviste _Pracoviste;
        [AXBindable("Pracoviste")]
        public Pracoviste Pracoviste
        {
            get => GetMemberValue(() => Pracoviste, ref _Pracoviste);
            set => SetMemberValue(() => Pracoviste, value, ref _Pracoviste);
        }

        [NonPersistent]
        public bool GenerovatPichPodleAktualnihoCasu;

        DateTime _ZakladniDobaOd;
        [AXBindable("Základni doba od", "d"), AXCalendar(AXCalendarAttribute.CalendarMappingEnum.Min)]
        public DateTime ZakladniDobaOd
        {
            get => GetMemberValue(() => ZakladniDobaOd, ref _ZakladniDobaOd);
            set => SetMemberValue(() => ZakladniDobaOd, value, ref _ZakladniDobaOd);
        }

        [AXBindable("Popis docházky")]
        [NonPersistent, MemberDesignTimeVisibility]
        public string PopisDochazky
        {
            // Lists the attendance times separated by commas, in the collection's order. An
            // arrival has no suffix. A departure is suffixed with "K" when it ends the shift, or
            // with its attendance type's code otherwise. Returns null when there are no records.
            get
            {
                string res = null;
                bool first = true;
                foreach (ZaznamDochazky zaz in Dochazka)
                {
                    string sufix = null;
                    if (!zaz.JePrichod)
                    {
                        if (zaz.JeKonecSmeny)
                        {
                            sufix = "K";
                        }
                        else if (zaz.TypDochazky != null)
                        {
                            sufix = zaz.TypDochazky.Kod;
                        }
                    }
                    res += (first ? null : ",") + zaz.Cas.ToShortTimeString() + sufix;
                    first = false;
                }
                return res;
            }
        }

        [AXBindable("Popis absence")]
        [NonPersistent, MemberDesignTimeVisibility]
        public string PopisAbsence
        {
            get
            {
                // The guard is needed because Aggregate without a seed throws on an empty
                // sequence. Otherwise the distinct absence work-item names are joined with ", ".
                if (!PohybyPrace.Where(x => x.JeAbsence).Any())
                {
                    return "";
                }
                return PohybyPrace.Where(x => x.JeAbsence).Select(x => x.Prace.Nazev).Distinct().Aggregate((x, y) =>
                   string.Format("{0}, {1}", x, y));
            }
        }

        [AXBindable("Popis dne")]
        [NonPersistent, MemberDesignTimeVisibility]
        public string PopisDne
        {
            // Joins attendance and absence with a space, returning whichever one is present when
            // the other is blank.
            get
            {
                string docho = PopisDochazky;
                string absence = PopisAbsence;
                if (string.IsNullOrWhiteSpace(docho))
                {
                    return absence;
                }
                if (string.IsNullOrWhiteSpace(absence))
                {
                    return docho;
                }
                return string.Format("{0} {1}", docho, absence);
            }
        }

        DateTime _ZakladniDobaDo;
        [AXBindable("Základní doba do", "d"), AXCalendar(AXCalendarAttribute.CalendarMappingEnum.Max)]
        public DateTime ZakladniDobaDo
        {
            get => GetMemberValue(() => ZakladniDobaDo, ref _ZakladniDobaDo);
            set => SetMemberValue(() => ZakladniDobaDo, value, ref _ZakladniDobaDo);
        }

        DateTime? _VolitelnaDobaOd;
        [AXBindable("Volitelná doba Od", "d")]
        public DateTime? VolitelnaDobaOd
        {
            get => GetMemberValue(() => VolitelnaDobaOd, ref _VolitelnaDobaOd);
            set => SetMemberValue(() => VolitelnaDobaOd, value, ref _VolitelnaDobaOd);
        }

        DateTime? _VolitelnaDobaDo;
        [AXBindable("Volitelná doba Do", "d")]
        public DateTime? VolitelnaDobaDo
        {
            get => GetMemberValue(() => VolitelnaDobaDo, ref _VolitelnaDobaDo);
            set => SetMemberValue(() => VolitelnaDobaDo, value, ref _VolitelnaDobaDo);
        }

        float _DenniFond;
        [AXBindable("Denní fond", "n1")]
        public float DenniFond
        {
            get => GetMemberValue(() => DenniFond, ref _DenniFond);
            set => SetMemberValue(() => DenniFond, value, ref _DenniFond);
        }

        [AXBindable("Denní fond", "n1"), NonPersistent]
        public decimal Uvazek
        {
            // A zero daily fund falls back to the length of the basic time span. For example, 6:00
            // to 14:30 gives 8.5.
            get
            {
                decimal denniFond = Convert.ToDecimal(DenniFond);
                if (denniFond == 0)
                {
                    denniFond = Convert.ToDecimal((ZakladniDobaDo - ZakladniDobaOd).TotalHours);
                }
                return denniFond;
            }
        }

        [AXBindable("Řádky výkazu práce")]
        [Association("PracovniSmena-PohybPrace"), PevnaVazba]
        public XPCollection<PohybPrace> PohybyPrace => GetCollection<PohybPrace>();

        TimeSpan _DenniDochazkaPrace;
        [AXBindable("Evidováno práce", "hh")]
        public TimeSpan DenniDochazkaPrace
        {
            get => GetMemberValue(() => DenniDochazkaPrace, ref _DenniDochazkaPrace);
            set => SetMemberValue(() => DenniDochazkaPrace, value, ref _DenniDochazkaPrace);
        }

        [NonPersistent]
        public TimeSpan DenniDochazkaPraceDnes
        {
            get
            {
                // When the latest record is an arrival in the past, the time since then is added.
                // This gives a running total for a person still at work, while the stored value
                // stays unchanged.
                ZaznamDochazky zaz = Dochazka.OrderByDescending(x => x.Cas).FirstOrDefault();
                if (zaz?.JePrichod == true && zaz.Cas < DateTime.Now)
                {
                    return DenniDochazkaPrace.Add(DateTime.Now - zaz.Cas);
                }
                return DenniDochazkaPrace;
            }
        }
        TimeSpan _DenniDochazkaAbsence;
        [AXBindable("Evidováno absence", "hh")]
        public TimeSpan DenniDochazkaAbsence
        {
            get => GetMemberValue(() => DenniDochazkaAbsence, ref _DenniDochazkaAbsence);
            set => SetMemberValue(() => DenniDochazkaAbsence, value, ref _DenniDochazkaAbsence);
        }

        TimeSpan _DenniDochazkaPrestavka;
        [AXBindable("Přestávka", "hh")]
        public TimeSpan DenniDochazkaPrestavka
        {
            get => GetMemberValue(() => DenniDochazkaPrestavka, ref _DenniDochazkaPrestavka);
            set => SetMemberValue(() => DenniDochazkaPrestavka, value, ref _DenniDochazkaPrestavka);
        }

        [AXBindable("Evidováno", "hh"), NonPersistent]
        [AXCalculated(nameof(DenniDochazkaPrace), nameof(DenniDochazkaAbsence))]
        public TimeSpan DenniDochazkaCelkem => DenniDochazkaPrace + DenniDochazkaAbsence;

        TimeSpan _DenniVykazanaPrace;
        [AXBindable("Vykázána práce", "hh")]
        public TimeSpan DenniVykazanaPrace
        {
            get => GetMemberValue(() => DenniVykazanaPrace, ref _DenniVykazanaPrace);
            set => SetMemberValue(() => DenniVykazanaPrace, value, ref _DenniVykazanaPrace);
        }

        TimeSpan _DenniVykazanaAbsence;
        [AXBindable("Vykázána absence", "hh")]
        public TimeSpan DenniVykazanaAbsence
        {
            get => GetMemberValue(() => DenniVykazanaAbsence, ref _DenniVykazanaAbsence);
            set => SetMemberValue(() => DenniVykazanaAbsence, value, ref _DenniVykazanaAbsence);
        }

        [AXBindable("Vykázáno", "hh"), NonPersistent]
        [AXCalculated(nameof(DenniVykazanaAbsence), nameof(DenniVykazanaPrace))]
        public TimeSpan Vykazano => DenniVykazanaAbsence + DenniVykazanaPrace;

        /// <summary>
        /// Attendance minus reported time. It is negative when more was reported than attended.
        /// </summary>
        [AXBindable("Zbývá vykázat", "hh"), NonPersistent]
        [AXCalculated(nameof(DenniDochazkaCelkem), nameof(Vykazano))]
        public TimeSpan Zbyva => DenniDochazkaCelkem - Vykazano;

        [AXBindable("Docházka celkem", "hh"), NonPersistent]
        [AXCalculated(nameof(DenniDochazkaCelkem), nameof(DenniDochazkaPrestavka))]
        public TimeSpan DochazkaCelkem => DenniDochazkaCelkem + DenniDochazkaPrestavka;

        [AXBindable("Placená absence"), NonPersistent]
        public TimeSpan PlacenaAbsence
        {
            // Sums absence rows whose work item is not marked unpaid.
            get
            {
                TimeSpan res = TimeSpan.Zero;
                foreach (PohybPrace poh in PohybyPrace)
                {
                    if (poh.JeAbsence && !poh.Prace.NeplacenaAbsence)
                    {
                        res += poh.Doba;
                    }
                }
                return res;
            }
        }

        /// <summary>
        /// DefaultIfEmpty supplies TimeSpan.Zero, so the seedless Aggregate returns zero instead of
        /// throwing when there are no rows. The alias gives the same sum in database expressions.
        /// </summary>
        [AXBindable("Neplacená absence"), PersistentAlias("PohybyPrace[Prace.NeplacenaAbsence].Sum(Doba)")]
        public TimeSpan NeplacenaAbsence => PohybyPrace.Where(x => x.Prace != null && x.Prace.NeplacenaAbsence).Select(x => x.Doba).DefaultIfEmpty().Aggregate((x, y) => x + y);

        [AXBindable("Vykázáno bez NV"), NonPersistent]
        public TimeSpan VykaznoBezNV
        {
            // Sums the duration of rows that have a work item whose code is not "NVO". Rows
            // without a work item are skipped.
            get
            {
                TimeSpan res = TimeSpan.Zero;
                foreach (PohybPrace poh in PohybyPrace)
                {
                    if (poh.Prace != null && poh.Prace.Kod != "NVO")
                    {
                        res += poh.Doba;
                    }
                }
                return res;
            }
        }

        [AXBindable("Celodenní činnost"), NonPersistent]
        public PolozkaPrace CelodenniAbsence
        {
            // Returns the work item only when the shift has exactly one row, that row has no
            // request, and its whole minutes reach the total attendance. Example: 480 minutes
            // against 480 attended returns the item, and 479 returns null.
            get
            {
                if (PohybyPrace.Count == 1)
                {
                    PohybPrace poh = PohybyPrace[0];
                    if (poh.Pozadavek == null)
                    {
                        if ((int)poh.Doba.TotalMinutes >= (int)DenniDochazkaCelkem.TotalMinutes)
                        {
                            return poh.Prace;
                        }
                    }
                }
                return null;
            }
        }

        /// <summary>
        /// The name comes from the alias: the single row's work-item name when there is exactly one
        /// row and no attendance records, otherwise an empty string.
        /// </summary>
        [AXBindable("Celodenní absence"), PersistentAlias("Iif(PohybyPrace.Count() == 1 AND Dochazka.Count() == 0, PohybyPrace.Min(Prace.Nazev), '')")]
        public string CelodenniAbsenceNazev => (string)EvaluateAlias("CelodenniAbsenceNazev");

        TimeSpan _MesicniSaldo;
        [AXBindable("Měsíční saldo", "hh"), NonPersistent]
        public TimeSpan MesicniSaldo
        {
            get => GetMemberValue(() => MesicniSaldo, ref _MesicniSaldo);
            set => SetMemberValue(() => MesicniSaldo, value, ref _MesicniSaldo);
        }

        [NonPersistent]
        public int Progress
        {
            // Reported time as a rounded percentage of total attendance, for example 6 h of 8 h
            // gives 75. It can exceed 100, and it is -1 when no attendance is recorded, which
            // avoids dividing by zero.
            get
            {
                double tot = DenniDochazkaCelkem.TotalSeconds;
                double vyk = Vykazano.TotalSeconds;
                if (tot > 0)
                {
                    return Convert.ToInt32((vyk / tot) * 100);
                }
                return -1;
            }
        }

        public override string DejKratkyPopis()
        {
            // The subject comes first, then the start's weekday, day and month name in the current
            // culture.
            return string.Format("{1} - {0:dddd d.MMMM}", ZakladniDobaOd, Subjekt);
        }
    }

    internal class PracovniSmenaMetadata : Metadata<PracovniSmena>
    {
        /// <summary>
        /// An empty list is returned for every property name, whatever is passed.
        /// </summary>
        public override IList<Type> GetAssignableDataTypes(string propertyName = null)
        {
            return new List<Type>();
        }
    }
}
