// Stand-in for DevExpress.XamarinForms.DataGrid.DataGridView: a plain Xamarin.Forms view (a ListView whose
// rows lay out the visible columns side by side, a caption row above and a total summary row below),
// only the members the project calls.
using System;
using System.Collections;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.Linq;
using DevExpress.XamarinForms.Core.Internal;
using Xamarin.Forms;

namespace DevExpress.XamarinForms.DataGrid
{
    public enum EditorShowMode { Default, Never, Tap, DoubleTap, LongPress }
    public enum FullSwipeMode { Default, None, Start, End, Both }
    public enum GridTotalSummaryVisibility { None, Always, Default }
    public enum SummaryType { None, Sum, Min, Max, Count, Average }
    public enum GridSortMode { None, Single, Multiple }

    [ContentProperty(nameof(Columns))]
    public class DataGridView : ContentView
    {
        public static readonly BindableProperty ItemsSourceProperty = Bind.Create<DataGridView, object>(nameof(ItemsSource), changed: (b, o, n) => ((DataGridView)b).OnItemsSourceChanged(o, n));
        public static readonly BindableProperty IsReadOnlyProperty = Bind.Create<DataGridView, bool>(nameof(IsReadOnly));
        public static readonly BindableProperty IsColumnHeaderVisibleProperty = Bind.Create<DataGridView, bool>(nameof(IsColumnHeaderVisible), true, changed: (b, o, n) => ((DataGridView)b).Refresh());
        /// <summary>
        /// Stored only, like IsReadOnly: this stub never opens a cell editor, whereas DevExpress
        /// opens one on the chosen gesture.
        /// </summary>
        public static readonly BindableProperty EditorShowModeProperty = Bind.Create<DataGridView, EditorShowMode>(nameof(EditorShowMode));
        public static readonly BindableProperty FullSwipeModeProperty = Bind.Create<DataGridView, FullSwipeMode>(nameof(FullSwipeMode));
        public static readonly BindableProperty TotalSummaryVisibilityProperty = Bind.Create<DataGridView, GridTotalSummaryVisibility>(nameof(TotalSummaryVisibility), changed: (b, o, n) => ((DataGridView)b).Refresh());
        public static readonly BindableProperty IsUpdateLockedProperty = Bind.Create<DataGridView, bool>(nameof(IsUpdateLocked), changed: (b, o, n) => { if (!(bool)n) ((DataGridView)b).Refresh(); });
        public static readonly BindableProperty CellStyleProperty = Bind.Create<DataGridView, CellStyle>(nameof(CellStyle));
        public static readonly BindableProperty GroupRowStyleProperty = Bind.Create<DataGridView, GroupRowStyle>(nameof(GroupRowStyle));
        public static readonly BindableProperty TotalSummaryStyleProperty = Bind.Create<DataGridView, TotalSummaryStyle>(nameof(TotalSummaryStyle));
        public static readonly BindableProperty SwipeItemStyleProperty = Bind.Create<DataGridView, SwipeItemStyle>(nameof(SwipeItemStyle));
        public static readonly BindableProperty ColumnHeaderStyleProperty = Bind.Create<DataGridView, ColumnHeaderStyle>(nameof(ColumnHeaderStyle), changed: (b, o, n) => ((DataGridView)b).Refresh());
        public static readonly BindableProperty RowHeightProperty = Bind.Create<DataGridView, double>(nameof(RowHeight), -1d, changed: (b, o, n) => ((DataGridView)b).Refresh());
        public static readonly BindableProperty VerticalLineThicknessProperty = Bind.Create<DataGridView, double>(nameof(VerticalLineThickness), 1d);
        /// <summary>
        /// Stored only, like AllowSort: tapping a caption in this stub does not sort the rows,
        /// unlike DevExpress.
        /// </summary>
        public static readonly BindableProperty SortModeProperty = Bind.Create<DataGridView, GridSortMode>(nameof(SortMode), GridSortMode.Single);
        public static readonly BindableProperty AllowSortProperty = Bind.Create<DataGridView, bool>(nameof(AllowSort), true);
        public static readonly BindableProperty IsPullToRefreshEnabledProperty = Bind.Create<DataGridView, bool>(nameof(IsPullToRefreshEnabled), changed: (b, o, n) => ((DataGridView)b).list.IsPullToRefreshEnabled = (bool)n);
        public static readonly BindableProperty IsRefreshingProperty = Bind.Create<DataGridView, bool>(nameof(IsRefreshing), mode: BindingMode.TwoWay, changed: (b, o, n) => ((DataGridView)b).list.IsRefreshing = (bool)n);

