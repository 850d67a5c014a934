/*
 * Lets the user send selected employees a questionnaire as a report, one per employee, by email.
 * DejData loads the employees whose Oids are in ZamestnanciOids into the Zamestnanci list and the
 * on-screen grid. It also takes the "prepared by" contact from the last payroll report header.
 * DejObjektPopisu passes that contact, the licence owner's company address and the
 * foreign-employee checkbox state to the report. The send button walks Zamestnanci, so DejData
 * must have run first or nothing is sent.
 */
using Torravio.Framework;
using Torravio.Framework.Application;
using DevExpress.Data.Filtering;
using DevExpress.XtraEditors;
using DevExpress.XtraPrinting;
using DevExpress.XtraPrinting.Preview;
using global::Alvilia.Aplikace.Forms;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.Common;
using System.IO;
using System.Linq;
using System.Net.Http;
using System.Net.Mail;
using System.Text;

namespace Alvilia.Aplikace.Mzdy.Ulohy.JMHZ
{
    public class DotaznikZamestnanceJMHZ : Uloha
    {
        protected override object GetFormInternal()
        {
            return new FormDotaznikZamestnanceJMHZ();
        }
    }

    public class FormDotaznikZamestnanceJMHZ : FormSestavaTyp2<Zamestnanec>
    {
        private AXButtonDataField OdeslatButton;
        private AXViewerControl TabulkaZamestnanci;
        private AXCheckBoxControl CastProZahranicniZamestnance;
        /// <summary>
        /// Mirrors the checkbox, changes only through its DataChanged handler, and reaches the
        /// report through DejObjektPopisu.
        /// </summary>
        private bool VlozitCastProZahranicniZamestnance;

        /// <summary>
        /// DejData loads only employees whose Oid is in this list; if it is empty, DejData shows a
        /// warning and returns null.
        /// </summary>
        public List<int> ZamestnanciOids = new List<int>();

        /// <summary>
        /// Filled by DejData and shown in the grid; the send button iterates exactly this list.
        /// </summary>
        public List<VybranyZamestnanec> Zamestnanci = new List<VybranyZamestnanec>();

        /// <summary>
        /// These three are overwritten from the last payroll report header on every DejData call.
        /// </summary>
        private string VyhotovilJmeno = string.Empty;
        private string VyhotovilTelefon = string.Empty;
        private string VyhotovilEmail = string.Empty;

        public FormDotaznikZamestnanceJMHZ() : base(null)
        {
        }

        protected override void Init()
        {
            base.Init();
            OdeslatButton = new AXButtonDataField(this, "Odeslat emailem");
            OdeslatButton.Caption = "Odeslat emailem";
            OdeslatButton.Clicked += OdeslatButton_Clicked;
            OdeslatButton.Enabled = true;
            Add(OdeslatButton);

            TabulkaZamestnanci = new AXViewerControl(this, "tabulkazamestnanci");
            TabulkaZamestnanci.Caption = "Zaměstnanci";
            TabulkaZamestnanci.Enabled = true;
            Add(TabulkaZamestnanci);

            CastProZahranicniZamestnance = new AXCheckBoxControl(this, "CastProZahranicniZamestnance");
            CastProZahranicniZamestnance.Caption = "Část pro zahraniční zaměstnance";
            CastProZahranicniZamestnance.Enabled = true;
            CastProZahranicniZamestnance.Checked = false;
            CastProZahranicniZamestnance.DataChanged += CastProZahranicniZamestnance_DataChanged;
            Add(CastProZahranicniZamestnance);

            // Registers a Where condition on the employee entity itself, captioned "Zaměstnanec".
            Podminky.PridejPodminku<Zamestnanec>("Zamestnanec", "this", "Zaměstnanec", VariantaPodminkySestavyEnum.Where);
        }

        private void CastProZahranicniZamestnance_DataChanged(object sender, EventArgs e)
        {
            VlozitCastProZahranicniZamestnance = CastProZahranicniZamestnance.Checked;
        }

