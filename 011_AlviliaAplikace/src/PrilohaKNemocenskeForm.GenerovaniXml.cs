/*
 * Builds the XML document for the sickness-benefit attachment (root element NEMPRI, version
 * attribute "2020.0") from the form's employee, employer, period-income and payment data.
 * VygenerujXML does the work: it first rewrites the shared Prijmy and KodDavky fields, then adds
 * the sections dokument, pojistenec, zamestnani, rozhodneObdobi, an optional
 * potvrzeniZamestnavatele and prilohaStrana2 under one datovaVeta element. It shows an error
 * dialog and returns null when the employee has no identifier. UpravDatumProXML formats every date
 * in the output, and two further helpers split an address and append optional person identifiers.
 */
using Alvilia.Aplikace.Forms;
using System;
using System.Linq;
using System.Xml.Linq;

namespace Alvilia.Aplikace
{
    public partial class PrilohaKNemocenskeForm : FormSestavaTyp2<MzdovaSlozka>
    {
        /// <summary>
        /// Returns trimmed street, house number and orientation number, with null inputs turned
        /// into empty strings. Street parsing happens only when both numbers are blank; a null
        /// result from ParseAddress keeps the trimmed values. Otherwise elements 0, 1 and 2 of the
        /// result become street, house number and orientation number, so the array must have at
        /// least three entries.
        /// </summary>
        private void DejUliciACislaAdresy(string uliceAdresy, string cisloPopisneAdresy, string cisloOrientacniAdresy,
            out string ulice, out string popisne, out string orientacni)
        {
            // Each out value is set before any early return, so callers always receive non-null
            // strings.
            ulice = uliceAdresy?.Trim() ?? string.Empty;
            popisne = cisloPopisneAdresy?.Trim() ?? string.Empty;
            orientacni = cisloOrientacniAdresy?.Trim() ?? string.Empty;

            // Any number given explicitly wins, and the street string is then left whole.
            if (!string.IsNullOrWhiteSpace(popisne) || !string.IsNullOrWhiteSpace(orientacni))
                return;

            // The untrimmed original street string is parsed, not the trimmed value in ulice.
            string[] dilciUdaje = PostovniAdresa.ParseAddress(uliceAdresy);
            if (dilciUdaje == null)
                return;

            ulice = dilciUdaje[0] ?? string.Empty;
            popisne = dilciUdaje[1] ?? string.Empty;
            orientacni = dilciUdaje[2] ?? string.Empty;
        }

        #region Funkce 

        /// <summary>
        /// Builds a year-month-day string by hand, zero-padding month and day to two digits; month
        /// 3 and day 7 give "-03-07" after the year. The year is not padded and the time of day is
        /// dropped.
        /// </summary>
        private static string UpravDatumProXML(DateTime datum)
        {
            string den = datum.Year.ToString() + (datum.Month < 10 ? "-0" : "-") + datum.Month.ToString() + (datum.Day < 10 ? "-0" : "-") + datum.Day.ToString();
            return den;
        }

        /// <summary>
        /// Appends rodneCislo (trimmed) only when it is not blank, and datumNarozeni only when the
        /// date is later than DateTime.MinValue, so a default date is left out.
        /// </summary>
        private static void PridejNepovinneIdentifikacniUdajeOsoby(XElement osoba, XNamespace xmlNamespace, string rodneCislo, DateTime datumNarozeni)
        {
            if (!string.IsNullOrWhiteSpace(rodneCislo))
                osoba.Add(new XElement(xmlNamespace + "rodneCislo", rodneCislo.Trim()));

            if (datumNarozeni > DateTime.MinValue)
                osoba.Add(new XElement(xmlNamespace + "datumNarozeni", UpravDatumProXML(datumNarozeni)));
        }

