// Stand-in for DevExpress.XtraCharts (DevExpress isn't served): a chart control keeping its data source,
// series and layout; it writes the count of its data rows instead of drawing a chart. The layout saved
// is the one loaded (or an empty chart element).
using System;
using System.Collections;
using System.ComponentModel;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Text;
using System.Windows.Forms;

namespace DevExpress.XtraCharts
{
    public enum ChartAnimationMode { OnLoad, OnDataChanged, OnLoadAndDataChanges, Never }

    public class ChartControl : Control, ISupportInitialize
    {
        private object dataSource;
        private byte[] layout;

        public ChartControl() { DoubleBuffered = true; }

        public object DataSource
        {
            get => dataSource;
            set { dataSource = value; Invalidate(); }
        }

        public Series[] SeriesSerializable { get; set; } = new Series[0];

        public SeriesBase SeriesTemplate { get; } = new SeriesBase();

        public RectangularBorder BorderOptions { get; } = new RectangularBorder();

        public ChartAnimationMode AnimationStartMode { get; set; }

        public void BeginInit() { }

        public void EndInit() { }

        public void SaveToStream(Stream stream)
        {
            var bytes = layout ?? Encoding.UTF8.GetBytes("<?xml version=\"1.0\" encoding=\"utf-8\"?><ChartXmlSerializer version=\"1\" />");
            stream.Write(bytes, 0, bytes.Length);
        }

        /// <summary>
        /// The loaded bytes are only kept so that SaveToStream can write them back unchanged. They
        /// do not alter SeriesSerializable, DataSource or any other property, whereas DevExpress
        /// rebuilds the chart's series and settings from a loaded layout.
        /// </summary>
        public void LoadFromStream(Stream stream)
        {
            var ms = new MemoryStream();
            stream.CopyTo(ms);
            layout = ms.ToArray();
            Invalidate();
        }

        protected override void OnPaint(PaintEventArgs e)
        {
            base.OnPaint(e);
            int rows = (dataSource is IListSource ls ? ls.GetList() : dataSource as IEnumerable)?.Cast<object>().Count() ?? 0;
            e.Graphics.DrawString("Chart: " + rows + " rows", Font, SystemBrushes.ControlText, 4, 4);
        }
    }

    public class RectangularBorder
    {
        public Utils.DefaultBoolean Visibility { get; set; }
        public Color Color { get; set; }
        public int Thickness { get; set; } = 1;
    }

    public class SeriesBase
    {
        public SeriesLabelBase Label { get; set; }
        public string ArgumentDataMember { get; set; }
    }

    public class Series : SeriesBase
    {
        public Series() { }
        public Series(string name) { Name = name; }
        public string Name { get; set; }
    }

    public class SeriesLabelBase : ISupportInitialize
    {
        public Utils.DefaultBoolean LineVisibility { get; set; }
        public void BeginInit() { }
        public void EndInit() { }
    }

    public class SideBySideBarSeriesLabel : SeriesLabelBase
    {
    }
}
