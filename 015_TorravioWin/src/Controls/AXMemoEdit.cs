/*
 * Multi-line text editor that binds to an AXDataComponent through an AXBinder. When Enter is
 * pressed it inserts a line break at the caret. Attaching a component creates a binder and applies
 * the mask. Later, resets or BorderVisible changes on that component reapply the mask.
 */
using System;
using DevExpress.XtraEditors;
using System.Windows.Forms;

namespace Torravio.Win.Controls
{
  public partial class AXMemoEdit: MemoEdit, Interfaces.IAXReadOnly, Interfaces.IAXControl    
  {
    private Framework.Application.AXDataComponent _XComponent;
    private AXBinder _Binder;

    public AXMemoEdit()
    {
    }

    protected override void OnKeyDown(KeyEventArgs e)
    {
      // Replaces the current selection with Environment.NewLine and marks the key handled. The
      // base handler still runs afterwards.
      if (e.KeyCode == Keys.Enter)
      {
        SelectedText = Environment.NewLine;
        e.Handled = true;
      }
      base.OnKeyDown(e);
    }

    private bool _ReadOnly;
    public AXLayoutItemControl LayoutItem { get; set; }

    public void BeginDataUpdate()
    {
      BeginAcceptEditValue();
    }

    public void EndDataUpdate()
    {
      EndAcceptEditValue();
    }

    protected override void Dispose(bool disposing)
    {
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
        // Ignores reassignment of the same instance, and unsubscribes from the old component
        // before switching to the new one.
        if (ReferenceEquals(_XComponent, value))
          return;
        if (_XComponent != null)
          _XComponent.ObjectChanged -= value_PropertyChanged;

        _XComponent = value;
        if (_XComponent != null)
        {
          Binder = new AXBaseEditBinder(this, value);
          // The mask is applied once on attach, before the change handler is subscribed.
          ApplyMask();
          _XComponent.ObjectChanged += value_PropertyChanged;
        }
      }
    }

    private void value_PropertyChanged(object sender, Framework.IAXObjectChangedEventArgs e)
    {
      // The null check covers events that arrive after the component has been cleared.
      if (AXComponent != null && e.IsResetOrPropertyName("BorderVisible"))
        ApplyMask();
    }

    /// <summary>
    /// Stores the flag in _ReadOnly and mirrors it to Properties.ReadOnly.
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
    /// The explicit interface member forwards to the control's ReadOnly property, not to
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
