/*
 * Models a template form separately from the controls that display it. It owns panes, data
 * sources, menus and serializable settings, and reaches the UI through events and SupervisorCore
 * calls. Run builds the collections inside BeginInit/EndInit and calls the subclass hooks. Load
 * then applies the XML serialization to the form's own properties, then to its data sources and
 * panes. Bindable properties read their backing fields through GetMemberValue and write through
 * SetMemberValue, which records each change and raises ObjectChanged once the form is initialized,
 * loaded and outside BeginUpdate. Forms can nest under a ParentForm and follow its activation, and
 * property changes in their AXSpace session refresh control reachability.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Drawing;
using System.Linq;
using System.Linq.Expressions;
using System.Reflection;
using System.Xml.Linq;
using System.Threading.Tasks;

using Torravio.Framework.Application;
using DevExpress.Xpo;
using Torravio.Graphics;
using DevExpress.Xpo.Helpers;
using DevExpress.Data.Filtering;
using System.Windows.Forms;
using DisplayNameAttribute = System.ComponentModel.DisplayNameAttribute;

namespace Torravio.Framework
{
    /// <summary>
    /// Base form for all template forms, provides serialization, binding to dataset and other features
    /// </summary>
    public class AXForm : Container, IAXSerializable, IAXSerializableBase, IAXLoadable, IAXBindableObject, IAXValueProvider, IAXInteractive, IAXaSyncProgressListener,IAXPersistentSerializable, IAXFormProvider
    {
        #region public properties

        public bool Overriden { get; set; }

        public bool ExistsInParent { get; set; }

        bool _AutoSize;
        bool _CanBeSerializationChanged;
        bool _IsShown;
        AXForm _ParentForm;
        DetailVisibilityEnum _DetailVisibility;
        AXInteraction _Interaction;
        string _CaptionBase;
        XElement _PanesLayout;
        PanesColl _Panes;
        bool _BarCodeVisibleInLabel;
        string _Label;
        bool _ReloadRequestWhenActivated;
        bool _Active;
        bool _DataLoadingEnabled;
        /// <summary>
        /// Last color seen by the CaptionBase setter. It is compared with the current GetColor
        /// result, so a color change alone can raise CaptionChanged even when the caption text
        /// stays the same.
        /// </summary>
        Color? oldcolor;
        string _Description;
        string _Caption;
        bool _Maximizied;
        bool _Centered;
        DetailOrientationEnum _Orientation;
        int _MinScreenResolutionForDetail;
        bool _DetailVisible;
        public bool IsProgressShown;
        IAXSerialization _Serialization;
        bool IsRunning;
        int _Left;
        int _Top;
        int _Height;
        int _Width;
        ToolbarTypeEnum _ToolBarType;
        /// <summary>
        /// Nesting depth of BeginInit/EndInit. The form counts as initialized only when this is
        /// back at zero after an EndInit.
        /// </summary>
        int InitCounter;
        bool _IsInitialized;
        /// <summary>
        /// Nesting depth of BeginUpdate/EndUpdate. While it is above zero, SetMemberValue and
        /// Update raise no ObjectChanged.
        /// </summary>
        int UpdateCounter;
        /// <summary>
        /// Read by UpdateControlsReachability, which does nothing while it is non-zero. The
        /// SuspendLayout and ResumeLayout methods in this class don't change it.
        /// </summary>
        public int SuspendLayoutCounter;
        /// <summary>
        /// Nesting depth of BeginDataLoading/EndDataLoading. While it is above zero, ReadOnly
        /// assignments are parked in ReadOnlyRequest instead of being applied.
        /// </summary>
        public int IsDataLoadingCounter;
        /// <summary>
        /// Set after the first OnLoading pass, so the creating Load(true) calls on data sources and
        /// panes run only once per form.
        /// </summary>
        bool controlsCreated;
        AXPane _MainPane;
        public bool IsBeingSerialized;
        /// <summary>
        /// ReadOnly value requested while data was loading. EndDataLoading applies it when the
        /// loading counter reaches zero. It is null when no request is pending.
        /// </summary>
        bool? ReadOnlyRequest;
        public List<XElement> ParentSerializations;
        IAXDataDescription _ObjectToBeFocused;
        AXFormTask _AXTask;
        AXSpace _DataSpace;
        bool _IsLoading;
        XElement _Layout;
        bool _Loaded;
        string _Name;
        XElement _XmlSerialization;
        PropertySerializationInfos _SerializationInfo;
        bool _SerializeAllProperties;
        bool _Visible;

        /// <summary>
        /// Run replaces this instance unless it is given a null array. A call with no arguments
        /// still gets a fresh empty one. Show reads the owner form from the "inform" entry.
        /// </summary>
        public NamedParameters Parameters = new NamedParameters();
        /// <summary>
        /// Subscriptions for which this form is the publisher, scanned by name in Publish.
        /// Subscription is a struct, so the collection holds copies and changing one after adding
        /// has no effect on the stored entry.
        /// </summary>
        public Collection<Subscription> Subscriptions = new Collection<Subscription>();
        public string filename = "E:\\pokus.xml";
        bool ShowIndicator = true;
        bool _ReadOnly = true;
        Collection<AXDataFieldMenuItem> _MenuDataFields = new Collection<AXDataFieldMenuItem>();

        /// <summary>
        /// Modal display is delegated to the supervisor, and its dialog result is returned
        /// unchanged.
        /// </summary>
        public SupervisorCore.AXDialogResultEnum ShowDialog()
        {
            return Supervisor.ShowFormDialog(this);
        }

        public NavigationDecision GetNextControl()
        {
            return AXBehaviour.Navigate(this);
        }

        /// <summary>
        /// The base allows every property name. Overrides can exclude properties from serialization
        /// by name.
        /// </summary>
        public virtual bool CanBePropertySerialized(string propertyName)
        {
            return true;
        }
       
        bool _IsDialog = false;
        [AXBindable("Orientation")]
        [AXEnumSerializable(PropertyType = SupervisorCore.UserTypeEnum.UserAdmin)]
        public DetailOrientationEnum Orientation
        {
            // Like the other bindable properties, reads go through GetMemberValue, which returns
            // the field as it is, and writes go through SetMemberValue, which records the change
            // and may raise ObjectChanged.
            get 
            {
                return GetMemberValue("Orientation", ref _Orientation);
            
            }
            set { SetMemberValue("Orientation", value, ref _Orientation); }
        }


        public AXInteraction Interaction
        {
            get { return _Interaction; }
            // The guard compares references, so assigning the same instance again doesn't call
            // OnInteractionChanged.
            set  
            {
                if (_Interaction == value) return;

                _Interaction = value;

                OnInteractionChanged(value);
            }
        }

        /// <summary>
        /// Objects that don't implement ISynchronizeInvoke are ignored, which leaves
        /// SynchronizingObject and the OnSyncObjectSet hook untouched.
        /// </summary>
        public void SetSyncObject(object obj)
        {

            var sync = obj as ISynchronizeInvoke;

            if (sync != null)
            {
                SynchronizingObject = sync;

                OnSyncObjectSet();
            }

        }

        #region IAXaSyncProgressListener Members
        protected virtual void OnSyncObjectSet() { }

        public System.ComponentModel.ISynchronizeInvoke SynchronizingObject { get; private set; }

        #endregion IAXaSyncProgressListener Members

        protected virtual void OnInteractionChanged(AXInteraction interaction)
        { }




        /// <summary>
        /// Blocks the caller until ChangeSerializationAsync finishes, then returns its result.
        /// </summary>
        public AXForm ChangeSerialization(IAXSerialization s, bool force = false)
        {
            return ChangeSerializationAsync(s, force).ConfigureAwait(false).GetAwaiter().GetResult();
        }
        /// <summary>
        /// Unless force is set, a serialization with the same name as the current one returns this
        /// form unchanged; two nulls count as the same name. Otherwise each
        /// ChangeSerializationRequest handler is awaited in turn, all sharing one event-args
        /// object, and the result is whatever Form the handlers left in it. With no handlers, or
        /// with a null s whose name differs from the current one, the result is null. Example:
        /// current name "A", s named "A", force false gives this form.
        /// </summary>
        public async Task<AXForm> ChangeSerializationAsync(IAXSerialization s, bool force = false)
        {
            if (!force)
            {
                if (s?.Name == Serialization?.Name)
                    return this;
            }
            if (ChangeSerializationRequest!=null && s!=null)
            {
                var data = new AXChangeSerializationEventArgs() { Serialization = s };
                // The invocation list is walked so each handler's task is awaited one after
                // another. Awaiting the multicast delegate directly would await only the task of
                // the last handler.
                foreach (AXChangeSerializationDelegate d in ChangeSerializationRequest.GetInvocationList())
                {
                    await d.Invoke(this, data);
                    
                }
                return data.Form;
            }
            return null;

        }

         public  event AXChangeSerializationDelegate ChangeSerializationRequest;

         /// <summary>
         /// Switching parents moves the three event subscriptions from the old parent to the new
         /// one, so a form reacts only to its current parent. Assigning null, as Dispose does, only
         /// unhooks.
         /// </summary>
         public AXForm ParentForm
         {
             get
             {
                 return _ParentForm;
             }
             set
             {
                 if (_ParentForm == value)
                     return;

                 if (_ParentForm != null)
                 {
                     _ParentForm.OnAfterReload -= _ParentForm_OnAfterReload ;
                     _ParentForm.ReadOnlyChanged -= _ParentForm_ReadOnlyChanged;
                     _ParentForm.Activated -= _ParentForm_Activated;
                 }
                
                 _ParentForm = value;

               
              
                 if (_ParentForm != null)
                 {

                     _ParentForm.OnAfterReload += _ParentForm_OnAfterReload;
                     _ParentForm.ReadOnlyChanged += _ParentForm_ReadOnlyChanged;
                     _ParentForm.Activated += _ParentForm_Activated;
                  
                 }

             }
         }

         /// <summary>
         /// Copies the parent's Active state. Through the Active setter this raises this form's own
         /// Activated, so activation passes down a chain of nested forms.
         /// </summary>
         void _ParentForm_Activated(object sender, EventArgs e)
         {
             if (ParentForm != null)
                 Active = ParentForm.Active;
             

         }

         void _ParentForm_ReadOnlyChanged(object sender, EventArgs e)
         {
         }
         void _ParentForm_OnAfterReload(object sender, EventArgs e)
         {
         }
       
        /// <summary>
        /// Lets a form be used where a pane is expected. It yields the first pane flagged
        /// IsMainPane, or null when there is none.
        /// </summary>
        public static implicit operator AXPane(AXForm form)
         {
             return form.Panes.FirstOrDefault(x => x.IsMainPane == true);
         }



        [AXBindable("Caption")]
        [AXSerializable]
        public string Caption
        {
            get
            {
                return GetMemberValue("Caption", ref _Caption);
            }
            set
            {
                SetMemberValue("Caption", value, ref _Caption);

            }
        }
        /// <summary>
        /// This method is useful for subforms. Subform can have one set caption for the task.
        /// Caption of the active tasks must be copied to the active caption;
        /// </summary>
        [AXBindable("CaptionBase")]
        public string CaptionBase
        {
            get
            {
                return _CaptionBase;
            }
            // When the value changes, SetMemberValue returns true and CaptionChanged can only come
            // through OnObjectChanged, once the form is loaded, initialized and not updating. When
            // the value is unchanged but GetColor differs from the last color seen, CaptionChanged
            // is raised here directly. oldcolor is refreshed on every assignment either way.
            set
            {
                var c = GetColor();
                var ch = c != oldcolor;
                oldcolor = c;
                if (!SetMemberValue("CaptionBase", value, ref _CaptionBase) && ch)
                {
                    if (CaptionChanged != null)
                        CaptionChanged(this, new EventArgs());
                }

            }
        }
        /// <summary>
        /// Checks in order Caption, then CaptionBase, then the task's caption, and treats empty
        /// strings as missing. For example, Caption "" with CaptionBase "Orders" yields "Orders".
        /// Returns null when none of them applies.
        /// </summary>
        public virtual string GetCaption()
        {
            if (!string.IsNullOrEmpty(Caption))
                return Caption;
            else
            if (!string.IsNullOrEmpty(CaptionBase))
                return CaptionBase;
            else
            if (this.Task != null)
                return this.Task.Caption;
            else
                return null;
        }
        /// <summary>
        /// event that occurs when caption changes
        /// </summary>

        public event EventHandler CaptionChanged;
        #region Serialization

     
        #endregion
        #region Description
        /// <summary>
        /// form description - more detailed info
        /// </summary>
        [AXSerializable]
        [AXBindable("Description")]
        public string Description
        {
            get
            {
                return GetMemberValue("Description", ref _Description);
            }
            set
            {
                SetMemberValue("Description", value, ref _Description);
            }
        }
        public virtual string GetDescription()
        {
            return Description;
        }
        #endregion
         
        #region Label
        [AXBindable("Label")]
        [AXSerializable]
        [DisplayName("Popisek úlohy")]
        public string Label
        {
            get
            {
                return GetMemberValue("Label", ref _Label);
            }
            set
            {
                SetMemberValue("Label", value, ref _Label);
            }
        }
  
        #endregion

        #region CanBeChanged


        #endregion CanBeChanged
        #region Loading

        /// <summary>
        /// if true, barcode picture is visible i label
        /// </summary>
        [AXBindable("BarCodeVisibleInLabel")]
        [AXSerializable]
        public bool BarCodeVisibleInLabel
        {
            get
            {
                return GetMemberValue("BarCodeVisibleInLabel", ref _BarCodeVisibleInLabel);
            }
            set
            {
                SetMemberValue("BarCodeVisibleInLabel", value, ref _BarCodeVisibleInLabel);
            }
        }
        #endregion Loading

        #region Events
       

        #endregion Events
        #region Save/Export/Choose window(s)
       
        #endregion Save/Export/Choose window(s)
        #region Operation asynchronous
        public virtual void OnAsyncOperationCompleted(bool canceled = false)
        {
            if (AsyncOperationCompleted != null)
                AsyncOperationCompleted(this, new EventArgs());
                
        }
        public event EventHandler AsyncOperationCompleted;
        public bool IsCancelAsynOperationPending { get; set; }

        /// <summary>
        /// Only raises CancelAsyncOperationRequest. Stopping the work is left to subscribers, and
        /// IsCancelAsynOperationPending is not set here.
        /// </summary>
        public void CancelAsyncOperation()
        {
            if (CancelAsyncOperationRequest != null)
                CancelAsyncOperationRequest(this, new EventArgs());
        }

        public event EventHandler CancelAsyncOperationRequest;
        #endregion
        #region communication
        /// <summary>
        /// Null arguments are replaced by default texts, so ShowWaitWindow never receives null
        /// strings from this method.
        /// </summary>
        public void ShowProgress(string description, string caption = null)
        {
            if (caption == null)
                caption = "Počkejte" ;
            if (description == null)
                description = "pracuji ...";
             ShowWaitWindow(description, caption);
        }
        /// <summary>
        /// calls form supervisor waiting procedure
        /// </summary>
        public void ShowWaitWindow(string caption, string description = null)
        {
            // Only a top-level form, one without a ParentForm, drives the supervisor's wait
            // window; on nested forms this call does nothing. HideWaitForm follows the same rule.
            if (ParentForm == null)
                SupervisorCore.ShowWaitWindow(caption, description);
        }
        /// <summary>
        /// calls form supervisor waiting procedure
        /// </summary>
        public void HideWaitForm()
        {
            if (ParentForm == null)
            SupervisorCore.HideWaitForm();
        }
        /// <summary>
        /// used for track progress of service that need indication. this minimal needed indication
        /// not guarante the same ui or same way of indication!!
        /// </summary>

        public void ReportProgress(int itemsDone, int outOf, string description)
        {
            ShowWaitWindow(null,description);
        }
       

        public void HideProgress()
        {
            HideWaitForm();
        }
        #endregion
        #endregion
        #region CONSTRUCTOR

        public void AddDataSource(AXDataSource dataSource)
        {
            DataSources.Add(dataSource);
        }

        /// <summary>
        /// DataSources is looked up by name (see GetDataSourceByName), so the name is set before
        /// the source is added.
        /// </summary>
        public void AddDataSource(AXDataSource dataSource, string name)
        {
            dataSource.Name = name;
            DataSources.Add(dataSource);
        }

        public bool IsNested { get; set; }

        public bool ShowDeleteButton { get; set; } = true;

        public bool ShowOKButton { get; set; } = true;

         /// <summary>
         /// Only stores the task. Panes, DataSources, MainPane and the menus are null until Run
         /// creates them.
         /// </summary>
         public AXForm(AXFormTask task = null)
        {
            this.Task = task;
 
        }

        /// <summary>
        /// Creates collections, main pane and menus of the form and processes the run arguments.
        /// </summary>
        public void Run(params object[] args)
        {
            // Run executes once per instance, and later calls return immediately. IsRunning is
            // never cleared here.
            if (IsRunning)
                return;

            IsRunning = true;
            // BeginInit here and EndInit after Init keep the form uninitialized while it is built.
            // Property writes during construction therefore raise no ObjectChanged, and EndInit
            // then raises a single Initialized notification.
            BeginInit();

            if (args != null)
            {
                Parameters = new NamedParameters();
                // The type checks are separate ifs, so an argument matching several types is
                // handled by each branch. A string, being IEnumerable, goes to Parameters.Parse.
                // An AXSpace argument becomes the data space and marks the form nested, so Dispose
                // leaves that space alone.
                foreach (object arg in args)
                {
                    if (arg is AXSpace)
                    {
                        _DataSpace = (AXSpace)arg;
                        IsNested = true;
                    }
                    if (arg is IAXSerialization)
                        Serialization = (IAXSerialization)arg;
                    if (arg is NamedParameter)
                        Parameters.Add((NamedParameter)arg);
                    if (arg is IEnumerable)
                        Parameters.Parse((IEnumerable)arg);
                }
            }

            // The main pane is created flagged IsMainPane and added to Panes. This lets both the
            // MainPane field and the implicit AXPane conversion find it.
            _Panes = new PanesColl(this, "Panes") { ElementsDefaultName = "Pane" };
            DataSources = new DataSourcesColl(this, "DataSources") { ElementsDefaultName = "DataSource", Caption = "Datové zdroje" };
            _MainPane = new AXPane(this, null) { Name = "MainPane", IsMainPane = true };
            Panes.Add(_MainPane);

            // Each form gets a site data source named "Site" inside DataSources. Dispose releases
            // it separately from the container components.
            SiteDataSource = new AXSiteDataSource(this);
            SiteDataSource.Name = "Site";
            DataSources.Form = this;
            DataSources.ElementsDefaultName = "DataSource";
            DataSources.Add(SiteDataSource);

            Menu = new AXMenu(this, "Menu");
            ToolBar = new AXMenu(this, "ToolBar");

            // Init is the subclass hook for building the form and runs while initialization is
            // still open. EndInit, OnRunning with the same arguments, and AfterRun follow in that
            // order.
            Init();
            EndInit();
            OnRunning(args);
            AfterRun();
            SupervisorCore.ShowTime("form run");
        }

        /// <summary>
        /// Replaces the stored XML and forces a reload even if the form was already loaded. The
        /// panes' load flags are cleared after Load, so each pane loads again when it is next
        /// asked. Before initialization Load does nothing, and only the XML and the flags change.
        /// </summary>
        public void ImportSerialization(XElement xml)
        {
            XMLSerialization = xml;
            IsLoaded = false;
            Load();
            foreach (AXPane pane in Panes)
                pane._IsLoaded = false;

            if (SerializationImported != null)
                SerializationImported(this, new EventArgs());
        }

        public event EventHandler SerializationImported;

        /// <summary>
        /// Routes components into the form's collections rather than the container: data sources to
        /// DataSources, panes to Panes, and controls to the main pane. Any other component, and
        /// null, is silently dropped.
        /// </summary>
        public override void Add(IComponent component)
        {
            if (component is IAXDataSource)
            {
                DataSources.Add((IAXDataSource)component);
                return;
            }
            if (component is AXPane)
            {
                Panes.Add((AXPane)component);
                return;
            }
            if (component is AXControl)
                MainPane.Controls.Add((AXControl)component);
        }

        /// <summary>
        /// Adds straight to the underlying container. For AXComponents that received a site, the
        /// site name is set to ComponentName. Objects that are not IComponent are ignored.
        /// </summary>
        public void AddBase(object component)
        {
            if (component is IComponent)
            {
                IComponent comp = (IComponent)component;
                base.Add(comp);
                if (comp is AXComponent && comp.Site != null)
                    ((AXComponent)comp).Site.Name = ((AXComponent)comp).ComponentName;
            }
        }

        public virtual void OnRunning(params object[] args)
        {
        }

        public virtual void AfterRun()
        {
        }

        public virtual void PreloadData()
        {
        }

        public virtual Color? GetColor()
        {
            return null;
        }

        public Image GetImage()
        {
            return null;
        }

        [AXBindable("CanBeSerializationChanged")]
        [AXSerializable]
        public bool CanBeSerializationChanged
        {
            get { return GetMemberValue("CanBeSerializationChanged", ref _CanBeSerializationChanged); }
            set { SetMemberValue("CanBeSerializationChanged", value, ref _CanBeSerializationChanged); }
        }

        [AXBindable("Serialization")]
        public IAXSerialization Serialization
        {
            get { return GetMemberValue("Serialization", ref _Serialization); }
            set { SetMemberValue("Serialization", value, ref _Serialization); }
        }

        public virtual IList GetReportData(string reportName = null)
        {
            return null;
        }

        public virtual void OpenReportViewer()
        {
        }

        public virtual void BeforeClose()
        {
        }

        /// <summary>
        /// Creates controls on the main pane for all members of the metadata which have no control yet.
        /// </summary>
        public void RetrieveFields(AXMetadata classInfo)
        {
            // BeginUpdate and EndUpdate(true) around the additions give one Updated notification
            // at the end, but only when no outer update is open. The main pane is loaded first, so
            // its existing controls are known before the duplicate check.
            BeginUpdate();
            MainPane.LoadIfNeeded();
            if (classInfo != null)
            {
                IAXDataSource dataSource = null;
                // The loop has no break, so when several data sources share the metadata, the last
                // one in DataSources is used.
                foreach (IAXDataSource ds in DataSources)
                {
                    if (((IAXDataProvider)ds).DataSourceMetadata == classInfo)
                        dataSource = ds;
                }

                if (dataSource != null)
                {
                    foreach (AXMemberInfo member in classInfo.Members.Values)
                    {
                        bool exists = false;
                        foreach (AXControl control in MainPane.Controls)
                        {
                            // A member counts as covered when a control carries the generated name
                            // "AXComponent_" plus the member name, or is already bound to the same
                            // data source and field. && binds tighter than ||.
                            if (control.Name == "AXComponent_" + member.Name || control.DataSource == dataSource && control.FieldName == member.Name)
                            {
                                exists = true;
                                break;
                            }
                        }
                        if (!exists)
                            Add(GetDataFieldByMember(dataSource, member.Name));
                    }
                }
            }
            EndUpdate(true);
        }

        /// <summary>
        /// Creates control suitable for the type of the member and adds it to the main pane of the form.
        /// </summary>
        public static AXControl GetDataFieldByMember(IAXDataSource dataSource, string fieldName)
        {
            // The data source must also implement IAXDataProvider and IAXFormProvider, or the
            // casts throw InvalidCastException. Returns null when GetMemberRecursive finds no
            // member for the field.
            AXMemberInfo memberInfo = ((IAXDataProvider)dataSource).DataSourceMetadata.GetMemberRecursive(fieldName);
            if (memberInfo != null)
            {
                Type memberType = memberInfo.MemberType;
                AXForm form = ((IAXFormProvider)dataSource).Form;
                AXControl control = null;

                // The checks run in sequence without else, so a later match replaces an earlier
                // one. A list member of an XPBaseCollection type ends up as a viewer, and a
                // DateTime member becomes a date field. A member type that matches nothing falls
                // back to the text field.
                if (memberInfo.IsList)
                    control = new AXViewerControl(form, null);
                if (typeof(AXDataObject).IsAssignableFrom(memberType))
                    control = new AXLookUpControl(form, null);
                if (memberType.IsEnum)
                    control = new AXComboEdit(form, null);
                if (typeof(DateTime) == memberType)
                    control = new AXDateTimeDataField(form, null);
                if (typeof(XPBaseCollection).IsAssignableFrom(memberType))
                    control = new AXViewerControl(form, null);
                // XPO's SizeAttribute with -1 means unlimited size. Such a property becomes a memo
                // field whatever matched before, while a plain string without it stays a text
                // field.
                if (memberInfo.PropertyInfo != null)
                {
                    SizeAttribute size = AXExtensionsCore.GetCustomAttribute<SizeAttribute>(memberInfo.PropertyInfo);
                    if (size != null && size.Size == -1)
                        control = new AXMemoDataField(form, null);
                }
                if (control == null)
                    control = new AXTextDataField(form, null);

                control.DataSource = dataSource;
                control.FieldName = fieldName;
                control.Name = "AXComponent_" + fieldName;
                form.MainPane.Controls.Add(control);
                return control;
            }
            return null;
        }

        /// <summary>
        /// Panes and data sources are emptied first, and then the components left in the underlying
        /// container are removed.
        /// </summary>
        public void Clear()
        {
            Panes.Clear();
            DataSources.Clear();
            // Components[0] is removed each time until the container is empty.
            while (Components.Count > 0)
                Remove(Components[0]);
        }




        #endregion constructor
        #region Closing & Showing
      /// <summary>
        /// close form (Metoda zavolaná po uzavíraní formuláře)
        /// </summary>
        public void Close(bool queryClose = true, bool throwException = false)
        {
            // If queryClose is true and QueryClose refuses, the form stays open. With
            // throwException an OperationCanceledException propagates; otherwise nothing happens.
            // When closing goes ahead, BeforeClose runs, and IsClosing is true while the Closed
            // handlers run, so a nested Close from them returns at once. IsClosing is then reset.
            if (IsClosing)
                return;

            try
            {
                if (queryClose && !QueryClose())
                {
                    if (throwException)
                        throw new OperationCanceledException();
                }
                else
                {
                    BeforeClose();
                    IsClosing = true;

                    OnClosed(this, new EventArgs());



                }
                IsClosing = false;
            }
            catch (Exception ex)
            {
                // Any exception is rethrown when throwException is set. Otherwise it is shown
                // through SupervisorCore, except cancellations, which are swallowed quietly.
                if (throwException)
                    throw;

                if (!(ex is OperationCanceledException))
                    SupervisorCore.ShowException(ex);
            }
        }
    
        /// <summary>
        /// Skips QueryClose and BeforeClose and leaves IsClosing true afterwards. Later Close or
        /// HardClose calls on this instance then do nothing.
        /// </summary>
        public void HardClose()
        {
            if (!IsClosing )
            {
                IsClosing = true;
                OnClosed(this, new EventArgs());
            }
        }
        /// <summary>
        /// A form that is already shown is only made visible again. Otherwise only top-level forms
        /// are handed to the supervisor, with the form from the "inform" parameter as owner when
        /// one is given. A form with a ParentForm isn't shown by this method.
        /// </summary>
        public void Show()
        {
            if (IsShown)
            {
                Visible = true;
                return;
            }

            if (ParentForm == null)
            {
                AXForm afParent = this.Parameters["inform"] as AXForm;

                if (afParent != null)
                {
                    Supervisor.ShowForm(this, afParent);
                }
                else
                    Supervisor.ShowForm(this, null);
            }
        }
        public void Hide()
        {
            this.Visible = false;
        }

        /// <summary>
        /// Setting it to false raises BeforeHiding through OnObjectChanged when notifications are
        /// active. ReloadData does nothing while it is false.
        /// </summary>
        public bool Visible
        {
            get { return GetMemberValue("Visible", ref _Visible); }
            set { SetMemberValue("Visible", value, ref _Visible); }
        }

        /// <summary>
        /// Called before form is hidden
        /// </summary>
        public event EventHandler BeforeHiding;



        #endregion

        #region Collection search
        /// <summary>
        /// Check if comoponent exists in te form
        /// </summary>
        public bool ContainsComponent(IComponent component)
        {
            // Compares by reference against the container's own components.
            foreach (object o in Components)
            {
                if ((IComponent)o == component)
                    return true;
            }
            return false;
        }
        /// <summary>
        /// Check if component with name exists in the form
        /// </summary>
        public bool ContainsName(string name)
        {
            // Only AXComponent names are compared, with ordinal string equality. Other components
            // never match.
            foreach (IComponent o in Components)
            {
                if (o is AXComponent && ((AXComponent)o).Name == name)
                    return true;
            }
            return false;
        }
        /// <summary>
        /// Find and returns the dataset in the form based on the name of the data source
        /// </summary>
        /// <param name="name"></param>
        /// <returns>Return dataset </returns>
        public IAXDataSource GetDataSourceByName(string name)
        {
            

            var ds = DataSources.TryGetValue(name);
            

            return ds;
        }
        #endregion Collection search
        #region AFCOmmon
        /// <summary>
        /// Assembly.GetType returns null for an unknown class name, and Activator.CreateInstance
        /// then throws ArgumentNullException. The class needs a public parameterless constructor.
        /// </summary>
        public static object GetInstance(string assemblyName, string className)
        {
            Assembly _assembly = Assembly.Load(new AssemblyName(assemblyName));
            Type _controlType = _assembly.GetType(className);
            return Activator.CreateInstance(_controlType);
            
        }

        /// <summary>
        /// Loads only when the form is initialized, not yet loaded and not currently loading, so a
        /// call made during OnLoading doesn't recurse.
        /// </summary>
        public void LoadIfNeeded()
        {
            if (IsInitialized && !IsLoaded && !IsLoading)
                Load();
        }

        #endregion

        #region IAXBindableObject Members


        /// <summary>
        /// Begins the init.
        /// </summary>
        public void BeginInit()
        {
            InitCounter++;

            
        }

        /// <summary>
        /// Initialized is raised only when the outermost EndInit brings the counter to zero. For
        /// example, two BeginInit calls followed by two EndInit calls give one notification.
        /// </summary>
        public void EndInit()
        {
            InitCounter--;
            if (InitCounter == 0)
            {
                _IsInitialized = true;
                OnObjectChanged(this, new IAXObjectChangedEventArgs(this, IAXObjectChangedReasonEnum.Initialized));
            }
        }

        public bool IsBeingInitialized { get { return InitCounter > 0; } }

        /// <summary>
        /// Needs both the flag and a zero counter, so a BeginInit after initialization makes the
        /// form count as uninitialized until the matching EndInit.
        /// </summary>
        public bool IsInitialized { get { return _IsInitialized && InitCounter == 0; } }

        public void BeginUpdate()
        {
            UpdateCounter++;
        }

        /// <summary>
        /// The counter never drops below zero. With notifyUpdated, Update raises Updated only when
        /// this call closes the outermost update. After BeginUpdate twice, the first EndUpdate
        /// leaves 1 and stays silent, and the second one raises the notification.
        /// </summary>
        public void EndUpdate(bool notifyUpdated = true)
        {
            if (UpdateCounter > 0)
                UpdateCounter--;

            if(notifyUpdated)
            Update();
        }

        public void Update()
        {
            if (UpdateCounter == 0)
                OnObjectChanged(this, new IAXObjectChangedEventArgs(this, IAXObjectChangedReasonEnum.Updated));
        }

        public bool IsBeingUpdated { get { return UpdateCounter != 0; } }

      
        #region IAXValueProvider

        public bool IsDisposed;
   


        /// <summary>
        /// Returns the backing field unchanged, and propertyName plays no part in the result. It
        /// pairs with SetMemberValue so all bindable properties share one read/write pattern.
        /// </summary>
        public T GetMemberValue<T>(string propertyName, ref T value)
        {
            return value;
        }

      
        #endregion
        #endregion

        #region SuspendLayout

        /// <summary>
        /// Only raises OnSuspendLayout with the wait-window request, and the actual suspension is
        /// left to subscribers. ResumeLayout likewise only raises OnResumeLayout, ignoring
        /// forceLayout.
        /// </summary>
        public void SuspendLayout(bool showWaitWindow = false, string caption = null, string description = null)
        {
            if (this.OnSuspendLayout != null)
                OnSuspendLayout(this, new AXFormSuspendLayoutEventArgs() { ShowWaitWindow = showWaitWindow, Caption = caption, Description = description });

        }

        public void ResumeLayout(bool forceLayout = false)
        {
            if (OnResumeLayout != null)
                OnResumeLayout(this, new EventArgs());
            
        }
        public event SuspendLayoutHandler OnSuspendLayout;
        public event EventHandler OnResumeLayout;


        #endregion SuspendLayout

        #region ParentForm



        public delegate void SubscriptionRecievedEventHandler(object sender, SubscriptionArgs e);

        public delegate void SuspendLayoutHandler(object sender, AXFormSuspendLayoutEventArgs e);

        public bool IsReloading { get { return ReloadCounter > 0; } }
        /// <summary>
        /// Non-zero while ReloadData runs its reload steps. ReloadData won't start another reload
        /// while it is set.
        /// </summary>
        int ReloadCounter = 0;
        AXValueInfosHolder _Values;
        public virtual bool CanOpenDetailPanes { get { return true; } }

        /// <summary>
        /// The reload check comes first, then the Activated subscribers, which include child forms
        /// that copy Active from this form through ParentForm.
        /// </summary>
        protected virtual void OnActivated(object sender, EventArgs e)
        {
                if (ReloadRequestWhenActivated && Active)
                ReloadData();
           
            EventHandler _activated = Activated;

            if (_activated != null)
                _activated(sender, e);

        }



        public event EventHandler Activated;

        /// <summary>
        /// Assigning the current value does nothing. Only top-level forms become
        /// Supervisor.ActiveForm; nested forms just change state and raise Activated.
        /// </summary>
        public bool Active
        {
            get { return _Active; }
            set
            {
                if (_Active == value)
                    return;

                _Active = value;
                if (value && ParentForm == null)
                    Supervisor.ActiveForm = this;
                OnActivated(this, new EventArgs());
            }
        }

        public bool ReloadRequestWhenActivated
        {
            get 
            {
                return false;

            }
            // A change of the stored flag triggers a full ReloadData. When ReloadData itself
            // clears the flag in the middle of a reload, ReloadCounter is above zero, so that
            // inner call returns false at once.
            set
            {
                if (_ReloadRequestWhenActivated == value)
                    return;

                _ReloadRequestWhenActivated = value;
                ReloadData(false);

                
            }
        }



        /// <summary>
        /// Obnovení dat. 
        /// </summary>
        public virtual bool ReloadData(bool onlyNotify = false)
        {
            // Returns false when the form is disposed or hidden, when there is no usable data
            // space or session, while the session is loading objects, or while a reload is already
            // running. With onlyNotify, the reload steps are skipped, only OnAfterReload is
            // raised, and the result is true. Otherwise the result is what OnDataReloading
            // returned.
            if (this.IsDisposed || !Visible)
                return false;

            AXSpace ps = DataSpace;

            if (ps == null || ps.IsDisposed || ps.Session == null)
                return false;

            if (!ps.Session.IsObjectsLoading && ReloadCounter == 0)
            {
                bool canbe = true;
                if (!onlyNotify)
                {
                    
                    // OnBeginReload, the reload hook, the behaviour's internal reload step and
                    // clearing the activation flag all run while ReloadCounter is raised, which
                    // blocks re-entry from their handlers. OnAfterReload is raised after the
                    // counter drops.
                    ReloadCounter++;
                    if (OnBeginReload != null)
                        OnBeginReload(this, new EventArgs());
                    canbe = this.OnDataReloading();
                    AXBehaviour.Default.OnDataReloadingInternal(this);
                    ReloadRequestWhenActivated = false;

                    ReloadCounter--;
                }
                if (OnAfterReload != null)
                    OnAfterReload(this, new EventArgs());
 
                return canbe;
            }

            return false;
        }



       




        /// <summary>
        /// The default reload delegates to the data space, which the DataSpace getter may first
        /// obtain from GetDefaultSpace. ReloadData passes the result back to its caller.
        /// </summary>
        public virtual bool OnDataReloading()
        {
            return DataSpace.Reload();
        }

        public event EventHandler OnBeginReload;

        public event EventHandler OnAfterReload;


        /// <summary>
        /// Returns false with no side effects when the new value equals the current one, meaning
        /// both are null or Equals is true. Otherwise it stores the value and records the old and
        /// new values in Values. It raises ObjectChanged with SetPropertySuccesfull only when the
        /// form is loaded, initialized and not inside BeginUpdate. ReadOnly and CaptionBase use the
        /// return value to act only on real changes.
        /// </summary>
        public bool SetMemberValue<T>(string propertyName, T value, ref T oldValue)
        {
            if ((value == null && oldValue == null) || (value != null && value.Equals(oldValue)))
                return false;

            T oldValue_done = oldValue ;
            oldValue = value;

            Values.SetValueInfo(propertyName, value, oldValue_done);

            if (IsLoaded && !IsBeingUpdated && IsInitialized)
            {
                OnObjectChanged(this, new IAXObjectChangedEventArgs()
                {
                    PropertyName = propertyName,
                    Data = this,
                    NewValue = value,
                    OldValue = oldValue_done,
                    Reason = IAXObjectChangedReasonEnum.SetPropertySuccesfull
                });
            }

            return true;
        }

        /// <summary>
        /// Vrací nebo nastavuje  objekt, který obsahí informaci o všech nastavených hodnotách vlastností formuláře. 
        /// </summary>
        /// <remarks> 
        ///Informace jsou obaleny v objektu typu 
        ///<see cref="Torravio.Framework.AXValueInfosHolder">
        ///AXValueInfosHolder
        ///</see>    
        /// </remarks> 
        public AXValueInfosHolder Values
        {
            get
            {
                // Created on first access and reused afterwards. SetMemberValue writes every
                // change into it, so it is the record of values set on the form.
                return _Values == null ? _Values = new AXValueInfosHolder(this) : _Values;
            }
        }
        /// <summary>
        /// set value
        /// </summary>
        /// <param name="propertyName"></param>
        /// <param name="value"></param>
        public virtual void SetValue(string propertyName, object value)
        {
            // A null name is ignored. The property is looked up on the runtime type by name, and
            // unknown or read-only properties are skipped. The != compares object references, so
            // an equal boxed value is still written; SetMemberValue's Equals check then prevents a
            // duplicate notification.
            if (propertyName == null)
                return;

            PropertyInfo pInfo = GetType().GetProperty(propertyName);

            if (pInfo != null && pInfo.CanWrite)
                if (pInfo.GetValue(this) != value)
                    pInfo.SetValue(this, value);
        }
        /// <summary>
        ///  get value
        /// </summary>
        /// <param name="propertyName"></param>
        /// <returns></returns>
        public object GetValue(string propertyName)
        {
            // Returns null for a null name, an unknown property or a write-only one.
            if (propertyName == null)
                return null;

            PropertyInfo pInfo = GetType().GetProperty(propertyName);

            if (pInfo != null && pInfo.CanRead)
                return pInfo.GetValue(this);

            return null;
        }
        /// <summary>
        /// show image of data decribed by parameters
        /// </summary>
        public void ShowBeacon(object sender, Point p, object data, string propertyName = null)
        {
            // Only forwards the request to BeaconShowRequest, passing on the original sender
            // rather than the form.
            if (BeaconShowRequest != null)
                BeaconShowRequest(sender, new AXBeaconShowArgs(p, data, propertyName));

        }
        /// <summary>
        /// hide the image
        /// </summary>
        public void HideBeacon()
        {
            if (BeaconHideRequest != null)
                BeaconHideRequest(this, new EventArgs());
        }

        /// <summary>
        /// call for show data image
        /// </summary>
        public event AXBeaconShowDelegate BeaconShowRequest;

        /// <summary>
        /// call for hide data image
        /// </summary>
        public event EventHandler BeaconHideRequest;

        #endregion
        #region BindableObject

        /// <summary>
        /// zahájení plnění controlů hodnotami
        /// </summary>
        public void Load()
        {
            // Does nothing before initialization. IsLoaded is set before Visible is set to true,
            // so that assignment can already raise ObjectChanged through SetMemberValue.
            // AfterLoaded comes last.
            if (IsInitialized)
            {
                SupervisorCore.ShowTime("serialization loading");
                OnBeforeLoaded(this, new EventArgs());
                IsLoading = true;
                OnLoading();
                IsLoaded = true;
                IsLoading = false;
                this.Visible = true;
                SupervisorCore.ShowTime("serialization loaded");
                OnAfterLoaded(this, new EventArgs());
            }
        }
        #endregion
        #region Loading & Data
        /// <summary>
        /// by setting default false postpone data loading to latest possible moment when data will be available
        /// rather then directly when forms are loaded.
        /// </summary>
        [AXBindable("DataLoadingEnabled")]

        public bool DataLoadingEnabled
        {
            get { return GetMemberValue("DataLoadingEnabled", ref _DataLoadingEnabled); }
            set 
            {
                SetMemberValue("DataLoadingEnabled", value, ref _DataLoadingEnabled);

            }
        }

       

     

        /// <summary>
        /// Set counter of data loading.
        /// </summary>
        public void BeginDataLoading()
        {
            // Only the first of nested calls, when the counter is still zero, asks for the
            // starting indication, and only on a form that has a ParentForm.
            if(ParentForm!=null && IsDataLoadingCounter == 0)
            ShowIndicationOfStarting("");
            IsDataLoadingCounter++;
        }

        /// <summary>
        /// Update counter of data loading.
        /// </summary>
        /// <remarks>Update counter - is used for suspended layout
        /// and parameters for SupervisorCore.BeginDataLoading </remarks>
        public void EndDataLoading()
        {
            // An extra call at zero is ignored. When the last loading ends, a top-level form hides
            // the wait window and any ReadOnly value set meanwhile is applied. For example,
            // BeginDataLoading, then ReadOnly = false, then EndDataLoading sets ReadOnly to false
            // only at the end, and the setter clears the request.
            if (IsDataLoadingCounter > 0)
            {
                IsDataLoadingCounter--;

                if (IsDataLoadingCounter == 0)
                {
                    if (this.ParentForm == null)
                        HideWaitForm();

                    if (ReadOnlyRequest.HasValue)
                        ReadOnly = ReadOnlyRequest.Value;

                }
            }
        }
        public void OnDataLoaded()
        {
            DataLoaded?.Invoke(this, EventArgs.Empty);
        }
        
        public event EventHandler DataLoaded;

        /// <summary>
        /// Acts only when the form isn't loaded yet or force is set. A null argument falls back to
        /// the stored Serialization. Load runs only when that serialization's XML differs by
        /// reference from XMLSerialization, whose getter builds a new element on each read.
        /// </summary>
        public void LoadSetting(IAXSerialization serialization = null, bool force = false)
        {
            if (!IsLoaded | force)
            {
                if (serialization == null)
                {
                    serialization = _Serialization;
                }

                if (serialization != null)
                {
                    if (serialization.XmlSerialization != this.XMLSerialization)
                    {
                        this.XMLSerialization = serialization.XmlSerialization;

                        Load();
                    }
                }
            }
        }
        
        /// <summary>
        /// When no XML was assigned directly, the current Serialization's XML is used. SetUpObject
        /// applies it to the form's own properties before the collections are loaded. Data sources
        /// always load before panes.
        /// </summary>
        public virtual void OnLoading()
        {

            if (_XmlSerialization == null && _Serialization != null)
                _XmlSerialization = _Serialization.XmlSerialization;


            ISerializableHelper.SetUpObject(this, _XmlSerialization);


            // On the first pass, data sources and panes get Load(true) followed by Load(); later
            // passes run only Load().
            if (!this.controlsCreated)
                DataSources.Load(true);

            DataSources.Load();
            if (!this.controlsCreated)
                Panes.Load(true);
            Panes.Load();
            this.controlsCreated = true;
            
           


        }

        #endregion

        #region VIRTUALNI METODY
        /// <summary>
        /// The base always allows closing. Close consults this only when its queryClose argument is
        /// true.
        /// </summary>
        public virtual bool QueryClose()
        {
            return true;
        }


        #endregion
        #region AXFormCollections

        /// <summary>
        /// Remove componet from the form must be consistend with 
        /// DataSources and DataFields Collections
        /// </summary>
        public void RemoveEx(IComponent component)
        {
            // Data sources are only taken out of DataSources and are not removed from the
            // container here. A control is removed from its own pane, or from the main pane when
            // Pane is null, and then from the container. Other components only leave the
            // container.
            if (component is AXDataSource)
            {
                DataSources.Remove((AXDataSource)component);
                return;
            }
            if (component is AXControl)
                (((AXControl)component).Pane ?? MainPane).Controls.Remove((AXControl)component);
            Remove(component);
        }
        #endregion AXFormCollections
        #region detail


        [AXBindable("DetailVisibility")]
        [AXEnumSerializable]
        public DetailVisibilityEnum DetailVisibility
        {

            get { return GetMemberValue("DetailVisibility", ref _DetailVisibility); }
            set { SetMemberValue("DetailVisibility", value, ref _DetailVisibility); }
        }

        [AXBindable("DetailVisible")] // SerializeAsAdmin
        [AXSerializable(PropertyType = SupervisorCore.UserTypeEnum.UserAdmin)]
        public bool DetailVisible
        {
            get {
                return GetMemberValue("DetailVisible", ref _DetailVisible);
                
            }
            set { SetMemberValue("DetailVisible", value, ref _DetailVisible); }
        }


        [AXBindable("MinScreenResolutionForDetail")]
        [AXSerializable]
        public int MinScreenResolutionForDetail
        {

            get { return GetMemberValue("MinScreenResolutionForDetail", ref _MinScreenResolutionForDetail); }
            set { SetMemberValue("MinScreenResolutionForDetail", value, ref _MinScreenResolutionForDetail); }
        }


        #endregion detail
        #region ILoadable
        public override string ToString()
        {
            return "Formulář";
        }
        #endregion ILoadable
        #region subscription & publish
        public event SubscriptionRecievedEventHandler SubscriptionRecieved;

        /// <summary>
        /// Called on the publisher. It records who receives values under the name and how, then
        /// calls the OnSubscription hook.
        /// </summary>
        public void Subscribe(AXForm reciever, string name, object caller = null, object value = null, Subscription.SubscriptionMethodEnum method = Subscription.SubscriptionMethodEnum.Get)
        {

            Subscription subs = new Subscription() { Reciever = reciever, Caller = caller, Name = name, Method = method, Value = value };
            Subscriptions.Add(subs);
            OnSubscription(subs);

        }
        /// <summary>
        /// is called from subscriber - for value collections
        /// </summary>
        /// <param name="name"></param>
        /// <returns></returns>
        public virtual object OnPublishing(string name)
        {
            switch(name)
            {
                default:
                    return null;
            }
            
        }
        public virtual void OnSubscription(Subscription sub)
        { 
        }
        /// <summary>
        /// Delivers the value to each receiver subscribed under the name with Method Get, in
        /// subscription order. Set subscriptions are not served here.
        /// </summary>
        public void Publish(string name, object value)
        {
            foreach (Subscription sub in Subscriptions)
            {
                if (sub.Name == name)
                 {
                     if (sub.Method == Subscription.SubscriptionMethodEnum.Get)
                         sub.Reciever.RecieveSubscription(this, name, value, sub.Caller);

                }
            }

        }
        public void RecieveSubscription(object sender, string name, object value, object caller)
        {
           
                OnSubscriptionRecieved(sender, new SubscriptionArgs(name ,value, caller));

        }
        protected virtual void OnSubscriptionRecieved(object sender, SubscriptionArgs e)
        {
            if (SubscriptionRecieved != null)
            {
                SubscriptionRecieved(sender, e);


            }
        }
        public object ValueForPublish(string name)
        {
           return OnPublishing(name);
        }
        #endregion
        #region Old
        
        /// <summary>
        /// Obsolete alias of the main pane's controls, kept for serialization. Assignments to it
        /// are discarded.
        /// </summary>
        [AXSerializable(IsObsolete = true)]
        public DataFieldsColl DataFields { get { return MainPane.Controls; } set { } }
        [AXSerializable]
        public PanesColl Panes { get => _Panes; set => _Panes = value; }

        #endregion
        public virtual AXInfoEnumType GetInfoType(AXDataComponent control)
        {
            return AXBehaviour.Default.GetInfoType(control);
        }

        /// <summary>
        /// Hlavní panel (panel na kterou jsou vykreslovány data)
        /// </summary>
        public AXPane MainPane { get { return _MainPane; } }

        #region Standardized settings


        [AXSerializable]
        public DataSourcesColl DataSources{ get; set; }
  
  

        public virtual AXSpace GetDefaultSpace()
        {
            return null;
        }

        /// <summary>
        /// When no space is set, a read asks GetDefaultSpace, which returns null in the base class,
        /// so the getter tries again on each read until a space is supplied. Disposed forms skip
        /// this. The setter ignores assigning the current space.
        /// </summary>
        public AXSpace DataSpace
        {
            get
            {
                if (IsDisposed == false && _DataSpace == null)
                {
                    this.SetDataSpace(this.GetDefaultSpace());
                }
                return _DataSpace;
            }
            set
            {
                if (_DataSpace == value)
                    return;
                SetDataSpace(value);
            }
        }

        /// <summary>
        /// Moves the session ObjectChanged subscription from the old space to the new one, with the
        /// virtual hooks around the swap. BeforeDataSpaceRemoved also runs when there was no
        /// previous space, and then receives null.
        /// </summary>
        void SetDataSpace(AXSpace value)
        {
            BeforeDataSpaceRemoved(_DataSpace);
            if (_DataSpace != null)
                _DataSpace.Session.ObjectChanged -= Session_ObjectChanged;

            _DataSpace = value;
            AfterDataSpaceSet(_DataSpace);
            if (_DataSpace != null)
                _DataSpace.Session.ObjectChanged += Session_ObjectChanged;
            

        }

        /// <summary>
        /// Session events are ignored once the form is disposed.
        /// </summary>
        void Session_ObjectChanged(object sender, ObjectChangeEventArgs e)
        {
            if (IsDisposed == false)
                OnObjectInDataSpaceChanged(e);
        }

        public virtual void OnObjectInDataSpaceChanged(ObjectChangeEventArgs e)
        {
            if (e.Object is IAXDataDescription && e.Reason == ObjectChangeReason.PropertyChanged)
            {
                UpdateControlsReachability();
            }
        }

        /// <summary>
        /// Acts only on a shown form with no suspended layout. Only AXControls held directly by the
        /// container that have custom behaviour and are enabled and visible get
        /// TriggerReadOnlyChanged.
        /// </summary>
        public void UpdateControlsReachability()
        {
            if (IsShown && SuspendLayoutCounter == 0)
            {
                foreach (IComponent o in Components)
                {
                    if (o is AXControl)
                    {
                        AXControl control = (AXControl)o;
                        if (control.CustomBehaivour && IsShown && control.Enabled && control.Visible)
                        {
                            control.TriggerReadOnlyChanged();
                        }
                    }
                }
            }
        }




        /// <summary>
        /// Controls without custom behaviour are always focusable by key. The others ask
        /// AXBehaviour for their reachability.
        /// </summary>
        public virtual bool CanBeControlFocusedByKey(IAXInteractive control)
        {
            if (control is AXControl && ((AXControl)control).CustomBehaivour)
            {
                return AXBehaviour.GetControlReachability(control).FucusableByKey;

            }
            else
                return true;
        }
        public virtual bool? GuessReadOnly()
        {
            return null;
        }



        protected virtual void AfterDataSpaceSet(AXSpace dataSpace)
        {


        }
        protected virtual void BeforeDataSpaceRemoved(AXSpace dataSpace)
        {


        }

        /// <summary>
        /// Get  records for reports
        /// if form is not shown this list is used 
        /// it serialzation property DefaultReportData is not defined
        /// </summary>
        public virtual IList DefaultReportData
            {
            get
                {
          

                return null;

               }
            
            }


        public virtual IAXDataSource DefaultDataSource
        {
            get { return null; }
        }




        public bool IsClosing { get; set; }

     
        public bool IsLoaded { get { return _Loaded; } set { _Loaded = value; } }
        public virtual bool IsLoadedAfterDeserialized { get { return false; } }
        public bool IsLoading { get { return _IsLoading; } set { _IsLoading = value; } }

        #endregion
        public bool CanBeSerialized { get; set; }

        public bool CanBeCreatedFromSerialization { get; set; }

        /// <summary>
        /// Order of serialization. Forms with lover order are created first. If order is not set, serialization order will
        ///  be guessed from the serialized form type inheritance.
        /// </summary>
        public int SerializationOrder { get; set; } 

        #region SERIALIZACE FORMULÁŘE
        [XmlNastavitelnaProperty(IsObsolete = true)]
        public XElement Layout
        {
            get { return _Layout; }
            // Also passes the element to the main pane when one exists. Before Run, MainPane is
            // null and only the field is set.
            set { _Layout = value; if (MainPane != null) MainPane.Layout = value; }
        }

        [XmlNastavitelnaProperty]
        public XElement PanesLayout
        {
            get { return _PanesLayout; }
            set { _PanesLayout = value; }
        }

        /// <summary>
        /// Menu ve form (obsahuje ribbon i status bar)
        /// </summary>
        [AXSerializable]
        public AXMenu Menu { get; set; }

        public Collection<AXDataFieldMenuItem> MenuDataFields  { get { return _MenuDataFields; } set { _MenuDataFields = value; } }

        /// <summary>
        /// Název formuláře
        /// </summary>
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
        /// Nastavení jestli jsou data formuláře/záložky určená pouze pro čtení
        /// </summary>
        [AXBindable]
        public bool ReadOnly
        {
            get 
            {
                return GetMemberValue("ReadOnly", ref _ReadOnly);

            }
            // While data is loading, the value is only remembered in ReadOnlyRequest. Otherwise
            // any pending request is dropped, and a real change is pushed to each control marked
            // ControledByForm in every pane before ReadOnlyChanged is raised.
            set
            {
                if(IsDataLoadingCounter > 0)
                {
                    ReadOnlyRequest = value;
                }
                else
                {
                    ReadOnlyRequest = null;
                    if (SetMemberValue("ReadOnly", value, ref _ReadOnly))
                    {
                        // Panes and controls are copied with ToArray, so handlers that change the
                        // collections don't break the loops. Null panes, null control collections
                        // and null controls are skipped.
                        foreach (AXPane dsv in Panes?.ToArray() ?? Enumerable.Empty<AXPane>())
                        {
                            if (dsv?.Controls != null)
                            {
                                foreach (AXControl control in dsv.Controls.ToArray())
                                {
                                    if (control?.ControledByForm == true)
                                    {
                                        control.ReadOnly = value;
                                    }
                                }
                            }
                        }

                        OnReadOnlyChanged(this, new EventArgs());
                    }

                }

            }
        }

        /// <summary>
        /// BeforeSerialization handlers run inside BeginUpdate, so values they set raise no
        /// per-property ObjectChanged. EndUpdate(false) closes the update without an Updated
        /// notification. The element itself comes from SerializeSetting for the given user type.
        /// </summary>
        public XElement GetXMLSerialization(SupervisorCore.UserTypeEnum forUserType)
        {
            BeginUpdate();
            OnBeforeSerialization(this, new EventArgs());
            EndUpdate(false);

            return ISerializableHelper.SerializeSetting(this, forUserType);


        }

        /// <summary>
        /// Each read builds a new serialization for the current user mode and doesn't return the
        /// stored element.
        /// </summary>
        public XElement XMLSerialization
        {
            get
            {
                return GetXMLSerialization(SupervisorCore.UserMode);


            }

        

            // Only stores the element, which OnLoading applies on the next load. Assigning it
            // doesn't load anything.
            set
            {
                if (_XmlSerialization == value)
                    return;

             
                _XmlSerialization = value;


            }
        }
        #endregion Serializace formuláře


        #region CachedSerialization

        #endregion CachedSerialization

        /// <summary>
        /// SIRKA FORMULÁŘE pokud je menší jak nula pak se formulář doplní do velikosti kontejneru
        /// </summary>
        /// 



        #region SIZE & LAYOUT
        [AXBindable("Width")]

        [AXSerializable(PropertyType = SupervisorCore.UserTypeEnum.UserAdmin)]
        public int Width { get { return GetMemberValue("Width", ref _Width); } set { SetMemberValue("Width", value, ref _Width); } }

        [AXBindable("Top")]
        [AXSerializable(PropertyType = SupervisorCore.UserTypeEnum.UserAdmin)]
        public int Top { get { return GetMemberValue("Top", ref _Top); } set { SetMemberValue("Top", value, ref _Top); } }

        /// <summary>
        /// Dialog should be centered to the screen?
        /// </summary>
        [AXBindable("Centered")]
        [AXSerializable]
        public bool Centered { get { return GetMemberValue("Centered", ref _Centered); } set { SetMemberValue("Centered", value, ref _Centered); } }

        public virtual bool IsCentered { get { return Centered; } }

        /// <summary>
        /// Nested forms are always treated as dialogs. Null lets IsDialog fall back to its stored
        /// value.
        /// </summary>
        public virtual bool? DecideIsDialog()
        {
            if (IsNested)
                return true;

                return null;

           
        }




        /// <summary>
        /// Form is shown as a dialog
        /// </summary>
        [AXSerializable]

        public bool IsDialog
        {
            // A non-null decision from DecideIsDialog overrides the stored value. In the base
            // class this means IsNested forces true.
            get
            {
                var d = DecideIsDialog();

                if (d.HasValue)
                    return d.Value;
                else
                    return _IsDialog;
            }
            set { _IsDialog = value; }
        }

        [AXBindable("AutoSize")]
        [AXSerializable]
        public bool AutoSize
        {
            get { return GetMemberValue("AutoSize", ref _AutoSize); }
            set { SetMemberValue("AutoSize", value, ref _AutoSize); }
        }

        /// <summary>
        /// Form returns this instance, so this is the form's own IsNested value.
        /// </summary>
        public virtual bool IsParentCentered { get { return Form.IsNested; } }

        /// <summary>
        /// FORM WILL LAYOUTED MAXIMIZIED
        /// </summary>
        [AXBindable("Maximizied")]
        [AXSerializable(PropertyType = SupervisorCore.UserTypeEnum.UserAdmin)]
        public bool Maximizied
        {
            get { return GetMemberValue("Maximizied", ref _Maximizied); }
            set { SetMemberValue("Maximizied", value, ref _Maximizied); }
        }


        /// <summary>
        /// Data object which will be focused after form is opened.
        /// </summary>
        [AXBindable("ObjectToBeFocused")]
        public IAXDataDescription ObjectToBeFocused
        {
            get { return GetMemberValue("ObjectToBeFocused", ref _ObjectToBeFocused); }
            set { SetMemberValue("ObjectToBeFocused", value, ref _ObjectToBeFocused); }
        }
        /// <summary>
        /// DataMember/record field which will be focused after form is opened.
        /// </summary>

        public string ObjectMemberToBeFocused { get; set; }

        /// <summary>
        /// POZICE OKNA  OD LEVÉHO OKRAJE MONITORU -1 pokud je maximalizované nebo je tam nastavena velikost předka
        /// </summary>
        [AXBindable("Left")]
        [AXSerializable(PropertyType = SupervisorCore.UserTypeEnum.UserAdmin)]
        public int Left { get { return GetMemberValue("Left", ref _Left); } set { SetMemberValue("Left", value, ref _Left); } }

        /// <summary>
        /// VYSKA FORMULÁŘE
        /// </summary>
        /// 
        [AXBindable("Height")]
        [AXSerializable(PropertyType = SupervisorCore.UserTypeEnum.UserAdmin)]
        public int Height { get { return GetMemberValue("Height", ref _Height); } set { SetMemberValue("Height", value, ref _Height); } }
        #endregion

        #region VALIDATE
        public void RequestValidation()
        {
            if (Validate != null)
                Validate(this, new EventArgs());
        }

        public event EventHandler Validate;
        #endregion VALIDATE

        #region RIBBON
        /// <summary>
        /// Druh toolbaru na ploše
        /// </summary>
        [AXBindable("ToolBarType")]
        [AXEnumSerializable]
        public ToolbarTypeEnum ToolBarType
        {
            get { return GetMemberValue("ToolBarType", ref _ToolBarType); }
            set { SetMemberValue("ToolBarType", value, ref _ToolBarType); }
        }


        #endregion RIBBON

        /// <summary>
        /// StatusBar formuláře
        /// </summary>
        public virtual AXMenu StatusBar
        {
            get { return null; }

        }

        /// <summary>
        /// Task provozovaný ve formuláři
        /// </summary>
        public AXFormTask Task { get { return _AXTask; } set { _AXTask = value; } }

        [AXBindable]
        public AXMenu ToolBar { get; set; }

        public Version Version { get; set; }

        public IEnumerable<PropertyInfo> GetPropertiesForSerialization(SupervisorCore.UserTypeEnum forUserType)
        {
            return SerializationInfo.PropertiesForSerialization(forUserType);
        }



        #region Events
        /// <summary>
        /// Událost po načtení obsahu formuláře
        /// </summary>
        public event EventHandler AfterLoaded;

        /// <summary>
        /// Událost před načtením obsahu formuláře
        /// </summary>
        public event EventHandler BeforeLoaded;

        /// <summary>
        /// Událost před spuštěním serializace (vytvoření serializace)
        /// </summary>
        public event EventHandler BeforeSerialization;

        /// <summary>
        /// Událost po uzavření formuláře
        /// </summary>
        public event EventHandler Closed;
        /// <summary>
        /// Událost změny formuláře ( IAXBindableObject )
        /// </summary>
        public event IAXObjectChangedHandler ObjectChanged;
        
       
        /// <summary>
        /// Událost změny stavu poze pro čtení na formuláři
        /// </summary>
        public event EventHandler ReadOnlyChanged;
        /// <summary>
        /// Událost žádosti o validaci dat
        /// </summary>
        public event EventHandler RequestValidate;
        #endregion Events
        #region IDisposable Members

        /// <summary>
        /// IsDisposed is set first, so the DataSpace getter stops fetching a default space and
        /// session events are ignored during teardown. ParentForm = null unhooks the parent's
        /// events. Nested forms, which can receive their space as a Run argument, leave the space
        /// alone; other forms cancel and dispose it. Disposed is raised after base.Dispose.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                IsDisposed = true;
                if (Supervisor.ActiveForm == this)
                    Supervisor.ActiveForm = null;
                if (ParentForm != null)
                    ParentForm = null;
                if (Supervisor.ActiveForm == this)
                    Supervisor.ActiveForm = null;

                if (_DataSpace != null && !IsNested)
                {
                    _DataSpace.Cancel();
                    _DataSpace.Dispose();
                }
                // Disposes the container's own components before the site data source, the main
                // pane and the pane collection, which are disposed and cleared separately.
                foreach (object o in Components)
                {
                    if (o is IDisposable)
                        ((IDisposable)o).Dispose();
                }

                SiteDataSource?.Dispose();
                SiteDataSource = null;
                _MainPane?.Dispose();
                _MainPane = null;
               _Panes?.Dispose();
                _Panes = null;
                _DataSpace = null;
            }

            base.Dispose(disposing);

            if (disposing && Disposed != null)
                Disposed(this, new EventArgs());
        }


        public event EventHandler Disposed;
        #endregion

        #region IDisposable Members


        #endregion
        #region PopisV
        protected virtual void Init()
        {

        }

        /// <summary>
        /// Gated by the ShowIndicator field, which starts true. The text goes through ShowProgress,
        /// so it only reaches the supervisor on top-level forms.
        /// </summary>
        public virtual void ShowIndicationOfStarting(string state)
        {
            if(ShowIndicator)
            ShowProgress("načítám data");
        }


        #endregion PopisV
        #region protected events

        /// <summary>
        /// The Loaded ObjectChanged notification is raised before the AfterLoaded subscribers run.
        /// </summary>
        protected virtual void OnAfterLoaded(object sender, EventArgs e)
        {
            OnObjectChanged(this, new IAXObjectChangedEventArgs(this, IAXObjectChangedReasonEnum.Loaded));
            EventHandler _AfterLoaded = AfterLoaded;
            if (_AfterLoaded != null)
                _AfterLoaded(sender, e);
        }

        protected virtual void OnBeforeLoaded(object sender, EventArgs e)
        {
            EventHandler _BeforeLoaded = BeforeLoaded;
            if (_BeforeLoaded != null)
                _BeforeLoaded(sender, e);
        }

        protected virtual void OnBeforeSerialization(object sender, EventArgs e)
        {
            EventHandler _BeforeSerialization = BeforeSerialization;
            if (_BeforeSerialization != null)
                _BeforeSerialization(sender, e);
        }

        /// <summary>
        /// In binding-test mode the supervisor's log writer is closed before the Closed subscribers
        /// run.
        /// </summary>
        protected virtual void OnClosed(object sender, EventArgs e)
        {
            if (Supervisor.TestBinding && Supervisor.LogWriter!=null)
                Supervisor.LogWriter.Close();
            EventHandler _Closed = Closed;
            if (_Closed != null)
                _Closed(sender, e);
        }

        /// <summary>
        /// Raises a notification carrying only the property name, with no values. It skips
        /// SetMemberValue's loaded, initialized and update checks.
        /// </summary>
        public void TriggerObjectChanged(string propertyName)
        {
            OnObjectChanged(this, new IAXObjectChangedEventArgs() { PropertyName = propertyName });
        }

        /// <summary>
        /// Side effects run before the change is forwarded to ObjectChanged. A Visible change while
        /// hidden raises BeforeHiding, a Serialization change calls LoadSetting, and a change
        /// matching Caption or CaptionBase through IsResetOrPropertyName raises CaptionChanged.
        /// </summary>
        protected virtual void OnObjectChanged(object sender, IAXObjectChangedEventArgs e)
        {
            if (e.PropertyName == "Visible" && !Visible)
            {
                if (BeforeHiding != null)
                    BeforeHiding(this, new EventArgs());
            }
            if(e.PropertyName == "Serialization" )
            {
                LoadSetting();
            }

            if(e.IsResetOrPropertyName("Caption","CaptionBase"))
            {
                if (CaptionChanged != null)
                    CaptionChanged(this, new EventArgs());
            }

            if (ObjectChanged != null)
                ObjectChanged(sender, e);
       

        }

        protected virtual void OnReadOnlyChanged(object sender, EventArgs e)
        {
            if (ReadOnlyChanged != null)
                ReadOnlyChanged(sender, e);
        }

        protected virtual void OnRequestValidate(object sender, EventArgs e)
        {
            if (RequestValidate != null)
                RequestValidate(sender, e);
        }
        #endregion

        public static bool PreFetching { get; set; }

        #region Indication



        /// <summary>
        /// Carries the wait-window request from SuspendLayout to OnSuspendLayout subscribers.
        /// </summary>
        public class AXFormSuspendLayoutEventArgs
        {
            public bool ShowWaitWindow;
            public string Caption;
            public string Description;

        }

        public class AXReportData
        {
        }

        /// <summary>
        /// Informace o zavolaném notifikačním sytému enum kterých typů notifikace bublina je
        /// </summary>
        public enum AXInfoEnumType
        {
            /// <summary>
            /// The implicit values are None 0, Success 1, Info 2, Warning 3, Critical 4 and
            /// Question 5. Danger equals 4 and Neutral equals 0, so comparisons and switch cases
            /// treat each alias as the same value as its target.
            /// </summary>
            None, Success, Info, Warning, Critical,
            // Names 015's editors use: Danger is Critical, Neutral is None; Question is its own kind.
            Question,
            Danger = Critical,
            Neutral = None
        }

        public enum DetailOrientationEnum
        {
            Horizontal = 0,
            Vertical = 1
        }

        /// <summary>
        /// The values are powers of two, so they combine bitwise. All is 1|2|4|8 = 15, and
        /// Left|Bottom gives 5.
        /// </summary>
        public enum DetailVisibilityEnum
        {
            None = 0,
            Left = 1,
            Right = 2,
            Bottom = 4,
            Top = 8,
            All = 15
        }

        public enum ToolbarTypeEnum
        {
            Ribbon = 0,
            MinimalizedRibbon = 1,
            ToolBar = 2,
            None = 3
        }

        /// <summary>
        /// Value type: copies are made when entries are added to or read from Subscriptions.
        /// Publish calls Reciever on the copy.
        /// </summary>
        public struct Subscription
        {
            public AXForm Reciever;
            public object Caller;
            public string Name;
            public object Value;
            public SubscriptionMethodEnum Method;

            public enum SubscriptionMethodEnum
            {
                Get = 0,
                Set = 1
            }
        }

        #endregion Indication
        #region czkkrn
        /// <summary>
        /// Set only by AfterShown; nothing in this class resets it.
        /// </summary>
        public bool IsShown { get { return _IsShown; } }
        /// <summary>
        /// Formulář je správně načten a může s ním být dále s ním manipulováno. 
        /// </summary>
        public virtual void AfterShown()
        {
            // Runs once, because IsShown stays true afterwards. If data loading is still pending,
            // the start indication is shown. The form is marked shown before DataLoadingEnabled is
            // set. Then loaded, visible AXComponents in the container get OnShowing.
            if (!IsShown)
            {
                if(IsDataLoadingCounter>0)
                ShowIndicationOfStarting("načítám data");

                _IsShown = true;
                DataLoadingEnabled = true;
            

                foreach (IComponent o in Components)
                {
                    if (o is AXComponent)
                    {
                        AXComponent ax = ((AXComponent)o);
                        if (ax.IsLoaded && ax.Visible)
                        {
                            ax.OnShowing();
                        }
                    }
                }
            }
        }

        /// <summary>
        /// The base returns an already completed task, so awaiting it continues at once.
        /// </summary>
        public virtual System.Threading.Tasks.Task AfterShownAsync()
        {
            return System.Threading.Tasks.Task.Delay(0);
        }
       

        /// <summary>
        /// if message is not null post showing dialog after shown will be opened
        /// </summary>
        protected string MessageAfterShown { get; set; }
        #endregion 
        #region Serialization

        /// <summary>
        /// Built on first use and reused afterwards. GetPropertiesForSerialization reads the
        /// per-user-type property lists from it.
        /// </summary>
        public PropertySerializationInfos SerializationInfo
        {
            get
            {
                if (_SerializationInfo == null)
                    _SerializationInfo = new PropertySerializationInfos(this, false);
                return _SerializationInfo;
            }
        }

   

        #endregion czkkrn

        #region Receiving Users

        #endregion

        #region IAXInteractive Members

        public AXForm Form => this;

        public virtual void CallBack(object sender, AXInteractionEventArgs e)
        {
            
        }

        /// <summary>
        /// returns task name (under its current name, as the proxy keys the task and as stored serializations read their class)
        /// </summary>
        public virtual string SerializationType
        {
            // Without a task, the runtime type name is used. With a task, the name comes from
            // GetNewName applied to the task name.
            get
            {
                if (Task == null)
                    return this.GetType().Name;
                else
                    return Task.Name.GetNewName();
            }
        }

        #endregion

        #region Old



        public virtual System.Nullable<bool> GetSerializeAllProperties()
        {
          return null;

        }

        [AXSerializable]
        public bool SerializeAllProperties
        {
            // Checks in order the SerializeAllPropertiesIncludedChildren property, then the
            // GetSerializeAllProperties override, and only then the stored field.
            get 
            {
                if (SerializeAllPropertiesIncludedChildren)
                    return true;
                var v = GetSerializeAllProperties();
                if (v != null)
                    return v.Value;
                else
                return _SerializeAllProperties; 
            }
            set { _SerializeAllProperties = value; }
        }

        bool _SerializeAllPropertiesIncludedChildren = true;

        [AXSerializable]
        public bool SerializeAllPropertiesIncludedChildren
        {
            get 
            {
                return true;
            }
            set { _SerializeAllPropertiesIncludedChildren = value; }
        }




        #region Databaze
        /// <summary>
        /// Smaze data, která jsou předána jako parametry
        /// </summary>
        /// <param name="data"></param>
        public virtual void DeleteData(params IAXDataDescription[] data)
        {
            // Each description is resolved to its data object in the data space's session, and
            // descriptions without one are dropped. An object is deleted when its type has no
            // rights entry or its rights allow Delete. All allowed objects go to the session in
            // one Delete call.
            var dt = data.ToList().
            Select(x => x.GetDataObject((Session)DataSpace)).Where(x => x != null).Cast<IAXObject>().ToList();

            ArrayList del = new ArrayList(); 
            foreach (var v in dt)
            {
                AXDataRight rt = DataSpace.GetIAXObjectRights(v.GetType());
                if (rt == null || rt.HasDataRight(RightEnum.Delete, null, v))
                    del.Add(v);
            }
            DataSpace.Session.Delete(del);
        }
        #endregion Databaze



        #endregion

        public  AXCategorizationControl CategorizedBy { get; set; }

        #region IAXFormProvider Members


        public AXSiteDataSource SiteDataSource;

        #endregion

        public SupervisorCore.AXDialogResultEnum AXDialogResult { get; set; } 
        public virtual bool IsEditForm
        {
            get;
        }

        #region Parsing string pattern
        /// <summary>
        /// Replaces {tn}, {tc}, {fc}, {sn} and {snnd} with the task name, the task caption, the
        /// form caption, the serialization name, and " - " plus the name for a non-default
        /// serialization; null values add nothing. The whole text is translated at the end.
        /// Example: "{tc}{snnd}" with task caption "Orders" and a non-default serialization "Mine"
        /// gives "Orders - Mine" before translation.
        /// </summary>
        internal string ParseCaption(string caption)
        {
            if (caption == null)
                return null;

            string result = null;
            bool inParameter = false;
            string act = null;
            foreach (char c in caption)
                if (c == '{')
                {
                    inParameter = true;
                    result += act;
                    act = null;
                }
                else
                    if (c == '}' && inParameter)
                    {
                        inParameter = false;
                        // An unknown token is kept as its bare text without braces. A '}' outside
                        // a token stays literal, and text after an unclosed '{' is appended at the
                        // end without the brace.
                        switch (act)
                        {
                            case "tn":
                                act = Task != null ? Task.Name : null ;
                                break;
                            case "tc":
                                act = Task != null ? Task.Caption : null;
                                break;
                            case "fc":
                                act = this.Caption;
                                break;
                            case "sn":
                                act = Serialization != null ? Serialization.Name : null;
                                break;
                            case "snnd":
                                act =  Serialization != null && !Serialization.Default ? " - " + Serialization.Name : null;
                                break;
                        }
                        result += act;
                        inParameter = false;
                        act = null;
                    }
                    else
                        act += c;

            return SupervisorCore.Translate(result + act);
        }
        #endregion

        /// <summary>
        /// Clears both focus targets through their fields, bypassing SetMemberValue, so no change
        /// notification is raised.
        /// </summary>
        public void ResetObjectToBeFound()
        {
            ObjectMemberToBeFocused = null;
            _ObjectToBeFocused = null;
        }

        public virtual bool KeyPressed(string key, bool alt = false, bool control = false)
        {
            return false;
        }

        public virtual void Print()
        {
           
        }
        public void ShowMessageIfAny()
        {
            // Shows the pending message once, then clears it so later calls show nothing.
            if(MessageAfterShown!=null)
            {
                SupervisorCore.ShowDialogMessage(MessageAfterShown, "");
                MessageAfterShown = null;
                    }
        }

        public virtual bool OpenLink(IAXInteractive forControl)
        {
            return false;
        }

        public virtual void OnPrefetching(XPBaseCollection data)
        {
            
        }

        public virtual bool IsSensitive(IAXDataProvider component)
        {
            return false;
        }
    }

}
