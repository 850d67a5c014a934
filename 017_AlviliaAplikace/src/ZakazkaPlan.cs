/*
 * Models the planned steps of an order as persistent XPO objects linked by directed edges, and
 * moves work along those edges by creating tasks. PrepoctiZakazku looks at every plan of an order.
 * If no active task has a Splneno value and no plan has any task yet, it starts a task on the plan
 * with the lowest Poradi. Otherwise, for each plan whose active task has a Splneno value, it
 * follows the matching ZakazkaPlanVazba edges, opens a task on each target plan and clears the
 * source plan's active task. vytvorukol builds every one of these tasks.
 */
#pragma warning disable CS0472, CS8625, CS8602, CS8604, CS8620

using Torravio.Framework;
using DevExpress.Xpo;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Alvilia.Aplikace
{
    [DataInfo("Zakázka plan")]
    public class ZakazkaPlan : DatovyObjekt
    {
        public ZakazkaPlan(Session session) : base(session) { }

        [AXBindable("Poradi")]
        public int Poradi
        {
            get { return GetMemberValue<int>(); }
            set { SetMemberValue(value); }
        }

        [AXBindable("Nazev")]
        public string Nazev
        {
            get { return GetMemberValue<string>(); }
            set { SetMemberValue(value); }
        }

        [AXBindable("Zakazka"), Association("Zakazka-Plan")]
        public Zakazka Zakazka
        {
            get { return GetMemberValue<Zakazka>(); }
            set { SetMemberValue(value); }
        }

        [AXBindable("Začátek")]
        public DateTime DatumOd
        {
            get { return GetMemberValue<DateTime>(); }
            set { SetMemberValue(value); }
        }

        [AXBindable("Konec")]
        public DateTime DatumDo
        {
            get { return GetMemberValue<DateTime>(); }
            set { SetMemberValue(value); }
        }

        [AXBindable("Doba")]
        public TimeSpan? Doba
        {
            get { return GetMemberValue<TimeSpan?>(); }
            set { SetMemberValue(value); }
        }

        [AXBindable("Popis")]
        public string Popis
        {
            get { return GetMemberValue<string>(); }
            set { SetMemberValue(value); }
        }

        [AXBindable("PozadavkyNaPraci"), Association("PlanZakazky-Pozadavky")]
        public XPCollection<PozadavekNaPraci> PozadavkyNaPraci => GetCollection<PozadavekNaPraci>("PozadavkyNaPraci");

        [AXBindable("PlanDalsi"), Association("Plan-Dalsi")]
        public XPCollection<ZakazkaPlanVazba> Vazby => GetCollection<ZakazkaPlanVazba>("Vazby");

        [AXBindable("Ukoly"), Association("Plan-Ukoly")]
        public XPCollection<Ukol> Ukoly => GetCollection<Ukol>("Ukoly");

        /// <summary>
        /// Queries use the alias, which gives the largest SplnenoDatum only while AktivniUkol is
        /// null and null otherwise. The in-memory getter instead returns the SplnenoDatum of the
        /// task with the highest Oid, whether or not a task is active.
        /// </summary>
        [AXBindable("PosledniUkolDatum"), PersistentAlias("iif(AktivniUkol is null,Ukoly.max(SplnenoDatum),null)")]
        public DateTime? PosledniUkolDatum
        {
            get
            {
                return Ukoly.OrderByDescending(x => x.Oid).FirstOrDefault()?.SplnenoDatum;
            }
        }

        /// <summary>
        /// The task with the highest Oid counts as the latest one. The result is null when the plan
        /// has no tasks.
        /// </summary>
        public Ukol PosledniUkol
        {
            get
            {
                return Ukoly.OrderByDescending(x => x.Oid).FirstOrDefault();
            }
        }

        [AXBindable("AktivniUkol")]
        public Ukol AktivniUkol
        {
            get { return GetMemberValue<Ukol>(); }
            set { SetMemberValue(value); }
        }

        /// <summary>
        /// Null propagates from the alias, so this is null whenever there is no active task.
        /// </summary>
        [AXBindable("Prubeh")]
        [PersistentAlias("AktivniUkol.Prubeh")]
        public int? Prubeh
        {
            get { return AXEvaluateAliasCached<int?>(); }
        }

        [AXBindable("Aktivni")]
        [PersistentAlias("AktivniUkol is not null")]
        public bool Aktivni
        {
            get { return AXEvaluateAliasCached<bool>(); }
        }


        public override string DejKratkyPopis()
        {
            return Nazev;
        }

        public override string DejDlouhyPopis()
        {
            return $"{Nazev} {Zakazka?.Cislo}";
        }

        /// <summary>
        /// Copies the plan's dates, name and order into a new task. Each work request adds one
        /// solver with that request's centre and the user of its subject. The task is added to
        /// Ukoly and also becomes AktivniUkol.
        /// </summary>
        private static Ukol vytvorukol(ZakazkaPlan plan)
        {
            Ukol u = new(plan.Session)
            {
                DatumOd = plan.DatumOd,
                DatumDo = plan.DatumDo,
                Nazev = plan.Nazev,
                Zakazka = plan.Zakazka,
                ZakazkaPlan = plan,
            };
            foreach (PozadavekNaPraci p in plan.PozadavkyNaPraci)
            {
                u.Resitele.Add(new ResitelUkolu(u.Session)
                {
                    Stredisko = p.Stredisko,
                    Resitel = p.Subjekt.Uzivatel,
                });
            }
            plan.Ukoly.Add(u);
            plan.AktivniUkol = u;
            return u;
        }

        public static void PrepoctiZakazku(Zakazka zakazka)
        {
            // The query is lazy and is evaluated again on each enumeration, so it reads the
            // AktivniUkol values as they stand at that moment.
            var aktivniPlany = zakazka.Plan.Where(x => x.AktivniUkol?.Splneno != null);
            if (!aktivniPlany.Any())
            {
                // The first step starts only if no plan of the order has ever had a task. If tasks
                // exist but none has a Splneno value yet, nothing happens.
                if (!zakazka.Plan.Any(x => x.Ukoly.Any()))
                {
                    var prvniPlan = zakazka.Plan.OrderBy(x => x.Poradi).FirstOrDefault();
                    if (prvniPlan != null)
                        vytvorukol(prvniPlan);
                }
            }
            else
            {
                foreach (var ap in aktivniPlany)
                {
                    IEnumerable<ZakazkaPlanVazba> dalsiPlany;
                    // Example: A's active task has Splneno true, and A links to B as a normal edge
                    // and to C as a rework edge. Only B gets a new task, and A's AktivniUkol
                    // becomes null. If Splneno were false, only C would get one.
                    if (ap.AktivniUkol.Splneno == false)
                        dalsiPlany = ap.Vazby.Where(x => x.JePrepracovani); //vazby ktere je nutné prepracovat
                    else
                        dalsiPlany = ap.Vazby.Where(x => !x.JePrepracovani); //vazby na další plány
                    // When no edge matches, the plan keeps its active task and is picked up again
                    // on the next recalculation.
                    if (dalsiPlany.Any())
                    {
                        // Captured before the loop because ap.AktivniUkol is cleared inside it.
                        // This lets every successor task point back to the same finished task.
                        var predchoziUkol = ap.AktivniUkol;
                        foreach (var plan in dalsiPlany.Select(x => x.PlanDalsi))
                        {
                            plan.AktivniUkol = vytvorukol(plan);
                            plan.AktivniUkol.PredchoziUkol = predchoziUkol;
                            ap.AktivniUkol = null;
                        }
                    }
                }
            }
        }
    }


    [DataInfo("Zakázka plan vazba")]
    public class ZakazkaPlanVazba : DatovyObjekt
    {
        public ZakazkaPlanVazba(Session session) : base(session) { }

        [AXBindable("Další plán")]
        public ZakazkaPlan PlanDalsi
        {
            get { return GetMemberValue<ZakazkaPlan>(); }
            set { SetMemberValue(value); }
        }

        /// <summary>
        /// Only this side carries the Plan-Dalsi association that fills ZakazkaPlan.Vazby.
        /// PlanDalsi is a plain reference.
        /// </summary>
        [AXBindable("PlanPredchozi"), Association("Plan-Dalsi")]
        public ZakazkaPlan PlanPredchozi
        {
            get { return GetMemberValue<ZakazkaPlan>(); }
            set { SetMemberValue(value); }
        }

        [AXBindable("Je přepracovani")]
        public bool JePrepracovani
        {
            get { return GetMemberValue<bool>(); }
            set { SetMemberValue(value); }
        }
    }
}
