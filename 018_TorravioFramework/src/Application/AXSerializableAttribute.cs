using System;
using System.Globalization;
using System.Linq;
using System.Xml.Linq;
namespace Torravio.Framework.Application {
	/// <summary>
	/// Defines a property of a serializable component which is serializable into/from XML. 
	/// CanBeSerialized and IsSerializable has a difference: CanBeSerialized must be set explicitly on the parent component, the other one is default=true. Near future IsSerializable will be obsolete.
	/// </summary>
	public class AXSerializableAttribute:Attribute{
		/// <summary>
		/// Type of the property
		/// </summary>
		public SupervisorCore.UserTypeEnum PropertyType=SupervisorCore.UserTypeEnum.SoftDeveloper;
		/// <summary>
		/// currently not sure. Will be removed in the future.
		/// </summary>
		public bool IsObsolete;
		/// <summary>
		///Indicates if a property has a right to be overridden.
		/// </summary>
		public bool CanBeOverriden=true;
		public AXSerializableAttribute():base() { 
		}
		public override bool Match(object obj) {
			if(obj is AXSerializableAttribute)
				return true;
			else
				return base.Match(obj);
		}
		/// <summary>
		/// Indicates a return type, when deserializing.
		/// </summary>
		/// <param name="root"></param>
		/// <returns></returns>
		public virtual object Decode(AXForm site,XElement root,Type toType) {
			if(root.HasElements)
				return root;
			Type enumType = Nullable.GetUnderlyingType(toType) ?? toType;
			if(enumType.IsEnum && !string.IsNullOrWhiteSpace(root.Value))
				return Enum.Parse(enumType, root.Value);
			if(!string.IsNullOrWhiteSpace(root.Value) && toType.IsNumeric()){
				// Decimal commas are changed to points before conversion, because
				// Convert.ChangeType uses the invariant culture.
				root.Value = root.Value.Replace(",",".");
			}
			Type nullableType = Nullable.GetUnderlyingType(toType) ?? toType;
			// A blank value gives null for nullable targets; for a non-nullable target the
			// conversion of a blank value is attempted anyway.
			if(nullableType!=toType && string.IsNullOrWhiteSpace(root.Value))
				return null;
			return Convert.ChangeType(root.Value, nullableType, CultureInfo.InvariantCulture);
		}
		/// <summary>
		/// This method encodes value into the serializable string.
		/// </summary>
		/// <param name="value"></param>
		public virtual void Code(AXForm site,object value,ref XElement root,SupervisorCore.UserTypeEnum forUserType) {
			if(value is IAXSerializableBase serializable){
				if(value is IAXLoadable loadable){
					// Nested components are loaded first so their current settings are written,
					// not stale XML.
					if(!loadable.IsLoaded)
						loadable.Load();
				}
				XElement element = serializable.GetXMLSerialization(forUserType);
				if(element==null)
					return;
				// Child elements are copied in only for forms, or when the element contains
				// value-type properties; other nested elements are dropped.
				if(serializable is AXForm || (element.Descendants().Any(x => x.Name.LocalName=="property" && x.Attribute("type")?.Value=="value"))){
					foreach(XElement x in element.Elements()){
						root.Add(x);
					}
				}
			} else if(value!=null) {
				root.SetValue(value);
			}
		}
	}
}
