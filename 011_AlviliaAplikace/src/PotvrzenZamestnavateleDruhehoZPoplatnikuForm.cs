/*
 * Builds the data and the attribute object for the "Potvrzení zaměstnavatele druhého z poplatníků"
 * report for one employee chosen in the lookup. DejData takes the preparer's name and phone from
 * the last report header and loads the employee's private address together with the company's
 * payer details into a MujZamestnanec. It then turns that employee's child tax credit records for
 * the chosen year into Potomek rows and binds everything to the form. DejObjektPopisu numbers
 * those rows and packs them with company and preparer values into an anonymous object. It relies
 * on the state DejData left in VybranyZamestnanec and rok, and a new lookup selection resets that
 * state through ClearGUI.
 */
using Torravio.Framework;
using Torravio.Framework.Application;
using DevExpress.Xpo;
using Alvilia.Aplikace.Forms;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace Alvilia.Aplikace
{
    public partial class PotvrzenZamestnavateleDruhehoZPoplatnikuForm : FormSestavaTyp2<Alvilia.Aplikace.Zamestnanec>
    {

        AXDataObjectDataSource datasource;
        AXSpinControl ControlRok;
        AXLookUpControl ZamestnanecHledacek;
        AXViewerControl TabulkaDeti;
        AXTextDataField NazevPlatceDane;
        AXTextDataField AdresaPlatceDane;
        AXTextDataField Prijmeni;
        AXTextDataField Jmeno;
        AXTextDataField RodneCislo;
        AXTextDataField Adresa;
        AXTextDataField PSC;
        AXTextDataField VyhotovilJmeno;
        AXTextDataField VyhotovilCisloTelefonu;
        AXDateTimeDataField VyhotovilDne;

        /// <summary>
        /// Personal number of the employee picked in the lookup. It is 0 when the selection is not
        /// a Zamestnanec, and it is set only in ZamestnanecHledacek_DataChanged.
        /// </summary>
        public int ZamestnanecCislo;
        bool UplatnujeSlevuNaDeti;
        /// <summary>
        /// Year used to filter the tax credit records. It is set from ControlRok in DejData, stays
        /// 0 until then, and is passed to the report under this name.
        /// </summary>
        int rok;
        public bool GenerujZapoctovyList;
        public bool GenerujPrumernePrijmy;

        /// <summary>
        /// One row of the child table and the report. Poradi is the order derived from the credit
        /// code, Radek is the 1-based position set in DejObjektPopisu, and UplatnujiNarok holds
        /// "1", "2", "3" or "N" depending on the code.
        /// </summary>
        public class Potomek
        {
            public string Jmeno { get; set; }
            public string Prijmeni { get; set; }
            public string RodneCislo { get; set; }
            public string UplatnujiNarok { get; set; }
            public string OdMesice { get; set; }
            public int Radek { get; set; }
            public int Poradi { get; set; }
        }

        /// <summary>
        /// Flat view of the employee and the tax payer that the bound fields read through their
        /// FieldName. Adresa is computed from Ulice and Obec, so with both empty it is just ", ".
        /// </summary>
        public class MujZamestnanec : Torravio.Framework.AXBindableObjectBase
        {
            public string NazevPlatceDane { get; set; }
            public string AdresaPlatceDane { get; set; }
            public int Cislo { get; set; }
            public string Jmeno { get; set; }
            public string Prijmeni { get; set; }
            public string Ulice { get; set; }
            public string PSC { get; set; }
            public string Obec { get; set; }
            public string Zeme { get; set; }
            public string Adresa { get { return Ulice + ", " + Obec; } }

            public string RodneCislo { get; set; }
            public List<Potomek> Deti { get; set; }
            public bool JsouDeti { get; set; }

            public MujZamestnanec()
            {
                Deti = new List<Potomek>();
            }
        }

        /// <summary>
        /// Kept non-null because ClearGUI and DejData replace it with a new object instead of null.
        /// This lets DejObjektPopisu read Deti without a check.
        /// </summary>
        private MujZamestnanec VybranyZamestnanec = new MujZamestnanec();
        /// <summary>
        /// These initializers read SupervisorKlasikCore once, when the instance is created. The
        /// values stay fixed for the life of the form.
        /// </summary>
        public int AktualniRok = SupervisorKlasikCore.ProstrediUzivatele.AktualniUzaverkaMezd.Rok;
        public int AktualniMesic = SupervisorKlasikCore.ProstrediUzivatele.AktualniUzaverkaMezd.Mesic;
        public string Company_Name { get; set; } = SupervisorKlasikCore.FirmaMajiteleLicence.Nazev;
        public string Company_ID { get; set; } = SupervisorKlasikCore.IcoMajiteleLicence;
        public string Company_Street { get; set; } = PostovniAdresa.UrciUlici(SupervisorKlasikCore.FirmaMajiteleLicence.Sidlo);
        public string Company_Street_Number { get; set; } = PostovniAdresa.UrciCisloDomu(SupervisorKlasikCore.FirmaMajiteleLicence.Sidlo);
        public string Company_City { get; set; } = SupervisorKlasikCore.FirmaMajiteleLicence.Sidlo.Obec;
        public string Company_Postal_Code { get; set; } = SupervisorKlasikCore.FirmaMajiteleLicence.Sidlo.PSC;
        public string Company_DIC { get; set; } = SupervisorKlasikCore.FirmaMajiteleLicence.Dic;
        public PotvrzenZamestnavateleDruhehoZPoplatnikuForm(AXFormTask task = null)
            : base(task)
        {
        }

        private void NazevPlatceDane_DataChanged(object sender, EventArgs e)
        {
            VybranyZamestnanec.NazevPlatceDane = NazevPlatceDane.Data.ToString();
        }


        private void UpdateGUI()
        {
        }
        /// <summary>
        /// Returns the form to its empty state: disables and clears the bound fields and the child
        /// table, then replaces VybranyZamestnanec. Ulice and Obec are blanked first, so the Adresa
        /// field receives ", " instead of the previous employee's address.
        /// </summary>
        private void ClearGUI()
        {
            VybranyZamestnanec.Ulice = string.Empty;
            VybranyZamestnanec.Obec = string.Empty;

            NazevPlatceDane.Enabled = false;
            AdresaPlatceDane.Enabled = false;
            Prijmeni.Enabled = false;
            Jmeno.Enabled = false;
            Adresa.Enabled = false;
            RodneCislo.Enabled = false;
            PSC.Enabled = false;

            NazevPlatceDane.Enabled = false;
            AdresaPlatceDane.Enabled = false;

            Prijmeni.Data = null;
            Prijmeni.Update();
            Jmeno.Data = null;
            Jmeno.Update();
            RodneCislo.Data = null;
            RodneCislo.Update();
            Adresa.Data = VybranyZamestnanec.Adresa;
            Adresa.Update();
            PSC.Data = null;
            PSC.Update();
            AdresaPlatceDane.Data = null;
            AdresaPlatceDane.Update();
            NazevPlatceDane.Data = null;
            NazevPlatceDane.Update();
            TabulkaDeti.Data = null;
            TabulkaDeti.Update();
            TabulkaDeti.Enabled = false;

            VybranyZamestnanec = new MujZamestnanec();
        }

        private void ZamestnanecHledacek_CustomCriteria(object sender, CustomCriteriaEventArgs e)
        {
        }

        /// <summary>
        /// Only clears the form and stores the personal number. Loading waits for DejData, and any
        /// selection that is not a Zamestnanec, null included, gives 0.
        /// </summary>
        private void ZamestnanecHledacek_DataChanged(object sender, EventArgs e)
        {
            ClearGUI();
            Zamestnanec zamestnanec = ZamestnanecHledacek.Data as Zamestnanec;
            if (zamestnanec != null)
            {
                ZamestnanecCislo = zamestnanec.OsobniCislo;
            }
            else
            {
                ZamestnanecCislo = 0;
            }
        }
        /// <summary>
        /// DejData compares ZvolenaVarianta against this same literal, so the two strings must stay
        /// identical.
        /// </summary>
        public override List<String> DejVarianty()
        {
            return new List<String>() { "Potvrzení zaměstnavatele druhého z poplatníků" };
        }
        /// <summary>
        /// Gets listing data
        /// </summary>
        /// <returns>List with listing data</returns>
        public override IList DejData()
        {
            IList data = null;

            // All headers are loaded into memory and the last one the query returns is used. With
            // no header, both preparer fields are set to empty strings.
            var hlavicka_hlaseni = DatovyProstor.Session.Query<HlavickaHlaseniMzdy>().Select(hl => hl).ToList().LastOrDefault();
            if (hlavicka_hlaseni != null)
            {
                VyhotovilJmeno.Data = hlavicka_hlaseni.ZpracovalJmeno + " " + hlavicka_hlaseni.ZpracovalPrijmeni;
                VyhotovilCisloTelefonu.Data = hlavicka_hlaseni.KontaktniTelefon;
            }
            else
            {
                VyhotovilJmeno.Data = string.Empty;
                VyhotovilCisloTelefonu.Data = string.Empty;
            }

            object zamestnanec = ZamestnanecHledacek.Data;

            // Without a selected employee, a warning dialog is shown and null is returned.
            if (zamestnanec is Zamestnanec zam)
            {
                // Any other variant leaves data null and the form fields untouched.
                if (ZvolenaVarianta == "Potvrzení zaměstnavatele druhého z poplatníků")
                {
                    rok = (int)ControlRok.Data;
                    // The join with ZamestnanecMesic only requires the employee to have monthly
                    // records. The projection reads nothing from those records, so every row
                    // describes the same employee and one row is kept below. Null birth number,
                    // postal code and city become empty strings, and a null country code becomes
                    // "CZ".
                    var zamestnanci = from z in DejQuery().Where(z => z.Oid == zam.Oid)
                                      join zam_mes in DatovyProstor.Session.Query<ZamestnanecMesic>() on z.Oid equals zam_mes.Zamestnanec.Oid
                                      select new MujZamestnanec
                                      {
                                          Cislo = z.OsobniCislo,
                                          Jmeno = z.Osoba.Jmeno,
                                          Prijmeni = z.Osoba.Prijmeni,
                                          RodneCislo = z.Osoba.RodneCislo ?? string.Empty,
                                          Ulice = PostovniAdresa.UrciUliciACislo(z.Osoba.SoukromaVazba.Sidlo),
                                          PSC = z.Osoba.SoukromaVazba.Sidlo.PSC ?? string.Empty,
                                          Obec = z.Osoba.SoukromaVazba.Sidlo.Obec ?? string.Empty,
                                          Zeme = z.Osoba.Sidlo.Zeme.Kod ?? "CZ",
                                          NazevPlatceDane = Company_Name,
                                          AdresaPlatceDane = Company_Street + ", " + Company_Street_Number + ", " + Company_City + " " + Company_Postal_Code,
                                      };
                    // LastOrDefault returns null when the employee has no monthly records; nothing
                    // is loaded then and an empty employee object is kept.
                    VybranyZamestnanec = zamestnanci.ToList().LastOrDefault();
                    if (VybranyZamestnanec == null)
                    {
                        VybranyZamestnanec = new MujZamestnanec();
                        return data;
                    }
                    // All tax credit records of this employee for the selected year, matched by
                    // OsobniCislo rather than Oid.
                    var slevyNaDetiSablony = (from ss in DatovyProstor.Session.Query<ZamestnanecSlevaNaDani>()
                                              where ss.Zamestnanec.OsobniCislo == VybranyZamestnanec.Cislo &&
                                              ss.Rok == rok
                                              select ss).ToList();

                    // i holds the highest order handed out so far. 3a and 3b fix order 1 and 2 and
                    // raise i to at least that value, while 3c and 3x take 3 when i is below 2 and
                    // i + 1 otherwise. In record order 3a, 3b, 3c, 3x, i goes 1, 2, 3, 4. In order
                    // 3c, 3a, the 3c gets 3 and i stays 3 after the 3a.
                    int i = 0;
                    foreach (ZamestnanecSlevaNaDani zamestnanecSlevaNaDane in slevyNaDetiSablony)
                    {
                        // A code that contains "3" but matches none of the four branches is still
                        // added, with Poradi 0 and UplatnujiNarok null.
                        if (zamestnanecSlevaNaDane.DruhSlevy.Kod.Contains("3"))
                        {
                            Potomek potomek = new Potomek();
                            potomek.Jmeno = zamestnanecSlevaNaDane.Jmeno;
                            potomek.Prijmeni = zamestnanecSlevaNaDane.Prijmeni;
                            potomek.RodneCislo = zamestnanecSlevaNaDane.RodneCislo;
                            potomek.OdMesice = zamestnanecSlevaNaDane.MesicOd + " - " + zamestnanecSlevaNaDane.MesicDO;
                            if (zamestnanecSlevaNaDane.DruhSlevy.Kod == "3a")
                            {
                                i = i > 0 ? i : 1;
                                potomek.Poradi = 1;
                                potomek.UplatnujiNarok = "1";
                            }
                            else if (zamestnanecSlevaNaDane.DruhSlevy.Kod == "3b")
                            {
                                i = i > 1 ? i : 2;
                                potomek.Poradi = 2;
                                potomek.UplatnujiNarok = "2";
                            }
                            else if (zamestnanecSlevaNaDane.DruhSlevy.Kod == "3c")
                            {
                                i = i < 2 ? 3 : i + 1;
                                potomek.Poradi = i;
                                potomek.UplatnujiNarok = "3";
                            }
                            else if (zamestnanecSlevaNaDane.DruhSlevy.Kod == "3x") 
                            {
                                i = i < 2 ? 3 : i + 1;
                                potomek.Poradi = i;
                                potomek.UplatnujiNarok = "N";
                            }
                            VybranyZamestnanec.Deti.Add(potomek);
                        }
                    }
                    // Binding the object to the data source fills the seven bound fields. Those
                    // fields and the child table are enabled only here.
                    data = new List<MujZamestnanec>() { VybranyZamestnanec };
                    datasource.Data = VybranyZamestnanec;
                    TabulkaDeti.Data = VybranyZamestnanec.Deti;
                    TabulkaDeti.Enabled = true;
                    Prijmeni.Enabled = true;
                    Jmeno.Enabled = true;
                    RodneCislo.Enabled = true;
                    Adresa.Enabled = true;
                    PSC.Enabled = true;
                    NazevPlatceDane.Enabled = true;
                    AdresaPlatceDane.Enabled = true;
                }
            }
            else
            {
                SupervisorCore.ShowDialogMessage("Není vybrán zaměstnanec", "", SupervisorCore.AXDialogButtons.OK, SupervisorCore.AXDialogIcons.Warning);
            }
            return data;
        }
        /// <summary>
        /// Gets listing attributes object
        /// </summary>
        /// <returns></returns>
        public override object DejObjektPopisu()
        {
            // Reset on every call. It becomes true if any row has UplatnujiNarok other than "N",
            // and that includes rows left with null.
            UplatnujeSlevuNaDeti = false;
            if (VybranyZamestnanec.Deti.Count > 0)
            {
                for (int i = 0; i < VybranyZamestnanec.Deti.Count; i++)
                {
                    // Row numbers are 1-based in list order, so three children get 1, 2 and 3.
                    // They are recomputed on each call.
                    VybranyZamestnanec.Deti[i].Radek = i + 1;
                    if(VybranyZamestnanec.Deti[i].UplatnujiNarok != "N")
                    {
                        UplatnujeSlevuNaDeti = true;
                    }
                }
                // JsouDeti is set only here. A new MujZamestnanec starts with false, so it stays
                // false when the list is empty.
                VybranyZamestnanec.JsouDeti = true;
            }
            // The report refers to these property names. Preparer values are read from the
            // controls at this moment, and rok is still 0 if DejData has not run for a selected
            // employee.
            return new
            {
                PopisCriteria = DejPopisCriteria(),
                Datum = DateTime.Now,
                Company_Name,
                Company_DIC,
                Company_Street,
                Company_Street_Number,
                Company_City,
                Company_Postal_Code,
                AktualniRok,
                Mesic = AktualniMesic,
                VybranyZamestnanec,
                VyhotovilJmeno = VyhotovilJmeno.Data?.ToString(),
                VyhotovilCisloTelefonu = VyhotovilCisloTelefonu.Data?.ToString(),
                VyhotovilDne = VyhotovilDne.Data,
                UplatnujeSlevuNaDeti,
                rok,
            };
        }
    }
}
