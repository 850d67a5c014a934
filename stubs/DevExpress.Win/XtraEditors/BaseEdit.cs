// Stand-in for DevExpress.XtraEditors.BaseEdit (DevExpress isn't served): the common editor. It hosts the
// nearest System.Windows.Forms control (a TextBox, CheckBox, ComboBox...) filling it, keeps EditValue,
// raises EditValueChanging/EditValueChanged, and takes its settings from its repository item (Properties).
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using DevExpress.XtraEditors.Controls;
using DevExpress.XtraEditors.Registrator;
using DevExpress.XtraEditors.Repository;

namespace DevExpress.XtraEditors
{
    public class BaseEdit : Control
    {
        public Utils.IStyleController StyleController { get; set; }

        public bool AutoSizeInLayoutControl { get; set; }

        private object editValue;
        private RepositoryItem properties;
        private Control inner;
        private bool updatingInner;
        private bool redocking;

        public BaseEdit()
        {
            CreateRepositoryItem();
            Size = new Size(100, 20);
        }

        /// <summary>Makes the editor's settings (Properties), of the kind registered for the editor.</summary>
        protected virtual void CreateRepositoryItem()
        {
            properties = CreateProperties();
            properties.OwnerEdit = this;
        }

        private RepositoryItem CreateProperties()
        {
            EditorClassInfo info = EditorRegistrationInfo.Default.Editors.Find(EditorTypeName, GetType());
            return info != null && info.PropertiesType != null
                ? (RepositoryItem)Activator.CreateInstance(info.PropertiesType)
                : new RepositoryItem();
        }

        /// <summary>The name this editor is registered under; custom editors override it.</summary>
        [Browsable(false)]
        public virtual string EditorTypeName => GetType().Name;

        public RepositoryItem Properties => properties;

        /// <summary>The smallest height that shows the editor's text.</summary>
        public int CalcMinHeight() => PreferredSize.Height;

        /// <summary>The WinForms control that shows the value and takes the input.</summary>
        protected Control InnerControl
        {
            get => inner;
            set
            {
                inner = value;
                inner.Dock = DockStyle.Fill;
                inner.KeyDown += (s, e) => OnKeyDown(e);
                inner.PreviewKeyDown += (s, e) => { if (Properties.RaiseQueryProcessKey(this, e.KeyData)) e.IsInputKey = true; };
                inner.KeyUp += (s, e) => OnKeyUp(e);
                inner.KeyPress += (s, e) => OnKeyPress(e);
                inner.MouseDown += (s, e) => OnMouseDown(e);
                inner.MouseUp += (s, e) => OnMouseUp(e);
                inner.MouseMove += (s, e) => OnMouseMove(e);
                inner.MouseEnter += (s, e) => OnMouseEnter(e);
                inner.MouseLeave += (s, e) => OnMouseLeave(e);
                inner.Click += (s, e) => OnClick(e);
                inner.DoubleClick += (s, e) => OnDoubleClick(e);
                inner.GotFocus += (s, e) => OnGotFocus(e);
                inner.LostFocus += (s, e) => OnLostFocus(e);
                inner.TextChanged += (s, e) => { if (!updatingInner) OnInnerTextChanged(); };
                // Mono's TextBox sets its first height again when its handle is made; dock it anew.
                inner.SizeChanged += (s, e) =>
                {
                    if (!redocking && inner.Dock == DockStyle.Fill && inner.Height != ClientSize.Height)
                    {
                        redocking = true;
                        PerformLayout();
                        redocking = false;
                    }
                };
                Controls.Add(inner);
                ApplyProperties();
                UpdateInner();
            }
        }

        [Bindable(true), DefaultValue(null)]
        public virtual object EditValue
        {
            get => editValue;
            set
            {
                if (Equals(editValue, value))
                    return;
                var changing = new ChangingEventArgs(editValue, value);
                OnEditValueChanging(changing);
                if (changing.Cancel)
                {
                    UpdateInner();
                    return;
                }
                editValue = changing.NewValue;
                UpdateInner();
                if (acceptCount > 0)
                    changedWhileAccepting = true;
                else
                    OnEditValueChanged();
            }
        }

        private int acceptCount;
        private bool changedWhileAccepting;

        /// <summary>Values set until EndAcceptEditValue raise no EditValueChanged; the end raises it once if the value changed.</summary>
        protected void BeginAcceptEditValue() => acceptCount++;

        protected void EndAcceptEditValue()
        {
            if (acceptCount == 0 || --acceptCount > 0)
                return;
            if (changedWhileAccepting)
            {
                changedWhileAccepting = false;
                OnEditValueChanged();
            }
        }

        /// <summary>Raised to turn the input into the value (the repository item's ParseEditValue follows).</summary>
        public event ConvertEditValueEventHandler ParseEditValue;

