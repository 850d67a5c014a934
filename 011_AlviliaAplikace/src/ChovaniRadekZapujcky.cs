/*
 * Acts as the behaviour proxy for rental document lines (RadekZapujcky). On an editable grid it
 * offers two menu entries. One opens the accessory finder; the other inserts an interruption line
 * right after the focused one. NastavHledacek narrows the warehouse, serial and product finders by
 * line type, the rental's centre and whether the warehouse allows negative stock, then calls base.
 * KamSkocit sends focus to barcode entry on rental forms, and to Produkt elsewhere when no member
 * is given.
 */
using Torravio.Framework;
using Torravio.Framework.Application;
using DevExpress.Xpo;
using DevExpress.Data.Filtering;
using System;
using System.Collections.Generic;
using System.Linq;
using static Alvilia.Aplikace.Zapujcka;
using static Torravio.Framework.StavZapujckyStrojeEnum;
using static Alvilia.Aplikace.RadekZapujcky;
using Alvilia.Aplikace.Forms;

namespace Alvilia.Aplikace
{
    [AXProxy(typeof(RadekZapujcky))]
    public class ChovaniRadekZapujcky : ChovaniDatVAplikaci
    {
        public override List<AXMenuItem> DejMenuAkci(IAXInteractive proPrvek)
        {
            List<AXMenuItem> akce = base.DejMenuAkci(proPrvek);
            AXGridViewControl view = proPrvek as AXGridViewControl;
            if (view != null)
            {
                RadekZapujcky radek = view.FocusedDataObject as RadekZapujcky;
                // Read-only grids, or grids with no focused line, get only the base items.
                if (radek != null && !view.ReadOnly)
                {
                    // Accessories are offered for products whose MS code is "5" and for any rental
                    // line.
                    if (radek.Produkt?.MS?.Kod == "5" || radek.JeZapujcka)
                    {
                        AXMenuItem mi = new AXMenuItem(view.Form, "prislusenstvi");
                        mi.ForControl = view;
                        // The product travels in Tag, so Mi_Clicked can build its criteria without
                        // reading the grid focus again.
                        mi.Tag = radek.Produkt;
                        mi.Caption = $"Přídej příslušenství k produktu {radek.Produkt}";
                        mi.Enabled = true;
                        mi.ImageName = "IDE";
                        mi.Clicked += Mi_Clicked;

                        akce.Add(mi);
                    }
                    // The interruption entry appears only for lines rented by the day.
                    if (radek.JeZapujckaNaDny)
                    {
                        AXMenuItem mi = new AXMenuItem(view.Form, "preruseni");
                        mi.ForControl = view;
                        mi.Tag = radek.Produkt;
                        mi.Caption = $"Přerušení zápůjčky produktu {radek.Produkt}";
                        mi.Enabled = true;
                        mi.ImageName = "Pause";
                        mi.Clicked += Preruseni_Clicked;
                        akce.Add(mi);
                    }
                }
            }
            return akce;
        }

