// Stand-in for the DevExpress types Torravio.Win's grid (AXGridView, AXGridColumn, AXGridControl) names
// besides the grid itself (DevExpress isn't served): rich text and sparkline repository items, conditional
// formatting appearances, tooltip items, filter-popup view models and form parts, SVG palette colours, the
// XML serializer of settings, the auto-filter parse result.
using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using System.Xml.Linq;

namespace DevExpress.XtraEditors.Repository
{
    /// <summary>The settings of a rich text editor.</summary>
    public class RepositoryItemRichTextEdit : RepositoryItem
    {
        public int MaxHeight { get; set; }

        public DevExpress.XtraRichEdit.DocumentFormat DocumentFormat { get; set; }

        public RichEditScrollbarOptions OptionsVerticalScrollbar { get; } = new RichEditScrollbarOptions();

        public RichEditImportOptions OptionsImport { get; } = new RichEditImportOptions();
    }

    public class RichEditScrollbarOptions
    {
        public DevExpress.XtraRichEdit.RichEditScrollbarVisibility Visibility { get; set; }
    }

    public class RichEditImportOptions
    {
        public HtmlImportOptions Html { get; } = new HtmlImportOptions();
    }

    public class HtmlImportOptions
    {
        public bool AutoDetectEncoding { get; set; } = true;

        public System.Text.Encoding Encoding { get; set; }
    }

    /// <summary>The settings of a sparkline cell; View is the kind of chart.</summary>
    public class RepositoryItemSparklineEdit : RepositoryItem
    {
        public DevExpress.Sparkline.SparklineViewBase View { get; set; }
    }
}

namespace DevExpress.Sparkline
{
    public abstract class SparklineViewBase { }

    public class BarSparklineView : SparklineViewBase { }
}

namespace DevExpress.XtraEditors
{
    /// <summary>A format rule that gives the cells it holds for an appearance, its own or a predefined one by name.</summary>
    public class FormatConditionRuleAppearanceBase
    {
        public string PredefinedName { get; set; }

        public Utils.AppearanceObject Appearance { get; } = new Utils.AppearanceObject();
    }

    /// <summary>A format rule whose cells are those for which its criteria expression holds (e.g. "Not IsNullOrEmpty([Absence])").</summary>
    public class FormatConditionRuleExpression : FormatConditionRuleAppearanceBase
    {
        public string Expression { get; set; }
    }

    public class FormatPredefinedAppearance
    {
        public FormatPredefinedAppearance(string name, Color back, Color fore)
        {
            Name = name;
            Appearance.BackColor = back;
            Appearance.ForeColor = fore;
        }

        public string Name { get; }

        public Utils.AppearanceObject Appearance { get; } = new Utils.AppearanceObject();
    }

    /// <summary>The predefined cell appearances by name ("Red Fill, Red Text", "Green Fill"...).</summary>
    public class FormatPredefinedAppearances
    {
        public static FormatPredefinedAppearances Default { get; } = new FormatPredefinedAppearances();

        private static readonly Dictionary<string, (Color back, Color fore)> known = new Dictionary<string, (Color, Color)>
        {
            ["Red Fill, Red Text"] = (Color.FromArgb(255, 199, 206), Color.FromArgb(156, 0, 6)),
            ["Green Fill, Green Text"] = (Color.FromArgb(198, 239, 206), Color.FromArgb(0, 97, 0)),
            ["Yellow Fill, Yellow Text"] = (Color.FromArgb(255, 235, 156), Color.FromArgb(156, 101, 0)),
            ["Red Fill"] = (Color.FromArgb(255, 199, 206), Color.Empty),
            ["Green Fill"] = (Color.FromArgb(198, 239, 206), Color.Empty),
            ["Yellow Fill"] = (Color.FromArgb(255, 235, 156), Color.Empty),
            ["Red Text"] = (Color.Empty, Color.FromArgb(156, 0, 6)),
            ["Green Text"] = (Color.Empty, Color.FromArgb(0, 97, 0)),
            ["Bold Text"] = (Color.Empty, Color.Empty),
        };

