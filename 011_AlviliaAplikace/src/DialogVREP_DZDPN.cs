/*
 * Sends a DZDPN query for a date interval to VREP. Init creates a send button and two editable
 * date fields, defaulting to the first of the current month and today. On click, the handler
 * formats both dates and loads the latest employer header record. It then finds the private
 * commercial certificate by rebuilding the display strings that DialogVREP_Certifikaty stores and
 * matching them. It builds the XML with the employer's VS, the interval and the base64 public
 * certificate, sends it through BLKomunikaceMzdy.OdesliVREPZpravu, and closes the form.
 */
using Torravio.Framework;
using Torravio.Framework.Application;
using DevExpress.Xpo;
using Alvilia.Aplikace.Forms;
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Linq;
using System.Security.Cryptography.X509Certificates;
using System.Windows.Forms;
using System.Xml;
using System.Xml.Linq;
using FormApp = System.Windows.Forms.Application;
using XmlCompression = System.IO.Compression;

namespace Alvilia.Aplikace
{
    public class DialogVREP_DZDPN : FormSestavaTyp2<VREPZprava>
    {
        AXButtonDataField ButtonOdesli;

        private AXDateTimeDataField DatumOd;
        private AXDateTimeDataField DatumDo;

        /// <summary>
        /// Static, so it is shared by all instances; each click overwrites it with the latest
        /// header record.
        /// </summary>
        public static HlavickaHlaseniMzdy HlavickoveUdaje;

        public DialogVREP_DZDPN(AXFormTask task = null)
            : base(task)
        {
        }

        protected override void Init()
        {
            base.Init();

            this.ButtonOdesli = new AXButtonDataField(this);
            this.ButtonOdesli.Name = "ButtonOdesli";
            this.ButtonOdesli.Caption = "Odešli na VREP";
            this.ButtonOdesli.Clicked += this.ButtonOdesli_Clicked;
            this.Add(this.ButtonOdesli);

            this.DatumOd = new AXDateTimeDataField(this, "DatumOd");
            this.DatumOd.Caption = "Datum od";
            // Defaults to the first day of the current month.
            this.DatumOd.Data = new DateTime(DateTime.Today.Year, DateTime.Today.Month, 1);
            this.DatumOd.Enabled = true;
            this.DatumOd.AlwaysEditable = true;
            this.Add(this.DatumOd);

            this.DatumDo = new AXDateTimeDataField(this, "DatumDo");
            this.DatumDo.Caption = "Datum do";
            this.DatumDo.Data = DateTime.Today;
            this.DatumDo.Enabled = true;
            this.DatumDo.AlwaysEditable = true;
            this.Add(this.DatumDo);
        }

        public override IList DejData()
        {
            return null;
        }

