/*
 * Provides behaviour for stock cards and machines. On stock cards, lookups and new records work
 * with Produkt. The book view gets buttons that run the MINMAX robot over the selected items and
 * open a sales analysis for the focused item. For machines, a newly created Stroj is pre-filled
 * from the record it was created from: a service order, a subcontractor, a delivery-note movement
 * row, or a product.
 */
#region Using directives

using System;
using System.Data;
using System.Linq;
using DevExpress.Xpo;
using Torravio.Framework;
using System.Collections;
using System.Linq.Expressions;
using DevExpress.Data.Filtering;





using Torravio.Framework.Application;
using System.Collections.Generic;

using Alvilia.Aplikace.Forms;

#endregion

namespace Alvilia.Aplikace
{
    [AXProxy(typeof(SkladovaKarta))]
    public class ChovaniSkladovychKaret : ChovaniDatVAplikaci
    {
        /// <summary><seealso cref="ChovaniDatVAplikaci.DejTypDatDosazitelnych"/></summary>
        public override Type DejTypDatDosazitelnych(IAXInteractive zPrvku)
        {
            // Records chosen or created from a stock card are products, not stock cards.
            return typeof(Produkt);
        }

        /// <summary><seealso cref="ChovaniDatVAplikaci.DejTypyDatZalozitelnych"/></summary>
        public override IList<Type> DejTypyDatZalozitelnych(IAXInteractive zPrvku)
        {
            return new List<Type> { typeof(Produkt) };
        }

        public override List<AXMenuItem> DejMenuAkci(IAXInteractive proPrvek)
        {
            List<AXMenuItem> seznam = base.DejMenuAkci(proPrvek);

            if (proPrvek.Form is FormKniha)
            {
                // BeginGroup on the first button starts a new group, so the three buttons added
                // only in the book view sit together.
                AXMenuButton tlacitko = new AXMenuButton(proPrvek.Form, "robot");
                tlacitko.BeginGroup = true;
                tlacitko.Caption = "Robot MINMAX";
                tlacitko.ImageName = "icon%20builder/actions_reload";
                tlacitko.Enabled = true;
                tlacitko.Clicked += Robot_Clicked;
                seznam.Add(tlacitko);

                AXMenuButton tlacitko2 = new AXMenuButton(proPrvek.Form, "analyzaprodeju");
                tlacitko2.Caption = "Analýza prodejů";
                tlacitko2.Enabled = true;
                tlacitko2.ImageName = "outlook%20inspired/salesanalysis";
                tlacitko2.Clicked += Analyzaprodeju_Clicked;
                seznam.Add(tlacitko2);

                AXMenuButton robotskutecnost = new AXMenuButton(proPrvek.Form, "robotskutecnost");
                robotskutecnost.Caption = "Přepiš robota do skutečnosti";
                robotskutecnost.Enabled = true;
                robotskutecnost.ShowMode = AXMenuItem.MenuShowModeEnum.Free;
                robotskutecnost.ImageName = "action";
                robotskutecnost.Clicked += Robotskutecnost_Clicked;
                seznam.Add(robotskutecnost);
            }

            return seznam;
        }

        void Robotskutecnost_Clicked(object sender, EventArgs e)
        {
            try
            {
            }
            finally
            {
                // Hides the wait form even though nothing is shown before it.
                SupervisorCore.HideWaitForm();
            }
        }

