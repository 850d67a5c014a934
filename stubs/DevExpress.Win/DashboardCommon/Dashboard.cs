// Stand-in for DevExpress.DashboardCommon (DevExpress isn't served): a dashboard with its title, items,
// parameters and data sources, kept as the code sets them. Its layout XML is kept as loaded and the
// title and items are read from it where the elements carry them; no data is queried or drawn.
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.IO;
using System.Linq;
using System.Xml.Linq;

namespace DevExpress.DashboardCommon
{
    public class Dashboard : Component
    {
        private XDocument layout;

        public DashboardTitle Title { get; } = new DashboardTitle();

        public DashboardItemCollection Items { get; } = new DashboardItemCollection();

        public DashboardParameterCollection Parameters { get; } = new DashboardParameterCollection();

        public DataSourceCollection DataSources { get; } = new DataSourceCollection();

        public event DataLoadingEventHandler DataLoading;

        protected virtual void OnDataLoading(DashboardDataLoadingEventArgs e) => DataLoading?.Invoke(this, e);

        /// <summary>
        /// Reads only the title text, the items' component names and names, and the parameters'
        /// names and values, all as strings; data sources are neither cleared nor filled, whereas
        /// DevExpress restores the whole dashboard.
        /// </summary>
        public void LoadFromXml(Stream stream)
        {
            layout = XDocument.Load(stream);
            var root = layout.Root;
            Title.Text = (string)root?.Element("Title")?.Attribute("Text") ?? Title.Text;
            Items.Clear();
            foreach (var e in root?.Element("Items")?.Elements() ?? Enumerable.Empty<XElement>())
                Items.Add(new DashboardItem { ComponentName = (string)e.Attribute("ComponentName"), Name = (string)e.Attribute("Name") });
            Parameters.Clear();
            foreach (var e in root?.Element("Parameters")?.Elements() ?? Enumerable.Empty<XElement>())
                Parameters.Add(new DashboardParameter { Name = (string)e.Attribute("Name"), Value = (string)e.Attribute("Value") });
        }

        public void LoadFromXml(string fileName)
        {
            using (var f = File.OpenRead(fileName)) LoadFromXml(f);
        }

        /// <summary>
        /// Writes the XML as last loaded, or an empty Dashboard element, so later changes to the
        /// title, items, parameters or custom properties are not saved, unlike DevExpress, which
        /// saves the current state.
        /// </summary>
        public void SaveToXml(Stream stream) => (layout ?? new XDocument(new XElement("Dashboard"))).Save(stream);

        public void SaveToXml(string fileName)
        {
            using (var f = File.Create(fileName)) SaveToXml(f);
        }

    }

    public class DashboardTitle
    {
        public string Text { get; set; } = "";
        public bool Visible { get; set; } = true;
    }

    public class DashboardItem
    {
        public string ComponentName { get; set; }
        public string Name { get; set; }
        public CustomProperties CustomProperties { get; } = new CustomProperties();
    }

    public class CustomProperties
    {
        private readonly Dictionary<string, string> values = new Dictionary<string, string>();
        public string GetValue(string name) => values.TryGetValue(name, out var v) ? v : null;
        public void SetValue(string name, string value) => values[name] = value;
        public void SetValue(string name, string value, bool addToHistory) => SetValue(name, value);
    }

    public class DashboardItemCollection : List<DashboardItem>
    {
        public DashboardItem this[string componentName] => this.FirstOrDefault(i => i.ComponentName == componentName);
    }

    public class DashboardParameter
    {
        public string Name { get; set; }
        public object Value { get; set; }
        public string Description { get; set; }
        public Type Type { get; set; } = typeof(string);
    }

    public class DashboardParameterCollection : List<DashboardParameter>
    {
        public DashboardParameter this[string name] => this.FirstOrDefault(p => p.Name == name);
    }

    public interface IDashboardDataSource : IDisposable
    {
        string Name { get; set; }
        string ComponentName { get; set; }
    }

    public abstract class DashboardDataSourceBase : IDashboardDataSource
    {
        public string Name { get; set; }
        public string ComponentName { get; set; }
        public virtual void Dispose() { }
    }

    public class DashboardExtractDataSource : DashboardDataSourceBase
    {
        public string FileName { get; set; }

        /// <summary>No extract is built in the stand-in (no data engine).</summary>
        public void UpdateExtractFile() { }
    }

    public class DashboardJsonDataSource : DashboardDataSourceBase
    {
        public DataAccess.Json.JsonSourceBase JsonSource { get; set; }
        /// <summary>
        /// Fill loads nothing here, and neither does the SQL source below; DevExpress fills the
        /// source with its data.
        /// </summary>
        public void Fill() { }
    }

    public class DashboardSqlDataSource : DashboardDataSourceBase
    {
        public DataAccess.ConnectionParameters.DataConnectionParametersBase ConnectionParameters { get; set; }
        public void Fill() { }
    }

    public class DataSourceCollection : List<IDashboardDataSource>
    {
    }

    public delegate void DataLoadingEventHandler(object sender, DataLoadingEventArgs e);

    public class DataLoadingEventArgs : EventArgs
    {
        public DataLoadingEventArgs(string dataSourceName) { DataSourceName = dataSourceName; }
        public string DataSourceName { get; }
        public object Data { get; set; }
    }

    public class DashboardDataLoadingEventArgs : DataLoadingEventArgs
    {
        public DashboardDataLoadingEventArgs(string dataSourceName) : base(dataSourceName) { }
    }

    public delegate void DashboardConfigureDataConnectionEventHandler(object sender, DashboardConfigureDataConnectionEventArgs e);

    public class DashboardConfigureDataConnectionEventArgs : EventArgs
    {
        public DashboardConfigureDataConnectionEventArgs(string dataSourceName, DataAccess.ConnectionParameters.DataConnectionParametersBase parameters)
        {
            DataSourceName = dataSourceName;
            ConnectionParameters = parameters;
        }

        public string DataSourceName { get; }
        public DataAccess.ConnectionParameters.DataConnectionParametersBase ConnectionParameters { get; set; }
    }

    /// <summary>One row of the data under a dashboard element.</summary>
    public class DashboardUnderlyingDataRow
    {
        public DashboardUnderlyingDataSet DataSet { get; internal set; } = new DashboardUnderlyingDataSet();
        /// <summary>
        /// Always null in this stub, since the data set never holds a row.
        /// </summary>
        public object this[string columnName] => DataSet.GetValue(0, columnName);
    }

    public class DashboardUnderlyingDataSet
    {
        private readonly List<Dictionary<string, object>> rows = new List<Dictionary<string, object>>();
        public int RowCount => rows.Count;
        public IList<string> GetColumnNames() => rows.FirstOrDefault()?.Keys.ToList() ?? new List<string>();
        public object GetValue(int rowIndex, string columnName) => rowIndex < rows.Count && rows[rowIndex].TryGetValue(columnName, out var v) ? v : null;
    }
}
