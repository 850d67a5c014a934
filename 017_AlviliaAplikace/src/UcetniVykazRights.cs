/*
 * Sets per-property access rights for UcetniVykaz objects. Until DatumSestaveni has a value, eight
 * listed properties are fully editable and every other property is read-only. Once it has a value,
 * only DatumSestaveni stays editable. Poznamka, calls without a property name and data of any
 * other type fall back to the base rights.
 */
using Torravio.Framework;
using DevExpress.Xpo;
using System;
using System.Linq;

namespace Alvilia.Aplikace
{
    [AXProxy(typeof(UcetniVykaz))]
    internal class UcetniVykazRights : PravaKDatum
    {
        public UcetniVykazRights(AXSpace dataSpace)
            : base(dataSpace)
        {
        }

        protected override RightEnum GetDataRightEnum(string propertyName = null, object data = null)
        {
            if (propertyName != null)
            {
                if (data is UcetniVykaz)
                {
                    System.Collections.Generic.List<string> list = new System.Collections.Generic.List<string>
                    {
                        "Definice",
                        "Rozsah",
                        "Zaokrouhleni",
                        "UcetniRok",
                        "MesicOd",
                        "MesicDo",
                        "Vykaz",
                        "ZvyraznitZaokrouhlenyUdaj"
                    };
                    // Poznamka skips both branches, so it always gets the base rights whatever
                    // DatumSestaveni holds.
                    if (propertyName != "Poznamka")
                    {
                        UcetniVykaz uv = data as UcetniVykaz;
                        // The list applies only while the report has no DatumSestaveni. Clearing
                        // that date makes the listed properties editable again.
                        if (!uv.DatumSestaveni.HasValue)
                        {
                            if (list.Contains(propertyName))
                            {
                                return RightEnum.All;
                            }
                            return RightEnum.Readable;
                        }
                        // After DatumSestaveni is set, it is the one editable property, so it is
                        // the only way back to an editable state.
                        if (propertyName == "DatumSestaveni")
                        {
                            return RightEnum.All;
                        }
                        return RightEnum.Readable;
                    }
                }
            }
            return base.GetDataRightEnum(propertyName, data);
        }
    }
}
