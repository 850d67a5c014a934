/*
 * Shows a model-driven pivot view as a DevExpress pivot grid. It takes fields, layout and data
 * from the AXPivotViewControl assigned to PivotControl and writes the grid layout back before the
 * model is serialized. Data loading is deferred until the control is visible, shown and its handle
 * exists. Loads go through SetDataSource, which picks an OLAP cube, an async XPO collection load
 * or a direct bind, and ends in UpdateData. UpdateData coalesces requests into one BeginInvoke on
 * the UI thread. When any field's expression binds its source fields, a LINQ server-mode source is
 * wrapped in a grid-owned ServerModeDataSource, which the grid disposes when it replaces it.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.ComponentModel;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using System.Xml;
using System.Xml.Linq;
using Torravio.Framework;
using Torravio.Framework.Application;
using Torravio.Win.Containers;
using DevExpress.Data;
using DevExpress.Data.Linq;
using DevExpress.PivotGrid.DataBinding;
using DevExpress.PivotGrid.ServerMode;
using DevExpress.Utils;
using DevExpress.Utils.Menu;
using DevExpress.XtraEditors.Controls;
using DevExpress.XtraPivotGrid;
using DevExpress.XtraPivotGrid.Data;
using DevExpress.Xpo;
using DevExpress.Xpo.Helpers;

namespace Torravio.Win.Controls
{
	/// <summary>
	/// Grid control that stays in sync with one AXPivotViewControl through event subscriptions made
	/// and removed in the PivotControl setter.
	/// </summary>
	public class AXPivotGrid : PivotGridControl
	{
		#region IIViewer konstruktor...

		public AXPivotGrid()
		{
			Init();
		}

		#endregion

		/// <summary>
		/// Constructor for a caller-supplied view-info data object; it runs the same Init as the
		/// public constructor.
		/// </summary>
		protected AXPivotGrid(PivotGridViewInfoData viewInfoData)
			: base(viewInfoData)
		{
			Init();
		}

		/// <summary>
		/// Set while a BeginInvoke for UpdateData is queued and not yet started; guarded by
		/// updateDataSync.
		/// </summary>
		private bool updateDataScheduled;
		/// <summary>
		/// Data handed to UpdateData before the queued delegate ran; the last non-null value wins,
		/// and null means use PivotControl.Viewer.Data.
		/// </summary>
		private object pendingData;
		/// <summary>
		/// Wrapper data source created by CreateQueryablePivotDataSource that this grid must
		/// dispose; null when the bound source belongs to the caller.
		/// </summary>
		private IDisposable ownedQueryablePivotDataSource;

		private void AXPivotGrid_PopupMenuShowing(object sender, PopupMenuShowingEventArgs e)
		{
			// Print and settings entries are added only for a right click on the headers area or
			// on no element, so cell and field-value menus are unchanged.
			if (e.HitInfo.HitTest == PivotGridHitTest.HeadersArea || e.HitInfo.HitTest == PivotGridHitTest.None)
			{
				e.Menu.Items.Add(new DXMenuItem("Tisk tabulky", new EventHandler(export_clicked)) { BeginGroup = true, Image = Supervisor.GetSmallImage("Print"), Shortcut = Shortcut.CtrlP });
				e.Menu.Items.Add(new DXMenuItem("Nastavení", new EventHandler(NastaveniClick)) { BeginGroup = true, Image = Supervisor.GetSmallImage("Technology") });
				DXSubMenuItem dataAreas = new DXSubMenuItem("Vzhled") { Image = Supervisor.GetSmallImage("Customize") };

				e.Menu.Items.Add(dataAreas);
			}
		}

		private void NastaveniClick(object sender, EventArgs e)
		{
			// Acts only when the sender is the menu item captioned "Nastavení" created in
			// AXPivotGrid_PopupMenuShowing.
			if (sender is DXMenuItem && ((DXMenuItem)sender).Caption == "Nastavení")
			{
				((SupervisorWin)SupervisorCore.PlatformSuperVisor).ShowSettingForm(this.PivotControl);
			}
		}

		private void delete_clicked(object sender, EventArgs e)
		{
			// Removing every grid field and then rebuilding from the model recreates one
			// AXPivotGridField per model column, dropping fields the user added or moved.
			Fields.Clear();
			UpdateColumnsFromDataField();
		}

		private void generuj_clicked(object sender, EventArgs e)
		{
			generatefields();
		}

		/// <summary>
		/// Pairs with SetDataSource: a load skipped because the control was not yet shown is run
		/// now that Shown is true.
		/// </summary>
		public virtual void AfterSiteShown()
		{
			this.Shown = true;
			if (this.DataLoadRequested)
			{
				SetDataSource();
			}
		}

		public bool Shown { get; set; }
		public bool DataLoadRequested { get; set; }

		private void export_clicked(object sender, EventArgs e)
		{
			Export();
		}
		private void Export()
		{
			// Fixed print setup: merged column values, no header areas, landscape A4, then the
			// ribbon print preview.
			this.OptionsPrint.MergeColumnFieldValues = true;
			this.OptionsPrint.PrintFilterHeaders = DefaultBoolean.False;
			this.OptionsPrint.PrintDataHeaders = DefaultBoolean.False;
			this.OptionsPrint.PrintColumnHeaders = DefaultBoolean.False;
			this.OptionsPrint.PageSettings.Landscape = true;
			this.OptionsPrint.PageSettings.PaperKind = System.Drawing.Printing.PaperKind.A4;
			this.ShowRibbonPrintPreview();
		}

		private void AXPivotGrid_Disposed(object sender, EventArgs e)
		{
			if (this.PivotControl != null)
			{
				// Setting PivotControl to null removes every handler this grid attached to the
				// model, so the model no longer calls into a disposed grid.
				this.PivotControl = null;
			}
		}

		public void Init()
		{
			// New model columns are added to the layout and obsolete ones removed; only field
			// layout is stored per column, while all general options are stored.
			this.OptionsLayout.Columns.AddNewColumns = true;
			this.OptionsLayout.Columns.RemoveOldColumns = true;
			this.OptionsCustomization.AllowCustomizationForm = true;
			this.OptionsLayout.Columns.StoreAllOptions = false;
			this.OptionsLayout.Columns.StoreLayout = true;
			this.OptionsLayout.Columns.StoreAppearance = false;
			this.OptionsLayout.StoreAllOptions = true;
			this.Disposed += AXPivotGrid_Disposed;
			this.PopupMenuShowing += AXPivotGrid_PopupMenuShowing;
			// Async mode is switched off temporarily by the XmlLayout setter while a layout is
			// restored.
			this.OptionsBehavior.UseAsyncMode = true;

			this.OptionsFilterPopup.ShowToolbar = true;
			this.OptionsFilterPopup.ShowOnlyAvailableItems = false;
			this.OptionsFilterPopup.ToolbarButtons =
				FilterPopupToolbarButtons.ShowOnlyAvailableItems |
				FilterPopupToolbarButtons.ShowNewValues |
				FilterPopupToolbarButtons.IncrementalSearch |
				FilterPopupToolbarButtons.MultiSelection |
				FilterPopupToolbarButtons.RadioMode |
				FilterPopupToolbarButtons.InvertFilter;
			this.OptionsView.HeaderFilterButtonShowMode = FilterButtonShowMode.Button;
			this.OptionsCustomization.CustomizationFormStyle = CustomizationFormStyle.Excel2007;
			this.FieldFilterChanged += AXPivotGrid_FieldFilterChanged;
			this.FieldFilterChanging += AXPivotGrid_FieldFilterChanging;
			this.CustomGroupInterval += AXPivotGrid_CustomGroupInterval;
			this.OptionsBehavior.LoadingPanelDelay = 100;
			this.BeginRefresh += AXPivotGrid_BeginRefresh;
			this.ShowingCustomizationForm += AXPivotGrid_ShowingCustomizationForm;
			this.OptionsFilterPopup.FieldFilterPopupMode = FieldFilterPopupMode.Classic;
			this.OptionsBehavior.ApplyBestFitOnFieldDragging = true;

			// PrepareQueryablePivotFilters may set this to false again when a queryable source
			// needs hidden expression source fields.
			this.OptionsData.FilterByVisibleFieldsOnly = true;

			this.FilterPopupExcelQueryFilterCriteria += AXPivotGrid_FilterPopupExcelQueryFilterCriteria;
			this.CustomCellValue += AXPivotGrid_CustomCellValue;
		}

		/// <summary>
		/// Field names already logged for a PivotErrorValue, so each failing field is logged once
		/// until SetPivotDataSource sees a new source.
		/// </summary>
		private readonly HashSet<string> loggedPivotExpressionErrors = new HashSet<string>();

		private void AXPivotGrid_CustomCellValue(object sender, PivotCellValueEventArgs e)
		{
			if (!(e.Value is PivotErrorValue))
				return;

			AXPivotGridField field = e.DataField as AXPivotGridField;
			// A data cell without an AXPivotGridField is grouped under one fixed placeholder name.
			string fieldName = field?.Name ?? "<bez datoveho pole>";

			if (!loggedPivotExpressionErrors.Add(fieldName))
				return;

			// Both the model expression and the translated expression actually bound to the field
			// are logged, so a failure in the bracket renaming from UpdateExpressionBindings can
			// be told apart from one in the model expression.
			string originalExpression = field?.AXColumn?.GetUnboundExpression();
			string resolvedExpression = (field?.DataBinding as ExpressionDataBinding)?.Expression;

			SupervisorCore.LogEvent(
				"PivotErrorValue",
				VytvorDiagnostikuPivotVyrazu(field, originalExpression, resolvedExpression),
				LogSeverityEnum.Information);
		}

		private void AXPivotGrid_FilterPopupExcelQueryFilterCriteria(object sender, FilterPopupExcelQueryFilterCriteriaEventArgs e)
		{
		}

		protected override void OnSizeChanged(EventArgs e)
		{
			base.OnSizeChanged(e);
			// Keeps the customization form 500 pixels wide and as tall as the grid, at the origin.
			this.CustomizationFormBounds = new Rectangle(0, 0, 500, this.Height);
		}

		private void AXPivotGrid_ShowingCustomizationForm(object sender, CustomizationFormShowingEventArgs e)
		{
			this.OptionsCustomization.CustomizationFormLayout = CustomizationFormLayout.BottomPanelOnly2by2;
		}

		private void AXPivotGrid_ShowCustomizationForm(object sender, EventArgs e)
		{
			// Sizes the form to the grid height and centers it on its parent form when one exists,
			// otherwise on the screen.
			Form form = sender as Form;
			if (form != null)
			{
				form.Height = this.Height;
				if (form.ParentForm != null)
				{
					form.StartPosition = FormStartPosition.CenterParent;
				}
				else
				{
					form.StartPosition = FormStartPosition.CenterScreen;
				}
			}
		}

		private void AXPivotGrid_BeginRefresh(object sender, System.EventArgs e)
		{
		}


		private void AXPivotGrid_FieldFilterChanged(object sender, DevExpress.XtraPivotGrid.PivotFieldEventArgs e)
		{
			// Lets the hosting viewer refresh its filter button after a filter change.
			if (this.Parent is AXViewerControlWin)
			{
				((AXViewerControlWin)this.Parent).NastavTlacitkoFiltr();
			}
		}

		private void AXPivotGrid_FieldFilterChanging(object sender, DevExpress.XtraPivotGrid.PivotFieldFilterChangingEventArgs e)
		{
		}

		private void AXPivotGrid_CustomGroupInterval(object sender, DevExpress.XtraPivotGrid.PivotCustomGroupIntervalEventArgs e)
		{
			// Custom date grouping builds a twelve-month period that starts on the 1st of the
			// current calendar month, so the labels change as the current month changes.
			if (e.Field.GroupInterval == DevExpress.XtraPivotGrid.PivotGroupInterval.Custom && e.Field is AXPivotGridField
				&& (((AXPivotGridField)e.Field).AXColumn).DataType == typeof(System.DateTime))
			{
				DateTime now = DateTime.Now;
				int currentMonth = now.Month;

				if (e.Value is System.DateTime)
				{
					DateTime dateValue = ((System.DateTime)(e.Value));

					DateTime startOfFiscalYear;

					// With current month 4, a value in month 2 of year Y starts at month 4 of Y-1,
					// and a value in months 4 to 12 of Y starts at month 4 of Y; the equal month
					// falls into the later period.
					if (dateValue.Month < currentMonth)
						startOfFiscalYear = new DateTime(dateValue.Year - 1, currentMonth, 1);
					else
						startOfFiscalYear = new DateTime(dateValue.Year, currentMonth, 1);

					// The end is one second before the next start, so the example label reads
					// "4/Y-1 - 3/Y"; the quoted slash stays literal regardless of the culture's
					// date separator.
					e.GroupValue = startOfFiscalYear.ToString("M'/'yyyy") + " - " + startOfFiscalYear.AddYears(1).AddSeconds(-1).ToString("M'/'yyyy");
				}
			}
		}

		public bool ReadOnly { get => _ReadOnly; set => _ReadOnly = value; }

		AXPivotViewControl _AXView = null;
		bool _ReadOnly = false;

		/// <summary>
		/// The model this grid mirrors; assigning it loads fields, layout and data and hooks the
		/// model's events.
		/// </summary>
		public AXPivotViewControl PivotControl
		{
			get { return _AXView; }
			set
			{
				// Assigning the same model again returns early, so handlers are never attached
				// twice.
				if (_AXView == value)
					return;
				// Handlers are detached from the old model before it is replaced, including the
				// column button handler when that button exists.
				if (_AXView != null)
				{
					_AXView.Viewer.DataChanged -= this.Viewer_DataChanged;
					_AXView.Columns.CollectionChanged -=
						new NotifyCollectionChangedEventHandler(Columns_CollectionChanged);

					_AXView.BeforeSerialization -= value_BeforeSerialization;
					((Torravio.Framework.Application.AXSerializable)_AXView).ObjectChanged -= value_ObjectChanged;

					_AXView.ShowReportRequested -= _AXView_ShowReportRequested;

					if (_AXView.TlacitkoSloupcu != null)
					{
						_AXView.TlacitkoSloupcu.Clicked -= TlacitkoSloupcu_Clicked;
					}
				}

				_AXView = value;

				if (_AXView != null)
				{
					// Fields, layout and data are loaded inside one BeginUpdate/EndUpdate pair, so
					// the grid redraws once; EndUpdate runs even if a step throws.
					this.BeginUpdate();
					try
					{
						UpdateColumnsFromDataField();
						UpdateControl();
						SetDataSource();
					}
					finally
					{
						this.EndUpdate();
					}

					// Handlers are attached only after the initial load, so column changes made by
					// UpdateColumnsToAllPossible during that load do not go through
					// Columns_CollectionChanged.
					_AXView.Viewer.DataChanged += this.Viewer_DataChanged;
					_AXView.Columns.CollectionChanged +=
						new NotifyCollectionChangedEventHandler(Columns_CollectionChanged);
					_AXView.BeforeSerialization += value_BeforeSerialization;
					(value as AXSerializable).ObjectChanged += value_ObjectChanged;

					_AXView.ShowReportRequested += _AXView_ShowReportRequested;

					if (_AXView.TlacitkoSloupcu != null)
					{
						_AXView.TlacitkoSloupcu.Clicked += TlacitkoSloupcu_Clicked;
					}
				}
			}
		}

		private void TlacitkoSloupcu_Clicked(object sender, EventArgs e)
		{
			// Sorting and filtering inside the customization form are enabled each time before the
			// form opens from the model's column button.
			this.OptionsCustomization.AllowSortInCustomizationForm = true;
			this.OptionsCustomization.AllowFilterInCustomizationForm = true;

			this.ShowCustomization();
		}

		private void _AXView_ShowReportRequested(object sender, EventArgs e)
		{
			Export();
		}

		private void value_BeforeSerialization(object sender, EventArgs e)
		{
			// Stores the current grid layout into the model just before the model serializes
			// itself.
			if (PivotControl != null)
				PivotControl.Layout = XmlLayout;
		}

		private void Viewer_DataChanged(object sender, System.EventArgs e)
		{
			SetDataSource();
		}

		/// <summary>
		/// Walks from the control itself up through its Parent chain and returns the first match,
		/// or null when none is found.
		/// </summary>
		T GetParentContainer<T>(Control control) where T : Control
		{
			if (control == null)
				return null;
			else if (control is T)
				return (T)control;
			else
				return GetParentContainer<T>(control.Parent);
		}

		/// <summary>
		/// Requires PivotControl to be set, because the cube and viewer checks below read it once
		/// loading is not deferred.
		/// </summary>
		private void SetDataSource()
		{
			AXFormContainer formContainer = GetParentContainer<AXFormContainer>(this);

			// Loading is postponed while the grid is hidden, not yet shown, or inside a container
			// being reloaded; DataLoadRequested makes AfterSiteShown or OnHandleCreated retry
			// later.
			if (!this.Visible || !Shown || (formContainer != null && formContainer.IsBeingReloaded))
			{
				DataLoadRequested = true;
				return;
			}

			if (PivotControl.Cube != null)
			{
				// For a cube the grid uses ADOMD, and it reconnects only when no async operation
				// is running and the connection string has changed.
				this.OLAPDataProvider = OLAPDataProvider.Adomd;
				string connectionString = SupervisorCore.ApplicationSupervisor.GetOLAPConnectionStringToCube(PivotControl.Cube);
				if (!this.IsAsyncInProgress && this.OLAPConnectionString != connectionString)
				{
					this.SetOLAPConnectionStringAsync(connectionString);
				}
			}
			
			// The viewer data is loaded even when a cube was set above, so both paths can run in
			// one call.
			if (PivotControl.Viewer != null)
			{
				
				if (PivotControl.Viewer.Data is XPBaseCollection)
				{
					// An XPO collection not yet loaded is fetched asynchronously when the model
					// asks for it; CallBackLoadPersons then feeds the result to UpdateData.
					if (PivotControl.LoadDataAsync && !((XPBaseCollection)PivotControl.Viewer.Data).IsLoaded)
					{
						((XPBaseCollection)PivotControl.Viewer.Data).LoadAsync(CallBackLoadPersons);						
					}
					else
					{
						UpdateData();
					}
						
				}
				else if (PivotControl.Viewer.Data is XPView)
				{
					UpdateXPView();
				}
				else
				{
					UpdateData();
				}
			}
			else
			{
				UpdateData();
			}
		}

		/// <summary>
		/// Adds a model column for each name from GetFieldList that no model column has yet; while
		/// the model is attached, Columns_CollectionChanged turns each addition into a grid field.
		/// </summary>
		public void generatefields()
		{
			string[] fields = GetFieldList();

			try
			{
				if (PivotControl != null)
				{
					foreach (var field in fields)
					{
						// The check uses FieldName, so repeated calls add nothing new.
						if (PivotControl.Columns.Count(c => c.FieldName == field) == 0)
							PivotControl.Columns.Add(new AXPivotField(PivotControl.Form) { FieldName = field });
					}
				}
			}
			catch (Exception ex)
			{
				SupervisorCore.ShowException(ex);
			}
		}

		protected override PivotGridViewInfoData CreateData()
		{
			return base.CreateData();
		}

		private void UpdateXPView()
		{
			XPView view = (XPView)PivotControl.Viewer.Data;

			UpdateData();
		}

		protected override void OnHandleCreated(EventArgs e)
		{
			base.OnHandleCreated(e);

			// A load requested before the window handle existed is retried once the handle is
			// there, because UpdateData returns early without one.
			if (DataLoadRequested)
				SetDataSource();
		}

		/// <summary>
		/// May be called from any thread; only one delegate is queued at a time and it reads
		/// whatever data was pending when it starts.
		/// </summary>
		private void UpdateData(object data = null)
		{
			// Without a live handle BeginInvoke cannot post, so the request is dropped here;
			// OnHandleCreated retries a deferred load.
			if (!IsHandleCreated || IsDisposed || Disposing)
				return;

			lock (updateDataSync)
			{
				// Calls UpdateData(a), UpdateData() and UpdateData(b) before the queued delegate
				// runs produce one load of b; a call with null keeps earlier pending data.
				if (data != null)
					pendingData = data;

				if (updateDataScheduled)
					return;

				updateDataScheduled = true;

			}

			try
			{
				BeginInvoke(new MethodInvoker(() =>
				{
					object scheduledData;
					// The pending data is taken and the flag cleared under the lock before
					// loading, so a request arriving during the load queues a new delegate instead
					// of being lost.
					lock (updateDataSync)
					{
						scheduledData = pendingData;
						pendingData = null;
						updateDataScheduled = false;
					}

					if (IsDisposed || Disposing || PivotControl == null)
						return;

					try
					{
						SupervisorCore.ShowWaitWindow("načítám podklady pro analýzu ...");

						// Without pending data the model's current viewer data is used.
						object source = scheduledData ?? PivotControl.Viewer?.Data;
						SetPivotDataSource(source);
					}
					catch (Exception ex)
					{
						SupervisorCore.LogException(ex, LogSeverityEnum.Error);
						// After a failed bind the grid is left empty and any owned wrapper is
						// disposed, so no half-bound source remains.
						DataSource = null;
						DisposeOwnedQueryablePivotDataSource();
					}
					finally
					{
						SupervisorCore.HideWaitForm();
						// The request flag is cleared whether the load succeeded or failed.
						DataLoadRequested = false;
					}
				}));
			}
			catch (InvalidOperationException) when (IsDisposed || Disposing || !IsHandleCreated)
			{
				lock (updateDataSync)
				{
					updateDataScheduled = false;
					pendingData = null;
				}
			}
			catch (Exception ex)
			{
				// Any other posting failure also resets the state, and then it is logged.
				lock (updateDataSync)
				{
					updateDataScheduled = false;
					pendingData = null;
				}

				SupervisorCore.LogException(ex, LogSeverityEnum.Error);
			}
		}

		private void SetPivotDataSource(object source)
		{
			// A different source clears the logged error names, so the same field can be reported
			// again for new data.
			if (!ReferenceEquals(DataSource, source))
				loggedPivotExpressionErrors.Clear();

			PrepareQueryablePivotFilters(source);

			// The new wrapper becomes the owned source before binding; the finally block then
			// keeps whichever of the old or new wrapper is actually bound.
			object dataSource = CreateQueryablePivotDataSource(source, out IDisposable createdDataSource);
			IDisposable previousOwnedDataSource = ownedQueryablePivotDataSource;
			ownedQueryablePivotDataSource = createdDataSource;

			try
			{
				DataSource = dataSource;
			}
			catch (InvalidOperationException ex) when (IsQueryablePivotFilterException(ex, source))
			{
				SupervisorCore.LogException(ex, LogSeverityEnum.Error);
				PrepareQueryablePivotFilters(source);
				DataSource = dataSource;
			}
			finally
			{
				// When the new source is bound, the previous owned wrapper is disposed; otherwise
				// ownership returns to the previous wrapper and the unused new one is disposed.
				if (ReferenceEquals(DataSource, dataSource))
					previousOwnedDataSource?.Dispose();
				else
				{
					ownedQueryablePivotDataSource = previousOwnedDataSource;
					createdDataSource?.Dispose();
				}
			}
		}

		private object CreateQueryablePivotDataSource(object source, out IDisposable ownedDataSource)
		{
			ownedDataSource = null;

			LinqServerModeSource linqSource = source as LinqServerModeSource;
			// Only a LINQ server-mode source with a queryable is wrapped, and only when some field
			// binds its expression's source fields; anything else is passed through unowned.
			if (linqSource != null && linqSource.QueryableSource != null && RequiresHiddenExpressionSources())
			{
				ServerModeDataSource queryableSource = new ServerModeDataSource(new EmptySafeQueryableQueryExecutor(linqSource.QueryableSource));
				ownedDataSource = queryableSource;
				return queryableSource;
			}

			return source;
		}

		private void DisposeOwnedQueryablePivotDataSource()
		{
			// The field is cleared before Dispose, so a second call or a later SetPivotDataSource
			// never disposes the same wrapper twice.
			IDisposable ownedDataSource = ownedQueryablePivotDataSource;
			ownedQueryablePivotDataSource = null;
			ownedDataSource?.Dispose();
		}

		private void PrepareQueryablePivotFilters(object source)
		{
			// For queryable sources with bound expression sources, filters on hidden fields are
			// kept and blank values are shown in every field's filter; otherwise only visible
			// fields filter.
			bool safeFilterTranslation = IsQueryablePivotDataSource(source) && RequiresHiddenExpressionSources();
			OptionsData.FilterByVisibleFieldsOnly = !safeFilterTranslation;
			if (!safeFilterTranslation)
				return;

			foreach (PivotGridField field in Fields)
				field.FilterValues.ShowBlanks = true;
		}

		private bool IsQueryablePivotFilterException(Exception ex, object source)
		{
			// Matches on exception source and message text, so a changed message in the library
			// would make the retry in SetPivotDataSource stop matching.
			return IsQueryablePivotDataSource(source) && RequiresHiddenExpressionSources() &&
				ex.Source == "System.Linq.Expressions" && ex.Message.Contains("PivotErrorValue");
		}

		private bool RequiresHiddenExpressionSources()
		{
			return Fields.OfType<AXPivotGridField>()
				.Any(field => field.AXColumn?.BindExpressionSourceFields == true);
		}

		private bool IsQueryablePivotDataSource(object source)
		{
			// Checks the raw source and also the model viewer's DataSource, which is a different
			// property from the Data used for loading.
			return source is LinqServerModeSource || PivotControl?.Viewer?.DataSource is AXQuerableDataSource;
		}

		private readonly object updateDataSync = new object();

		/// <summary>
		/// Async load completion: an error ends the request and is logged; otherwise the first
		/// returned collection becomes pending data, and an empty result falls back to the viewer's
		/// data.
		/// </summary>
		private void CallBackLoadPersons(ICollection[] result, Exception ex)
		{
			if (ex != null)
			{
				DataLoadRequested = false;
				SupervisorCore.LogException(ex, LogSeverityEnum.Error);
				return;
			}

			if (result != null && result.Length > 0)
				UpdateData(result[0]);
			else
				UpdateData();

		}

		private void value_ObjectChanged(object sender, IAXObjectChangedEventArgs e)
		{
			// Only a layout change in the model re-applies the layout and options; other change
			// reasons are ignored.
			if (e.Reason == IAXObjectChangedReasonEnum.LayoutChanged)
				UpdateControl();
		}

		void UpdateControl()
		{
			if (PivotControl != null)
			{
				
				this.OptionsLayout.Columns.AddNewColumns = true;

				// The model layout is applied first, so the options and per-field updates below
				// override what the layout restored.
				XmlLayout = PivotControl.Layout;
				this.BorderStyle = (this.PivotControl.ShowBorders) ? DevExpress.XtraEditors.Controls.BorderStyles.Default : DevExpress.XtraEditors.Controls.BorderStyles.NoBorder;
				this.OptionsData.AutoExpandGroups = (PivotControl.AutoExpandGroups) ? DefaultBoolean.True : DefaultBoolean.False;
				this.OptionsData.DataFieldUnboundExpressionMode = DataFieldUnboundExpressionMode.UseSummaryValues;
				this.OptionsView.ShowFilterHeaders = PivotControl.ShowFilterPanel;
				this.OptionsMenu.EnableFormatRulesMenu = true;
				foreach (var @field in this.Fields)
				{
					if (field is AXPivotGridField)
					{
						((AXPivotGridField)field).UpdateControl();
					}
				}
				// Expression bindings are recomputed after the layout, because restoring a layout
				// can replace field bindings.
				UpdateExpressionBindings();
			}
		}
		
		protected override void Dispose(bool disposing)
		{
			// The owned wrapper is disposed after the base control, which no longer uses it once
			// disposed.
			base.Dispose(disposing);
			if (disposing)
			{
				DisposeOwnedQueryablePivotDataSource();
			}
		}

		public XElement XmlLayout
		{
			get
			{
				// Serializes the current layout through an in-memory stream and reads it back as
				// an XElement.
				using (Stream stream = new MemoryStream())
				{
					SaveLayoutToStream(stream);
					stream.Seek(0, SeekOrigin.Begin);
					XmlReader xmlReader = XmlReader.Create(stream);
					xmlReader.MoveToContent();

					return XElement.Load(xmlReader);
				}
			}
			set
			{
				// A null layout leaves the grid unchanged.
				if (value != null)
				{
					using (Stream stream = new MemoryStream())
					{
						// Async mode is turned off while the layout is restored and set back to its
						// previous value afterwards.
						bool previousAsyncMode = this.OptionsBehavior.UseAsyncMode;
						this.OptionsBehavior.UseAsyncMode = false;
						this.BeginUpdate();
						IsDeserializing = true;
						try
						{
							// The element is copied into a stream because RestoreLayoutFromStream
							// reads only streams.
							XmlReader rdr = value.CreateReader();

							rdr.MoveToContent();

							using (XmlWriter xw = XmlWriter.Create(stream))
							{
								xw.WriteNode(rdr, true);
							}

							stream.Seek(0, SeekOrigin.Begin);

							RestoreLayoutFromStream(stream);
							// Filter headers are switched on after every successful restore;
							// UpdateControl sets them from the model afterwards.
							this.OptionsView.ShowFilterHeaders = true;
						}
						catch
						{
							// When no scheme 
						}
						finally
						{
							// IsDeserializing is true only while the layout is being restored, so
							// other code can tell a restore from a user change.
							IsDeserializing = false;
							this.OptionsBehavior.UseAsyncMode = previousAsyncMode; 
							this.EndUpdate();
						}

						// Init enables OptionsLayout.StoreAllOptions, so a restored layout can
						// bring back saved option values; these lines set the popup and behavior
						// options again, this time without ShowNewValues.
						this.OptionsFilterPopup.FieldFilterPopupMode = DevExpress.XtraPivotGrid.FieldFilterPopupMode.Classic;
						this.OptionsFilterPopup.ToolbarButtons =
							FilterPopupToolbarButtons.ShowOnlyAvailableItems |
							FilterPopupToolbarButtons.IncrementalSearch |
							FilterPopupToolbarButtons.MultiSelection |
							FilterPopupToolbarButtons.RadioMode |
							FilterPopupToolbarButtons.InvertFilter;

						if (this.Parent is AXViewerControlWin)
						{
							((AXViewerControlWin)this.Parent).NastavTlacitkoFiltr();
						}

						this.OptionsBehavior.ApplyBestFitOnFieldDragging = true;
						this.OptionsFilterPopup.ShowOnlyAvailableItems = false;

						foreach (var @field in this.Fields)
						{
							(@field as AXPivotGridField)?.UpdateControl();
						}

						// Drill-down is limited to one row after each layout restore.
						this.OptionsData.DrillDownMaxRowCount = 1;
					}
				}
			}
		}

		public bool IsDeserializing = false;

		private void Columns_CollectionChanged(Object sender, NotifyCollectionChangedEventArgs e)
		{
			// Only Add and Remove are forwarded; Reset, Replace and Move do not change the grid.
			if (e.Action == NotifyCollectionChangedAction.Add)
				AddColumns(e.NewItems, false);

			if (e.Action == NotifyCollectionChangedAction.Remove)
				RemoveColumns(e.OldItems);
		}

		public void OnBeforeSerialization()
		{
			if (PivotControl != null)
			{
				PivotControl.Layout = this.XmlLayout;
			}
		}

		/// <summary>
		/// Lets the model extend its columns to every possible field, then adds a grid field for
		/// each model column.
		/// </summary>
		public void UpdateColumnsFromDataField()
		{
			if (PivotControl != null)
			{
				PivotControl.UpdateColumnsToAllPossible();
				AddColumns(PivotControl.Columns, true);
			}
		}

		/// <summary>
		/// Reuses a grid field with the same Name, making it visible again, or creates a new one;
		/// model columns without a FieldName are skipped.
		/// </summary>
		public void AddColumns(System.Collections.IList columns, bool clearBeforeAdd = true)
		{
			this.BeginUpdate();
			try
			{
				foreach (var column in columns)
				{
					AXPivotField axColumn = column as AXPivotField;
					if (axColumn?.FieldName != null)
					{
					AXPivotGridField gridColumn = null;

						foreach (PivotGridField existignField in this.Fields)
						{
							if (existignField is AXPivotGridField && ((AXPivotGridField)existignField).Name == axColumn.Name)
							{
								gridColumn = (AXPivotGridField)existignField;
								gridColumn.Visible = true;
								break;
							}
						}

						if (gridColumn == null)
						{
							gridColumn = new AXPivotGridField();
							gridColumn.AXColumn = axColumn;
							this.Fields.Add(gridColumn);
						}
					}
				}
				// Bindings are refreshed after the whole batch, so expressions can refer to fields
				// added in the same call.
				UpdateExpressionBindings();
			}
			catch (Exception ex)
			{
				// A failure is logged, not rethrown, and EndUpdate still runs, so the fields added
				// before it stay.
				SupervisorCore.LogException(ex, LogSeverityEnum.Error);
			}
			finally
			{
				this.EndUpdate();
			}
		}

		private void UpdateExpressionBindings()
		{
			// Only fields backed by a model column take part; the rest keep their bindings.
			List<AXPivotGridField> gridFields = this.Fields.OfType<AXPivotGridField>()
				.Where(field => field.AXColumn != null)
				.ToList();

			foreach (AXPivotGridField expressionField in gridFields
				.Where(field => !string.IsNullOrWhiteSpace(field.AXColumn.GetUnboundExpression())))
			{
				string expression = expressionField.AXColumn.GetUnboundExpression();

				// A source field matches when its "[FieldName]" occurs in the expression, using
				// ordinal comparison; ToList fixes the matches before the loop rewrites the
				// captured expression.
				foreach (AXPivotGridField sourceField in gridFields
					.Where(field => expression.Contains("[" + field.AXColumn.FieldName + "]", StringComparison.Ordinal))
					.ToList())
				{
					// A field with no binding and no expression of its own is bound straight to
					// its data column when the expression asks for bound source fields.
					if (expressionField.AXColumn.BindExpressionSourceFields && sourceField.DataBinding == null &&
						string.IsNullOrWhiteSpace(sourceField.AXColumn.GetUnboundExpression()))
					{
						sourceField.DataBinding = new DataSourceColumnBinding(sourceField.AXColumn.FieldName);
					}

					// References are renamed to the grid's ExpressionFieldName, so if A's
					// ExpressionFieldName is F, "[A] * 2" becomes "[F] * 2".
					expression = expression.Replace(
						"[" + sourceField.AXColumn.FieldName + "]",
						"[" + sourceField.ExpressionFieldName + "]");
				}

				ExpressionDataBinding dataBinding = expressionField.DataBinding as ExpressionDataBinding;
				// Rebinding on every refresh resets pivot state, so update only a changed expression.
				if (dataBinding == null || dataBinding.Expression != expression)
					expressionField.DataBinding = new ExpressionDataBinding(expression);

				// Expression fields can only sit in the filter or data area, and field filtering
				// on them is turned off.
				expressionField.AllowedAreas = PivotGridAllowedAreas.FilterArea | PivotGridAllowedAreas.DataArea;
				expressionField.Options.AllowFilter = DefaultBoolean.False;
				// ForceExpressionToDataArea is applied once and then cleared, so a later move by
				// the user is not undone on the next refresh.
				if (expressionField.AXColumn.ForceExpressionToDataArea)
				{
					if (expressionField.Area != PivotArea.DataArea)
						expressionField.Area = PivotArea.DataArea;
					expressionField.AXColumn.ForceExpressionToDataArea = false;
				}
			}
		}

		private string VytvorDiagnostikuPivotVyrazu(AXPivotGridField expressionField, string originalExpression, string resolvedExpression)
		{
			// Lists each field whose "[FieldName]" occurs in the original expression, one line
			// each, for the PivotErrorValue log entry.
			string fields = string.Join(Environment.NewLine, Fields.OfType<AXPivotGridField>()
				.Where(field => field.AXColumn != null && !string.IsNullOrWhiteSpace(originalExpression) &&
					originalExpression.Contains("[" + field.AXColumn.FieldName + "]", StringComparison.Ordinal))
				.Select(field => $"  FieldName={field.AXColumn.FieldName}; Name={field.Name}; " +
					$"ExpressionFieldName={field.ExpressionFieldName}; DataType={field.DataType}; " +
					$"Binding={field.DataBinding?.GetType().FullName ?? "<null>"}; " +
					$"Area={field.Area}; Visible={field.Visible}"));

			// The header names the pivot, falling back to the grid name, then the target field's
			// names, area and both visibility flags, followed by the original and translated
			// expression.
			return $"Pivot={PivotControl?.Name ?? Name}; " +
				$"cilove pole FieldName={expressionField?.AXColumn?.FieldName ?? "<null>"}; " +
				$"Name={expressionField?.Name ?? "<null>"}; " +
				$"ExpressionFieldName={expressionField?.ExpressionFieldName ?? "<null>"}; " +
				$"Area={expressionField?.Area}; RuntimeVisible={expressionField?.Visible}; " +
				$"ModelVisible={expressionField?.AXColumn?.Visible};" + Environment.NewLine +
				"Puvodni vyraz: " + (originalExpression ?? "<null>") + Environment.NewLine +
				"Prelozeny vyraz: " + (resolvedExpression ?? "<neni k dispozici>") + Environment.NewLine +
				"Zdrojova pole:" + Environment.NewLine +
				(string.IsNullOrWhiteSpace(fields) ? "  <zadna nalezena>" : fields);
		}

		public void RemoveColumns(System.Collections.IList columns)
		{
		}

		/// <summary>
		/// Rebuilds the grid fields from the model when the model reports a column change.
		/// </summary>
		private void dataField_ColumnsChanged(object sender, EventArgs e)
		{
			UpdateColumnsFromDataField();
		}
	}
}