        public object ItemsSource { get => GetValue(ItemsSourceProperty); set => SetValue(ItemsSourceProperty, value); }
        public bool IsReadOnly { get => (bool)GetValue(IsReadOnlyProperty); set => SetValue(IsReadOnlyProperty, value); }
        public bool IsColumnHeaderVisible { get => (bool)GetValue(IsColumnHeaderVisibleProperty); set => SetValue(IsColumnHeaderVisibleProperty, value); }
        public EditorShowMode EditorShowMode { get => (EditorShowMode)GetValue(EditorShowModeProperty); set => SetValue(EditorShowModeProperty, value); }
        public FullSwipeMode FullSwipeMode { get => (FullSwipeMode)GetValue(FullSwipeModeProperty); set => SetValue(FullSwipeModeProperty, value); }
        public GridTotalSummaryVisibility TotalSummaryVisibility { get => (GridTotalSummaryVisibility)GetValue(TotalSummaryVisibilityProperty); set => SetValue(TotalSummaryVisibilityProperty, value); }
        public bool IsUpdateLocked { get => (bool)GetValue(IsUpdateLockedProperty); set => SetValue(IsUpdateLockedProperty, value); }
        public CellStyle CellStyle { get => (CellStyle)GetValue(CellStyleProperty); set => SetValue(CellStyleProperty, value); }
        public GroupRowStyle GroupRowStyle { get => (GroupRowStyle)GetValue(GroupRowStyleProperty); set => SetValue(GroupRowStyleProperty, value); }
        public TotalSummaryStyle TotalSummaryStyle { get => (TotalSummaryStyle)GetValue(TotalSummaryStyleProperty); set => SetValue(TotalSummaryStyleProperty, value); }
        public SwipeItemStyle SwipeItemStyle { get => (SwipeItemStyle)GetValue(SwipeItemStyleProperty); set => SetValue(SwipeItemStyleProperty, value); }
        public ColumnHeaderStyle ColumnHeaderStyle { get => (ColumnHeaderStyle)GetValue(ColumnHeaderStyleProperty); set => SetValue(ColumnHeaderStyleProperty, value); }
        public double RowHeight { get => (double)GetValue(RowHeightProperty); set => SetValue(RowHeightProperty, value); }
        public double VerticalLineThickness { get => (double)GetValue(VerticalLineThicknessProperty); set => SetValue(VerticalLineThicknessProperty, value); }
        public GridSortMode SortMode { get => (GridSortMode)GetValue(SortModeProperty); set => SetValue(SortModeProperty, value); }
        public bool AllowSort { get => (bool)GetValue(AllowSortProperty); set => SetValue(AllowSortProperty, value); }
        public bool IsPullToRefreshEnabled { get => (bool)GetValue(IsPullToRefreshEnabledProperty); set => SetValue(IsPullToRefreshEnabledProperty, value); }
        public bool IsRefreshing { get => (bool)GetValue(IsRefreshingProperty); set => SetValue(IsRefreshingProperty, value); }

        public GridColumnCollection Columns { get; } = new GridColumnCollection();
        public ObservableCollection<GridColumnSummary> TotalSummaries { get; } = new ObservableCollection<GridColumnSummary>();
        public ObservableCollection<SwipeItem> EndSwipeItems { get; } = new ObservableCollection<SwipeItem>();

        public event EventHandler<DataGridGestureEventArgs> Tap;
        public event EventHandler<DataGridGestureEventArgs> TapConfirmed;
        public event EventHandler<DataGridGestureEventArgs> LongPress;

        readonly ListView list = new ListView(ListViewCachingStrategy.RetainElement) { HasUnevenRows = true };
        readonly Grid header = new Grid();
        readonly Grid totals = new Grid();
        IList rows = new ArrayList();

        public DataGridView()
        {
            list.ItemTemplate = new DataTemplate(() => new RowCell(this));
            list.ItemTapped += (s, e) => OnRowTapped(e.Item, null);
            list.Refreshing += (s, e) => IsRefreshing = true;
            Columns.CollectionChanged += (s, e) => Refresh();
            TotalSummaries.CollectionChanged += (s, e) => Refresh();
            Content = new StackLayout { Spacing = 0, Children = { header, list, totals } };
        }

        /// <summary>The row handle (index) of a row object.</summary>
        internal int GetRowHandle(object item) => rows.IndexOf(item);

        /// <summary>The value of the field (a member path) of the row's item; null for no such row.</summary>
        public object GetCellValue(int rowHandle, string fieldName)
        {
            if (rowHandle < 0 || rowHandle >= rows.Count) return null;
            object value = rows[rowHandle];
            foreach (var name in fieldName.Split('.'))
                value = value?.GetType().GetProperty(name)?.GetValue(value);
            return value;
        }

