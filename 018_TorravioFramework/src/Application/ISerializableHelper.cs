/*
 * Converts framework objects to and from XML "property" elements by reflection. SerializeSetting
 * writes a header through SerializeObject, naming the assembly and class, and adds one child per
 * selected property, each encoded by that property's AXSerializableAttribute. GetElementType and
 * GetInstance rebuild an instance from the header names, and SetUpObject then decodes the child
 * elements back onto the object's properties. Two flags steer which restored properties are
 * recorded as explicitly set in SerializationInfo: SerializeAllPropertiesIncludedChildren, read
 * from the XML or from the owning form, and SerializeAllProperties. AXForm.IsBeingSerialized is
 * raised while a form is being written.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Linq;
using System.Reflection;
using DevExpress.Xpo;
using DevExpress.Xpo.DB.Helpers;
using DevExpress.Data.Filtering;
using DevExpress.Data.Filtering.Helpers;
using DevExpress.Xpo.Metadata;

using DevExpress.Data;
using Torravio.Framework.Application;
using System.Data;


namespace Torravio.Framework.Application
{
    public static class ISerializableHelper
    {
        #region Aktualizace objektu
        
        /// <summary>
        /// Maps names containing "DataSorce" to "DataSource", so "GridDataSorce" becomes
        /// "GridDataSource"; any other name is returned unchanged.
        /// </summary>
        public static string GetVersionName(string name)
        {
            name = name.Replace("DataSorce", "DataSource");
            return name;
        }
        
        /// <summary>
        /// Applies each child element of el to the property of obj with the same name; if either
        /// argument is null, nothing happens.
        /// </summary>
        public static void SetUpObject(IAXSerializable obj, XElement el)
        {
            if (obj != null && el != null)
            {
                // Account is the include-children flag. For a form it comes from the form's own
                // XML, for a component from the owning form's current value, and otherwise it
                // stays false.
                bool Account = false;
                // The owning form is taken only for IAXSerializableComponent objects; it is passed
                // to every Decode so that references stored by name can be resolved.
                AXForm site = ((obj is IAXSerializableComponent) ? ((IAXFormProvider)obj).Form : null);
                if (obj is AXForm)
                {
                    // The flag is read from the XML, not from the object, because the property
                    // loop below has not applied it yet.
                    var serializeAllNode = el.Elements("property").FirstOrDefault(x => (string)x.Attribute("name") == "SerializeAllPropertiesIncludedChildren");
                    if (serializeAllNode != null)
                    {
                        Account = Convert.ToBoolean(serializeAllNode.Value);
                    }
                }
                else if (site != null)
                {
                    Account = site.SerializeAllPropertiesIncludedChildren;
                }               
                
                bool serializeAllProps = false;
                // Read from the XML for the same reason; it limits which overridden properties get
                // recorded below.
                var serializeAllPropsNode = el.Elements("property").FirstOrDefault(x => (string)x.Attribute("name") == "SerializeAllProperties");
                if (serializeAllPropsNode != null)
                {
                    serializeAllProps = Convert.ToBoolean(serializeAllPropsNode.Value);
                }

                // Convert.ToBoolean on a null string gives false, so a missing attribute means
                // false.
                obj.Overriden = Convert.ToBoolean(el.Attributes().Where(x => x.Name == "Overriden").Select(x => x.Value).FirstOrDefault());
                obj.ExistsInParent = Convert.ToBoolean(el.Attributes().Where(x => x.Name == "existsInParent").Select(x => x.Value).FirstOrDefault());
                foreach (var XProperty in el.Elements())
                {
                    // An element whose name matches no public property yields null and is skipped.
                    var protprovpe = obj.GetType().GetProperty(XProperty.Attribute("name").Value);                    
                    try
                    {
                        if (protprovpe != null)
                        {
                            // With include-children on, the element for SerializeAllProperties is
                            // ignored, so the form-wide setting decides.
                            if (!(protprovpe.Name == "SerializeAllProperties" && Account))
                            {
                                // Only properties carrying AXSerializableAttribute, inherited
                                // attributes included, are restored.
                                var att = protprovpe.GetCustomAttributes(typeof(AXSerializableAttribute), true);
                                if (att.Length > 0)
                                {
                                    AXSerializableAttribute atrb = att[0] as AXSerializableAttribute;

                                    var spObj = protprovpe.GetValue(obj, null);
                                    
                                    // A nested serializable value is not replaced. The existing
                                    // instance receives its Overriden and existsInParent flags
                                    // and, when the decoded value is an XElement, its
                                    // XMLSerialization.
                                    if (spObj is IAXSerializable)
                                    {
                                        if (spObj != null)
                                        {
                                            // An empty element decodes to null without calling
                                            // Decode.
                                            object val = XProperty.IsEmpty ? null : atrb.Decode(site, XProperty, protprovpe.PropertyType);
                                            var descr = spObj as IAXSerializable;
                                            descr.Overriden = Convert.ToBoolean(XProperty.Attributes().Where(x => x.Name == "Overriden").Select(x => x.Value).FirstOrDefault());
                                            descr.ExistsInParent = Convert.ToBoolean(XProperty.Attributes().Where(x => x.Name == "existsInParent").Select(x => x.Value).FirstOrDefault());
                                            if (val is XElement)
                                                ((IAXSerializableBase)descr).XMLSerialization = (XElement)val;
                                        }
                                    }
                                    else if (protprovpe.CanWrite)
                                    {
                                        // Only the presence of the Overriden attribute counts
                                        // here, not its value.
                                        var overridden = XProperty.Attribute("Overriden") != null;
                                        // An overridden property is recorded when neither flag is
                                        // on, or when it is SerializeAllProperties itself while
                                        // only that flag is on, or when it is
                                        // SerializeAllPropertiesIncludedChildren. With Account
                                        // false and serializeAllProps true, an overridden
                                        // "Caption" is not recorded, but "SerializeAllProperties"
                                        // is.
                                        if (((!Account && (!serializeAllProps || protprovpe.Name == "SerializeAllProperties")) || (protprovpe.Name == "SerializeAllPropertiesIncludedChildren")) && overridden)
                                        {
                                            obj.SerializationInfo[protprovpe.Name] = true;
                                        }
                                        object val = XProperty.IsEmpty ? null : atrb.Decode(site, XProperty, protprovpe.PropertyType);

                                        // The setter receives null for an empty element.
                                        protprovpe.SetValue(obj, val);
                                    }
                                }
                            }
                        }
                    }
                    catch (Exception er)
                    {
                        // The failing property is attached to the exception data before it is
                        // shown; the loop then moves on to the next element.
                        er.Data.Add(protprovpe, protprovpe);
                        SupervisorCore.ShowException(er);
                    }
                }
            }
        }

        #endregion 

        #region Serializace
        
        /// <summary>
        /// Builds the header element that GetElementType reads back: the name, or "AXComponent"
        /// when it is blank; the assembly full name; the class full name; Order for IAXSerializable
        /// objects; and type "object".
        /// </summary>
        public static XElement SerializeObject(IAXSerializableBase obj)
        {
            string elName = obj.Name;
            if (string.IsNullOrWhiteSpace(obj.Name))
                elName = "AXComponent";
            XElement retVal = new XElement("property");
            retVal.SetAttributeValue("name", elName);
            retVal.SetAttributeValue("AssemblyName", obj.GetType().Assembly.FullName);
            retVal.SetAttributeValue("ClassName", obj.GetType().FullName);
            if (obj is IAXSerializable)
                retVal.SetAttributeValue("Order", ((IAXSerializable)obj).SerializationOrder);
            retVal.SetAttributeValue("type", "object");
            return retVal;
        }
        
        /// <summary>
        /// Takes a comma-separated list of property names and drops names the type lacks, so
        /// "Caption,,Foo" without a Foo property selects only Caption. A null list uses the default
        /// selection, while an empty string selects no properties and writes just the header.
        /// </summary>
        public static XElement SerializeSetting(IAXSerializableBase obj, SupervisorCore.UserTypeEnum forUserType, string properties)
        {
            if (properties != null)
            {
                var list = properties.Split(new string[] { "," }, StringSplitOptions.RemoveEmptyEntries);
                List<PropertyInfo> properties1 = new List<PropertyInfo>();
                foreach (var item in list)
                {
                    var prop = obj.GetType().GetProperty(item);
                    if (prop != null)
                        properties1.Add(prop);
                }
                return SerializeSetting(obj, forUserType, properties1);
            }
            return SerializeSetting(obj, forUserType);
        }

        /// <summary>
        /// With no property list, IAXSerializable objects use
        /// SerializationInfo.PropertiesForSerialization for the user type, and other objects use
        /// all of their public properties.
        /// </summary>
        public static XElement SerializeSetting(IAXSerializableBase obj, SupervisorCore.UserTypeEnum forUserType, IEnumerable<PropertyInfo> properties = null)
        {
            if (obj != null)
            {
                // The site is the owning form for components and the form itself for an AXForm;
                // attribute encoders receive it.
                AXForm site = (obj is IAXSerializableComponent ? ((IAXFormProvider)obj).Form : (obj is AXForm ? (AXForm)obj : null));

                if (obj is AXForm)
                {
                    (obj as AXForm).IsBeingSerialized = true;
                }
                XElement retVal = SerializeObject(obj);
                retVal.SetAttributeValue("type", "object");
                if (properties == null)
                {
                    if (obj is IAXSerializable)
                    {
                        properties = ((IAXSerializable)obj).SerializationInfo.PropertiesForSerialization(forUserType);
                    }
                    else
                    {
                        properties = obj.GetType().GetProperties().ToList();
                    }
                }

                foreach (PropertyInfo prop in properties)
                {
                    var att = AXExtensionsCore.GetCustomAttribute<AXSerializableAttribute>(prop);
                    // Properties without the attribute, or with one marked obsolete, are not
                    // written.
                    if (att != null && !att.IsObsolete)
                    {
                        var val = prop.GetValue(obj, null);
                        // Null values are omitted entirely, so SetUpObject later finds no element
                        // and leaves that property untouched.
                        if (val != null)
                        {
                            XElement el = new XElement("property");
                            el.SetAttributeValue("name", prop.Name);
                            // Nested serializable values are marked "object", everything else
                            // "value".
                            if (val is IAXSerializableBase)
                                el.SetAttributeValue("type", "object");
                            else
                                el.SetAttributeValue("type", "value");
                            el.SetAttributeValue("canBeOverRidden", att.CanBeOverriden);
                            // The attribute fills in the element's content and may replace the
                            // element, since it is passed by ref.
                            att.Code(site, val, ref el, forUserType);
                            retVal.Add(el);
                        }
                    }
                }
                if (obj is AXForm)
                {
                    (obj as AXForm).IsBeingSerialized = false;
                }
                return retVal;
            }
            return null;
        }

        #endregion

        #region Vytvoření instance pomocí XML
        
        /// <summary>
        /// Only the part of the assembly attribute before the first comma is used, so
        /// "Torravio.Framework, Version=…, Culture=neutral" loads by the simple name
        /// "Torravio.Framework". Assembly.GetType returns null for an unknown class name.
        /// </summary>
        public static Type GetElementType(XElement xml)
        {
            string assembly = xml.Attribute("AssemblyName").Value;
            string classname = GetClassName(xml);
            var asmName = new System.Reflection.AssemblyName(assembly.Split(",").FirstOrDefault());
            return System.Reflection.Assembly.Load(asmName).GetType(classname);
        }
        
        /// <summary>
        /// Renames "LookupColumn" to "AXLookupColumn" unless the name already contains it, so
        /// "X.LookupColumn" becomes "X.AXLookupColumn".
        /// </summary>
        private static string GetClassName(XElement xml)
        {
            string className = xml.Attribute("ClassName").Value;
            if (!className.Contains("AXLookupColumn"))
                className = className.Replace("LookupColumn", "AXLookupColumn");
            return className;
        }
        
        /// <summary>
        /// IAXComponent types are constructed with the site as their only argument, and other types
        /// with a parameterless constructor; Activator throws if the required constructor is
        /// missing.
        /// </summary>
        public static IAXSerializableComponent GetInstance(XElement xml, AXForm site)
        {
            Type type = GetElementType(xml);
            if (typeof(IAXComponent).IsAssignableFrom(type))
            {
                return (IAXSerializableComponent)Activator.CreateInstance(type, new object[] { site });
            }
            else
            {                
                return (IAXSerializableComponent)Activator.CreateInstance(type);
            }
        }

        #endregion
    }
}