        internal void RaiseParseEditValue(ConvertEditValueEventArgs e) => ParseEditValue?.Invoke(this, e);

        public virtual object OldEditValue { get; private set; }

        public bool IsModified { get; set; }

        public event ChangingEventHandler EditValueChanging;

        public event EventHandler EditValueChanged;

        public event CustomDisplayTextEventHandler CustomDisplayText;

        protected virtual void OnEditValueChanging(ChangingEventArgs e)
        {
            OldEditValue = editValue;
            EditValueChanging?.Invoke(this, e);
            Properties.RaiseEditValueChanging(this, e);
        }

        protected virtual void OnEditValueChanged()
        {
            IsModified = true;
            if (Properties.EditValueChangedFiringMode == EditValueChangedFiringMode.Buffered && Properties.EditValueChangedDelay > 0)
            {
                // Raised once the value has stood still for the delay.
                if (bufferTimer == null)
                {
                    bufferTimer = new Timer();
                    bufferTimer.Tick += (s, e) => { bufferTimer.Stop(); RaiseEditValueChanged(); };
                }
                bufferTimer.Stop();
                bufferTimer.Interval = Properties.EditValueChangedDelay;
                bufferTimer.Start();
                return;
            }
            RaiseEditValueChanged();
        }

        private Timer bufferTimer;

        private void RaiseEditValueChanged()
        {
            EditValueChanged?.Invoke(this, EventArgs.Empty);
            Properties.RaiseEditValueChanged(this);
        }

        /// <summary>The control the editor shows its text in.</summary>
        internal Control InnerTextControl => inner;

        private int updateCount;

        /// <summary>Holds the editor's layout until EndUpdate.</summary>
        public void BeginUpdate()
        {
            if (updateCount++ == 0)
                SuspendLayout();
        }

        public void EndUpdate()
        {
            if (updateCount > 0 && --updateCount == 0)
                ResumeLayout(true);
        }

        public bool IsDisposing => Disposing;

        /// <summary>Handles a key as if it was pressed in the editor.</summary>
        public void SendKey(KeyEventArgs e) => OnKeyDown(e);

        protected override void OnMouseDown(MouseEventArgs e)
        {
            base.OnMouseDown(e);
            Properties.RaiseMouseDown(this, e);
        }

        protected override void OnMouseMove(MouseEventArgs e)
        {
            base.OnMouseMove(e);
            Properties.RaiseMouseMove(this, e);
        }

        protected override void OnMouseUp(MouseEventArgs e)
        {
            base.OnMouseUp(e);
            if (e.Button != MouseButtons.Right)
                return;
            // In this stub the menu starts empty, so a right-click shows a menu only when a
            // BeforeShowMenu handler adds items. DevExpress text editors instead start from a menu
            // that already holds the standard edit commands.
            var args = new BeforeShowMenuEventArgs(new Utils.Menu.DXPopupMenu(), e.Location);
            Properties.RaiseBeforeShowMenu(this, args);
            if (args.Menu.Items.Count > 0)
            {
                var strip = new ContextMenuStrip();
                foreach (Utils.Menu.DXMenuItem item in args.Menu.Items)
                    Utils.Menu.DXSubMenuItem.AddTo(strip.Items, item);
                strip.Show(this, e.Location);
            }
        }

        protected override void OnEnter(EventArgs e)
        {
            base.OnEnter(e);
            Properties.RaiseEnter(this);
        }

        protected override void OnLeave(EventArgs e)
        {
            base.OnLeave(e);
            Properties.RaiseLeave(this);
            // An editor the focus leaves is validated (WinForms raises Validating and Validated then; Mono doesn't).
            DoValidate();
        }

        public virtual bool ReadOnly
        {
            get => Properties.ReadOnly;
            set => Properties.ReadOnly = value;
        }

        public override string Text
        {
            get => inner != null ? inner.Text : DisplayText;
            set
            {
                if (inner is TextBoxBase)
                    inner.Text = value;
                else
                    EditValue = value;
            }
        }

        /// <summary>The value as the editor shows it: formatted, then passed to CustomDisplayText.</summary>
        public virtual string DisplayText
        {
            get
            {
                var e = new CustomDisplayTextEventArgs(editValue, Properties.GetDisplayText(editValue));
                CustomDisplayText?.Invoke(this, e);
                Properties.RaiseCustomDisplayText(this, e);
                return e.DisplayText;
            }
        }

        /// <summary>Called when the inner control's text changes by input.</summary>
        protected virtual void OnInnerTextChanged() => OnTextChanged(EventArgs.Empty);

