/*
 * Serializer attribute that writes enum values as their integer into an XML element and reads them
 * back as an int.
 */
using System;
using Torravio.Framework.Core;
using System.Xml.Linq;

namespace Torravio.Framework.Application
{
    public class AXEnumSerializableAttribute : AXSerializableAttribute
    {
        public override object Decode(AXForm site, XElement root, Type toType)
        {
            try
            {
                // Returns an int, not an instance of toType. When the text is not a number, the
                // exception is logged as a warning and 0 is returned.
                return Convert.ToInt32(root.Value);
            }
            catch (Exception ex)
            {
                SupervisorCore.LogException(ex, LogSeverityEnum.Warning);
            }
            return 0;
        }

        public override void Code(AXForm site, object value, ref XElement root, SupervisorCore.UserTypeEnum forUserType)
        {
            // Non-enum values leave root unchanged.
            if (value.GetType().IsEnum)
            {
                root.SetValue(Convert.ToInt32(value));
            }
            
        }
    }
}
