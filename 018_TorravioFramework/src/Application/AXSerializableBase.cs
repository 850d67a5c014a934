using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Reflection;
using System.Xml.Linq;
namespace Torravio.Framework.Application {
	/// <summary>
	/// Component, which could serialize its property in XML.
	/// </summary>
	public class AXSerializableBase:IAXSerializable {
		/// <summary>
		/// Name of the component within parent (Form).
		/// If you leave it blank, it's not better in cases, where you need so save it based, where Name is stored in other serialized property.
		/// (E.g. Event is serialized with MethodName property. In XML, it shows Name=... attribute, otherwise you would get two, one is real attribute in XML, whereas other one is behind).
		/// </summary>
		public string Name { get; set; }
		/// <summary>
		/// Constructor, where you can specify Name of the component.
		/// </summary>
		/// <param name="name"></param>
		public AXSerializableBase(string name=null) {
			Name=name;
		}
		/// <summary>
		/// Version of the component
		/// </summary>
		public Version Version { get; set; }
		/// <summary>
		/// Gets serialization modified by actual UserType in form of PropertyInfo. The reason is saving memory space.
		/// </summary>
		public IEnumerable<PropertyInfo> GetPropertiesForSerialization(SupervisorCore.UserTypeEnum forUserType) {
			return SerializationInfo.PropertiesForSerialization(forUserType);
		}
		/// <summary>
		/// This component is not actual version. It is overridden by other one.
		/// This conmponent is not serialized.
		/// </summary>
		public bool Overriden { get; set; }
		/// <summary>
		/// This component is not serialized, because its exists in parent.
		/// </summary>
		public bool ExistsInParent { get; set; }
		string _Caption;
		/// <summary>
		/// Name available in the user interface.
		/// </summary>
		public virtual string Caption {
			get {
				// A blank caption falls back to Name, so Caption is never blank while Name is set.
				if(string.IsNullOrWhiteSpace(_Caption))
					return Name;
				return _Caption;
			}
			set=>_Caption = value;
		}
		/// <summary>
		/// Provides serialization info for all serializable properties as reflection PropertyInfomation.
		/// </summary>
		public PropertySerializationInfos SerializationInfo {
			get {
				if(_SerializationInfo==null)
					_SerializationInfo=new PropertySerializationInfos(this,true);
				return _SerializationInfo;
			}
		}
		public override string ToString() {
			DisplayNameAttribute dna = GetType().GetCustomAttribute<DisplayNameAttribute>();
			if(dna != null)
				return dna.DisplayName;
			if(!string.IsNullOrWhiteSpace(Caption))
				return Caption;
			return Name;
		}
		bool _Loaded;
		/// <summary>
		/// When the description value of this component is set, this property is set to false (e.g. in case deserialization),
		/// this property needs to be set to true, whenever the component is correctely set up.
		/// </summary>
		public bool IsLoaded { get => _Loaded; set => _Loaded = value; }
		bool _IsLoading;
		PropertySerializationInfos _SerializationInfo;
		/// <summary>
		/// Loads this component before usage.
		/// </summary>
		public virtual void Load() {
			IsLoading=true;
			OnLoading();
			ISerializableHelper.SetUpObject(this,_Serialization);
			IsLoaded=true;
			IsLoading=false;
			OnAfterLoaded(this,new EventArgs());
		}
		/// <summary>
		/// E.g. on Grid is inner ribbon element, where Grid defines data source explicitly. But when its loaded with Ribbon, a Grid's datasource overrides Ribbon's one. 
		/// LoadIfNeeded called by usage allows ribbon's DataSource to be overridden by Grids DataSource.
		/// Designed to be called by usage to avoid optimalization and control proper settings.
		/// </summary>
		public void LoadIfNeeded() {
			// Loads lazily; IsLoading keeps nested usage during Load from starting a second load.
			if(!IsLoaded && !IsLoading) {
				Load();
			}
		}
		/// <summary>
		/// Reloads the component from current description.
		/// </summary>
		public void Reload() {
			Load();
		}
		/// <summary>
		/// Fires only when component has been loaded completely.
		/// </summary>
		public event EventHandler AfterLoaded;
		/// <summary>
		/// Fires only when component has been loaded completely.
		/// </summary>
		protected virtual void OnAfterLoaded(object sender,EventArgs e) {
			AfterLoaded?.Invoke(sender,e);
		}
		/// <summary>
		/// Called before serialization Called by <see cref="GetXMLSerialization"/>
		/// </summary>
		public event EventHandler BeforeSerialization;
		protected virtual void OnBeforeSerialization(object sender,EventArgs e) {
			BeforeSerialization?.Invoke(sender,e);
		}
		/// <summary>
		/// Called when the component is being loaded.
		/// </summary>
		public virtual void OnLoading() {
		}
		/// <summary>
		/// Determines whether the component is being loaded.
		/// Is called within <see cref="Load"/> command.
		/// </summary>
		public bool IsLoading { get => _IsLoading; set => _IsLoading = value; }
		/// <summary>
		/// True by default, unlike AXSerializable, so default values are written as well.
		/// </summary>
		bool _SerializeAllProperties=true;
		/// <summary>
		/// If set to true, then even the properties default will be serialized (i.e. due to deserializing, the default properties will be preserved in memory.
		/// Normally its false, due to decreasing memory space, however, Html must have this property true, otherwise could not be readable from Html viewer.
		/// </summary>
		[AXSerializable()]
		public bool SerializeAllProperties {
			set=>_SerializeAllProperties=value;
			get {
				bool? overridden = GetSerializeAllProperties();
				if(overridden.HasValue)
					return overridden.Value;
				return _SerializeAllProperties;
			}
		}
		/// <summary>
		/// Overridden type is required to have higher priority than SerializeAllProperties
		/// </summary>
		/// <returns></returns>
		public virtual bool? GetSerializeAllProperties() {
			return null;
		}
		/// <summary>
		/// If overridden, you can hide some non-supported properties in disabled/incompleted state (e.g Text of DateTimeAxis)
		/// </summary>
		/// <param name="propertyName"></param>
		/// <returns></returns>
		public virtual bool CanBePropertySerialized(string propertyName) {
			return true;
		}
		/// <summary>
		/// Gets serialization in XML.
		/// </summary>
		/// <returns></returns>
		public XElement GetXMLSerialization(SupervisorCore.UserTypeEnum forUserType) {
			// Loads the stored XML first if it has not been loaded yet, then serializes the current state.
			if(_Serialization!=null)
				LoadIfNeeded();
			OnBeforeSerialization(this,new EventArgs());
			return ISerializableHelper.SerializeSetting(this, forUserType);
		}
		XElement _Serialization;
		/// <summary>
		/// Serializes from/to XML serialized data.
		/// </summary>
		public XElement XMLSerialization {
			get => GetXMLSerialization(SupervisorCore.UserMode);
			set {
				// Reference comparison; only a different XElement instance resets and reloads.
				if(_Serialization==value)
					return;
				_Serialization=value;
				IsLoaded=false;
				if(IsLoadedAfterDeserialized)
					Load();
			}
		}
		/// <summary>
		/// Determines if the control could be loaded from serialization string immediately after deserializing.
		/// </summary>
		public virtual bool IsLoadedAfterDeserialized => true;
		bool _CanBeSerialized=true;
		/// <summary>
		/// When one component's serializable container simulate this class (e.g. <see cref="AXDock"/>), via
		/// Serialization, another instance of this class (<see cref="AXTab"/>) could come and simulates type of parent (<see cref="Controls.AXPage"/>)
		/// altough it is not <see cref="AXDock"/> itself.
		/// Setting this property to false will prevent serialization
		/// </summary>
		public bool CanBeSerialized {
			get => _CanBeSerialized;
			set=>_CanBeSerialized = value;
		}
		/// <summary>
		/// In case when CanBeSerialized=false, this property could give a hit, if this class can b constructed
		/// by its serialization, i.e. when within a form a BarButtonItem maybe could be used by serialization of Form >> Column, but it would
		/// never be instantiated by itself. In that case, the property is false and Editor doesn't show the component to be constructed when unserialized
		/// </summary>
		public bool CanBeCreatedFromSerialization {
			get;set;
		}
		/// <summary>
		/// In case of recursive serialization, due to XAML, serialization of parent's components may be later than children.
		/// This allows to specify serialization order of the children's collection.
		/// </summary>
		public int SerializationOrder { get; set; }
	}
}
