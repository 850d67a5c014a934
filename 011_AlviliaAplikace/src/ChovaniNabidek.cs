/*
 * Supplies the behaviour for offers (Nabidka). It narrows the finders for the subject and machine
 * members, and adds a "Vystavit OD" action to the offer book. That action opens a received-order
 * detail form and hands it the keys of the selected offers before a new record is started. It also
 * holds a handler that cancels the focused offer and reloads the list. Members other than Subjekt
 * and Stroj go to the base finder setup.
 */
using System;
using Torravio.Framework;
using System.Collections.Generic;
using Torravio.Framework.Application;
using Alvilia.Komunikace.Core;
using System.Linq;

namespace Alvilia.Aplikace
{
    [AXProxyAttribute(typeof(Nabidka))]
    public class ChovaniNabidek : ChovaniDokladu
    {
        public override void NastavHledacek(HledacekInfo info, IAXInteractive zPrvku, string jakoClen, IAXDataDescription data)
        {
            if (jakoClen == "Subjekt")
            {
                if (data is Doklad)
                {
                    // Offers subjects marked as customers, plus any subject whose DataInfo is not
                    // the one for Osoba; the two conditions are joined by OR.
                    int keyOsoba = SupervisorKlasikCore.DejKlicDataInfa(typeof(Osoba));
                    info.Criteria = new DevExpress.Data.Filtering.BinaryOperator("JeOdberatel", true);
                    info.Criteria |= new DevExpress.Data.Filtering.BinaryOperator("DataInfo.Oid", keyOsoba, DevExpress.Data.Filtering.BinaryOperatorType.NotEqual);
                }
            }
            else if (jakoClen == "Stroj")
            {
                Nabidka nabidka = data as Nabidka;
                if (nabidka != null)
                {
                    Subjekt subjekt = nabidka.Subjekt;
                    if (subjekt != null)
                    {
                        // Machines must be foreign and belong either to the offer's subject or to
                        // its legal subject. If PravniSubjekt is null, the second comparison is
                        // against null.
                        info.Criteria = new DevExpress.Data.Filtering.BinaryOperator("CiziStroj", true) &
                                        (new DevExpress.Data.Filtering.BinaryOperator("Subjekt.Oid", subjekt.Oid) |
                                        new DevExpress.Data.Filtering.BinaryOperator("Subjekt.Oid", subjekt.PravniSubjekt?.Oid));
                    }
                    else
                    {
                        info.Criteria = new DevExpress.Data.Filtering.BinaryOperator("CiziStroj", true);
                    }

                    // The name is cut to 50 characters, and the extra column renders DatumKoupe as
                    // day.month.year with no padding, e.g. 5.3.2021.
                    info.NazevZobrazovanehoSloupce = "Kod+' '+Substring(Nazev,0,50)";
                    info.SloupecDalsiInfo = "KodDodavatele + ' | ' +  VyrobniCislo + ' | ' + tostr(GetDay(DatumKoupe)) + '.' + tostr(GetMonth(DatumKoupe)) + '.' + tostr(GetYear(DatumKoupe))";
                }
            }
            else
            {
                base.NastavHledacek(info, zPrvku, jakoClen, data);
            }
        }

        public override List<AXMenuItem> DejMenuAkci(IAXInteractive proPrvek)
        {
            List<AXMenuItem> menuPolozky = base.DejMenuAkci(proPrvek);

            // In Projekt2010 mode only the base menu items are returned.
            if (SupervisorKlasikCore.Projekt2010)
            {
                return menuPolozky;
            }

            if (proPrvek.Form.Task is KnihaNabidek)
            {
                // The action is not offered when the offer book is opened as a finder.
                if (((Forms.FormData)proPrvek.Form).FormJakoHledacek == false)
                {
                    AXMenuButton item = new AXMenuButton(proPrvek.Form, "vystavitOD");
                    item.BeginGroup = true;
                    item.Caption = "Vystavit OD";
                    item.Enabled = true;
                    item.ImageName = "Forward";
                    item.Clicked += VystavitOD_Clicked;
                    menuPolozky.Add(item);
                }
            }

            return menuPolozky;
        }

        private void VystavitOD_Clicked(object? sender, EventArgs e)
        {
            Forms.FormData form = (Forms.FormData)((AXMenuItem)sender!).Form;

            // Only selected objects whose type is Nabidka are used. If none are selected, nothing
            // opens.
            var selectedNabidky = form.SelectedDataObjects?.Where(x => x.DataType == typeof(Nabidka));
            if (selectedNabidky != null && selectedNabidky.Any())
            {
                IAXInteractive openedOf = ChovaniAplikace.DejFormDetailu(form, typeof(ObjednavkaDosla));
                if (openedOf is FormDokladObjednavkyDosle ofForm)
                {
                    // The offer keys are cast to int and stored on the form before Poridit starts
                    // the new order and Show displays it.
                    ofForm.KliceNabidekNacteni = selectedNabidky.Select(x => (int)x.Key).ToArray();
                    ofForm.Poridit();
                    ofForm.Show();
                }
            }

            return;
        }

        private void NactiDL_Clicked(object? sender, EventArgs e)
        {
            Forms.FormData form = ((AXMenuItem)sender!).Form as Forms.FormData;
            IAXDataDescription data = form.FocusedDataObject;
            if (data.DataType == typeof(Nabidka))
            {
                string message = "";
                bool OK = true;
                using (DatovyProstor prostor = new DatovyProstor())
                {
                    Nabidka novyDoklad = data.GetDataObject(prostor) as Nabidka;
                    // Nothing happens unless the offer can be locked for correction. Saving is
                    // attempted only after a successful Stornovat.
                    if (novyDoklad.ZablokujKOprave())
                    {

                        OK = novyDoklad.Stornovat(ref message);
                        if (OK)
                        {
                            OK = prostor.Ulozit();
                        }
                        prostor.Prerusit();

                        // On failure the cancellation text from Stornovat is shown as an error. On
                        // success an information message follows and the list reloads.
                        if (!OK)
                        {
                            SupervisorCore.ShowDialogMessage(string.Format("Chyba při stornu:{0} {1}", System.Environment.NewLine, message), "", default(SupervisorCore.AXDialogButtons), SupervisorCore.AXDialogIcons.Error);
                            return;
                        }
                        SupervisorCore.ShowDialogMessage(string.Format("Doklad stornován."), "", default(SupervisorCore.AXDialogButtons), SupervisorCore.AXDialogIcons.Information);
                        form.ReloadData(false);
                    }
                }
            }
        }
    }
}
