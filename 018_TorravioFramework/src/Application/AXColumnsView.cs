  /*
   * Holds the shared state and behaviour of a column-based data view that sits inside a viewer
   * control: its column collection, display and binding options, focus and selection, row insert
   * and delete, rights checks and the context menu. Most settings are a backing field read and
   * written through the base GetMemberValue and SetMemberValue, using the same name as their
   * bindable attribute. Data, focus, rights and metadata are resolved through the Viewer property,
   * so Viewer must be assigned before those members are read. Insert, delete and navigation work
   * through Form calls or by raising events. Derived controls (grid, tree, pivot) are tested with
   * type checks in several methods to switch on extra behaviour.
   */
  using System;
  using System.Collections;
  using System.Collections.Generic;
  using System.Collections.ObjectModel;
  using System.ComponentModel;
  using System.Data;
  using System.Linq;
  using System.Reflection;
  using DevExpress.Data.Filtering;
  using DevExpress.LookAndFeel;
  using DevExpress.XtraGrid;
  using DevExpress.XtraGrid.Columns;
  using DevExpress.XtraGrid.Views.Base;
  using DevExpress.XtraGrid.Views.Grid;
  using DevExpress.XtraPivotGrid;
  using DevExpress.Utils.Menu;
  using DevExpress.Utils;
  using DevExpress.Xpo;
  using DevExpress.XtraGrid.Views.Grid.ViewInfo;
  using System.Xml.Linq;
  using HorzAlignment = DevExpress.Utils.HorzAlignment;
  using Torravio.Framework;
  using DevExpress.XtraPrinting;
 
  namespace Torravio.Framework.Application
  {
      /// <summary>
      /// Besides its public members, the class implements IAXDataProvider.Data explicitly so that
      /// it returns the focused object rather than the Data property.
      /// </summary>
      public class AXColumnsView : AXSerializable, IAXInteractive, IAXDataProvider, IAXDataTypeProvider, IAXDataSelectionProvider, IAXFocusedDataProvider
      {
          /// <summary>
          /// Only passes the form and optional name to the base; the hook on the Columns collection
          /// is attached later in Init.
          /// </summary>
          public AXColumnsView(AXForm form, string name = null) : base(form, name)
          {
          }

          /// <summary>
          /// Values are numbered in order: Default is 0, Red 1, Green 2, Blue 3 and Scheme3 4,
          /// because it follows Blue. Scheme1 and Scheme2 are aliases equal to Red and Green, so
          /// comparisons cannot tell Scheme1 from Red or Scheme2 from Green.
          /// </summary>
          public enum AXGridCellColorSchemeEnum
          {
              Default,
              Red,
              Green,
              Blue,
              // The grid's names: the red, green and yellow fill-and-text schemes.
              Scheme3,
              Scheme1 = Red,
              Scheme2 = Green
          }
  
          /// <summary>
          /// Per-row colour callback: it returns null for "no override", otherwise an optional
          /// scheme plus a bold flag for the given row object.
          /// </summary>
          public Func<object, (AXGridCellColorSchemeEnum? CellScheme, bool Bold)?> GetCellColorFunc { get; set; }
  
          /// <summary>
          /// Returns null when no callback is set, so callers cannot tell "no callback" apart from
          /// a callback that returned null for this row.
          /// </summary>
          public (AXGridCellColorSchemeEnum? CellScheme, bool Bold)? GetCellColor(object row)
          {
              if (GetCellColorFunc != null)
              {
                  return GetCellColorFunc(row);
              }
              return null;
          }
  
          /// <summary>
          /// Each bindable setting below pairs a backing field with a property whose
          /// AXBindableAttribute name matches the string passed to GetMemberValue and
          /// SetMemberValue; keep those strings in step when renaming a property.
          /// </summary>
          string _FullTextFieldName;
          [AXBindableAttribute("FullTextFieldName")]
          [AXSerializableAttribute]
          public string FullTextFieldName
          {
              get
              {
                  return GetMemberValue("FullTextFieldName", ref _FullTextFieldName);
              }
              set
              {
                  SetMemberValue("FullTextFieldName", value, ref _FullTextFieldName);
              }
          }
  
          int _MinMaxChangingPoint;
          [AXBindableAttribute("MinMaxChangingPoint")]
          [AXSerializableAttribute]
          public int MinMaxChangingPoint
          {
              get
              {
                  return GetMemberValue("MinMaxChangingPoint", ref _MinMaxChangingPoint);
              }
              set
              {
                  SetMemberValue("MinMaxChangingPoint", value, ref _MinMaxChangingPoint);
              }
          }
  
          /// <summary>
          /// Created lazily with the element name "Formats" on first read.
          /// </summary>
          AXViewFormats _Formats;
          [AXSerializableAttribute]
          public AXViewFormats Formats
          {
              get
              {
                  if (_Formats == null)
                  {
                      _Formats = new AXViewFormats(Form, "Formats");
                  }
                  // LoadIfNeeded runs on every read, not only on creation, so an object assigned
                  // through the setter is also loaded the first time it is read.
                  _Formats.LoadIfNeeded();
                  return _Formats;
              }
              set { _Formats = value; }
          }
  
          /// <summary>
          /// Before saving, copies column visibility into the view data source's Fetch flags. A
          /// property is matched to every column whose FieldName equals its Expression, and each
          /// match overwrites the flag, so the last matching column decides. Example: two columns
          /// on the same field, the first at ColumnIndex 2 and the second at -1 without FetchMode
          /// Always, leave Fetch false. Properties with no matching column keep their flag.
          /// </summary>
          protected override void OnBeforeSerialization(object sender, EventArgs e)
          {
              base.OnBeforeSerialization(sender, e);
              if (DataSource is AXViewDataSource)
              {
                  var dataSource = ((AXViewDataSource)DataSource);
                  foreach (var column in Columns)
                  {
                      foreach (var prop in dataSource.Properties.Where(x => x.Expression == column.FieldName))
                      {
                          prop.Fetch = column.FetchMode == ColumnsViewModeEnum.Always || column.ColumnIndex >= 0;
                      }
                  }
              }
          }
  
          /// <summary>
          /// Returns true whenever the viewer asks for all properties; otherwise the base answer is
          /// used, and that answer may be null.
          /// </summary>
          public override bool? GetSerializeAllProperties()
          {
              if (Viewer.SerializeAllProperties)
              {
                  return true;
              }
              return base.GetSerializeAllProperties();
          }
  
          /// <summary>
          /// Defaults to allowing inserts; the stored flag is only one of the conditions the getter
          /// combines.
          /// </summary>
          bool _EnableNewData = true;
          [AXSerializableAttribute]
          public bool EnableNewData
          {
              get
              {
                  // While the form is being serialized the raw stored flag is returned, so
                  // collection settings and user rights are not written into the saved value.
                  if (Form.IsBeingSerialized)
                  {
                      return _EnableNewData;
                  }
                  // Outside serialization, all three conditions must hold: the stored flag,
                  // EnableCreate when the viewer's source is an AXCollection, and the Write right.
                  // Example: stored true and the Write right present, but EnableCreate false,
                  // gives false.
                  return _EnableNewData && (!(Viewer.DataSource is AXCollection collection) || collection.EnableCreate) &&
                         GetRight(RightEnum.Write);
              }
              set { _EnableNewData = value; }
          }
  
          bool _EnableDeleteData = true;
          [AXSerializableAttribute]
          public bool EnableDeleteData
          {
              get
              {
                  if (Form.IsBeingSerialized)
                  {
                      return _EnableDeleteData;
                  }
                  // Same combination as EnableNewData, using EnableDelete on an AXCollection
                  // source and the Delete right.
                  return _EnableDeleteData && (!(Viewer.DataSource is AXCollection collection) || collection.EnableDelete) &&
                         GetRight(RightEnum.Delete);
              }
              set { _EnableDeleteData = value; }
          }
  
          bool _ShowEditColumn;
          [AXBindableAttribute("ShowEditColumn")]
          [AXSerializableAttribute]
          public bool ShowEditColumn
          {
              get
              {
                  return GetMemberValue("ShowEditColumn", ref _ShowEditColumn);
              }
              set
              {
                  SetMemberValue("ShowEditColumn", value, ref _ShowEditColumn);
              }
          }
  
          bool _ShowInfoColumn;
          [AXBindableAttribute("ShowInfoColumn")]
          [AXSerializableAttribute]
          public bool ShowInfoColumn
          {
              get
              {
                  return GetMemberValue("ShowInfoColumn", ref _ShowInfoColumn);
              }
              set
              {
                  SetMemberValue("ShowInfoColumn", value, ref _ShowInfoColumn);
              }
          }
  
  
          /// <summary>
          /// The only Show flag in this class that defaults to true.
          /// </summary>
          bool _ShowBeacon = true;
          [AXBindableAttribute("ShowBeacon")]
          [AXSerializableAttribute]
          public bool ShowBeacon
          {
              get
              {
                  return GetMemberValue("ShowBeacon", ref _ShowBeacon);
              }
              set
              {
                  SetMemberValue("ShowBeacon", value, ref _ShowBeacon);
              }
          }
  
          string _Ordering;
          [AXBindableAttribute("Ordering")]
          [AXSerializableAttribute]
          public string Ordering
          {
              get
              {
                  return GetMemberValue("Ordering", ref _Ordering);
              }
              set
              {
                  SetMemberValue("Ordering", value, ref _Ordering);
              }
          }
  
          /// <summary>
          /// Reads a value from the first column whose FieldName equals name. Returns default(T)
          /// when no column matches or the stored value is not a T, including a null value.
          /// Example: a stored boxed int 5 read with T = long gives 0, because a boxed int is not a
          /// long.
          /// </summary>
          public T GetUnboundData<T>(string name, object key)
          {
              var editor = Columns.FirstOrDefault(x => x.FieldName == name);
              if (editor != null)
              {
                  var value = editor.GetUnboundData(key);
                  if (value is T)
                  {
                      return (T)value;
                  }
              }
              return default(T);
          }
  
          /// <summary>
          /// Builds a new dictionary each call, copying only the entries whose key is a K and whose
          /// value is a D. Other entries, including null values, are dropped without error. An
          /// unknown column name gives an empty dictionary.
          /// </summary>
          public Dictionary<K, D> GetUnboundData<K, D>(string name)
          {
              Dictionary<K, D> dict = new Dictionary<K, D>();
              var col = Columns.FirstOrDefault(x => x.FieldName == name);
              if (col != null)
              {
                  foreach (var item in col.UnboundDataStore)
                  {
                      if ((item.Key is K) && (item.Value is D))
                      {
                          dict.Add((K)item.Key, (D)item.Value);
                      }
                  }
              }
              return dict;
          }
  
          /// <summary>
          /// Copies the typed dictionary into an object-keyed one and stores it under name,
          /// replacing any earlier set for that name instead of merging with it.
          /// </summary>
          public void SetInitialUnboundData<K, D>(string name, Dictionary<K, D> values)
          {
              Dictionary<object, object> newDict = new Dictionary<object, object>();
              foreach (var item in values)
              {
                  newDict.Add(item.Key, item.Value);
              }
              if (InitialUnboundedData.ContainsKey(name))
              {
                  InitialUnboundedData[name] = newDict;
              }
              else
              {
                  InitialUnboundedData.Add(name, newDict);
              }
          }
  
          /// <summary>
          /// Initial values per field name, as stored by SetInitialUnboundData; each inner
          /// dictionary keeps the keys and values the caller supplied.
          /// </summary>
          internal Dictionary<string, Dictionary<object, object>> InitialUnboundedData = new Dictionary<string, Dictionary<object, object>>();
          /// <summary>
          /// Re-entrancy guard for InsertRow: a nested call, for example from a BeforeDataInserted
          /// handler, returns null without inserting.
          /// </summary>
          bool insertingrow;
          /// <summary>
          /// Runs after the viewer's own DoubleClick handling.
          /// </summary>
          public Action DoubleClickAction;
          /// <summary>
          /// Adds a new row and returns it. Returns null when a call is already running, inserting
          /// is disabled, Data is neither an XPBaseCollection nor an IBindingList, or an exception
          /// was shown. Before and after events are raised around the add in both branches.
          /// </summary>
          public virtual object InsertRow()
          {
              object result = null;
              if (!insertingrow)
              {
                  insertingrow = true;
                  try
                  {
                      if (EnableNewData)
                      {
                          if (Data is XPBaseCollection)
                          {
                              // Validation is requested before the new object is created, in both
                              // branches.
                              Form.RequestValidation();
                              var collection = (XPBaseCollection)Data;
                              // The collection's class type needs a constructor that takes the
                              // form's session; if it has none, Activator throws and the exception
                              // is shown by the catch below.
                              result = Activator.CreateInstance(collection.GetObjectClassInfo().ClassType, Form.DataSpace.Session);
                              OnBeforeDataInserted(this, new GridViewerDataManipulationEventArgs() { Data = result });
                              collection.BaseAdd(result);
                              OnAfterDataInserted(this, new GridViewerDataManipulationEventArgs() { Data = result });
                          }
                          else
                          {
                              if (Data is IBindingList list)
                              {
                                  Form.RequestValidation();
                                  // AddNew already creates the item through the binding list. The
                                  // item is passed to Add only when the list does not hold it yet,
                                  // with the insert events between the two calls.
                                  result = list.AddNew();
                                  OnBeforeDataInserted(this, new GridViewerDataManipulationEventArgs() { Data = result });
                                  if (!list.Contains(result))
                                      list.Add(result);
                                  OnAfterDataInserted(this, new GridViewerDataManipulationEventArgs() { Data = result });
                              }
                          }
                      }
                  }
                  catch (Exception ex)
                  {
                      // Exceptions are shown and not rethrown, so callers only see the returned
                      // value, which may already hold the created object if the failure came
                      // later.
                      SupervisorCore.ShowException(ex);
                  }
                  // Reset after the catch, so a failed insert does not block the next one.
                  insertingrow = false;
              }
              return result;
          }
  
          public event GridViewerDataManipulationEventHandler AfterDataInserted;
          /// <summary>
          /// Raised after the new row has been added to the collection.
          /// </summary>
          public virtual void OnAfterDataInserted(object sender, GridViewerDataManipulationEventArgs e)
          {
              AfterDataInserted?.Invoke(sender, e);
          }
  
          public event GridViewerDataManipulationEventHandler BeforeDataInserted;
          /// <summary>
          /// Raised before the new row joins the collection, so handlers can fill in its values
          /// first.
          /// </summary>
          public virtual void OnBeforeDataInserted(object sender, GridViewerDataManipulationEventArgs e)
          {
              BeforeDataInserted?.Invoke(sender, e);
          }
  
          /// <summary>
          /// Acts only when Data is an XPBaseCollection and a data space exists. With a focused
          /// AXDataObject, it adds the object returned by AXDataObject.CreateDataObject for it,
          /// without the EnableNewData check, validation or insert events; otherwise it falls back
          /// to InsertRow.
          /// </summary>
          public void InsertAndCopyRow()
          {
              if (Data is XPBaseCollection && DataSpace != null)
              {
                  var collection = (XPBaseCollection)Data;
                  if (FocusedDataObject is AXDataObject)
                  {
                      collection.BaseAdd(AXDataObject.CreateDataObject((AXDataObject)FocusedDataObject));
                  }
                  else
                  {
                      InsertRow();
                  }
              }
          }
  
          /// <summary>
          /// Raised by RefreshData; reloading is left to the subscribers.
          /// </summary>
          public event EventHandler RequestRefreshData;
          protected virtual void OnRequestRefreshData(EventArgs ea)
          {
              RequestRefreshData?.Invoke(this, ea);
          }
  
          /// <summary>
          /// Raises AfterNewDataCreated; the class has no other path that raises it.
          /// </summary>
          public virtual void OnAfterNewDataCreated(object sender, FocusedObjectChangedEventArgs e)
          {
              AfterNewDataCreated?.Invoke(sender, e);
          }
  
          public event FocusedObjectChangedHandler AfterNewDataCreated;
  
          /// <summary>
          /// Same pattern as EnableNewData, using EnableEdit on an AXCollection source and the Edit
          /// right.
          /// </summary>
          bool _EnableEditData = true;
          [AXSerializableAttribute]
          public bool EnableEditData
          {
              get
              {
                  if (Form.IsBeingSerialized)
                  {
                      return _EnableEditData;
                  }
                  return _EnableEditData && (!(Viewer.DataSource is AXCollection collection) || collection.EnableEdit) && GetRight(RightEnum.Edit);
              }
              set { _EnableEditData = value; }
          }
  
          /// <summary>
          /// Unlike the other Enable flags, read access checks only the stored flag and the Read
          /// right, with no AXCollection setting.
          /// </summary>
          bool _EnableReadData = true;
          [AXSerializableAttribute]
          public bool EnableReadData
          {
              get
              {
                  if (Form.IsBeingSerialized)
                  {
                      return _EnableReadData;
                  }
                  return _EnableReadData && GetRight(RightEnum.Read);
              }
              set { _EnableReadData = value; }
          }
  
          bool _FocusData;
          [AXBindableAttribute("FocusData")]
          [AXSerializableAttribute]
          public bool FocusData
          {
              get
              {
                  return GetMemberValue("FocusData", ref _FocusData);
              }
              set
              {
                  SetMemberValue("FocusData", value, ref _FocusData);
              }
          }
  
          /// <summary>
          /// For a grid view bound to a member (FieldName set), returns that member's value on the
          /// parent's focused object; the focused description must implement IAXValueProvider or
          /// the cast throws. With no parent or no focused parent object it falls back to the
          /// viewer's data.
          /// </summary>
          public object Data
          {
              get
              {
                  if (FieldName != null && this is AXGridViewControl gridView)
                  {
                      if (gridView.Parent?.FocusedDataObject != null)
                      {
                          return ((IAXValueProvider)gridView.Parent.FocusedDataObject).GetValue(FieldName);
                      }
                  }
                  return Viewer.Data;
              }
          }
  
          /// <summary>
          /// The viewer handles the double click first; the optional action runs afterwards.
          /// </summary>
          public void DoubleClick()
          {
              Viewer.DoubleClick();
              DoubleClickAction?.Invoke();
          }
  
          public bool ReadOnly => Viewer.ReadOnly;
  
          /// <summary>
          /// Nesting depth of LockFocusedChangedEvent calls; zero means unlocked.
          /// </summary>
          int focusedlockcounter;
          /// <summary>
          /// Each call must be matched by one UnLockFocusedChangedEvent call to bring the count
          /// back to zero.
          /// </summary>
          public void LockFocusedChangedEvent()
          {
              focusedlockcounter++;
          }
          /// <summary>
          /// Extra unlocks at zero are ignored. LockedFocusedChanged fires only when the outermost
          /// lock is released. Example: Lock, Lock, Unlock leaves 1 and fires nothing; the next
          /// Unlock reaches 0 and fires.
          /// </summary>
          public void UnLockFocusedChangedEvent()
          {
              if (focusedlockcounter > 0)
              {
                  focusedlockcounter--;
                  if (focusedlockcounter == 0)
                  {
                      LockedFocusedChanged?.Invoke(this, new EventArgs());
                  }
              }
          }
          public bool IsLockedFocusedChanged => focusedlockcounter > 0;
  
          public event EventHandler LockedFocusedChanged;
  
          /// <summary>
          /// Recomputed on every read from the current focused object, so it reflects any data
          /// source change.
          /// </summary>
          public IAXDataDescription FocusedDataObject => GetDataDescription(FocusedObject);
  
          /// <summary>
          /// With a data source, the source maps the object to its description. Without one, the
          /// object itself is returned only if it implements IAXDataDescription, otherwise null.
          /// </summary>
          public IAXDataDescription GetDataDescription(object data)
          {
              if (DataSource != null)
              {
                  return DataSource.GetAXDataDescription(data);
              }
              return data as IAXDataDescription;
          }
  
          /// <summary>
          /// A top-level view (no FieldName) on a FocusedDataDataSource reads and writes focus
          /// through that source; other views use FocusedObjectCore.
          /// </summary>
          public object FocusedObject
          {
              get
              {
                  if (FieldName == null && DataSource is FocusedDataDataSource)
                  {
                      return ((FocusedDataDataSource)DataSource).FocusedObject;
                  }
                  return FocusedObjectCore;
              }
              set
              {
                  // The value is dropped entirely only while the focus lock is held and the
                  // session is loading objects. Example: counter 1 with IsObjectsLoading true
                  // ignores the assignment. Because of short-circuiting, the session is only read
                  // while the lock is held.
                  if ((focusedlockcounter == 0) || (!DataSpace.Session.IsObjectsLoading))
                  {
                      // The source is updated before the equality check, so it receives the value
                      // even when FocusedObjectCore already holds it.
                      if (FieldName == null && DataSource is FocusedDataDataSource)
                      {
                          ((FocusedDataDataSource)DataSource).FocusedObject = value;
                      }
  
                      // Reference equality on object: assigning the same instance raises no change
                      // event.
                      if (value == FocusedObjectCore)
                      {
                          return;
                      }
                      FocusedObjectCore = value;
                      OnFocusedObjectChanged(this, new FocusedObjectChangedEventArgs(value));
                  }
              }
          }
  
          /// <summary>
          /// Assigning this field directly skips both the data source update and
          /// FocusedObjectChanged.
          /// </summary>
          public object FocusedObjectCore;
  
          public AXFormTask CustomDetailFormTask;
  
          /// <summary>
          /// Unlike the FocusedObject getter, this ignores FieldName and uses any
          /// FocusedDataDataSource.
          /// </summary>
          public object GetFocusedDataObject()
          {
              if (DataSource is FocusedDataDataSource)
              {
                  return ((FocusedDataDataSource)DataSource).GetFocusedDataObject();
              }
              return FocusedObjectCore;
          }
  
          public event EventHandler LoadSelectedObjects;
          /// <summary>
          /// Only raises LoadSelectedObjects; subscribers are expected to fill SelectedObjects.
          /// </summary>
          public void RequestLoadSelectedObjects()
          {
              LoadSelectedObjects?.Invoke(this, new EventArgs());
          }
  
          /// <summary>
          /// Returns a new collection on every read. Selected items that the source cannot describe
          /// are skipped, so the count can be lower than SelectedObjects.Count.
          /// </summary>
          public ICollection<IAXDataDescription> SelectedDataObjects
          {
              get
              {
                  ICollection<IAXDataDescription> result = new Collection<IAXDataDescription>();
                  // SelectedObjects is enumerated when a data source is present and a selection
                  // list has been assigned.
                  if (DataSource != null && SelectedObjects != null)
                      foreach (var item in SelectedObjects)
                      {
                          var desc = DataSource.GetAXDataDescription(item);
                          if (desc != null)
                          {
                              result.Add(desc);
                          }
                      }
                  return result;
              }
          }
  
          IList _SelectedObjects;
          public IList SelectedObjects
          {
              get
              {
                  return _SelectedObjects;
              }
              // Change is detected by reference: modifying the same list in place raises nothing.
              // On a new list, subscribers are notified first, then the viewer.
              set
              {
                  if (_SelectedObjects == value)
                  {
                      return;
                  }
                  _SelectedObjects = value;
                  SelectedDataObjectsChanged?.Invoke(this, new EventArgs());
                  Viewer.PerformSelectedChanged();
              }
          }
  
          public event EventHandler SelectedDataObjectsChanged;
  
          public string FocusedColumn;
  
          public virtual void OnFocusedObjectChanged(object sender, FocusedObjectChangedEventArgs e)
          {
              FocusedObjectChanged?.Invoke(sender, e);
          }
  
          public event FocusedObjectChangedHandler FocusedObjectChanged;
  
          /// <summary>
          /// Builds a new menu on every call. Built-in add and delete items exist only in Editable
          /// mode. GetMenu then lets behaviour metadata and CustomContextMenu handlers add to it,
          /// so their items follow the built-in ones.
          /// </summary>
          public virtual AXMenu GetContextMenu()
          {
              var menu = new AXMenu(Form, (string)null);
  
              if (ViewerMode == AXViewerControl.ViewerModeEnum.Editable)
              {
                  var addMenuButton = new AXMenuButton(Form, null);
                  addMenuButton.Caption = "Přidat záznam";
                  addMenuButton.ImageName = "Add";
                  addMenuButton.Clicked += addMenuButton_Clicked;
                  // When read-only or inserting is disabled, the add item is shown disabled, not
                  // removed.
                  addMenuButton.Enabled = !ReadOnly && EnableNewData;
                  addMenuButton.ShortCut = "F11";
                  addMenuButton.ShowMode = AXMenuItem.MenuShowModeEnum.All;
                  menu.Items.Add(addMenuButton);
  
                  // Tree views get an extra item that inserts a child under the focused node.
                  if (this is AXTreeViewControl)
                  {
                      var addcopyMenuButton = new AXMenuButton(Form, null);
                      addcopyMenuButton.Caption = "Přidat do větve";
                      addcopyMenuButton.ImageName = "Add";
                      addMenuButton.Enabled = !ReadOnly;
                      addcopyMenuButton.Enabled = true;
                      addcopyMenuButton.Clicked += addcopyMenuButton_Clicked;
                      menu.Items.Add(addcopyMenuButton);
                  }
  
                  // Delete items are added only when EnableDeleteData is true, so they disappear
                  // when deletion is not allowed, while the add item stays visible but disabled.
                  if (EnableDeleteData)
                  {
                      var deleteMenuButton = new AXMenuButton(Form, null);
                      deleteMenuButton.Caption = "Vymazat záznam";
                      deleteMenuButton.ImageName = "Delete";
                      deleteMenuButton.Clicked += deleteMenuButton_Clicked;
                      deleteMenuButton.Enabled = !ReadOnly && EnableDeleteData;
                      deleteMenuButton.ShortCut = "F8";
                      // Delete is limited to the Context show mode, while the add item uses All.
                      deleteMenuButton.ShowMode = AXMenuItem.MenuShowModeEnum.Context;
                      menu.Items.Add(deleteMenuButton);
  
                      // Delete-all has no shortcut or image and removes every described row in
                      // Data through DeleteAllRow.
                      var deleteMenuAllButton = new AXMenuButton(Form, null);
                      deleteMenuAllButton.Caption = "Vymazat vše";
                      deleteMenuAllButton.Clicked += deleteMenuAllButton_Clicked;
                      deleteMenuAllButton.Enabled = !ReadOnly && EnableDeleteData;
                      deleteMenuAllButton.ShowMode = AXMenuItem.MenuShowModeEnum.Context;
                      menu.Items.Add(deleteMenuAllButton);
                  }
              }
  
              GetMenu(menu);
              return menu;
          }
  
          /// <summary>
          /// Does nothing unless this view is a tree view.
          /// </summary>
          private void addcopyMenuButton_Clicked(object sender, EventArgs e)
          {
              if (this is AXTreeViewControl treeview)
              {
                  treeview.InsertChild();
              }
          }
  
          private void deleteMenuButton_Clicked(object sender, EventArgs e)
          {
              this.DeleteRow();
          }
  
          private void deleteMenuAllButton_Clicked(object sender, EventArgs e)
          {
              this.DeleteAllRow();
          }
  
          private void addMenuButton_Clicked(object sender, EventArgs e)
          {
              InsertRow();
          }
  
          /// <summary>
          /// Checks a right on a single object against the data source type's rights. A null object
          /// is replaced by the focused description. Returns true when there is no metadata, no
          /// rights object, or the object's exact type differs from DataType; a subclass instance
          /// or a still-null object therefore passes.
          /// </summary>
          public bool GetObjectRight(RightEnum forRightType, object forObject)
          {
              if ((DataSourceMetadata != null))
              {
                  var right = this.DataSpace.GetIAXObjectRights(DataSourceMetadata.DataType);
                  if ((right != null))
                  {
                      if ((forObject == null))
                      {
                          forObject = FocusedDataObject;
                      }
                      if ((forObject?.GetType() == DataSourceMetadata.DataType))
                      {
                          return right.HasDataRight(forRightType, null, forObject);
                      }
                  }
              }
              return true;
          }
  
          /// <summary>
          /// Behaviour-defined items are applied first, then CustomContextMenu handlers get the
          /// menu and the focused data object. The same menu instance is returned.
          /// </summary>
          public AXMenu GetMenu(AXMenu menu)
          {
              var menuInfo = AXBehaviour.GetContextMenuInfo(this);
              if ((menuInfo != null))
              {
                  menuInfo.SetMenu(menu);
              }
              if ((CustomContextMenu != null))
              {
                  CustomContextMenu(this, new CustomContextMenuEventArgs(menu, this.GetFocusedDataObject()));
              }
              return menu;
          }
  
          /// <summary>
          /// Tries three sources in order and returns the answer of the first one that has a rights
          /// object. First the viewer's full metadata path, passing its path and object. Then the
          /// data source metadata, passing the viewer's FieldName and the source's Data. Then the
          /// member metadata, passing FieldName and no object. With none, access is granted.
          /// </summary>
          public bool GetRight(RightEnum forRightType)
          {
              var fullpath = Viewer.FullDataSourceMetadataWithPath;
              if ((fullpath?.Item1 != null))
              {
                  var right = DataSpace?.GetIAXObjectRights(fullpath.Item1.DataType);
                  if ((right != null))
                  {
                      return right.HasDataRight(forRightType, fullpath.Item2, fullpath.Item3);
                  }
              }
              if ((DataSourceMetadata != null))
              {
                  var right = DataSpace?.GetIAXObjectRights(DataSourceMetadata.DataType);
                  if ((right != null))
                  {
                      // Assumes the data source implements IAXDataComponent; the cast fails
                      // otherwise.
                      return right.HasDataRight(forRightType, Viewer.FieldName, ((IAXDataComponent)DataSource).Data);
                  }
              }
              if ((MemberMetadata != null))
              {
                  var right = DataSpace?.GetIAXObjectRights(MemberMetadata.DataType);
                  if ((right != null))
                  {
                      return right.HasDataRight(forRightType, FieldName, null);
                  }
              }
              return true;
          }
  
          public AXSpace DataSpace => Form.DataSpace;
  
          public AXViewerControl.ViewerModeEnum ViewerMode => Viewer.ViewerMode;
  
          public event CustomContextMenuHandler CustomContextMenu;
  
          bool _SelectCheckBoxes;
          [AXBindableAttribute("SelectCheckBoxes")]
          [AXSerializableAttribute(PropertyType = SupervisorCore.UserTypeEnum.User)]
          public bool SelectCheckBoxes
          {
              get
              {
                  return GetMemberValue("SelectCheckBoxes", ref _SelectCheckBoxes);
              }
              set
              {
                  SetMemberValue("SelectCheckBoxes", value, ref _SelectCheckBoxes);
              }
          }
  
          bool _PixelScrolling;
          [AXBindableAttribute("PixelScrolling")]
          [AXSerializableAttribute]
          public bool PixelScrolling
          {
              get
              {
                  return GetMemberValue("PixelScrolling", ref _PixelScrolling);
              }
              set
              {
                  SetMemberValue("PixelScrolling", value, ref _PixelScrolling);
              }
          }
  
          bool _AutoColumnsWidth;
          [AXBindableAttribute("AutoColumnsWidth")]
          [AXSerializableAttribute]
          public bool AutoColumnsWidth
          {
              get
              {
                  return GetMemberValue("AutoColumnsWidth", ref _AutoColumnsWidth);
              }
              set
              {
                  SetMemberValue("AutoColumnsWidth", value, ref _AutoColumnsWidth);
              }
          }
  
          bool _LoadDataAsync;
          [AXBindableAttribute("LoadDataAsync")]
          [AXSerializableAttribute]
          public bool LoadDataAsync
          {
              get
              {
                  return GetMemberValue("LoadDataAsync", ref _LoadDataAsync);
              }
              set
              {
                  SetMemberValue("LoadDataAsync", value, ref _LoadDataAsync);
              }
          }
  
          /// <summary>
          /// The export flag travels as the Argument of a DoWorkEventArgs, so handlers of this
          /// EventHandler must cast e to read it.
          /// </summary>
          public void ShowReport(bool export = false)
          {
              if ((ShowReportRequested != null))
              {
                  ShowReportRequested(this, new DoWorkEventArgs(export));
              }
          }
  
          public event EventHandler ShowReportRequested;
  
          /// <summary>
          /// Unlike the other settings here, it has no AXSerializableAttribute and carries only the
          /// bindable and criteria attributes.
          /// </summary>
          CriteriaOperator _Criteria;
          [AXBindableAttribute("Criteria")]
          [CriteriaNastavitelnaProperty]
          public CriteriaOperator Criteria
          {
              get
              {
                  return GetMemberValue("Criteria", ref _Criteria);
              }
              set
              {
                  SetMemberValue("Criteria", value, ref _Criteria);
              }
          }
          string _CaptionFieldName;
          [AXBindableAttribute("CaptionFieldName")]
          [AXSerializableAttribute]
          public string CaptionFieldName
          {
              get
              {
                  return GetMemberValue("CaptionFieldName", ref _CaptionFieldName);
              }
              set
              {
                  SetMemberValue("CaptionFieldName", value, ref _CaptionFieldName);
              }
          }
  
          bool _ShowFilterPanel;
          [AXBindableAttribute("ShowFilterPanel")]
          [AXSerializableAttribute]
          public bool ShowFilterPanel
          {
              get
              {
                  return GetMemberValue("ShowFilterPanel", ref _ShowFilterPanel);
              }
              set
              {
                  SetMemberValue("ShowFilterPanel", value, ref _ShowFilterPanel);
              }
          }
  
          /// <summary>
          /// Stored as XML and marked with the user property type through its own attribute, not
          /// AXSerializableAttribute.
          /// </summary>
          XElement _Layout;
          [AXBindableAttribute("Layout")]
          [XmlNastavitelnaProperty(PropertyType = SupervisorCore.UserTypeEnum.User)]
          public XElement Layout
          {
              get
              {
                  return GetMemberValue("Layout", ref _Layout);
              }
              set
              {
                  SetMemberValue("Layout", value, ref _Layout);
              }
          }
  
          bool _LockFocusedObjectOnUpdate;
          [AXBindableAttribute("LockFocusedObjectOnUpdate")]
          [AXSerializableAttribute]
          public bool LockFocusedObjectOnUpdate
          {
              get
              {
                  return GetMemberValue("LockFocusedObjectOnUpdate", ref _LockFocusedObjectOnUpdate);
              }
              set
              {
                  SetMemberValue("LockFocusedObjectOnUpdate", value, ref _LockFocusedObjectOnUpdate);
              }
          }
          
          /// <summary>
          /// A described focused object is deleted through the form. Otherwise the raw focused
          /// object is removed from the viewer's data when that is an IList. No rights check
          /// happens here; the menu gates it by enabling items.
          /// </summary>
          public void DeleteRow()
          {
              if ((this.FocusedDataObject != null))
              {
                  Form.DeleteData(this.FocusedDataObject);
              }
              else if ((this.FocusedObject != null))
              {
                  var source = this.Viewer.Data as IList;
                  source?.Remove(this.FocusedObject);
              }
          }
          
          /// <summary>
          /// Works on Data, which for a member-bound grid is the parent's member value.
          /// Descriptions are collected into a list first and deleted in one call, so the
          /// enumerated collection is not changed during enumeration. Items that are not
          /// descriptions are skipped; nothing is called when none are found.
          /// </summary>
          public void DeleteAllRow()
          {
              if (Data is IEnumerable enumerable)
              {
                  var list = new List<IAXDataDescription>();
                  foreach (var item in enumerable)
                  {
                      if (item is IAXDataDescription description)
                      {
                          list.Add(description);
                      }
                  }
                  if (list.Any())
                  {
                      Form.DeleteData(list.ToArray());
                  }
              }
          }
          int _PreviewLineCount;
          [AXBindableAttribute("PreviewLineCount")]
          [AXSerializableAttribute]
          public int PreviewLineCount
          {
              get
              {
                  return GetMemberValue("PreviewLineCount", ref _PreviewLineCount);
              }
              set
              {
                  SetMemberValue("PreviewLineCount", value, ref _PreviewLineCount);
              }
          }
  
          string _PreviewFieldName;
          [AXBindableAttribute("PreviewFieldName")]
          [AXSerializableAttribute(PropertyType = SupervisorCore.UserTypeEnum.User)]
          public string PreviewFieldName
          {
              get
              {
                  return GetMemberValue("PreviewFieldName", ref _PreviewFieldName);
              }
              set
              {
                  SetMemberValue("PreviewFieldName", value, ref _PreviewFieldName);
              }
          }
  
          bool _ShowFooter;
          [AXBindableAttribute("ShowFooter")]
          [AXSerializableAttribute(PropertyType = SupervisorCore.UserTypeEnum.User)]
          public bool ShowFooter
          {
              get
              {
                  return GetMemberValue("ShowFooter", ref _ShowFooter);
              }
              set
              {
                  SetMemberValue("ShowFooter", value, ref _ShowFooter);
              }
          }
  
          bool _ShowGroupedColumns;
          [AXBindableAttribute("ShowGroupedColumns")]
          [AXSerializableAttribute]
          public bool ShowGroupedColumns
          {
              get
              {
                  return GetMemberValue("ShowGroupedColumns", ref _ShowGroupedColumns);
              }
              set
              {
                  SetMemberValue("ShowGroupedColumns", value, ref _ShowGroupedColumns);
              }
          }
  
          bool _ShowCaptionWhenGrouped;
          [AXBindableAttribute("ShowCaptionWhenGrouped")]
          [AXSerializableAttribute]
          public bool ShowCaptionWhenGrouped
          {
              get
              {
                  return GetMemberValue("ShowCaptionWhenGrouped", ref _ShowCaptionWhenGrouped);
              }
              set
              {
                  SetMemberValue("ShowCaptionWhenGrouped", value, ref _ShowCaptionWhenGrouped);
              }
          }
  
          bool _AutoExpandGroups;
          [AXBindableAttribute("AutoExpandGroups")]
          [AXSerializableAttribute(PropertyType = SupervisorCore.UserTypeEnum.User)]
          public bool AutoExpandGroups
          {
              get
              {
                  return GetMemberValue("AutoExpandGroups", ref _AutoExpandGroups);
              }
              set
              {
                  SetMemberValue("AutoExpandGroups", value, ref _AutoExpandGroups);
              }
          }
  
          bool _SummaryInGroupRow;
          [AXBindableAttribute("SummaryInGroupRow")]
          [AXSerializableAttribute]
          public bool SummaryInGroupRow
          {
              get
              {
                  return GetMemberValue("SummaryInGroupRow", ref _SummaryInGroupRow);
              }
              set
              {
                  SetMemberValue("SummaryInGroupRow", value, ref _SummaryInGroupRow);
              }
          }
  
          bool _ShowIndentColumn;
          [AXBindableAttribute("ShowIndentColumn")]
          [AXSerializableAttribute]
          public bool ShowIndentColumn
          {
              get
              {
                  return GetMemberValue("ShowIndentColumn", ref _ShowIndentColumn);
              }
              set
              {
                  SetMemberValue("ShowIndentColumn", value, ref _ShowIndentColumn);
              }
          }
  
          bool _SavePositionOnUpdate;
          [AXBindableAttribute("SavePositionOnUpdate")]
          [AXSerializableAttribute]
          public bool SavePositionOnUpdate
          {
              get
              {
                  return GetMemberValue("SavePositionOnUpdate", ref _SavePositionOnUpdate);
              }
              set
              {
                  SetMemberValue("SavePositionOnUpdate", value, ref _SavePositionOnUpdate);
              }
          }
  
          bool _ShowHeaders;
          [AXBindableAttribute("ShowHeaders")]
          [AXSerializableAttribute]
          public bool ShowHeaders
          {
              get
              {
                  return GetMemberValue("ShowHeaders", ref _ShowHeaders);
              }
              set
              {
                  SetMemberValue("ShowHeaders", value, ref _ShowHeaders);
              }
          }
  
          bool _ShowBorders;
          [AXBindableAttribute("ShowBorders")]
          [AXSerializableAttribute]
          public bool ShowBorders
          {
              get
              {
                  return GetMemberValue("ShowBorders", ref _ShowBorders);
              }
              set
              {
                  SetMemberValue("ShowBorders", value, ref _ShowBorders);
              }
          }
          bool _ShowAutoFilterRow;
          [AXBindableAttribute("ShowAutoFilterRow")]
          [AXSerializableAttribute(PropertyType = SupervisorCore.UserTypeEnum.User)]
          public bool ShowAutoFilterRow
          {
              get
              {
                  return GetMemberValue("ShowAutoFilterRow", ref _ShowAutoFilterRow);
              }
              set
              {
                  SetMemberValue("ShowAutoFilterRow", value, ref _ShowAutoFilterRow);
              }
          }
  
          bool _ShowGroupPanel;
          [AXBindableAttribute("ShowGroupPanel")]
          [AXSerializableAttribute]
          public bool ShowGroupPanel
          {
              get
              {
                  return GetMemberValue("ShowGroupPanel", ref _ShowGroupPanel);
              }
              set
              {
                  SetMemberValue("ShowGroupPanel", value, ref _ShowGroupPanel);
              }
          }
  
          bool _ShowFindPanel;
          [AXBindableAttribute("ShowFindPanel")]
          [AXSerializableAttribute]
          public bool ShowFindPanel
          {
              get
              {
                  return GetMemberValue("ShowFindPanel", ref _ShowFindPanel);
              }
              set
              {
                  SetMemberValue("ShowFindPanel", value, ref _ShowFindPanel);
              }
          }
  
          bool _ShowHorzLines;
          [AXBindableAttribute("ShowHorzLines")]
          [AXSerializableAttribute]
          public bool ShowHorzLines
          {
              get
              {
                  return GetMemberValue("ShowHorzLines", ref _ShowHorzLines);
              }
              set
              {
                  SetMemberValue("ShowHorzLines", value, ref _ShowHorzLines);
              }
          }
  
          bool _ShowVertLines;
          [AXBindableAttribute("ShowVertLines")]
          [AXSerializableAttribute]
          public bool ShowVertLines
          {
              get
              {
                  return GetMemberValue("ShowVertLines", ref _ShowVertLines);
              }
              set
              {
                  SetMemberValue("ShowVertLines", value, ref _ShowVertLines);
              }
          }
  
          bool _ApplyColor;
          [AXBindableAttribute("ApplyColor")]
          [AXSerializableAttribute]
          public bool ApplyColor
          {
              get
              {
                  return GetMemberValue("ApplyColor", ref _ApplyColor);
              }
              set
              {
                  SetMemberValue("ApplyColor", value, ref _ApplyColor);
              }
          }
  
          /// <summary>
          /// The Move methods only raise Navigated; the actual repositioning is done by
          /// subscribers.
          /// </summary>
          public void MoveFirst()
          {
              OnNavigated(this, NavigateTypeEnum.First);
          }
  
          public void MoveLast()
          {
              OnNavigated(this, NavigateTypeEnum.Last);
          }
  
          public void MoveNext()
          {
              OnNavigated(this, NavigateTypeEnum.Next);
          }
  
          public void MovePrev()
          {
              OnNavigated(this, NavigateTypeEnum.Previous);
          }
  
          public void Navigate(NavigateTypeEnum navType)
          {
              OnNavigated(this, navType);
          }
  
          /// <summary>
          /// When the change is a reset or a property-name change, every column refreshes itself
          /// before the base handling runs.
          /// </summary>
          protected override void OnAXObjectChanged(object sender, IAXObjectChangedEventArgs e)
          {
              if (e.IsResetOrPropertyName()) { 
                  foreach (var column in Columns)
                  {
                      column.Update();
                  }
              }
              base.OnAXObjectChanged(sender, e);
          }
  
          public virtual void OnColumnsChanged(object sender, EventArgs e)
          {
              ColumnsChanged?.Invoke(sender, e);
          }
  
          /// <summary>
          /// With dropIdentityMap, the data space reloads first so the collection reload that
          /// follows reads fresh objects. Only XPBaseCollection and XPView data are reloaded; other
          /// data is left as it is.
          /// </summary>
          public void Reload(bool dropIdentityMap = false)
          {
              if (dropIdentityMap)
              {
                  this.Form.DataSpace.Reload();
              }
              if (Viewer.Data is XPBaseCollection)
              {
                  ((XPBaseCollection)this.Viewer.Data).Reload();
              }else if (Viewer.Data is XPView)
              {
                  ((XPView)this.Viewer.Data).Reload();
              }
          }
  
          /// <summary>
          /// Adds columns for the members that AXBehaviour reports as hidden for the member type,
          /// skipping those that already have a column. Does nothing without member metadata.
          /// </summary>
          public void UpdateHiddenColumns()
          {
              if(MemberMetadata != null)
              {
                  var hidden = AXBehaviour.GetHiddenMembers(MemberMetadata.DataType);
                  // Loading before BeginUpdate ensures the existing columns are present for the
                  // duplicate checks.
                  Columns.LoadIfNeeded();
                  Columns.BeginUpdate();
                  foreach (var item in hidden)
                  {
                      var propertyName = item;
                      // In Editable mode a dotted path is cut to its first member. Example:
                      // "Customer.Name" becomes "Customer", which is then looked up in the
                      // metadata.
                      if (Viewer.ViewerMode == AXViewerControl.ViewerModeEnum.Editable && item.Contains("."))
                      {
                          propertyName = item.Split('.')[0];
                      }
                      if (!Columns.Any(x => x.FieldName == propertyName))
                      {
                          var info = MemberMetadata.GetMemberRecursive(propertyName);
                          if(info != null)
                          {
                              AXColumnBase newColumn = null;
                              Type columnDataType = info.MemberType;
                              // On AXView data a reference member is shown through its display
                              // property. An existing column whose path minus the last member
                              // equals the hidden item is reused. Example: item "Customer" with
                              // display property "Name" gives field "Customer.Name". With no
                              // display property the name ends in a dot and the column type is
                              // object.
                              if ((Data is AXView) && info.IsClassInfoProvider)
                              {
                                  newColumn = Columns.FirstOrDefault(x => (x.FieldName == null ? null : AXExtensionsCore.RemoveLastPathMember(x.FieldName)) == item);
                                  var displayProperty = info.GetMemberMetadata().DisplayProperty;
                                  propertyName = propertyName + "." + displayProperty?.Name;
                                  columnDataType = displayProperty?.MemberType ?? typeof(object);
                              }
                              if (newColumn == null)
                              {
                                  Columns.Add(AXColumnBase.GetDefaultColumn(columnDataType, propertyName, Form));
                              }
                              else
                              {
                                  newColumn.FieldName = propertyName;
                              }
                          }
                      }
                  }
                  // After the batch ends, a view data source is told to rebuild its view from the
                  // new columns.
                  Columns.EndUpdate();
                  if (DataSource is AXViewDataSource)
                  {
                      ((AXViewDataSource)DataSource).UpdateView(this);
                  }
              }
          }
  
          public void RetrieveFields()
          {
              if (this.MemberMetadata != null)
              {
                  Columns.LoadIfNeeded();
                  Columns.BeginUpdate();
                  // True when Data is not an editable binding list (not an IBindingList, or
                  // AllowEdit false). In that case only persistent or alias members are used,
                  // references are shown through their ".ThisString" path, and plain base columns
                  // are created; otherwise each member gets a type-specific column.
                  bool allowEditNeeded;
                  if (Data is IBindingList)
                  {
                      allowEditNeeded = !((IBindingList)Data).AllowEdit;
                  }
                  else
                  {
                      allowEditNeeded = true;
                  }
                  Columns.Clear();
                  foreach (AXMemberInfo member in MemberMetadata.Members.Values)
                  {
                      if (!allowEditNeeded || member.IsPersistent || member.IsPersistentAlias)
                      {
                          if (!(member.IsList) && member.AutoGenerate)
                          {
                              string fieldName = member.Name;
                              if ((allowEditNeeded) && member.IsDataObject)
                              {
                                  fieldName = (member.Name + ".ThisString");
                              }
                              AXColumnBase c;
                              if ((allowEditNeeded))
                              {
                                  c = new AXColumnBase(Form, null);
                              }
                              else
                              {
                                  c = GetColumnForDataType(member, Form);
                              }
                              c.FieldName = fieldName;
                              Columns.Add(c);
                          }
                      }
                  }
                  Columns.EndUpdate();
              }
          }
  
          /// <summary>
          /// Checks run in order: AXDataObject subclasses get a lookup column, exactly DateTime a
          /// date column, enums a combo column, everything else a base column. A nullable DateTime
          /// falls through to the base column because its type is not DateTime, and AXDataObject
          /// itself is not its own subclass.
          /// </summary>
          public static AXColumnBase GetColumnForDataType(AXMemberInfo info, AXForm inForm)
          {
              if (info.MemberType.IsSubclassOf(typeof(AXDataObject)))
              {
                  return new AXLookupColumn(inForm, null);
              }
              if ((info.MemberType == typeof(DateTime)))
              {
                  return new AXDateTimeColumn(inForm, null);
              }
              else if (info.MemberType.IsEnum)
              {
                  return new AXComboColumn(inForm, null);
              }
              return new AXColumnBase(inForm, null);
          }
  
          public AXMetadata DataSourceMetadata => Viewer.DataSourceMetadata;
  
          /// <summary>
          /// With a FieldName, this is the viewer's member metadata for that field, or null when
          /// the viewer has none; without one it is the viewer's metadata unchanged.
          /// </summary>
          public virtual AXMetadata MemberMetadata
          {
              get
              {
                  if ((this.FieldName != null))
                  {
                      return this.Viewer.MemberMetadata?.GetMemberMetadata(this.FieldName);
                  }
                  return this.Viewer.MemberMetadata;
              }
          }
  
          string _FieldName;
          [AXBindableAttribute("FieldName")]
          [AXSerializableAttribute]
          public string FieldName
          {
              get
              {
                  return GetMemberValue("FieldName", ref _FieldName);
              }
              set
              {
                  SetMemberValue("FieldName", value, ref _FieldName);
              }
          }
  
          public (object, string, object) ToBeFocused;
  
          /// <summary>
          /// Created lazily with the default element name and a back-reference to this view. An
          /// instance assigned through the setter does not get View set here.
          /// </summary>
          AXColumnsViewCols _Columns;
          [AXSerializableAttribute]
          public AXColumnsViewCols Columns
          {
              get
              {
                  if (_Columns == null)
                  {
                      _Columns = new AXColumnsViewCols(Form, "Columns")
                      {
                          ElementsDefaultName = "Column"
                      };
                      _Columns.Caption = "Sloupce";
                      _Columns.View = this;
                  }
                  return _Columns;
              }
              set { _Columns = value; }
          }
  
          /// <summary>
          /// After loading, a view data source rebuilds its view to match the loaded columns.
          /// </summary>
          protected override void OnAfterLoaded(object sender, EventArgs e)
          {
              base.OnAfterLoaded(sender, e);
              if (DataSource is AXViewDataSource)
              {
                  ((AXViewDataSource)DataSource).UpdateView(this);
              }
          }
          
          /// <summary>
          /// Refreshes a view data source, then for a pivot on a queryable source keeps the fields
          /// in step with the query's element type. Public properties with no field get a new
          /// AXPivotField; bound fields that no longer match a property are removed; unbound fields
          /// stay. Example: properties A and B with fields A, C (bound) and D (unbound) adds B,
          /// removes C and keeps D.
          /// </summary>
          public void UpdateViewIfNeeded()
          {
              if ((this != null))
              {
                  if (Viewer.DataSource is AXViewDataSource)
                  {
                      ((AXViewDataSource)Viewer.DataSource).UpdateView(this);
                  }
                  if ((this is AXPivotViewControl) && (Viewer.DataSource is AXQuerableDataSource))
                  {
                      Columns.BeginUpdate();
                      var props = ((AXQuerableDataSource)Viewer.DataSource).GetQuery().ElementType.GetProperties();
                      foreach (var item in props)
                      {
                          if (!Columns.Any(x => x.FieldName == item.Name))
                          {
                              var col = new AXPivotField(Form, null);
                              col.FieldName = item.Name;
                              col.Caption = item.Name;
                              Columns.Add(col);
                          }
                      }
                      {
                          // ToList takes a copy, so removing columns does not change the sequence
                          // being enumerated.
                          foreach (var item in Columns.Where(x => x.UnboundType == DevExpress.Data.UnboundColumnType.Bound).ToList())
                          {
                              if (!props.Any(x => x.Name == item.FieldName))
                              {
                                  Columns.Remove(item);
                              }
                          }
                      }
                      Columns.EndUpdate();
                  }
              }
          }
          
          public IAXDataSource DataSource => Viewer.DataSource;
  
          /// <summary>
          /// Null unless the focused description is an AXDataObject.
          /// </summary>
          public object FocusedKey
          {
              get
              {
                  if ((FocusedDataObject is AXDataObject))
                  {
                      return ((AXDataObject)FocusedDataObject).GetKey();
                  }
                  return null;
              }
          }
  
          /// <summary>
          /// CustomAppearance handlers run first; metadata-based appearance is applied only if none
          /// marked the event handled and member metadata exists.
          /// </summary>
          public void SetDataAppearance(object data, AppearanceObject appearance)
          {
              CustomAppearanceEventArgs e = new CustomAppearanceEventArgs(appearance, data);
              OnCustomAppearance(this, e);
              if ((!(e.Handled)))
              {
                  if ((MemberMetadata != null))
                  {
                      AXExtensions.SetAppearance(MemberMetadata, appearance, null, data);
                  }
              }
          }
  
          protected virtual void OnCustomAppearance(object sender, CustomAppearanceEventArgs e)
          {
              CustomAppearance?.Invoke(sender, e);
          }
  
          public event CustomAppearanceEventHandler CustomAppearance;
  
          /// <summary>
          /// Turns off borders, headers, both grid line kinds and the indent column through their
          /// setters; other display flags are left as they are.
          /// </summary>
          public void SetPlainStyle()
          {
              this.ShowBorders = false;
              this.ShowHeaders = false;
              this.ShowHorzLines = false;
              this.ShowVertLines = false;
              this.ShowIndentColumn = false;
          }
  
          public override bool IsLoadedAfterDeserialized => true;
          
          AXViewerControl _Viewer;
          public AXViewerControl Viewer
          {
              get { return _Viewer; }
              // OnViewerChanged runs only on a real change of reference, not when the same viewer
              // is assigned again.
              set
              {
                  if ((_Viewer == value))
                  {
                      return;
                  }
                  _Viewer = value;
                  OnViewerChanged();
              }
          }
  
          /// <summary>
          /// Empty hook for derived views to react to a new viewer.
          /// </summary>
          public virtual void OnViewerChanged()
          {
          }
  
          public event EventHandler ColumnsChanged;
  
          public delegate void NavigateEventHandler(object sender, NavigateTypeEnum navType);
          public event NavigateEventHandler Navigated;
  
          /// <summary>
          /// Built fresh on each read from SelectedDataObjects; descriptions that are not
          /// IAXPersistentObject add no key.
          /// </summary>
          public ArrayList SelectedKeys
          {
              get
              {
                  var result = new ArrayList();
                  foreach (var item in SelectedDataObjects)
                  {
                      if (item is IAXPersistentObject)
                      {
                          result.Add(((IAXPersistentObject)item).GetKey());
                      }
                  }
                  return result;
              }
          }
  
          /// <summary>
          /// Reading Columns here creates the collection if needed. The subscription is tied to the
          /// instance present at Init; a collection assigned later through the setter is not
          /// subscribed here.
          /// </summary>
          protected override void Init()
          {
              base.Init();
              this.Columns.CollectionChanged += new System.Collections.Specialized.NotifyCollectionChangedEventHandler(Columns_CollectionChanged);
          }
  
          protected virtual void OnNavigated(object sender, NavigateTypeEnum navType)
          {
              Navigated?.Invoke(sender, navType);
          }
  
          /// <summary>
          /// Every collection change, of any kind, is forwarded as ColumnsChanged with this view as
          /// sender and empty args, so handlers cannot tell what changed.
          /// </summary>
          protected virtual void Columns_CollectionChanged(object sender, System.Collections.Specialized.NotifyCollectionChangedEventArgs e)
          {
              OnColumnsChanged(this, new EventArgs());
          }
  
          #region IAXDataProvider Membery
  
          /// <summary>
          /// Returns the focused object, from the focused-data source when there is one, instead of
          /// the view's Data.
          /// </summary>
          object IAXDataProvider.Data => GetFocusedDataObject();
          
          #endregion
  
          /// <summary>
          /// Null when no member metadata is available.
          /// </summary>
          public Type DataType 
          {
              get
              {
                  if ((this.MemberMetadata != null))
                  {
                      return this.MemberMetadata.DataType;
                  }
                  return null;
              }
          }
  
          public void RefreshData()
          {
              OnRequestRefreshData(new EventArgs());
          }
  
          /// <summary>
          /// Built once on first read; UpdateToolBarMenu runs only then, so later state changes do
          /// not rebuild it.
          /// </summary>
          List<AXMenuItem> _Toolbarmenu;
          public List<AXMenuItem> ToolbarMenu
          {
              get
              {
                  if (_Toolbarmenu == null)
                  {
                      _Toolbarmenu = new List<AXMenuItem>();
                      UpdateToolBarMenu();
                  }
                  return _Toolbarmenu;
              }
          }
  
          /// <summary>
          /// Empty in this class; derived views fill the toolbar list here.
          /// </summary>
          protected virtual void UpdateToolBarMenu()
          {
          }
  
          /// <summary>
          /// Carries the row being inserted to BeforeDataInserted and AfterDataInserted handlers.
          /// </summary>
          public class GridViewerDataManipulationEventArgs : EventArgs
          {
              public object Data;
          }
  
          public delegate void GridViewerDataManipulationEventHandler(object sender, GridViewerDataManipulationEventArgs e);
      }
  }
