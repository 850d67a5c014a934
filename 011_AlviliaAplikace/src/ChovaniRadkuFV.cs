/*
 * Provides lookup filters and context-menu actions for rows of issued invoices. NastavHledacek
 * narrows the product, VAT group and activity lookups from data on the row and its invoice, then
 * defers to the base class. DejMenuAkci adds a configuration button for configurable products and
 * a time-split button on document grids. Each button is wired to a private handler that finds the
 * focused row through its ForControl grid, and the configuration handler can write the configured
 * price back to the row.
 */
using Torravio.Framework;
using Torravio.Framework.Application;
using Alvilia.Aplikace.Forms;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;

namespace Alvilia.Aplikace
{
    [AXProxy(typeof(RadekFakturyVystavene))]
    public class ChovaniRadkuFV : ChovaniDatVAplikaci
    {
        public override void NastavHledacek(HledacekInfo info, IAXInteractive zPrvku, string jakoClen, IAXDataDescription data)
        {
            if (data is RadekFakturyVystavene)
            {
                var rfv = data as RadekFakturyVystavene;

                if (jakoClen == "Produkt")
                {
                    // Products are limited to valid ones, sorted by Nazev, under the filter name
                    // shown to the user.
                    info.Criteria = new DevExpress.Data.Filtering.BinaryOperator("JePlatny", true);
                    info.NazevFiltruHledacku = "Pouze platné produkty";
                    info.KdeRadit = "Nazev";

                    var cenik = rfv.Faktura?.Cenik;
                    if (cenik != null)
                    {
                        // When the invoice has a price list, an extra column shows the highest
                        // Cena among the product's prices in valid periods of that list, or 0 when
                        // none exist, rounded to 2 places and followed by a space and the currency
                        // code. Example: prices 99.999 and 120.456 round to 120.46.
                        info.SloupecDalsiInfo = "ToStr(" + "Round(IsNull(Ceny[CenikNaObdobi.Cenik.Oid ="+ cenik.Oid.ToString() + " and CenikNaObdobi.JePlatny].Max(Cena),0),2)" + ") + " + $"' {cenik.Mena?.Kod}'";
                    }
                }

                if (jakoClen == "SkupinaDPH")
                {
                    // Without an invoice the date falls back to today.
                    DateTime tdatum = rfv.Faktura?.DUZP ?? DateTime.Today;
                    // A year below 2000 is treated as an unset DUZP and replaced by today.
                    if (tdatum.Year < 2000)
                    {
                        tdatum = DateTime.Today;
                    }
                    // VAT groups must be offered for sale and valid on the chosen date; this
                    // assignment replaces any earlier criteria.
                    info.Criteria = new DevExpress.Data.Filtering.BinaryOperator("NabizetProProdej", true) & new DevExpress.Data.Filtering.BinaryOperator("PlatnaOd", tdatum, DevExpress.Data.Filtering.BinaryOperatorType.LessOrEqual) &
                    new DevExpress.Data.Filtering.BinaryOperator("PlatnaDo", tdatum, DevExpress.Data.Filtering.BinaryOperatorType.GreaterOrEqual);
                    if (rfv.Faktura != null)
                    {
                        // The place of supply must match the invoice or be Neurceno.
                        info.Criteria = info.Criteria & (new DevExpress.Data.Filtering.BinaryOperator("MistoPlneni", rfv.Faktura.MistoPlneni) | new DevExpress.Data.Filtering.BinaryOperator("MistoPlneni", MistoPlneniDPHEnum.Neurceno));
                        // For Registrace_v_EU with a registration set, the group's country must
                        // also equal the registration's country, compared with null when the
                        // registration has no Zeme.
                        if (rfv.Faktura.MistoPlneni == MistoPlneniDPHEnum.Registrace_v_EU)
                        {
                            if (rfv.Faktura.RegistracekDPH != null)
                            {
                                info.Criteria = info.Criteria & new DevExpress.Data.Filtering.BinaryOperator("Zeme.Oid", rfv.Faktura.RegistracekDPH.Zeme?.Oid);
                            }
                        }
                        // Groups are sorted by Poradi ascending, but only when the row has an
                        // invoice.
                        info.Razeni = new Tuple<string, AXLookupInfoBase.LookupInfoSortingTypeEnum>[] {new Tuple<string, AXLookupInfoBase.LookupInfoSortingTypeEnum>("Poradi", AXLookupInfoBase.LookupInfoSortingTypeEnum.Ascending)};
                    }
                }

                // When activities are mandatory, the row's Stredisko Oid is inserted into the
                // criteria text and ANDed onto the existing criteria.
                if (jakoClen == "Cinnost" && SupervisorKlasikCore.Nastaveni.PovinnaCinnost)
                {
                    var str = rfv.Stredisko;
                    if (str != null)
                    {
                        info.Criteria &= DevExpress.Data.Filtering.CriteriaOperator.Parse("PripustnaStrediska[Stredisko.Oid = " + str.Oid.ToString() + "].Exists()");
                    }
                }
            }

            base.NastavHledacek(info, zPrvku, jakoClen, data);
        }


