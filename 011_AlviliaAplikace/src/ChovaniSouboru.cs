/*
 * Supplies Soubor behaviour: a menu entry that creates or opens the task linked to the focused
 * file, a checkbox lookup for the Stitky member and a Slozka categorization. The menu handler
 * looks up the file's Ukol Oid in the form's session and either builds a new Ukol holding the file
 * in its folder or hands the existing key to ChovaniAplikace.OpravData.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Torravio.Framework.Application;
using Torravio.Framework;
using DevExpress.Data.Filtering;
using DevExpress.XtraReports.Parameters;
using DevExpress.Xpo;
using Torravio;

namespace Alvilia.Aplikace
{
    [AXProxy(typeof(Soubor))]
    public class ChovaniSouboru : ChovaniSouboruSlozek
    {
        public override List<AXMenuItem> DejMenuAkci(IAXInteractive proPrvek)
        {
            List<AXMenuItem> menu = base.DejMenuAkci(proPrvek);
            var pridat = new AXMenuItem(proPrvek.Form, null)
                { Caption = "Vytvoř úkol", ImageName = "business%20objects/bo_task", ImageVisibility = AXControl.AXImageVisibilityEnum.Any, Enabled = true, BeginGroup = true };
            pridat.Clicked += PridatSoubor_Clicked;
            menu.Add(pridat);
            
            return menu;
        }

        /// <summary>
        /// Only the member named Stitky gets the checkbox lookup over Stitek through StitekSouboru;
        /// every other member falls back to the base definition.
        /// </summary>
        public override Torravio.Framework.AXLookupInfoBase DefinujInfoHledacku(Torravio.Framework.IAXInteractive proPrvek, string jakoClen, Torravio.Framework.IAXDataDescription data)
        {
            if (jakoClen == "Stitky")
                return new ZaskrtavaciHledacekInfo<Stitek, StitekSouboru>(proPrvek);

            return base.DefinujInfoHledacku(proPrvek, jakoClen, data);
        }

        /// <summary>
        /// The name argument is ignored; the criteria keep the folder with Oid 1 and the folders
        /// one or two levels beneath it, so deeper folders are left out.
        /// </summary>
        public override AXCategorizationInfo DejKategorizaci(IAXInteractive forControl, string nazev)
        {
            return new AXKategorizaceInfoAdv<Slozka, SouborVeSlozce, Soubor>(forControl) { Criteria = new BinaryOperator("Nadslozka.Oid", 1) | new BinaryOperator("Nadslozka.Nadslozka.Oid", 1) | new BinaryOperator("Oid", 1)};
        }


        private void PridatSoubor_Clicked(object sender, EventArgs e)
        {
            // The focused object is read from the form, not from the control; no focus or a key
            // that is not an int ends the handler without action.
            if (sender is AXMenuItem ami && ami.Form is IAXFocusedDataProvider idp)
            {
                if (idp.FocusedDataObject?.Key is int oidVyhled)
                {

                    var ukol = ami.Form.DataSpace.Session.Query<Soubor>().Where(x => x.Oid == oidVyhled).Select(x => x.Ukol.Oid).FirstOrDefault();
                    // Zero, which FirstOrDefault also returns when no Soubor row matches, leads to
                    // a new Ukol; any other value is treated as the key of an existing one.
                    if (ukol == 0)
                    {
                        if(ChovaniAplikace.DejFormDetailu(ami.Form, typeof(Ukol)) is Forms.FormKarta fk)
                        {
                            Ukol u = (Ukol)fk.Poridit();
                            u.GUID.VytvorSlozkuObjektuPokudPotreba();
                            // GetObjectByKey loads the file into the new task's session, since XPO
                            // links persistent objects only within one session.
                            u.GUID.Slozka.Soubory.Add(new SouborVeSlozce(u.Session) { Soubor = u.Session.GetObjectByKey<Soubor>(oidVyhled) });
                            fk.Show();
                        }
                    }
                    else
                    {
                        ChovaniAplikace.OpravData(typeof(Ukol), ukol);
                    }
                }
            }

        }
    }
}
