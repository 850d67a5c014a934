/*
 * Compares two objects by an int member read through XPO metadata, placing nulls first.
 */
using System;
using DevExpress.Xpo;
using DevExpress.Xpo.Metadata;
using System.Collections.Generic;

#pragma warning disable CS0612 // Type or member is obsolete
namespace Alvilia.Aplikace
{
    public class PoradiComparer : IComparer<object>
    {
        private XPMemberInfo mi;

        public PoradiComparer(XPMemberInfo mi)
        {
            this.mi = mi;
        }

        public int Compare(object x, object y)
        {
            if (x == null && y == null) return 0;
            if (x == null) return -1;
            if (y == null) return 1;

            // The member must hold a boxed int; a null value or any other type throws on the cast.
            // For values 3 and 7 the result is negative, so x sorts first.
            int xx = (int)mi.GetValue(x);
            int yy = (int)mi.GetValue(y);
            return xx.CompareTo(yy);
        }
    }
}
#pragma warning restore CS0612 // Type or member is obsolete
