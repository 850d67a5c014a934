// Stand-in for the printing links of DevExpress.XtraPrinting (DevExpress isn't served): what a printed
// component's page set-up is and the areas the code adds; nothing is rendered.
using System;
using System.Drawing;

namespace DevExpress.XtraPrinting
{
    public class PrintableComponentLinkBase
    {
        public bool Landscape { get; set; }
        public System.Drawing.Printing.Margins Margins { get; set; } = new System.Drawing.Printing.Margins(100, 100, 100, 100);
        public PrintingSystemBase PrintingSystemBase { get; set; } = new PrintingSystem();
        public event CreateAreaEventHandler CreateReportHeaderArea;
        public event CreateAreaEventHandler CreateMarginalHeaderArea;
        public event EventHandler BeforeCreateAreas;
    }

    public delegate void CreateAreaEventHandler(object sender, CreateAreaEventArgs e);

    public class CreateAreaEventArgs : EventArgs
    {
        public CreateAreaEventArgs(BrickGraphics graph) { Graph = graph; }
        public BrickGraphics Graph { get; }
    }

    public class BrickGraphics
    {
        public Font Font { get; set; }
        public Color ForeColor { get; set; }
        public Color BackColor { get; set; }
    }
}
