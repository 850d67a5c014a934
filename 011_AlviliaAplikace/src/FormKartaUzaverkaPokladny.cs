/*
 * Provides the card form for UzaverkaPokladny records. It flags the CastkaCelkem field by
 * comparing the counted balance with the recorded movement, and it adds a "Sestavit" action that
 * reloads the focused record's data.
 */
using Torravio.Framework;
using Torravio.Framework.Application;
using static Torravio.Framework.AXForm;
using Alvilia.Aplikace.Core;
using Alvilia.Aplikace.Forms;
using System;

namespace Alvilia.Aplikace
{
  public class FormKartaUzaverkaPokladny : FormKarta<UzaverkaPokladny>
  {
    AXMenuButton sestavitButton;

    #region Initialization
    protected override void Init()
    {
      base.Init();
    }
    #endregion

    #region SaveLoad
    #endregion

    #region Events

    #endregion

    #region Report
    #endregion

    public override AXInfoEnumType GetInfoType(AXDataComponent control)
    {
      UzaverkaPokladny u = FocusedDataObject;
      // vyhodnoceni CastkaCelkem proti vycetce
      if ((u != null) && (control?.FieldName == nameof(Vycetka.CastkaCelkem)))
      {
        // The counted total is compared with the difference between end and start balances. For
        // example, 1000 counted against 5000 − 4200 = 800 gives +200, which is a Warning. If
        // VycetkaZustatek is null, the result is null, both comparisons are false, and Success is
        // returned.
        decimal? rozdil = u.VycetkaZustatek?.CastkaCelkem - (u.ZustatekEvidence - u.PocatekEvidence);
        if(rozdil < 0)
        {
          return AXInfoEnumType.Critical;
        }
        else if(rozdil > 0)
        {
          return AXInfoEnumType.Warning;
        }
        return AXInfoEnumType.Success;
      }
      return base.GetInfoType(control);
    }

    #region Menu
    public override void GenerujMenu()
    {

      base.GenerujMenu();
      sestavitButton = PridejTlacitkoAkce(nameof(sestavitButton), sestavitButton_Clicked);
      sestavitButton.Enabled = true;
      sestavitButton.Caption = "Sestavit";
      sestavitButton.ImageName = "Summary";
    }

    private void sestavitButton_Clicked(object sender, EventArgs e)
    {
      // HideWaitForm sits in finally so that the wait window closes even when nacistData throws
      // and the error is shown.
      try
      {
        SupervisorCore.ShowWaitWindow("Sestavuje se výkaz");
        FocusedDataObject.nacistData();
      }
      catch (Exception er)
      {
        SupervisorCore.ShowException(er);
      }
      finally
      {
        SupervisorCore.HideWaitForm();
      }
    }
    #endregion
  }
}
