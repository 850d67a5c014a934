/*
 * Adds password menu actions for users and server access records, and sorts bank-account TypABO
 * choices under Czech culture rules. Both menu behaviours hand the base menu list to PridejHeslo
 * and return that same list. For bank accounts, the TypABO lookup and the TypABO combo share one
 * case-insensitive Czech comparer. The lookup sorts by each value's ToString text. The combo sorts
 * by each enum member's Description attribute and falls back to the member name.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using System.IO;
using Torravio.Framework;
using Torravio.Framework.Application;
using System.Collections;
using DevExpress.XtraEditors;
using System.Linq.Expressions;
using System.Reflection;
using DevExpress.Xpo.DB;
using DevExpress.Xpo;
using DevExpress.Data.Filtering;

namespace Alvilia.Aplikace
{
    [Torravio.Framework.AXProxy(typeof(Uzivatel))]
    public class ChovaniUzivatele : ChovaniDatVAplikaci
    {

        /// <summary>
        /// PridejHeslo receives the very list the base returned, so whatever it adds ends up in the
        /// returned menu.
        /// </summary>
        public override List<AXMenuItem> DejMenuAkci(IAXInteractive proPrvek)
        {
            var seznam = base.DejMenuAkci(proPrvek);
            PridejHeslo(seznam, proPrvek);
            return seznam;
        }

    }

    [Torravio.Framework.AXProxy(typeof(PristupoveUdajeServer))]
    public class ChovaniPristupoveUdajeServer : ChovaniDatVAplikaci
    {

        public override List<AXMenuItem> DejMenuAkci(IAXInteractive proPrvek)
        {
            var seznam = base.DejMenuAkci(proPrvek);
            PridejHeslo(seznam, proPrvek);
            return seznam;
        }

    }

    [Torravio.Framework.AXProxy(typeof(BankovniUcet))]
    public class ChovaniBankovnihoUctu : ChovaniDatVAplikaci
    {
        public override Torravio.Framework.AXLookupInfoBase DefinujInfoHledacku(Torravio.Framework.IAXInteractive proPrvek, string jakoClen, Torravio.Framework.IAXDataDescription data)
        {
            // Only TypABO gets the sorted lookup; every other member keeps the base lookup
            // definition.
            if (jakoClen == "TypABO")
            {
                return new AbecedneRazenyTypAboHledacekInfo(proPrvek);
            }
            return base.DefinujInfoHledacku(proPrvek, jakoClen, data);
        }

        /// <summary>
        /// The true argument makes comparisons ignore case. Under cs-CZ rules, 'Č' sorts right
        /// after 'C' rather than after 'Z', as it would in an ordinal comparison.
        /// </summary>
        private static readonly StringComparer CeskeRazeni =
            StringComparer.Create(System.Globalization.CultureInfo.GetCultureInfo("cs-CZ"), true);

        private sealed class AbecedneRazenyTypAboHledacekInfo : Torravio.Framework.AXCheckedEnumLookupInfo
        {
            public AbecedneRazenyTypAboHledacekInfo(Torravio.Framework.IAXInteractive proPrvek)
                : base(proPrvek) { }

            public override IList GetDataList(object data = null, string filter = null, int topReturnedRecords = 50)
            {
                // Sorts only the list the base returns for these arguments. OrderBy is stable, so
                // values with equal text keep their base order.
                return base.GetDataList(data, filter, topReturnedRecords)
                    .Cast<object>()
                    .OrderBy(hodnota => hodnota.ToString(), CeskeRazeni)
                    .ToList();
            }
        }

        public override IList DejPolozkyCombo(AXComboColumn proSloupec)
        {
            if (proSloupec.FieldName == "TypABO")
            {
                // Builds the combo from every TypABOEnum value rather than from the base list.
                return Enum.GetValues(typeof(TypABOEnum))
                    .Cast<TypABOEnum>()
                    .OrderBy(DejPopisTypuAbo, CeskeRazeni)
                    .ToList();
            }
            return base.DejPolozkyCombo(proSloupec);
        }

        private static string DejPopisTypuAbo(TypABOEnum typAbo)
        {
            // A value with no field of that name, such as an undefined number, gives null here and
            // so no attribute.
            var polozka = typeof(TypABOEnum).GetField(typAbo.ToString());
            var popis = (polozka == null)
                ? null
                : Attribute.GetCustomAttribute(polozka, typeof(System.ComponentModel.DescriptionAttribute))
                    as System.ComponentModel.DescriptionAttribute;
            // Without a Description, the member name itself becomes the sort key.
            return popis?.Description ?? typAbo.ToString();
        }
    }
}
