// Stand-in for DevExpress.XtraEditors forms and plain controls (DevExpress isn't served): XtraForm is a
// Form, XtraUserControl a UserControl, LabelControl a Label, SimpleButton a Button, PanelControl a Panel,
// GroupControl a GroupBox, SplitContainerControl a SplitContainer. Appearance settings apply to them.
using System;
using System.ComponentModel;
using System.Drawing;
using System.Text.RegularExpressions;
using System.Windows.Forms;
using DevExpress.LookAndFeel;
using DevExpress.Utils;
using DevExpress.XtraEditors.Controls;

namespace DevExpress.XtraEditors
{
    public class XtraForm : Form
    {
        public XtraForm()
        {
            LookAndFeel = new UserLookAndFeel(this);
        }

        public UserLookAndFeel LookAndFeel { get; }

        public IconOptions IconOptions { get; } = new IconOptions();

        /// <summary>The images the form's HTML templates name (an image collection).</summary>
        public object HtmlImages { get; set; }

        public AppearanceObject Appearance => appearance ?? (appearance = Track(new AppearanceObject()));
        private AppearanceObject appearance;

        private AppearanceObject Track(AppearanceObject a)
        {
            a.Changed += (s, e) => AppearanceApply.To(this, a);
            return a;
        }

        public bool ShowMdiChildCaptionInParentTitle { get; set; }

        /// <summary>When the form is shown relative to its initialisation (kept; WinForms shows it as usual).</summary>
        protected virtual FormShowMode ShowMode => FormShowMode.Default;

        public FormBorderEffect FormBorderEffect { get; set; }

        /// <summary>
        /// Unlike WinForms's DeviceDpi, which follows the monitor the form is on, this is the
        /// screen DPI read once and then cached for the whole process.
        /// </summary>
        public new int DeviceDpi => ScreenDpi.Value;
    }

    public enum FormBorderEffect { Default, None, Shadow, Glow }

    public enum FormShowMode { Default, AfterInitialization, Manual }

    /// <summary>The icon of an XtraForm; an SVG icon isn't drawn.</summary>
    public class IconOptions
    {
        public Icon Icon { get; set; }
        public Image Image { get; set; }
        public Utils.Svg.SvgImage SvgImage { get; set; }
        public Utils.DxImageUri ImageUri { get; set; } = new Utils.DxImageUri();
        public bool ShowIcon { get; set; } = true;
    }

    public class XtraUserControl : UserControl
    {
        public AppearanceObject Appearance => appearance ?? (appearance = AppearanceApply.Track(this));
        private AppearanceObject appearance;

        /// <summary>
        /// Validates the editor that has the focus (its Validating and Validated), as WinForms's ContainerControl.Validate
        /// does for the control losing the focus; Mono's is not implemented.
        /// </summary>
        public new bool Validate()
        {
            for (Control c = Focused(this); c != null && c != this; c = c.Parent)
                if (c is BaseEdit edit)
                    return edit.DoValidate();
            return true;
        }

        private static Control Focused(Control parent)
        {
            foreach (Control c in parent.Controls)
                if (c.Focused || c.ContainsFocus)
                    return c.Focused ? c : Focused(c) ?? c;
            return null;
        }

        public UserLookAndFeel LookAndFeel => lookAndFeel ?? (lookAndFeel = new UserLookAndFeel(this));
        private UserLookAndFeel lookAndFeel;

        public new int DeviceDpi => ScreenDpi.Value;

