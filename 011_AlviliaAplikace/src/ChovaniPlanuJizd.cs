/*
 * Behaviour attached to PlanJizd that turns off jumping to editing, adds menu actions and maps
 * PozadavekNaJizdu data to its plan's key. On a PlanJizd document form, a menu item loads machines
 * and employees into the open plan. On a FormKniha form, a button copies the daily ride tasks to
 * the next working day. Both handlers show a wait window, report any exception and hide the wait
 * form in finally.
 */
using Torravio.Framework;
using Torravio.Framework.Application;
using Torravio.Graphics;
using DevExpress.Data.Filtering;
using DevExpress.Xpo;
using System;
using System.Collections.Generic;

namespace Alvilia.Aplikace
{
	[AXProxy(typeof(PlanJizd))]
	public class ChovaniPlanuJizd : ChovaniDatVAplikaci
	{
		/// <summary>
		/// Always returns false, so plan data never offers a jump to editing, whatever the member.
		/// </summary>
		public override bool OdskocitDoOpravy(object data, string jakodClen, IAXDataDescription dat, IAXInteractive zPrvku)
		{
			return false;
		}

		public override void NastavHledacek(HledacekInfo info, IAXInteractive zPrvku, string jakoClen, IAXDataDescription data)
		{
			base.NastavHledacek(info, zPrvku, jakoClen, data);
		}

    public override List<AXMenuItem> DejMenuAkci(IAXInteractive proPrvek)
    {
      List<AXMenuItem> ret = base.DejMenuAkci(proPrvek);
      // The item is added only on a document form whose data type is PlanJizd, because the handler
      // later casts the form's Doklad to PlanJizd.
      if (proPrvek?.Form is Forms.FormDoklad fd && fd.DataType == typeof(PlanJizd))
      {
        AXMenuItem mi = new(fd, "prislusenstvi");
        mi.Caption = "Načti stroje a zaměstnance";
        mi.Enabled = true;
        mi.ImageName = "IDE";
        mi.Clicked += Mi_Clicked;
        ret.Add(mi);
      }
      // This check is independent of the one above, so a FormKniha form gets the generate button.
      if (proPrvek.Form is Alvilia.Aplikace.Forms.FormKniha)
      {
        AXMenuButton tb = new AXMenuButton(proPrvek.Form);
        tb.Caption = "Vydeneruj příští denní úkoly";
        tb.Clicked += Tlacitko_Clicked;
        tb.Enabled = true;
        tb.ImageName = "Action";
        ret.Add(tb);
      }
      return ret;
    }

    private void Tlacitko_Clicked(object sender, EventArgs e)
    {
      try
      {
        SupervisorCore.ShowWaitWindow("Generuji denní úkoly ...");
        PlanJizd.ZkopirujDenniUkolyJizdPoNasledujiciPracDen();
      }
      catch (Exception ex)
      {
        SupervisorCore.ShowException(ex);
      }
      finally
      {
        SupervisorCore.HideWaitForm();
      }
    }

    /// <summary>
    /// For PozadavekNaJizdu data the key is the request's Plan.Oid, with 0 as the default, so a
    /// request resolves to its plan.
    /// </summary>
    public override object DejKlicObjektu(IAXDataDescription data)
    {
      if (data?.DataType == typeof(PozadavekNaJizdu))
      {
        return data.GetValue("Plan.Oid", 0);
      }
      return base.DejKlicObjektu(data);
    }

    private void Mi_Clicked(object sender, EventArgs e)
    {
      try
      {
        AXMenuItem mi = sender as AXMenuItem;
        // Each cast is checked. If the sender, form or Doklad has another type, nothing loads and
        // only the wait form is hidden.
        if (mi!=null)
        {
          Forms.FormDoklad fd = mi.Form as Forms.FormDoklad;
          if (fd!=null)
          {
            PlanJizd pl = fd.Doklad as PlanJizd;
            if (pl!=null)
            {
              SupervisorCore.ShowWaitWindow("načítám stroje a zaměstnance pro denní úkoly ...");
              pl.NactiStrojeZamestnance();
            }
          }
        }
      }
      catch (Exception ex)
      {
        SupervisorCore.ShowException(ex);
      }
      finally
      {
        SupervisorCore.HideWaitForm();
      }
    }
  }
}
