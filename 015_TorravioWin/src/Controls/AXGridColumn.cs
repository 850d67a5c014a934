/*
 * Keeps a DevExpress grid column in step with an AXColumnBase descriptor. Assigning AXColumn
 * subscribes to the descriptor's ObjectChanged event and runs UpdateControl, which copies
 * grouping, sorting, fixing, width, caption, alignment, summaries, filter options, field binding
 * and type-specific formats and editors onto the column. The Visible and VisibleIndex setters ask
 * the owning AXGridView to refresh its visible columns when a column goes from hidden to shown,
 * unless the view reports it is being updated. The supporting classes add a date editor that
 * answers the numeric-keypad decimal key with a separator key press, and a hyperlink editor that
 * passes link opening to its descriptor. They also add Excel-style filter options that use an
 * enumeration filter without immediate update, and a painter and registrator that create
 * AXGridView and raise a custom line-drawing event before default drawing.
 */
using DevExpress.XtraGrid;
using DevExpress.Sparkline;
using DevExpress.XtraGrid.Columns;
using DevExpress.XtraGrid.Views.Grid;
using System;
using System.Collections.Generic;
using System.Linq;
using Torravio.Framework;
using Torravio.Win.Classes;
using DevExpress.Utils;
using DevExpress.XtraEditors;
using DevExpress.XtraEditors.Repository;
using System.Drawing;
using DevExpress.XtraEditors.Filtering;
using Torravio.Framework.Application;
using DevExpress.Xpo;
using DevExpress.Data;
using DevExpress.Data.Filtering;
using Torravio.Graphics;
using System.Windows.Forms;
using DevExpress.XtraRichEdit.Model;
using DevExpress.XtraGrid.Filtering.Provider;
using DevExpress.XtraGrid.Views.Base;

namespace Torravio.Win.Controls
{
    /// <summary>
    /// Grid column driven by an AXColumnBase descriptor; it owns its editors and any hidden helper
    /// column, and releases them in Dispose.
    /// </summary>
    public class AXGridColumn : GridColumn
    {
        /// <summary>
        /// Backing field for AXColumn; the column stays subscribed to this descriptor's
        /// ObjectChanged until the field is replaced or set to null.
        /// </summary>
        AXColumnBase _AXColumn;

        /// <summary>
        /// Extra repository item held by the column; Dispose disposes it when it is set.
        /// </summary>
        public RepositoryItem ReadOnlyEdit;

        /// <summary>
        /// Hidden helper column that UpdateControl creates for AXRepositoryItemHledacek editors,
        /// bound to a FieldName.mask path; FullTextOnServerFieldName prefers its field name, and
        /// this column removes and disposes it.
        /// </summary>
        GridColumn SortGroupColumn;

        protected override void OnFilterGroupingChanged()
        {
            base.OnFilterGroupingChanged();
        }
        /// <summary>
        /// On show sloupce reloadne data
        /// </summary>
        /// <param name="wasVisible"></param>
        void UpdateDataAfterShowing(bool wasVisible)
        {
            // Only a change from hidden to visible triggers the refresh; hiding the column or
            // setting the same value does nothing.
            if (!wasVisible && this.Visible == true)
            {
                var av = this.View as AXGridView;
                // The refresh is skipped when the column is not in an AXGridView or while the view
                // reports it is being updated.
                if (av != null)
                    if (!av.IsBeingUpdated)
                    {
                        av.UpdateVisibleColumns(null, true);
                    }
            }
        }
        /// <summary>
        /// Grouped columns with a descriptor view get their requested index shifted by 1000, e.g. 2
        /// becomes 1002, so they order after ungrouped columns with small indices.
        /// </summary>
        void SetVisibleIndex(int value)
        {
            if (this.AXColumn?.View != null && this.AXColumn.GroupIndex >= 0)
                value += 1000;

            // True only when the index crosses between hidden (negative) and shown (zero or more)
            // in either direction; it must be computed before the base assignment, because
            // afterwards VisibleIndex already holds the new value.
            bool fitInView = (VisibleIndex >= 0 && value < 0 ||
                VisibleIndex < 0 && value >= 0);
            base.VisibleIndex = value;
            if (fitInView)
            {
                var av = this.View as AXGridView;
                // Of the two crossings, only becoming shown (value >= 0) refreshes the view.
                if (av != null && !av.IsBeingUpdated && value >= 0)
                {
                    av.UpdateVisibleColumns(null, true);
                }
            }
        }
        ///Override visible
        public override int VisibleIndex
        {
            get { return base.VisibleIndex; }
            set
            {
                // Every assignment, including those made by UpdateControl and SetVisible, goes
                // through SetVisibleIndex, so the group offset and the refresh always apply.
                SetVisibleIndex(value);
            }
        }
        public override bool Visible
        {
            get => base.Visible; set
            {
                // The old value is read before assignment so UpdateDataAfterShowing can detect the
                // false-to-true change.
                var oldVisible = base.Visible;
                base.Visible = value;
                UpdateDataAfterShowing(oldVisible);
            }
        }
    
