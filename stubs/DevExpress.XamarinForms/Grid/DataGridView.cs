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
    public enum GridTotalSummaryVisibility { None, Always }
    public enum SummaryType { None, Sum, Min, Max, Count, Average }

    public class DataGridView : ContentView
    {
        public static readonly BindableProperty ItemsSourceProperty = Bind.Create<DataGridView, object>(nameof(ItemsSource), changed: (b, o, n) => ((DataGridView)b).OnItemsSourceChanged(o, n));
        public static readonly BindableProperty SelectedItemProperty = Bind.Create<DataGridView, object>(nameof(SelectedItem), mode: BindingMode.TwoWay);
        public static readonly BindableProperty IsReadOnlyProperty = Bind.Create<DataGridView, bool>(nameof(IsReadOnly));
        public static readonly BindableProperty IsColumnHeaderVisibleProperty = Bind.Create<DataGridView, bool>(nameof(IsColumnHeaderVisible), true, changed: (b, o, n) => ((DataGridView)b).Refresh());
        public static readonly BindableProperty EditorShowModeProperty = Bind.Create<DataGridView, EditorShowMode>(nameof(EditorShowMode));
        public static readonly BindableProperty FullSwipeModeProperty = Bind.Create<DataGridView, FullSwipeMode>(nameof(FullSwipeMode));
        public static readonly BindableProperty TotalSummaryVisibilityProperty = Bind.Create<DataGridView, GridTotalSummaryVisibility>(nameof(TotalSummaryVisibility), changed: (b, o, n) => ((DataGridView)b).Refresh());
        public static readonly BindableProperty IsUpdateLockedProperty = Bind.Create<DataGridView, bool>(nameof(IsUpdateLocked), changed: (b, o, n) => { if (!(bool)n) ((DataGridView)b).Refresh(); });
        public static readonly BindableProperty CellStyleProperty = Bind.Create<DataGridView, CellStyle>(nameof(CellStyle));
        public static readonly BindableProperty GroupRowStyleProperty = Bind.Create<DataGridView, GroupRowStyle>(nameof(GroupRowStyle));
        public static readonly BindableProperty TotalSummaryStyleProperty = Bind.Create<DataGridView, TotalSummaryStyle>(nameof(TotalSummaryStyle));
        public static readonly BindableProperty SwipeItemStyleProperty = Bind.Create<DataGridView, SwipeItemStyle>(nameof(SwipeItemStyle));

        public object ItemsSource { get => GetValue(ItemsSourceProperty); set => SetValue(ItemsSourceProperty, value); }
        public object SelectedItem { get => GetValue(SelectedItemProperty); set => SetValue(SelectedItemProperty, value); }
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

        public GridColumnCollection Columns { get; } = new GridColumnCollection();
        public ObservableCollection<GridColumnSummary> TotalSummaries { get; } = new ObservableCollection<GridColumnSummary>();
        public ObservableCollection<SwipeItem> StartSwipeItems { get; } = new ObservableCollection<SwipeItem>();
        public ObservableCollection<SwipeItem> EndSwipeItems { get; } = new ObservableCollection<SwipeItem>();

        public event EventHandler<DataGridGestureEventArgs> Tap;
        public event EventHandler<DataGridGestureEventArgs> TapConfirmed;

        readonly ListView list = new ListView(ListViewCachingStrategy.RetainElement) { HasUnevenRows = true };
        readonly Grid header = new Grid();
        readonly Grid totals = new Grid();
        IList rows = new ArrayList();

        public DataGridView()
        {
            list.ItemTemplate = new DataTemplate(() => new RowCell(this));
            list.ItemTapped += (s, e) => OnRowTapped(e.Item, null);
            Columns.CollectionChanged += (s, e) => Refresh();
            TotalSummaries.CollectionChanged += (s, e) => Refresh();
            Content = new StackLayout { Spacing = 0, Children = { header, list, totals } };
        }

        /// <summary>Number of rows shown.</summary>
        public int VisibleRowCount => rows.Count;

        /// <summary>The row object at a row handle (its index), or null.</summary>
        public object GetItem(int rowHandle) => rowHandle >= 0 && rowHandle < rows.Count ? rows[rowHandle] : null;

        public int GetRowHandle(object item) => rows.IndexOf(item);

        /// <summary>Reads the source again and redraws the rows and totals.</summary>
        public void RefreshData() => Refresh();

        internal void OnRowTapped(object item, string fieldName)
        {
            SelectedItem = item;
            var args = new DataGridGestureEventArgs(item, GetRowHandle(item), fieldName);
            Tap?.Invoke(this, args);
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
                header.Children.Add(new Label { Text = columns[i].Caption ?? columns[i].FieldName, FontAttributes = FontAttributes.Bold }, i, 0);

            totals.Children.Clear();
            LayOut(totals, columns);
            totals.IsVisible = TotalSummaryVisibility != GridTotalSummaryVisibility.None && TotalSummaries.Count > 0;
            foreach (var summary in TotalSummaries)
            {
                int index = Array.FindIndex(columns, c => c.FieldName == summary.FieldName);
                if (index < 0) continue;
                var label = new Label { Text = summary.Compute(rows) };
                if (TotalSummaryStyle != null)
                {
                    label.FontAttributes = TotalSummaryStyle.FontAttributes;
                    if (TotalSummaryStyle.FontSize > 0) label.FontSize = TotalSummaryStyle.FontSize;
                    label.Margin = TotalSummaryStyle.Padding;
                }
                totals.Children.Add(label, index, 0);
            }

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
                for (int i = 0; i < columns.Length; i++)
                {
                    var cell = columns[i].CreateCell(item);
                    var field = columns[i].FieldName;
                    var tap = new TapGestureRecognizer();
                    tap.Tapped += (s, e) => grid.OnRowTapped(item, field);
                    cell.GestureRecognizers.Add(tap);
                    row.Children.Add(cell, i, 0);
                }
                ContextActions.Clear();
                foreach (var swipe in grid.StartSwipeItems.Concat(grid.EndSwipeItems))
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
