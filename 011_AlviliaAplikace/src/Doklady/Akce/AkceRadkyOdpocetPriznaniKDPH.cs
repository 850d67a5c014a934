/*
 * Builds a criterion selecting RadekPriznaniKDPH rows whose PriznaniKDPH is among the selected
 * keys and whose SkupinaDPH has JeOdpocet true; the & operator joins both as AND.
 */
using System.Linq.Expressions;
using DevExpress.Data.Filtering;
using DevExpress.Xpo;
using Alvilia.Aplikace.Core;
using Torravio.Framework;

namespace Alvilia.Aplikace.Doklady.Akce
{   
    [AXProxy]
    public class AkceRadkyOdpocetPriznaniKDPH :  PojmenovanaAkceVazby<RadekPriznaniKDPH>
    {
        public override CriteriaOperator DejFiltrVazby()
        {
            return new InOperator("PriznaniKDPH", DejKliceVybranychDatVolajicihoPrvku()) & new BinaryOperator("SkupinaDPH.JeOdpocet", true);
        }       
    }    
}
