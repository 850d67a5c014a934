/*
 * Metadata proxy for VyrobniPrikaz. Its assignable data types are fixed to that single type,
 * whatever property name is passed. Each call builds a new list.
 */
using Torravio.Framework;
using DevExpress.Xpo;
using System;
using System.Collections.Generic;

namespace Alvilia.Aplikace
{
    [AXProxy(typeof(VyrobniPrikaz))]
    public class VPMetadata : DokladMetadataBase<VyrobniPrikaz>
    {
        public override IList<Type> GetAssignableDataTypes(string propertyName = null)
        {
            List<Type> result = new List<Type>();
            result.Add(typeof(VyrobniPrikaz));
            return result;
        }
    }
}