        public AXColumnBase AXColumn
        {
            get
            {
                return _AXColumn;
            }
            set
            {
                // Reassigning the same descriptor returns early, which avoids a second
                // subscription and a redundant UpdateControl.
                if (_AXColumn == value)
                    return;
                // The handler is detached from the old descriptor first, so its later changes no
                // longer reach this column.
                if (_AXColumn != null)
                    _AXColumn.ObjectChanged -= value_PropertyChanged;
                _AXColumn = value;
                if (_AXColumn != null)
                {
                    // Subscribes and then applies the descriptor at once; setting null (as Dispose
                    // does) only unsubscribes and leaves the current column settings in place.
                    _AXColumn.ObjectChanged += value_PropertyChanged;
                    UpdateControl();
                }
            }
        }


        /// <summary>
        /// Pokud secte column pokryty na serveru primo fulltextem tak toto jou to textove pole pro fulltext
        /// </summary>
        public string FullTextOnServerFieldName
        {
            get
            {
                // Looks up the member by the descriptor's FieldName in the metadata of the viewer,
                // which is cast to AXDataComponent; a missing or non-persistent member gives null,
                // otherwise the helper column's field name is returned when one exists, else this
                // column's own.
                var mmr = ((AXDataComponent)AXColumn.View.Viewer).DataSourceMetadata?.GetMemberRecursive(AXColumn.FieldName);
                if (mmr == null || !mmr.IsPersistent)
                    return null;
                if (SortGroupColumn == null)
                    return this.FieldName;
                else
                    return this.SortGroupColumn.FieldName;
            }
        }

        public bool IsCustomDisplayText
        {
            get
            {
                // Custom text needs both the descriptor flag and data source metadata on the
                // descriptor's view.
                return this.AXColumn.ApplyCustomDisplayText && AXColumn.View.DataSourceMetadata != null;
            }
        }

        public string CustomDisplayText(
            object data,
            object value,
            string mask)
        {
            if (IsCustomDisplayText)
            {
                // Formatting is delegated to the view's member metadata by field name; the result
                // is null when that metadata is missing or custom text is off.
                return AXColumn.View.MemberMetadata?.GetDisplayText(FieldName, data, value, mask);
            }
            return null;
        }

        /// <summary>
        /// AXColumn is cleared first so descriptor events stop calling UpdateControl; ColumnEdit is
        /// disposed only if it is not already disposed, and the helper column is disposed and its
        /// reference cleared.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                this.AXColumn = null;
                if ((this.ColumnEdit != null) && !this.ColumnEdit.IsDisposed)
                {
                    this.ColumnEdit.Dispose();
                }

