/*
 * Metadata for Nabidka documents that keeps the base behaviour except for reporting Nabidka as the
 * single assignable data type.
 */
using DevExpress.Xpo;
using System;
using System.Collections.Generic;
using Torravio.Framework;

namespace Alvilia.Aplikace;


[AXProxy(typeof(Nabidka))]
public class ODNabidka : DokladMetadataBase<Nabidka>
{
    public override IList<Type> GetAssignableDataTypes(string propertyName = null)
    {
        return new List<Type>() { typeof(Nabidka) };

    }
}
