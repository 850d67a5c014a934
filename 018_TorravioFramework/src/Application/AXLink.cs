/*
 * Forwards Data, clicks and change notifications to an AXControl that may be attached. While
 * Control is set, Data reads and writes go to that control, and its ObjectChanged and DataChanged
 * events are re-raised from this link. With no control, Data is kept in a local field. Clicks go
 * through OnClick, which checks Enabled, clicks the attached control and then raises Clicked.
 */
namespace Torravio.Framework.Application
{
  using System;
  using System.Linq;

  /// <summary>
  /// <see cref="AXLink"/> is used for simulating multi-parent structure, for example.
  /// <see cref="AXLink"/> would get <see cref="Data"/> from its atached Control and vice versa.
  /// </summary>
  public class AXLink : AXSerializable
  {
    public AXLink(AXForm form, string name = null) : base(form, name)
    {
    }

    private object _Data;

    public AXControl Control
    {
      get
      {
        return _Control;
      }
      set
      {
        AXControl oldval = _Control;
        // Handlers are moved only when SetMemberValue reports a change, so assigning the same
        // control twice does not subscribe it twice. The previous control is unhooked so the link
        // stops relaying its events.
        if (SetMemberValue<AXControl>(nameof(Control), value, ref _Control))
        {
          if (oldval != null)
          {
            oldval.ObjectChanged -= oldval_ObjectChanged;
            oldval.DataChanged -= oldval_DataChanged;
          }
          if (value != null)
          {
            value.ObjectChanged += oldval_ObjectChanged;
            value.DataChanged += oldval_DataChanged;
          }
        }
      }
    }


    private void oldval_DataChanged(object sender, EventArgs e)
    {
      OnDataChanged(sender, e);
    }

    /// <summary>
    /// The local field is ignored while a control is attached, so a value set before attaching
    /// stays hidden until Control is cleared.
    /// </summary>
    public object Data
    {
      get
      {
        if (Control != null)
        {
          return Control.Data;
        }
        return _Data;
      }
      set
      {
        if (Control != null)
        {
          Control.Data = value;
        }
        else
        {
          _Data = value;
        }
      }
    }

    private bool _Enabled;

    protected virtual void OnDataChanged(object sender, EventArgs e)
    {
      DataChanged?.Invoke(sender, e);
    }

    public event EventHandler DataChanged;

    private void oldval_ObjectChanged(object sender, IAXObjectChangedEventArgs e)
    {
      OnAXObjectChanged(sender, e);
    }

    public override T GetMemberValue<T>(string propertyName, ref T value)
    {
      return base.GetMemberValue<T>(propertyName, ref value);
    }

    public TextSizeEnum FontSize
    {
      get
      {
        return GetMemberValue<TextSizeEnum>(nameof(FontSize), ref _FontSize);
      }
      set
      {
        SetMemberValue<TextSizeEnum>(nameof(FontSize), value, ref _FontSize);
      }
    }

    public bool Enabled
    {
      get
      {
        return GetMemberValue<bool>(nameof(Enabled), ref _Enabled);
      }
      set
      {
        SetMemberValue<bool>(nameof(Enabled), value, ref _Enabled);
      }
    }

    protected override void OnAXObjectChanged(object sender, IAXObjectChangedEventArgs e)
    {
      base.OnAXObjectChanged(sender, e);
    }

    private TextSizeEnum _FontSize;

    public virtual void Click()
    {
      OnClick(this, new EventArgs());
    }

    /// <summary>
    /// When Enabled is false nothing runs: neither the control's Click nor the Clicked event.
    /// </summary>
    protected virtual void OnClick(object sender, EventArgs e)
    {
      if (Enabled)
      {
        if (Control != null)
        {
          Control.Click();
        }
        Clicked?.Invoke(sender, e);
      }
    }


    public string GetClickedDelegates()
    {
      // Lists the method names of Clicked subscribers, one per line, and returns an empty string
      // when there are none.
      var result = String.Join(Environment.NewLine, Clicked?.GetInvocationList()?.Select(x => x.Method?.Name) ?? new string[0]);
      return result;
    }

    public event EventHandler Clicked;
    private AXControl _Control;

    public EventHandler ClickedHander
    {
      get
      {
        return new EventHandler(sourceClicked);
      }
    }

    /// <summary>
    /// Combines this link's Clicked subscribers with the attached control's ClickedHander so one
    /// invocation reaches both, always with this link as sender. Unlike OnClick, it does not check
    /// Enabled.
    /// </summary>
    private void sourceClicked(object sender, EventArgs args)
    {
      EventHandler handler = Control != null ? Clicked + Control.ClickedHander : Clicked;
      handler?.Invoke(this, new System.EventArgs());
    }
  }
}