        void Robot_Clicked(object sender, EventArgs e)
        {
            try
            {
                AXMenuItem mi = sender as AXMenuItem;
                if (mi != null)
                {
                    IAXDataSelectionProvider form = mi.Form as IAXDataSelectionProvider;
                    if (form != null)
                    {
                        // Nothing runs unless the user answers Yes. The finally block still hides
                        // the wait form.
                        if (SupervisorCore.ShowDialogMessage("Přejete si pustit robota MINMAX?", "", SupervisorCore.AXDialogButtons.YesNo) == SupervisorCore.AXDialogResultEnum.Yes)
                        {
                            // Each selected stock card contributes the Oid of its Polozka. The
                            // robot receives these Oids with null and 0 as its other arguments.
                            int[] poleSKupinZbozi = form.SelectedDataObjects.Select(x=> x.GetValue<int>("Polozka.Oid")).ToArray();

                            SupervisorCore.ShowWaitWindow("počítám min a max ...");
                            int[] poleSkupinZboziLambda = poleSKupinZbozi;
                            BLRobotMinMax.NaplnMinMaxZboziPodleDostupnosti(null, 
                                poleSkupinZboziLambda, 0);
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                // Any exception, including one from the robot, is shown to the user, and the wait
                // form is still hidden afterwards.
                SupervisorCore.ShowException(ex);
            }
            finally
            {
                SupervisorCore.HideWaitForm();
            }
        }

        async void Analyzaprodeju_Clicked(object sender, EventArgs e)
        {
            AXMenuItem menuItem = sender as AXMenuItem;
            if (menuItem != null)
            {
                IAXFocusedDataProvider x = menuItem.Form as IAXFocusedDataProvider;
                if (x != null && x.FocusedDataObject != null)
                {
                    // Builds the "prodeje" dashboard filter from the focused card's item. It uses
                    // the item's Oid, with 0 as the default, and its computed minimum, maximum and
                    // protection stock days.
                    object[] parametry = new object[] {
                        new NamedParameter() { Name = "serializace", Value = "prodeje" },
                        new NamedParameter() { Name = "filtr", Value = new NamedParameter[] {
                            new NamedParameter() { Name = "produkt", Value = x.FocusedDataObject.GetValue<int>("Polozka.Oid", 0) },
                            new NamedParameter() { Name = "dnymin", Value = x.FocusedDataObject.GetValue<int>("Polozka.PocetDnuZasobyMinVypocteny") },
                            new NamedParameter() { Name = "dnymax", Value = x.FocusedDataObject.GetValue<int>("Polozka.PocetDnuZasobyMaxVypocteny") },
                            new NamedParameter() { Name = "dnyhajeni", Value = x.FocusedDataObject.GetValue<int>("Polozka.PocetDnuHajeniZasobyVypocteny") }
                        } }
                    };

                    // The handler is async void, so it returns to the caller at this await. The
                    // dashboard is shown modally once it has been created.
                    FormNastenka form = await new Nastenka().RunEx(parametry) as FormNastenka;
                    form.IsDialog = true;
                    form.ShowDialog();
                }
            }
        }
    }
}

namespace Alvilia.Aplikace
{
    [AXProxy(typeof(Stroj))]
    public class ChovaniStroje : ChovaniDatVAplikaci
    {
        /// <summary><seealso cref="ChovaniDatVAplikaci.DejTypyDatZalozitelnych"/></summary>
        public override IList<Type> DejTypyDatZalozitelnych(IAXInteractive zPrvku)
        {
            // Adds nothing to the base list of types that can be created.
            return base.DejTypyDatZalozitelnych(zPrvku);
        }

        /// <summary> 
        /// Po načtení dat a pro specifické forms.. napln některé hodnoty podle kontextu pro náročnější mapping na client serverové úrovni
        /// </summary>
        /// <param name="zDat">Zdroj dat, ze kterého se data načítají. Objekt pro hostitelský prostředek v němž byla data vytvořena.</param>
        /// <param name="veFormu">hostitelský prostředek</param>
        /// <param name="vInterakci">Prostředek v hostitelském kontejneru, v němž byla data vytvořena.</param>
        /// <param name="doFormu">Část rozhraní pro zobrazení a editaci dat.</param>
        /// <param name="data">Data nová data</param>
        public override void PoNacteniDat(DatovyObjekt data, AXForm doFormu, IAXDataDescription zDat, AXForm veFormu, AXInteraction vInterakci)
        {
            // Each block fills a new machine from one kind of source. The delivery-note block
            // reads the grid row and can overwrite the name set earlier. The product block runs
            // last, so its name and code win.
            base.PoNacteniDat(data, doFormu, zDat, veFormu, vInterakci);
            Stroj stroj = data as Stroj;

            ServisniZakazka servZakazka = zDat as ServisniZakazka;
            if (servZakazka != null && stroj != null && stroj.IsNew && servZakazka?.Odberatel != null)
            {
                // The customer is looked up by Oid in the machine's session, so it belongs to that
                // session. If no such subject is found, Subjekt becomes null.
                stroj.Subjekt = stroj.Session.Query<Subjekt>().FirstOrDefault(x => x.Oid == servZakazka.Odberatel.Oid);

                // A machine from an internal repair order is marked as not foreign. Otherwise the
                // value from the base is kept.
                if (servZakazka.InterniOprava)
                {
                    stroj.CiziStroj = false;
                }
            }

            Subdodavatel subd = zDat as Subdodavatel;
            if (subd != null && stroj != null && stroj.IsNew)
            {
                // A machine created from a subcontractor takes its name as both short name and
                // name and is marked as not foreign.
                stroj.Zkratka = subd.Nazev;
                stroj.Nazev = subd.Nazev;
                stroj.CiziStroj = false;
            }

            // pro příjmy stroujů
            AXColumnBase columnCreator = vInterakci.Creator as AXColumnBase;
            if (columnCreator != null)
            {
                // A machine created from a grid column whose focused row is a movement on a
                // delivery note takes its purchase data from that note and that movement.
                PohybProduktu pohyb = columnCreator.View.FocusedDataObject as PohybProduktu;
                if (pohyb != null)
                {
                    if (stroj != null && stroj.IsNew)
                    {
                        DodaciList dl = (pohyb.Doklad) as DodaciList;
                        if (dl != null)
                        {
                            if (dl.Subjekt != null)
                            {
                                stroj.Subjekt = stroj.Session.Query<Subjekt>().FirstOrDefault(x => x.Oid == dl.Subjekt.Oid);
                            }

                            stroj.DatumKoupe = dl.Datum;
                            // The purchase price is the movement's amount including VAT. The
                            // supplier code is the product's code. The name comes from the
                            // movement's Text1.
                            stroj.PorizovaciCena = pohyb.CastkaSDphKc;
                            stroj.KodDodavatele = pohyb.Produkt?.Kod;
                            stroj.Nazev = pohyb.Text1;

                            if (pohyb.Produkt?.Zaruka?.DelkaZarukyvMesicich > 0)
                            {
                                // The warranty end is the note date plus the product's warranty
                                // months. For example, 24 months from the 15th gives the 15th two
                                // years later. With no warranty, or zero months, ZarukaDo is not
                                // changed.
                                stroj.ZarukaDo = dl.Datum.AddMonths(pohyb.Produkt.Zaruka.DelkaZarukyvMesicich);
                            }
                        }
                    }
                }
            }

            Produkt produkt = zDat as Produkt;
            if (produkt != null && stroj != null && stroj.IsNew && produkt != null)
            {
                // A machine created from a product copies its name and code.
                stroj.Nazev = produkt.Nazev;
                stroj.Kod = produkt.Kod;
            }
        }
    }
}
