/*
 * Specialises AXStateMachine for state objects that carry a persistent value of enum type E. When
 * a run starts, it finds that member on the state class and passes its value, together with the
 * state, to the subclass hooks for permission and arrows.
 */
using System;
using System.Linq;

namespace Alvilia.Aplikace.Workflow
{
    public abstract class AXEnumStateMachine<T, S,E> : AXStateMachine<T, S> where T : DatovyObjekt where S : DatovyObjekt
    {
        private DevExpress.Xpo.Metadata.XPMemberInfo enumMember;
        public abstract bool LzePrejitDoStavu(S stav, E s, T data);


        protected abstract bool ExistujeSipka(S S1, E s1, S S2, E s2);

        protected override bool PriSpousteni(T data)
        {
            // stavMemmber is set by the base class just before this hook runs. Returning false
            // when E is not an enum makes the base stop the run.
            enumMember = stavMemmber.ReferenceType.Members.Where(x => x.IsPersistent && x.MemberType == typeof(E)).FirstOrDefault();
            return typeof(E).IsEnum;
        }

        protected virtual E VychoziStav
        {
            get
            {
                // The first enum value whose integer is negative, in enum value order; with none,
                // it is default(E), the value with integer 0. For example, with enum { Novy = -1,
                // Hotovo = 1 } the result is Novy.
                return Enum.GetValues(typeof(E)).Cast<E>().Where(x => Convert.ToInt32(x) < 0).FirstOrDefault();
            }

        }

        public override bool JeStavStartWorkflow(S stav)
        {
            return Equals(enumMember.GetValue(stav), VychoziStav);
        }

        /// <summary>
        /// A missing state counts as the start value, so a null current or target state still
        /// reaches the subclass hooks with a usable enum.
        /// </summary>
        private E dejE(S stav)
        {
            if (stav == null)
            {
                return VychoziStav;
            }
            return (E)enumMember.GetValue(stav);
        }
        public override bool LzePrejitDoStavu(S stav, T data)
        {
            return LzePrejitDoStavu(stav, dejE(stav), data);
        }

        protected override bool ExistujeSipka(S zeStavu, S doStavu)
        {
            return ExistujeSipka(zeStavu, dejE(zeStavu), doStavu, dejE(doStavu));
        }
    }
}
