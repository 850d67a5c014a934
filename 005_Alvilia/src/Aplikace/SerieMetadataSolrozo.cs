/*
 * Metadata proxy for Serie that keeps the base persistent aliases and adds one string alias,
 * kostra_protektoru, which evaluates the Cislo member.
 */
using Torravio.Framework;
using DevExpress.Xpo;
using System;
using System.Collections.Generic;

namespace Alvilia.Aplikace
{
    [AXProxy(typeof(Serie))]
    public class SerieMetadataSolrozo : Metadata<Serie>
    {
        public override List<PersistentAliasInfo> GetPersistentAliases()
        {
            List<PersistentAliasInfo> returnValue = base.GetPersistentAliases();
            // The format string has no placeholders, so string.Format returns "Cislo" unchanged as
            // the alias expression.
            returnValue.Add(new PersistentAliasInfo
            {
                Caption = "Kostra k protektoru",
                Name = "kostra_protektoru",
                Expression = string.Format("Cislo"),
                DataType = typeof(String)
            });
            return returnValue;
        }
    }
}
