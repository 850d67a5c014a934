/*
 * Adds a Spustit toolbar item to column views of NaplanovanaUloha records, and clicking it turns
 * the focused scheduled task into a new PozadavekNaAutomat. The handler takes the focused row's
 * key and opens its own DatovyProstor. It loads the logged-in user and the task, copies the task's
 * fields into the request and saves. Any failure along the way is logged and shown in a dialog.
 */
using System;
using System.Collections.Generic;
using Torravio.Framework;
using System.Windows.Forms;
using Torravio.Framework.Application;
using static Alvilia.Aplikace.SupervisorKlasikCore;

namespace Alvilia.Aplikace
{
    [AXProxy(typeof(NaplanovanaUloha))]
    public class ChovaniNaplanovaneUlohy : ChovaniDatVAplikaci
    {
        public override List<AXMenuItem> DejMenuAkci(IAXInteractive proPrvek)
        {
            var menuAkci = base.DejMenuAkci(proPrvek);         
            // Only column views get the item; any other element receives the base menu unchanged.
            if (proPrvek is AXColumnsView)
            {
                var cmiSpustit = new AXMenuItem(proPrvek.Form, null) { Caption = "Spustit" };
                cmiSpustit.Clicked += Cmi_Clicked;
                cmiSpustit.Enabled = true;
                cmiSpustit.ShowMode = AXMenuItem.MenuShowModeEnum.MWTool;
                cmiSpustit.ImageName = "arrows/next";
                menuAkci.Add(cmiSpustit);
            }
            return menuAkci;
        }        

        async void Cmi_Clicked(object sender, EventArgs e)
        {
            try
            {
                if (sender is AXMenuItem ami && ami.Form is IAXFocusedDataProvider fdp)
                {
                    var keyValueObject = fdp.FocusedDataObject.Key;

                    // A key that is not an int is ignored silently, and so is a sender that is not
                    // an AXMenuItem on a focused-data form.
                    if (keyValueObject is int naplOid)
                    {
                        using var dsp = new DatovyProstor();

                        var uzivatel = dsp.Session.GetObjectByKey<Uzivatel>(Uzivatel.OidPrihlasenehoUzivatele);
                        var naplanovanaUloha = dsp.Session.GetObjectByKey<NaplanovanaUloha>(naplOid);

                        var uloha = new PozadavekNaAutomat(dsp.Session);
                        uloha.Uloha = naplanovanaUloha.Uloha;
                        uloha.Priorita = naplanovanaUloha.Priorita;
                        uloha.Skupina = naplanovanaUloha.Skupina;
                        uloha.Input = naplanovanaUloha.Input;
                        // Date and repetition are not copied: the request is stamped with the
                        // current time and Opakovani 1.
                        uloha.Datum = DateTime.Now;
                        uloha.Opakovani = 1;
                        uloha.Uzivatel = uzivatel;

                        // A failed save is rethrown as dsp.Exception so the catch below logs and
                        // shows it.
                        if (!dsp.Save(true))
                        {
                            throw dsp.Exception;
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                SupervisorCore.LogException(ex);
                SupervisorCore.ShowDialogMessage(ex.Message, "");
            }
        }       
    }
}