        //zobraz data
        private void Button_Clicked1(object sender, EventArgs e)
        {
            // Runs only for a grid whose focused row has a Konfigurace; Serie and Produkt are
            // copied from the row into that configuration before it is opened.
            if (sender is AXMenuItem)
            {
                AXMenuItem menuitem = (AXMenuItem)sender;
                if (menuitem.ForControl is AXColumnsView)
                {
                    if (((AXColumnsView)menuitem.ForControl).FocusedDataObject != null)
                    {
                        if ((((AXColumnsView)menuitem.ForControl).FocusedDataObject as RadekFakturyVystavene).Konfigurace != null)
                        {
                            RadekFakturyVystavene rfv = (RadekFakturyVystavene)((AXColumnsView)menuitem.ForControl).FocusedDataObject;
                            var konf = rfv.Konfigurace;
                            konf.Serie = rfv.Serie;
                            konf.Produkt = rfv.Produkt;

                            // Editing is offered only when the row's Skupina has no Podklad, or
                            // there is no Skupina, and the form is in Oprava or Zalozeni. After
                            // the nested dialog, the row's Cena becomes CenaKonfigurace; otherwise
                            // the configuration goes to ZobrazDataNested.
                            if (rfv.Skupina?.Podklad == null && menuitem.Form is FormEditovatelneData)
                            {
                                if (((FormEditovatelneData)menuitem.Form).StavEditace == TypPraceSDatyEnum.Oprava || ((FormEditovatelneData)menuitem.Form).StavEditace == TypPraceSDatyEnum.Zalozeni)
                                {
                                    ChovaniAplikace.OpravDataNestedAsDialog(typeof(Konfigurace), konf, menuitem);
                                    rfv.Cena = konf.CenaKonfigurace;
                                    return;
                                }
                            }

                            ChovaniAplikace.ZobrazDataNested(typeof(Konfigurace), rfv.Konfigurace, menuitem);
                        }
                    }
                }

            }
        }

        //doplni rozliseni
        private void ButtonDoplnit_CasoveRozliseni(object sender, EventArgs e)
        {
            // Opens the time-split dialog only when the focused row has a Cena and the form is in
            // Oprava or Zalozeni; the invoice goes in as both fv and typdokladu.
            if (sender is AXMenuItem)
            {
                AXMenuItem menuitem = (AXMenuItem)sender;
                if (menuitem.ForControl is AXColumnsView)
                {
                    var item = ((AXColumnsView)menuitem.ForControl).FocusedDataObject as RadekFakturyVystavene;
                    if (item != null && item.Cena != null)
                    {
                        RadekFakturyVystavene rfv = (RadekFakturyVystavene)((AXColumnsView)menuitem.ForControl).FocusedDataObject;
                        FakturaVystavena doklad = rfv.Faktura;
                        if (menuitem.Form is FormEditovatelneData)
                        {
                            if (((FormEditovatelneData)menuitem.Form).StavEditace == TypPraceSDatyEnum.Oprava || ((FormEditovatelneData)menuitem.Form).StavEditace == TypPraceSDatyEnum.Zalozeni)
                            {
                                using (DialogCasoveRozliseni dialog = new DialogCasoveRozliseni())
                                {
                                    dialog.IsNested = true;
                                    dialog.ShowOKButton = false;
                                    dialog.fv = doklad;
                                    dialog.rfv = rfv;
                                    dialog.typdokladu = doklad;
                                    dialog.ShowDialog();
                                }
                            }
                        }
                    }
                }
            }
        }


        public override List<AXMenuItem> DejMenuAkci(IAXInteractive proPrvek)
        {
            var menu = base.DejMenuAkci(proPrvek);

            var rfv = ((proPrvek as AXColumnsView)?.FocusedDataObject) as RadekFakturyVystavene;
            // The configuration button appears for any grid whose focused row's product has
            // Konfigurovat set, whatever the form, and its caption includes the product name.
            if (rfv?.Produkt?.Konfigurovat == true)
            {
                AXMenuButton bNFSClearBuffer = new AXMenuButton(proPrvek.Form, null);
                bNFSClearBuffer.Caption = "Nastav konfiguraci pro " + rfv.Produkt.Nazev;
                bNFSClearBuffer.ImageName = "Wizard";
                bNFSClearBuffer.Clicked += new EventHandler(Button_Clicked1);
                bNFSClearBuffer.Enabled = true;
                bNFSClearBuffer.ForControl = proPrvek;
                menu.Add(bNFSClearBuffer);
            }



            // The time-split button, with F9, appears only on a FormDoklad grid whose focused row
            // belongs to a FakturaVystavena.
            if (((proPrvek?.Form) is FormDoklad) && proPrvek is AXColumnsView)
            {
                var rfv1 = (((proPrvek as AXColumnsView)?.FocusedDataObject) as RadekFakturyVystavene);
                if (rfv1 != null && rfv1.Faktura is FakturaVystavena)
                {

                    AXMenuButton bNFSClearBuffer = new AXMenuButton(proPrvek.Form, null);
                    bNFSClearBuffer.Caption = "Časové rozlišení";
                    bNFSClearBuffer.ImageName = "Wizard";
                    bNFSClearBuffer.ShortCut = "F9";
                    bNFSClearBuffer.Clicked += new EventHandler(ButtonDoplnit_CasoveRozliseni);
                    bNFSClearBuffer.Enabled = true;
                    bNFSClearBuffer.ForControl = proPrvek;
                    menu.Add(bNFSClearBuffer);
                }
            }
            return menu;
        }
    }

}
