/*
 * Models a machine's daily trip log as a document with a collection of trips, plus computed values
 * for the holiday flag, the total distance and the matching work movement. It also supplies
 * keyword objects, and a static routine that makes sure each machine marked as logging trips has a
 * log for today, filled from today's trip plan. Before its changes, the routine suspends the trip
 * validation rules. It resumes them before one final save. The validator class reacts when the
 * linked work report is set, copying the date and contract and looking up the employee.
 */
using Torravio.Framework;
using DevExpress.Xpo;
using System;
using System.Linq;

namespace Alvilia.Aplikace
{

    [Zkratka("VJ")]
    [DataInfoAttribute("Výkaz jízd")]
    public class VykazJizd : Doklad
    {
        #region Properties
        /// <summary>
        /// True when any StatniSvatek record has the same Datum as this log.
        /// </summary>
        [AXBindable("Je svátek")]
        [PersistentAlias("[<StatniSvatek>][Datum=^.Datum].Exists()")]
        public Boolean JeSvatek => AXEvaluateAliasCached<Boolean>();

        private string _Nazev;
        [AXBindable("Nazev")]
        public string Nazev { get => GetMemberValue(() => _Nazev); set => SetMemberValue(value, () => _Nazev); }
                      
        /// <summary>
        /// Statistika spotřeby pouze pro tento (dílenský) výkaz jízd.
        /// </summary>
        [AXBindable("Spotreba")]
        [PersistentAlias("[<PohybPrace>][VykazPrace.Datum = ^.Datum and Stroj.Oid = ^.Stroj.Oid].Single(Statistika)")]
        public StatistikaPohybuPrace Statistika => AXEvaluateAliasCached<StatistikaPohybuPrace>();

        /// <summary>
        /// Práce.
        /// </summary>
        [AXBindable("PohybPrace")]
        [PersistentAlias("[<PohybPrace>][VykazPrace.Datum = ^.Datum and Stroj.Oid = ^.Stroj.Oid].Single()")]
        public PohybPrace PohybPrace => AXEvaluateAliasCached<PohybPrace>();

        private Zamestnanec _Zamestnanec;
        [AXBindable("Zamestnanec")]
        public Zamestnanec Zamestnanec { get => GetMemberValue(() => _Zamestnanec); set => SetMemberValue(value, () => _Zamestnanec); }

        private Produkt _Naklad;
        [AXBindable("Náklad")]
        public Produkt Naklad { get => GetMemberValue(() => _Naklad); set => SetMemberValue(value, () => _Naklad); }

        /// <summary>
        /// Součet ujetých kilometrů.
        /// </summary>
        [AXBindable("Ujeté km")]
        [PersistentAlias("Jizdy.Sum(UjetaVzdalenostKm)")]
        public int UjetaVzdalenostKm => AXEvaluateAlias<int>();
                        
        private VykazPrace _VykazPrace;
        /// <summary>
        /// Dílenský Výkaz práce.
        /// </summary>
        [AXBindable("Práce")]

        public VykazPrace VykazPrace { get => GetMemberValue(() => _VykazPrace); set => SetMemberValue(value, () => _VykazPrace); }

        /// <summary>
        /// Trips are linked back through their Vykaz property, which the queries in
        /// ZkopirujVykazyJizd use to find a machine's earlier trips.
        /// </summary>
        [Association("VykazJizd-Jizdy")]
        [AXBindable("Jízdy")]
        [PevnaVazba]
        public XPCollection<Jizda> Jizdy
        {
            get { return GetCollection<Jizda>(nameof(Jizdy)); }
        }
        #endregion Properties

        public VykazJizd(Session session)
            : base(session)
        {
        }


        #region Klíčová slova

        /// <summary>
        /// The detailed list adds the log's employee and each trip's employee, origin, destination,
        /// cargo and note. Union drops duplicates, so a driver named on the header and on every
        /// trip appears once, and repeated nulls collapse to one entry.
        /// </summary>
        public override System.Collections.Generic.List<object> DejObjektyKlicovychSlov(bool detailni = true)
        {
            if (detailni)
            {
                // The same collection instance feeds all five projections below.
                var jizdy = Jizdy;
                return base.DejObjektyKlicovychSlov(detailni)
                    .Union(new object[] { Zamestnanec })
                    .Union(jizdy.Select(x => x.Zamestnanec))
                    .Union(jizdy.Select(x => x.Odkud))
                    .Union(jizdy.Select(x => x.Kam))
                    .Union(jizdy.Select(x => x.Naklad))
                    .Union(jizdy.Select(x => x.Poznamka))
                    .ToList();
            }
            else
            {
                return base.DejObjektyKlicovychSlov(detailni);
            }
        }
        #endregion

