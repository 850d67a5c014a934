// Stand-in for DevExpress.XtraReports.UI.XRControl and its controls (DevExpress isn't served): report
// controls keep what the code sets (text, bounds, bindings, children); nothing renders them.
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Drawing;
using System.Linq;
using DevExpress.XtraPrinting;

namespace DevExpress.XtraReports.UI
{
    public class XRControl : Component, IBrickOwner
    {
        public XRControl()
        {
            Controls = new XRControlCollection(this);
        }

        public string Name { get; set; } = "";

        public virtual string Text { get; set; } = "";

        /// <summary>
        /// When texts are gathered, only each leaf control's own flag is read, so the children of a
        /// hidden panel still print; in DevExpress, hiding a container hides its contents.
        /// </summary>
        public bool Visible { get; set; } = true;

        public object Tag { get; set; }

        public XRControlCollection Controls { get; }

        public XRControl Parent { get; internal set; }

        public Band Band => this as Band ?? Parent?.Band;

        public XtraReport RootReport => this as XtraReport ?? Parent?.RootReport;

        public XtraReportBase Report => this as XtraReportBase ?? Parent?.Report;

        public PointF LocationF { get; set; }

        public Utils.PointFloat LocationFloat
        {
            get => new Utils.PointFloat(LocationF.X, LocationF.Y);
            set => LocationF = value;
        }

        public SizeF SizeF { get; set; } = new SizeF(100, 23);

        public float WidthF { get => SizeF.Width; set => SizeF = new SizeF(value, SizeF.Height); }

        public float HeightF { get => SizeF.Height; set => SizeF = new SizeF(SizeF.Width, value); }

        public RectangleF BoundsF
        {
            get => new RectangleF(LocationF, SizeF);
            set { LocationF = value.Location; SizeF = value.Size; }
        }

        /// <summary>
        /// The font stays null until it is set and nothing is taken from the parent, whereas
        /// DevExpress inherits an unset font from the parent control or band.
        /// </summary>
        public Drawing.DXFont Font { get; set; }

        public Color ForeColor { get; set; } = Color.Empty;

        public Color BackColor { get; set; } = Color.Empty;

        public TextAlignment TextAlignment { get; set; } = TextAlignment.TopLeft;

        public bool CanGrow { get; set; } = true;


        public bool KeepTogether { get; set; }

        public List<ExpressionBinding> ExpressionBindings { get; } = new List<ExpressionBinding>();

        public event BeforePrintEventHandler BeforePrint;

        public event EventHandler AfterPrint;

        /// <summary>Raised before the control's text is taken for a document; a cancelled control is left out.</summary>
        protected virtual void OnBeforePrint(CancelEventArgs e) => BeforePrint?.Invoke(this, e);

        internal bool RaiseBeforePrint()
        {
            var e = new CancelEventArgs();
            OnBeforePrint(e);
            return !e.Cancel;
        }

        internal void RaiseAfterPrint() => AfterPrint?.Invoke(this, EventArgs.Empty);

        /// <summary>The brick that stands for this control in a printed document.</summary>
        protected virtual VisualBrick CreateBrick(VisualBrick[] childrenBricks) => new VisualBrick(this);

        protected virtual void PutStateToBrick(VisualBrick brick, PrintingSystemBase ps) => brick.Text = Text;

        public float LeftF { get => LocationF.X; set => LocationF = new PointF(value, LocationF.Y); }

        public float TopF { get => LocationF.Y; set => LocationF = new PointF(LocationF.X, value); }

        /// <summary>
        /// Dpi stays 100 whatever the report's ReportUnit is; in DevExpress it follows the unit and
        /// is 254 for tenths of a millimeter.
        /// </summary>
        public float Dpi { get; set; } = 100f;

        public PaddingInfo Padding { get; set; }

        public BorderSide Borders { get; set; }

        public float BorderWidth { get; set; } = 1f;

        public void BringToFront()
        {
            var parent = Parent;
            if (parent == null) return;
            parent.Controls.Remove(this);
            parent.Controls.Add(this);
        }

        public IEnumerable<T> AllControls<T>() where T : XRControl
        {
            foreach (var c in Controls)
            {
                if (c is T t) yield return t;
                foreach (var d in c.AllControls<T>()) yield return d;
            }
        }

        public XRControl FindControl(string name, bool ignoreCase) =>
            AllControls<XRControl>().FirstOrDefault(c => string.Equals(c.Name, name, ignoreCase ? StringComparison.OrdinalIgnoreCase : StringComparison.Ordinal));

