/*
 * Binds a DevExpress BaseEdit to an AXDataComponent in both directions. AXBinder holds the control
 * and the component, and it drops its control reference when the control is disposed.
 * AXBaseEditBinder copies the component's Data into EditValue when it is built and again on each
 * DataChanged. It raises a flag during that write so the editor's EditValueChanged does not treat
 * it as a user edit or push it back. Editor values flow into Data through setaxvalue. That runs on
 * Validated, or on every EditValueChanged when the AXControl's ValidateAfterVauleChanged is set.
 */
using Torravio.Framework;
using Torravio.Framework.Application;
using DevExpress.XtraEditors;
using System;
using System.Globalization;
using System.Windows.Forms;
using System.Drawing;

namespace Torravio.Win
{
    public class AXBinder
    {
        Control _Control;
        /// <summary>
        /// Control is assigned through its setter, so the binder is subscribed to the control's
        /// Disposed event from the start.
        /// </summary>
        public AXBinder(Control control, AXDataComponent component)
        {
            AXComponent = component;
            Control = control;
        }
        AXDataComponent _AXComponent;

        public AXDataComponent AXComponent
        {
            get { return _AXComponent; }
            set { _AXComponent = value; }
        }
        /// <summary>
        /// Replacing the control moves the Disposed subscription from the old control to the new
        /// one. Assigning the same control again returns early, so the handler is not attached
        /// twice.
        /// </summary>
        public Control Control
        {
            get { return this._Control; }
            set
            {
                if (_Control == value)
                    return;
                if (_Control is not null)
                {
                    _Control.Disposed -= _Control_Disposed;
                }
                _Control = value;
                if (_Control is not null)
                {
                    _Control.Disposed += _Control_Disposed;
                }
            }
        }

        /// <summary>
        /// Clears the reference once the control is disposed; going through the setter also
        /// detaches this handler.
        /// </summary>
        void _Control_Disposed(object? sender, EventArgs e)
        {
            this.Control = null;
        }
    }

    public class AXBaseEditBinder : AXBinder
    {
        /// <summary>
        /// True only while component_DataChanged writes EditValue. During that time setaxvalue
        /// returns at once and control_EditValueChanged leaves _first alone.
        /// </summary>
        bool settingEditValueFromComponentData;
        /// <summary>
        /// Appearance colors taken from the editor on the first DataChanged that finds an editor;
        /// they are not overwritten later.
        /// </summary>
        Color? backcolor;
        Color? forecolor;
        /// <summary>
        /// Null when the bound control is not a BaseEdit, for example after Control was cleared on
        /// dispose.
        /// </summary>
        public BaseEdit BaseEdit
        {
            get
            {
                if (Control is BaseEdit)
                    return (BaseEdit)Control;
                return null;
            }
        }
        /// <summary>
        /// Subscribes to the editor and then pushes the current component Data into it once before
        /// listening for DataChanged. The editor therefore starts with the component's value, and
        /// that initial write is not counted as a user edit.
        /// </summary>
        public AXBaseEditBinder(DevExpress.XtraEditors.BaseEdit control, AXDataComponent component)
            : base(control, component)
        {
            if (BaseEdit != null)
            {
                BaseEdit.EditValueChanged += control_EditValueChanged;
                BaseEdit.Validated += control_Validated;
                BaseEdit.Disposed += control_Disposed;
            }
            if (component is not null)
            {
                component_DataChanged(this, EventArgs.Empty);
                component.DataChanged += component_DataChanged;
            }
        }

        /// <summary>
        /// Removes the component's DataChanged subscription so the component stops writing into a
        /// disposed editor.
        /// </summary>
        private void control_Disposed(object? sender, EventArgs e)
        {
            if (BaseEdit != null)
            {
                BaseEdit.EditValueChanged -= control_EditValueChanged;
                BaseEdit.Validated -= control_Validated;
                BaseEdit.Disposed -= control_Disposed;
            }
            if (AXComponent is not null)
            {
                AXComponent.DataChanged -= component_DataChanged;
            }
        }

        /// <summary>
        /// Any change not made by component_DataChanged clears _first, so the next Validated writes
        /// back. The cast needs AXComponent to be an AXControl.
        /// </summary>
        private void control_EditValueChanged(object? sender, EventArgs e)
        {
            if (!settingEditValueFromComponentData)
                _first = false;
            if (((AXControl)AXComponent).ValidateAfterVauleChanged)
               setaxvalue();
        }

