/*
 * Writes a checked set to a bound object's member as one text value: the text of each non-null
 * item is joined with a comma and a space, and an empty set stores null.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Torravio.Framework.Application;
using DevExpress.Utils;


namespace Torravio.Framework {
    /// <summary>
    /// třída pro lookup s checkboxy a sadou klíčů
    /// </summary>
    public class AXCheckedLookupValuesInfo : AXLookupInfoBase {

        /// <summary>
        /// konstruktor
        /// </summary>
        public AXCheckedLookupValuesInfo(IAXInteractive forControl) : base(forControl) { }


        /// <summary>
        /// nastaví hodnotu
        /// </summary>
        /// <param name="value"></param>
        public override void SetValue(object data, string propertyName, object value) {
            // Nothing is written unless data is an IAXBindableObject and value is enumerable.
            if (data is IAXBindableObject && value is IEnumerable en) {

                List<string> str = new List<string>();
                // AXValue items and other non-null items both add their ToString text, and null
                // items are skipped, so checked 1 and 2 give "1, 2".
                foreach (object t in en) {
                    if (t != null && t is AXValue v) {
                        {
                            if (v != null)
                                str.Add(v.ToString());
                        }
                    } else if (t != null) {
                        str.Add(t.ToString());
                    }
                }
                if (str.Count>0) {
                    ((IAXBindableObject) data).SetValue(propertyName, str.Aggregate((x, y) => $"{x}, {y}"));
                }
                else {
                    ((IAXBindableObject)data).SetValue(propertyName, null);
                }
            }
        }

    }
}
