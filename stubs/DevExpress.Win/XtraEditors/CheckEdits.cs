// Stand-in for DevExpress.XtraEditors CheckEdit, ToggleSwitch, RadioGroup, PictureEdit, TrackBarControl,
// progress bars, HyperLinkEdit, ColorEdit and CalcEdit (DevExpress isn't served): each on the nearest
// WinForms control (CheckBox, RadioButtons, PictureBox, TrackBar, ProgressBar, LinkLabel, TextBox).
using System;
using System.Diagnostics;
using System.Drawing;
using System.Globalization;
using System.IO;
using System.Windows.Forms;
using DevExpress.XtraEditors.Controls;
using DevExpress.XtraEditors.Repository;

namespace DevExpress.XtraEditors
{
    public class CheckEdit : BaseEdit
    {
        private bool showing;

        public CheckEdit()
        {
            InnerControl = new CheckBox { AutoSize = false };
            Box.CheckStateChanged += (s, e) =>
            {
                if (showing) return;
                SetValueFromInput(Box.CheckState == CheckState.Indeterminate ? null : (object)Box.Checked);
            };
            base.EditValue = false;
            // A click on the caption (past the check glyph) is a click on the caption's link, if it has one.
            Box.MouseUp += (s, e) => { if (e.X > 18) Properties.RaiseHyperlinkClick(this); };
        }

        private CheckBox Box => (CheckBox)InnerControl;

        public new RepositoryItemCheckEdit Properties => (RepositoryItemCheckEdit)base.Properties;

        public override string EditorTypeName => "CheckEdit";

        public bool Checked
        {
            get => EditValue is bool b && b;
            set => EditValue = value;
        }

        public CheckState CheckState
        {
            get => EditValue is bool b ? (b ? CheckState.Checked : CheckState.Unchecked) : CheckState.Indeterminate;
            set => EditValue = value == CheckState.Indeterminate ? null : (object)(value == CheckState.Checked);
        }

        public event EventHandler CheckedChanged;

        public event EventHandler CheckStateChanged;

        protected override void OnEditValueChanged()
        {
            base.OnEditValueChanged();
            CheckedChanged?.Invoke(this, EventArgs.Empty);
            CheckStateChanged?.Invoke(this, EventArgs.Empty);
            Properties.RaiseCheckedChanged(this);
        }

        public override object EditValue
        {
            get => base.EditValue;
            set
            {
                // Unlike DevExpress, whose EditValue keeps the object that was set (such as
                // ValueChecked) and compares it with ValueChecked and ValueUnchecked, this stub
                // turns a value that is not a bool into true or false. Reading EditValue back
                // gives that bool, not the object that was set.
                if (value != null && !(value is bool))
                    value = Properties.ValueChecked != null && Equals(value, Properties.ValueChecked) || value is string s && bool.TryParse(s, out bool b) && b || value is IConvertible && !(value is string) && Convert.ToBoolean(value);
                base.EditValue = value;
            }
        }

        // A control's text is never null (WinForms makes it empty), so the window can be created.
        public override string Text
        {
            get => Properties.Caption ?? "";
            set => Properties.Caption = value;
        }

        protected override void ShowValue(object value)
        {
            showing = true;
            try
            {
                Box.ThreeState = value == null || Properties.AllowGrayed;
                Box.CheckState = value is bool b ? (b ? CheckState.Checked : CheckState.Unchecked) : CheckState.Indeterminate;
            }
            finally { showing = false; }
        }

        protected internal override void ApplyProperties()
        {
            base.ApplyProperties();
            Box.Text = Properties.Caption;
            Box.Enabled = !Properties.ReadOnly;
            Box.Appearance = Properties.CheckBoxOptions.Style == DevExpress.XtraEditors.Controls.CheckBoxStyle.SvgToggle1 ? Appearance.Button : Appearance.Normal;
        }
    }

    public class ToggleSwitch : CheckEdit
    {
        public new RepositoryItemToggleSwitch Properties => (RepositoryItemToggleSwitch)base.Properties;

        public override string EditorTypeName => "ToggleSwitch";

        public bool IsOn
        {
            get => Checked;
            set => Checked = value;
        }

        public event EventHandler Toggled;

        protected override void OnEditValueChanged()
        {
            base.OnEditValueChanged();
            Toggled?.Invoke(this, EventArgs.Empty);
        }
    }

    public class RadioGroup : BaseEdit
    {
        private bool showing;

