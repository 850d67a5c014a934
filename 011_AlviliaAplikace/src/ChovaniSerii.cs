/*
 * Supplies the Serie-specific behaviour of the application: extra action-menu buttons, the lookup
 * filter used when picking series for a document row, jumps from the Cislo and ZapujcenoZakazka
 * fields, and defaults for a newly created series. Defaults depend on the lookup row that created
 * the series. The menu button for the current configuration and its click handler both check for a
 * focused Produkt that has a Konfigurator. OdskocZDat turns a short digit-free number into a
 * generated one through the static GenerujCisloSerie, which reads the current maximum straight
 * from the Serie table.
 */
#region Using directives

using System;
using System.Data;
using DevExpress.Xpo;
using DevExpress.Xpo.DB;
using DevExpress.Data.Filtering;

using Torravio.Framework;





using Torravio.Framework.Application;

using Alvilia;
using Alvilia.Aplikace;
using Alvilia.Aplikace.Forms;
using Alvilia.Komunikace.Core;
using System.Collections.Generic;

#endregion

namespace Alvilia.Aplikace
{
    [AXProxy(typeof(Serie))]
    public class ChovaniSerii : ChovaniDatVAplikaci
    {
        /// <summary>
        /// Builds on the base menu and adds up to three items. The configuration button appears
        /// only on a FormKarta whose focused object is a Produkt with a Konfigurator. Label
        /// printing is always added. Merging is added only in a FormKniha.
        /// </summary>
        public override List<AXMenuItem> DejMenuAkci(IAXInteractive proPrvek)
        {
            List<AXMenuItem> seznam = base.DejMenuAkci(proPrvek);

            FormKarta formKarta = proPrvek.Form as FormKarta;
            if (formKarta != null)
            {
                object objekt = formKarta.FocusedDataObject;
                if (objekt is Produkt && ((Produkt)objekt).Konfigurator != null)
                {
                    // The button is created without a name, unlike the label-printing button
                    // below.
                    AXMenuButton tlacitko = new AXMenuButton(proPrvek.Form, null);
                    tlacitko.Caption = "Zobraz aktuální konfiguraci";
                    tlacitko.ImageName = "ListMultilevel";
                    // Button_Clicked reads the focused series from ForControl, so this link is
                    // what lets the handler find its data.
                    tlacitko.ForControl = proPrvek;
                    tlacitko.Clicked += new EventHandler(Button_Clicked);
                    tlacitko.Enabled = true;
                    seznam.Add(tlacitko);
                }
            }

            AXMenuButton tiskStitku = new AXMenuButton(proPrvek.Form, "tiskStitku");
            tiskStitku.Caption = "Tisk štítků";
            tiskStitku.ImageName = "Print";
            tiskStitku.Enabled = true;
            tiskStitku.Clicked += TiskStitku_Clicked;
            seznam.Add(tiskStitku);

            if (proPrvek.Form is FormKniha)
            {
                PridejSlouceniDoMenu(seznam, proPrvek);
            }

            return seznam;
        }

        /// <summary>
        /// Filtrovací kriterium pro hledáček
        /// </summary>
        public override void NastavHledacek(HledacekInfo info, IAXInteractive zPrvku, string jakoClen, IAXDataDescription data)
        {
            // Only the dialog that splits a document row's movement into series gets the special
            // criteria. All other forms go straight to the base implementation.
            if (zPrvku.Form is DialogRozpisPohybuProduktuNaSerieForm)
            {
                DialogRozpisPohybuProduktuNaSerieForm form = (DialogRozpisPohybuProduktuNaSerieForm)zPrvku.Form;
                if (form.proRadekDokladu?.Produkt != null)
                {
                    // přidáme v cyklu .. seznam sérií které už v tabulce máme ve filtru je vyloučíme...

                    info.Criteria = new BinaryOperator("Produkt.Oid", form.proRadekDokladu.Produkt.Oid);

                    Sklad sklad = form.proRadekDokladu.Sklad;
                    if (sklad != null)
                    {
                        // With a known warehouse, a series qualifies when at least one non-null
                        // stock balance in that warehouse is above zero. The displayed number is
                        // the sum of those balances rounded to 3 decimals, or 0. The unit code is
                        // shown after it. The warehouse Oid is concatenated into the parsed text,
                        // so it must stay an integer.
                        info.Criteria = info.Criteria & CriteriaOperator.Parse("SkladoveZustatky[Sklad.Oid = " + sklad.Oid + " and ZustatekMnozstvi is not null].Max(ZustatekMnozstvi) > 0");
                        info.SloupecSCislem = "isnull(Round(SkladoveZustatky[Sklad.Oid = " + sklad.Oid + " and ZustatekMnozstvi is not null].Sum(ZustatekMnozstvi), 3),0)";
                        info.SloupecSPostfixemCisla = "isnull(Produkt.Jednotka.Kod,'')";
                    }
                    else
                    {
                        // Without a warehouse, the series' overall SkladovyZustatekMnozstvi must
                        // be positive. The displayed sum covers balances across all warehouses.
                        info.Criteria = info.Criteria & new BinaryOperator("SkladovyZustatekMnozstvi", 0, BinaryOperatorType.Greater);
                        info.SloupecSCislem = "isnull(Round(SkladoveZustatky[ZustatekMnozstvi is not null].Sum(ZustatekMnozstvi), 3),0)";
                        info.SloupecSPostfixemCisla = "isnull(Produkt.Jednotka.Kod,'')";
                    }

                    // najdu série, co už mám v criteria
                    List<int> serieOidy = new List<int>();
                    // Collects the series already entered in the dialog's rows. Rows without a
                    // series are skipped, so the same series cannot be picked twice.
                    foreach (CursorRozpisProduktuNaSerie rps in form.cursor)
                    {
                        if (rps.Serie != null)
                        {
                            serieOidy.Add(rps.Serie.Oid);
                        }
                    }

                    // a všechny tyhle serie vyloučím z vyběru ...
                    if (serieOidy.Count > 0)
                    {
                        // Without the Count check, an empty list would reach the InOperator. With
                        // the check, nothing is excluded when no row has a series yet.
                        info.Criteria = info.Criteria & !new InOperator("Oid", serieOidy);
                    }

                    info.KdeRadit = "Cislo"; // vyhledávat můžu i podle názvu série ...
                }
            }

            // Runs for every form, after the custom criteria are set, so the base sees them
            // already filled in.
            base.NastavHledacek(info, zPrvku, jakoClen, data);
        }

