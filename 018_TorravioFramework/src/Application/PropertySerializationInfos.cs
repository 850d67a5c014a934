/*
 * Tracks, per property, whether a serializable object's property is to be written. The constructor
 * collects the properties that are serializable for Admin and gives each a flag set to
 * defaultBehaviour. The indexer reads these flags, but returns false when a form-wide or
 * object-wide serialize-all flag makes per-property tracking moot. PropertiesForSerialization
 * combines the flags with the object's CanBePropertySerialized and with user-type checks.
 */
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace Torravio.Framework.Application
{
    public class PropertySerializationInfos : IAXSerializationProperties
    {
        public List<PropertyInfo> Properties = new List<PropertyInfo>();
        private Dictionary<string, bool> includeInSerialization = new Dictionary<string, bool>();
        bool defaultBehaviour;
        IAXSerializable Control;

        public PropertySerializationInfos(IAXSerializable control, bool defaultBehaviour = false)
        {
            this.defaultBehaviour = defaultBehaviour;
            Control = control;
            foreach (var item in control.GetType().GetProperties())
            {
                // CanUserSerializeThis is evaluated while UserRight still holds its default, so it
                // gives the same result for every property.
                if (Torravio.Framework.AXExtensions.IsSerializable(item, SupervisorCore.UserTypeEnum.Admin) && CanUserSerializeThis)
                {
                    Properties.Add(item);
                    includeInSerialization.Add(item.Name, defaultBehaviour);
                }
            }
        }

        /// <summary>
        /// Sets every tracked flag to false, even when defaultBehaviour is true; the tracked names
        /// remain.
        /// </summary>
        public void Clear()
        {
            foreach (var item in includeInSerialization.Keys.ToList())
            {
                includeInSerialization[item] = false;
            }
        }

        /// <summary>
        /// An untracked name is added together with its property and a true flag, so later setter
        /// calls for it take effect.
        /// </summary>
        public void ForcePropertySerialization(string propertyName)
        {
            if (!includeInSerialization.ContainsKey(propertyName))
            {
                System.Reflection.PropertyInfo p = Control.GetType().GetProperty(propertyName);
                Properties.Add(p);
                includeInSerialization.Add(propertyName, true);
            }
            this[propertyName] = true;
        }

        public SupervisorCore.UserTypeEnum UserRight { get; set; }

        /// <summary>
        /// Compares the enum order of UserRight with the current SupervisorCore.UserMode.
        /// </summary>
        public bool CanUserSerializeThis { get { return UserRight <= SupervisorCore.UserMode; } }

        public IEnumerable<PropertyInfo> PropertiesForSerialization(SupervisorCore.UserTypeEnum forUserType)
        {
            List<PropertyInfo> ret = new List<PropertyInfo>();
            foreach (var prop in Properties)
            {

                // A property whose type implements IAXSerializable is included regardless of its
                // flag and the user type, though still subject to CanBePropertySerialized.
                var interf = prop.PropertyType.GetInterface("IAXSerializable");
                

                if (!(Control is IAXFormProvider && (Control as IAXFormProvider).Form.SerializeAllPropertiesIncludedChildren && prop.Name == "SerializeAllProperties"))
                {
                    // For a non-nested "Caption" with SerializeAllProperties off, its flag true
                    // and serializability for the user type, the property is included; with its
                    // flag false, it is not.
                    if (Control.CanBePropertySerialized(prop.Name) && (interf != null || Control.SerializeAllProperties || this[prop.Name]) && (AXExtensions.IsSerializable(prop, forUserType) || interf != null))
                    {
                        ret.Add(prop);
                    }
                }
            }
            return ret;
        }

        public bool ContainsPropertyName(string name)
        {
            return this.includeInSerialization.ContainsKey(name);
        }

        public bool this[string name]
        {
            get
            {
                // For form providers, every property except the include-children flag reads false
                // while the form's include-children flag is on. When the object's own
                // SerializeAllProperties is on, every property other than that flag itself also
                // reads false.
                if (name != "SerializeAllPropertiesIncludedChildren" && Control is IAXFormProvider && ((Control as IAXFormProvider).Form.SerializeAllPropertiesIncludedChildren || (name != "SerializeAllProperties" && Control.SerializeAllProperties)))
                {
                    return false;
                }
                // The same object-wide rule applies to controls that are not form providers.
                if (name != "SerializeAllPropertiesIncludedChildren" && name != "SerializeAllProperties" && Control.SerializeAllProperties)
                {
                    return false;
                }
                bool res;
                if (this.includeInSerialization.TryGetValue(name, out res))
                {
                    return res;
                }
                else
                {
                    // Names that are not tracked read as defaultBehaviour.
                    return this.defaultBehaviour;
                }
            }
            set
            {
                // Blank and untracked names are ignored; ForcePropertySerialization is what adds a
                // name.
                if (string.IsNullOrWhiteSpace(name))
                    return;
                if (this.includeInSerialization.ContainsKey(name))
                {
                    this.includeInSerialization[name] = value;
                }
            }
        }
    }
}
