using DevExpress.Xpo;
using System;
using System.ComponentModel;
using System.Data;
using System.Linq;
using System.Reflection;
using System.Xml.Linq;
using DevExpress.Data.Filtering;
using System.Collections.Generic;
using System.Xml.Serialization;
using DisplayNameAttribute = System.ComponentModel.DisplayNameAttribute;
namespace Torravio.Framework.Application {
	/// <summary>
	/// Serializable component. Initialize with <see cref="BeginInit"/> and use <see cref="EndInit"/> within constructor for proper usage with designer.
	/// To be fully functional, it requires a form. If your component should load only after form is loaded, use <see cref="LoadIfNeeded"/> or before someone wants to serialize it or utilize
	/// <see cref="XMLSerialization"/> getter.
	/// </summary>
	public class AXSerializable:IAXSerializableComponent, IAXInteractive {
		public override string ToString() {
			// A blank caption falls back to Name; a type with DisplayName shows as "Display -
			// caption".
			string caption = string.IsNullOrWhiteSpace(Caption) ? Name : Caption;
			DisplayNameAttribute dna = GetType().GetCustomAttribute<DisplayNameAttribute>();
			if(dna != null)
				return string.Format("{0} - {1}",dna.DisplayName, caption);
			return caption;
		}
		string _Caption;
		int InitCounter;
		int UpdateCounter;
		public object Tag;
		/// <summary>
		/// Constructor, where you can specify the form and Name of the component.
		/// </summary>
		public AXSerializable(AXForm form,string name=null) {
			// Init runs inside BeginInit/EndInit, so Initialized is raised only after the subclass
			// setup. Property sets during construction raise no Changed event, because
			// IsInitialized is false until EndInit.
			BeginInit();
			Form=form;
			Name=name;
			Init();
			EndInit();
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
		/// <summary>
		/// Name, which is unique within parent, usually Form.
		/// </summary>
		public string Name {
			get=>_Name;
			set=>SetMemberValue(nameof(Name),value,ref _Name);
		}
		string _Name;
		[Browsable(true)]
		public string ComponentType => GetType().GetLocalName();
		[Browsable(true)]
		public string ComponenName => Name;
		/// <summary>
		/// Version of the component
		/// </summary>
		public Version Version { get; set; }
		/// <summary>
		/// Name available in the user interface.
		/// </summary>
		[AXBindable(nameof(Caption))]
		[AXSerializable()]
		public string Caption {
			get=>GetMemberValue(nameof(Caption),ref _Caption);
			set=>SetMemberValue(nameof(Caption),value,ref _Caption);
		}
		/// <summary>
		/// Returns the translated caption.
		/// </summary>
		public string GetCaption() {
			return SupervisorCore.Translate(GetCaptionInternal());
		}
		public virtual string GetCaptionInternal() {
			return Form.ParseCaption(Caption);
		}
		/// <summary>
		/// Determines whether the component is loaded with its actual description.
		/// Is called within <see cref="Load"/> command.
		/// </summary>
		public bool IsLoaded { get => _Loaded; set => _Loaded = value; }
		bool _Loaded;
		/// <summary>
		/// By <see cref="AfterLoaded"/>, the actual description is used by this component.
		/// <see cref="Load"/> initiates the process.
		/// </summary>
		protected internal void LoadIfNeeded(){
			// Loading waits until initialization has finished and guards against recursion, since
			// Load sets properties whose getters call LoadIfNeeded again.
			if(IsInitialized&&!IsLoaded&&!IsLoading) {
				Load();
			}
		}
		protected virtual void Init() {
		}
		public void BeginInit() {
			InitCounter++;
		}
		public void EndInit() {
			InitCounter--;
			// Only the outermost EndInit raises Initialized; nested Begin/End pairs must be
			// balanced.
			if(InitCounter==0)
				OnAXObjectChanged(this,new IAXObjectChangedEventArgs(this,IAXObjectChangedReasonEnum.Initialized));
		}
		public bool IsInitialized => InitCounter==0;
		public void BeginUpdate() {
			UpdateCounter++;
		}
		public void EndUpdate(bool notifyUpdated=true) {
			// The counter never drops below zero, even for an unmatched EndUpdate.
			if(UpdateCounter>0)
				UpdateCounter--;
			if(notifyUpdated){
				// Notifying forces the counter to zero, ending all nested updates at once. Use
				// notifyUpdated=false when closing an inner update.
				UpdateCounter=0;
				Update();
			}
		}
		public void Update() {
			if(!IsLoading&&UpdateCounter==0)
				OnAXObjectChanged(this,new IAXObjectChangedEventArgs(this,IAXObjectChangedReasonEnum.Updated));
		}
		public bool IsBeingUpdated => UpdateCounter!=0;
		/// <summary>
		/// Loads actual component properties from serialization stream.
		/// When called more than once, it is recreated completely, so all data should be savable.
		/// </summary>
		public void Load() {
			// A component that refuses loading keeps IsLoaded false, so every member access asks
			// it again.
			if(!CanBeLoaded())
				return;
			// IsLoading stays set while the properties are applied from XML; this prevents
			// re-entrant loading through getters. IsLoaded is set before the Loaded events are
			// raised so handlers see the final state.
			IsLoading=true;
			OnLoading();
			ISerializableHelper.SetUpObject(this,_Serialization);
			IsLoaded=true;
			IsLoading=false;
			OnAfterLoaded(this,new EventArgs());
		}
		/// <summary>
		/// Fires only when component has been loaded completely.
		/// </summary>
		public event EventHandler AfterLoaded;
		protected virtual void OnAfterLoaded(object sender,EventArgs e){
			OnAXObjectChanged(this,new IAXObjectChangedEventArgs(this,IAXObjectChangedReasonEnum.Loaded));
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
		/// Allows to correctly determine if the component can be loaded.
		/// </summary>
		/// <returns></returns>
		public virtual bool CanBeLoaded() {
			return true;
		}
		/// <summary>
		/// Called when the component is being loaded.
		/// </summary>
		public virtual void OnLoading() {
		}
		/// <summary>
		/// Reloads the component from current description.
		/// </summary>
		public void Reload() {
			Load();
		}
		/// <summary>
		/// Indicates if could be used with <see cref="IsLoaded"/> property.
		/// </summary>
		public bool IsLoading { get => _IsLoading; set => _IsLoading = value; }
		bool _IsLoading;
		/// <summary>
		/// This component is a normal <see cref="IAXSerializableBase"/>
		/// </summary>
		/// 
		AXForm _Form;
		public AXForm Form { get => _Form; set => _Form=value; }
		bool _SerializeAllProperties;
		/// <summary>
		/// It has more priority than <see cref="AXForm.SerializeAllPropertiesIncludedChildren"/>;
		/// </summary>
		[AXSerializable()]
		public bool SerializeAllProperties {
			get {
				// The override comes first; a form that serializes all properties of its
				// children then overrides the local value.
				bool? overridden = GetSerializeAllProperties();
				if(overridden.HasValue)
					return overridden.Value;
				if(Form!=null && Form.SerializeAllPropertiesIncludedChildren)
					return true;
				return _SerializeAllProperties;
			}
			set=>_SerializeAllProperties=value;
		}
		/// <summary>
		/// Overridden type is required to have higher priority than SerializeAllPropertiesIncludedChildren.
		/// </summary>
		/// <returns></returns>
		public virtual bool? GetSerializeAllProperties() {
			return null;
		}

		/// <summary>
		/// Gets serialization in XML.
		/// </summary>
		/// <returns></returns>
		public XElement GetXMLSerialization(SupervisorCore.UserTypeEnum forUserType){
			// An unloaded component returns its stored XML unchanged, so settings that were never
			// read are not lost or re-serialized.
			if(!IsLoaded)
				return _Serialization;
			BeginUpdate();
			OnBeforeSerialization(this,new EventArgs());
			// false keeps the handlers' changes from raising an Updated notification during
			// serialization.
			EndUpdate(false);
			return ISerializableHelper.SerializeSetting(this,forUserType);
		}
		XElement _Serialization;
		/// <summary>
		/// Serializes from/to XML serialized data.
		/// </summary>
		public XElement XMLSerialization {
			get => GetXMLSerialization(SupervisorCore.UserMode);
			set {
				// Compared by reference: assigning the same XElement instance does nothing, while
				// an equal copy still forces a reload.
				if(_Serialization==value)
					return;
				_Serialization=value;
				// Marks the component stale; with IsLoadedAfterDeserialized false, loading happens
				// on first member access.
				IsLoaded=false;
				if(IsLoadedAfterDeserialized)
					Load();	
			}
		}
		/// <summary>
		/// Class to be used when deserializing.
		/// </summary>
		public virtual Type SerializationType => GetType();
		/// <summary>
		/// Determines if the control could be loaded from serialization string immediately after deserializing.
		/// </summary>
		public virtual bool IsLoadedAfterDeserialized=>true;
		/// <summary>
		/// Tells when its appropriate to serialize type or no.
		/// </summary>
		public virtual bool? DecideIfCanBeSerialized => null;
		bool _CanBeSerialized=true;
		/// <summary>
		/// When one component's serializable container simulate this class (e.g. <see cref="AXDock"/>), via
		/// Serialization, another instance of this class (<see cref="AXTab"/>) could come and simulates type of parent (<see cref="Controls.AXPage"/>)
		/// altough it is not <see cref="AXDock"/> itself.
		/// Setting this property to false will prevent serialization
		/// </summary>
		public bool CanBeSerialized {
			get {
				if(DecideIfCanBeSerialized.HasValue)
					return DecideIfCanBeSerialized.Value&&_CanBeSerialized;
				return _CanBeSerialized;
			}
			set=>_CanBeSerialized=value;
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
		/// <summary>
		/// Provides serialization info for all serializable properties as reflection PropertyInfomation.
		/// </summary>
		public PropertySerializationInfos SerializationInfo {
			get {
				if(_SerializationInfo==null)
					_SerializationInfo=new PropertySerializationInfos(this,false);
				return _SerializationInfo;
			}
		}
		PropertySerializationInfos _SerializationInfo;
		/// <summary>
		/// Gets property value, when loaded and not updating or loading. otherwise returns the value.
		/// </summary>
		/// <typeparam name="T">Type of value</typeparam>
		/// <param name="propertyName">Property Name</param>
		/// <param name="value">Field containing property value.</param>
		/// <returns></returns>
		/// <summary>The property's value, the property named by the caller (the getter it is called from).</summary>
		public T GetMemberValue<T>(ref T value, [System.Runtime.CompilerServices.CallerMemberName] string propertyName = null) => GetMemberValue(propertyName, ref value);

		/// <summary>Sets the property named by the caller (the setter it is called from).</summary>
		public bool SetMemberValue<T>(T value, ref T oldValue, [System.Runtime.CompilerServices.CallerMemberName] string propertyName = null) => SetMemberValue(propertyName, value, ref oldValue);

		public virtual T GetMemberValue<T>( string propertyName, ref T value){

			// Every bindable getter triggers lazy loading, so reading any property applies the XML
			// first.
			LoadIfNeeded();
			return value;
		}
		/// <summary>
		/// Sets this property and also issues coverage of value changed.
		/// </summary>
		/// <typeparam name="T">Type of value holden in the field</typeparam>
		/// <param name="propertyName">Name of the property</param>
		/// <param name="value">Value to be assigned </param>
		/// <param name="oldValue">Field of variable containing the property's value.</param>
		/// <returns></returns>
		public bool SetMemberValue<T>( string propertyName, T value, ref T oldValue) {
			// Null equals null; otherwise Equals decides. Equal values return false and raise
			// nothing.
			if(value==null && oldValue==null || (value!=null && value.Equals(oldValue)))
				return false;
			T old =oldValue;
			oldValue = value;
			// Changed is raised only on a loaded, initialized component that is not inside
			// BeginUpdate; the field is assigned either way.
			if(IsLoaded && !IsBeingUpdated && IsInitialized){
				OnAXObjectChanged(this,new IAXObjectChangedEventArgs(){PropertyName=propertyName, Data=this, NewValue=value, OldValue=old , Reason=IAXObjectChangedReasonEnum.Changed});
			}
			return true;
		}
		/// <summary>
		/// coverage of value updated.
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		protected virtual void OnAXObjectChanged(object sender, IAXObjectChangedEventArgs e) {
			// Events are suppressed only while a reload of an already loaded component is in
			// progress; the first load still notifies.
			if(!IsLoading || !IsLoaded){
				if(Supervisor.TestBinding)
					Supervisor.WriteSetlog(sender,e);
				ObjectChanged?.Invoke(sender,e);
			}
		}
		/// <summary>
		/// Invoked when property is set.
		/// </summary>
		public event IAXObjectChangedHandler ObjectChanged;
		/// <summary>
		/// Set a component property value by its name.
		/// </summary>
		/// <param name="propertyName"></param>
		/// <param name="value"></param>
		public virtual void SetValue(string propertyName, object value) {
			PropertyInfo pi = GetType().GetProperty( propertyName);
			// != on object compares references, so boxed equal values are assigned again;
			// SetMemberValue then filters them.
			if(pi != null && pi.CanWrite && pi.GetValue( this ) != value)
				pi.SetValue( this, value );
		}
		/// <summary>
		/// Returns a component property value by its name.
		/// </summary>
		/// <param name="propertyName"></param>
		/// <returns></returns>
		public object GetValue(string propertyName) {
			PropertyInfo pi = GetType().GetProperty( propertyName );
			if(pi != null && pi.CanRead)
				return pi.GetValue( this );
			return null;
		}
		/// <summary>
		/// Returns the collection of properties which are applicable for serialization for userType and our application type.
		/// Use this overridden type with extreme care.
		/// </summary>
		public IEnumerable<PropertyInfo> GetPropertiesForSerialization(SupervisorCore.UserTypeEnum forUserType) {
			return SerializationInfo.PropertiesForSerialization(forUserType);
		}
		/// <summary>
		/// Called typically when component is being toggled.
		/// E.g. AXCheckBox call this method (component name, bool for component name, bool it is checked) while calling DoCommand.
		/// If you want this action available for menu user, you have to implement corresponding interface.
		/// <see cref="SupervisorCore.SetActionsFromForm"/>
		/// <see cref="SupervisorCore.RegisteredActions"/>
		/// </summary>
		public virtual void CallBack(object sender,AXInteractionEventArgs e){
		}
		/// <summary>
		/// Allows to customize, when serializing (GetElements[Choosen Type]), the specific property (e.g. Background defined as atribute, which has its CanBeSerialized property false, can tell here, wheter the property is serializable or no.
		/// </summary>
		/// <param name="propertyName"></param>
		/// <returns></returns>
		public virtual bool CanBePropertySerialized(string propertyName){
			return true;
		}
		public void Dispose() {
		}
	}
}
