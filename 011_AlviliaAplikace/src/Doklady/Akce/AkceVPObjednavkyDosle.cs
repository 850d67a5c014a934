/*
 * Finds PozadavekNaProdukt rows on the Strana 1 side of any VyrobniPrikaz whose ObjednavkaDosla is
 * among the selected keys.
 */
using System;
using System.Linq;
using Torravio.Framework;
using DevExpress.Data.Filtering;

namespace Alvilia.Aplikace.Doklady.Akce
{
    [AXProxy]
    public class AkceVPObjednavkyDosle : PojmenovanaAkceVazby<PozadavekNaProdukt>
    {
        public override CriteriaOperator DejFiltrVazby()
        {
            // OfType<int> drops keys that are not int, and the lookup runs in the form's DataSpace
            // instead of a new session.
            var oids = DejKliceVybranychDatVolajicihoPrvku().OfType<int>().ToArray();
            var t = base.Creator.Form.DataSpace.Query<Alvilia.Aplikace.VyrobniPrikaz>()
               .Where(x => oids.Contains(x.ObjednavkaDosla.Oid))
               .Select(x => x.Oid).ToArray();
            return new InOperator("Doklad.Oid", t) & new BinaryOperator("Strana", 1);
        }
    }
}