        /// <summary>The appearance of the name, or null for a name not known.</summary>
        public FormatPredefinedAppearance Find(LookAndFeel.UserLookAndFeel lookAndFeel, string name) =>
            name != null && known.TryGetValue(name, out var c) ? new FormatPredefinedAppearance(name, c.back, c.fore) : null;
    }

    /// <summary>What an auto-filter row's text was read as.</summary>
    public interface IAutoFilterParseResult<TColumn>
    {
    }
}

namespace DevExpress.XtraEditors.Controls
{
    public class CustomItemDisplayTextEventArgs : EventArgs
    {
        public CustomItemDisplayTextEventArgs(object item, object value, string displayText)
        {
            Item = item; Value = value; DisplayText = displayText;
        }

        public object Item { get; }
        public object Value { get; }
        public string DisplayText { get; set; }
    }
}

namespace DevExpress.XtraGrid.Columns
{
    public enum ColumnAutoFilterCondition { Default, Like, Equals, Contains, BeginsWith }
}

namespace DevExpress.Utils
{
    /// <summary>An item of a super tooltip showing an image or text.</summary>
    public class ToolTipItem
    {
        public Image Image { get => ImageOptions.Image; set => ImageOptions.Image = value; }
        public ImageOptions ImageOptions { get; } = new ImageOptions();
        public string Text { get; set; }

        public override string ToString() => Text ?? "";
    }

    public class ToolTipTitleItem : ToolTipItem
    {
    }
}

namespace DevExpress.Utils.Filtering.Internal
{
    /// <summary>The values checked in a filter popup.</summary>
    public interface ICollectionValueViewModel<T>
    {
        IEnumerable<T> Values { get; }
    }

    public class CollectionValueBox<T> : ICollectionValueViewModel<T>
    {
        public IEnumerable<T> Values { get; set; }
    }

    /// <summary>The window of a column's Excel-style filter popup, and its parts.</summary>
    public class ExcelFilterPopupContainerForm : Form
    {
        private int updateCount;

        public void BeginUpdate() { if (updateCount++ == 0) SuspendLayout(); }

        public void EndUpdate() { if (updateCount > 0 && --updateCount == 0) ResumeLayout(true); }
    }

    public class ExcelFilterTabControl : TabControl { }

    public class ExcelFilterTabPage : TabPage { }

    public class ExcelFilterContainerControl : Panel { }
}

namespace DevExpress.XtraLayout.Filtering.Templates
{
    public class LayoutTemplateSelectorContainer : Panel { }
}

namespace DevExpress.XtraLayout.Filtering.Templates.Range
{
    public class DefaultTemplate : UserControl { }
}

namespace DevExpress.XtraLayout.Filtering.Templates.DateTimeRange
{
    public class DateTreeTemplate : UserControl { }
}

namespace DevExpress.XtraLayout.Filtering.Templates.Lookup
{
    public class SearchListTemplate : UserControl { }
}

namespace DevExpress.Utils.Svg
{
    /// <summary>A named colour of an SVG palette.</summary>
    public class SvgColor
    {
        public SvgColor(string name, Color value)
        {
            Name = name; Value = value;
        }

        public string Name { get; }
        public Color Value { get; }
    }
}

namespace DevExpress.Utils.Serializing
{
    /// <summary>Writes an object's public settings (values of simple types) as XML.</summary>
    public class XmlXtraSerializer
    {
        public void SerializeObject(object obj, Stream stream, string appName)
        {
            var root = new XElement(appName ?? "root");
            if (obj != null)
            {
                foreach (PropertyInfo p in obj.GetType().GetProperties(BindingFlags.Public | BindingFlags.Instance))
                {
                    if (!p.CanRead || p.GetIndexParameters().Length > 0)
                        continue;
                    Type t = Nullable.GetUnderlyingType(p.PropertyType) ?? p.PropertyType;
                    if (!(t.IsPrimitive || t.IsEnum || t == typeof(string) || t == typeof(decimal) || t == typeof(DateTime) || t == typeof(Color)))
                        continue;
                    object value = p.GetValue(obj);
                    if (value != null)
                        root.Add(new XElement("property", new XAttribute("name", p.Name), value is Color c ? ColorTranslator.ToHtml(c) : Convert.ToString(value, System.Globalization.CultureInfo.InvariantCulture)));
                }
            }
            root.Save(stream);
        }
    }
}