        /// <summary>
        /// The colors are captured only once. EditValue is then set with the guard flag raised, so
        /// the resulting EditValueChanged neither clears _first nor writes back.
        /// </summary>
        private void component_DataChanged(object? sender, EventArgs e)
        {
            if (this.BaseEdit != null)
            {
                if (!this.backcolor.HasValue)
                {
                    this.backcolor = this.BaseEdit.Properties.Appearance.BackColor;
                }
                if (!this.forecolor.HasValue)
                {
                    this.forecolor = this.BaseEdit.Properties.Appearance.ForeColor;
                }
                settingEditValueFromComponentData = true;
                BaseEdit.EditValue = this.GetEditValue(AXComponent.Data);
                settingEditValueFromComponentData = false;
            }
        }

        /// <summary>
        /// Only string values shown in a MemoEdit are rewritten; every other value passes through
        /// unchanged.
        /// </summary>
        private object? GetEditValue(object? value)
        {
            if (BaseEdit is MemoEdit && value is string sourceText)
                return NormalizeLineEndingsForWindows(sourceText);
            return value;
        }

        /// <summary>
        /// Collapses CRLF and lone CR to LF first, then expands each LF to Environment.NewLine. For
        /// example, "a\rb\r\nc" becomes "a\nb\nc" and then "a\r\nb\r\nc" on Windows. Collapsing
        /// first keeps an existing CRLF from becoming CR CR LF.
        /// </summary>
        private static string NormalizeLineEndingsForWindows(string text)
        {
            return text
                .Replace("\r\n", "\n")
                .Replace('\r', '\n')
                .Replace("\n", Environment.NewLine);
        }

        /// <summary>
        /// Converts EditValue to the component's DataType by trying cases in order: numeric target
        /// with text, null, exact type match, a DataType that differs from its ToBaseTypeIfNullable
        /// type, and finally a plain ChangeType. A failed conversion is shown through
        /// SupervisorCore.ShowException, and Data is not assigned.
        /// </summary>
        private void setaxvalue()
        {
            if (settingEditValueFromComponentData || AXComponent is null) return;
            if (AXComponent?.DataType != null)
            {
                try
                {

                    // Commas become dots and the text is parsed with the invariant culture, so
                    // "12,5" and "12.5" both give 12.5 for a double target.
                    if (AXComponent.DataType.ToBaseTypeIfNullable().IsNumeric() && BaseEdit.EditValue is string editText)
                    {
                        AXComponent.Data = System.Convert.ChangeType(editText.Replace(',', '.'), AXComponent.DataType.ToBaseTypeIfNullable(), CultureInfo.InvariantCulture);

                    }
                    else if (BaseEdit.EditValue is null)
                    {
                        // A value-type target gets Activator.CreateInstance of DataType, for
                        // example 0 for int; a reference-type target gets null.
                        if (AXComponent.DataType.IsValueType)
                            AXComponent.Data = Activator.CreateInstance(AXComponent.DataType);
                        else
                            AXComponent.Data = null;
                    }
                    else if (BaseEdit.EditValue.GetType() == AXComponent.DataType.ToBaseTypeIfNullable())
                    {
                        // The runtime type already matches the target, so the value is stored as
                        // is.
                        AXComponent.Data = BaseEdit.EditValue;
                    }
                    else if (AXComponent.DataType.ToBaseTypeIfNullable() != AXComponent.DataType)
                    {
                        //чтобы не было исключения
                        if (BaseEdit.EditValue is null)
                        {
                            BaseEdit.EditValue = null;
                        }
                        else
                        {
                            // In this case the editor value's type differs from the
                            // ToBaseTypeIfNullable type. A Color is stored as its ARGB integer, so
                            // opaque red gives 0xFFFF0000, which is -65536.
                            if (BaseEdit.EditValue is Color)
                            {
                                Color clr = (Color)BaseEdit.EditValue;
                                AXComponent.Data = clr.ToArgb();
                            }
                            else
                                AXComponent.Data = System.Convert.ChangeType(BaseEdit.EditValue, AXComponent.DataType.ToBaseTypeIfNullable());
                        }
                        

                    }
                    else
                    {
                        // Last case: Convert.ChangeType without a format provider, so it uses the
                        // current culture.
                        AXComponent.Data = Convert.ChangeType(BaseEdit.EditValue, AXComponent.DataType);
                    }
                }
                catch (Exception ex)
                {
                    SupervisorCore.ShowException(ex);
                }
            }
            else
            {
                // Without a DataType, the editor value is copied unconverted.
                AXComponent.Data = BaseEdit.EditValue;
            }
        }
        private void control_Validated(object? sender, EventArgs e)
        {
            // The first Validated event is skipped unless the user has edited the value, so it does
            // not write unedited editor state back.
            if (_first)
            {
                _first = false;
                return;
            }
            setaxvalue();
        }
        /// <summary>
        /// Cleared by a user edit in control_EditValueChanged or by the first Validated; after
        /// that, every Validated calls setaxvalue.
        /// </summary>
        bool _first = true;
    }
}
