/*
 * For an XPO collection, reads the member named by the trimmed format text from each item and
 * joins the values; other arguments use ToString.
 */
using System;

namespace Torravio.Framework.Classes
{
    internal class XPCollectionObjectFormatter : IFormatProvider, ICustomFormatter
    {
        public object GetFormat(Type type)
        {
            return this;
        }

        public string Format(string format, object arg, IFormatProvider formatProvider)
        {
            if (arg is DevExpress.Xpo.XPBaseCollection)
            {
                var col = arg as DevExpress.Xpo.XPBaseCollection;
                string result = "";
                foreach (var item in col)
                {
                    var v = ((DevExpress.Xpo.XPBaseObject)item).GetMemberValue(format.Trim());
                    // Every value, including the last, gets a trailing comma: values A and B give
                    // 'A,B,', and an empty collection gives an empty string.
                    result = result + string.Format("{0},", v);
                }
                return result;
            }
            return arg.ToString();
        }



    }
}
