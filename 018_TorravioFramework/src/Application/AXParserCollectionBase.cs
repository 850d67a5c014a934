/*
 * Keeps an observable collection of named, serializable items in step with an XML element, both
 * reading the element into items and writing items back out. Loading walks the child elements
 * ordered by their "Order" attribute. It matches each element to an existing item by name, or
 * creates one of the type the element names, and then hands the element to that item. Load runs in
 * two passes, create-only and then assign, so every item that can be created already exists before
 * any item reads its data. Change notifications are held back while loading, before the first load
 * and while BeginUpdate calls are open, and a Reset is raised at the end instead. The derived
 * form-bound collection builds items with the form in their constructor, registers components with
 * the form and also gates notifications on the form's own state.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.ComponentModel;
using System.Linq;
using System.Reflection;
using System.Xml.Linq;

namespace Torravio.Framework.Application
{
    public class AXSerializableCollectionBase<T> : ObservableCollection<T>, IDisposable, IAXSerializialbleBaseCollection where T : IAXSerializableBase
    {
        #region  Update

        /// <summary>
        /// Nesting depth of BeginUpdate calls; while it is above zero, Update and
        /// OnCollectionChanged raise nothing.
        /// </summary>
        int UpdateCounter;

        public void BeginUpdate()
        {
            UpdateCounter++;
        }

        /// <summary>
        /// The counter never drops below zero, so an extra EndUpdate is harmless. After two
        /// BeginUpdate calls and one EndUpdate the counter is 1, so the Update call here raises no
        /// Reset. Passing false closes the update without raising anything.
        /// </summary>
        public void EndUpdate(bool notifyUpdated = true)
        {
            if (UpdateCounter > 0)
            {
                UpdateCounter--;
            }

            if (notifyUpdated)
            {
                this.Update();
            }
        }

        /// <summary>
        /// Raises a Reset only outside any update; OnCollectionChanged can still drop it while
        /// loading or before the first load.
        /// </summary>
        public void Update()
        {
            if (UpdateCounter == 0)
            {
                OnCollectionChanged(new NotifyCollectionChangedEventArgs(NotifyCollectionChangedAction.Reset));
            }
        }

        public bool IsBeingUpdated
        {
            get { return UpdateCounter != 0; }
        }
		#endregion

		string _DisplayName;

		/// <summary>
		/// When false, Load only fills items that already exist under a matching name, and elements
		/// with no match are skipped.
		/// </summary>
		private bool _CanCreateFromSerialization = true;

		public bool CanCreateItemsFromSerialization
		{
			get { return _CanCreateFromSerialization; }
			set
			{
				if (_CanCreateFromSerialization == value) return;

				_CanCreateFromSerialization = value;
			}
		}

		public Version Version { get; set; }

		public virtual bool DelayedLoading
		{
			get { return false; }
		}


		/// <summary>
		/// When both this and PropertyNameToBeSet are set, InsertItem writes this object by
		/// reflection into the named property of every inserted item.
		/// </summary>
		public object ObjectToBeSet;
		public string PropertyNameToBeSet;

		bool _Loaded;

		public bool IsLoaded
		{
			get { return _Loaded; }
			set { _Loaded = value; }
		}

		/// <summary>
		/// With onlycreate true, only missing items are created and IsLoaded stays false. With
		/// false, existing items receive their elements, IsLoaded becomes true, AfterLoaded fires
		/// and a Reset is raised.
		/// </summary>
		public void Load(bool onlycreate)
		{
			// Reads the element stored by the XMLSerialization setter. When it is null, no items
			// are touched, but the assign pass still marks the collection loaded and raises its
			// events.
			XElement data = _Serialization;

			// Keeping IsLoaded false during the passes makes OnCollectionChanged swallow the Add
			// notifications raised by created items.
			IsLoaded = false;

			if (data != null)
			{
				IsLoading = true;

				OnLoading();

				XElement element = data;


				if (element.HasElements)
				{
					// Elements without "Order" sort as 0, and OrderBy keeps document order for
					// ties. For Order values 2, missing and 1, the sequence is missing, 1, 2. A
					// value that Convert.ToInt16 cannot parse throws.
					foreach (XElement item in element.Elements().OrderBy(x => (x.Attribute("Order")) != null ? Convert.ToInt16(x.Attribute("Order").Value) : 0))
					{
						// Every child element needs a "name" attribute, because its value is read
						// directly.
						string versionname = ISerializableHelper.GetVersionName(item.Attribute("name").Value);
						// On the assign pass, items made in the create pass are found here by
						// name, so nothing is created twice.
						T newitem = TryGetValue(versionname);

						if (newitem == null)
						{
							if (CanCreateItemsFromSerialization == false)
							{
								continue;
							}

							Type elementtype = ISerializableHelper.GetElementType(item);
							

							if (elementtype != null)
							{
								newitem = this.GetNew(elementtype, versionname);
							}
						}

						if (onlycreate == false && newitem != null)
						{
							// A missing "Overriden" attribute gives a null string, which
							// Convert.ToBoolean turns into false.
							if (newitem is IAXSerializable)
							{
								((IAXSerializable)newitem).Overriden = Convert.ToBoolean(item.Attributes().Where(x => x.Name == "Overriden").Select(x => x.Value).FirstOrDefault());
							}
							
							// The item loads its own content from the element it is given.
							newitem.XMLSerialization = item;
						}

					}
				}

				IsLoading = false;
			}

			if (onlycreate == false)
			{
				IsLoaded = true;

				OnAfterLoaded(this, new EventArgs());
				this.OnCollectionChanged(new NotifyCollectionChangedEventArgs(NotifyCollectionChangedAction.Reset));
			}
		}

		/// <summary>
		/// Two passes, so every item exists before any item is assigned its data.
		/// </summary>
		public void Load()
		{
			this.Load(true);
			this.Load(false);
		}

		/// <summary>
		/// The IsLoading check keeps a call made during loading from starting a nested load.
		/// </summary>
		public void LoadIfNeeded()
		{
			if (IsLoaded == false && IsLoading == false)
			{
				Load();
			}
		}

		public void Reload()
		{

		}


		public event EventHandler AfterLoaded;

		protected virtual void OnAfterLoaded(object sender, EventArgs e)
		{
			if (AfterLoaded != null)
			{
				AfterLoaded(sender, e);
			}
		}

		public event EventHandler BeforeSerialization;

		protected virtual void OnBeforeSerialization(object sender, EventArgs e)
		{
			if (BeforeSerialization != null)
			{
				BeforeSerialization(sender, e);
			}
		}

		public virtual void OnLoading()
		{

		}

		public bool IsLoading  { get; set; }


		/// <summary>
		/// Name also becomes the element name used by GetXMLSerialization.
		/// </summary>
		public AXSerializableCollectionBase(string name = null)
		{
			Name = name;
		}

		string _Name;
		public string Name
		{
			get
			{
				return _Name;
			}
			set
			{
				_Name = value;
			}
		}

		/// <summary>
		/// The change is announced under the property name "DisplayName", not "Caption".
		/// </summary>
		public string Caption
		{
			get
			{
				return this._DisplayName;
			}
			set
			{
				if (_DisplayName == value) return;

				_DisplayName = value;
				OnPropertyChanged(new PropertyChangedEventArgs("DisplayName"));
			}
		}

		private bool _CanBeSerialized = true;


		public bool CanBeSerialized
		{
			get
			{
				return _CanBeSerialized;
			}
			set
			{
				_CanBeSerialized = value;
			}
		}

		public bool CanBeCreatedFromSerialization { get; set; }

		public int SerializationOrder { get; set; }

		/// <summary>
		/// Each item is cast to IAXSerializableComponent and IAXSerializable, so every item must
		/// implement both. Items whose CanBeSerialized is false are left out of the element.
		/// </summary>
		public XElement GetXMLSerialization(SupervisorCore.UserTypeEnum forUserType)
		{
			OnBeforeSerialization(this, new EventArgs());

			XElement result = new XElement(Name);

			foreach (IAXSerializableComponent item in this)
			{
				if (((IAXSerializable)item).CanBeSerialized)
				{
					result.Add(((IAXSerializableBase)item).GetXMLSerialization(forUserType));
				}
			}

			return result;
		}

		public XElement _Serialization;

		/// <summary>
		/// The getter serializes for SupervisorCore.UserMode. The setter stores the element and
		/// runs both load passes at once unless DelayedLoading is true, in which case a later Load
		/// or LoadIfNeeded uses the stored element.
		/// </summary>
		public XElement XMLSerialization
		{
			get
			{
				return this.GetXMLSerialization(SupervisorCore.UserMode);
			}
			set
			{
				_Serialization = value;

				if (this.DelayedLoading)
				{
					return;
				}
				this.Load(true);
				this.Load(false);

			}
		}

		/// <summary>
		/// Notifications pass only when loading has finished, the collection is loaded and no
		/// update is open.
		/// </summary>
		protected override void OnCollectionChanged(NotifyCollectionChangedEventArgs e)
		{
			if (this.IsLoading == false && this.IsLoaded && IsBeingUpdated == false)
			{
				base.OnCollectionChanged(e);
			}
		}


		/// <summary>
		/// Objects that are not of type T are ignored.
		/// </summary>
		public void Remove(object obj)
		{
			if (obj is T)
			{
				base.Remove((T)obj);
			}
		}

		public virtual bool IsLoadedAfterDeserialized
		{
			get { return true; }
		}

		List<Type> _ComponentTypes = new List<Type>();

		/// <summary>
		/// A type that is already registered is not added again.
		/// </summary>
		public void RegisterComponentType(params Type[] types)
		{
			foreach (Type item in types)
			{
				if (_ComponentTypes.Contains(item) == false)
				{
					_ComponentTypes.Add(item);
				}
			}
		}

		public bool OnlyRegisteredTypes;

		PropertySerializationInfos _SerializationInfo;

		/// <summary>
		/// Built on first use, and only when this collection itself implements IAXSerializable;
		/// otherwise it stays null.
		/// </summary>
		public PropertySerializationInfos SerializationInfo
		{
			get
			{
				if (_SerializationInfo == null)
				{
					if (this is IAXSerializable)
					{
						_SerializationInfo = new PropertySerializationInfos((IAXSerializable)this, false);
					}
				}

				return _SerializationInfo;
			}
		}


		protected virtual Type[] ComponentTypes
		{
			get { return new Type[] { typeof(T) }; }
		}

		/// <summary>
		/// Union removes duplicates: ComponentTypes {T} and registered {T, X} give {T, X}. When
		/// OnlyRegisteredTypes is true, only registered types are returned.
		/// </summary>
		public IEnumerable<Type> GetAssignableTypes()
		{
			if (OnlyRegisteredTypes == false && ComponentTypes != null)
			{
				return ComponentTypes.Union(this._ComponentTypes);
			}
			else
			{
				return this._ComponentTypes;
			}
		}

		public IEnumerable<PropertyInfo> GetPropertiesForSerialization(SupervisorCore.UserTypeEnum forUserType)
		{
			return SerializationInfo.PropertiesForSerialization(forUserType);
		}

		public void AddNew()
		{
			GetNew();
		}

		public void AddNew(Type ofType)
		{
			GetNew(ofType);
		}

		/// <summary>
		/// Null items are dropped silently. Items with blank names get a GUID string before
		/// insertion.
		/// </summary>
		protected override void InsertItem(int index, T item)
		{
			if (item != null)
			{
				if (string.IsNullOrWhiteSpace(item.Name))
				{
					item.Name = this.GetUniqueName();
				}

				if (this.ObjectToBeSet != null && string.IsNullOrWhiteSpace(this.PropertyNameToBeSet) == false)
				{
					item.GetType().GetProperty(this.PropertyNameToBeSet).SetValue(item, ObjectToBeSet, null);
				}

				base.InsertItem(index, item);
			}
		}

		protected virtual void AfterComponentCreated(T item)
		{
		}

		/// <summary>
		/// Types derived from AXSerializableBase are built through a constructor that takes the
		/// name. Any other type is ignored, and a parameterless T is built instead.
		/// </summary>
		protected virtual T CreateNew(Type type, string name = null)
		{
			T item;

			if (typeof(AXSerializableBase).IsAssignableFrom(type))
			{
				item = (T)Activator.CreateInstance(type, name);
			}
			else
			{
				item = Activator.CreateInstance<T>();
			}

			return item;
		}

		public T GetNew(string name = null)
		{
			return GetNew(typeof(T), name);
		}

		/// <summary>
		/// When name is blank, a GUID string is used. Add goes through InsertItem, so the item is
		/// inserted and the collection's notifications apply.
		/// </summary>
		public T GetNew(Type type, string name = null)
		{
			T newitem = this.CreateNew(type, name);

			if( newitem != null)
			{
				if (string.IsNullOrWhiteSpace(name))
				{
					name = this.GetUniqueName();
				}
				newitem.Name = name;
				this.Add(newitem);
			}

			return newitem;
		}

		/// <summary>
		/// Linear search that returns the first item with an equal name, or default(T) when there
		/// is none.
		/// </summary>
		public T TryGetValue(string name)
		{
			foreach (T item in this)
			{
				if (item.Name == name)
				{
					return item;
				}
			}

			return default(T);
		}

		/// <summary>
		/// The prefix is ignored; every call returns a fresh GUID string.
		/// </summary>
		public string GetUniqueName(string prefix = null)
        {
			return Guid.NewGuid().ToString();
		}

		public string ElementsDefaultName = "Component";


		/// <summary>
		/// Disposes the disposable items but leaves them in the collection.
		/// </summary>
		public void Dispose()
		{
			foreach (T item in this.Items)
			{
				if (item is IDisposable)
				{
					((IDisposable)item).Dispose();
				}
			}
		}
	}

	public class AXSerializialbleCollection<T> : AXSerializableCollectionBase<T>, IAXSerializialbleCollection, IAXSerializable, IAXFormProvider where T : IAXSerializableComponent
	{
		public bool CanBePropertySerialized(string propertyName)
		{
			return true;
		}

		private bool _SerializeAllProperties = true;

		/// <summary>
		/// The form must not be null, because the constructor subscribes to its ObjectChanged
		/// event.
		/// </summary>
		public AXSerializialbleCollection(AXForm form, string name = null)
            : base(name)
        {
			this.Form = form;
			this.Form.ObjectChanged += Form_ObjectChanged;
        }

        public AXForm Form { get; set; }

        public bool Overriden { get; set; }

        public bool ExistsInParent { get; set; }

        /// <summary>
        /// An added object or a modification reset both lead to a full Reset of this collection.
        /// </summary>
        void Form_ObjectChanged(object sender, IAXObjectChangedEventArgs e)
        {
            if (e.Reason == IAXObjectChangedReasonEnum.ObjectAdded)
            {
                this.OnCollectionChanged(new NotifyCollectionChangedEventArgs(NotifyCollectionChangedAction.Reset));
            }

            if (e.Reason == IAXObjectChangedReasonEnum.ModificationReset)
            {
                this.OnCollectionChanged(new NotifyCollectionChangedEventArgs(NotifyCollectionChangedAction.Reset));
            }
        }

		/// <summary>
		/// After the base insert, which may have dropped a null item, AXComponent items are also
		/// registered with the form.
		/// </summary>
		protected override void InsertItem(int index, T item)
		{
			base.InsertItem(index, item);

			if (item is AXComponent)
			{
				this.Form?.AddBase(item);
			}
		}

		/// <summary>
		/// The type is built with (Form, name) when it is assignable to T or AXSerializable.
		/// Otherwise default(T) is returned, and GetNew then adds nothing.
		/// </summary>
		protected override T CreateNew(Type type, string name = null)
		{
			if (typeof(T).IsAssignableFrom(type) || typeof(AXSerializable).IsAssignableFrom(type))
			{
				return (T)Activator.CreateInstance(type, Form, name);
			}
			return default(T);
		}

		/// <summary>
		/// The form gate runs first, and the base gate still applies afterwards.
		/// </summary>
		protected override void OnCollectionChanged(NotifyCollectionChangedEventArgs e)
		{
            if (Form.IsLoaded && Form.IsBeingUpdated == false)
			{
				base.OnCollectionChanged(e);
			}
		}

		public bool SerializeAllProperties
		{
			get
			{
				return _SerializeAllProperties;
			}
			set
			{
				if (_SerializeAllProperties == value)
				{
					return;
				}

				_SerializeAllProperties = value;
			}
		}
	}
}
