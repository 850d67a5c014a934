/*
 * Drives a state-machine workflow over a data object of type T, whose state is a persistent
 * reference of type S. IAXWorkflow.Run calls SpustWorkflow. PredSpustenim fills the shared fields:
 * the history log of the InstanceWorkflow matched by the class's local name, the state member, the
 * state-code member and all S objects. Then the PriSpousteni hook runs. The walk starts from the
 * current state, or from the start state if the current one may not be held, and follows at most
 * one arrow per step. The shared fields are cleared after each run, so they are valid only inside
 * it.
 */
using System;
using System.Linq;
using DevExpress.Xpo;
using Torravio.Framework;

namespace Alvilia.Aplikace.Workflow
{
    public abstract class AXStateMachine<T, S> :IAXWorkflow where T : DatovyObjekt where S : DatovyObjekt
    {
        /// <summary>
        /// History of the matched InstanceWorkflow; entries added during this run are the ones with
        /// IsNew set.
        /// </summary>
        private DevExpress.Xpo.XPCollection<PrubehInstanceWorkFlow> Prubeh;
        protected DevExpress.Xpo.XPCollection<S> Stavy;
        private DevExpress.Xpo.Metadata.XPMemberInfo stavKodMemmber;
        protected DevExpress.Xpo.Metadata.XPMemberInfo stavMemmber;
        public abstract bool LzePrejitDoStavu(S stav, T data);

        public abstract bool JeStavStartWorkflow(S stav);

        protected abstract bool ExistujeSipka(S zeStavu, S doStavu);
        public bool CanPersist
        {
            get { return false; }
        }

        void IAXWorkflow.Run(AXDataObject data)
        {
            if (data is T)
            {
                SpustWorkflow((T)data);
            }


            // Cleared even when data is not a T, so nothing from one object leaks into the next
            // run.
            stavKodMemmber = null;
            stavMemmber = null;
            Prubeh = null;
            Stavy = null;
        }

        /// <summary>
        /// For an S, returns the value of the code member (by default "Nazev") as text; returns
        /// null for null, and ToString for anything else.
        /// </summary>
        public virtual string DejKodStavu(object stav)
        {
            if (stav is S)
            {
                return stavKodMemmber.GetValue(stav)?.ToString();

            }
            else
            {
                if (stav == null)
                {
                    return null;
                }
                else
                {
                    return stav.ToString();
                }
            }
        }

        protected virtual bool PriSpousteni(T data)
        {
            return true;
        }

        public virtual void PriVstupuDoStavu(S stav, bool opakovanyVstup)
        {
        }

        public void OdeslatEmailPriStavu(T data, string predmet,string nazevReportuTela,string nazevReportuPrilohy)
        {
        }

        public void OdeslatEmailPriStavu(T data,String prijemci,String predmet, string nazevReportuTela, string nazevReportuPrilohy)
        {
            // Sender is the first comma-separated entry of the SMTP sender setting. The message is
            // only built in the data's session, marked for the SMTP gateway and linked to data.
            EmailovaZprava msg = new EmailovaZprava(data.Session)
            {
                Odesilatel = SupervisorKlasikCore.Nastaveni.EmailOdesilateleSMTP?.Split(',').FirstOrDefault(),
                Prijemci = prijemci,
                Nazev = predmet,
                ZobrazovatVKalendari=false,
                Priorita=Aktivita.PrioritaEnum.Nizká,
                OdeslatPresSMTPBranu=true,
                VazbaNaDokladSestavaPriloha=nazevReportuPrilohy,
            };
            msg.Telo = AplikaceHelperCore.Implementace.VyexportujTeloEmailuDoHtml(data, nazevReportuTela);
            msg.PridejVazbuNaObjekt(data);
        }

        /// <summary>
        /// Returns false, which ends the run, when the PriSpousteni hook refuses or the session
        /// holds no S objects.
        /// </summary>
        private bool PredSpustenim(T data)
        {
            var nazevWF = AXExtensionsCore.GetLocalName(this.GetType());
            // Instances are matched by Definice equal to the local name of the concrete workflow
            // type; a new one is created when none exists.
            var wf = data.GUID.Procesy.FirstOrDefault(x => x.Definice == nazevWF);
            if (wf == null)
            {
                wf = new InstanceWorkflow(data.Session)
                {
                    Definice = nazevWF,Objekt = data.GUID
                };
            }
            Prubeh = wf.Prubeh;

            // The state member is the first persistent member of the data class whose type is
            // exactly S.
            stavMemmber = data.ClassInfo.Members.FirstOrDefault(x => x.IsPersistent && x.MemberType == typeof(S));
            stavKodMemmber = stavMemmber.ReferenceType.Members.Where(x => x.Name == DejPropertyKoduStavu()).FirstOrDefault();


            Stavy = new XPCollection<S>(data.Session);

            return PriSpousteni(data) && Stavy.Any();
        }

        private void SpustWorkflow(T data)
        {
            if (!PredSpustenim(data))
            {
                return;
            }

            S zeStavu = DejAktualniStav(data);

            // If the current state (possibly null) is not allowed, the walk restarts from the
            // first state accepted by JeStavStartWorkflow, or from null when none is.
            if (!LzePrejitDoStavu(zeStavu,data))
            {
                zeStavu = Stavy.FirstOrDefault(x => JeStavStartWorkflow(x));
            }

            ProjdiCestyWorkflow(data, zeStavu);

        }

        public virtual int PoradiProchazeniStavu(S stav)
        {
            return 0;
        }

        /// <summary>
        /// Returns true when it stops on a null state or on a state already logged in this run, and
        /// false otherwise. For example, with arrows A→B and B→A starting from A, it sets B and
        /// logs it, then sets A and logs it, then finds B already logged. The A entry is deleted,
        /// but the object's state stays A.
        /// </summary>
        private bool ProjdiCestyWorkflow(T data, S zeStavu)
        {
            // OrderBy is stable, so with the default order of 0 the states keep the collection
            // order.
            foreach (S s in Stavy.OrderBy(x => PoradiProchazeniStavu(x)))
            {

                if (zeStavu == s)
                {
                    continue;
                }

                if (!ExistujeSipka(zeStavu, s))
                {
                    continue;
                }
              
                if(!LzePrejitDoStavu(s,data))
                {
                    continue;
                }

                // A null or already-logged target ends the whole search at once instead of trying
                // the next state.
                if (s != null && !Prubeh.Any(x => x.IsNew && x.Stav == DejKodStavu(s)))
                {

                    stavMemmber.SetValue(data, s);

                    // Each state is logged before moving on; the entry is dropped when the next
                    // step reaches a state already logged in this run.
                    var zaznam = new PrubehInstanceWorkFlow(data.Session) { Stav = DejKodStavu(s) };
                    Prubeh.Add(zaznam);
                    if (ProjdiCestyWorkflow(data, s))
                    {
                        Prubeh.Remove(zaznam);
                        data.Session.Delete(zaznam);
                    }

                    // Only the first eligible target in traversal order is followed from each
                    // state.
                    break;
                }
                else
                {
                    return true;
                }

            }
            return false;

        }

        protected virtual S DejAktualniStav(T data)
        {
            return stavMemmber.GetValue(data) as S;
        }





        /// <summary>
        /// Name of the member of S whose value serves as the state code in the log; override to use
        /// another member.
        /// </summary>
        public virtual string DejPropertyKoduStavu()
        {
            return "Nazev";
        }

       
    }
}
