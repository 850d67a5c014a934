/*
 * Acts as the behaviour proxy for Lokalita. A finder opened without a member shows only active
 * localities. On code-list forms, an extra menu button refreshes localities from orders.
 */
using Torravio.Framework;
using Torravio.Framework.Application;
using Alvilia.Aplikace.Forms;
using System.Collections.Generic;
using DevExpress.Xpo;
using DevExpress.Data.Filtering;

namespace Alvilia.Aplikace
{
    [AXProxy(typeof(Lokalita))]
    public class ChovaniLokalita : ChovaniDatVAplikaci
    {
        public override void NastavHledacek(HledacekInfo info, IAXInteractive zPrvku, string jakoClen, IAXDataDescription data)
        {
            // Runs before the base call, so base sees this criteria already set. A finder opened
            // for a named member gets no active-only filter here.
            if (jakoClen == null)
            {
                info.Criteria = new BinaryOperator("Aktivni", true);
            }
            base.NastavHledacek(info, zPrvku, jakoClen, data);
        }

        public override List<AXMenuItem> DejMenuAkci(IAXInteractive proPrvek)
        {
            List<AXMenuItem> akce = base.DejMenuAkci(proPrvek);
            // Only FormCiselnik forms get the button; on any other form the base menu is returned
            // unchanged.
            if (proPrvek.Form is FormCiselnik)
            {
                AXMenuButton mb = new AXMenuButton(proPrvek.Form);
                mb.Caption = "Aktualizuj lokality podle zakázek";
                mb.Clicked += Tlacitko_Clicked;
                mb.Enabled = true;
                mb.ImageName = "Action";
                akce.Add(mb);
            }
            return akce;
        }

        private void Tlacitko_Clicked(object sender, System.EventArgs e)
        {
            // The handler ignores sender and the form; the refresh is a static call on Lokalita.
            Lokalita.AktualizujLokalityPodleZakazek();
        }
    }
}
