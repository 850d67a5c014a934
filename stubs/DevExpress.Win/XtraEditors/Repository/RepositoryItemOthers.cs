// Stand-in for the DevExpress.XtraEditors.Repository items of check, radio, picture, track bar, progress,
// hyperlink, colour and calculator editors (DevExpress isn't served).
using System;
using System.Drawing;
using System.Windows.Forms;
using DevExpress.Utils;
using DevExpress.XtraEditors.Controls;

namespace DevExpress.XtraEditors.Repository
{
    public class RepositoryItemCheckEdit : RepositoryItem
    {
        /// <summary>
        /// In this class only Caption calls Changed() when set; AutoWidth, AllowGrayed and the
        /// other properties just store the value, while DevExpress properties notify the owning
        /// editors when they are set.
        /// </summary>
        public bool AutoWidth { get; set; }

        private string caption = "";

        public string Caption { get => caption; set { caption = value; Changed(); } }

        public CheckBoxOptions CheckBoxOptions { get; } = new CheckBoxOptions();

        public int RadioGroupIndex { get; set; } = -1;

        public HorzAlignment GlyphAlignment { get; set; }

        public bool AllowGrayed { get; set; }

        public object ValueChecked { get; set; } = true;

        public object ValueUnchecked { get; set; } = false;

        public event EventHandler CheckedChanged;

        internal void RaiseCheckedChanged(BaseEdit editor) => CheckedChanged?.Invoke(editor, EventArgs.Empty);

        /// <summary>A click on the link of the caption (its href).</summary>
        public event DevExpress.Utils.HyperlinkClickEventHandler HyperlinkClick;

        internal void RaiseHyperlinkClick(BaseEdit editor)
        {
            var href = System.Text.RegularExpressions.Regex.Match(Caption ?? "", "href\\s*=\\s*[\"']?([^\"'>]*)", System.Text.RegularExpressions.RegexOptions.IgnoreCase);
            if (href.Success)
                HyperlinkClick?.Invoke(editor, new DevExpress.Utils.HyperlinkClickEventArgs { Link = href.Groups[1].Value, Text = Caption });
        }

        /// <summary>
        /// Copies only the caption, AllowGrayed and the check box style, and adds the source's
        /// CheckedChanged handlers. ValueChecked, ValueUnchecked, RadioGroupIndex, GlyphAlignment
        /// and AutoWidth keep their own values, unlike DevExpress, whose Assign copies these
        /// settings too.
        /// </summary>
        public override void Assign(RepositoryItem item)
        {
            base.Assign(item);
            if (item is RepositoryItemCheckEdit source)
            {
                caption = source.caption; AllowGrayed = source.AllowGrayed;
                CheckBoxOptions.Style = source.CheckBoxOptions.Style;
                CheckedChanged += source.CheckedChanged;
            }
        }
    }

    public class RepositoryItemToggleSwitch : RepositoryItemCheckEdit
    {
        /// <summary>Whether the switch shows its on/off text.</summary>
        public bool ShowText { get; set; }

        public string OnText { get; set; }
        public string OffText { get; set; }
    }

    public class RepositoryItemRadioGroup : RepositoryItem
    {
        public RadioGroupItemCollection Items { get; } = new RadioGroupItemCollection();

        public int Columns { get; set; }

        public RadioGroupItemsLayout ItemsLayout { get; set; }

        public int ColumnIndent { get; set; }

        public override string GetDisplayText(object editValue)
        {
            int i = Items.GetItemIndexByValue(editValue);
            return i >= 0 ? Items[i].Description : base.GetDisplayText(editValue);
        }
    }

    public class RepositoryItemPictureEdit : RepositoryItem
    {
        public System.Drawing.Size SvgImageSize { get; set; }

        public PictureSizeMode SizeMode { get; set; }

        public bool ShowMenu { get; set; } = true;

        public ImageOptions InitialImageOptions { get; } = new ImageOptions();
    }

    public class RepositoryItemTrackBar : RepositoryItem
    {
        public int Minimum { get; set; }
        public int Maximum { get; set; } = 10;
        public int TickFrequency { get; set; } = 1;
        public int SmallChange { get; set; } = 1;
        public int LargeChange { get; set; } = 5;
        public bool ShowLabels { get; set; }
        public bool ShowValueToolTip { get; set; }
        public Orientation Orientation { get; set; }
        public TickStyle TickStyle { get; set; } = TickStyle.BottomRight;
    }

    public class RepositoryItemProgressBar : RepositoryItem
    {
        public bool PercentView { get; set; } = true;

        public int Minimum { get; set; }
        public int Maximum { get; set; } = 100;
        public int Step { get; set; } = 10;
        public bool ShowTitle { get; set; }
    }

    public class RepositoryItemMarqueeProgressBar : RepositoryItemProgressBar
    {
        private bool stopped;

        public bool Stopped { get => stopped; set { stopped = value; Changed(); } }

        public int MarqueeAnimationSpeed { get; set; } = 100;
    }

    public class RepositoryItemHyperLinkEdit : RepositoryItemButtonEdit
    {
        public RepositoryItemHyperLinkEdit()
        {
            Buttons.Clear();
        }

        public string Caption { get; set; }

        public bool SingleClick { get; set; }

        /// <summary>Whether a click beside the link text opens the link too.</summary>
        public bool StartLinkOnClickingEmptySpace { get; set; } = true;

        public event OpenLinkEventHandler OpenLink;

        internal void RaiseOpenLink(BaseEdit editor, OpenLinkEventArgs e) => OpenLink?.Invoke(editor, e);
    }

    public class RepositoryItemColorEdit : RepositoryItemButtonEdit
    {
        public Color AutomaticColor { get; set; }

        /// <summary>The edit value is the colour's ARGB number instead of a Color.</summary>
        public bool StoreColorAsInteger { get; set; }
    }

    public class RepositoryItemCalcEdit : RepositoryItemButtonEdit
    {
        public int Precision { get; set; } = 6;
    }
}

namespace DevExpress.XtraEditors.Controls
{
    public enum PictureSizeMode { Clip, Stretch, Zoom, StretchHorizontal, StretchVertical, Squeeze }

    public enum CheckBoxStyle { Default, CheckBox, Radio, Custom, SvgCheckBox1, SvgCheckBox2, SvgCheckBox3, SvgRadio1, SvgRadio2, SvgStar1, SvgStar2, SvgFlag1, SvgFlag2, SvgHeart1, SvgHeart2, SvgThumbsUp1, SvgToggle1, SvgLock1, SvgLock2 }

    public class CheckBoxOptions
    {
        public CheckBoxStyle Style { get; set; }
    }

    public class OpenLinkEventArgs : EventArgs
    {
        public OpenLinkEventArgs(object editValue) => EditValue = editValue;

        public object EditValue { get; set; }
        public bool Handled { get; set; }
    }

    public delegate void OpenLinkEventHandler(object sender, OpenLinkEventArgs e);
}
