/*
 * Grants edit rights on DetailBankovniTransakce rows, except that the VAT fields follow JeDPH and
 * PolozkaSalda follows JeUhradaSalda.
 */
using Torravio.Framework;

namespace Alvilia.Aplikace;

[AXProxy(typeof(DetailBankovniTransakce))]
public class DetailBankovniTransakceRights : PravaKDatum
{
    public DetailBankovniTransakceRights(AXSpace dataSpace) : base(dataSpace)
    {
    }

    protected override RightEnum GetDataRightEnum(string? propertyName = null, object? data = null)
    {
        if (data is DetailBankovniTransakce transakce)
        {
            // nameof keeps these checks in step if a property is renamed.
            if (propertyName == nameof(DetailBankovniTransakce.Zaklad)
                || propertyName == nameof(DetailBankovniTransakce.DPHOdpocet)
                || propertyName == nameof(DetailBankovniTransakce.DPHPovinnost)
                || propertyName == nameof(DetailBankovniTransakce.SkupinaDPH))
            {
                return transakce.JeDPH ? RightEnum.Edit : RightEnum.View;
            }

            if (propertyName == nameof(DetailBankovniTransakce.PolozkaSalda))
            {
                return transakce.JeUhradaSalda ? RightEnum.Edit : RightEnum.View;
            }
        }

        // Any other property, a null property name or data of another type is editable.
        return RightEnum.Edit;
    }
}
