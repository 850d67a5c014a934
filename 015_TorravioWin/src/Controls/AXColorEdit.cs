/*
 * Color editor that binds to an AXDataComponent through an AXBinder. It keeps its value as a color
 * object rather than an integer, and it accepts null. It shows a Delete button only when the
 * component's DataType differs from its base type. The button list is rebuilt whenever a component
 * is attached or the component reports a reset or a DataMemberInfo change. Clicking that button
 * clears the value and validates it immediately.
 */
using System.Collections.Generic;
using DevExpress.XtraEditors;
using Torravio.Framework;

namespace Torravio.Win.Controls
{
  public class AXColorEdit: ColorEdit, Interfaces.IAXReadOnly, Interfaces.IAXControl    
  {
    private Framework.Application.AXDataComponent _XComponent;
    private AXBinder _Binder;

    public AXColorEdit()
    {
      // With false, EditValue holds a color object rather than its integer encoding, so bound data
      // sees colors.
      Properties.StoreColorAsInteger = false;
      this.Properties.AllowNullInput = DevExpress.Utils.DefaultBoolean.True;
      this.ButtonClick += new DevExpress.XtraEditors.Controls.ButtonPressedEventHandler(AXColorEdit_ButtonClick);
    }

    void AXColorEdit_ButtonClick(object sender, DevExpress.XtraEditors.Controls.ButtonPressedEventArgs e)
    {
      // Only the predefined Delete button clears the value. DoValidate then runs validation right
      // away, so the null value is committed without waiting for focus to leave the editor.
      if (e.Button.Kind == DevExpress.XtraEditors.Controls.ButtonPredefines.Delete)
      {
        this.EditValue = null;
        this.DoValidate();
      }
    }

    /// <summary>
    /// Wraps BeginAcceptEditValue; each call must be paired with EndDataUpdate.
    /// </summary>
    public void BeginDataUpdate()
    {
      this.BeginAcceptEditValue();
    }

    public void EndDataUpdate()
    {
      this.EndAcceptEditValue();
    }

    private bool _ReadOnly;
    public AXLayoutItemControl LayoutItem { get; set; }

    protected override void Dispose(bool disposing)
    {
      if (disposing)
      {
        // Removing a freshly created delegate works because delegate equality compares the target
        // and the method, not the instance.
        this.ButtonClick -= new DevExpress.XtraEditors.Controls.ButtonPressedEventHandler(AXColorEdit_ButtonClick);
        if(_XComponent is not null)
          _XComponent.ObjectChanged -= value_PropertyChanged;
      }
      // The component reference is dropped even when disposing is false.
      _XComponent = null;
      base.Dispose(disposing);
    }

    public AXBinder Binder
    {
      get { return _Binder; }
      set { _Binder = value; }
    }

    public virtual void AfterShown()
    {
      IsShown = true;
    }
    public bool IsShown { get; set; }

    public Framework.Application.AXDataComponent AXComponent
    {
      get { return _XComponent; }
      set
      {
        // Assigning the same instance again returns early, so the handler is not subscribed twice.
        if (ReferenceEquals(_XComponent, value))
          return;
        if (_XComponent != null)
          _XComponent.ObjectChanged -= value_PropertyChanged;

        _XComponent = value;
        if (_XComponent != null)
        {
          // A new binder is created for every newly attached component, and the clear button is
          // recalculated to match that component's DataType.
          Binder = new AXBaseEditBinder(this, value);
          _XComponent.ObjectChanged += value_PropertyChanged;
          UpdateClearButton();
        }
      }
    }

    private void value_PropertyChanged(object sender, Framework.IAXObjectChangedEventArgs e)
    {
      if (e.IsResetOrPropertyName("DataMemberInfo"))
        UpdateClearButton();
    }

    private void UpdateClearButton()
    {
      // allow is false when there is no component or DataType is null. Otherwise it is true only
      // when ToBaseTypeIfNullable returns a different type from DataType itself.
      var allow = (AXComponent?.DataType != null && AXComponent.DataType.ToBaseTypeIfNullable() != AXComponent.DataType);
      DevExpress.XtraEditors.Controls.EditorButton clearButton = null;
      // Only the first Delete button is looked up, and one is added only when none exists, so
      // repeated calls never stack duplicate buttons.
      foreach (DevExpress.XtraEditors.Controls.EditorButton button in Properties.Buttons)
      {
        if (button.Kind == DevExpress.XtraEditors.Controls.ButtonPredefines.Delete)
        {
          clearButton = button;
          break;
        }
      }
      if (allow)
      {
        if (clearButton == null)
          this.Properties.Buttons.Add(new DevExpress.XtraEditors.Controls.EditorButton(DevExpress.XtraEditors.Controls.ButtonPredefines.Delete));
      }
      else if (clearButton != null)
        this.Properties.Buttons.Remove(clearButton);

    }
    /// <summary>
    /// Caches the flag in _ReadOnly and mirrors it to Properties.ReadOnly. A direct change to
    /// Properties.ReadOnly is not reflected back into _ReadOnly.
    /// </summary>
    public bool AXReadOnly
    {
      get
      {
        return _ReadOnly;
      }
      set
      {
        if (_ReadOnly == value)
          return;
        _ReadOnly = value;
        Properties.ReadOnly = value;
      }
    }

    /// <summary>
    /// The explicit interface member maps to the control's own ReadOnly property, not to
    /// AXReadOnly.
    /// </summary>
    bool Interfaces.IAXReadOnly.ReadOnly
    {
      get
      {
        return this.ReadOnly;
      }
      set
      {
        this.ReadOnly = value;
      }
    }

  }
}