        void TiskStitku_Clicked(object sender, EventArgs e)
        {
            // The label form is run first and only then given data. The data is the selection of
            // the FormData hosting the clicked button; any other host passes null.
            FormTiskStitkuPrijemky form = new FormTiskStitkuPrijemky(null);
            form.Run();
            form.NastavData(((AXMenuButton)sender)?.Form is FormData ? ((FormData)((AXMenuButton)sender).Form)?.SelectedDataObjects : null);
            form.Show();
        }

        public override void OdskocZDat(object data, string jakodClen, IAXDataDescription dat, IAXInteractive zPrvku)
        {
            // On a new series that has a product, a typed value of at most 5 characters with no
            // digit counts as a prefix. The value is replaced by the prefix plus the next number.
            // An empty value counts as an empty prefix. The value "AB" becomes, say, "AB13". The
            // value "AB1" is kept as typed.
            if (jakodClen == "Cislo") // nemám vlastní skriptickou událost generovat číslo, takže to dělám přes tuto proceduru
            {
                Serie serie = dat as Serie;
                if (serie != null && serie.IsNew && serie.Produkt != null)
                {
                    string cislo = serie.Cislo?.Trim() ?? ""; // prefix

                    if (cislo != null && cislo.Length <= 5)
                    {
                        bool obsahujeCislici = false;

                        foreach (char ch in cislo.ToCharArray())
                        {
                            if (Char.IsDigit(ch))
                            {
                                obsahujeCislici = true;
                                break;
                            }
                        }

                        if (!obsahujeCislici) // řetězec zadaný uživatelem neobsahuje číslice, budu předpokládat, že je to prefix...
                        {
                            serie.Cislo = ChovaniSerii.GenerujCisloSerie(serie.Session, cislo, serie.Produkt.Oid);
                        }
                    }

                    // Returns even when no number was generated, so the base jump is skipped for a
                    // new series with a product.
                    return; // forced stop
                }
            }

            if (dat.DataType == typeof(Serie) && jakodClen == "ZapujcenoZakazka")
            {
                // A non-positive Oid means no order is linked, so nothing opens, yet the method
                // still returns without calling the base.
                int oidZakazka = dat.GetValue<int>("ZapujcenoZakazkaOid");
                if (oidZakazka > 0)
                {
                    ChovaniAplikace.ZobrazData(typeof(Zapujcka), oidZakazka);
                }

                return; // forced stop
            }

            base.OdskocZDat(data, jakodClen, dat, zPrvku); // ostatní skončí tady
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
            // Base defaults are applied first. The context-specific values below overwrite them.
            base.PoNacteniDat(data, doFormu, zDat, veFormu, vInterakci);
            Serie serie = data as Serie;

            // The context is the focused row of the grid whose lookup column created the series.
            // Without a lookup column creator this is null and no branch below runs.
            IAXDataDescription lookupColumnDataObj = (vInterakci.Creator as AXLookupColumn)?.View.FocusedDataObject;
            if (lookupColumnDataObj is PozadavekNaProdukt)
            {
                ObjednavkaVystavena.NastavSeriePodlePozadavkuNaProdukt(serie, (PozadavekNaProdukt)lookupColumnDataObj);
            }

            PohybProduktu pohyb = lookupColumnDataObj as PohybProduktu;
            if (pohyb != null)
            {
                if (serie != null && serie.IsNew && 
                    pohyb?.Produkt != null)
                {
                    // The product is reloaded by Oid in the series' own session, so the reference
                    // belongs to the same session as the series being edited.
                    serie.Produkt = serie.Session.GetObjectByKey<Produkt>(pohyb.Produkt.Oid);
                }

                // For a movement on a receipt, the receipt's order is copied to the series, also
                // reloaded into the series' session.
                if (pohyb.Doklad is Prijemka && ((Prijemka)pohyb.Doklad)?.Zakazka != null)
                {
                    serie.Zakazka = serie.Session.GetObjectByKey<Zakazka>(((Prijemka)pohyb.Doklad).Zakazka.Oid);
                }
            }

            // 2024 - pujcovna
            RadekPorizeniPujcovny rpp = lookupColumnDataObj as RadekPorizeniPujcovny;
            // A rental acquisition row sets the rental product and marks the series as linked to a
            // machine.
            if (rpp != null && serie != null && serie.IsNew && rpp?.ProduktPujcovna != null)
            {
                serie.Produkt = serie.Session.GetObjectByKey<Produkt>(rpp.ProduktPujcovna.Oid);
                serie.ExistujeVazbaNaStroj = true;

                // Purchase data goes to the machine only if the series has one once the link flag
                // is set. This covers the row's price, the header date and description, and the
                // incoming invoice.
                if (serie.Stroj != null)
                {
                    serie.Stroj.PorizovaciCena = rpp.Cena;
                    serie.Stroj.DatumKoupe = rpp.Hlavicka?.Datum;
                    serie.Stroj.Popis = rpp.Hlavicka?.Popis;

                    FakturaDosla fd = rpp.Hlavicka?.FakturaDosla;
                    if (fd != null)
                    {
                        serie.FakturaDosla = serie.Session.GetObjectByKey<FakturaDosla>(fd.Oid);
                    }
                }
            }
        }

