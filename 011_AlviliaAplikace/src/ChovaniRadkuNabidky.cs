using Torravio.Framework.Application;
using Torravio.Framework.Core;
using DevExpress.Data.Filtering;
using DevExpress.Spreadsheet;
using Alvilia.Aplikace.Forms;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using Torravio.Framework;



namespace Alvilia.Aplikace
{
    /// <summary>
    /// Třída ChovaniAplikace popisuje funkčnost, kterou zajišťuje aplikace, jako prostředník mezi
    /// formulářem a daty.
    /// </summary>
    [AXProxy(typeof(RadekNabidky))]
    public class ChovaniRadkuNabidky : ChovaniDatVAplikaci
    {
        /// <summary>
        /// Funkce volaná při odskoku z pole, které reprezentuje datový objekt
        /// </summary>
        /// <param name="data">Datový objekt, ze kterého se odskakuje</param>
        /// <param name="jakodClen">Název člena datového objektu, ze kterého se odskakuje</param>
        /// <param name="dat">Enkapsulace datového objektu</param>
        /// <param name="zPrvku">Prvek, ve kterém došlo ke kliknutí na hledáček</param>
        public override void OdskocZDat(object data, string jakodClen, IAXDataDescription dat, IAXInteractive zPrvku)
        {
            //Dle potřeby přidat kód pro specializované chování při odskoku z polí daného datového objektu.
            //Názvy polí jsou zde uváděny buď "natvrdo" (jakodClen == "Sidlo")
            //nebo v podobě ChovaniXXX.xxxxxProperty (jakodClen == Adresa.KODmyPropery).
            //Pokud v této metodě upravujete název pole a ze kterého se odskakuje,
            //použijte proto tvar ChovaniXXX.xxxxxProperty
            //K hodnotám polí se přistupuje voláním:
            //  hodta = dat.GetValue<tip>("nazev_pole", defaultHodnota)
            //Hodnoty polí se nastavují voláním:
            //  dat.SetValue<tip>("nazev_pole",hodnota)

            base.OdskocZDat(data, jakodClen, dat, zPrvku);
        }


        public override System.Type DejTypDatDosazitelnych(IAXInteractive zPrvku)
        {
            if (zPrvku is IAXFocusedDataProvider)
            {
                IAXDataDescription data = ((IAXFocusedDataProvider)zPrvku).FocusedDataObject;
                if (data != null)
                {
                    // Default 0 stands for an unsaved or missing quotation; the false flag is
                    // passed through to GetValue as shown.
                    int oidNabidky = data.GetValue("Nabidka.DataInfo.Oid", 0, false);

                    // With no quotation Oid the type cannot be resolved, so the generic Doklad
                    // type is used instead.
                    if (oidNabidky != 0)
                    {
                        return SupervisorKlasikCore.DejTypDat(oidNabidky);
                    }
                }

                    // Reached both when there is no focused object and when its quotation Oid is
                    // 0.
                    return typeof(Doklad); 
            }
            else
                return base.DejTypDatDosazitelnych(zPrvku);
        }




       

        public override List<AXMenuItem> DejMenuAkci(IAXInteractive proPrvek)
        {
            List<AXMenuItem> zakladniMenuItems = base.DejMenuAkci(proPrvek);


            if (proPrvek is AXColumnsView aXColumnsView)
            {
                // The configuration item appears only for a focused line that already has a
                // configuration; other lines keep the base menu unchanged.
                if (aXColumnsView.FocusedDataObject is RadekNabidky radek && radek.Konfigurace != null)
                {
                        if (proPrvek is AXColumnsView)
                    {
                        AXColumnsView zAkceView = proPrvek as AXColumnsView;

                            AXMenuButton buttonKonfigurace = new AXMenuButton(proPrvek.Form);
                        buttonKonfigurace.Caption = "Nastavit konfiguraci";
                        buttonKonfigurace.ImageName = "Wizard";
                        // The handler reads the focused line again when clicked, because focus may
                        // have moved since the menu was built.
                        buttonKonfigurace.Clicked += ButtonKonfigurace_Clicked1;
                        buttonKonfigurace.Enabled = true;
                        // ForControl is what lets the click handler find the grid and its focused
                        // line.
                        buttonKonfigurace.ForControl = proPrvek;
                        zakladniMenuItems.Add(buttonKonfigurace);
                    }
                }
            }




            return zakladniMenuItems;

        }


