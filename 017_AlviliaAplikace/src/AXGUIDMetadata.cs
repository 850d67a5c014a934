/*
 * Gives display metadata for AXGUID: the image name comes from the record's ObrazekTypu, or from
 * the linked Objekt's ObrazekTypu for a VazbaAktivityNaGUID row, and keywords come from
 * KlicovaSlova.
 */
using Torravio.Framework;
namespace Alvilia.Aplikace;

[AXProxyAttribute(typeof(AXGUID))]
public class AXGUIDMetadata : Metadata
{
    public AXGUIDMetadata() : base(typeof(AXGUID))
    {
    }

    public override string GetImageName(string propertyName = null, IAXDataDescription data = null)
    {
        if (data?.DataType == typeof(AXGUID))
        {
            return data.GetValue<string>("ObrazekTypu");
        }
        if (data?.DataType == typeof(VazbaAktivityNaGUID))
        {
            return data.GetValue<string>("Objekt.ObrazekTypu");
        }
        return base.GetImageName(propertyName, data);
    }

    public override string KeywordsProperty
    {
        get
        {
            return "KlicovaSlova";
        }
    }
}