        public RadioGroup()
        {
            InnerControl = new FlowLayoutPanel { FlowDirection = FlowDirection.LeftToRight, WrapContents = true };
            Properties.Items.CollectionChanged += (s, e) => FillItems();
        }

        private FlowLayoutPanel Panel => (FlowLayoutPanel)InnerControl;

        public new RepositoryItemRadioGroup Properties => (RepositoryItemRadioGroup)base.Properties;

        public override string EditorTypeName => "RadioGroup";

        public int SelectedIndex
        {
            get => Properties.Items.GetItemIndexByValue(EditValue);
            set => EditValue = value >= 0 && value < Properties.Items.Count ? Properties.Items[value].Value : null;
        }

        public event EventHandler SelectedIndexChanged;

        /// <summary>Where the item's radio button is, in the group's coordinates (empty for no such item).</summary>
        public Rectangle GetItemRectangle(int index)
        {
            if (index < 0 || index >= Panel.Controls.Count) return Rectangle.Empty;
            Control radio = Panel.Controls[index];
            return RectangleToClient(radio.RectangleToScreen(radio.ClientRectangle));
        }

        protected override void OnEditValueChanged()
        {
            base.OnEditValueChanged();
            SelectedIndexChanged?.Invoke(this, EventArgs.Empty);
        }

        private void FillItems()
        {
            Panel.Controls.Clear();
            foreach (RadioGroupItem item in Properties.Items)
            {
                RadioGroupItem i = item;
                var radio = new RadioButton { Text = i.Description, Enabled = i.Enabled && !Properties.ReadOnly, AutoSize = true, Tag = i };
                radio.CheckedChanged += (s, e) => { if (!showing && radio.Checked) SetValueFromInput(i.Value); };
                Panel.Controls.Add(radio);
            }
            UpdateInner();
        }

        protected override void ShowValue(object value)
        {
            showing = true;
            try
            {
                foreach (Control c in Panel.Controls)
                    if (c is RadioButton r)
                        r.Checked = Equals(((RadioGroupItem)r.Tag).Value, value);
            }
            finally { showing = false; }
        }

        protected internal override void ApplyProperties()
        {
            base.ApplyProperties();
            if (Panel.Controls.Count != Properties.Items.Count)
                FillItems();
        }
    }

    public class PictureEdit : BaseEdit
    {
        public PictureEdit()
        {
            InnerControl = new PictureBox { SizeMode = PictureBoxSizeMode.Zoom };
        }

        private PictureBox Box => (PictureBox)InnerControl;

        public new RepositoryItemPictureEdit Properties => (RepositoryItemPictureEdit)base.Properties;

        public override string EditorTypeName => "PictureEdit";

        public Image Image
        {
            get => Box.Image;
            set => EditValue = value;
        }

        protected override void ShowValue(object value)
        {
            if (value is Image image)
                Box.Image = image;
            else if (value is byte[] bytes && bytes.Length > 0)
                Box.Image = Image.FromStream(new MemoryStream(bytes));
            else
                Box.Image = null;
        }

        protected internal override void ApplyProperties()
        {
            base.ApplyProperties();
            Box.SizeMode = Properties.SizeMode == PictureSizeMode.Clip ? PictureBoxSizeMode.Normal
                : Properties.SizeMode == PictureSizeMode.Stretch ? PictureBoxSizeMode.StretchImage : PictureBoxSizeMode.Zoom;
        }
    }

    public class TrackBarControl : BaseEdit
    {
        public TrackBarControl()
        {
            InnerControl = new TrackBar { TickStyle = TickStyle.BottomRight };
            Bar.ValueChanged += (s, e) => SetValueFromInput(Bar.Value);
            base.EditValue = 0;
        }

        private TrackBar Bar => (TrackBar)InnerControl;

        public new RepositoryItemTrackBar Properties => (RepositoryItemTrackBar)base.Properties;

        public override string EditorTypeName => "TrackBarControl";

        public int Value
        {
            get => EditValue == null ? 0 : Convert.ToInt32(EditValue);
            set => EditValue = value;
        }

        public event EventHandler ValueChanged;

        protected override void OnEditValueChanged()
        {
            base.OnEditValueChanged();
            ValueChanged?.Invoke(this, EventArgs.Empty);
        }

        protected override void ShowValue(object value) => Bar.Value = Math.Max(Bar.Minimum, Math.Min(Bar.Maximum, value == null ? 0 : Convert.ToInt32(value)));