        /// <summary>
        /// Returns the finished document, or null when the employee has neither a foreign insurance
        /// number nor a birth number. Every element lives in one namespace. Each section is added
        /// empty and then found again by local name with FirstOrDefault, which depends on each such
        /// name appearing only once under datovaVeta.
        /// </summary>
        private XDocument VygenerujXML()
        {
            // The normalized list replaces the form's Prijmy before any item is written, and the
            // change stays on the form even if generation later returns null.
            Prijmy = NormalizujPrijmyRozhodnehoObdobi(Prijmy);

            XNamespace xmlNamespace = "http://schemas.cssz.cz/nem/NEMPRI20";

            XDocument documentXML = new XDocument(
                             new XDeclaration("1.0", "utf-8", "yes"));

            // The attachment type is stored in KodDavky and is written out below as druhDavky.
            KodDavky = TypPrilohy;

            documentXML.Add(new XElement(xmlNamespace + "NEMPRI",
                                             new XAttribute("version", "2020.0")

                                             ));

            XElement root = documentXML.Root;
            // Exactly one data record, numbered 1; dv is the parent of every later section.
            root.Add(new XElement(xmlNamespace + "datovaVeta",
                                        new XAttribute("poradoveCislo", "1"))
                                        );

            XElement dv = root.Element(xmlNamespace + "datovaVeta");

            // The confirmation number comes from the Nemocenske entry at Davka.SelectedIndex, so a
            // valid selection is required before calling.
            dv.Add(new XElement(xmlNamespace + "dokument",
            
                        new XElement(xmlNamespace + "cisloPotvrzeni", Nemocenske[(int)Davka.SelectedIndex].Listek),
                        new XElement(xmlNamespace + "kodOSSZ", MojeFirma.CisloCSSZ),
                        new XElement(xmlNamespace + "nazevOSSZ", MojeFirma.NazevCSSZ),
                        new XElement(xmlNamespace + "druhDavky", KodDavky),
                        new XElement(xmlNamespace + "opravnePodani", "N")
                        )
            );

            // The foreign insurance number takes priority over the birth number. The birth number
            // has its slashes removed, so "12/34" is written as "1234".
            string rc = string.Empty;

            if (!string.IsNullOrEmpty(this.MujZamestnanec.EvCisloSpCizince))
                rc = this.MujZamestnanec.EvCisloSpCizince;
            else if (!string.IsNullOrEmpty(this.MujZamestnanec.RC))
                rc = this.MujZamestnanec.RC.Replace("/", string.Empty);
            else
            {
                // Returning here discards the partly built document, and the caller must handle
                // null.
                Torravio.Framework.SupervisorCore.ShowDialogMessage("Není zadáno rodné číslo ani evidenční číslo SP zahraničního pracovníka. XML nevygenerován", "", Torravio.Framework.SupervisorCore.AXDialogButtons.OK, Torravio.Framework.SupervisorCore.AXDialogIcons.Error);
                return null;
            }
           

            dv.Add(new XElement(xmlNamespace + "pojistenec",
                            new XElement(xmlNamespace + "jmeno", this.MujZamestnanec.Jmeno),
                            new XElement(xmlNamespace + "prijmeni", this.MujZamestnanec.Prijmeni),
                            new XElement(xmlNamespace + "rodneCislo", rc)
                )
               );

            dv.Add(new XElement(xmlNamespace + "zamestnani"));
            // Descendants searches the whole data record in document order; only one zamestnani
            // element exists at this point, so the newly added one is found.
            XElement zamestnani = dv.Descendants().Where(p => p.Name.LocalName == "zamestnani").FirstOrDefault();

            zamestnani.Add(new XElement(xmlNamespace + "VSZamestnavatel", MojeFirma.Company_VS));
            zamestnani.Add(new XElement(xmlNamespace + "ICZamestnavatel", MojeFirma.Company_ID));
            zamestnani.Add(new XElement(xmlNamespace + "nazevZamestnavatel", MojeFirma.Company_Name));
            // The start date is always written. The end date goes in only when it has a value that
            // is not DateTime.MinValue, because the cast below would fail on null.
            zamestnani.Add(new XElement(xmlNamespace + "zamestnanOd", UpravDatumProXML(this.MujZamestnanec.ZamestnanOD)));

            if (this.MujZamestnanec.ZamestnanDO != null && this.MujZamestnanec.ZamestnanDO != DateTime.MinValue)
                zamestnani.Add(new XElement(xmlNamespace + "zamestnanDo", UpravDatumProXML((DateTime)this.MujZamestnanec.ZamestnanDO)));

            zamestnani.Add(new XElement(xmlNamespace + "druhCinnosti", this.MujZamestnanec.DruhCinnosti));

            // The period bounds come from the form's RozhodneObdobiOd and RozhodneObdobiDo fields.
            dv.Add(new XElement(xmlNamespace + "rozhodneObdobi"));

            XElement rozhodneObdobi = dv.Descendants().Where(p => p.Name.LocalName == "rozhodneObdobi").FirstOrDefault();

            rozhodneObdobi.Add(new XElement(xmlNamespace + "rozhodneObdobiOd", UpravDatumProXML(this.RozhodneObdobiOd)));
            rozhodneObdobi.Add(new XElement(xmlNamespace + "rozhodneObdobiDo", UpravDatumProXML(this.RozhodneObdobiDo)));

            // A probable income of zero means the actual income is reported month by month with
            // totals. Any other value replaces the whole list with a single
            // pravdepodobnaVysePrijmu element.
            if (this.MujZamestnanec.PredpokladanyPrijem == 0)
            {
                rozhodneObdobi.Add(new XElement(xmlNamespace + "polozky"));

                XElement polozky = dv.Descendants().Where(p => p.Name.LocalName == "polozky").FirstOrDefault();

                // One polozka for each normalized month. The income is cast to int, which
                // truncates toward zero: 1234.99 is written as 1234.
                foreach (ZapocitatelnyPrijem q in Prijmy)
                {
                    polozky.Add(new XElement(xmlNamespace + "polozka",
                        new XElement(xmlNamespace + "kalendarniMesic", q.Mesic),
                        new XElement(xmlNamespace + "kalendarniRok", q.Rok),
                        new XElement(xmlNamespace + "zapocitatelnyPrijem", (int)q.Prijem),
                        new XElement(xmlNamespace + "vylouceneDny", q.VylucneDny)
                    ));
                }

                // Each amount is truncated before summing, so months of 100.6 and 100.6 give items
                // 100 and 100 and a total of 200.
                rozhodneObdobi.Add(new XElement(xmlNamespace + "zapocitatelnyPrijemCelkem", Prijmy.Sum(x => (int)x.Prijem)));
                // The excluded-days total is a plain sum of the per-month values written above.
                rozhodneObdobi.Add(new XElement(xmlNamespace + "vylouceneDnyCelkem", Prijmy.Sum(x => x.VylucneDny)));

            }
            else
            {
                // The decimal is passed to XElement as an object, so LINQ to XML writes it with
                // XmlConvert, using a dot separator whatever the culture.
                decimal prumerPlanovanaMzda = 0;
                prumerPlanovanaMzda = this.MujZamestnanec.PredpokladanyPrijem;
                rozhodneObdobi.Add(new XElement(xmlNamespace + "pravdepodobnaVysePrijmu", prumerPlanovanaMzda ));
            }

            // The same datovaVeta element as dv, found again through the whole document.
            XElement dvparent = documentXML.Descendants().Where(p => p.Name.LocalName == "datovaVeta").FirstOrDefault();
            // Only the exact lower-case string "ano" counts as yes here and in every later flag.
            // Any other text or null produces "N" or skips the section.
            if (this.MujZamestnanec.A_V_Den_Vzniku_Pracoval == "ano")
            {
                dvparent.Add(new XElement(xmlNamespace + "potvrzeniZamestnavatele"));
                XElement potvrzeniZamestnavateleParent = dv.Descendants().Where(p => p.Name.LocalName == "potvrzeniZamestnavatele").FirstOrDefault();

                // "F2" gives two decimals in the current culture, which may use a comma; the comma
                // is replaced with a dot, so 7.5 hours becomes "7.50".
                potvrzeniZamestnavateleParent.Add(new XElement(xmlNamespace + "pocetOdpracovanychHodin", this.MujZamestnanec.A_Hodin.ToString("F2").Replace(",", ".")));
                potvrzeniZamestnavateleParent.Add(new XElement(xmlNamespace + "pracovniDoba", this.MujZamestnanec.A_Smena_Hodin.ToString("F2").Replace(",", ".")));
            }

            //Straně 2 je zde
            dvparent.Add(new XElement(xmlNamespace + "prilohaStrana2"));
            // prilohaStrana2 is always written, and the rest of the file's content goes under it.
            XElement parentPrilohaStrana2 = dv.Descendants().Where(p => p.Name.LocalName == "prilohaStrana2").FirstOrDefault();
            parentPrilohaStrana2.Add(new XElement(xmlNamespace + "pracoval", (this.MujZamestnanec.A_V_Den_Vzniku_Pracoval == "ano") ? "A" : "N"));

            // Income from small-scope work appears only when it is positive, and it is truncated
            // to whole units like the monthly items.
            if (this.MujZamestnanec.B_Zapocitatelny_Prijem > 0)
            {

                parentPrilohaStrana2.Add(new XElement(xmlNamespace + "prijemMalyRozsah", (int)this.MujZamestnanec.B_Zapocitatelny_Prijem));
            }

            parentPrilohaStrana2.Add(new XElement(xmlNamespace + "pobiraDuchod", (this.MujZamestnanec.C_Pobira_Duchod == "ano") ? "A" : "N"));
            // The pension kind goes in only for pensioners. When C_Druh is null the element is
            // empty; otherwise it takes C_KodDuchodu.
            if (this.MujZamestnanec.C_Pobira_Duchod == "ano")
                parentPrilohaStrana2.Add(new XElement(xmlNamespace + "druhDuchodu", (this.MujZamestnanec.C_Druh != null) ? this.MujZamestnanec.C_KodDuchodu : string.Empty));


            parentPrilohaStrana2.Add(new XElement(xmlNamespace + "jeStudentem", (this.MujZamestnanec.D_Je_Studentem == "ano") ? "A" : "N"));
            parentPrilohaStrana2.Add(new XElement(xmlNamespace + "spadaDoPrazdnin", (this.MujZamestnanec.D_Zamestnan_Jen_O_Prazdninach == "ano") ? "A" : "N"));

            parentPrilohaStrana2.Add(new XElement(xmlNamespace + "dobaVolnaPrvniZamestnani", (this.MujZamestnanec.E_Zamestnan_Jen_Na_Dobu_Volna == "ano") ? "A" : "N"));
            parentPrilohaStrana2.Add(new XElement(xmlNamespace + "volnoBezNahrady", (this.MujZamestnanec.F_Pracovni_Volno_Bez_Nahrady == "ano") ? "A" : "N"));
            // The leave-without-pay dates are written only when that flag is "ano", so F_Od and
            // F_Do are ignored otherwise.
            if (this.MujZamestnanec.F_Pracovni_Volno_Bez_Nahrady == "ano")
            {
                parentPrilohaStrana2.Add(new XElement(xmlNamespace + "volnoBezNahradyOd", UpravDatumProXML(this.MujZamestnanec.F_Od)));
                parentPrilohaStrana2.Add(new XElement(xmlNamespace + "volnoBezNahradyDo", UpravDatumProXML(this.MujZamestnanec.F_Do)));
            }

            // The child's birth date accompanies the PPM flag only when that flag is set.
            parentPrilohaStrana2.Add(new XElement(xmlNamespace + "nastupujePPM", (this.MujZamestnanec.G_PPM == "ano") ? "A" : "N"));
            if (this.MujZamestnanec.G_PPM == "ano")
                parentPrilohaStrana2.Add(new XElement(xmlNamespace + "narozeniDitete", UpravDatumProXML(this.MujZamestnanec.G_Datum_Narozeni)));

            // The transfer date is written only when H_Tehotenstvi is "ano".
            parentPrilohaStrana2.Add(new XElement(xmlNamespace + "prevedenaNaJinouPraci", (this.MujZamestnanec.H_Tehotenstvi == "ano") ? "A" : "N"));
            if (this.MujZamestnanec.H_Tehotenstvi == "ano")
                parentPrilohaStrana2.Add(new XElement(xmlNamespace + "datumNaJinouPraci", UpravDatumProXML(this.MujZamestnanec.H_DatumNaJinouPraci)));

            // Enforcement and insolvence compare against "je", not "ano"; any other value gives
            // "N".
            parentPrilohaStrana2.Add(new XElement(xmlNamespace + "exekuce", (this.MujZamestnanec.I_Exekuce == "je") ? "A" : "N"));

            parentPrilohaStrana2.Add(new XElement(xmlNamespace + "insolvence", (this.MujZamestnanec.I_Insolvence == "je") ? "A" : "N"));

            // A null Data value gives an empty element because the null-conditional chain passes
            // null content. The podanoV value below is not trimmed.
            parentPrilohaStrana2.Add(new XElement(xmlNamespace + "kontaktniPracovnik", this.JmenoPracovnika.Data?.ToString()?.Trim()));
            parentPrilohaStrana2.Add(new XElement(xmlNamespace + "kontaktniTelefon", this.Telefon.Data?.ToString()?.Trim()));
            parentPrilohaStrana2.Add(new XElement(xmlNamespace + "podanoV", this.VyplnenoKde.Data?.ToString()));

            // The payment block is written only for attachment type "NEM".
            if (TypPrilohy == "NEM")
            {
                parentPrilohaStrana2.Add(new XElement(xmlNamespace + "platebniSpojeni"));
                XElement platebniSpojeniParent = dv.Descendants().Where(p => p.Name.LocalName == "platebniSpojeni").FirstOrDefault();

                // All four payment-method flags are written independently, and each flag that is
                // set adds its own detail section below, so several can appear together.
                platebniSpojeniParent.Add(new XElement(xmlNamespace + "vyplatitUcetCR", (this.MojePlatebniUdaje.NaUcetCZ) ? "A" : "N"));
                platebniSpojeniParent.Add(new XElement(xmlNamespace + "vyplatitUcetCizina", (this.MojePlatebniUdaje.NaUcetZahranici) ? "A" : "N"));
                platebniSpojeniParent.Add(new XElement(xmlNamespace + "vyplatitAdresa", (this.MojePlatebniUdaje.Poukazkou) ? "A" : "N"));
                platebniSpojeniParent.Add(new XElement(xmlNamespace + "vyplatitHotovost", (this.MojePlatebniUdaje.Hotovost) ? "A" : "N"));

                if (this.MojePlatebniUdaje.NaUcetCZ)
                {
                    platebniSpojeniParent.Add(new XElement(xmlNamespace + "ucetCZ"));
                    XElement ucetCZParent = dv.Descendants().Where(p => p.Name.LocalName == "ucetCZ").FirstOrDefault();

                    // A null prefix or specific symbol yields a lifted comparison that is false,
                    // so the element is left out; account number and bank code are always written.
                    if (this.MojePlatebniUdaje.PredcisliCZ?.Length > 0)
                        ucetCZParent.Add(new XElement(xmlNamespace + "predcisli", this.MojePlatebniUdaje.PredcisliCZ));

                    ucetCZParent.Add(new XElement(xmlNamespace + "ucetCislo", this.MojePlatebniUdaje.CisloUctuCZ));

                    if (this.MojePlatebniUdaje.SpecifickySymbol?.Length > 0)
                        ucetCZParent.Add(new XElement(xmlNamespace + "specSymbol", this.MojePlatebniUdaje.SpecifickySymbol));

                    ucetCZParent.Add(new XElement(xmlNamespace + "bankaKod", this.MojePlatebniUdaje.KodBankyCZ));
                }

                // Each foreign-account field is written only when it is non-empty. Element order
                // follows the sequence of these checks.
                if (this.MojePlatebniUdaje.NaUcetZahranici)
                {
                    platebniSpojeniParent.Add(new XElement(xmlNamespace + "ucetZahranici"));
                    XElement ucetZahraniciParent = dv.Descendants().Where(p => p.Name.LocalName == "ucetZahranici").FirstOrDefault();

                    if (this.MojePlatebniUdaje.StatZahranicni.Length > 0)
                        ucetZahraniciParent.Add(new XElement(xmlNamespace + "stat", this.MojePlatebniUdaje.StatZahranicni));

                    if (this.MojePlatebniUdaje.IBAN.Length > 0)
                        ucetZahraniciParent.Add(new XElement(xmlNamespace + "IBAN", this.MojePlatebniUdaje.IBAN));

                    if (this.MojePlatebniUdaje.CisloUctuZahranici.Length > 0)
                        ucetZahraniciParent.Add(new XElement(xmlNamespace + "ucetCislo", this.MojePlatebniUdaje.CisloUctuZahranici));

                    if (this.MojePlatebniUdaje.NazevUctuPrijemceZahranici.Length > 0)
                        ucetZahraniciParent.Add(new XElement(xmlNamespace + "ucetNazev", this.MojePlatebniUdaje.NazevUctuPrijemceZahranici));

                    if (this.MojePlatebniUdaje.NazevPeneznihoUstavuZahranici.Length > 0)
                        ucetZahraniciParent.Add(new XElement(xmlNamespace + "bankaNazev", this.MojePlatebniUdaje.NazevPeneznihoUstavuZahranici));

                    if (this.MojePlatebniUdaje.TypIdBanky.Length > 0)
                        ucetZahraniciParent.Add(new XElement(xmlNamespace + "bankaTypID", this.MojePlatebniUdaje.TypIdBanky));

                    if (this.MojePlatebniUdaje.IDKodBanky.Length > 0)
                        ucetZahraniciParent.Add(new XElement(xmlNamespace + "bankaKod", this.MojePlatebniUdaje.IDKodBanky));

                    if (this.MojePlatebniUdaje.ObecZahranicni.Length > 0)
                        ucetZahraniciParent.Add(new XElement(xmlNamespace + "obec", this.MojePlatebniUdaje.ObecZahranicni));

                    if (this.MojePlatebniUdaje.UliceZahranicni.Length > 0)
                        ucetZahraniciParent.Add(new XElement(xmlNamespace + "ulice", this.MojePlatebniUdaje.UliceZahranicni));

                    if (this.MojePlatebniUdaje.CisloDomuZahranicni.Length > 0)
                        ucetZahraniciParent.Add(new XElement(xmlNamespace + "cisloPopis", this.MojePlatebniUdaje.CisloDomuZahranicni));

                    if (this.MojePlatebniUdaje.PSCZahranicni.Length > 0)
                        ucetZahraniciParent.Add(new XElement(xmlNamespace + "psc", this.MojePlatebniUdaje.PSCZahranicni));
                }

                // The postal-order address writes each field only when present. The orientation
                // number uses IsNullOrEmpty, so null is accepted there.
                if (this.MojePlatebniUdaje.Poukazkou)
                {
                    platebniSpojeniParent.Add(new XElement(xmlNamespace + "adresa"));
                    XElement adresaParent = dv.Descendants().Where(p => p.Name.LocalName == "adresa").FirstOrDefault();
                    if (this.MojePlatebniUdaje.ObecPoukazka.Length > 0)
                        adresaParent.Add(new XElement(xmlNamespace + "obec", this.MojePlatebniUdaje.ObecPoukazka));

                    if (this.MojePlatebniUdaje.UlicePoukazka.Length > 0)
                        adresaParent.Add(new XElement(xmlNamespace + "ulice", this.MojePlatebniUdaje.UlicePoukazka));

                    if (this.MojePlatebniUdaje.CisloDomuPoukazka.Length > 0)
                        adresaParent.Add(new XElement(xmlNamespace + "cisloPopis", this.MojePlatebniUdaje.CisloDomuPoukazka));

                    if (!string.IsNullOrEmpty(this.MojePlatebniUdaje.CisloOrientacniPoukazka))
                        adresaParent.Add(new XElement(xmlNamespace + "cisloOrient", this.MojePlatebniUdaje.CisloOrientacniPoukazka));

                    if (this.MojePlatebniUdaje.PSCPoukazka.Length > 0)
                        adresaParent.Add(new XElement(xmlNamespace + "psc", this.MojePlatebniUdaje.PSCPoukazka));

                }
            }


            // The attachments element is always empty, with count fixed at "0".
            parentPrilohaStrana2.Add(new XElement(xmlNamespace + "prilohy", new XAttribute("count", "0")));



            // The caller receives an unsaved in-memory document whose declaration states UTF-8 and
            // standalone "yes".
            return documentXML;
        }
        #endregion Funkce 
    }
}
