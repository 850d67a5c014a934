/*
 * Attribute giving the lookup column index and display member index for a property.
 */
using System;
namespace Torravio.Framework
{
    public class AXLookUpAttribute : Attribute
    {
        public int LookUpColumnIndex;
        public int DisplayMemberIndex;
        /// <summary>
        /// When displayMemberIndex is omitted it is -1, whereas the parameterless constructor sets
        /// both indices to 0.
        /// </summary>
        public AXLookUpAttribute(int columnIndex, int displayMemberIndex = -1)
        {
            LookUpColumnIndex = columnIndex;
            DisplayMemberIndex = displayMemberIndex;
        }

        public AXLookUpAttribute()
        {
            LookUpColumnIndex = 0;
            DisplayMemberIndex = 0;
        }
    }
}
