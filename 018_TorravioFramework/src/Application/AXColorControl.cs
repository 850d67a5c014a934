/*
 * Colour control with no members of its own, plus a serialization attribute that stores a
 * System.Drawing.Color as its ARGB integer and reads it back with Color.FromArgb.
 */
using DevExpress.Xpo;
using System;
using System.ComponentModel;
using System.Xml.Linq;
using Torravio.Model;
using DisplayNameAttribute = System.ComponentModel.DisplayNameAttribute;

namespace Torravio.Framework.Application
{
    [DisplayName("Barva")]
    public class AXColorControl : AXControl
    {

        public AXColorControl(AXForm form, string name = null) : base(form, name)
        {
        }
    }

    public class AXColorSerializableAttribute : AXSerializableAttribute
    {
        public override object Decode(AXForm site, XElement root, Type toType)
        {
            // Convert.ToInt32 parses the element text, so text that is not a number, or is outside
            // the int range, throws; toType is not used.
            return System.Drawing.Color.FromArgb(Convert.ToInt32(root.Value));
        }

        public override void Code(AXForm site, object value, ref XElement root, SupervisorCore.UserTypeEnum forUserType)
        {
            // Only a value of exactly type Color is written; any other value leaves root
            // unchanged.
            if (value.GetType() == typeof(System.Drawing.Color))
            {
                root.SetValue(((System.Drawing.Color)value).ToArgb());
                return;
            }

        }
    }
}