        /// <summary>
        /// Pro plánované jízdy stroje plánují jízdy v plánu, ale nezpracovávají výkazy jízd.
        /// </summary>
        [GodFunction]
        public static void ZkopirujVykazyJizd()
        {
            using (var xpo = new DatovyProstor<VykazJizd>())
            {
                // Today's date is used both to find an existing log and to filter the plan.
                var datum = DateTime.Today;

                var stroje = xpo.Query<Stroj>().Where(x => x.VykazujeJizdy);

                // Only plan entries with an origin or a destination count. ToArray loads them
                // once, so the per-machine lookup below runs in memory.
                var plan = xpo.Query<PozadavekNaJizdu>().Where(x => x.Plan.Datum == datum && (x.Odkud != null || x.Kam != null)).ToArray();

                // If the registered rules are not ValidaceJizd, validace is null and the suspend
                // and resume calls are skipped.
                var validace = xpo.GetIAXObjectRules(typeof(Jizda)) as ValidaceJizd;

                // Vypnu validace pro jízdy - databázové triggery to ošetří a Zamestnanec kolem 3:00 již není vyplněný.
                validace?.SuspendValidations();

                foreach (var stroj in stroje)
                {

                    // An existing log for this machine and day is reused, so running the routine
                    // twice on one day adds no second log.
                    var vykaz = xpo.Query<VykazJizd>().Where(x => x.Stroj.Oid == stroj.Oid && x.Datum == datum).FirstOrDefault();

                    if (vykaz == null)
                    {
                        // Finds the machine's latest trip up to today, ordered by date, start
                        // time, end odometer and Oid. For example, a last trip ending at 12345 km
                        // gives the seeded row start and end values of 12345, and a machine with
                        // no earlier trip gets 0.
                        var posledni = xpo.Query<Jizda>()
                            .Where(x => x.Vykaz.Stroj.Oid == stroj.Oid && x.Vykaz.Datum <= datum)
                            .OrderByDescending(x => x.Vykaz.Datum)
                            .ThenByDescending(x => x.Zacatek)
                            .ThenByDescending(x => x.StavTachometruKmKonec).ThenByDescending(x => x.Oid)
                            .FirstOrDefault();

                        vykaz = VykazJizd.Poridit<VykazJizd>(xpo, "VJ");
                        vykaz.Jizdy.Add(new Jizda(xpo.Session)
                        {
                            Poznamka = "Automaticky generovaný řádek",
                            StavTachometruKmKonec = posledni?.StavTachometruKmKonec ?? 0,
                            StavTachometruKmZacatek = posledni?.StavTachometruKmKonec ?? 0,
                            CisloJizdy = 0,
                        });
                    }

                    // With no plan entry for the machine, p is null and the contract, employee and
                    // cargo below are set to null, even on an existing log.
                    var p = plan.FirstOrDefault(x => x.Stroj?.Oid == stroj.Oid);

                    vykaz.Datum = datum;
                    vykaz.Stroj = stroj;
                    vykaz.Zakazka = p?.Zakazka;
                    vykaz.Zamestnanec = p?.Ridic;
                    vykaz.Naklad = p?.Naklad;

                }

                // Validation is turned back on before the single save of all the new and changed
                // logs.
                validace?.ResumeValidations();

                // A failed save is only shown to the user and is not rethrown.
                if (!xpo.Save(true))
                    SupervisorCore.ShowException(xpo.Exception);
            }

        }

    }

    [AXProxyAttribute(typeof(VykazJizd))]
    public class ValidaceVykazuJizd : Validace<VykazJizd>
    {
        public ValidaceVykazuJizd(AXSpace dataSpace) : base(dataSpace)
        {
        }

        public override void OnChanged(VykazJizd data, IAXObjectChangedEventArgs e)
        {
            // Runs only when VykazPrace was set to a report; clearing it leaves the copied fields
            // as they are.
            if (e.IsPropertyChanged(nameof(VykazJizd.VykazPrace)) && data.VykazPrace != null)
            {
                data.Datum = data.VykazPrace.Datum;
                data.Zakazka = data.VykazPrace.Zakazka;
                var stroj = data.Stroj;
                // Takes the employee from the first work movement of that report for this log's
                // machine; with no machine set, the employee is cleared.
                data.Zamestnanec = stroj == null ? null : new XPQuery<PohybPrace>(data.Session)
                    .Where(x => x.VykazPrace.Oid == data.VykazPrace.Oid && x.Stroj.Oid == stroj.Oid)
                    .Select(x => x.Zamestnanec)
                    .FirstOrDefault();
            }
            base.OnChanged(data, e);
        }

        public override System.Collections.ObjectModel.Collection<string> PropertiesToValidate
        {
            get
            {
                var ret = base.PropertiesToValidate;
                // Adds these four properties to the base list of properties to validate.
                ret.AddRange(nameof(Alvilia.Aplikace.VykazJizd.VykazPrace), nameof(Alvilia.Aplikace.VykazJizd.Stroj), nameof(Alvilia.Aplikace.VykazJizd.Datum), nameof(Alvilia.Aplikace.VykazJizd.Zamestnanec));
                return ret;
            }
        }

    }

}
