/*
 * Edits four certificate settings, each stored as a CestaKSouboru record keyed by a fixed code.
 * Two combo boxes offer the unexpired certificates from the current user's store as display
 * strings. Two text fields hold file paths picked through a file dialog. Init loads the
 * certificate list before filling the combos, then pre-selects each stored value by substring
 * match against that list. Confirming writes all four records, each in its own session, and closes
 * the form.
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
using FormApp = System.Windows.Forms.Application;
using XmlCompression = System.IO.Compression;

namespace Alvilia.Aplikace
{
    public class DialogVREP_Certifikaty : FormSestavaTyp2<VREPZprava>
    {
        /// <summary>
        /// Fixed Kod values that identify the stored record behind each field; DialogVREP_DZDPN
        /// reads the fourth one by the same literal.
        /// </summary>
        static string koduloziste1 = "komunikaceKomercniCertifikat";
        static string koduloziste2 = "komunikaceSifrovaciCertifikat";
        static string koduloziste3 = "komunikacePodpisovyCertifikat";
        static string koduloziste4 = "komunikaceKomercniCertifikatPrivatni";

        AXTextDataField KomercniCertifikat;
        AXTextDataField SifrovaciCertifikat;
        AXComboEdit PodpisovyCertifikat;
        AXComboEdit KomercniCertifikatPrivatni;
        AXButtonDataField ButtonPotvrdit;
        /// <summary>
        /// Display strings built by NactiCertifikaty; combo item N maps to MojeCertifikaty[N-1],
        /// because item 0 is the blank entry.
        /// </summary>
        private List<string> MojeCertifikaty = new List<string>();
        public DialogVREP_Certifikaty(AXFormTask task = null)
            : base(task)
        {
        }

        protected override void Init()
        {
            base.Init();

            // Must precede the combo setup, which copies MojeCertifikaty into the items.
            NactiCertifikaty();

            this.ButtonPotvrdit = new AXButtonDataField(this);
            this.ButtonPotvrdit.Name = "ButtonPotvrdit";
            this.ButtonPotvrdit.Caption = "Potvrdit";
            this.ButtonPotvrdit.Clicked += this.ButtonPotvrdit_Clicked;
            this.Add(this.ButtonPotvrdit);

            this.PodpisovyCertifikat = new AXComboEdit(this, "PodpisovyCertifikat");
            this.PodpisovyCertifikat.Caption = "Podpisový certifikát";
            this.PodpisovyCertifikat.AlwaysEditable = true;
            // Blank first item, so index 0 means "nothing chosen" and the certificate items start
            // at 1.
            this.PodpisovyCertifikat.Items.Add("");
            foreach (string certifikat in MojeCertifikaty)
            {
                this.PodpisovyCertifikat.Items.Add(certifikat);
            }
            this.PodpisovyCertifikat.Data = null;
            this.PodpisovyCertifikat.SelectedIndexChanged += this.PodpisovyCertifikat_SelectedIndexChanged;
            // Starts unselected; the stored record below may override this.
            this.PodpisovyCertifikat.SelectedIndex = -1;
            this.Add(this.PodpisovyCertifikat);

            using (Session SX = SupervisorCore.GetSession())
            {
                var najiPodpisovyCertifikat = SX.Query<CestaKSouboru>().Where(x => x.Kod == koduloziste3).FirstOrDefault();
                if (najiPodpisovyCertifikat != null)
                {
                    // Picks the first display string containing the stored text. When nothing
                    // matches, FindIndex gives -1, so the index becomes 0 (blank); a match at list
                    // position 2 selects item 3.
                    int vybrano = MojeCertifikaty.FindIndex(x => x.Contains(najiPodpisovyCertifikat.Cesta));
                    this.PodpisovyCertifikat.SelectedIndex = vybrano + 1;
                }
            }

            this.KomercniCertifikatPrivatni = new AXComboEdit(this, "KomercniCertifikatPrivatni");
            this.KomercniCertifikatPrivatni.Caption = "Komerční certifikát privátní";
            this.KomercniCertifikatPrivatni.AlwaysEditable = true;
            this.KomercniCertifikatPrivatni.Items.Add("");
            foreach (string certifikat in MojeCertifikaty)
            {
                this.KomercniCertifikatPrivatni.Items.Add(certifikat);
            }
            this.KomercniCertifikatPrivatni.Data = null;
            this.KomercniCertifikatPrivatni.SelectedIndexChanged += this.KomercniCertifikatPrivatni_SelectedIndexChanged;
            this.KomercniCertifikatPrivatni.SelectedIndex = -1;
            this.Add(this.KomercniCertifikatPrivatni);

            using (Session SX = SupervisorCore.GetSession())
            {
                var najiKomercniCertifikatPrivatni = SX.Query<CestaKSouboru>().Where(x => x.Kod == koduloziste4).FirstOrDefault();
                if (najiKomercniCertifikatPrivatni != null)
                {
                    int vybrano = MojeCertifikaty.FindIndex(x => x.Contains(najiKomercniCertifikatPrivatni.Cesta));
                    this.KomercniCertifikatPrivatni.SelectedIndex = vybrano + 1;
                }
            }

            // The field's data name is "NekomercniCertifikat" while the variable and record code
            // say commercial; the label shown is "Nekomerční certifikát".
            this.KomercniCertifikat = new AXTextDataField(this, "NekomercniCertifikat");
            this.KomercniCertifikat.Caption = "Nekomerční certifikát";
            this.KomercniCertifikat.AlwaysEditable = true;
            // The field's link action opens a file picker (KomercniCertifikat_LinkOpened) rather
            // than free text entry only.
            this.KomercniCertifikat.LinkOpened += KomercniCertifikat_LinkOpened;
            this.Add(this.KomercniCertifikat);

            using (Session SX = SupervisorCore.GetSession())
            {
                var najiKomercniCertifikat = SX.Query<CestaKSouboru>().Where(x => x.Kod == koduloziste1).FirstOrDefault();
                if(najiKomercniCertifikat != null)
                {
                    this.KomercniCertifikat.Data = najiKomercniCertifikat.Cesta;
                }
            }

            this.SifrovaciCertifikat = new AXTextDataField(this, "SifrovaciCertifikat");
            this.SifrovaciCertifikat.Caption = "Šifrovací certifikát";
            this.SifrovaciCertifikat.AlwaysEditable = true;
            this.SifrovaciCertifikat.LinkOpened += SifrovaciCertifikat_LinkOpened;
            this.Add(this.SifrovaciCertifikat);

            using (Session SX = SupervisorCore.GetSession())
            {
                var najiSifrovaciCertifikat = SX.Query<CestaKSouboru>().Where(x => x.Kod == koduloziste2).FirstOrDefault();
                if (najiSifrovaciCertifikat != null)
                {
                    this.SifrovaciCertifikat.Data = najiSifrovaciCertifikat.Cesta;
                }
            }
        }

        private void KomercniCertifikatPrivatni_SelectedIndexChanged(object sender, EventArgs e)
        {
            
        }

        private void SifrovaciCertifikat_LinkOpened(object sender, EventArgs e)
        {
            using (OpenFileDialog openFileDialog = new OpenFileDialog())
            {
                // Pre-fills the picker with the current path; the field changes only when the user
                // confirms a non-empty file name.
                openFileDialog.FileName = this.SifrovaciCertifikat.Data?.ToString();
                if (openFileDialog.ShowDialog() == DialogResult.OK && !string.IsNullOrEmpty(openFileDialog.FileName))
                {
                    this.SifrovaciCertifikat.Data = openFileDialog.FileName;
                }
            }
        }

        private void KomercniCertifikat_LinkOpened(object sender, EventArgs e)
        {
            using (OpenFileDialog openFileDialog = new OpenFileDialog())
            {
                openFileDialog.FileName = this.KomercniCertifikat?.Data?.ToString();
                if (openFileDialog.ShowDialog() == DialogResult.OK && !string.IsNullOrEmpty(openFileDialog.FileName))
                {
                    this.KomercniCertifikat.Data = openFileDialog.FileName;
                }
            }
        }

        private void PodpisovyCertifikat_SelectedIndexChanged(object sender, EventArgs e)
        {
            
        }

        /// <summary>
        /// Rebuilds MojeCertifikaty from the current user's certificate store, one display string
        /// per certificate that has not yet expired.
        /// </summary>
        private void NactiCertifikaty()
        {
            MojeCertifikaty.Clear();
            X509Store store = new X509Store(StoreLocation.CurrentUser);
            store.Open(OpenFlags.ReadOnly);

            foreach (var certificate in store.Certificates)
            {
                // Certificates whose NotAfter is already past are skipped, so they never appear in
                // the combos.
                if(certificate.NotAfter >= DateTime.Now)
                {
                    string[] issuerParts = certificate.Issuer.Split(',');
                    string[] subjectParts = certificate.Subject.Split(',');
                    // Takes the first comma-separated part containing "CN" and keeps the text
                    // after '='. For example, an issuer "CN=Foo, O=Bar" yields "Foo". When no part
                    // contains "CN", the whole issuer string is used.
                    string zpracovatel = issuerParts.Where(x => x.Contains("CN")).FirstOrDefault()?.Split('=')[1] ?? certificate.Issuer;
                    string certifikat = subjectParts.Where(x => x.Contains("CN")).FirstOrDefault()?.Split('=')[1] ?? certificate.Subject;
                    string doBudeme = certificate.NotAfter.ToString();

                    // Format "subject, issuer, platnost do: expiry". DialogVREP_DZDPN rebuilds
                    // this same string to find the stored certificate, so both places must change
                    // together.
                    MojeCertifikaty.Add(certifikat + ", " + zpracovatel + ", platnost do: " + doBudeme);
                }
            }
            store.Close();
        }

        /// <summary>
        /// Saves all four settings, then closes. A record is created with its code the first time
        /// it is missing.
        /// </summary>
        private void ButtonPotvrdit_Clicked(object sender, EventArgs e)
        {
            // Errors in each combo save are only logged, so a failure in one does not stop the
            // others.
            try
            {
                using (Session SX = SupervisorCore.GetSession())
                {
                    var najiPodpisovyCertifikat = SX.Query<CestaKSouboru>().Where(x => x.Kod == koduloziste3).FirstOrDefault();
                    if (najiPodpisovyCertifikat == null)
                    {
                        najiPodpisovyCertifikat = new CestaKSouboru(SX);
                        najiPodpisovyCertifikat.Kod = koduloziste3;
                    }
                    // SelectedIndex is nullable and read through Value. Only a real certificate
                    // (index > 0) is saved; blank or no selection leaves any stored value
                    // unchanged.
                    if (this.PodpisovyCertifikat.SelectedIndex.Value > 0)
                    {
                        // Subtracting 1 undoes the blank item's offset; index 3 stores
                        // MojeCertifikaty[2].
                        najiPodpisovyCertifikat.Cesta = MojeCertifikaty[this.PodpisovyCertifikat.SelectedIndex.Value - 1];
                        najiPodpisovyCertifikat.Save();
                    }
                }
            }
            catch (Exception ex)
            {
                Torravio.Framework.SupervisorCore.LogException(ex);
            }

            try
            {
                using (Session SX = SupervisorCore.GetSession())
                {
                    // Same create-or-update as above, for the private commercial certificate code,
                    // despite the reused variable name.
                    var najiPodpisovyCertifikat = SX.Query<CestaKSouboru>().Where(x => x.Kod == koduloziste4).FirstOrDefault();
                    if (najiPodpisovyCertifikat == null)
                    {
                        najiPodpisovyCertifikat = new CestaKSouboru(SX);
                        najiPodpisovyCertifikat.Kod = koduloziste4;
                    }
                    if (this.KomercniCertifikatPrivatni.SelectedIndex.Value > 0)
                    {
                        najiPodpisovyCertifikat.Cesta = MojeCertifikaty[this.KomercniCertifikatPrivatni.SelectedIndex.Value - 1];
                        najiPodpisovyCertifikat.Save();
                    }
                }
            }
            catch (Exception ex)
            {
                Torravio.Framework.SupervisorCore.LogException(ex);
            }

            // Unlike the combos, the text fields are always saved, storing null when the field is
            // empty. These blocks sit outside any try, so an exception here leaves the form open.
            using (Session SX = SupervisorCore.GetSession())
            {
                var najiKomercniCertifikat = SX.Query<CestaKSouboru>().Where(x => x.Kod == koduloziste1).FirstOrDefault();
                if (najiKomercniCertifikat == null)
                {
                    najiKomercniCertifikat = new CestaKSouboru(SX);
                    najiKomercniCertifikat.Kod = koduloziste1;
                }
                najiKomercniCertifikat.Cesta = this.KomercniCertifikat.Data?.ToString();
                najiKomercniCertifikat.Save();

            }

            using (Session SX = SupervisorCore.GetSession())
            {
                var najiSifrovaciCertifikat = SX.Query<CestaKSouboru>().Where(x => x.Kod == koduloziste2).FirstOrDefault();
                if (najiSifrovaciCertifikat == null)
                {
                    najiSifrovaciCertifikat = new CestaKSouboru(SX);
                    najiSifrovaciCertifikat.Kod = koduloziste2;
                }
                najiSifrovaciCertifikat.Cesta = this.SifrovaciCertifikat.Data?.ToString();
                najiSifrovaciCertifikat.Save();
            }

            // Reached only when both text-field saves succeed.
            this.Close(true);
        }

        /// <summary>
        /// The form only edits settings, so it supplies no report rows.
        /// </summary>
        public override IList DejData()
        {
            return null;
        }

        private void ButtonOdesli_Clicked(object sender, EventArgs e)
        {
            
        }

        public override string GetCaption()
        {
            return "Nastavení certifikátů";
        }

        /// <summary>
        /// Serializes under the runtime class name.
        /// </summary>
        public override string SerializationType
        {
            get { return this.GetType().Name; }
        }

        public override object DejObjektPopisu()
        {
            // Description object built only from the base criteria text.
            return new { Kriteria = this.DejPopisCriteria() };
        }
    }
}