        /// <summary>
        /// Async void event handler: after the await, the form closes once sending completes.
        /// </summary>
        private async void ButtonOdesli_Clicked(object sender, EventArgs e)
        {
            // Both date fields are cast directly to DateTime, so each must hold a value when the
            // button is clicked.
            string datumOd = UpravDatumProXML((DateTime)this.DatumOd.Data);
            string datumDo = UpravDatumProXML((DateTime)this.DatumDo.Data);

            using (DatovyProstor DP = new DatovyProstor<HlavickaHlaseniMzdy>())
            {
                var query = from p in DP.Session.Query<HlavickaHlaseniMzdy>() select p;
                // Uses the last record the query returns, or null when there are none.
                HlavickoveUdaje = query.ToList().LastOrDefault();

                var seznam = query.ToList();
            }
            if (HlavickoveUdaje == null)
            {
                SupervisorCore.ShowDialogMessage("Nejsou zadány hlavičkové údaje", "");
                return;
            }

            // The employer's variable symbol comes from the header's VariabilniSymbolSP and goes
            // into the VS element.
            string podpisZam = HlavickoveUdaje.VariabilniSymbolSP;
            string CentralniUlozisteCertPrivatni = string.Empty;

            using (Session SX = SupervisorCore.GetSession())
            {
                // Reads the display string that DialogVREP_Certifikaty saved under the private
                // commercial certificate code.
                CentralniUlozisteCertPrivatni = SX.Query<CestaKSouboru>().Where(x => x.Kod == "komunikaceKomercniCertifikatPrivatni").FirstOrDefault()?.Cesta;
            }

            X509Certificate2 certifikat = null;
            X509Store store = new X509Store(StoreLocation.CurrentUser);
            // With no stored value the store is never searched, so certifikat stays null and the
            // user gets the message below.
            if (!string.IsNullOrEmpty(CentralniUlozisteCertPrivatni))
            {
                store.Open(OpenFlags.ReadOnly);
                X509Certificate2Collection svozistecertifikaty = store.Certificates;
                store.Close();

                foreach (var cert in svozistecertifikaty)
                {
                    string[] issuerParts = cert.Issuer.Split(',');
                    string[] subjectParts = cert.Subject.Split(',');
                    string zpracovatel = issuerParts.Where(x => x.Contains("CN")).FirstOrDefault()?.Split('=')[1] ?? cert.Issuer;
                    string certifikat1 = subjectParts.Where(x => x.Contains("CN")).FirstOrDefault()?.Split('=')[1] ?? cert.Subject;
                    string doBudeme = cert.NotAfter.ToString();

                    // Rebuilds the same display string as NactiCertifikaty, but without its expiry
                    // filter. The first certificate whose string contains the stored text is used.
                    if ((certifikat1 + ", " + zpracovatel + ", platnost do: " + doBudeme).Contains(CentralniUlozisteCertPrivatni))
                    {
                        certifikat = cert;
                        break;
                    }
                }
            }

            if (certifikat == null)
            {
                SupervisorCore.ShowDialogMessage("Není nastaven komerční certifikát privátní", "");
                return;
            }

            // Exports only the public certificate (X509ContentType.Cert) and base64-encodes it for
            // the SifrovaciCertifikat element.
            string verejnyCertifikat_base64 = System.Convert.ToBase64String(certifikat.Export(X509ContentType.Cert));


            XNamespace ns2 = "http://schemas.cssz.cz/nem/DZDPN20-V2";
            XDocument dokument = new XDocument(new XDeclaration("1.0", "utf-8", "yes"));
            // Root element DZDPN in namespace ns2 with a verze attribute; every child below uses
            // the same namespace.
            dokument.Add(new XElement(ns2 + "DZDPN", new XAttribute("verze", "2020.1")));
            var root = dokument.Root;

            root.Add(new XElement(ns2 + "Zamestnavatel"));
            // Looks up the Zamestnavatel element just added by its local name and puts the VS
            // inside it.
            dokument.Descendants().Where(p => p.Name.LocalName == "Zamestnavatel").FirstOrDefault().Add(new XElement(ns2 + "VS", podpisZam));
            root.Add(new XElement(ns2 + "IntervalNotifikaci"));
            var interval = dokument.Descendants().Where(p => p.Name.LocalName == "IntervalNotifikaci").FirstOrDefault();

            interval.Add(new XElement(ns2 + "DatumOd", datumOd));
            interval.Add(new XElement(ns2 + "DatumDo", datumDo));

            root.Add(new XElement(ns2 + "SifrovaciCertifikat", verejnyCertifikat_base64));

            // Converts the LINQ-to-XML document to an XmlDocument for BLKomunikaceMzdy.
            XmlDocument vreprodoumenty = BLKomunikaceMzdy.ToXmlDocument(dokument);

            // The message label reuses the formatted dates, for example "Dotaz na DPN Y-03-01 až
            // Y-03-05".
            await BLKomunikaceMzdy.OdesliVREPZpravu(TypVREPZpravy.DZDPN, null, vreprodoumenty, null, "Dotaz na DPN " + datumOd + " až " + datumDo);

            this.Close(true);
        }

        /// <summary>
        /// Formats a date as year-month-day, zero-padding month and day; month 3 and day 5 of year
        /// Y give "Y-03-05". The year is not padded.
        /// </summary>
        private string UpravDatumProXML(DateTime datum)
        {
            string docZacatek = datum.Year.ToString() + (datum.Month < 10 ? "-0" : "-") + datum.Month.ToString() + (datum.Day < 10 ? "-0" : "-") + datum.Day.ToString();

            return docZacatek;
        }

        public override string GetCaption()
        {
            return "Odeslání dotazu na DPN na VREP";
        }

        public override string SerializationType
        {
            get { return this.GetType().Name; }
        }

        public override object DejObjektPopisu()
        {
            // Adds the current time to the criteria description.
            return new { Kriteria = this.DejPopisCriteria(), CurrentDateTime = DateTime.Now };
        }
    }
}
