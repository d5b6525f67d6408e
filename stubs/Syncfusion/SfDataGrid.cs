// Stand-in for Syncfusion's SfDataGrid for Xamarin.Android: a view that shows ItemsSource as rows of cells, one per column
// (the value at the column's MappingName as text, or a cell of the column's UserCellType); tapping a row selects it.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.Linq;
using Android.Content;
using Android.Graphics;
using Android.Views;
using Android.Widget;

namespace Syncfusion.SfDataGrid
{
    public enum SelectionMode { None, Single, SingleDeselect, Multiple }
    public enum ColumnSizer { None, Auto, Star, LastColumnFill, SizeToHeader }

    public class GridSelectionChangedEventArgs : EventArgs
    {
        public GridSelectionChangedEventArgs(IList<object> addedItems, IList<object> removedItems)
        {
            AddedItems = addedItems;
            RemovedItems = removedItems;
        }

        public IList<object> AddedItems { get; }
        public IList<object> RemovedItems { get; }
    }

    public abstract class GridColumn
    {
        public string MappingName { get; set; }
        public string HeaderText { get; set; }
        public double Width { get; set; }
        public float CellTextSize { get; set; }
        public float HeaderCellTextSize { get; set; }
        public GravityFlags TextAlignment { get; set; }
        public GravityFlags HeaderTextAlignment { get; set; }
        /// <summary>
        /// A GridCell type with a (Context) constructor that draws this column's cells instead of text.
        /// </summary>
        public Type UserCellType { get; set; }
    }

    public class GridTextColumn : GridColumn
    {
    }

    /// <summary>
    /// The column and value a cell shows.
    /// </summary>
    public class DataColumnBase
    {
        public DataColumnBase(GridColumn gridColumn, object cellValue)
        {
            GridColumn = gridColumn;
            CellValue = cellValue;
        }

        public GridColumn GridColumn { get; }
        public object CellValue { get; }
    }

    public class GridCell : FrameLayout
    {
        public GridCell(Context context) : base(context)
        {
        }

        public DataColumnBase DataColumn { get; internal set; }
        public bool CanRenderUnLoad { get; set; } = true;
    }

    /// <summary>
    /// Colours of the grid's parts; the app overrides the ones it themes.
    /// </summary>
    public class DataGridStyle
    {
        public virtual Color GetHeaderBackgroundColor() => new Color(224, 224, 224, 255);
        public virtual Color GetHeaderForegroundColor() => new Color(0, 0, 0, 255);
        public virtual Color GetRecordBackgroundColor() => new Color(255, 255, 255, 255);
        public virtual Color GetRecordForegroundColor() => new Color(0, 0, 0, 255);
        public virtual Color GetSelectionBackgroundColor() => new Color(200, 220, 255, 255);
        public virtual Color GetSelectionForegroundColor() => new Color(0, 0, 0, 255);
        public virtual Color GetBordercolor() => new Color(192, 192, 192, 255);
    }

    public class SfDataGrid : FrameLayout
    {
        private object _itemsSource;
        private List<object> _items = new List<object>();
        private int _selectedIndex = -1;

        public SfDataGrid(Context context) : base(context)
        {
            Columns.CollectionChanged += (s, e) => BuildRows();
        }

        /// <summary>
        /// AutoGenerateColumns is only stored in this stub, and with an empty Columns the rows get
        /// no cells. Syncfusion's grid creates columns from the item properties when this is true.
        /// </summary>
        public bool AutoGenerateColumns { get; set; } = true;
        public ObservableCollection<GridColumn> Columns { get; } = new ObservableCollection<GridColumn>();
        public ColumnSizer ColumnSizer { get; set; }
        public SelectionMode SelectionMode { get; set; } = SelectionMode.Single;
        public double HeaderRowHeight { get; set; }
        public double RowHeight { get; set; }
        public DataGridStyle GridStyle { get; set; } = new DataGridStyle();

        public event EventHandler<GridSelectionChangedEventArgs> SelectionChanged;

        /// <summary>
        /// The rows; a collection that reports its changes rebuilds them when it changes.
        /// </summary>
        public object ItemsSource
        {
            get { return _itemsSource; }
            set
            {
                if (_itemsSource is INotifyCollectionChanged oldCollection)
                    oldCollection.CollectionChanged -= ItemsSource_CollectionChanged;
                _itemsSource = value;
                if (_itemsSource is INotifyCollectionChanged newCollection)
                    newCollection.CollectionChanged += ItemsSource_CollectionChanged;
                SelectedIndex = -1;
                BuildRows();
            }
        }

        public object SelectedItem
        {
            get { return _selectedIndex >= 0 && _selectedIndex < _items.Count ? _items[_selectedIndex] : null; }
            set { SelectedIndex = value == null ? -1 : _items.IndexOf(value); }
        }

        /// <summary>
        /// Setting it raises SelectionChanged when the selected row changes.
        /// </summary>
        public int SelectedIndex
        {
            get { return _selectedIndex; }
            set
            {
                int index = value >= 0 && value < _items.Count ? value : -1;
                if (index == _selectedIndex)
                    return;
                var removed = SelectedItem;
                _selectedIndex = index;
                var added = SelectedItem;
                SelectionChanged?.Invoke(this, new GridSelectionChangedEventArgs(
                    added == null ? new List<object>() : new List<object> { added },
                    removed == null ? new List<object>() : new List<object> { removed }));
            }
        }

        private void ItemsSource_CollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            var selected = SelectedItem;
            BuildRows();
            _selectedIndex = selected == null ? -1 : _items.IndexOf(selected);
        }

        /// <summary>
        /// A header row of the column headers, then one row per item; a tapped row becomes the selected one.
        /// </summary>
        private void BuildRows()
        {
            _items = (_itemsSource as IEnumerable)?.Cast<object>().ToList() ?? new List<object>();
            RemoveAllViews();
            // GridStyle colours, HeaderRowHeight, RowHeight and the columns' Width, text sizes and
            // alignments are never applied to these views, unlike in Syncfusion's grid, which
            // draws with them.
            var table = new LinearLayout(Context) { Orientation = Orientation.Vertical };
            var header = new LinearLayout(Context);
            foreach (var column in Columns)
                header.AddView(new TextView(Context) { Text = column.HeaderText });
            table.AddView(header);
            for (int i = 0; i < _items.Count; i++)
            {
                int index = i;
                var row = new LinearLayout(Context);
                foreach (var column in Columns)
                    row.AddView(CreateCell(column, GetValue(_items[i], column.MappingName)));
                // Every tap selects its row whatever SelectionMode holds, even None. Syncfusion's
                // grid selects nothing in that mode.
                row.Click += (s, e) => SelectedIndex = index;
                table.AddView(row);
            }
            AddView(table);
        }

        private View CreateCell(GridColumn column, object value)
        {
            if (column.UserCellType != null && typeof(GridCell).IsAssignableFrom(column.UserCellType))
            {
                var cell = (GridCell)Activator.CreateInstance(column.UserCellType, Context);
                cell.DataColumn = new DataColumnBase(column, value);
                return cell;
            }
            return new TextView(Context) { Text = value?.ToString() ?? string.Empty };
        }

        private static object GetValue(object item, string path)
        {
            if (string.IsNullOrEmpty(path))
                return null;
            foreach (var name in path.Split('.'))
            {
                var property = item?.GetType().GetProperty(name);
                if (property == null)
                    return null;
                item = property.GetValue(item);
            }
            return item;
        }
    }
}
