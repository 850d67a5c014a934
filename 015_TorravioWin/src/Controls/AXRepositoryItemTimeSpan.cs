/*
 * Repository item that edits TimeSpan values as text. Typed strings are parsed with ToTimeSpan.
 * Values are shown either through ToLongString, when the display format starts with "h", or
 * through TimeSpan.ToString. Its Mask getter configures a regex mask chosen by whether the display
 * format string is "hh". On key-up of the numeric keypad Decimal key, it issues a synthetic key
 * press for 0x20.
 */
using DevExpress.Utils;
using DevExpress.XtraEditors.Controls;
using DevExpress.XtraEditors.Mask;
using DevExpress.XtraEditors.Repository;
using System;
using Torravio.Framework;
using System.Runtime.InteropServices;

namespace Torravio.Win.Controls
{
  public class AXRepositoryItemTimeSpan : RepositoryItemTextEdit
  {
    public const uint KEYEVENTF_EXTENDEDKEY = 0x0001;
    public const uint KEYEVENTF_KEYUP = 0x0002;
    public const byte VK_SPACE = 0x20;

    public AXRepositoryItemTimeSpan()
    {
      ParseEditValue += RepositoryItemTimeSpan_ParseEditValue;
      FormatEditValue += RepositoryItemTimeSpan_FormatEditValue;
      CustomDisplayText += RepositoryItemTimeSpan_CustomDisplayText;
      // The key-up event is wired to the handler named Properties_KeyDown.
      KeyUp += Properties_KeyDown;
    }

    void Properties_KeyDown(object sender, System.Windows.Forms.KeyEventArgs e)
    {
      if (e.KeyCode == System.Windows.Forms.Keys.Decimal)
      {
        // Calls KeybdEvent twice for key 0x20, the VK_SPACE value: first without and then with
        // KEYEVENTF_KEYUP, giving a press followed by a release.
        NativeMethods.KeybdEvent(0x20, 0, KEYEVENTF_EXTENDEDKEY, UIntPtr.Zero);
        NativeMethods.KeybdEvent(0x20, 0, KEYEVENTF_EXTENDEDKEY | KEYEVENTF_KEYUP, UIntPtr.Zero);
      }
    }

    void RepositoryItemTimeSpan_CustomDisplayText(object sender, CustomDisplayTextEventArgs e)
    {
      // The check is case-sensitive, so "hh" takes this branch but "HH" falls through to the
      // lowercased TimeSpan.ToString path.
      if(e.Value is TimeSpan)
        if (this.DisplayFormat.FormatString?.StartsWith("h") == true)
        {
          e.DisplayText = ((TimeSpan)e.Value).ToLongString(false);
          return;
        }
      if (e.Value is TimeSpan ts)
        try
        {
          // For example, "HH" becomes "hh" and shows whole hours as two digits. "HH:mm" becomes
          // "hh:mm", which throws because TimeSpan custom formats need ':' escaped, so the catch
          // falls back to the default ToString.
          var format = this.DisplayFormat.FormatString?.ToLower();
          e.DisplayText = string.IsNullOrEmpty(format) ? ts.ToString() : ts.ToString(format);
        }
        catch { e.DisplayText = ts.ToString(); }
    }

    void RepositoryItemTimeSpan_FormatEditValue(object sender, ConvertEditValueEventArgs e)
    {
      // Skips calls where the sender is a RepositoryItemTextEdit, and applies only when the format
      // string is exactly "hh". The argument to ToLongString is the negated ReadOnly flag.
      if (!(sender is RepositoryItemTextEdit) && e.Value is TimeSpan)
        if (this.DisplayFormat.FormatString == "hh")
        {
          TimeSpan ts = (TimeSpan)e.Value;
          e.Value = ts.ToLongString(!this.ReadOnly);
          e.Handled = true;
        }
    }

    private void RepositoryItemTimeSpan_ParseEditValue(object sender, ConvertEditValueEventArgs e)
    {
      if (e.Value is string)
        e.Value = ((string)e.Value).ToTimeSpan();
    }

    public override MaskProperties Mask
    {
      get
      {
        // Every read of Mask rewrites the settings on the base mask object, so the mask type
        // follows the current DisplayFormat.FormatString.
        var mask = base.Mask;
        mask.MaskType = MaskType.RegEx;
        mask.AutoComplete = AutoCompleteType.Optimistic;
        mask.SaveLiteral = true;
        mask.IgnoreMaskBlank = true;
        mask.ShowPlaceHolders = false;
        mask.PlaceHolder = '_';
        if(this.DisplayFormat.FormatString== "hh")
          mask.EditMask = @"(\d{0,2} hod\.) (\d{0} | (\d{1}|([0-5][0-9])) min\.)";
        else
          mask.EditMask = @"(1?[0-9]):[0-5][0-9]|([0-9][0-9]):[0-5][0-9]";
        mask.UseMaskAsDisplayFormat = false;
        return mask;
      }
    }


  }
}
