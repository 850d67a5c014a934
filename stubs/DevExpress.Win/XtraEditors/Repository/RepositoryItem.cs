// Stand-in for DevExpress.XtraEditors.Repository.RepositoryItem (DevExpress isn't served): the settings of
// an editor. An editor owns one (its Properties); a grid column or bar item may hold one and make editors
// from it with CreateEditor. Events subscribed here fire for the editor that uses the item.
using System;
using System.ComponentModel;
using DevExpress.Utils;
using DevExpress.XtraEditors.Controls;
using DevExpress.XtraEditors.Registrator;

namespace DevExpress.XtraEditors.Repository
{
    [ToolboxItem(false)]
    public class RepositoryItem : Component, ISupportInitialize
    {
        public EditValueChangedFiringMode EditValueChangedFiringMode { get; set; }

        public DefaultBoolean AllowGlyphSkinning { get; set; }

        private bool readOnly;
        private int updateCount;

        public RepositoryItem()
        {
            Appearance.Changed += (s, e) => OnPropertiesChanged();
        }

        /// <summary>The editor that owns these settings, if any.</summary>
        [Browsable(false)]
        public BaseEdit OwnerEdit { get; internal set; }

        public string Name { get; set; }

        public object Tag { get; set; }

        public virtual string EditorTypeName
        {
            get
            {
                EditorClassInfo info = EditorRegistrationInfo.Default.Editors.FindByProperties(GetType());
                return info?.Name ?? GetType().Name;
            }
        }

        public bool ReadOnly
        {
            get => readOnly;
            set { readOnly = value; OnPropertiesChanged(); }
        }

        public AppearanceObject Appearance { get; } = new AppearanceObject();

        public AppearanceObject AppearanceFocused { get; } = new AppearanceObject();

        public AppearanceObject AppearanceReadOnly { get; } = new AppearanceObject();

        public AppearanceObject AppearanceDisabled { get; } = new AppearanceObject();

        public FormatInfo DisplayFormat { get; } = new FormatInfo();

        public FormatInfo EditFormat { get; } = new FormatInfo();

        public string NullText { get; set; } = "";

        public bool AutoHeight { get; set; } = true;

        public bool AllowFocused { get; set; } = true;

        public DefaultBoolean AllowHtmlDraw { get; set; }

        public BorderStyles BorderStyle { get; set; }

        public event EventHandler EditValueChanged;

        public event ChangingEventHandler EditValueChanging;

        public event CustomDisplayTextEventHandler CustomDisplayText;

        public event ConvertEditValueEventHandler FormatEditValue;

        public event ConvertEditValueEventHandler ParseEditValue;

        internal void RaiseEditValueChanged(BaseEdit editor) => EditValueChanged?.Invoke(editor, EventArgs.Empty);

        internal void RaiseEditValueChanging(BaseEdit editor, ChangingEventArgs e) => EditValueChanging?.Invoke(editor, e);

        internal void RaiseCustomDisplayText(BaseEdit editor, CustomDisplayTextEventArgs e) => CustomDisplayText?.Invoke(editor, e);

        internal void RaiseFormatEditValue(BaseEdit editor, ConvertEditValueEventArgs e) => FormatEditValue?.Invoke(editor, e);

        internal object RaiseParseEditValue(BaseEdit editor, object value)
        {
            var e = new ConvertEditValueEventArgs(value);
            editor?.RaiseParseEditValue(e);
            ParseEditValue?.Invoke(editor, e);
            return e.Value;
        }

        /// <summary>Milliseconds without a change before a Buffered editor raises EditValueChanged.</summary>
        public int EditValueChangedDelay { get; set; } = 500;

        public event System.Windows.Forms.MouseEventHandler MouseDown;

        public event System.Windows.Forms.MouseEventHandler MouseMove;

        public event EventHandler Enter;

        public event EventHandler Leave;

        /// <summary>Raised before the editor's context menu opens; the handlers may add items.</summary>
        public event DevExpress.XtraEditors.Controls.BeforeShowMenuEventHandler BeforeShowMenu;

        internal void RaiseMouseDown(BaseEdit editor, System.Windows.Forms.MouseEventArgs e) => MouseDown?.Invoke(editor, e);

        internal void RaiseMouseMove(BaseEdit editor, System.Windows.Forms.MouseEventArgs e) => MouseMove?.Invoke(editor, e);

        internal void RaiseEnter(BaseEdit editor) => Enter?.Invoke(editor, EventArgs.Empty);

        internal void RaiseLeave(BaseEdit editor) => Leave?.Invoke(editor, EventArgs.Empty);