        public override string ToString() => Name;
    }

    public delegate void BeforePrintEventHandler(object sender, CancelEventArgs e);

    public class XRControlCollection : Collection<XRControl>
    {
        private readonly XRControl owner;

        public XRControlCollection(XRControl owner) { this.owner = owner; }

        public XRControl this[string name] => this.FirstOrDefault(c => c.Name == name);

        public void AddRange(XRControl[] controls)
        {
            foreach (var c in controls) Add(c);
        }

        protected override void InsertItem(int index, XRControl item)
        {
            item.Parent = owner;
            base.InsertItem(index, item);
        }

        protected override void RemoveItem(int index)
        {
            this[index].Parent = null;
            base.RemoveItem(index);
        }
    }

    /// <summary>An expression that sets a property of a control from the data (kept as set).</summary>
    public class ExpressionBinding
    {
        public ExpressionBinding() { }

        public ExpressionBinding(string propertyName, string expression) : this("BeforePrint", propertyName, expression) { }

        public ExpressionBinding(string eventName, string propertyName, string expression)
        {
            EventName = eventName;
            PropertyName = propertyName;
            Expression = expression;
        }

        public string EventName { get; set; }
        public string PropertyName { get; set; }
        public string Expression { get; set; }
    }

    public class XRLabel : XRControl
    {
        public bool Multiline { get; set; }
        public bool WordWrap { get; set; } = true;
        public bool AutoWidth { get; set; }
        public string TextFormatString { get; set; }
        public string XlsxFormatString { get; set; }
        public TextEditOptions EditOptions { get; } = new TextEditOptions();
    }

    public class TextEditOptions
    {
        public bool Enabled { get; set; }
        public bool ReadOnly { get; set; }
        public string ID { get; set; }
    }

    public class CheckEditOptions
    {
        public bool Enabled { get; set; }
        public string ID { get; set; }
        public bool ReadOnly { get; set; }
    }

    public delegate void BindingEventHandler(object sender, BindingEventArgs e);

    public class BindingEventArgs : EventArgs
    {
        public BindingEventArgs(object value) { Value = value; }
        public object Value { get; set; }
    }

    public class XRRichText : XRLabel
    {
        public string Rtf { get; set; }
        public string Html { get; set; }

        public event BindingEventHandler EvaluateBinding;

        internal object RaiseEvaluateBinding(object value)
        {
            if (EvaluateBinding == null) return value;
            var e = new BindingEventArgs(value);
            EvaluateBinding(this, e);
            return e.Value;
        }
    }

    public class XRPictureBox : XRControl
    {
        public XtraPrinting.Drawing.ImageSource ImageSource { get; set; }
        public string ImageUrl { get; set; }
        public bool UseImageMetadata { get; set; } = true;
        public bool UseImageResolution { get; set; } = true;
    }

    public class XRCheckBox : XRControl
    {
        /// <summary>
        /// Checked and CheckState are kept apart, so setting one leaves the other unchanged; in
        /// DevExpress they follow each other.
        /// </summary>
        public bool Checked { get; set; }
        public System.Windows.Forms.CheckState CheckState { get; set; }
        public System.Windows.Forms.CheckState CheckBoxState { get => CheckState; set => CheckState = value; }
        public CheckEditOptions EditOptions { get; } = new CheckEditOptions();
    }

    public class XRShape : XRControl
    {
    }

    public class XRPanel : XRControl
    {
    }

    public class XRPageInfo : XRLabel
    {
        public PageInfo PageInfo { get; set; }
    }

    public class XRTable : XRControl
    {
        /// <summary>
        /// Rows added here neither join Controls nor get a Parent, so AllControls and FindControl
        /// never reach them and a table counts as a text leaf; in DevExpress the rows are the
        /// table's controls.
        /// </summary>
        public XRTableRowCollection Rows { get; } = new XRTableRowCollection();
    }

    public class XRTableRow : XRControl
    {
        public XRTableCellCollection Cells { get; } = new XRTableCellCollection();
    }

    public class XRTableCell : XRLabel
    {
        public double Weight { get; set; } = 1;
    }

    public class XRTableRowCollection : Collection<XRTableRow>
    {
        public void AddRange(XRTableRow[] rows) { foreach (var r in rows) Add(r); }
    }

    public class XRTableCellCollection : Collection<XRTableCell>
    {
        public void AddRange(XRTableCell[] cells) { foreach (var c in cells) Add(c); }
    }
}
