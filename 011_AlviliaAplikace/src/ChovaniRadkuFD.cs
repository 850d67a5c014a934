/*
 * Adds behaviour for received-invoice rows (RadekFakturyDosle): extra context-menu actions on the
 * document grid, lookup filters for several row members, and a navigation target. DejMenuAkci
 * builds the menu and wires each button's Clicked event to one of the two private handlers. It
 * passes the grid through ForControl so that a handler can reach the focused row. One handler
 * copies ISDOC EAN and supplier codes from every invoice row into the linked products in its own
 * data space and saves them together; the other opens the time-split dialog for the focused row.
 * NastavHledacek narrows lookups and then hands over to the base class.
 */
using Torravio.Framework;
using Torravio.Framework.Application;
using DevExpress.Data.Filtering;
using Alvilia.Aplikace.Forms;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;

namespace Alvilia.Aplikace
{
    /// <summary>
    /// The attribute ties this behaviour class to RadekFakturyDosle.
    /// </summary>
    [AXProxy(typeof(RadekFakturyDosle))]
    public class ChovaniRadkuFD : ChovaniDatVAplikaci
    {
        /// <summary>
        /// Extends the base menu only when the element is a column grid on a FormDoklad whose
        /// focused row belongs to a FakturaDosla; in every other case the base list is returned
        /// unchanged.
        /// </summary>
        public override List<AXMenuItem> DejMenuAkci(IAXInteractive proPrvek)
        {
            var menu = base.DejMenuAkci(proPrvek);

            if (((proPrvek?.Form)is FormDoklad) && proPrvek is AXColumnsView)
            {
                var rfd = (((proPrvek as AXColumnsView)?.FocusedDataObject) as RadekFakturyDosle);
                if (rfd != null && rfd.Faktura is FakturaDosla)
                {
                    // Both buttons set ForControl to the grid; the time-split handler reads the
                    // focused row from it and does nothing when ForControl is not an
                    // AXColumnsView.
                    AXMenuButton bNFSync = new AXMenuButton(proPrvek.Form, null);
                    bNFSync.Caption = "Doplnit EAN k produktu";
                    bNFSync.ImageName = "Wizard";
                    bNFSync.ShortCut = "F9";
                    // F9 triggers the EAN fill, which works on every row of the open document, not
                    // just the focused one.
                    bNFSync.Clicked += new EventHandler(ButtonDoplnit_Clicked);
                    bNFSync.Enabled = true;
                    bNFSync.ForControl = proPrvek;
                    menu.Add(bNFSync);
                    

                    AXMenuButton bNFSClearBuffer = new AXMenuButton(proPrvek.Form, null);
                    bNFSClearBuffer.Caption = "Časové rozlišení";
                    bNFSClearBuffer.ImageName = "Wizard";
                    bNFSClearBuffer.Clicked += new EventHandler(ButtonDoplnit_CasoveRozliseni);
                    bNFSClearBuffer.Enabled = true;
                    bNFSClearBuffer.ForControl = proPrvek;
                    menu.Add(bNFSClearBuffer);
                    
                }
            }
            return menu;
        }