        protected internal override void ApplyProperties()
        {
            base.ApplyProperties();
            Bar.Minimum = Properties.Minimum;
            Bar.Maximum = Math.Max(Properties.Minimum, Properties.Maximum);
            Bar.Orientation = Properties.Orientation;
        }
    }

    public class ProgressBarControl : BaseEdit
    {
        public ProgressBarControl()
        {
            InnerControl = new ProgressBar();
            base.EditValue = 0;
        }

        protected ProgressBar Bar => (ProgressBar)InnerControl;

        public new RepositoryItemProgressBar Properties => (RepositoryItemProgressBar)base.Properties;

        public override string EditorTypeName => "ProgressBarControl";

        public int Position
        {
            get => EditValue == null ? 0 : Convert.ToInt32(EditValue);
            set => EditValue = value;
        }

        public void Increment(int value) => Position += value;

        public void PerformStep() => Position += Properties.Step;

        protected override void ShowValue(object value) => Bar.Value = Math.Max(Bar.Minimum, Math.Min(Bar.Maximum, value == null ? 0 : Convert.ToInt32(value)));

        protected internal override void ApplyProperties()
        {
            base.ApplyProperties();
            Bar.Minimum = Properties.Minimum;
            Bar.Maximum = Math.Max(Properties.Minimum, Properties.Maximum);
        }
    }

    public class MarqueeProgressBarControl : ProgressBarControl
    {
        public MarqueeProgressBarControl()
        {
            Bar.Style = ProgressBarStyle.Marquee;
        }

        public new RepositoryItemMarqueeProgressBar Properties => (RepositoryItemMarqueeProgressBar)base.Properties;

        public override string EditorTypeName => "MarqueeProgressBarControl";

        protected internal override void ApplyProperties()
        {
            base.ApplyProperties();
            Bar.Style = Properties.Stopped ? ProgressBarStyle.Continuous : ProgressBarStyle.Marquee;
            Bar.MarqueeAnimationSpeed = Properties.MarqueeAnimationSpeed;
        }
    }

    public class HyperLinkEdit : ButtonEdit
    {
        public new RepositoryItemHyperLinkEdit Properties => (RepositoryItemHyperLinkEdit)base.Properties;

        public override string EditorTypeName => "HyperLinkEdit";

        public event OpenLinkEventHandler OpenLink;

        /// <summary>Raises OpenLink and, unless a handler handled it, opens the link.</summary>
        public void ShowBrowser()
        {
            var e = new OpenLinkEventArgs(EditValue);
            OpenLink?.Invoke(this, e);
            Properties.RaiseOpenLink(this, e);
            if (!e.Handled && e.EditValue != null)
                Process.Start(Convert.ToString(e.EditValue));
        }

        protected override void OnDoubleClick(EventArgs e)
        {
            base.OnDoubleClick(e);
            ShowBrowser();
        }
    }

    /// <summary>A colour editor whose popup also offers custom colours; here the colour editor itself.</summary>
    public class ColorPickEdit : ColorEdit
    {
    }

    public class ColorEdit : ButtonEdit
    {
        public new RepositoryItemColorEdit Properties => (RepositoryItemColorEdit)base.Properties;

        public override string EditorTypeName => "ColorEdit";

        public Color Color
        {
            get => EditValue is Color c ? c : Color.Empty;
            set => EditValue = value;
        }

        protected override object ParseText(string text) => EditValue;

        protected override void ShowValue(object value)
        {
            Box.BackColor = value is Color c && !c.IsEmpty ? c : SystemColors.Window;
            Box.Text = value is Color cc ? cc.Name : "";
        }

        protected override void OnClickButton(ButtonPressedEventArgs e)
        {
            base.OnClickButton(e);
            // Opens the WinForms colour dialog, where DevExpress shows its own drop-down of colour
            // palettes under the editor.
            using (var dialog = new ColorDialog { Color = Color })
                if (dialog.ShowDialog(this) == DialogResult.OK)
                    Color = dialog.Color;
        }
    }

    public class CalcEdit : ButtonEdit
    {
        public new RepositoryItemCalcEdit Properties => (RepositoryItemCalcEdit)base.Properties;

        public override string EditorTypeName => "CalcEdit";

        public decimal Value
        {
            get => EditValue == null || EditValue is DBNull ? 0m : Convert.ToDecimal(EditValue);
            set => EditValue = value;
        }

        protected override object ParseText(string text) =>
            decimal.TryParse(text, NumberStyles.Any, CultureInfo.CurrentCulture, out decimal d) ? (object)d : null;
    }
}
