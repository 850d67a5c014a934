/*
 * Restricts objects of type T to production orders taken from the calling form, widened with their
 * sub-orders. DejFiltrVazby gets the keys from DejZakazkyVolajiciho, which reads either the form's
 * selection or its focused object. For a selection, DejPodzakazky widens the keys through an XPO
 * query. The filter is then applied to the first persistent member of T typed Zakazka.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Torravio.Framework;
using Torravio.Framework.Application;
using DevExpress.Data.Filtering;
using DevExpress.Xpo;

namespace Alvilia.Aplikace
{
    public abstract class AkceZakazekBase<T> : PojmenovanaAkceVazby<T>
        where T : DatovyObjekt
    {
        protected IEnumerable<int> DejZakazkyVolajiciho(bool excludeMe = false)
        {
            if (base.Creator?.Form is IAXDataSelectionProvider)
            {
                // Selected keys are cast to int and expanded; e.g. selecting 5, with child 7 and
                // grandchild 9, gives 5, 7, 9, or only 7, 9 with excludeMe.
                return DejPodzakazky(((IAXDataSelectionProvider)base.Creator.Form).SelectedDataObjects.Select(x => x.Key).Cast<int>(), excludeMe);
            }
            else if (base.Creator?.Form is IAXFocusedDataProvider)
            {
                // A focused object gives only its own key, without sub-orders and regardless of
                // excludeMe.
                return new int[] { (int)((IAXFocusedDataProvider)base.Creator.Form).FocusedDataObject.Key };
            }
            return new int[] { };
        }

        private IEnumerable<int> DejPodzakazky(IEnumerable<int> zakazky, bool excludeMe = false)
        {
            // Without an XPO session the keys come back unchanged, and a null or empty list skips
            // the query.
            var session = (DevExpress.Xpo.Session)base.Creator.Form?.DataSpace;
            if (session != null)
            {
                if (zakazky?.Any() == true)
                {
                    if (excludeMe)
                    {
                        // Only two Parent levels are matched, so deeper descendants are not
                        // included.
                        zakazky = session.Query<Zakazka>().Where(x => zakazky.Contains(x.Parent.Oid) || zakazky.Contains(x.Parent.Parent.Oid)).Select(x => x.Oid).ToArray();
                    }
                    else
                    {
                        zakazky = zakazky.Union(session.Query<Zakazka>().Where(x => zakazky.Contains(x.Parent.Oid) || zakazky.Contains(x.Parent.Parent.Oid)).Select(x => x.Oid).ToArray());
                    }
                }
            }

            return zakazky;
        }

        /// <summary>
        /// Metadata is looked up on every access; the result is null when T has no metadata or no
        /// persistent Zakazka member.
        /// </summary>
        private string zakazkaMember
        {
            get
            {
                AXMetadata metadata = SupervisorCore.GetMetadata(typeof(T));
                if (metadata == null) return null;

                return metadata.Members.Values.FirstOrDefault(x => x.IsPersistent && x.MemberType == typeof(Zakazka))?.Name;
            }
        }

        public override CriteriaOperator DejFiltrVazby()
        {
            // nabidnu zakazky volajici ulohy a vsechny jejich podzakazky a taky jejich podzakazky
            IEnumerable<int> zakazky = this.DejZakazkyVolajiciho();
            if (zakazkaMember != null && zakazky.Any())
                return new InOperator(zakazkaMember, zakazky);
            // Returns null rather than a criterion when there is no order member or no keys.
            return null;
        }

        protected AkceZakazekBase() : base() { }
    }
}
