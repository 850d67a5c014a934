/*
 * Serializes an XPO class info as two XML elements, ClassName and AssemblyName, and rebuilds it by
 * asking the form's data space session for that class. Code writes nothing when the value is not
 * an XPClassInfo. Decode reads both elements back and redirects one specific stored class name to
 * another before the lookup.
 */
using System;
using System.Xml.Linq;
using DevExpress.Xpo.Metadata;
using static Torravio.Framework.SupervisorCore;

namespace Torravio.Framework.Application
{
    public class ClassInfoNastavitelnaProperty : AXSerializableAttribute
    {
        public override object Decode(AXForm site, XElement root, Type toType)
        {
            string className = root.Element("ClassName").Value;
            string assemblyName = root.Element("AssemblyName").Value;
            if (className == "Klasik.Aplikace.TypDokumentu")
            {
                className = "Klasik.Aplikace.Projekt2010.TypDokumentu";
            }
            return site.DataSpace.Session.GetClassInfo(assemblyName, className);
        }
        public override void Code(AXForm site, object value, ref XElement root, UserTypeEnum forUserType)
        {
            if (value is XPClassInfo)
            {
                XPClassInfo ci = (XPClassInfo)value;
                root.Add(new XElement("ClassName") { Value = ci.FullName });
                root.Add(new XElement("AssemblyName") { Value = ci.AssemblyName });
            }
        }
    }
}
