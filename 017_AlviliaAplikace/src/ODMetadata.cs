/*
 * Supplies metadata for ObjednavkaDosla documents: PravniSubjektJmeno is captioned "Název
 * odběratele", every other property's caption comes from the base class, and ObjednavkaDosla is
 * the only assignable data type.
 */
using Torravio.Framework;
using DevExpress.Xpo;
using System;
using System.Collections.Generic;

namespace Alvilia.Aplikace;

[AXProxy(typeof(ObjednavkaDosla))]
public class ODMetadata : DokladMetadataBase<ObjednavkaDosla>
{
    public override PopisNazvu DejNazvyClenuDat(string propertyName)
    {
        if (propertyName == nameof(ObjednavkaDosla.PravniSubjektJmeno))
        {
            return (PopisNazvu)"Název odběratele";
        }
        return base.DejNazvyClenuDat(propertyName);
    }

    public override IList<Type> GetAssignableDataTypes(string propertyName = null)
    {
        return new List<Type>() { typeof(ObjednavkaDosla) };

    }
}