        /// <summary>Sets the value from the user's input without refreshing the inner control.</summary>
        protected void SetValueFromInput(object value)
        {
            updatingInner = true;
            try { EditValue = value; }
            finally { updatingInner = false; }
        }

        /// <summary>Shows the current value in the inner control.</summary>
        protected void UpdateInner()
        {
            if (inner == null || updatingInner)
                return;
            updatingInner = true;
            try { ShowValue(editValue); }
            finally { updatingInner = false; }
        }

        /// <summary>Puts the value into the inner control; each editor does it its own way.</summary>
        protected virtual void ShowValue(object value)
        {
            inner.Text = DisplayText;
        }

        /// <summary>Applies the repository item's settings to the inner control.</summary>
        protected internal virtual void ApplyProperties()
        {
            if (inner == null)
                return;
            var appearance = Properties.Appearance;
            if (appearance.Options.UseBackColor || !appearance.BackColor.IsEmpty)
                inner.BackColor = appearance.BackColor.IsEmpty ? SystemColors.Window : appearance.BackColor;
            if (!appearance.ForeColor.IsEmpty)
                inner.ForeColor = appearance.ForeColor;
            if (appearance.Font != null && appearance.Options.UseFont)
                inner.Font = appearance.Font;
            if (inner is TextBoxBase box)
                box.ReadOnly = Properties.ReadOnly;
            else
                inner.Enabled = !Properties.ReadOnly;
        }

        public virtual void SelectAll() => (inner as TextBoxBase)?.SelectAll();

        public virtual void Reset() => EditValue = null;

        public virtual bool DoValidate()
        {
            var e = new CancelEventArgs();
            OnValidating(e);
            if (!e.Cancel)
                OnValidated(EventArgs.Empty);
            return !e.Cancel;
        }

        /// <summary>
        /// Both SendKey overloads only raise KeyDown on the editor and on its repository item. The
        /// key never reaches the inner control, so a typed character is not inserted, unlike
        /// DevExpress, where SendKey processes the key as if it had been pressed within the editor.
        /// </summary>
        public virtual void SendKey(Message msg, KeyEventArgs e) => OnKeyDown(e);

        /// <summary>A key message that another control got goes to the editor's input control, as if typed there.</summary>
        internal void TypeKey(Message m)
        {
            Control input = inner ?? this;
            m.HWnd = input.Handle;
            if (input.PreProcessControlMessage(ref m) != PreProcessControlState.MessageProcessed)
                input.WindowTarget.OnMessage(ref m);
        }

        public Utils.Menu.IDXMenuManager MenuManager { get; set; }

        public string ErrorText
        {
            get => errorText;
            set { errorText = value; errorProvider.SetError(this, value); }
        }
        private string errorText;
        private static readonly ErrorProvider errorProvider = new ErrorProvider();

        public bool EnterMoveNextControl { get; set; }

        /// <summary>
        /// The border style is only stored, and no border is drawn from it, unlike DevExpress,
        /// where it changes how the editor's frame is painted.
        /// </summary>
        public BorderStyles BorderStyle { get; set; }

        /// <summary>
        /// The tooltip settings from here through AllowHtmlTextInToolTip are only stored and
        /// nothing reads them, so no tooltip appears over the editor. In DevExpress, ToolTip and
        /// SuperTip are shown when the mouse hovers over it.
        /// </summary>
        public Utils.ToolTipController ToolTipController { get; set; }

        public string ToolTip { get; set; }

        public string ToolTipTitle { get; set; }

        public Utils.ToolTipIconType ToolTipIconType { get; set; }

        public Utils.SuperToolTip SuperTip { get; set; }

        public bool AllowHtmlTextInToolTip { get; set; }

        protected override void OnGotFocus(EventArgs e)
        {
            base.OnGotFocus(e);
            if (inner != null && !inner.Focused)
                inner.Focus();
        }

        private bool loaded;

        /// <summary>Called once, when the editor is first created on screen.</summary>
        protected virtual void OnLoaded() { }

        protected override void OnHandleCreated(EventArgs e)
        {
            base.OnHandleCreated(e);
            if (!loaded)
            {
                loaded = true;
                OnLoaded();
            }
        }

        protected override void OnKeyUp(KeyEventArgs e)
        {
            base.OnKeyUp(e);
            Properties.RaiseKeyUp(this, e);
        }

        protected override void OnClick(EventArgs e)
        {
            base.OnClick(e);
            Properties.RaiseClick(this);
        }

        protected override void OnKeyDown(KeyEventArgs e)
        {
            base.OnKeyDown(e);
            Properties.RaiseKeyDown(this, e);
            if (!e.Handled && e.KeyCode == Keys.Enter && EnterMoveNextControl)
            {
                Parent?.SelectNextControl(this, true, true, true, true);
                e.Handled = true;
            }
        }
    }
}