        /// <summary>Called once, when the control is first loaded (a user control loads once).</summary>
        protected virtual void OnFirstLoad() { }

        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);
            OnFirstLoad();
        }
    }

    /// <summary>
    /// The screen's DPI, which the controls give as their DeviceDpi: Mono's WinForms has no Control.DeviceDpi,
    /// so a caller reading it from a control of this library gets it from here.
    /// </summary>
    internal static class ScreenDpi
    {
        private static int? value;

        public static int Value
        {
            get
            {
                if (value == null)
                    using (var g = Graphics.FromHwnd(IntPtr.Zero))
                        value = (int)Math.Round(g.DpiX);
                return value.Value;
            }
        }
    }

    /// <summary>Puts an appearance's colours and font on a WinForms control.</summary>
    internal static class AppearanceApply
    {
        public static AppearanceObject Track(Control control)
        {
            var a = new AppearanceObject();
            a.Changed += (s, e) => To(control, a);
            return a;
        }

        public static void To(Control control, AppearanceObject a)
        {
            if (a.Options.UseBackColor && !a.BackColor.IsEmpty) control.BackColor = a.BackColor;
            if (a.Options.UseForeColor && !a.ForeColor.IsEmpty) control.ForeColor = a.ForeColor;
            if (a.Options.UseFont && a.Font != null) control.Font = a.Font;
        }

        public static ContentAlignment Alignment(AppearanceObject a)
        {
            HorzAlignment h = a.TextOptions.HAlignment;
            VertAlignment v = a.TextOptions.VAlignment;
            int col = h == HorzAlignment.Center ? 1 : h == HorzAlignment.Far ? 2 : 0;
            int row = v == VertAlignment.Top ? 0 : v == VertAlignment.Bottom ? 2 : 1;
            return (ContentAlignment)(1 << (row * 4 + col));
        }
    }

    /// <summary>A bar that resizes the docked control beside it.</summary>
    public class SplitterControl : Splitter
    {
    }

    public class LabelControl : Label
    {
        public IStyleController StyleController { get; set; }

        public string ToolTip { get; set; }

        public LabelControl()
        {
            AutoSize = true;
            Appearance = AppearanceApply.Track(this);
            Appearance.Changed += (s, e) => TextAlign = AppearanceApply.Alignment(Appearance);
        }

        public AppearanceObject Appearance { get; }

        public LabelAutoSizeMode AutoSizeMode
        {
            get => autoSizeMode;
            set { autoSizeMode = value; AutoSize = value != LabelAutoSizeMode.None; }
        }
        private LabelAutoSizeMode autoSizeMode = LabelAutoSizeMode.Default;

        public bool AllowHtmlString { get; set; }

        public LabelLineStyle LineVisible { get; set; }

        public ImageOptions ImageOptions { get; } = new ImageOptions();

        public ImageAlignToText ImageAlignToText { get; set; }

        public BorderStyles BorderStyle { get; set; }

        public event HyperlinkClickEventHandler HyperlinkClick;

        protected override void OnClick(EventArgs e)
        {
            base.OnClick(e);
            // Unlike DevExpress, which draws the HTML and raises HyperlinkClick only for a click
            // on a link, the stub shows the raw markup. It raises the event for a click anywhere
            // on the label, with the first href in the text.
            Match href = Regex.Match(Text ?? "", "href\\s*=\\s*[\"']?([^\"'>]*)", RegexOptions.IgnoreCase);
            if (AllowHtmlString && href.Success)
                HyperlinkClick?.Invoke(this, new HyperlinkClickEventArgs { Link = href.Groups[1].Value, Text = Text });
        }
    }

    public enum LabelAutoSizeMode { Default, None, Horizontal, Vertical }

    public enum LabelLineStyle { Default, None }

    public class HyperlinkLabelControl : LabelControl
    {
    }

    public class SimpleButton : Button
    {
        public IStyleController StyleController { get; set; }

        /// <summary>A border other than the default draws the button flat.</summary>
        public BorderStyles BorderStyle { get => borderStyle; set { borderStyle = value; FlatStyle = value == BorderStyles.Default ? FlatStyle.Standard : FlatStyle.Flat; } }
        private BorderStyles borderStyle;

        public bool AutoWidthInLayoutControl { get; set; }

        public AppearanceObject AppearanceDisabled { get; } = new AppearanceObject();

        public SimpleButton()
        {
            Appearance = AppearanceApply.Track(this);
            ImageOptions.Changed += (s, e) => Image = ImageOptions.Image;
            ImageOptions.LocationChanged += (s, e) => ImageLocation = ImageOptions.Location;
        }

        private DevExpress.XtraEditors.ViewInfo.BaseStyleControlViewInfo viewInfo;

        /// <summary>The state the button is drawn in.</summary>
        protected DevExpress.XtraEditors.ViewInfo.BaseStyleControlViewInfo ViewInfo => viewInfo ?? (viewInfo = CreateViewInfo());

        protected virtual DevExpress.XtraEditors.ViewInfo.BaseStyleControlViewInfo CreateViewInfo() => new DevExpress.XtraEditors.ViewInfo.SimpleButtonViewInfo(this);

        private void SetState(DevExpress.Utils.Drawing.ObjectState state) => ViewInfo.State = ViewInfo.CalcState(state);

        protected override void OnMouseEnter(EventArgs e) { base.OnMouseEnter(e); SetState(DevExpress.Utils.Drawing.ObjectState.Hot); }

        protected override void OnMouseLeave(EventArgs e) { base.OnMouseLeave(e); SetState(DevExpress.Utils.Drawing.ObjectState.Normal); }

        protected override void OnMouseDown(MouseEventArgs e) { base.OnMouseDown(e); SetState(DevExpress.Utils.Drawing.ObjectState.Pressed); }

        protected override void OnMouseUp(MouseEventArgs e) { base.OnMouseUp(e); SetState(DevExpress.Utils.Drawing.ObjectState.Hot); }

        public new AppearanceObject Appearance { get; }

        public SimpleButtonImageOptions ImageOptions { get; } = new SimpleButtonImageOptions();

        private ImageLocation imageLocation;

        /// <summary>Light draws the button flat, without its border until the mouse is over it.</summary>
        public DevExpress.XtraEditors.Controls.PaintStyles PaintStyle
        {
            get => FlatStyle == FlatStyle.Flat ? DevExpress.XtraEditors.Controls.PaintStyles.Light : DevExpress.XtraEditors.Controls.PaintStyles.Default;
            set
            {
                FlatStyle = value == DevExpress.XtraEditors.Controls.PaintStyles.Light ? FlatStyle.Flat : FlatStyle.Standard;
                FlatAppearance.BorderSize = value == DevExpress.XtraEditors.Controls.PaintStyles.Light ? 0 : 1;
            }
        }

        /// <summary>Where the image stands beside the text.</summary>
        public ImageLocation ImageLocation
        {
            get => imageLocation;
            set
            {
                imageLocation = value;
                switch (value)
                {
                    case ImageLocation.MiddleRight: case ImageLocation.TopRight: case ImageLocation.BottomRight: TextImageRelation = TextImageRelation.TextBeforeImage; break;
                    case ImageLocation.TopCenter: TextImageRelation = TextImageRelation.ImageAboveText; break;
                    case ImageLocation.BottomCenter: TextImageRelation = TextImageRelation.TextAboveImage; break;
                    case ImageLocation.MiddleCenter: TextImageRelation = TextImageRelation.Overlay; break;
                    default: TextImageRelation = TextImageRelation.ImageBeforeText; break;
                }
            }
        }

        public new Image Image
        {
            get => base.Image;
            set { base.Image = value; if (value != null) TextImageRelation = TextImageRelation.ImageBeforeText; }
        }

        public bool AllowFocus { get => TabStop; set => TabStop = value; }

        public DefaultBoolean AllowGlyphSkinning { get; set; }

        public bool AllowHtmlDraw { get; set; }

        public DevExpress.LookAndFeel.UserLookAndFeel LookAndFeel => lookAndFeel ?? (lookAndFeel = new UserLookAndFeel(this));
        private UserLookAndFeel lookAndFeel;

        public DevExpress.Utils.Menu.IDXDropDownControl DropDownControl { get; set; }

        public BorderStyles ButtonStyle { get; set; }

        public DefaultBoolean ShowFocusRectangle { get; set; }
    }

    public class SimpleButtonImageOptions : ImageOptions
    {
        internal event EventHandler Changed;

        private ImageLocation location;

        /// <summary>Where the image stands beside the text (the button takes it as its ImageLocation).</summary>
        public new ImageLocation Location
        {
            get => location;
            set { location = value; LocationChanged?.Invoke(this, EventArgs.Empty); }
        }

        internal event EventHandler LocationChanged;

        public new Image Image
        {
            get => base.Image;
            set { base.Image = value; Changed?.Invoke(this, EventArgs.Empty); }
        }
    }

    public class CheckButton : SimpleButton
    {
        private bool isChecked;

        public bool Checked
        {
            get => isChecked;
            set
            {
                if (isChecked == value) return;
                isChecked = value;
                FlatStyle = value ? FlatStyle.Flat : FlatStyle.Standard;
                CheckedChanged?.Invoke(this, EventArgs.Empty);
            }
        }

        public int GroupIndex { get; set; } = -1;

        public event EventHandler CheckedChanged;

        protected override void OnClick(EventArgs e)
        {
            // A button with a GroupIndex stays checked when clicked. Unlike DevExpress, the stub
            // does not uncheck the other buttons of the same group.
            Checked = GroupIndex >= 0 || !Checked;
            base.OnClick(e);
        }
    }

    public class PanelControl : Panel, System.ComponentModel.ISupportInitialize
    {
        /// <summary>Designer code brackets its settings with these; the stand-in needs no deferral.</summary>
        public void BeginInit() { }

        public void EndInit() { }

        public PanelControl()
        {
            Appearance = AppearanceApply.Track(this);
        }

        public AppearanceObject Appearance { get; }

        public new BorderStyles BorderStyle
        {
            get => borderStyle;
            set { borderStyle = value; base.BorderStyle = value == BorderStyles.NoBorder ? System.Windows.Forms.BorderStyle.None : System.Windows.Forms.BorderStyle.FixedSingle; }
        }
        private BorderStyles borderStyle;

        public UserLookAndFeel LookAndFeel => lookAndFeel ?? (lookAndFeel = new UserLookAndFeel(this));
        private UserLookAndFeel lookAndFeel;
    }

    public class GroupControl : GroupBox, System.ComponentModel.ISupportInitialize
    {
        /// <summary>Designer code brackets its settings with these; the stand-in needs no deferral.</summary>
        public void BeginInit() { }

        public void EndInit() { }

        public GroupControl()
        {
            Appearance = AppearanceApply.Track(this);
        }

        public AppearanceObject Appearance { get; }

        public AppearanceObject AppearanceCaption { get; } = new AppearanceObject();

        public bool ShowCaption
        {
            get => showCaption;
            set { showCaption = value; base.Text = value ? caption : ""; }
        }
        private bool showCaption = true;

        public override string Text
        {
            get => caption;
            set { caption = value; base.Text = showCaption ? value : ""; }
        }
        private string caption = "";

        public BorderStyles BorderStyle { get; set; }

        public GroupElementLocation CaptionLocation { get; set; }
    }

    public enum GroupElementLocation { Default, Top, Bottom, Left, Right }

    public class XtraScrollableControl : Panel
    {
        public XtraScrollableControl()
        {
            AutoScroll = true;
        }

        public AppearanceObject Appearance => appearance ?? (appearance = AppearanceApply.Track(this));
        private AppearanceObject appearance;
    }

    public enum SplitFixedPanel { Panel1, Panel2, None }

    public enum SplitPanelVisibility { Both, Panel1, Panel2 }

    public class SplitGroupPanel : Panel, System.ComponentModel.ISupportInitialize
    {
        /// <summary>Designer code brackets its settings with these; the stand-in needs no deferral.</summary>
        public void BeginInit() { }

        public void EndInit() { }

        public int MinSize { get; set; }

        public Utils.Locations CaptionLocation { get; set; }

        public string Text2 { get; set; }

        public bool ShowCaption { get; set; }
    }

    public class SplitContainerControl : Control, System.ComponentModel.ISupportInitialize
    {
        /// <summary>Designer code brackets its settings with these; the stand-in needs no deferral.</summary>
        public void BeginInit() { }

        public void EndInit() { }

        public event SplitGroupPanelCollapsedEventHandler SplitGroupPanelCollapsed;

        /// <summary>Raised while the splitter is dragged; cancelling keeps it where it was.</summary>
        public event SplitMovingEventHandler SplitterMoving;

        /// <summary>Raised after the splitter has moved.</summary>
        public event EventHandler SplitterMoved;

        private readonly SplitContainer split = new SplitContainer { Dock = DockStyle.Fill };

        public SplitContainerControl()
        {
            Panel1 = new SplitGroupPanel { Dock = DockStyle.Fill };
            Panel2 = new SplitGroupPanel { Dock = DockStyle.Fill };
            split.Panel1.Controls.Add(Panel1);
            split.Panel2.Controls.Add(Panel2);
            Controls.Add(split);
            split.SizeChanged += (s, e) => Apply();
            split.SplitterMoved += (s, e) => { SplitterPositionChanged?.Invoke(this, EventArgs.Empty); SplitterMoved?.Invoke(this, EventArgs.Empty); };
            split.SplitterMoving += (s, e) =>
            {
                var args = new SplitMovingEventArgs(Horizontal ? e.SplitX : e.SplitY);
                SplitterMoving?.Invoke(this, args);
                e.Cancel = args.Cancel;
            };
        }

        public SplitGroupPanel Panel1 { get; }

        public SplitGroupPanel Panel2 { get; }

        public bool Horizontal
        {
            get => split.Orientation == Orientation.Vertical;
            set => split.Orientation = value ? Orientation.Vertical : Orientation.Horizontal;
        }

        // The size of the fixed panel (Panel2 when it is the fixed one); a position set before the control has its size is
        // kept until the split is large enough for it.
        private int wanted;

        private int Length => Horizontal ? split.Width : split.Height;

        public int SplitterPosition
        {
            get => FixedPanel == SplitFixedPanel.Panel2 ? Length - split.SplitterDistance - split.SplitterWidth : split.SplitterDistance;
            set { wanted = value; Apply(); }
        }

        private void Apply()
        {
            if (wanted > 0 && Length > wanted + split.Panel1MinSize + split.Panel2MinSize + split.SplitterWidth)
                try { split.SplitterDistance = FixedPanel == SplitFixedPanel.Panel2 ? Length - wanted - split.SplitterWidth : wanted; wanted = 0; } catch (InvalidOperationException) { }
        }

        public SplitFixedPanel FixedPanel
        {
            get => split.FixedPanel == System.Windows.Forms.FixedPanel.Panel1 ? SplitFixedPanel.Panel1 : split.FixedPanel == System.Windows.Forms.FixedPanel.Panel2 ? SplitFixedPanel.Panel2 : SplitFixedPanel.None;
            set => split.FixedPanel = value == SplitFixedPanel.Panel1 ? System.Windows.Forms.FixedPanel.Panel1 : value == SplitFixedPanel.Panel2 ? System.Windows.Forms.FixedPanel.Panel2 : System.Windows.Forms.FixedPanel.None;
        }

        public SplitPanelVisibility PanelVisibility
        {
            get => split.Panel1Collapsed ? SplitPanelVisibility.Panel2 : split.Panel2Collapsed ? SplitPanelVisibility.Panel1 : SplitPanelVisibility.Both;
            set { split.Panel1Collapsed = value == SplitPanelVisibility.Panel2; split.Panel2Collapsed = value == SplitPanelVisibility.Panel1; }
        }

        public bool Collapsed
        {
            get => split.Panel1Collapsed || split.Panel2Collapsed;
            set
            {
                bool was = Collapsed;
                split.Panel1Collapsed = value && FixedPanel == SplitFixedPanel.Panel1 || value && FixedPanel != SplitFixedPanel.Panel2;
                if (was != Collapsed)
                    SplitGroupPanelCollapsed?.Invoke(this, new SplitGroupPanelCollapsedEventArgs(split.Panel1Collapsed ? Panel1 : Panel2, Collapsed));
            }
        }

        public event EventHandler SplitterPositionChanged;
    }
}
