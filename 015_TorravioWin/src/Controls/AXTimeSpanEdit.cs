/*
 * Text editor for TimeSpan values, bound to an AXTimeSpanControl. Typed strings are parsed with
 * ToTimeSpan. The component's GetMask result drives a regex edit mask, a custom
 * AXTimeSpanFormatter display format and, for "hh", ToLongString formatting. ApplyMask runs on
 * reset or on a Mask property change. On key-down of the numeric keypad Decimal key, it issues a
 * synthetic press of key 0x27.
 */
using System;
using Torravio.Framework;
using DevExpress.XtraEditors;
using DevExpress.XtraEditors.Mask;
using DevExpress.Utils;
using Torravio.Win.Classes;

namespace Torravio.Win.Controls
{
  public class AXTimeSpanEdit: TextEdit, Interfaces.IAXReadOnly
  {
    public const uint KEYEVENTF_EXTENDEDKEY = 0x0001;
    public const uint KEYEVENTF_KEYUP = 0x0002;
    public const byte VK_RIGHT = 0x27;


    private Framework.Application.AXTimeSpanControl _AXComponent;
    private AXBinder _Binder;

    public AXTimeSpanEdit()
    {
      ParseEditValue += new DevExpress.XtraEditors.Controls.ConvertEditValueEventHandler(RepositoryItemTimeSpan_ParseEditValue);
      Properties.FormatEditValue += new DevExpress.XtraEditors.Controls.ConvertEditValueEventHandler(Properties_FormatEditValue);
      Properties.KeyDown += Properties_KeyDown;
    }

    void Properties_KeyDown(object sender, System.Windows.Forms.KeyEventArgs e)
    {
      if (e.KeyCode == System.Windows.Forms.Keys.Decimal)
      {
        // Calls KeybdEvent for key 0x27, the VK_RIGHT value: first a press and then a release
        // flagged with KEYEVENTF_KEYUP.
        NativeMethods.KeybdEvent(0x27, 0, KEYEVENTF_EXTENDEDKEY, UIntPtr.Zero);
        NativeMethods.KeybdEvent(0x27, 0, KEYEVENTF_EXTENDEDKEY | KEYEVENTF_KEYUP, UIntPtr.Zero);
      }
    }

    private void Properties_FormatEditValue(object sender, DevExpress.XtraEditors.Controls.ConvertEditValueEventArgs e)
    {
      if (e.Value is TimeSpan && AXComponent != null && AXComponent.GetMask() == "hh")
      {
        // The argument to ToLongString is true only while the editor is focused and not read-only,
        // so the text can differ between editing and display.
        e.Value = ((TimeSpan)e.Value).ToLongString(!Properties.ReadOnly && Focused);
        e.Handled = true;
      }
    }

    private void TimeSpanEdit_CustomDisplayText(object sender, DevExpress.XtraEditors.Controls.CustomDisplayTextEventArgs e)
    {
    }

    private void RepositoryItemTimeSpan_ParseEditValue(object sender, DevExpress.XtraEditors.Controls.ConvertEditValueEventArgs e)
    {
      if (e.Value is string)
        e.Value = ((string)e.Value).ToTimeSpan();
    }


    public AXBinder Binder
    {
      get { return _Binder; }
      set { _Binder = value; }
    }

    public Framework.Application.AXTimeSpanControl AXComponent
    {
      get { return _AXComponent; }
      set
      {
        // Reassigning the same instance returns early. A null value clears the binder.
        if (ReferenceEquals(_AXComponent, value))
          return;

        _AXComponent = value;
        if (value == null)
        {
          Binder = null;
          return;
        }
        Binder = new AXBaseEditBinder(this, value);
        // For an already loaded component, the handler runs once with an AfterLoad reason, so its
        // mask logic can run without waiting for a later change event.
        if (value.IsLoaded)
          value_PropertyChanged(value, new Framework.IAXObjectChangedEventArgs(value, Framework.IAXObjectChangedReasonEnum.AfterLoad));
        value.ObjectChanged += value_PropertyChanged;
      }
    }

    private void value_PropertyChanged(object sender, Framework.IAXObjectChangedEventArgs e)
    {
      if (AXComponent != null && e.IsResetOrPropertyName("Mask"))
        ApplyMask();
    }

    /// <summary>
    /// Unlike AXReadOnly in the other editors, this reads and writes Properties.ReadOnly directly
    /// and keeps no separate field.
    /// </summary>
    public bool AXReadOnly
    {
      get
      {
        return Properties.ReadOnly;
      }
      set
      {
        // Compares against Properties.ReadOnly, then writes Properties.ReadOnly.
        if (Properties.ReadOnly == value)
          return;
        Properties.ReadOnly = value;
      }
    }

    private void ApplyMask()
    {
      if (AXComponent != null)
      {
        // The mask string from GetMask picks the edit pattern and also becomes
        // DisplayFormat.FormatString, which AXTimeSpanFormatter receives.
        var mask = AXComponent.GetMask();
        base.Properties.Mask.MaskType = MaskType.RegEx;
        base.Properties.Mask.AutoComplete = AutoCompleteType.Optimistic;
        base.Properties.Mask.ShowPlaceHolders = false;
        // In the non-"hh" pattern, "12:30" matches the first alternative, with "12" taken by
        // 1?[0-9]. "25:00" matches only the second alternative, which allows any two digits for
        // hours.
        if (mask == "hh")
          base.Properties.Mask.EditMask = @"(1?[0-9]) hod\. [0-5][0-9] min\.|([0-9][0-9]) hod\. [0-5][0-9] min\.";
        else
          base.Properties.Mask.EditMask = @"(1?[0-9]):[0-5][0-9]|([0-9][0-9]):[0-5][0-9]";
        base.Properties.Mask.UseMaskAsDisplayFormat = false;
        Properties.DisplayFormat.Format = new AXTimeSpanFormatter();
        Properties.DisplayFormat.FormatType = FormatType.Custom;
        Properties.DisplayFormat.FormatString = mask;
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
