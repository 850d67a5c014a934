/*
 * Runs a simpler workflow over a data object of type T with a state reference of type S.
 * PriSpousteni fills the shared fields: the history log of the InstanceWorkflow matched by local
 * type name, the state member, the code member and all S objects. The walk then starts from the
 * object's current state. Unlike AXStateMachine, there are no permission or start-state checks,
 * and exceptions are logged as warnings rather than propagated. The shared fields are cleared
 * after every run.
 */
using System;
using System.Linq;
using DevExpress.Xpo;
using Torravio.Framework;

namespace Alvilia.Aplikace.Workflow
{
    public abstract class AXWorkflow<T, S> : IAXWorkflow where T : DatovyObjekt where S : DatovyObjekt
    {
        private DevExpress.Xpo.XPCollection<PrubehInstanceWorkFlow> Prubeh;
        private DevExpress.Xpo.XPCollection<S> Stavy;
        private DevExpress.Xpo.Metadata.XPMemberInfo stavKodMemmber;
        private DevExpress.Xpo.Metadata.XPMemberInfo stavMemmber;

        protected abstract bool ExistujeSipka(T data,S zeStavu, S doStavu);
        public bool CanPersist
        {
            get { return false; }
        }

        void IAXWorkflow.Run(AXDataObject data)
        {
            // Any exception from the run is logged at Warning severity and swallowed; the fields
            // below are cleared either way.
            try
            {

                if (data is T)
                {
                    SpustWorkflow((T)data);
                }
            }
            catch (Exception ex)
            {
                SupervisorCore.LogException(ex, LogSeverityEnum.Warning);
            }

            stavKodMemmber = null;
            stavMemmber = null;
            Prubeh = null;
            Stavy = null;

        }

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

        /// <summary>
        /// Sets up every field the walk uses, so an override must call the base version before the
        /// walk starts.
        /// </summary>
        protected virtual void PriSpousteni(T data)
        {
         
            var nazevWF = this.GetType().GetLocalName();
            
            var wf = data.GUID.Procesy.FirstOrDefault(x => x.Definice == nazevWF);
            if (wf == null)
            {
                wf = new InstanceWorkflow(data.Session)
                {
                    Definice = nazevWF,Objekt = data.GUID
                };
            }
            Prubeh = wf.Prubeh;

            stavMemmber = data.ClassInfo.Members.FirstOrDefault(x => x.IsPersistent && x.MemberType == typeof(S));
            stavKodMemmber = stavMemmber.ReferenceType.Members.Where(x => x.Name == DejPropertyKoduStavu()).FirstOrDefault();


            Stavy = new XPCollection<S>(data.Session);
        }

        private void SpustWorkflow(T data)
        {
            PriSpousteni(data);

            S zeStavu = DejPocatecniStav(data);

            ProjdiCestyWorkflow(data, zeStavu);

        }

        /// <summary>
        /// After a recursive call returns, the loop goes on with the other targets of the same
        /// state, so several branches may be walked, and the object ends in the last state set.
        /// There is no self check, so a state with an arrow to itself is logged once and then stops
        /// the walk.
        /// </summary>
        private void ProjdiCestyWorkflow(T data, S zeStavu)
        {
            foreach (S s in Stavy)
            {
                if (ExistujeSipka(data,zeStavu, s))
                {
                    // Each state is logged at most once per run; reaching a logged or null target
                    // returns at once, which ends the walk on cycles.
                    if (s != null && !Prubeh.Any(x => x.IsNew && x.Stav == DejKodStavu(s)))
                    {
                        Prubeh.Add(new PrubehInstanceWorkFlow(data.Session) { Stav = DejKodStavu(s) });
                        stavMemmber.SetValue(data, s);
                        ProjdiCestyWorkflow(data, s);
                    }
                    else
                    {
                        return;
                    }

                }

            }

        }

        /// <summary>
        /// The current state read through the state member; null when it is unset or not an S.
        /// </summary>
        protected virtual S DejPocatecniStav(T data)
        {
            return stavMemmber.GetValue(data) as S;
        }





        public virtual string DejPropertyKoduStavu()
        {
            return "Nazev";
        }

       
    }
}