        /// <summary>
        /// Walks each row with a product in the document of the sender's FormDoklad, loads that
        /// product into a new DatovyProstor and fills missing identifiers from the row's ISDOC
        /// data. A product qualifies only when its EAN or supplier code is blank and the row
        /// carries at least one non-null ISDOC value. Changes are saved once, after the loop.
        /// </summary>
        private void ButtonDoplnit_Clicked(object sender, EventArgs e)
        {
            if (sender is AXMenuItem)
            {
                string hlaska = "";
                // Holds the name of the most recently examined product for the messages built
                // below.
                string nazevProduktu = "";

                var fd = (AXMenuItem)sender;
                var todoklad = (fd.Form as FormDoklad).Doklad;

                bool doplneno = false;
                
                if (todoklad is FakturaDosla)
                {
                    FakturaDosla doklad = (FakturaDosla)todoklad;
                    

                    using (var dp = new DatovyProstor<Produkt>())
                    {
                        try
                        {
                            foreach (var radekFD in doklad.Radky.Where(x => x.Produkt != null))
                            {
                                // The product is re-read by Oid through dp, so the edits belong to
                                // dp's session and are committed by dp.Save below.
                                var produkt = dp.Query<Produkt>().FirstOrDefault(x => x.Oid == radekFD.Produkt.Oid);
                                if (produkt != null)
                                {
                                    nazevProduktu = produkt.Nazev;
                                    if (string.IsNullOrWhiteSpace(produkt.EAN) || string.IsNullOrWhiteSpace(produkt.KodDodavatele))
                                    {
                                        // Nothing is copied when the row has neither an ISDOC EAN
                                        // nor an ISDOC supplier code.
                                        if (radekFD.ISDOC_EAN != null || radekFD.ISDOC_KodDodavatele != null)
                                        {

                                            // Only a blank EAN is overwritten; an existing one is
                                            // kept.
                                            if (string.IsNullOrWhiteSpace(produkt.EAN))
                                            {
                                                produkt.EAN = radekFD.ISDOC_EAN;
                                                doplneno = true;
                                            }

                                            // The supplier code is replaced only when the
                                            // product's supplier is the invoice's subject and the
                                            // row gives a non-blank code. Example: supplier Oid 7,
                                            // subject Oid 7, row code 'A1' gives KodDodavatele
                                            // 'A1'.
                                            if (produkt.Dodavatel != null && produkt.Dodavatel.Oid == doklad.Subjekt.Oid && !string.IsNullOrWhiteSpace(radekFD.ISDOC_KodDodavatele))
                                            {
                                                produkt.KodDodavatele = radekFD.ISDOC_KodDodavatele;                                                
                                                doplneno = true;
                                            }

                                            // A product with no supplier gets the row's code and
                                            // the invoice subject as supplier; the subject is
                                            // fetched by key in dp's session so that it belongs to
                                            // the same session as the product.
                                            if (produkt.Dodavatel == null)
                                            {
                                                produkt.KodDodavatele = radekFD.ISDOC_KodDodavatele;                                                
                                                produkt.Dodavatel = dp.Session.GetObjectByKey<Subjekt>(doklad.Subjekt.Oid);
                                                doplneno = true;
                                            }
                                        }
                                    }

                                }
                            }



                            // Saving is skipped when nothing was marked or dp has no pending
                            // objects.
                            if (doplneno && (dp.NumberOfObjectsToCommit > 0))
                            {
                                // On a failed save, the exception text or a fallback message is
                                // appended to hlaska, and a non-null exception is logged as
                                // critical.
                                if (!dp.Save(true))
                                {
                                    hlaska = hlaska + (dp.Exception?.ToStringAdv() ?? (" neopdařilo se aktualizovat produkt " + nazevProduktu));
                                    if (dp.Exception != null)
                                    {
                                        SupervisorCore.LogException(dp.Exception, LogSeverityEnum.Critical);
                                    }
                                }
                            }
                            // The finally block still runs after this return, so
                            // SupervisorCore.Talk is called after success as well as after a
                            // caught exception.
                            return;
                        }
                        catch (Exception ex)
                        {
                            // Any exception from the loop or the save is logged as critical
                            // instead of propagating.
                            SupervisorCore.LogException(ex, LogSeverityEnum.Critical);
                            hlaska = hlaska + "Nepodařial se aktualizace produktu " + nazevProduktu + ex.ToStringAdv();
                        }
                        finally
                        {
                            SupervisorCore.Talk();
                        }
                    }
                    
                }
            }
        }

