/*
 * Supplies metadata for PohybProduktu: which document types a movement may belong to, and an extra
 * computed exchange-rate alias added to those from the base class.
 */
using System;
using Torravio.Framework;
using System.Collections.Generic;

namespace Alvilia.Aplikace
{
    [AXProxy(typeof(PohybProduktu))] // někdo (kompilátor) musí přečíst a jednoznačně přiřadit PohybProduktu
    public class PohybProduktuMetadata : Metadata<PohybProduktu>
    {
        public override IList<Type> GetAssignableDataTypes(string propertyName = null)
        {
            // The movement's document can be a receipt, a delivery note or an issue slip.
            return new List<Type> { typeof(Prijemka), typeof(DodaciList), typeof(Vydejka) };
        }

        public override List<PersistentAliasInfo> GetPersistentAliases()
        {
            var aliases = base.GetPersistentAliases();

            // With indirect quotation a rate of 25 becomes 1/25 = 0.04, otherwise it stays 25; a
            // rate of 0 becomes 1 in both modes, so the division never sees zero.
            string vyraz = "";
            if (SupervisorKlasikCore.Nastaveni.NeprimaKotace)
                vyraz = "iif(KurzMeny=0,1,1/KurzMeny)";
            else
                vyraz = "iif(KurzMeny=0,1,KurzMeny)";
            
            aliases.Add(new PersistentAliasInfo { Caption = "Kurz příma kotace", Name = "kurz_primakotace", Expression = vyraz, DataType = typeof(float) });

            return aliases;
        }
    }
}
