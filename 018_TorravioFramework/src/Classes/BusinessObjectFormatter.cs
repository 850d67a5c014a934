/*
 * For an AXDataObject argument, treats the trimmed format text as a member name and prints that
 * member's value, so '{0:Name}' prints the object's Name; other arguments use ToString.
 */
using System;
using Torravio.Model;
using DevExpress.Xpo;
using DevExpress.Xpo.DB;
using Torravio.Framework.Business;

namespace Torravio.Framework.Classes
{
    public class BusinessObjectFormatter : IFormatProvider, ICustomFormatter
    {
        public object GetFormat(Type type)
        {
            return this;
        }

        public string Format(string format, object arg, IFormatProvider formatProvider)
        {
            if (arg is AXDataObject)
            {
                var v = ((AXDataObject)arg).GetMemberValue(format.Trim());
                // Formatting through '{0}' turns a null member value into an empty string.
                return string.Format("{0}", v);
            }

            return arg.ToString();



        }




    }
}
