/*
 * Applies task rules as the framework reports changes on a Ukol. A new task that finishes loading
 * gets defaults and the logged-in user as its solver. Each load mirrors the nullable Splneno into
 * two yes/no flags. Property changes close the task, keep solver and access rows in step, and roll
 * progress up into the parent task through PrepoctiUkol. Whole-object validation rejects empty
 * solvers, recalculates the linked order, makes Uzivatele follow Resitele and deletes reminders
 * once the task is finished.
 */
using Torravio.Framework;
using DevExpress.Data.Linq.Helpers;
using DevExpress.Xpo;
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;

namespace Alvilia.Aplikace
{
    [AXProxy(typeof(Ukol))]
    public class UkolValidace : AktivitaValidace<Ukol>
    {
        public static string ReseniPrefix = "Řešení";
        public UkolValidace(AXSpace dataSpace)
            : base(dataSpace)
        {
        }

       public override void AfterSaved(Ukol data, IEnumerable<IAXObject> allObjectsInTransaction)
        {            
            base.AfterSaved(data, allObjectsInTransaction);
            
        }


        /// <summary>
        /// Each block tests e.Reason on its own, so one call runs only the blocks for that reason.
        /// base.OnChanged runs last, after these adjustments. It is skipped only when validation
        /// stops early on an empty solver.
        /// </summary>
        public override void OnChanged(Ukol data, IAXObjectChangedEventArgs e)
        {
            // A new task is all-day and private, has weight 1 and spans today to tomorrow. The
            // solver row is created only when a logged-in user is found, and it is tied to the
            // task by setting its Ukol.
            if (e.Reason == IAXObjectChangedReasonEnum.LoadingCompleted  && data.IsNew)
            {
                data.Celodenni = true;
                data.Bezpecnost = Aktivita.PravaKAktiviteEnum.Soukromá;
                data.Vaha = 1;
                Uzivatel user = Uzivatel.DejPrihlasenehoUzivatele(DataSpace);
                if (user != null)
                {
                    ResitelUkolu resitel = new ResitelUkolu(DataSpace);
                    resitel.Ukol = data;
                    resitel.Resitel = user;
                }
                data.DatumOd = DateTime.Today;
                data.DatumDo = DateTime.Today.AddDays(1);
                data.Datum = DateTime.Today;  
            }

            if (e.Reason == IAXObjectChangedReasonEnum.LoadingCompleted)
            {
                // Splneno is a nullable bool, so a null value sets neither flag and an undecided
                // task shows neither yes nor no.
                if (data.Splneno == true)
                    data.SplnenoAno = true;
                if (data.Splneno == false)
                    data.SplnenoNe = true;
            }

            // On a relation change, a set predecessor is reopened with progress 0 and an undecided
            // state, and the plan's active task is cleared. NadUkol is cleared in every case.
            if (e.Reason == IAXObjectChangedReasonEnum.RelationChanged)
            {
                if (data.PredchoziUkol != null)
                {
                    data.PredchoziUkol.Prubeh = 0;
                    data.PredchoziUkol.Splneno = null;
                    if (data.ZakazkaPlan != null)
                        data.ZakazkaPlan.AktivniUkol = null;
                }
                data.NadUkol = null;
            }

            if (e.Reason == IAXObjectChangedReasonEnum.PropertyChanged)
            {
                if (e.IsPropertyChanged(nameof(Ukol.Splneno)))
                {
                    if (data.Splneno == true)
                    {
                        string error = "Úkol nelze označit jako splněný. U všech požadavků na produkt je nutné doplnit zpracované množství.";

                        // While quantities still have to be entered, the tick is undone. Splneno
                        // goes back to null, the error is set, a warning dialog is shown, and a
                        // change of Splneno is raised again for the reset value.
                        if(data.NutnoZadatMnozstvi == true)
                        {
                            data.Splneno = null;
                            e.Error = error;
                            SupervisorCore.ShowDialogMessage(error, "Kontrola doplnění množství", SupervisorCore.AXDialogButtons.OK, SupervisorCore.AXDialogIcons.Warning);
                            data.TriggerPropertyChanged(nameof(Ukol.Splneno));
                        }
                        else
                        {

                            // Marking the task done sets progress to 100 and state Dokončen, hides
                            // it from the calendar and stamps the completion time. If the task has
                            // product requests, their validation logic is added to the data space.
                            data.Prubeh = 100;
                            data.Stav = Ukol.StavEnum.Dokončen;
                            data.ZobrazovatVKalendari = false;
                            data.SplnenoDatum = DateTime.Now;
                            if (data.Pozadavky.Any())
                                data.DatovyProstor.PridejValidacniLogiku(typeof(PozadavekNaProdukt));
                        }
                    }
                    // A "not done" answer also ends the task with state Dokončen, but Prubeh keeps
                    // its value.
                    if (data.Splneno == false)
                    {
                        data.Stav = Ukol.StavEnum.Dokončen;
                        data.ZobrazovatVKalendari = false;
                        data.SplnenoDatum = DateTime.Now;
                    }
                }

                if (e.IsPropertyChanged(nameof(Ukol.Resitel)))
                {
                    // Only the first solver row whose user matches the old solver's Oid is
                    // deleted. The new solver gets a UzivatelAktivity row linked back to this
                    // task.
                    object value = e.OldValue;
                    Uzivatel? oldResitel = value as Uzivatel;
                    if (oldResitel != null)
                    {
                        ResitelUkolu? r = data.Resitele.FirstOrDefault(x => x.Resitel != null && x.Resitel.Oid == oldResitel.Oid);
                        if (r != null)
                            r.Delete();
                    }

                    if (data.Resitel != null)
                    {
                        data.Uzivatele.Add(new UzivatelAktivity(DataSpace)
                        {
                            Aktivita = data,
                            Uzivatel = data.Resitel
                        });
                    }
                }

                // Switching plans releases the old plan by clearing its AktivniUkol; the new plan
                // is not touched here.
                if(e.IsPropertyChanged(nameof(Ukol.ZakazkaPlan)))
                {
                    object value = e.OldValue;
                    ZakazkaPlan? z = value as ZakazkaPlan;
                    if(z != null)
                    {
                        z.AktivniUkol = null;
                    }
                }

                // For a subtask, choosing a parent copies the parent's dates and name. Any later
                // change to the subtask's progress or completion runs the roll-up on the parent
                // again.
                if (data.NadUkol != null)
                {
                    if (e.IsPropertyChanged(nameof(Ukol.NadUkol)))
                    {
                        data.DatumOd = data.NadUkol.DatumOd;
                        data.DatumDo = data.NadUkol.DatumDo;
                        data.Nazev = data.NadUkol.Nazev;
                        PrepoctiUkol(data.NadUkol);                        
                    }

                    if (e.IsPropertyChanged(nameof(Ukol.Prubeh), nameof(Ukol.Splneno)))
                        PrepoctiUkol(data.NadUkol);
                }
            }


            // Whole-object validation arrives with no property name. The empty-solver check sets
            // e.Error and returns at once.
            if (e.Reason == IAXObjectChangedReasonEnum.Validating && e.PropertyName == null)
            {
                if (data.Resitele.Any(x => x.Resitel == null))
                {
                    e.Error = "Každý řešitel musí být vyplněný.";
                    return;
                }

                // Adds the ZakazkaPlan validation logic and recalculates the plan's order. When
                // this task's order has a parent, each task whose ZakazkaPrubeh is the plan's
                // order gets the integer mean of data.Zakazka.Plan progress, with nulls counted as
                // 0: plans at 100, 50 and null give 150 / 3 = 50.
                if(data.ZakazkaPlan != null)
                {
                    data.DatovyProstor.PridejValidacniLogiku(typeof(ZakazkaPlan));
                    ZakazkaPlan.PrepoctiZakazku(data.ZakazkaPlan.Zakazka);

                    if(data.Zakazka?.Parent != null)
                    {
                        foreach (Ukol u in data.Session.Query<Ukol>().Where(x => x.ZakazkaPrubeh == data.ZakazkaPlan.Zakazka))
                        {
                            if(data.Zakazka.Plan.Any())
                                u.Prubeh = data.Zakazka.Plan.Sum(x => x.Prubeh ?? 0) / data.Zakazka.Plan.Count;
                        }
                    } 
                }
                // These two loops make Uzivatele follow Resitele by Oid. A solver without an
                // access row gets an editable one, and an access row whose user is not a solver is
                // deleted. ToList takes a snapshot, so rows are deleted while looping over a copy.
                foreach (ResitelUkolu resitelUkolu in data.Resitele)
                {
                    if (resitelUkolu.Resitel != null && data.Uzivatele.Count(x => x.Uzivatel != null && x.Uzivatel.Oid == resitelUkolu.Resitel.Oid) == 0)
                        data.Uzivatele.Add(new UzivatelAktivity(data.Session) { Uzivatel = resitelUkolu.Resitel,PravoEditace = true});
                }

                foreach (UzivatelAktivity uzivatelAktivity in data.Uzivatele.ToList())
                {
                    if (uzivatelAktivity.Uzivatel != null && data.Resitele.Count(x => x.Resitel != null && x.Resitel.Oid == uzivatelAktivity.Uzivatel.Oid) == 0)
                        uzivatelAktivity.Delete();
                }


                // Reminders tied to the task's GUID are deleted once the task is done, or when no
                // access row has a user.
                if ((data.Splneno ?? false) || !data.Uzivatele.Where(y => y.Uzivatel != null).Any())
                {
                    data.Session.Delete(data.GUID?.Pripominky);
                }
            }
            base.OnChanged(data, e);
        }

 