        /// <summary>
        /// Opens the time-split dialog for the focused received-invoice row only while the form is
        /// in the Oprava or Zalozeni state; without a focused row or in any other state, the click
        /// does nothing. The dialog is modal and is disposed when it closes.
        /// </summary>
        private void ButtonDoplnit_CasoveRozliseni(object sender, EventArgs e)
        {
            if (sender is AXMenuItem)
            {
                AXMenuItem menuitem = (AXMenuItem)sender;
                if (menuitem.ForControl is AXColumnsView)
                {
                    if (((AXColumnsView)menuitem.ForControl).FocusedDataObject != null)
                    {
                        RadekFakturyDosle rfd = (RadekFakturyDosle)((AXColumnsView)menuitem.ForControl).FocusedDataObject;
                        FakturaDosla doklad = rfd.Faktura;
                        if (menuitem.Form is FormEditovatelneData)
                        {
                            if (((FormEditovatelneData)menuitem.Form).StavEditace == TypPraceSDatyEnum.Oprava || ((FormEditovatelneData)menuitem.Form).StavEditace == TypPraceSDatyEnum.Zalozeni)
                            {
                                using (DialogCasoveRozliseni dialog = new DialogCasoveRozliseni())
                                {
                                    dialog.IsNested = true;
                                    dialog.ShowOKButton = false;
                                    // The invoice is passed both as fd and as typdokladu.
                                    dialog.fd = doklad;
                                    dialog.rfd = rfd;
                                    dialog.typdokladu = doklad;
                                    dialog.ShowDialog();
                                }
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Narrows lookups opened from a received-invoice row, then always calls the base so that
        /// its settings are applied after these.
        /// </summary>
        public override void NastavHledacek(HledacekInfo info, IAXInteractive zPrvku, string jakoClen, IAXDataDescription data)
        {
            if (jakoClen == "SkupinaDPH" && data is RadekFakturyDosle)
            {
                var radekFD = (RadekFakturyDosle)data;

                // VAT groups must be offered for purchase, match the invoice's place of supply or
                // Neurceno, and be valid on DUZP. Example: an unset DUZP of year 1 fails the
                // year-2000 check, so today is used.
                info.Criteria = new BinaryOperator("NabizetProNakup", true);

                if (radekFD.Faktura != null)
                {
                    DateTime tdatum = radekFD.Faktura.DUZP;
                    if (tdatum.Year < 2000)
                    {
                        tdatum = DateTime.Today;
                    }
                    info.Criteria &= new BinaryOperator("MistoPlneni", radekFD.Faktura.MistoPlneni) | new BinaryOperator("MistoPlneni", MistoPlneniDPHEnum.Neurceno);
                    info.Criteria &= new BinaryOperator("PlatnaOd", tdatum, BinaryOperatorType.LessOrEqual);
                    info.Criteria &= new BinaryOperator("PlatnaDo", tdatum, BinaryOperatorType.GreaterOrEqual);
                }
            }

            if (jakoClen == "Prijemka" && data is RadekFakturyDosle)
            {
                var radekFD = (RadekFakturyDosle)data;

                // Receipts are limited to those not yet linked to a received invoice and, when the
                // subject is known, to that subject; they are sorted by Datum, newest first.
                info.Criteria = CriteriaOperator.Parse("FakturaDosla is null");
                if (radekFD.Faktura?.Subjekt != null)
                {
                    info.Criteria &= new BinaryOperator("Subjekt.Oid", radekFD.Faktura.Subjekt.Oid);
                }
                info.KdeRadit = "Datum";
                info.LookupInfoSortingType = AXLookupInfoBase.LookupInfoSortingTypeEnum.Descending;
                // The display text is number, space, day.month.year with two-digit day and month,
                // amount rounded to 2 places and padded left to 15 characters, currency code, two
                // spaces, then HS_Obj or an empty string.
                info.NazevZobrazovanehoSloupce = string.Format("ToStr({0}) + ' '+{4}+'.'+{5}+'.'+{6}+ PadLeft(ToStr({1}),15) +ToStr({2})+ '  ' + {3}",
                    "Cislo",
                    "Round(Castka, 2)",
                    "Mena.Kod",
                    "IsNull(HS_Obj,'')",
                    "PadLeft(ToStr(GetDay(Datum)),2,'0')",
                    "PadLeft(ToStr(GetMonth(Datum)),2,'0')",
                    "ToStr(GetYear(Datum))");
            }

            // When activities are mandatory, only activities whose PripustnaStrediska contain the
            // row's Stredisko are offered; the Oid is written into the criteria text and ANDed
            // onto the existing criteria. A row without a Stredisko gets no extra filter.
            if (jakoClen == "Cinnost" && SupervisorKlasikCore.Nastaveni.PovinnaCinnost)
            {
                var radekFD = data as RadekFakturyDosle;
                if (radekFD != null)
                {
                    var str = radekFD.Stredisko;
                    if (str != null)
                    {
                        info.Criteria &= CriteriaOperator.Parse("PripustnaStrediska[Stredisko.Oid = " + str.Oid.ToString() + "].Exists()");
                    }
                }
            }

            base.NastavHledacek(info, zPrvku, jakoClen, data);
        }

        /// <summary>
        /// With no member name, navigation goes to "Text"; every named member is left to the base
        /// class.
        /// </summary>
        public override NavigationDecision KamSkocit(DatovyObjekt data, string clen, IAXInteractive vPrvku)
        {
            if (clen == null)
            {
                return (NavigationDecision)"Text";
            }
            return base.KamSkocit(data, clen, vPrvku);
        }


    }

}
