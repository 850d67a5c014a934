/*
 * Rule collection in type mode whose GetRule builds a fresh rule through a constructor taking the
 * AXSpace and stamps it with the data type.
 */
using DevExpress.Xpo.Metadata;
using System;
using DevExpress.Data.Filtering;
using DevExpress.Xpo;
using Newtonsoft.Json.Serialization;

namespace Torravio.Framework;

public class AXProxyRulesCollection<T> : AXProxyCollection<T>, IAXProxyRulesCollection where T : class, IAXRule
{
    public AXProxyRulesCollection(AXProxy proxy, Func<Type, bool> typesPicker) : base(proxy, typesPicker)
    {
    }

    public U GetRule<U>(Type forType, AXSpace space, Type datatype = null) where U : IAXRule
    {
        if (forType != null)
            if (dictOfTypes.TryGetValue(AXExtensionsCore.GetKeyName(forType), out var type))
            {
                try
                {
                    if (Activator.CreateInstance(type, space) is U u)
                    {
                        u.DataType = datatype ?? forType;
                        return u;
                    }
                }
                catch (Exception e)
                {
                    // Construction failures are logged and the method falls through to default.
                    SupervisorCore.LogException(e, LogSeverityEnum.High);
                }
            }
            else
            {
                // With no rule for forType, retries with the XPO persistent base class and passes
                // forType as datatype: for Invoice : Document with only a Document rule, the
                // Document rule comes back with DataType Invoice.
                XPClassInfo info = space.Session.GetClassInfo(forType);
                if (info != null && info.PersistentBaseClass != null)
                {
                    return this.GetRule<U>(info.PersistentBaseClass.ClassType, space, forType);
                }
            }

        return default(U);
    }
}
