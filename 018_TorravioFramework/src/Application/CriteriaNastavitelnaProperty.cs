/*
 * Stores a DevExpress criteria operator as the text of an XML element and parses it back with
 * CriteriaOperator.TryParse. Code leaves the element untouched when the value is not a
 * CriteriaOperator.
 */
using System;
using System.Xml.Linq;
using DevExpress.Data.Filtering;

namespace Torravio.Framework.Application
{
    public class CriteriaNastavitelnaProperty : AXSerializableAttribute
    {
        public override object Decode(AXForm site, XElement root, Type toType)
        {
            return CriteriaOperator.TryParse(root.Value);
        }
        public override void Code(AXForm site, object value, ref XElement root, SupervisorCore.UserTypeEnum forUserType)
        {
            var op = value as CriteriaOperator;
            if (op != null)
            {
                root.Value = op.LegacyToString();
            }
        }
    }
}
