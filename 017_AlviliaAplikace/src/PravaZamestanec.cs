/*
 * Decides access rights for Zamestnanec data. Any named property other than OsobniCislo, Osoba,
 * "ThisString" or a dotted path is refused when the logged-in user's role lacks PravoMzdy. Every
 * other request goes to the base PravaKDatum rules.
 */
namespace Alvilia.Aplikace
{
    using System;
    using System.Collections.Generic;
    using DevExpress.Data.Filtering;
    using DevExpress.Xpo;
    
    using Torravio.Framework;
    using Torravio.Model;

    [AXProxy(typeof(Zamestnanec))]
    public class PravaZamestanec : PravaKDatum
    {
        public PravaZamestanec(AXSpace dataSpace) : base(dataSpace)
        {
        }

        protected override RightEnum GetDataRightEnum(string propertyName = null, Object data = null)
        {
            // A null name, a dotted path or a listed name skips the wage check through the empty
            // block and gets the base result.
            if (propertyName == null || propertyName.Contains(".") ||
                new List<string> { nameof(Zamestnanec.OsobniCislo), nameof(Zamestnanec.Osoba), "ThisString" }.Contains(propertyName))
            {
            }
            else if (!Role.RolePrihlasenehouzivatele.PravoMzdy)
                return RightEnum.none;
            return base.GetDataRightEnum(propertyName, data);
        }


        public override CriteriaOperator GetTypeCriteria()
        {
            return base.GetTypeCriteria();
        }
    }
}
