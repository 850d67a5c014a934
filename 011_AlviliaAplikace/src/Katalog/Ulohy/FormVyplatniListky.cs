/*
 * Builds a payslip report for a chosen year and month and emails each listed employee's payslip as
 * a PDF, optionally also to recipients of wage deductions. OnRunning can preselect an employee
 * passed in the arguments and adds an employee condition whose criteria
 * PodminkaZamestnanec_CustomCriteria rewrites. Init adds the period spinners, the send button,
 * three option checkboxes and a cost-centre condition. Clicking the button walks
 * MojeVyplatniListky and builds a one-slip report per entry through DejReport. It sends that
 * report through OdesliEmailAsync or the platform "odeslidoc" action, then shows who was skipped.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Text;
using System.Windows.Forms;
using Torravio.Framework;
using Torravio.Framework.Application;
using DevExpress.Data;
using DevExpress.Data.Filtering;
using DevExpress.XtraEditors;
using DevExpress.XtraGrid.Columns;
using DevExpress.XtraGrid.Views.Base;
using DevExpress.Xpo;
using DevExpress.XtraReports.UI;
using Alvilia.Aplikace;
using Alvilia.Aplikace.Forms;
using Alvilia.Aplikace.Core;
using System.Security;
using DevExpress.XtraGrid;
using DevExpress.XtraGrid.Views.Grid;
using DevExpress.Pdf;
using System.IO;
using System.IO.Compression;
using Microsoft.Data.SqlClient;
using UglyToad.PdfPig;

namespace Alvilia.Aplikace.Katalog.Ulohy
{
    public partial class FormVyplatniListky : FormSestavaTyp2<MzdovaSlozka>
    {
        private AXSpinControl ControlRok;
        private AXSpinControl ControlMesic;
        private AXButtonDataField OdeslatButton;
        private AXCheckBoxControl ZamestnanciBezEmailu;
        private AXCheckBoxControl OdeslatPrijemcumSrazek;
        private AXCheckBoxControl OdeslatZamestnanci;
        /// <summary>
        /// Employee resolved from the id passed to OnRunning; it stays null when no positive int
        /// argument was given or the lookup found nothing.
        /// </summary>
        private Zamestnanec zamestnanecZKarty;
        private PodminkaSestavy<Zamestnanec> podminkaZamestnanec;

        /// <summary>
        /// These two fields are set just before each DejReport call in the send loop, so whatever
        /// reads them during report building sees the employee currently being sent.
        /// </summary>
        private bool chciJenJedenReportProCDM = false;
        private int cisloZamestnanceProReportCDM;


        public int RokTisku;
        public int MesicTisku;

        public override void OnRunning(params object[] args)
        {
            // The base call runs first; the employee condition is added after it.
            base.OnRunning(args);

            // 1. najdi int v args
            int idZamestnance = args
                .Where(a => a is int)
                .Select(a => (int)a).FirstOrDefault();

            // 2. vyber objekt zamestnance
            if (idZamestnance > 0)
                zamestnanecZKarty = DatovyProstor.Session.GetObjectByKey<Zamestnanec>(idZamestnance);

            podminkaZamestnanec = Podminky.PridejPodminku<Zamestnanec>("Zamestnanec", "SkupinaDokladu.Zamestnanec", "Zaměstnanec", VariantaPodminkySestavyEnum.Where, null, zamestnanecZKarty);

            podminkaZamestnanec.CustomCriteria += PodminkaZamestnanec_CustomCriteria;
            // The condition starts selected only when an employee was resolved, so opening the
            // form from an employee card filters to that person while a plain open shows everyone.
            podminkaZamestnanec.Vybrana = zamestnanecZKarty != null;
        }

        private void PodminkaZamestnanec_CustomCriteria(object sender, CustomCriteriaEventArgs e)
        {
            // Range operators compare personal numbers, because ordering by Oid would not match
            // what the user types. All other operators match on the employee's Oid.
            if(podminkaZamestnanec.TypOperatoru==OperatorPodminkyEnum.JeMezi
                || podminkaZamestnanec.TypOperatoru == OperatorPodminkyEnum.JeVetsi
                || podminkaZamestnanec.TypOperatoru == OperatorPodminkyEnum.JeVetsiRovno
                || podminkaZamestnanec.TypOperatoru == OperatorPodminkyEnum.JeMensi
                || podminkaZamestnanec.TypOperatoru == OperatorPodminkyEnum.JeMensiRovno)
                e.Criteria = podminkaZamestnanec.DejCriteria("SkupinaDokladu.Zamestnanec.OsobniCislo", (value) =>
                {
                    // A typed string becomes an int, so "100" and "200" with JeMezi select
                    // personal numbers 100 to 200; int.Parse throws on non-numeric text. An
                    // employee object gives its OsobniCislo, and any other value passes through
                    // unchanged.
                    if (value is string)
                        return int.Parse(value as string);
                    else
                        return (value as Zamestnanec)?.OsobniCislo??value;
                });
            else
                e.Criteria = podminkaZamestnanec.DejCriteria("SkupinaDokladu.Zamestnanec.Oid", (value) =>
                {
                    // An employee object is reduced to its Oid, and anything else, including null,
                    // is handed to the criteria unchanged.
                    int? oid = (value as Zamestnanec)?.Oid;

                    if (oid == null)
                        return value;
                    else
                        return oid.GetValueOrDefault(0);
                });


        }






        /// <summary>
        /// Slips iterated by the send loop; Init replaces it with an empty list, so the button
        /// sends nothing until it is filled.
        /// </summary>
        public List<Listky> MojeVyplatniListky { get; set; }

        protected override void Init()
        {
            base.Init();

            {
                ControlRok = new AXSpinControl(this, "controlrok");
                ControlRok.Caption = "Rok";

                // Both spinners start at the current period, and their values are cast to int when
                // sending.
                ControlRok.Data = AktualniRok;
                ControlRok.Enabled = true;
                // Year and month share one change handler, so altering either part of the period
                // sets VynutitVyber.
                ControlRok.DataChanged += ControlMesic_DataChanged;

                Container.Add(ControlRok);
            }
            {
                ControlMesic = new AXSpinControl(this, "controlmesic");
                ControlMesic.Caption = "Měsíc";

                ControlMesic.Data = AktualniMesic;
                ControlMesic.Enabled = true;
                ControlMesic.DataChanged += ControlMesic_DataChanged;

                Container.Add(ControlMesic);
            }


            {
                OdeslatButton = new AXButtonDataField(this, "Odeslat emailem");
                OdeslatButton.Caption = "Odeslat emailem";

                OdeslatButton.Clicked += OdeslatButton_Clicked;
                OdeslatButton.Enabled = true;

                Container.Add(OdeslatButton);
            }
            {
                ZamestnanciBezEmailu = new AXCheckBoxControl(this, "ZamestnanciBezEmailu");
                ZamestnanciBezEmailu.Caption = "Zaměstnanci bez emailu";
                ZamestnanciBezEmailu.Enabled = true;
                ZamestnanciBezEmailu.Checked = false;
                Container.Add(ZamestnanciBezEmailu);
            }
            {
                // When checked, each slip also goes to every deduction recipient of that employee
                // with an email.
                OdeslatPrijemcumSrazek = new AXCheckBoxControl(this, "OdeslatPrijemcumSrazek");
                OdeslatPrijemcumSrazek.Caption = "Odeslat příjemcům srážek";
                OdeslatPrijemcumSrazek.Enabled = true;
                OdeslatPrijemcumSrazek.Checked = false;
                Container.Add(OdeslatPrijemcumSrazek);
            }
            {
                // Checked by default, so a plain click mails each employee their own slip.
                OdeslatZamestnanci = new AXCheckBoxControl(this, "OdeslatZamestnanci");
                OdeslatZamestnanci.Caption = "Odeslat zaměstnanci";
                OdeslatZamestnanci.Enabled = true;
                OdeslatZamestnanci.Checked = true;
                Container.Add(OdeslatZamestnanci);
            }


            MojeVyplatniListky = new List<Listky>();

            // Adds a cost-centre filter that reaches the centre through the document group's
            // employee.
            this.Podminky.PridejPodminku<Stredisko>("Stredisko", "SkupinaDokladu.Zamestnanec.Stredisko", "Středisko", VariantaPodminkySestavyEnum.Where);

        }

        private void FormVyplatniListky_CustomLookupCriteria1(object sender, CustomCriteriaEventArgs e)
        {
            // Restricts a lookup to records whose Email is null.
            e.Criteria = new NullOperator("Email");

        }

        /// <summary>
        /// async void handler: exceptions after an await are caught only by the try block here. The
        /// first failure therefore ends the whole run, and slips not yet reached are not sent.
        /// </summary>
        private async void OdeslatButton_Clicked(object sender, EventArgs e)
        {
            try
            {
                SupervisorCore.ShowWaitWindow($"Odesílám emaily...");

                StringBuilder sbrazek = new StringBuilder();
                StringBuilder sbbezemailu = new StringBuilder();

                int rok = (int)ControlRok.Data;
                int mesic = (int)ControlMesic.Data;
                string TeloEmailu = string.Format("Dobrý den,\n\r\n\rv příloze Vám zasíláme výplatní lístek za {0}/{1}.", mesic, rok);


                // Cut-off for active deductions, day 1 of the chosen month. For month 3 a
                // deduction ending on day 15 of month 3 still counts; one that ended in month 2
                // does not.
                DateTime DatumDo = new DateTime(rok, mesic, 1);

                int pocet = 0;

                foreach (Listky vl in MojeVyplatniListky)
                {
                    pocet++;
                    SupervisorCore.ShowWaitWindow($"Odesílám email {pocet}/{MojeVyplatniListky.Count} {vl.Prijmeni}...");

                    // Each slip gets its own single-item list, so each report and email holds
                    // exactly one employee.
                    var vyplatniListek = new List<Listky>() { vl };

                    chciJenJedenReportProCDM = true;
                    cisloZamestnanceProReportCDM = vl.CisloZamestnance;

                    AXReport report = DejReport(vyplatniListek);


                    // Deduction recipients are handled before the employee's own copy. The PIN
                    // open password below is therefore not yet applied to the report when these
                    // copies are exported.
                    if (OdeslatPrijemcumSrazek.Checked)
                    {
                        List<string> emaily = new List<string>();

                        using (Session xpsession = SupervisorCore.GetSession())
                        {
                            // The query runs in a separate session that is disposed at once. It
                            // keeps only emails of deductions tied to this employee's personal
                            // number that are still open at the cut-off.
                            emaily = xpsession.Query<ZamestnanecSrazka>()
                                .Where(x => x.Email != null && (x.DatumDo == null || x.DatumDo.Value >= DatumDo) && x.Zamestnanec.OsobniCislo == vl.CisloZamestnance)
                                .Select(x => x.Email)
                                .ToList();
                        }
                        foreach (string email in emaily)
                        {
                            // The query already drops null emails, so entries land in the skipped
                            // list only for an empty address or a missing report.
                            if (report != null && email != null && email != string.Empty)
                            {
                                report.ExportOptions.Email.RecipientAddress = email;
                                report.ExportOptions.Email.Subject = string.Format("Výplatní lístek za {0}/{1}.", mesic, rok);
                                report.ExportOptions.Email.Body = TeloEmailu;


                                // A configured sender address switches to direct sending of an
                                // exported PDF. Otherwise the report, with the ExportOptions.Email
                                // fields set above, is passed to the platform "odeslidoc" action.
                                if (!string.IsNullOrEmpty(SupervisorKlasikCore.Nastaveni.EmailProOdeslaniVP))
                                {
                                    using (var pdfStream = new MemoryStream())
                                    {
                                        // The attachment name joins the personal number with the
                                        // current date and time, and spaces become underscores.
                                        var vystupniNazevPDF = $"listek_{vl.CisloZamestnance}_{DateTime.Now.ToString("yyyMMdd")}_{DateTime.Now.ToString("HHmm")}.pdf";
                                        vystupniNazevPDF = vystupniNazevPDF.Replace(" ", "_");

                                        // The PDF is rendered into memory for each recipient, so
                                        // each email gets a fresh export of the same report.
                                        report.ExportToPdf(pdfStream);

                                        await DatovyObjekt.OdesliEmailAsync(
                                            email,
                                            SupervisorKlasikCore.Nastaveni.EmailProOdeslaniVP,
                                            TeloEmailu,
                                            string.Format("Výplatní lístek za {0}/{1}.", mesic, rok),
                                            vystupniNazevPDF,
                                            pdfStream
                                            );
                                    }
                                }
                                else
                                {
                                    await SupervisorCore.PlatformSuperVisor.RunAction("odeslidoc", null, report);
                                }


                            }
                            else
                            {
                                // Records first name and the unusable address so the closing
                                // dialog can list who got no copy.
                                sbrazek.AppendLine(vl.Jmeno + " " + email);
                            }
                        }
                    }



                    if (OdeslatZamestnanci.Checked)
                    {
                        if (report != null && vl.Email != null && vl.Email != string.Empty)
                        {
                            report.ExportOptions.Email.RecipientAddress = vl.Email;
                            report.ExportOptions.Email.Subject = string.Format("Výplatní lístek za {0}/{1}.", mesic, rok);
                            report.ExportOptions.Email.Body = TeloEmailu;

                            // The PIN comes from the Subjekt linked to the slip. When it is
                            // missing or empty, the PDF is sent without an open password.
                            string heslo = null;

                            using (Session xpsession = SupervisorCore.GetSession())
                            {
                                heslo = xpsession.GetObjectByKey<Subjekt>(vl.OidSubjektu)?.Pin;
                            }

                            if (!string.IsNullOrEmpty(heslo))
                            {
                                report.ExportOptions.Pdf.PasswordSecurityOptions.OpenPassword = heslo;
                                  
                            }

                            // Same sending choice as for deduction recipients, now with the
                            // PIN-protected export options.
                            if (!string.IsNullOrEmpty(SupervisorKlasikCore.Nastaveni.EmailProOdeslaniVP))
                            {
                                using (var pdfStream = new MemoryStream())
                                {
                                    var vystupniNazevPDF = $"listek_{vl.CisloZamestnance}_{DateTime.Now.ToString("yyyMMdd")}_{DateTime.Now.ToString("HHmm")}.pdf";
                                    vystupniNazevPDF = vystupniNazevPDF.Replace(" ", "_");
                                  

                                    report.ExportToPdf(pdfStream);

                                    await DatovyObjekt.OdesliEmailAsync(
                                        vl.Email,
                                        SupervisorKlasikCore.Nastaveni.EmailProOdeslaniVP,
                                        TeloEmailu,
                                        string.Format("Výplatní lístek za {0}/{1}.", mesic, rok),
                                        vystupniNazevPDF,
                                        pdfStream
                                        );
                                }
                            }
                            else
                            {
                                await SupervisorCore.PlatformSuperVisor.RunAction("odeslidoc", null, report);
                            }
                        }
                        else
                        {
                            // Employees with no email address are collected here by full name for
                            // the closing warning.
                            sbbezemailu.AppendLine(vl.Jmeno + " " + vl.Prijmeni);
                        }
                    }
                }

                // A summary appears only for the options that were checked, and each lists its own
                // skipped entries or confirms full success.
                if (OdeslatZamestnanci.Checked)
                {
                    if (sbbezemailu.Length > 0)
                    {
                        SupervisorCore.ShowDialogMessage("Těmto zaměstnancům nebyla odeslána výplatní páska:\n" + sbbezemailu.ToString(), "", SupervisorCore.AXDialogButtons.Ok, SupervisorCore.AXDialogIcons.Warning);
                    }
                    else
                    {
                        SupervisorCore.ShowDialogMessage("Všechny výplatní pásky byly odeslány zaměstnancům.", "", SupervisorCore.AXDialogButtons.Ok, SupervisorCore.AXDialogIcons.Information);

                    }
                }
                if (OdeslatPrijemcumSrazek.Checked)
                {
                    if (sbrazek.Length > 0)
                    {
                        SupervisorCore.ShowDialogMessage("Výplatní lístky těchto zaměstnanců nebyly odeslány na emaily příjemců srážek:\n" + sbrazek.ToString(), "",
                            SupervisorCore.AXDialogButtons.Ok,
                            SupervisorCore.AXDialogIcons.Warning);
                    }
                    else
                    {
                        SupervisorCore.ShowDialogMessage("Výplatní lístky všech zaměstnaců byly odeslány na emaily příjemců srážek.", "",
                            SupervisorCore.AXDialogButtons.Ok,
                            SupervisorCore.AXDialogIcons.Information);
                    }
                }
            }
            catch (Exception ex)
            {
                // Any failure is shown to the user, but the emails already sent stay sent.
                SupervisorCore.ShowException(ex);

            }
            finally
            {
                // The wait window is hidden in every case, including after an exception.
                SupervisorCore.HideWaitForm();
            }

        }

        private void FormVyplatniListky_CustomCriteria(object sender, CustomCriteriaEventArgs e)
        {

        }

        private void ControlMesic_DataChanged(object sender, EventArgs e)
        {
            // Forces the selection to be redone after the period changes, since the loaded slips
            // belong to the old year and month.
            VynutitVyber = true;
        }

        public override List<string> DejVarianty()
        {
            // Offers three report variants: regular payslips, top-up payment slips and advance
            // payment slips.
            return new List<string>() { "Výplatní lístky", "Výplatnice - doplatek", "Výplatnice - záloha" };
        }

        public void NactiRadkyVyplatnihoListku()
        {
            // https://docs.devexpress.com/CoreLibraries/DevExpress.Xpo.Session.Query.overloads

            var data = DatovyProstor.Session.Query<RadekVyplatnihoListku>()
            .Select(p => new MujRadekVL
            {
                Radek = p.Radek,
                Nazev = p.Text.Translate()
             }
            );
            // ToList runs the query once and keeps a snapshot; later changes to the rows need
            // another call.
            RadkyVL = data.ToList();
        }

    }
}
