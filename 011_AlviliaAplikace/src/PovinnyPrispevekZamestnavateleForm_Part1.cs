/*
 * A form for picking a year and a month range that shows per-employee monthly rows in a viewer and
 * emails each employee a report built from their own rows. Init builds the spin controls, the
 * viewer and the send button, and adds a criterion on Zamestnanec. DejData fills DataDoReportu,
 * rok and the viewer, and the click handler reads those same fields, so it depends on a prior data
 * load. Each report is sent either as a PDF attachment through DatovyObjekt.OdesliEmail, when
 * EmailProOdeslaniVP is set, or through the "odeslidoc" action. The company fields are read from
 * the licence owner's firm once, when the form is constructed.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Linq.Expressions;
using System.Text;
using System.Windows.Forms;
using System.Net.WebSockets;
using System.Numerics;
using System.IO;
using UglyToad.PdfPig.Fonts;
using Torravio.Framework;
using Torravio.Framework.Application;
using static Torravio.Framework.SupervisorCore;
using DevExpress.Data.Filtering;
using Alvilia.Aplikace.Forms;

namespace Alvilia.Aplikace
{
    public partial class PovinnyPrispevekZamestnavateleForm: FormSestavaTyp2<ZamestnanecMesic>
    {
        /// <summary>
        /// Read once at construction from the current payroll closing; Init uses these as the
        /// defaults for the year and both month controls.
        /// </summary>
        public int AktualniMesic = SupervisorKlasikCore.ProstrediUzivatele.AktualniUzaverkaMezd.Mesic;
        public int AktualniRok = SupervisorKlasikCore.ProstrediUzivatele.AktualniUzaverkaMezd.Rok;
        public int MesicTisku = 0;
        public int RokTisku = 0;
        private AXSpinControl Rok;
        private AXSpinControl MesicOd;
        private AXSpinControl MesicDo;
        private AXButtonDataField OdeslatButton;
        private AXViewerControl TabulkaPrehledZamestnancu;
        /// <summary>
        /// Rows from the last DejData run, grouped per employee by the click handler; it stays null
        /// until DejData assigns it.
        /// </summary>
        List<MujZamestnanec> DataDoReportu;
        /// <summary>
        /// DejData fills these with TryParse and the click handler with Convert; DejObjektPopisu
        /// prints them in the report header.
        /// </summary>
        public int mesicOd, mesicDo, rok;
        List<MujZamestnanec> MojiZamestnanci = new List<MujZamestnanec>();

        Firma firma = SupervisorKlasikCore.FirmaMajiteleLicence;
        public string Company_Name { get; set; } = SupervisorKlasikCore.FirmaMajiteleLicence.Nazev;
        public string Company_ID { get; set; } = SupervisorKlasikCore.IcoMajiteleLicence;

        public string Company_Street { get; set; } = PostovniAdresa.UrciUlici(SupervisorKlasikCore.FirmaMajiteleLicence.Sidlo.Ulice);
        /// <summary>
        /// The house number is the last space-separated token, e.g. "Hlavní 12" gives "12"; a
        /// street with no space gives the whole string.
        /// </summary>
        public string Company_Street_Number { get; set; } = SupervisorKlasikCore.FirmaMajiteleLicence.Sidlo.Ulice.Split(' ').LastOrDefault();
        public string Company_City { get; set; } = SupervisorKlasikCore.FirmaMajiteleLicence.Sidlo.Obec;
        public string Company_Postal_Code { get; set; } = SupervisorKlasikCore.FirmaMajiteleLicence.Sidlo.PSC;
        public string Company_Phone = string.Empty;
        /// <summary>
        /// Falls back to "CZ" when the country or its code is missing.
        /// </summary>
        public string Company_Country { get; set; } = SupervisorKlasikCore.FirmaMajiteleLicence.Sidlo.Zeme?.Kod ?? "CZ";
        string icoFirmy = SupervisorKlasikCore.IcoMajiteleLicence;
        public PovinnyPrispevekZamestnavateleForm(AXFormTask task = null) : base(task)
        {

        }

        protected override void AfterDataSpaceSet(AXSpace dataSpace)
        {
            // The cache is switched off on the session's data layer before the base setup, and
            // only when that layer is an AXDatalayer.
            if (dataSpace.Session.DataLayer is AXDatalayer d)
                d.CacheEnabled = false;

            base.AfterDataSpaceSet(dataSpace);

        }

        protected override void Init()
        {
            base.Init();
            ReadOnly = false;

            //Data
            Rok = new AXSpinControl(this, "Rok");
            // The spin controls hold strings. Both months default to the current closing month, so
            // the initial range covers a single month.
            Rok.Data = AktualniRok.ToString();
            Rok.Caption = "Rok";
            Rok.AlwaysEditable = true;
            this.Add(Rok);

            //Data
            MesicOd = new AXSpinControl(this, "MesicOd");
            MesicOd.Data = AktualniMesic.ToString();
            MesicOd.MinValue = 1;
            MesicOd.MaxValue = 12;
            MesicOd.Caption = "Měsíc od";
            MesicOd.AlwaysEditable = true;
            this.Add(MesicOd);

            //Data
            MesicDo = new AXSpinControl(this, "MesicDo");
            MesicDo.Data = AktualniMesic.ToString();
            MesicDo.MinValue = 1;
            MesicDo.MaxValue = 12;
            MesicDo.Caption = "Měsíc do";
            MesicDo.AlwaysEditable = true;
            this.Add(MesicDo);

            // Načti data
            TabulkaPrehledZamestnancu = new AXViewerControl(this, "tabulkaPrehledZamedtnancu");
            TabulkaPrehledZamestnancu.Caption = "Přehled zaměstnanců";
            TabulkaPrehledZamestnancu.Enabled = true;
            this.Add(TabulkaPrehledZamestnancu);

            // Tlačítko na odeslání emailem
            OdeslatButton = new AXButtonDataField(this, "Odeslat emailem") { Caption = "Odeslat emailem" };
            OdeslatButton.Clicked += OdeslatButton_Clicked;
            OdeslatButton.Enabled = true;
            this.Add(OdeslatButton);

            // Adds a Where condition on Zamestnanec to the report criteria.
            Podminky.PridejPodminku<Zamestnanec>("Zamestnanec", "Zamestnanec", "Zaměstnanec", VariantaPodminkySestavyEnum.Where, null, null);

        }
        async void OdeslatButton_Clicked(object sender, EventArgs e)
        {
            // Odešle jednotlivcům emaily s jejich vyúčtováním povinného příspěvku
            mesicOd = Convert.ToInt32(MesicOd.Data);
            mesicDo = Convert.ToInt32(MesicDo.Data);

            DejVychoziSestavu("Seznam zaměstnanců#3");
            // Each distinct employee number gets one report and one email.
            var cislaZamestnancu = DataDoReportu.Select(x => x.CisloZamestnance).Distinct().ToList();
            var sb = new StringBuilder();

            string obdobiReportu = ""; // Mesic od ad mesic do
            // The period text, e.g. months 3 and 5 give "3-5" and equal months give "3"; the
            // subject and body append "/" and the year.
            if (mesicOd != mesicDo)
            {
                obdobiReportu = mesicOd.ToString() + "-" + mesicDo.ToString();
            }
            else
            {
                obdobiReportu = mesicOd.ToString();
            }



            string TeloEmailu = $"Dobrý den,\r\n\r\nv příloze Vám zasíláme přehled vyplacených příspěvků na penzijní připojištění za období {obdobiReportu}/{rok}.";

            foreach (var osobniCislo in cislaZamestnancu)
            {
                // A deferred query, filtered again each time it is enumerated below.
                var zamestnanecData = DataDoReportu.Where(x => x.CisloZamestnance == osobniCislo);
                var report = DejReport(zamestnanecData.ToList());
                // Takes the first email among the employee's rows, and null when there are no
                // rows.
                string email = zamestnanecData.Select(x => x.Email).Distinct().FirstOrDefault();

                // A missing report or an empty address sends nothing and adds the employee's
                // surname and address to the list of unsent reports.
                if (report != null && email != null && email != string.Empty)
                {
                    report.ExportOptions.Email.RecipientAddress = email;
                    report.ExportOptions.Email.Subject = $"Povinný příspěvek zaměstnavatele za období {obdobiReportu}/{rok}.";
                    report.ExportOptions.Email.Body = TeloEmailu;

                    // Nejdříve vyzkoušíme, jestli máme nastaveno, aby se odesílaly emaily s přílohou, protože to má prioritu.
                    if (!string.IsNullOrEmpty(SupervisorKlasikCore.Nastaveni.EmailProOdeslaniVP))
                    {
                        using (var memory = new MemoryStream())
                        {
                            // Specifický název přílohy, tak bude vypadat v outlooku, nespecifický pokud bude v gmailu. :-D
                            string PrilohaPdfNazev = $"Prispevek_{DateTime.Now.ToString("yyyMMdd")}_{DateTime.Now.ToString("HHmm")}.pdf";
                            PrilohaPdfNazev = PrilohaPdfNazev.Replace(" ", "_");

                            report.ExportToPdf(memory);
                            DatovyObjekt.OdesliEmail(email, SupervisorKlasikCore.Nastaveni.EmailProOdeslaniVP, TeloEmailu, $"Povinný příspěvek zaměstnavatele za období {obdobiReportu}/{rok}", PrilohaPdfNazev, memory);
                            continue;
                        }
                    }

                    // Otherwise the report, carrying the recipient, subject and body set above, is
                    // handed to the "odeslidoc" action.
                    await PlatformSuperVisor.RunAction("odeslidoc", new object[] { null, report });
                }
                else
                {
                    sb.AppendLine(zamestnanecData.FirstOrDefault().Prijmeni + " " + email);
                }
            }

            // One summary dialog lists every skipped employee, or confirms that all were sent.
            if (sb.Length > 0)
            {
                ShowDialogMessage("Přehledy o příspěvcích těchto zaměstnanců nebyly odeslány:\n" + sb.ToString(), "", AXDialogButtons.OK, AXDialogIcons.Warning);
            }
            else
            {
                ShowDialogMessage("Přehledy o příspěvcích všech zaměstnaců byly odeslány.", "", AXDialogButtons.OK, AXDialogIcons.Information);
            }
        }



        /// <summary>
        /// One row per employee and month, shared by the viewer, the report and the emails.
        /// </summary>
        public class MujZamestnanec
        {
            public int CisloZamestnance { get; set; }
            public string Jmeno { get; set; }
            public string Prijmeni { get; set; }
            public string RodneCislo { get; set; }
            public int Rok { get; set; }
            public int Mesic { get; set; }
            public decimal Prispevek { get; set; }
            public decimal HodinyVRiziku { get; set; }
            public string Email { get; set; }
            public DateTime? DatumUplatneniNaroku { get; set; }
        }

    }

}
