/*
 * Access-rights class for AXGUID that adds nothing to AXDataRight.
 */
using Torravio.Framework;

namespace Alvilia.Aplikace;

[AXProxyAttribute(typeof(AXGUID))]
public class AXGUIDPrava : AXDataRight
{
    public AXGUIDPrava(AXSpace dataSpace) : base(dataSpace)
    {
    }
}