                if (this.ReadOnlyEdit != null)
                {
                    this.ReadOnlyEdit.Dispose();
                }
                if (this.SortGroupColumn != null)
                {
                    this.SortGroupColumn.Dispose();
                    this.SortGroupColumn = null;
                }
            }
            base.Dispose(disposing);
        }

        public override int Width
        {
            get
            {
                return base.Width;
            }
            set
            {
                base.Width = value;
            }
        }

        /// <summary>
        /// Changes are ignored until the column belongs to a view, because UpdateControl reads
        /// View.GridControl and View.Columns.
        /// </summary>
        void value_PropertyChanged(object sender, IAXObjectChangedEventArgs e)
        {
            if (this.AXColumn != null && this.View != null)
            {
                UpdateControl();
            }
        }

        /// <summary>
        /// Builds a composite format with a label before the value, e.g. Min with mask "n2" gives
        /// "Min  {0:n2}", and Count with no mask gives "#  {0}"; an explicit nazev is used
        /// unchanged for every type.
        /// </summary>
        public string GetSummaryMask(string mask,
            SummaryItemType summaryType, string nazev = null)
        {
            switch (summaryType)
            {
                // For types not listed, a null nazev stays null, and string.Format renders it as
                // empty text, giving " {0}".
                case SummaryItemType.Sum:
                    if (nazev == null)
                        nazev = "";
                    break;
                case SummaryItemType.Min:
                    if (nazev == null)
                        nazev = "Min ";
                    break;
                case SummaryItemType.Max:
                    if (nazev == null)
                        nazev = "Max ";
                    break;
                case SummaryItemType.Count:
                    if (nazev == null)
                        nazev = "# ";
                    break;
                case SummaryItemType.Average:
                    if (nazev == null)
                        nazev = "Průměr =";
                    break;
            }
            return string.Format("{0} {{0{1}}}", nazev, mask == null ? "" : ":" + mask);
        }

        /// <summary>
        /// In the view's min mode only detail columns keep their ColumnIndex and the rest get -1;
        /// outside an AXGridView nothing changes.
        /// </summary>
        public void SetVisible()
        {
            if (this.View is AXGridView)
            {
                var mContainerControl = (AXGridView)this.View;
                VisibleIndex = mContainerControl.IsInMinView && !AXColumn.DetailColumn ? -1 : AXColumn.ColumnIndex;
            }
        }

        /// <summary>
        /// Rebuilds all summary items from the descriptor on each call; TimeSpan columns get
        /// AXTimeSpanFormatter, and each item's Tag carries the summary name.
        /// </summary>
        internal void UpdateSummary()
        {
            this.Summary.Clear();
            foreach (AXColumnSummary columnSummary in this.AXColumn.Summary)
            {
                if (AXColumn.DataType == typeof(TimeSpan))
                {
                    this.Summary.Add(columnSummary.SummaryType, columnSummary.FieldName, columnSummary.GetMask(), new AXTimeSpanFormatter()).Tag = columnSummary.Name;
                }
                else
                {
                    this.Summary.Add(columnSummary.SummaryType, columnSummary.FieldName, columnSummary.GetMask()).Tag = columnSummary.Name;
                }
            }
        }

        public void UpdateWidth()
        {
           
            // Width is left alone while the grid is not on a form.
            if(View.GridControl.FindForm()==null) return;
           
            // Scales the descriptor's 96-DPI width to the control's DPI, e.g. width 100 at 144 DPI
            // gives ratio 1.5 and width 150.
            double ratio = Convert.ToDouble(View.GridControl.DeviceDpi) / 96d;
            Width = Convert.ToInt32(ratio * AXColumn.Width);
        }

        /// <summary>
        /// Copies the descriptor onto the column in a fixed order: the common settings come first,
        /// then the unbound branch, the track bar, custom text and numeric types return early,
        /// which also skips the final Format override; the other type branches fall through to it.
        /// </summary>
        public void UpdateControl()
        {
            // GroupIndex is always copied; GroupInterval only matters for a grouped column.
            GroupIndex = AXColumn.GroupIndex;
            if (AXColumn.GroupIndex > -1)
            {
                GroupInterval = AXColumn.GroupInterval;
            }
            // SortIndex is signed and one-based: positive means ascending, negative means
            // descending, zero leaves sorting untouched; e.g. -2 gives Descending with grid
            // SortIndex 1.
            if (Math.Abs(AXColumn.SortIndex) > 0)
            {
                if (AXColumn.SortIndex > 0)
                {
                    SortOrder = ColumnSortOrder.Ascending;
                    SortIndex = AXColumn.SortIndex - 1;
                }
                else
                {
                    SortOrder = ColumnSortOrder.Descending;
                    SortIndex = Math.Abs(AXColumn.SortIndex) - 1;
                }
            }

            switch (AXColumn.FixedStyle)
            {
                case AXColumnBase.FixedColumnTypeEnum.None:
                    this.Fixed = DevExpress.XtraGrid.Columns.FixedStyle.None;
                    break;
                case AXColumnBase.FixedColumnTypeEnum.Left:
                    this.Fixed = DevExpress.XtraGrid.Columns.FixedStyle.Left;
                    break;
                case AXColumnBase.FixedColumnTypeEnum.Right:
                    this.Fixed = DevExpress.XtraGrid.Columns.FixedStyle.Right;
                    break;
                // The grid column can fix only one side, so LeftAndRight is fixed on the left.
                case AXColumnBase.FixedColumnTypeEnum.LeftAndRight:
                    this.Fixed = DevExpress.XtraGrid.Columns.FixedStyle.Left;
                    break;
                default:
                    break;
            }
            // Filtering uses the sort field, which is FieldNameSortGroup when set (e.g. the
            // Hledacek path below).
            OptionsFilter.FilterBySortField = DefaultBoolean.True;
            VisibleIndex = AXColumn.ColumnIndex;
            UpdateWidth();
            Name = AXColumn.Name;
            Caption = AXColumn.GetCaption();
            this.FieldNameSortGroup = AXColumn.FieldNameSortGroup;
            // Only non-default alignments are applied; Default keeps the current cell appearance.
            if (AXColumn.HAlignment != HorzAlignment.Default)
            {
                this.AppearanceCell.TextOptions.HAlignment = AXColumn.HAlignment;
            }
            if (AXColumn.VAlignment != VertAlignment.Default)
            {
                this.AppearanceCell.TextOptions.VAlignment = AXColumn.VAlignment;
            }

            UpdateSummary();


            // A null AllowFilter keeps the column's current setting.
            if (AXColumn.AllowFilter != null)
                OptionsFilter.AllowFilter = AXColumn.AllowFilter.Value;
            if (AXColumn.ColumnAutoFilterCondition != DevExpress.XtraGrid.Columns.AutoFilterCondition.Default)
            {
                OptionsFilter.AutoFilterCondition = AXColumn.ColumnAutoFilterCondition;
            }

            // Unbound and sparkline columns bind by the descriptor's Name instead of FieldName and
            // return here, skipping the read right, header image, editor and type formatting
            // below.
            if (AXColumn.UnboundType != DevExpress.Data.UnboundColumnType.Bound || AXColumn is AXSparkLineColumn)
            {
                if (AXColumn is AXSparkLineColumn)
                {
                    this.UnboundType = DevExpress.Data.UnboundColumnType.Object;
                    this.FieldName = AXColumn.Name;

                    // A non-empty mask switches the sparkline editor to bars; otherwise its view
                    // is kept.
                    if (this.ColumnEdit is RepositoryItemSparklineEdit re)
                        if (!string.IsNullOrWhiteSpace(AXColumn.Mask))
                            re.View = new BarSparklineView();
                }
                else
                {
                    this.UnboundType = AXColumn.UnboundType;
                    this.FieldName = AXColumn.Name;
                    this.ShowUnboundExpressionMenu = true;
                    // The expression is set only when the descriptor has text for it.
                    if (!string.IsNullOrWhiteSpace(AXColumn.UnboundExpression))
                        this.UnboundExpression = AXColumn.GetUnboundExpression();
                    // Numeric and date unbound columns filter by value and display with the
                    // descriptor mask.
                    if (this.UnboundType == DevExpress.Data.UnboundColumnType.Decimal || this.UnboundType == DevExpress.Data.UnboundColumnType.Integer)
                    {
                        this.FilterMode = ColumnFilterMode.Value;
                        this.DisplayFormat.FormatType = FormatType.Numeric;
                        this.DisplayFormat.FormatString = AXColumn.GetMask();
                    }
                    if (this.UnboundType == DevExpress.Data.UnboundColumnType.DateTime)
                    {
                        this.FilterMode = ColumnFilterMode.Value;
                        this.DisplayFormat.FormatType = FormatType.DateTime;
                        this.DisplayFormat.FormatString = AXColumn.GetMask();
                    }
                }

                return;
            }

            // The field is bound only with the read right; without it FieldName keeps its previous
            // value.
            if (AXColumn.GetRight(RightEnum.Read, null))
            {
                // A "!" suffix is appended when a data source is set and the data type derives
                // from AXDataObject.
                if (AXColumn.View.DataSource != null && AXColumn.FieldName != null && AXColumn.DataType != null && AXColumn.DataType.IsSubclassOf(typeof(AXDataObject)))
                {
                    this.FieldName = AXColumn.FieldName + "!";
                }
                else
                {
                    this.FieldName = AXColumn.FieldName;
                }
            }
            // The header image is shown in grayscale; the position flags map LeftToText to Near,
            // RightFromText to Center and both together to Far, and other combinations leave
            // ImageAlignment as it is.
            if (AXColumn.HeaderImagePosition != ImagePositionEnum.None)
            {
                var img = AXColumn.GetImage(null);
                if (img != null)
                {
                    this.Image = img.ConvertToGrayScale();
                    switch (AXColumn.HeaderImagePosition)
                    {
                        case ImagePositionEnum.LeftToText:
                            this.ImageAlignment = StringAlignment.Near;
                            break;
                        case ImagePositionEnum.RightFromText:
                            this.ImageAlignment = StringAlignment.Center;
                            break;
                        case ImagePositionEnum.LeftToText | ImagePositionEnum.RightFromText:
                            this.ImageAlignment = StringAlignment.Far;
                            break;
                    }
                }
            }
            // The track bar copies its range from the descriptor, uses Step for ticks and small
            // changes, and Maximum for large changes; it then returns, skipping type formatting.
            if (this.ColumnEdit is RepositoryItemTrackBar && AXColumn is AXTrackBarViewColumn)
            {
                var ed = (RepositoryItemTrackBar)this.ColumnEdit;
                var tc = (AXTrackBarViewColumn)this.AXColumn;
                ed.Maximum = tc.Maximum;

                ed.Minimum = tc.Minimum;
                ed.TickFrequency = tc.Step;
                ed.ShowLabels = true;
                ed.ShowValueToolTip = true;
                ed.SmallChange = tc.Step;
                ed.LargeChange = tc.Maximum;


                return;
            }
            // The cell text comes from CustomDisplayText, so only the Custom format type is set
            // before returning.
            if (AXColumn.ApplyCustomDisplayText)
            {
                this.DisplayFormat.FormatType = FormatType.Custom;
                return;
            }
            // Nullable types are unwrapped, so int? is handled like int.
            var c = AXExtensionsCore.ToBaseTypeIfNullable(AXColumn.DataType);

            // Only int, double, decimal and float take this branch; other numeric types go through
            // the later checks.
            if (c.IsOneofTypes(new Type[]{
                typeof(int),
                typeof(double), typeof(decimal), typeof(float)}))
            {
                this.DisplayFormat.FormatType = FormatType.Numeric;
                this.DisplayFormat.FormatString = AXColumn.GetMask();

                // The text editor uses the same mask for editing and display; the return skips the
                // final Format override.
                if (this.ColumnEdit is RepositoryItemTextEdit re)
                {
                    re.Mask.MaskType = DevExpress.XtraEditors.Mask.MaskType.Numeric;
                    re.Mask.EditMask = AXColumn.GetMask();
                    re.Mask.UseMaskAsDisplayFormat = true;
                }
                this.FilterMode = ColumnFilterMode.Value;
                return;
            }
            // TimeSpan gets the formatter on the column display and on both the display and edit
            // formats of the editor; there is no return, so the final Format block can still
            // override the display format.
            if (c == typeof(TimeSpan))
            {
                var f = AXColumn.GetMask();

                this.DisplayFormat.Format = new AXTimeSpanFormatter();
                this.DisplayFormat.FormatType = FormatType.Custom;
                this.DisplayFormat.FormatString = f;
                if (this.ColumnEdit is AXRepositoryItemTimeSpan re)
                {
                    re.DisplayFormat.Format = new AXTimeSpanFormatter();
                    re.DisplayFormat.FormatType = FormatType.Custom;
                    re.DisplayFormat.FormatString = f;
                    re.EditFormat.Format = new AXTimeSpanFormatter();
                    re.EditFormat.FormatType = FormatType.Custom;
                    re.EditFormat.FormatString = f;
                }
            }
            if (c == typeof(bool))
            {
                // Mask "t" turns a bool into a toggle switch labelled from the caption split on
                // '/', e.g. "Yes/No" gives On "Yes" and Off "No"; a caption without '/' puts the
                // same text on both, and a null caption gives "Ano"/"Ne".
                if (AXColumn.Mask == "t") // type switch
                {
                    var toggle = new RepositoryItemToggleSwitch()
                    {
                        ShowText = true,
                        OnText = Caption?.Split('/', StringSplitOptions.None).FirstOrDefault() ?? "Ano",
                        OffText = Caption?.Split('/', StringSplitOptions.None).LastOrDefault() ?? "Ne",
                        GlyphAlignment = HorzAlignment.Near,
                    };
                    this.ColumnEdit = toggle;
                }
            }
            if (c == typeof(DateTime))
            {
                this.DisplayFormat.FormatType = FormatType.DateTime;
                this.DisplayFormat.FormatString = AXColumn.GetMask();
                // Dates are right-aligned unless the descriptor sets its own alignment.
                if (AXColumn.HAlignment == HorzAlignment.Default)
                {
                    this.AppearanceCell.TextOptions.HAlignment = HorzAlignment.Far;
                }
                if (this.ColumnEdit is RepositoryItemTimeEdit re)
                {
                    re.Mask.MaskType = DevExpress.XtraEditors.Mask.MaskType.DateTime;
                    re.Mask.EditMask = AXColumn.GetMask();
                    re.Mask.UseMaskAsDisplayFormat = true;
                }
            }
            // Enums display through AXEnumFormatter and sort by display text, so order follows the
            // shown names rather than the numeric values.
            if (c != null && c.IsEnum)
            {
                this.DisplayFormat.FormatType = FormatType.Custom;
                this.DisplayFormat.Format = new AXEnumFormatter(c);
                SortMode = ColumnSortMode.DisplayText;
            }
            if (this.AXColumn is AXComboColumn && this.ColumnEdit is RepositoryItemComboBox)
            {
                AXComboColumn cc = (AXComboColumn)this.AXColumn;
                var ce = (RepositoryItemComboBox)this.ColumnEdit;
                ce.Items.Clear();
                // The items are refilled on every update: AXBehaviour.GetComboItems wins, the
                // descriptor's Items is the fallback when it is an IList, and if both are null the
                // list stays empty.
                var l = AXBehaviour.GetComboItems(cc) ?? cc.Items as System.Collections.IList;
                if (l != null)
                {
                    foreach (var item in l)
                    {
                        ce.Items.Add(item);
                    }
                }
            }
            if (this.ColumnEdit is AXRepositoryDateTime && this.AXColumn is AXDateTimeColumn)
            {
                var ce = (AXRepositoryDateTime)this.ColumnEdit;
                ce.Mask.MaskType = DevExpress.XtraEditors.Mask.MaskType.DateTime;

                ce.Mask.EditMask = AXColumn.GetMask();
                ce.Mask.UseMaskAsDisplayFormat = true;
                // Empty values open the calendar at the moment UpdateControl ran; time editing
                // follows IsWithTime.
                ce.NullDateCalendarValue = System.DateTime.Now;
                ce.VistaEditTime =
                    ((AXDateTimeColumn)AXColumn).IsWithTime ? DefaultBoolean.True : DefaultBoolean.False;
            }
            // Sorting and grouping use a hidden helper column bound to FieldName.mask, where the
            // mask defaults to "ThisString", e.g. "Zakaznik" with mask "Nazev" gives
            // "Zakaznik.Nazev".
            if (this.ColumnEdit is AXRepositoryItemHledacek && !string.IsNullOrWhiteSpace(FieldName))
            {
                SortMode = ColumnSortMode.Value;
                var mask = AXColumn.GetMask();
                
                if (string.IsNullOrWhiteSpace(mask))
                    mask = "ThisString";

                var fullProperty = $"{AXColumn.FieldName}.{mask}";

                // The previous helper is removed from its view and disposed first, so repeated
                // updates do not add more columns.
                if (SortGroupColumn != null)
                {
                    SortGroupColumn.View?.Columns.Remove(SortGroupColumn);
                    SortGroupColumn.Dispose();
                }
                SortGroupColumn = new GridColumn()
                {
                    Visible = false,
                    FieldName = fullProperty ,
                    Caption =this.Caption,
                };
                SortGroupColumn.SortOrder = ColumnSortOrder.None;
                SortGroupColumn.SortIndex =0;
                // The helper stays out of the customization form, and FieldNameSortGroup points
                // this column at the helper's path.
                SortGroupColumn.OptionsColumn.ShowInCustomizationForm = false;
                FieldNameSortGroup = fullProperty;
                View.Columns.Add(SortGroupColumn);

            }
            // Runs last for the branches that fall through and overrides any display format they
            // set; AXColumn is already known here, so only Format decides.
            if (this.AXColumn?.Format != FormatType.None)
            {
                this.DisplayFormat.FormatType = AXColumn.Format;
                this.DisplayFormat.FormatString = AXColumn.GetMask();
            }

        }
        public virtual void CustomAppearance(object row, AppearanceObject appearance)
        {
            // Appearance is decided per row by the descriptor.
            AXColumn.CustomAppearance(row, appearance);

        }

     

        /// <summary>
        /// Cached on first read; later changes to IsHypertext or a replaced AXColumn are not seen.
        /// </summary>
        bool? isHyperlink;
        public bool IsHyperlink
        {
            get
            {
                if (isHyperlink == null)
                    isHyperlink = AXColumn.IsHypertext;

                return isHyperlink.Value;
            }
        }
    }
    /// <summary>
    /// Date editor that answers the numeric-keypad decimal key with a VK_SEPARATOR key press.
    /// </summary>
    public class AXRepositoryDateTime : RepositoryItemDateEdit
    {
        public AXRepositoryDateTime()
        {

            this.KeyDown += AXRepositoryDateTime_KeyDown;
        }

        private void AXRepositoryDateTime_KeyDown(object sender, System.Windows.Forms.KeyEventArgs e)
        {
            // The original key event is not marked handled, so it continues alongside the injected
            // key.
            if (e.KeyCode == System.Windows.Forms.Keys.Decimal)
            {
                press();
            }
        }

        const byte VK_SEPARATOR = 0x6C;
        const uint KEYEVENTF_KEYUP = 0x0002;
        const uint KEYEVENTF_EXTENDEDKEY = 0x0001;
        /// <summary>
        /// Injects a key-down and then a key-up with the extended flag through keybd_event; the
        /// result is always 0.
        /// </summary>
        private int press()
        {

            NativeMethods.KeybdEvent(VK_SEPARATOR, 0, KEYEVENTF_EXTENDEDKEY, UIntPtr.Zero);
            NativeMethods.KeybdEvent(VK_SEPARATOR, 0, KEYEVENTF_EXTENDEDKEY | KEYEVENTF_KEYUP, UIntPtr.Zero);

            return 0;
        }

        /// <summary>
        /// P/Invoke binding to user32 keybd_event.
        /// </summary>
        static class NativeMethods
        {
            [System.Runtime.InteropServices.DllImport("user32.dll", EntryPoint = "keybd_event", ExactSpelling = true)]
            internal static extern void KeybdEvent(byte bVk, byte bScan, uint dwFlags, UIntPtr dwExtraInfo);
        }

    }
    /// <summary>
    /// MRU editor subclass with no added behaviour.
    /// </summary>
    public class AXMRUEdit : MRUEdit
    {
        public AXMRUEdit()
        {
        }
    }

    /// <summary>
    /// Hyperlink editor that opens on a single click on the link text only, not on empty space.
    /// </summary>
    public class AXRepositoryHyperlink : RepositoryItemHyperLinkEdit
    {
        public AXColumnBase Column;
        public AXRepositoryHyperlink() : base()
        {
            this.OpenLink += AXRepositoryHyperlink_OpenLink;
            this.SingleClick = true;
            this.StartLinkOnClickingEmptySpace = false;
        }

        /// <summary>
        /// Without a descriptor nothing happens; otherwise both OpenLink overloads run, the
        /// parameterless one first and then the one with the edit value.
        /// </summary>
        private void AXRepositoryHyperlink_OpenLink(object sender, DevExpress.XtraEditors.Controls.OpenLinkEventArgs e)
        {
            if (Column != null)
            {
                Column.OpenLink();
                Column.OpenLink(e.EditValue);
            }
        }
    }
    /// <summary>
    /// Excel-style filter provider that plugs in AXCustomUIFiltersOptionsFactory.
    /// </summary>
    public class AXGridExcelFilteringUIViewModelProvider : GridExcelFilteringUIViewModelProvider
    {
        public AXGridExcelFilteringUIViewModelProvider(ColumnView view)
		: base(view) { }
        public override void Initialize(DevExpress.XtraEditors.Filtering.Internal.SpecificExcelFilteringUIViewModelProvider.IFilterColumnInfo column, ExcelFilteringDataEventArgs dataArgs)
        {
            base.Initialize(column, dataArgs);
        }
        protected override DevExpress.Utils.Filtering.Internal.ICustomUIFiltersOptionsFactory CreateCustomUIFiltersOptionsFactory()
        {
            return new AXCustomUIFiltersOptionsFactory();
        }
    }
    public class AXCustomUIFiltersOptionsFactory : DevExpress.Utils.Filtering.Internal.ICustomUIFiltersOptionsFactory
    {
        /// <summary>
        /// The metric is not used, so every column gets the enumeration filter type.
        /// </summary>
        public DevExpress.Utils.Filtering.Internal.ICustomUIFiltersOptions Create(DevExpress.Utils.Filtering.Internal.IEndUserFilteringMetric metric)
        {
            return new AXCustomUIFiltersOptions(DevExpress.Utils.Filtering.Internal.CustomUIFilterType.Enumeration);
        }
    }
    public class AXCustomUIFiltersOptions : DevExpress.Utils.Filtering.Internal.CustomUIFiltersOptions
    {
        public AXCustomUIFiltersOptions(DevExpress.Utils.Filtering.Internal.CustomUIFilterType defaultFilterType) : base(defaultFilterType) { }
        public override bool FilterByDisplayText
        {
            get
            {
                return base.FilterByDisplayText;
            }
        }
        /// <summary>
        /// Returns false, so filter changes are not applied on every edit in the filter UI.
        /// </summary>
        public override bool ImmediateUpdate
        {
            get
            {
                return false;
            }
        }
    }
    /// <summary>
    /// Simple settable holder implementing IAutoFilterParseResult.
    /// </summary>
    public class MyAutoFilterParseResult : DevExpress.XtraEditors.IAutoFilterParseResult<DevExpress.XtraGrid.Columns.GridColumn>
    {
        public DevExpress.XtraGrid.Columns.GridColumn Column
        { get; set; }
        public ColumnAutoFilterCondition Condition
        { get; set; }
        public object Value
        { get; set; }
        public bool IsValid
        { get; set; }
    }

    /// <summary>
    /// Painter that lets AXGridView handlers draw grid lines before the default drawing.
    /// </summary>
    public class MyGridPainter : DevExpress.XtraGrid.Views.Grid.Drawing.GridPainter
    {
        public MyGridPainter(DevExpress.XtraGrid.Views.Grid.GridView view) : base(view)
        {
        }
        protected override void DrawLine(DevExpress.XtraGrid.Views.Base.ViewDrawArgs e, DevExpress.XtraGrid.Views.Base.ViewInfo.IndentInfo indent)
        {
            // Indents that may not be drawn raise no event.
            if (!IsAllowDrawIndent(indent)) return;
            // Cell info is passed only when the indent is a CellIndentInfo; otherwise it is null.
            CustomDrawLineEventArgs ev = new CustomDrawLineEventArgs(e.Graphics, indent.Appearance, indent.Bounds, (indent as DevExpress.XtraGrid.Views.Base.ViewInfo.CellIndentInfo)?.Cell);
            View.RaiseCustomDrawGridLine(ev);
            // A handler that sets Handled replaces the default line drawing.
            if (ev.Handled)
                return;
            base.DrawLine(e, indent);
        }
        /// <summary>
        /// Hides the base View and returns it as AXGridView.
        /// </summary>
        public AXGridView View { get { return base.View as AXGridView; } }
    }
    /// <summary>
    /// Registers the "AXGridView" view name with a factory for AXGridView and MyGridPainter.
    /// </summary>
    public class MyGridViewInfoRegistrator : DevExpress.XtraGrid.Registrator.GridInfoRegistrator
    {
        public override string ViewName { get { return "AXGridView"; } }
        public override DevExpress.XtraGrid.Views.Base.BaseView CreateView(DevExpress.XtraGrid.GridControl grid)
        {
           return new AXGridView(grid);
        }
        public override DevExpress.XtraGrid.Views.Base.BaseViewPainter CreatePainter(DevExpress.XtraGrid.Views.Base.BaseView view)
        {
            return new MyGridPainter(view as AXGridView);
        }
    }

    /// <summary>
    /// Event data for custom line drawing; Handled is the only writable member.
    /// </summary>
    public class CustomDrawLineEventArgs
    {
        System.Drawing.Graphics graphics;
        bool handled;
        Rectangle bounds;
        DevExpress.XtraGrid.Views.Grid.ViewInfo.GridCellInfo cellInfo;
        DevExpress.Utils.AppearanceObject appearance;

        public CustomDrawLineEventArgs(System.Drawing.Graphics graphics, DevExpress.Utils.AppearanceObject appearance, Rectangle bounds, DevExpress.XtraGrid.Views.Grid.ViewInfo.GridCellInfo cellInfo)
        {
            this.graphics = graphics;
            this.bounds = bounds;
            this.cellInfo = cellInfo;
            this.appearance = appearance;
        }
        public System.Drawing.Graphics Graphics { get { return graphics; } }
        public DevExpress.Utils.AppearanceObject Appearance { get { return appearance; } }
        public bool Handled { get { return handled; } set { handled = value; } }
        public Rectangle Bounds { get { return bounds; } }
        public DevExpress.XtraGrid.Views.Grid.ViewInfo.GridCellInfo CellInfo { get { return cellInfo; } }
    }
}