        /// <summary>
        /// Událost kliknutí na MenuItem
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void ButtonKonfigurace_Clicked1(object sender, EventArgs e)
        {
            if (sender is AXMenuItem)
            {
                AXMenuItem menuItem = sender as AXMenuItem;

                // All conditions are checked again at click time; if the focused row no longer
                // qualifies, the click does nothing.
                if (menuItem.ForControl is AXColumnsView && ((AXColumnsView)menuItem.ForControl).FocusedDataObject is RadekNabidky RadekNabidky && RadekNabidky.Konfigurace != null)
                {
                    RadekNabidky radek = (RadekNabidky)((AXColumnsView)menuItem.ForControl).FocusedDataObject;

                    Konfigurace konfigurace = radek.Konfigurace;

                    // Series, product and line are copied onto the configuration before showing
                    // it, so the dialog works on the line's current values.
                    radek.Konfigurace.Serie = radek.Serie;
                    radek.Konfigurace.Produkt = radek.Produkt;
                    radek.Konfigurace.Radek = radek;

                    //formulář je editovatelný => Zobraz jako dialog:
                    if (menuItem.Form is FormEditovatelneData fed)
                    {
                        // Only a form in Insert or Edit state opens the configuration editably and
                        // writes its price back; otherwise it is shown as a read-only nested form.
                        if (fed.StavEditace == TypPraceSDatyEnum.Zalozeni || fed.StavEditace == TypPraceSDatyEnum.Oprava)
                        {
                            ChovaniAplikace.OpravDataNestedAsDialog(typeof(Konfigurace), konfigurace, menuItem);
                            // The configured price replaces the line price only after the editable
                            // dialog returns.
                            radek.Cena = konfigurace.CenaKonfigurace;
                            return;
                        }
                            
                    }

                    //Základní je zobrazení jako formulář
                    ChovaniAplikace.ZobrazDataNestedAsDialog(typeof(Konfigurace), konfigurace, menuItem);

                }
            }
        }

            


                public override void NastavHledacek(HledacekInfo info, IAXInteractive zPrvku, string jakoClen, IAXDataDescription data)
        {
            base.NastavHledacek(info, zPrvku, jakoClen, data);

            if (jakoClen == "Serie" && data is RadekNabidky)
            {
                var vybranyRadek = (RadekNabidky)data;
                // Batches of the line's product, excluding those both sold and carrying an expiry
                // date. A null product compares against a null Oid.
                info.Criteria = new BinaryOperator("Produkt.Oid", vybranyRadek.Produkt?.Oid) & (!new BinaryOperator("Prodano", true) | !new NullOperator("Trvanlivost"));
                // The display text is the batch number, a space, then the warehouse name or an
                // empty string when none.
                info.NazevZobrazovanehoSloupce = String.Format(@"Cislo + ' ' + IsNull(NazevSkladu, '')");
            }

            if (jakoClen == "Produkt")
            {
                if (data is RadekNabidky vybranyRadek)
                {
                    info.Criteria = new BinaryOperator("JePlatny", true);
                    info.NazevFiltruHledacku = "Pouze platné produkty";
                    info.KdeRadit = "Nazev";

                    var cenik = vybranyRadek.Nabidka?.Cenik;
                    // Adds the highest valid price from the quotation's price list, rounded to 2
                    // places, followed by the currency code; 0 when the product has no such price.
                    if (cenik != null)
                        info.SloupecDalsiInfo = String.Format("ToStr({0}) + ' {1}'", "Round(IsNull(Ceny[CenikNaObdobi.Cenik.Oid =" + cenik.Oid.ToString() + " and CenikNaObdobi.JePlatny].Max(Cena),0),2)", cenik.Mena?.Kod);

                    // Shows total stock rounded to 3 places, 0 when there are no stock balances,
                    // with the unit code after it.
                    info.SloupecSCislem = "isnull(Round(SkladoveZustatky.Sum(ZustatekMnozstvi), 3),0)";
                    info.SloupecSPostfixemCisla = "isnull(Jednotka.Kod,'')";
                }
            }
            


     
        
            if (jakoClen == "SkupinaDPH" && data is RadekNabidky rad)
            {                
                // A line without a quotation is offered the domestic groups only.
                Nabidka nabidka = rad.Nabidka;

                info.Criteria = new BinaryOperator("NabizetProProdej", true);
                // VAT groups must be offered for sale and match either the quotation's place of
                // supply or the domestic one.
                info.Criteria &= new BinaryOperator("MistoPlneni", nabidka?.MistoPlneni) | new BinaryOperator("MistoPlneni", MistoPlneniDPHEnum.Tuzemsko);

       

                // For EU VAT registration the groups are further limited to the registration's
                // country.
                if (nabidka?.MistoPlneni == MistoPlneniDPHEnum.Registrace_v_EU && nabidka.RegistracekDPH != null)
                { 
                    info.Criteria &= new BinaryOperator("Zeme.Oid", nabidka.RegistracekDPH.Zeme?.Oid);
                }

                info.Razeni = new Tuple<string, AXLookupInfoBase.LookupInfoSortingTypeEnum>[] { new Tuple<string, AXLookupInfoBase.LookupInfoSortingTypeEnum>("Poradi", AXLookupInfoBase.LookupInfoSortingTypeEnum.Ascending) };
            }

        }
    }
}
