/*
 * Limits a user's access to numbered documents by number series (Rada), using the entries of the
 * logged-in user's role. GetDataTypeCriteria builds a list filter over every type assignable to
 * DataType, while GetConfiguredDataRight checks one object's series against the role's per-year
 * series predicate.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using DevExpress.Xpo;
using DevExpress.Data.Filtering;
using DevExpress.Data.Filtering.Helpers;
using Torravio.Framework;

namespace Alvilia.Aplikace
{
    public abstract class PravaKBlokovanemuCisluDokladu : PravaKDatum
    {
        protected PravaKBlokovanemuCisluDokladu(AXSpace dataSpace) : base(dataSpace) { }

        protected override CriteriaOperator GetDataTypeCriteria()
        {
            IList<Type> typesToFilter = SupervisorCore.GetMetadata(DataType).GetAssignableDataTypes();
            CriteriaOperator criteria = null;

            foreach (var type in typesToFilter)
            {
                var datatypeoid = SupervisorKlasikCore.DejKlicDataInfa(type);

                // With a default series right of No the role acts as an allow list: an entry
                // without Rada returns the base criteria at once, dropping parts built for earlier
                // types; otherwise granted series are ORed in, e.g. series 5 and 7 give Rada.Oid
                // In (5,7) And base, and a type with none adds 0=1, matching nothing.
                if (Role.RolePrihlasenehouzivatele.VychoziPravoKRadam == RightEnum.No)
                {
                    if (Role.RolePrihlasenehouzivatele.PravaKDatum.Any(x => x.Data.Oid == datatypeoid && x.Rada == null && x.Prava != RightEnum.No))
                        return GetBaseTypeCriteria();

                    List<int> blokovaneRady = Role.RolePrihlasenehouzivatele.PravaKDatum.Where(x => x.Data.Oid == datatypeoid && x.Rada != null && x.Prava != RightEnum.No).Select(x => x.Rada.Oid).ToList();

                    if (blokovaneRady.Any())
                        criteria |= new InOperator("Rada.Oid", blokovaneRady) & GetBaseTypeCriteria();
                    else
                        criteria |= CriteriaOperator.Parse("0=1");
                }
                else
                {
                    List<int> blokovaneRady = Role.RolePrihlasenehouzivatele.PravaKDatum.Where(x => x.Data.Oid == datatypeoid && x.Rada != null && x.Prava == RightEnum.No).Select(x => x.Rada.Oid).ToList();

                    // Otherwise series set to No are excluded and the parts are ANDed; the initial
                    // null criteria is ignored when DevExpress operators combine it.
                    if (blokovaneRady.Any())
                        criteria &= new InOperator("Rada.Oid", blokovaneRady).Not() & GetBaseTypeCriteria();
                    else
                        criteria &= GetBaseTypeCriteria();
                }
            }
            
            return criteria;
        }

        protected override ActionResult GetConfiguredDataRight(RightEnum rightType, string propertyName, object data)
        {
            if (data is IBlokovaneCislo blokovaneCislo)
            {
                if (blokovaneCislo.Rada?.UcetniRok != null && propertyName == null)
                {
                    // Update maps to Oprava, Create to Zalozeni, and any other right to Zobrazeni.
                    TypPraceSDatyEnum? typPrace = rightType == RightEnum.Update ? TypPraceSDatyEnum.Oprava : rightType == RightEnum.Create ? TypPraceSDatyEnum.Zalozeni : TypPraceSDatyEnum.Zobrazeni;

                    if (!Role.RolePrihlasenehouzivatele.DejCriteriaProRady(data.GetType(), blokovaneCislo.Rada.UcetniRok.Oid, typPrace).Invoke(blokovaneCislo.Rada))
                        return new ActionResult(false, "Nedostatečná práva k řadě " + blokovaneCislo.Rada.ThisString);
                    else
                        return null;
                }
            }

            return base.GetConfiguredDataRight(rightType, propertyName, data);
        }

        public virtual ActionResult PravoPoriditDoRady(RadaDokladu rada)
        {
            // Allows every series; returning true needs an implicit conversion from bool to
            // ActionResult.
            return true;
        }

    }
}