        /// <summary>
        /// Inserts a line carrying the interruption product directly after the focused line. It
        /// does so only when the menu's form is focused on a Zapujcka.
        /// </summary>
        private void Preruseni_Clicked(object sender, EventArgs e)
        {
            if (sender is AXMenuItem)
            {
                AXMenuItem i = (AXMenuItem)sender;
                FormData f = i.Form as FormData;
                string kod = SupervisorKlasikCore.Nastaveni.KodPreruseniZapujcky;
                // A code missing from the settings falls back to "PRERUSENI".
                if (string.IsNullOrEmpty(kod))
                {
                    kod = "PRERUSENI";
                }
                if (f.FocusedDataObject is Zapujcka)
                {
                    var dat = ((AXColumnsView)i.ForControl).FocusedDataObject;
                    if (dat is RadekZapujcky kRadku)
                    {
                        Session s = kRadku.Session;
                        var prod = s.Query<Produkt>().FirstOrDefault(x => x.Kod == kod);
                        Zapujcka z = kRadku.Zapujcka;


                        RadekZapujcky novy = null;

                        // When no product has that code, only a message is shown and the document
                        // stays unchanged.
                        if (prod == null)
                        {
                            SupervisorCore.ShowDialogMessage("Nenalezen produkt přerušení - kód " + kod, "");
                            return;
                        }

                        novy = new RadekZapujcky(s);
                        foreach (var r in z.Radky.Where(x => x.Poradi > kRadku.Poradi).ToList()) r.Poradi++;
                        novy.Poradi = kRadku.Poradi + 1;
                        z.Radky.Add(novy);
                        novy.Produkt = prod;
                        // The new line takes price, discount, rental date and machine from the
                        // focused line. Its text is the product name prefixed to the focused
                        // line's text.
                        novy.Cena = kRadku.Cena;
                        novy.Sleva = kRadku.Sleva;
                        novy.DatumZapujcky = kRadku.DatumZapujcky;
                        novy.Stroj = kRadku.Stroj;
                        novy.Text1 = prod.Nazev + " - " + kRadku.Text1;
                        novy.Mnozstvi = -1;
                    }
                }
            }
        }

        private void Mi_Clicked(object sender, EventArgs e)
        {

            AXMenuItem mi = sender as AXMenuItem;
            if (mi != null)
            {
                Produkt prod = mi.Tag as Produkt;
                if (prod != null)
                {
                    var akce = new AkceVyhledaniPrislusenstvi();
                    // Starts the finder on the grid with criteria built from the product's links.
                    // AkceVyhledaniPrislusenstvi.PredejVyhledanouHodnotu then turns the picks into
                    // lines.
                    akce.SpustAkci(mi.ForControl, VazbaMeziProdukty.DejCriteriaProProdukt(prod.Oid));
                }
            }

        }

