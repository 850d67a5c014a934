/*
 * Computes data rights for invoice lines. When the line's invoice falls in a closed VAT month,
 * every member except Text, including a request with no member name, is limited to
 * RightEnum.Zobrazit. Text, and lines in open periods, get whatever the base class grants.
 */
using Torravio.Framework;

namespace Alvilia.Aplikace;

/// <summary>
/// Třída pro práva k řádkům vystavených faktur.
/// </summary>
[AXProxy(new System.Type[] { typeof(RadekFakturyVystavene) })]
public class RadekFakturyVystaveneRights : PravaKDatum
{
    public RadekFakturyVystaveneRights(AXSpace dataSpace)
        : base(dataSpace)
    {
    }

    protected override RightEnum GetDataRightEnum(string? propertyName = null, object? data = null)
    {
        RadekFakturyVystavene? radek = data as RadekFakturyVystavene;
        // A line without an invoice counts as open, because the null result of ?. falls back to
        // false.
        if (radek != null && (radek.Faktura?.JeUzavrenMesicDPH ?? false))
        {
            if (!JePovolenaZmenaRadkuVUzavrenemObdobiDPH(propertyName))
            {
                return RightEnum.Zobrazit;
            }
            return base.GetDataRightEnum(propertyName, data);
        }
        return base.GetDataRightEnum(propertyName, data);
    }

    internal static bool JePovolenaZmenaRadkuVUzavrenemObdobiDPH(string? propertyName)
    {
        return propertyName == "Text";
    }
}