        /// <summary> Volá se po kliknutí na tlačítko v menu akcí</summary>
        void Button_Clicked(object sender, EventArgs e)
        {
            // Repeats the Produkt/Konfigurator check from DejMenuAkci at click time. It also
            // requires the control's focused object to be a Serie with an Int32 key.
            if (sender is AXMenuItem)
            {
                AXMenuItem mi = (AXMenuItem)sender;
                IAXInteractive interactive = mi.ForControl;
                if (interactive is IAXFocusedDataProvider)
                {
                    IAXDataDescription dataObj = ((IAXFocusedDataProvider)interactive).FocusedDataObject;
                    if (dataObj?.DataType == typeof(Serie) && dataObj.Key is Int32)
                    {
                        FormKarta karta = interactive.Form as FormKarta;
                        if (karta != null)
                        {
                            object objekt = karta.FocusedDataObject;
                            if (objekt is Produkt && ((Produkt)objekt).Konfigurator != null)
                            {
                                // The dialog is opened modally and disposed by the using block
                                // when it closes.
                                using (FormKonfiguratorKonfigurace dialogFormular = new FormKonfiguratorKonfigurace(null))
                                {
                                    dialogFormular.Run(mi.Form.DataSpace, new NamedParameter() { Name = "serializace", Value = "karta" });
                                    dialogFormular.ShowDeleteButton = false; // je dialog modální

                                    // The product's configurator is loaded into the dialog first.
                                    // Its quantities are then filled for the focused series' key
                                    // before the dialog is shown.
                                    dialogFormular.OpravitNested(((Produkt)objekt).Konfigurator);
                                    ((Produkt)objekt).Konfigurator.NactiAktualniMnozstvi((Int32)dataObj.Key);

                                    dialogFormular.ShowDialog();
                                }
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Returns the prefix followed by one more than the highest numeric suffix found. With an
        /// empty prefix, it returns one more than the highest numeric number among this product's
        /// series. Any exception is logged and the result is an empty string.
        /// </summary>
        public static string GenerujCisloSerie(Session session, string prefix, int produkOid)
        {
            string cislo = "";
            try
            {
                //najít max v posloupnoti
                int l = prefix.Length;
                string query = "";
                QueryParameterCollection parametry = new QueryParameterCollection();
                if (l > 0)
                {
                    // SQL SUBSTRING is 1-based, so position l+1 is the first character after the
                    // prefix. Rows matching the prefix are taken from all products. The prefix is
                    // passed as parameter @p0.
                    query = $"SELECT max(convert(real,substring(cislo,{l + 1},999))) as cislo FROM [Serie] where len(cislo)>={l + 1} and left(cislo,{l})=@p0 and isnumeric(substring(cislo,{l + 1},999))=1";
                    parametry.Add(new OperandValue(prefix));
                }
                else
                {
                    // Only this branch uses the product. Its Oid is formatted into the SQL text.
                    query = $"SELECT max(convert(real,cislo)) as cislo FROM [Serie] where Produkt={produkOid} and  isnumeric(cislo)=1";
                }

                // Example: with prefix "AB" and existing "AB7" and "AB12", the max is 12.0.
                // Converted to int and incremented, that gives "13", so the result is "AB13".
                cislo = (Convert.ToInt32(session.ExecuteScalar(query, parametry)) + 1).ToString();
                cislo = prefix + cislo;
            }
            catch (Exception ex)
            {
                SupervisorCore.LogException(ex);
                cislo = "";
            }

            return cislo;
        }
    }
}