namespace DevExpress.Utils.Layout
{
    public enum StackPanelLayoutDirection { LeftToRight, RightToLeft, TopDown, BottomUp }

    /// <summary>A panel placing its controls one after another in its direction.</summary>
    public class StackPanel : FlowLayoutPanel, System.ComponentModel.ISupportInitialize
    {
        /// <summary>Designer code brackets its settings with these; the stand-in needs no deferral.</summary>
        public void BeginInit() { }

        public void EndInit() { }

        private StackPanelLayoutDirection direction;

        public StackPanel()
        {
            WrapContents = false;
        }

        /// <summary>The size the panel needs for its controls.</summary>
        public System.Drawing.Size CalcBestSize() => PreferredSize;

        public new XtraEditors.Controls.BorderStyles BorderStyle
        {
            get => base.BorderStyle == System.Windows.Forms.BorderStyle.None ? XtraEditors.Controls.BorderStyles.NoBorder : XtraEditors.Controls.BorderStyles.Simple;
            set => base.BorderStyle = value == XtraEditors.Controls.BorderStyles.NoBorder ? System.Windows.Forms.BorderStyle.None : System.Windows.Forms.BorderStyle.FixedSingle;
        }

        public StackPanelLayoutDirection LayoutDirection
        {
            get => direction;
            set
            {
                direction = value;
                FlowDirection = value == StackPanelLayoutDirection.TopDown ? FlowDirection.TopDown
                    : value == StackPanelLayoutDirection.BottomUp ? FlowDirection.BottomUp
                    : value == StackPanelLayoutDirection.RightToLeft ? FlowDirection.RightToLeft : FlowDirection.LeftToRight;
            }
        }
    }
}

namespace DevExpress.XtraEditors.Controls
{
    public enum PaintStyles { Default, Light }
}

namespace DevExpress.XtraRichEdit
{
    public enum RichEditScrollbarVisibility { Auto, Visible, Hidden }
}

namespace DevExpress.Utils.Paint
{
    /// <summary>Draws text and shapes for custom-drawn cells: plain GDI+ here, with nothing of its own to free.</summary>
    public class XPaint : IDisposable
    {
        public void Dispose() { }
    }
}

namespace DevExpress.XtraEditors
{
    /// <summary>A scroll bar of an editor or list; its UI mode sets how wide and how shown it is.</summary>
    public class ScrollBarBase : Control
    {
        public ScrollUIMode UIMode { get; set; }

        /// <summary>Puts the scroll bar (if any) into the mode.</summary>
        public static void ApplyUIMode(ScrollBarBase scrollBar, ScrollUIMode mode)
        {
            if (scrollBar != null)
                scrollBar.UIMode = mode;
        }
    }

    public class VScrollBarBase : ScrollBarBase { }

    public class HScrollBarBase : ScrollBarBase { }
}

namespace DevExpress.XtraEditors
{
    public enum FormatConditionValueType { Automatic, Number, Percent }

    /// <summary>A format rule drawing a bar in proportion to the value between Minimum and Maximum; kept as set (the stand-in's grid draws no rules).</summary>
    public class FormatConditionRuleDataBar : FormatConditionRuleAppearanceBase
    {
        public Utils.DefaultBoolean AllowAnimation { get; set; }
        public decimal Maximum { get; set; }
        public FormatConditionValueType MinimumType { get; set; }
        public FormatConditionValueType MaximumType { get; set; }
        public bool ShowBarOnly { get; set; }
    }
}

namespace DevExpress.Data
{
    /// <summary>Hands a list to a grid for display, with the properties it shows; kept as set.</summary>
    public class RealTimeSource : System.ComponentModel.Component
    {
        public string DisplayableProperties { get; set; }
    }
}

namespace DevExpress.Data.Mask
{
    /// <summary>The mask kind of a time-span editor, named in MaskSettings.</summary>
    public class TimeSpanMaskManager
    {
    }

    /// <summary>The mask kind of a numeric editor, named in MaskSettings.</summary>
    public class NumericMaskManager
    {
    }
}
