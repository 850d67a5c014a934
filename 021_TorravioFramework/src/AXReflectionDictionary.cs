/*
 * XPO ReflectionDictionary subclass whose CreateClassInfo and QueryClassInfo overrides only
 * forward to the base implementation.
 */
using System;
using DevExpress.Xpo.Metadata;

namespace Torravio.Framework;

public class AXReflectionDictionary : ReflectionDictionary
{
    protected override XPClassInfo CreateClassInfo(Type classType)
    {
        return base.CreateClassInfo(classType);
    }

    public override XPClassInfo QueryClassInfo(Type classType)
    {
        return base.QueryClassInfo(classType);
    }
}
