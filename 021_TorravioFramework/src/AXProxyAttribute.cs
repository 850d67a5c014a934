/*
 * Marks a class for proxy registration and names the types it serves; DataType is the first.
 */
using System;
using DevExpress.Xpo.Metadata;
using Torravio;

namespace Torravio.Framework;

public class AXProxyAttribute : AXTypeAttribute
{
    public string Name;
    public Type DataType => Types[0];

    public AXProxyAttribute() : base()
    {
    }

    public AXProxyAttribute(params Type[] types) : base(types)
    {
        Types = types;
    }
}
