/*
 * Attribute carrying an image name, which AXMemberInfo copies into its Image property.
 */
using System;

namespace Torravio.Framework
{
    public class AXImageAttribute : Attribute
    {
        public string Image;
        public AXImageAttribute(string image)
        {
            Image = image;
        }
    }
}