        /// <summary>
        /// Rolls the subtasks in Reseni up into ukol. Splneno becomes false if any subtask is false
        /// and true otherwise, and undecided subtasks are ignored. Prubeh is the weighted mean with
        /// integer division: weights 1 and 3 at progress 100 and 0 give (100 + 0) / 4 = 25.
        /// </summary>
        public virtual void PrepoctiUkol(Ukol ukol)
        {
            int soucet = 0;
            int vaha = 0;
            bool stav = true;
            foreach (Ukol item in ukol.Reseni)
            {
                if (item.Splneno != null)
                    stav = stav && (bool)item.Splneno;
                vaha = vaha + item.Vaha;
                soucet = soucet + (item.Vaha * item.Prubeh);
            }
            ukol.Splneno = stav;
            ukol.Prubeh = Convert.ToInt32(soucet / vaha);
        }

        /// <summary>
        /// Gets properties to validate for changes
        /// </summary>
        /// <value>The properties to validate.</value>
        public override Collection<string> PropertiesToValidate => ["Prubeh", nameof(Ukol.Splneno), nameof(Ukol.NadUkol), nameof(Ukol.ZakazkaPlan)];

        /// <summary>
        /// A plain holder of notification values. Tags starts as an empty array rather than null,
        /// and Action may be null.
        /// </summary>
        public class NotificationRequest
        {
            public string Title { get; set; }
            public string Text { get; set; }
            public string? Action { get; set; } 
            public string[] Tags { get; set; } = Array.Empty<string>();
            public bool Silent { get; set; }
            public string UserId { get; set; }
        }
    }
}