        internal void RaiseBeforeShowMenu(BaseEdit editor, DevExpress.XtraEditors.Controls.BeforeShowMenuEventArgs e) => BeforeShowMenu?.Invoke(editor, e);

        /// <summary>Where an editor with these settings shows its parts.</summary>
        public virtual DevExpress.XtraEditors.ViewInfo.BaseEditViewInfo CreateViewInfo() => new DevExpress.XtraEditors.ViewInfo.BaseEditViewInfo();

        /// <summary>Raised on a click into the editor.</summary>
        public event EventHandler Click;

        /// <summary>Asks whether the editor keeps a key (IsNeededKey) rather than the form taking it.</summary>
        public event QueryProcessKeyEventHandler QueryProcessKey;

        internal bool RaiseQueryProcessKey(BaseEdit editor, System.Windows.Forms.Keys keyData)
        {
            var e = new QueryProcessKeyEventArgs(keyData);
            QueryProcessKey?.Invoke(editor, e);
            return e.IsNeededKey;
        }

        internal void RaiseClick(BaseEdit editor) => Click?.Invoke(editor, EventArgs.Empty);

        public event System.Windows.Forms.KeyEventHandler KeyDown;

        public event System.Windows.Forms.KeyEventHandler KeyUp;

        internal void RaiseKeyDown(BaseEdit editor, System.Windows.Forms.KeyEventArgs e) => KeyDown?.Invoke(editor, e);

        internal void RaiseKeyUp(BaseEdit editor, System.Windows.Forms.KeyEventArgs e) => KeyUp?.Invoke(editor, e);

        public bool IsDisposed { get; private set; }

        protected override void Dispose(bool disposing)
        {
            IsDisposed = true;
            base.Dispose(disposing);
        }

        /// <summary>The value as text by DisplayFormat; null shows as NullText.</summary>
        public virtual string GetDisplayText(object editValue) => GetDisplayText(DisplayFormat, editValue);

        /// <summary>The value as text by the format given; null shows as NullText.</summary>
        public virtual string GetDisplayText(FormatInfo format, object editValue)
        {
            if (editValue == null || editValue is DBNull)
                return NullText ?? "";
            return (format ?? DisplayFormat).GetDisplayText(editValue);
        }

        /// <summary>Makes an editor of the registered kind that uses a copy of these settings.</summary>
        public virtual BaseEdit CreateEditor()
        {
            EditorClassInfo info = EditorRegistrationInfo.Default.Editors.Find(EditorTypeName, null)
                ?? EditorRegistrationInfo.Default.Editors.FindByProperties(GetType());
            BaseEdit editor = info != null ? (BaseEdit)Activator.CreateInstance(info.EditorType) : new TextEdit();
            editor.Properties.Assign(this);
            return editor;
        }

        /// <summary>Copies the settings of another item of the same kind or a base kind; its handlers take the place of this item's own.</summary>
        public virtual void Assign(RepositoryItem item)
        {
            if (item == null)
                return;
            BeginUpdate();
            readOnly = item.readOnly;
            Appearance.Assign(item.Appearance);
            DisplayFormat.FormatType = item.DisplayFormat.FormatType;
            DisplayFormat.FormatString = item.DisplayFormat.FormatString;
            EditFormat.FormatType = item.EditFormat.FormatType;
            EditFormat.FormatString = item.EditFormat.FormatString;
            NullText = item.NullText;
            AutoHeight = item.AutoHeight;
            AllowFocused = item.AllowFocused;
            BorderStyle = item.BorderStyle;
            Tag = item.Tag;
            EditValueChanged = item.EditValueChanged;
            EditValueChanging = item.EditValueChanging;
            CustomDisplayText = item.CustomDisplayText;
            FormatEditValue = item.FormatEditValue;
            ParseEditValue = item.ParseEditValue;
            KeyDown = item.KeyDown;
            (KeyUp, Click, Enter, Leave) = (item.KeyUp, item.Click, item.Enter, item.Leave);
            (MouseDown, MouseMove, BeforeShowMenu, QueryProcessKey) = (item.MouseDown, item.MouseMove, item.BeforeShowMenu, item.QueryProcessKey);
            EndUpdate();
        }

        public virtual void BeginUpdate() => updateCount++;

        public virtual void EndUpdate()
        {
            if (--updateCount <= 0)
            {
                updateCount = 0;
                OnPropertiesChanged();
            }
        }

        public virtual void BeginInit() => BeginUpdate();

        public virtual void EndInit() => EndUpdate();

        /// <summary>Applies the settings to the owning editor.</summary>
        protected virtual void OnPropertiesChanged()
        {
            if (updateCount == 0)
                OwnerEdit?.ApplyProperties();
        }

        protected void Changed() => OnPropertiesChanged();
    }
}
