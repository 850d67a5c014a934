/*
 * Decides rights per property on Zakazka. The listed cost and hour properties are read-only for
 * everyone, and administrators get full rights on everything else. Other users get no rights on
 * CenaPlan and can only read the name of a sub-order.
 */
using Torravio.Framework;
using DevExpress.Data.Filtering;
using DevExpress.Xpo;

namespace Alvilia.Aplikace;

[AXProxy(typeof(Zakazka))]
public class ZakazkaRights : PravaKDatum
{
    public ZakazkaRights(AXSpace dataSpace) : base(dataSpace)
    {
    }

    public override CriteriaOperator GetTypeCriteria()
    {
        CriteriaOperator typeCriteria = base.GetTypeCriteria();

        return typeCriteria;
    }

    protected override RightEnum GetDataRightEnum(string propertyName = null, object data = null)
    {
        // These checks come before the admin test, so even administrators cannot edit these
        // properties.
        if (propertyName == "CenaKalkulacePrace" || propertyName == "CenaKalkulaceSluzby" || (propertyName == "HodinPlan" || propertyName == "HodinSkutecnost") || propertyName == "CenaSkutecnostNaklad")
            return RightEnum.Read;
        if (Uzivatel.PrihlasenehyUzivatel.IsAdmin)
            return RightEnum.All;
        if (data != null && (data is Zakazka))
        {
            Zakazka zakazka = (Zakazka)data;

            if (propertyName == "CenaPlan")
                return RightEnum.None;
            // Neither the handler nor anyone else renames a sub-order.
            if (propertyName == "Nazev" && zakazka.Parent != null)
                return RightEnum.Read;
        }
        // Any other property, and any call where data is null or not a Zakazka, gets full rights.
        return RightEnum.All;
    }
}