        public string Company_Name { get; set; } = SupervisorKlasikCore.FirmaMajiteleLicence.Nazev;
        public string Company_ID { get; set; } = SupervisorKlasikCore.IcoMajiteleLicence;
        public string Company_Street { get; set; } = PostovniAdresa.UrciUlici(SupervisorKlasikCore.FirmaMajiteleLicence.Sidlo.Ulice);
        /// <summary>
        /// Takes the last space-separated token of the street line as the house number, e.g. "Main
        /// 12" gives "12"; a street with no space yields the whole string.
        /// </summary>
        public string Company_Street_Number { get; set; } = SupervisorKlasikCore.FirmaMajiteleLicence.Sidlo.Ulice.Split(' ').LastOrDefault();
        public string Company_City { get; set; } = SupervisorKlasikCore.FirmaMajiteleLicence.Sidlo.Obec;
        public string Company_Postal_Code { get; set; } = SupervisorKlasikCore.FirmaMajiteleLicence.Sidlo.PSC;

        public int AktualniMesic = SupervisorKlasikCore.ProstrediUzivatele.AktualniUzaverkaMezd.Mesic;
        public int AktualniRok = SupervisorKlasikCore.ProstrediUzivatele.AktualniUzaverkaMezd.Rok;

        /// <summary>
        /// Handles each employee in turn, awaiting any platform action before moving on. Employees
        /// with a null or empty email are skipped silently and do not count as failures. Only those
        /// whose report could not be built are listed in the warning.
        /// </summary>
        private async void OdeslatButton_Clicked(object sender, EventArgs e)
        {
            StringBuilder sb = new StringBuilder();
            string TeloEmailu = $"Dobrý den,\n\r\n\rv příloze Vám zasíláme dotazník zaměstnance, který je potřeba vyplnit.";
            foreach (VybranyZamestnanec Zam in Zamestnanci)
            {
                // DejReport takes a list, so a one-item list renders a report for this employee
                // alone.
                List<VybranyZamestnanec> ZamestnanciPro = new List<VybranyZamestnanec> { Zam };
                if (Zam.Email != null && Zam.Email != string.Empty)
                {
                    AXReport report = DejReport(ZamestnanciPro);
                    if (report != null)
                    {
                        // These report email options are set in both branches; the direct send
                        // below passes its own recipient, body and subject instead.
                        report.ExportOptions.Email.RecipientAddress = Zam.Email;
                        report.ExportOptions.Email.Subject = $"Dotazník zaměstnance";
                        report.ExportOptions.Email.Body = TeloEmailu;

                        // A non-empty configured address selects direct sending, with that address
                        // as the second argument; otherwise the report goes to the "odeslidoc"
                        // platform action.
                        if (!String.IsNullOrEmpty(SupervisorKlasikCore.Nastaveni.EmailProOdeslaniVP))
                        {
                            using (var stream = new MemoryStream())
                            {
                                // Every attachment gets the same file name regardless of the
                                // employee.
                                string Nazev = $"dotaznik_zamestnance.pdf";
                                // The PDF is written into the memory stream, which is disposed
                                // after OdesliEmail returns.
                                report.ExportToPdf(stream);
                                DatovyObjekt.OdesliEmail(Zam.Email, SupervisorKlasikCore.Nastaveni.EmailProOdeslaniVP, TeloEmailu, $"Dotazník zaměstnance.", Nazev, stream);
                            }
                        }
                        else
                        {
                            await SupervisorCore.PlatformSuperVisor.RunAction("odeslidoc", new object[] { null, report });
                        }
                    }
                    else
                    {
                        sb.AppendLine($"{Zam.Jmeno} {Zam.Prijmeni}");
                    }
                }
            }
            // sb holds only names whose report came back null, so the success message also appears
            // when some employees were skipped for lacking an email.
            if (sb.Length > 0)
            {
                SupervisorCore.ShowDialogMessage($"Těmto zaměstnancům nebyl odeslán dotazník zaměstnance:\n{sb.ToString()}", "", Torravio.Framework.SupervisorCore.AXDialogButtons.Ok, Torravio.Framework.SupervisorCore.AXDialogIcons.Warning);
            }
            else
            {
                SupervisorCore.ShowDialogMessage($"Všem zaměstnancům s emailem byly odeslány dotazníky zaměstnance.", "", Torravio.Framework.SupervisorCore.AXDialogButtons.Ok, Torravio.Framework.SupervisorCore.AXDialogIcons.Information);
            }
        }