        internal void OnRowTapped(object item, string fieldName)
        {
            var args = new DataGridGestureEventArgs(item, GetRowHandle(item), fieldName);
            Tap?.Invoke(this, args);
            // TapConfirmed fires right after Tap unless a Tap handler set Handled, with no wait
            // for a possible double tap as in DevExpress.
            if (!args.Handled) TapConfirmed?.Invoke(this, args);
        }

        internal void OnSwipeItemTapped(SwipeItem swipeItem, object item)
        {
            swipeItem.RaiseTap(new SwipeItemTapEventArgs(item, GetRowHandle(item)));
        }

        void OnItemsSourceChanged(object oldValue, object newValue)
        {
            if (oldValue is INotifyCollectionChanged o) o.CollectionChanged -= SourceChanged;
            if (newValue is INotifyCollectionChanged n) n.CollectionChanged += SourceChanged;
            Refresh();
        }

        void SourceChanged(object sender, NotifyCollectionChangedEventArgs e) => Device.BeginInvokeOnMainThread(Refresh);

        internal GridColumn[] VisibleColumns => Columns.Where(c => c.IsVisible).ToArray();

        internal static void LayOut(Grid grid, GridColumn[] columns)
        {
            grid.ColumnDefinitions.Clear();
            foreach (var c in columns) grid.ColumnDefinitions.Add(new ColumnDefinition { Width = c.Width });
        }

        void Refresh()
        {
            if (IsUpdateLocked) return;
            rows = ItemsSource is IEnumerable e ? e.Cast<object>().ToList() : (IList)new ArrayList();
            var columns = VisibleColumns;

            header.Children.Clear();
            LayOut(header, columns);
            header.IsVisible = IsColumnHeaderVisible;
            for (int i = 0; i < columns.Length; i++)
            {
                var caption = new Label { Text = columns[i].Caption ?? columns[i].FieldName, FontAttributes = FontAttributes.Bold };
                ColumnHeaderStyle?.Apply(caption);
                header.Children.Add(caption, i, 0);
            }

            totals.Children.Clear();
            LayOut(totals, columns);
            totals.IsVisible = TotalSummaryVisibility != GridTotalSummaryVisibility.None && TotalSummaries.Count > 0;
            foreach (var summary in TotalSummaries)
            {
                int index = Array.FindIndex(columns, c => c.FieldName == summary.FieldName);
                if (index < 0) continue;
                var label = new Label { Text = summary.Compute(rows) };
                TotalSummaryStyle?.Apply(label);
                totals.Children.Add(label, index, 0);
            }

            list.HasUnevenRows = RowHeight <= 0;
            if (RowHeight > 0) list.RowHeight = (int)RowHeight;
            list.ItemsSource = null;
            list.ItemsSource = rows;
        }

        /// <summary>One row: the cells of the visible columns side by side, with the swipe items as context actions.</summary>
        class RowCell : ViewCell
        {
            readonly DataGridView grid;

            public RowCell(DataGridView grid)
            {
                this.grid = grid;
            }

            protected override void OnBindingContextChanged()
            {
                base.OnBindingContextChanged();
                var item = BindingContext;
                var columns = grid.VisibleColumns;
                var row = new Grid { ColumnSpacing = 0 };
                if (grid.CellStyle != null) row.Padding = grid.CellStyle.Padding;
                LayOut(row, columns);
                row.ColumnSpacing = grid.VerticalLineThickness;
                for (int i = 0; i < columns.Length; i++)
                {
                    var cell = columns[i].CreateCell(item);
                    if (cell is Label label && grid.CellStyle != null)
                    {
                        label.FontAttributes = grid.CellStyle.FontAttributes;
                        if (grid.CellStyle.FontSize > 0) label.FontSize = grid.CellStyle.FontSize;
                    }
                    var field = columns[i].FieldName;
                    var tap = new TapGestureRecognizer();
                    tap.Tapped += (s, e) => grid.OnRowTapped(item, field);
                    cell.GestureRecognizers.Add(tap);
                    row.Children.Add(cell, i, 0);
                }
                ContextActions.Clear();
                if (grid.LongPress != null)
                {
                    // LongPress comes from this context-menu item, not from a long-press gesture
                    // on the row as in DevExpress.
                    var press = new MenuItem { Text = "…" };
                    press.Clicked += (o, e) => grid.LongPress?.Invoke(grid, new DataGridGestureEventArgs(item, grid.GetRowHandle(item), null));
                    ContextActions.Add(press);
                }
                // Swipe items become context actions of the ListView cell, not buttons revealed by
                // a swipe as in DevExpress.
                foreach (var swipe in grid.EndSwipeItems)
                {
                    var action = new MenuItem { Text = swipe.Caption, BindingContext = swipe.BindingContext };
                    var s = swipe;
                    action.Clicked += (o, e) => grid.OnSwipeItemTapped(s, item);
                    ContextActions.Add(action);
                }
                View = row;
            }
        }
    }
}
