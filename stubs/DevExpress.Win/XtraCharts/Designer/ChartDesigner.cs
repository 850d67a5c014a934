// Stand-in for DevExpress.XtraCharts.Designer.ChartDesigner (DevExpress isn't served): the chart designer;
// the stand-in has none to show and answers Cancel.
using System.Windows.Forms;

namespace DevExpress.XtraCharts.Designer
{
    public class ChartDesigner
    {
        public ChartDesigner(ChartControl chart) { Chart = chart; }

        public ChartControl Chart { get; }

        public DialogResult ShowDialog() => DialogResult.Cancel;
    }
}
