/*
 * Adds a merge button for FunkceOsoby to the action menu of every control. Clicking it in a column
 * view with a focused row and several selected rows asks for confirmation. Every VazbaOsoby
 * pointing to the other selected functions is then moved to the focused one, the others are
 * deleted, and everything is saved in one DatovyProstor.
 */
using Torravio.Framework;
using Torravio.Framework.Application;
using System;
using System.Collections.Generic;
using System.Linq;

#nullable enable
namespace Alvilia.Aplikace
{
    [AXProxyAttribute(typeof(FunkceOsoby))]
    public class ChovaniFunkciOsob : ChovaniDatVAplikaci
    {
        public ChovaniFunkciOsob() : base() { }

        public override List<AXMenuItem> DejMenuAkci(IAXInteractive proPrvek)
        {
            var hm = base.DejMenuAkci(proPrvek);
            AXMenuButton mi;
            hm.Add(mi = new AXMenuButton(proPrvek.Form, "slouceni")
            {
                Caption = "Sloučení funkcí",
                BeginGroup = true,
                ImageName = "Team",
                Enabled = true,
            });
            mi.Clicked += Mi_Clicked;
            // The handler finds the column view through ForControl, so this link must be set.
            mi.ForControl = proPrvek;
            return hm;
        }

        private void Mi_Clicked(object? sender, EventArgs e)
        {
            if (sender is AXMenuItem cmi && cmi.ForControl is AXColumnsView cv)
            {
                // Merging needs a focused row and at least two selected rows.
                if (cv.FocusedDataObject is not null && cv.SelectedDataObjects.Count > 1)
                {
                    using DatovyProstor dp = new DatovyProstor();
                    if(cv.FocusedDataObject.GetDataObject(dp) is FunkceOsoby prvni)
                    {
                        // The focused function is removed by key. Example: selected 3, 7 and 9
                        // with 7 focused leaves 3 and 9, and the dialog shows 2.
                        var zbytek = cv.SelectedDataObjects.Where(x => (int)x.Key != (int)prvni.Key).ToList();
                        if(zbytek.Count > 0)
                        {
                            if(SupervisorCore.ShowDialogMessage($"Přejete si sloučit funkce subjektů ({zbytek.Count}) do fukce {prvni}?", "Dotaz",SupervisorCore.AXDialogButtons.YesNo)== SupervisorCore.AXDialogResultEnum.Yes)
                            {
                                foreach(var f in zbytek)
                                {
                                    if(f.GetDataObject(dp) is FunkceOsoby o)
                                    {
                                        SlucOsoby(o, prvni);
                                        o.Delete();
                                    }
                                }
                                // A single save covers both the re-pointed links and the
                                // deletions; if it fails, the data space's exception is shown.
                                if(!dp.Save(true))
                                {
                                    SupervisorCore.ShowException(dp.Exception);
                                }
                            }
                        }
                    }
                }
            }
        }

        private void SlucOsoby(FunkceOsoby zFunkce, FunkceOsoby doFunkce)
        {
            // Moves each link that uses the merged-away function onto the target. The changes are
            // only written by the caller's save.
            var slozky = doFunkce.Session.Query<VazbaOsoby>().Where(x => x.Funkce.Oid == zFunkce.Oid);
            foreach(var s in slozky)
            {
                s.Funkce = doFunkce;
            }
        }
    }
}
