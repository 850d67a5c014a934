/*
 * Offers the names of an enum type as checkable lookup items and writes a checked set back to a
 * bound object as one enum value. GetDataList pairs each name with its description text. SetValue
 * joins the checked names with commas, so Enum.Parse combines them into a flags value.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Reflection;
using DevExpress.Data.Filtering;


namespace Torravio.Framework {
    public class AXCheckedEnumLookupInfo : AXLookupInfoBase {

        /// <summary>
        /// konstruktor
        /// </summary>
        public AXCheckedEnumLookupInfo(IAXInteractive forControl) : base(forControl) {
            // EnumType is taken from the control only when it is an IAXDataProvider; otherwise it
            // stays null until set from outside.
            if (forControl is Torravio.Framework.Application.IAXDataProvider provider)
                EnumType = provider.DataType;
        }

        /// <summary>
        /// typ enumu
        /// </summary>
        public Type EnumType;


        /// <summary>
        /// vrací seznam dat jinak objekt lookupu
        /// </summary>
        public override IList GetDataList(object data = null, string filter = null, int topReturnedRecords = 50) {
            // Each item keeps the enum name as its value, so SetValue can parse it back; a type
            // that is not an enum yields null.
            if (EnumType.IsEnum)
                return EnumType.GetEnumNames().Select(x => new AXValue<string>(x, DejPopisEnumHodnoty(EnumType, x))).ToList();
            return null;
        }


        /// <summary>
        /// nastaví hodnotu
        /// </summary>
        /// <param name="value"></param>
        public override void SetValue(object data, string propertyName, object value) {
            if (data is IAXBindableObject && value is IEnumerable) {
                IList valueList = (IList)value;
                List<string> list = new List<string>();
                foreach (object t in valueList)
                    if (t != null && t is AXValue v && v.Value != null)
                        list.Add(v.Value.ToString());
                    else if (t is not AXValue && t != null) {
                        list.Add(t.ToString());
                    }
                // For example, checked names Read and Write give "Read,Write", which Enum.Parse
                // turns into the combined value; an empty list writes 0 instead.
                string enumHodnotyStr = list.Count == 0 ? null : list.Aggregate((x, y) => $"{x},{y}");
                if (string.IsNullOrWhiteSpace(enumHodnotyStr)) {
                    ((IAXBindableObject)data).SetValue(propertyName, 0);
                } else {
                    object enumValue = Enum.Parse(EnumType, enumHodnotyStr);
                    ((IAXBindableObject)data).SetValue(propertyName, enumValue);
                }
            }

        }


        private static string DejPopisEnumHodnoty(Type enumType, string enumName) {
            MemberInfo mi = enumType.GetMember(enumName).FirstOrDefault();
            // Falls back to the bare name when the member has no DescriptionAttribute.
            DescriptionAttribute? description = mi?.GetCustomAttribute<DescriptionAttribute>();
            string value = description?.Description ?? enumName;
            return value;
        }



    }
}