        public override List<string> DejVarianty()
        {
            return new List<string>
            {
                "Dotazník zaměstnance pro JMHZ"
            };
        }

        public override System.Collections.IList DejData()
        {
            System.Collections.IList iList = null;

            // All headers are materialised and the last in query order is taken. With no header,
            // the name becomes " ", because concatenating two nulls with a space gives one space,
            // and phone and email become null.
            HlavickaHlaseniMzdy hlavicka = DatovyProstor.Session.Query<HlavickaHlaseniMzdy>().Select(hl => hl).ToList().LastOrDefault();
            VyhotovilJmeno = hlavicka?.ZpracovalJmeno + " " + hlavicka?.ZpracovalPrijmeni;
            VyhotovilTelefon = hlavicka?.KontaktniTelefon;
            VyhotovilEmail = hlavicka?.KontaktniEmail;

            // An empty selection returns null after the warning, leaving Zamestnanci and the grid
            // as they were.
            if (ZamestnanciOids.Count() > 0)
            {

                // For any other variant name, iList stays null even when employees are selected.
                if (ZvolenaVarianta == "Dotazník zaměstnance pro JMHZ")
                {
                    // Filters the report query to the selected Oids and projects each employee to
                    // a flat row. The email comes from the person's private contact link.
                    IQueryable<VybranyZamestnanec> QueryZam = DejQuery().Where(Zam => ZamestnanciOids.Contains(Zam.Oid)).Select(Zam => new VybranyZamestnanec 
                    {
                        ZamOid = Zam.Oid,
                        CisloZamestnance = Zam.OsobniCislo,
                        Jmeno = Zam.Osoba.Jmeno,
                        Prijmeni = Zam.Osoba.Prijmeni,
                        RodneCislo = Zam.RodneCislo,
                        Email = Zam.Osoba.SoukromaVazba.Email.Email,
                    });
                    Zamestnanci = QueryZam.ToList();

                    // The grid and the send button share this list instance, so the rows shown are
                    // the ones emailed.
                    TabulkaZamestnanci.Data = Zamestnanci;

                    iList = Zamestnanci;

                }
            }
            else
            {
                SupervisorCore.ShowDialogMessage($"Není vybrán zaměstnanec", "", Torravio.Framework.SupervisorCore.AXDialogButtons.Ok, Torravio.Framework.SupervisorCore.AXDialogIcons.Warning);
                return iList;
            }

            
            return iList;
        }

        public override object DejObjektPopisu()
        {
            // The report binds to these property names, so renaming any of them breaks its fields.
            return new { PopisCriteria = DejPopisCriteria(), Company_Name, Company_ID, Company_Street, Company_Street_Number, Company_City, Company_Postal_Code, VyhotovilJmeno, VyhotovilTelefon, VyhotovilEmail, VlozitCastProZahranicniZamestnance };
        }

        /// <summary>
        /// Flat row used both as report data and as the list the send button iterates.
        /// </summary>
        public class VybranyZamestnanec
        {
            public int ZamOid { get; set; }
            public int CisloZamestnance { get; set; }
            public string Jmeno { get; set; }
            public string Prijmeni { get; set; }
            public string RodneCislo { get; set; }
            public string Email { get; set; }

            public VybranyZamestnanec() { }
        }
    }
}