        public override void NastavHledacek(HledacekInfo info, IAXInteractive zPrvku, string jakoClen, IAXDataDescription data)
        {
            if (jakoClen == "Sklad" && data is RadekZapujcky)
            {
                var rd = (RadekZapujcky)data;
                // Becomes 0 when the line has no rental or the rental has no centre. Warehouses
                // tied to a centre then match only when their centre's Oid is 0.
                int strediskoOid = rd?.Zapujcka?.Stredisko?.Oid ?? 0;
                List<int> oid = null;
                // Sale lines see non-rental warehouses and rental lines see rental warehouses. In
                // both cases these are warehouses with no centre or with the line's centre.
                // Service lines get no list here.
                if (rd.TypRadku == TypRadkuZapujckyEnum.Prodej)
                {
                    oid = rd.Session.Query<Sklad>().Where(x => x.JeSkladPujcovny == false && (x.Stredisko == null || x.Stredisko.Oid == strediskoOid)).Select(x => x.Oid).ToList();
                }
                else if (rd.TypRadku != TypRadkuZapujckyEnum.Služba)
                {
                    oid = rd.Session.Query<Sklad>().Where(x => x.JeSkladPujcovny == true && (x.Stredisko == null || x.Stredisko.Oid == strediskoOid)).Select(x => x.Oid).ToList();
                }
                // The line's current warehouse is always added. A service line with a warehouse is
                // therefore limited to that one warehouse.
                if (rd.Sklad != null)
                {
                    if (oid == null) oid = new List<int>();
                    oid.Add(rd.Sklad.Oid);
                }
                // When oid is still null, no warehouse criteria is set.
                if (oid != null) info.Criteria = new InOperator("Oid", oid);
            }
            if (jakoClen == "Serie")
            {
                RadekZapujcky rd = data as RadekZapujcky;
                if (rd != null)
                {
                    if (rd.Zapujcka != null && rd.Sklad != null)
                    {
                        // The stock filter applies only when the warehouse disallows negative
                        // stock and the product is missing or not marked always-offered. The
                        // product filter below is combined with &= on top of whatever criteria
                        // info holds.
                        if (rd.Produkt == null || rd.Produkt.PujcovnaVzdyNabizet == false)
                        {
                            if (rd.Sklad.PovolitMinus == false)
                            {
                                info.Criteria = new BinaryOperator("Skladem", true) & new BinaryOperator("OidSkladu", rd.Sklad?.Oid);
                            }
                        }
                        if (rd.Produkt != null)
                        {
                            info.Criteria &= new BinaryOperator("Produkt.Oid", rd.Produkt?.Oid);
                        }
                    }
                }
            }
            if (jakoClen == "Produkt")
            {
                RadekZapujcky rd = data as RadekZapujcky;
                // Products are narrowed only on Zápůjčka documents and only while the line is
                // still a reservation or an offer.
                if (rd != null && rd.Zapujcka.StavRezervace == StavRezervaceEnum.Zápůjčka)
                {
                    if (rd.Stav == StavZapujckyStrojeEnum.Rezervace || rd.Stav == StavZapujckyStrojeEnum.Nabídka)
                    {
                        Cenik cenik = rd?.Zapujcka?.Cenik;
                        int strediskoOid = rd?.Zapujcka?.Stredisko?.Oid ?? 0;

                        if (rd.TypRadku == TypRadkuZapujckyEnum.Služba)
                        {
                            info.Criteria = CriteriaOperator.Parse("JeSluzba==true");
                        }
                        else if (rd.TypRadku == TypRadkuZapujckyEnum.Prodej)
                        {
                            // Sale lines are priced from the sale price list and show non-rental
                            // stock items. Stock is checked across the centre's non-rental
                            // warehouses plus the line's own. For example, warehouses 2 and 7
                            // require Max(ZustatekMnozstvi) over Sklad.Oid In (2,7) to exceed 0,
                            // unless the product is always offered.
                            cenik = rd.Zapujcka?.CenikProdej;
                            info.Criteria = CriteriaOperator.Parse("JePolozkaPujcovny==false") & CriteriaOperator.Parse("JeSkladovaPolozka==true");
                            List<int> cislaSkladu = rd.Session.Query<Sklad>().Where(x => x.JeSkladPujcovny == false && x.Stredisko.Oid == strediskoOid).Select(x => x.Oid).ToList();
                            if (rd.Sklad != null) cislaSkladu.Add(rd.Sklad.Oid);
                            if (rd.Sklad == null || rd.Sklad.PovolitMinus == false)
                                info.Criteria &= new BinaryOperator(CriteriaOperator.Parse($"SkladoveZustatky[Sklad.Oid In ({string.Join(",", cislaSkladu)})].Max(ZustatekMnozstvi)"), new OperandValue(0), BinaryOperatorType.Greater) | new BinaryOperator("PujcovnaVzdyNabizet", true);
                            info.NazevFiltruHledacku = $"Položky prodej {rd.Zapujcka?.Stredisko?.Kod}";

                            info.KdeRadit = "Nazev";
                            if (rd.Sklad != null && cenik != null)
                            {
                                // Shown only with both a warehouse and a price list. The columns
                                // are the stock in the line's warehouse rounded to 3 places (0
                                // when none), the unit code, and the valid price rounded to 2
                                // places followed by the currency code.
                                info.SloupecSCislem = $"isnull(Round(SkladoveZustatky[Sklad.Oid = {rd.Sklad.Oid} and ZustatekMnozstvi is not null].Max(ZustatekMnozstvi), 3),0)";
                                info.SloupecSPostfixemCisla = $"isnull(Jednotka.Kod,'')";
                                info.SloupecDalsiInfo = string.Format("ToStr({2}) + ' {3}'", "DlouhyPopis", "Round(SkladoveZustatky[Sklad.Oid=" + rd.Sklad.Oid + " and ZustatekMnozstvi is not null].Max(ZustatekMnozstvi),3)", "Round(IsNull(Ceny[CenikNaObdobi.Cenik.Oid =" + cenik.Oid + " and CenikNaObdobi.JePlatny].Max(Cena),0),2)", cenik.Mena?.Kod);
                            }
                        }
                        else
                        {
                            // Rental lines see rental items or services. The stock test uses only
                            // the line's warehouse (Oid 0 when none). Non-stock and always-offered
                            // products pass regardless.
                            info.Criteria = CriteriaOperator.Parse("JePolozkaPujcovny==true") | CriteriaOperator.Parse("JeSluzba==true");
                            List<int> cislaSkladu = rd.Session.Query<Sklad>().Where(x => x.JeSkladPujcovny == true && x.Stredisko == null).Select(x => x.Oid).ToList();
                            if (rd.Sklad != null) cislaSkladu.Add(rd.Sklad.Oid);
                            if (rd.Sklad == null || rd.Sklad.PovolitMinus == false)
                                info.Criteria &= new BinaryOperator(CriteriaOperator.Parse($"SkladoveZustatky[Sklad.Oid={rd.Sklad?.Oid ?? 0}].Max(ZustatekMnozstvi)"), new OperandValue(0), BinaryOperatorType.Greater) | new BinaryOperator("JeSkladovaPolozka", false) | new BinaryOperator("PujcovnaVzdyNabizet", true);
                            info.NazevFiltruHledacku = $"Položky půjčovny {rd.Zapujcka?.Stredisko?.Kod}";
                            info.KdeRadit = "Nazev";
                            if (rd.Sklad != null && cenik != null)
                            {
                                info.SloupecSCislem = $"isnull(Round(SkladoveZustatky[Sklad.Oid = {rd.Sklad.Oid} and ZustatekMnozstvi is not null].Max(ZustatekMnozstvi), 3),0)";
                                info.SloupecSPostfixemCisla = $"isnull(Jednotka.Kod,'')";
                                // The currency comes from the rental's own price list, which is
                                // the same list cenik holds on this branch.
                                info.SloupecDalsiInfo = string.Format("ToStr({2}) + ' {3}'", "DlouhyPopis", "Round(SkladoveZustatky[Sklad.Oid=" + rd.Sklad.Oid + " and ZustatekMnozstvi is not null].Max(ZustatekMnozstvi),3)", "Round(IsNull(Ceny[CenikNaObdobi.Cenik.Oid =" + cenik.Oid + " and CenikNaObdobi.JePlatny].Max(Cena),0),2)", rd.Zapujcka.Cenik.Mena?.Kod);
                            }
                        }
                    }
                }
            }
            // Base runs last, after the member-specific criteria above are already in info.
            base.NastavHledacek(info, zPrvku, jakoClen, data);
        }

        public override NavigationDecision KamSkocit(DatovyObjekt data, string clen, IAXInteractive vPrvku)
        {
            // Rental forms steer focus toward barcode entry. With no member given, the answer is
            // CarovyKod.
            if ((vPrvku.Form as IAXFocusedDataProvider)?.FocusedDataObject is Zapujcka)
            {
                if (clen == null)
                {
                    return (NavigationDecision)"CarovyKod";
                }
                else if (data is RadekZapujcky rz && rz.Serie != null && rz.Produkt != null)
                {
                    // Only the last line by Poradi jumps on. If it has a serial and a product, a
                    // zero Zapujceno becomes 1 before focus goes to CarovyKod.
                    if (rz.Poradi == rz.Zapujcka.Radky.Max(x => x.Poradi))
                    {
                        if (rz.Zapujceno == 0) rz.Zapujceno = 1;
                        return new NavigationDecision("CarovyKod", true);
                    }
                }
            }
            else if (clen == null)
            {
                // Outside rental forms, with no member given, focus goes to Produkt.
                return (NavigationDecision)"Produkt";
            }
            return base.KamSkocit(data, clen, vPrvku);
        }
    }
}
