using System;
using Torravio.Framework;
using Torravio.Framework.Application;
using static Torravio.Framework.AXForm;
using Alvilia.Aplikace.Forms;
using Alvilia.Aplikace.Katalog.Ulohy;

namespace Alvilia.Aplikace
{
  public class KnihaHlavniKnihaForm:FormKniha<MesicniObratUctu>
  {
    AXMenuButton TlacitkoSestavaHK;

    public KnihaHlavniKnihaForm(AXFormTask? task = null) : base(task)
    {

    }

    public override void GenerujMenu()
    {
      base.GenerujMenu();

      TlacitkoSestavaHK = PridejTlacitkoAkce("Sestava obraty účtů", TlacitkoSestavaHK_Clicked);
      TlacitkoSestavaHK.ImageName = "Preview";
      TlacitkoSestavaHK.ImageVisibility = AXControl.AXImageVisibilityEnum.Any;
      TlacitkoSestavaHK.Enabled = true;
    }

    /// <summary>
    /// async void, because it is an event handler; exceptions after the await are not caught here.
    /// </summary>
    private async void TlacitkoSestavaHK_Clicked(object sender, System.EventArgs e)
    {
      // The account and month keys are read before awaiting, while the focused row is still the
      // one the user clicked. With no focused row both are 0 and the report opens unfiltered.
      int ucetOid = FocusedDataObject?.GetValue<int>($"{nameof(MesicniObratUctu.Ucet)}.Oid") ?? 0;
      int ucetniMesicOid = FocusedDataObject?.GetValue<int>($"{nameof(MesicniObratUctu.UcetniMesic)}.Oid") ?? 0;

      AXForm? taskObj = await new SestavaObratyUctu().RunEx();
      // The filter is applied only when the task returns the expected form; otherwise nothing is
      // shown.
      if (taskObj is FormSestavaObratyUctu formSestavaObraty)
      {
        // The filter is set before Show so that the form opens already narrowed to the account and
        // month.
        formSestavaObraty.NastavFilter(ucetOid, ucetniMesicOid);
        formSestavaObraty.Show();
      }
      
    }
  }
}
