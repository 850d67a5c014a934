/*
 * A form for received invoices (FakturaDosla) that fills the invoice from outside sources and adds
 * menu actions around it. Callers set the key-list parameters before the form loads. PoNacti then
 * pulls product movements from the listed receipts, links the listed email messages and copies
 * their files into the invoice folder, and takes the acquisition date from the latest email
 * delivery. Buttons added in GenerujMenu do four things: fill the account from a previous invoice,
 * import ISDOC or ISDOCX files, create a receipt from invoice lines, and pair existing unpaired
 * receipts. PriAktualizaciMenu enables these buttons only while the invoice is being created or
 * edited. Receipt key lists are set back to null once they are used, so a later call does not load
 * them again.
 */
using Torravio.Framework;
using Torravio.Framework.Application;
using DevExpress.Compression;
using DevExpress.Xpo;
using Alvilia.Aplikace.Forms;
using Alvilia.Komunikace.Core;
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace Alvilia.Aplikace
{
    /// <summary>
    /// Edit form for FakturaDosla documents, built on the generic FormDoklad and working on Doklad,
    /// the invoice being edited.
    /// </summary>
    public class FormDokladFakturaDosla : FormDoklad<FakturaDosla>
    {
        /// <summary>
        /// Backs KlicePrijemekKNacteni; it is filled either by the caller or by
        /// DoparujPrijemku_Clicked, and is cleared after each use.
        /// </summary>
        private IEnumerable<int> _KlicePRKNacteni;
        private IEnumerable<int> _KliceFakturkKNacteni;
        private DateTime _DatumDoruceni;
        private IEnumerable<int> _KliceEmailovychZpravKNacteni;

        /// <summary>
        /// Turns on the Zuctovat button that the FormDoklad base shows for this form.
        /// </summary>
        public FormDokladFakturaDosla(AXFormTask task = null) : base(task)
        {
            ZobrazovatTlacitkoZuctovat = true;
        }

        /// <summary>
        /// Keys of receipt documents. NactiPrijemky consumes them at load, and
        /// NactiNesparovanePrijemky consumes them after pairing; both reset the list to null.
        /// </summary>
        [Parameter]
        public IEnumerable<int> KlicePrijemekKNacteni
        {
            get { return _KlicePRKNacteni; }

            set { _KlicePRKNacteni = value; }
        }

        [Parameter]
        public IEnumerable<int> KliceFakturkKNacteni
        {
            get { return _KliceFakturkKNacteni; }

            set { _KliceFakturkKNacteni = value; }
        }

        [Parameter]
        public DateTime DatumDoruceni
        {
            get { return _DatumDoruceni; }
            set { _DatumDoruceni = value; }
        }

        /// <summary>
        /// Keys of EmailovaZpravaDokladu records. NactiEmaily and NastavDatumDoruceniZEmailu both
        /// read this list, and neither clears it.
        /// </summary>
        [Parameter]
        public IEnumerable<int> KliceEmailovychZpravKNacteni
        {
            get { return _KliceEmailovychZpravKNacteni; }
            set { _KliceEmailovychZpravKNacteni = value; }
        }

        /// <summary>
        /// Links each listed email message to the current invoice and copies the message's folder
        /// entries into the invoice folder. Keys with no matching record are skipped silently. A
        /// message that already produced a document is reported and skipped, so a key listed twice
        /// is linked once and reported the second time.
        /// </summary>
        public void NactiEmaily()
        {
            if (KliceEmailovychZpravKNacteni?.Any() == true)
            {
                var klicepr = KliceEmailovychZpravKNacteni;

                var fakturaDosla = Doklad;
                if (fakturaDosla != null)
                {
                    foreach (var idEmailoveZpravy in klicepr)
                    {
                        var emailovaZprava = DataSpace.Session.GetObjectByKey<EmailovaZpravaDokladu>(idEmailoveZpravy);
                        if (emailovaZprava == null)
                            continue;

                        if (emailovaZprava.JeVytvorenDoklad == true)
                        {
                            SupervisorCore.ShowDialogMessage("Doklad byl již z této zprávy vytvořený.", "", SupervisorCore.AXDialogButtons.OK, SupervisorCore.AXDialogIcons.Information);
                            continue;
                        }

                        // Takes the message's own file list before the message is changed and
                        // saved.
                        var souboryVeSLozceEmailu = emailovaZprava.GetAXGUID().Soubory;
                        // Sets both the link and the flag and saves them at once, so the message
                        // is refused if the same list is processed again.
                        emailovaZprava.Doklad = fakturaDosla;
                        emailovaZprava.JeVytvorenDoklad = true;
                        emailovaZprava.ForceObjectSaving();

                        // Creates and saves the invoice's folder if needed, so the entries added
                        // below have a folder to go into.
                        fakturaDosla.GUID.VytvorSlozkuObjektuPokudPotreba(true);
                        fakturaDosla.GUID.Slozka.ForceObjectSaving();


                        foreach (var soubor in souboryVeSLozceEmailu)
                        {
                            // Each new entry refers to the same Soubor object as the message's
                            // entry.
                            fakturaDosla.GUID.Slozka.Soubory.Add(
                                new SouborVeSlozce((AXSpace)fakturaDosla.DatovyProstor) { Soubor = soubor.Soubor });
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Sets the invoice's DatumPorizeni to the latest Doruceno among the listed messages. For
        /// example, two messages delivered two days apart give the later date. When no message has
        /// a delivery date, the current time is used. Nothing changes if the key list is null or
        /// empty.
        /// </summary>
        private void NastavDatumDoruceniZEmailu()
        {
            if (KliceEmailovychZpravKNacteni?.Any() == true)
            {
                var klicepr = KliceEmailovychZpravKNacteni;
                var fakturaDosla = Doklad;
                if (fakturaDosla != null)
                {
                    DateTime? maxDatum = null;
                    foreach (var idEmailoveZpravy in klicepr)
                    {
                        var emailovaZprava = DataSpace.Session.GetObjectByKey<EmailovaZpravaDokladu>(idEmailoveZpravy);
                        if (emailovaZprava == null)
                            continue;

                        var datumDoruceni = emailovaZprava.Doruceno;
                        // A default DateTime means no delivery date is recorded, so the message
                        // cannot win the comparison.
                        if (datumDoruceni == default(DateTime))
                            continue;

                        if (maxDatum == null || datumDoruceni > maxDatum)
                            maxDatum = emailovaZprava.Doruceno;
                    }

                    if (fakturaDosla != null)
                    {
                        if (maxDatum != null)
                            fakturaDosla.DatumPorizeni = maxDatum.Value;
                        else
                            fakturaDosla.DatumPorizeni = DateTime.Now;
                    }
                }
            }
        }

        /// <summary>
        /// Hands the receipt keys to Doklad.NactiPohybyZPrijemek and shows its returned text when
        /// it reports failure.
        /// </summary>
        public void NactiPrijemky()
        {
            if (KlicePrijemekKNacteni != null && Doklad != null)
            {
                string retVal = "";
                if (Doklad.NactiPohybyZPrijemek(KlicePrijemekKNacteni, ref retVal) == false)
                {
                    SupervisorCore.ShowDialogMessage(retVal);
                }

                // Cleared even after a failure, so a second load does not import the same receipts
                // again.
                KlicePrijemekKNacteni = null;
            }
        }

        /// <summary>
        /// Creates a new receipt in the given series from the invoice lines that have a product,
        /// the P flag set and no receipt yet. The series must belong to the Prijemka type;
        /// otherwise the user is told and nothing is created. Each qualifying line becomes a
        /// PohybProduktu carrying the line's text, quantity and amount.
        /// </summary>
        public void VytvorPrijemku(RadaDokladu kodRadyPR, FakturaDosla faktura, Prijemka PR, bool zboziNaCeste)
        {
            if (kodRadyPR == null || kodRadyPR.TypDokladu?.ObjectDataType != typeof(Prijemka))
            {
                SupervisorCore.ShowDialogMessage(String.Format("Nenalezena řada dokladů PR pro kód řady {0}{1}", kodRadyPR, Environment.NewLine), "Informace", SupervisorCore.AXDialogButtons.OK, SupervisorCore.AXDialogIcons.Information);
                return;
            }

            // Doklad.Poridit creates the document. Any result that is not a Prijemka is reported,
            // and PR keeps the caller's value.
            var PRvytvorena = Alvilia.Aplikace.Doklad.Poridit(kodRadyPR, null);

            if (PRvytvorena is Prijemka prijemka)
            {
                PR = prijemka;
            }
            else
            {
                SupervisorCore.ShowDialogMessage(String.Format("Příjemku {0} - PR  nejde pořídit (neočekávána chyba)", faktura.ThisString + Environment.NewLine), "Informace", SupervisorCore.AXDialogButtons.OK, SupervisorCore.AXDialogIcons.Information);
            }

            if (PR != null)
            {
                SupervisorCore.ShowWaitWindow("Načítám podklady k příjmu");
                // Change events stay suspended while the lines are added in bulk. They are resumed
                // after the wait window is hidden.
                PR.PohybyProduktu.SuspendChangedEvents();
                foreach (var radek in faktura.Radky)
                {
                    // The header is copied from the invoice on the first pass. It is copied again
                    // on later passes only while Subjekt is still null, for example when the
                    // invoice has no PravniSubjekt.
                    if (PR.Subjekt == null)
                    {
                        PR.Subjekt = faktura.PravniSubjekt;
                        PR.PravniSubjektJmeno = faktura.PravniSubjektJmeno;
                        PR.ProvozovnaKontaktniOsoba = faktura.ProvozovnaKontaktniOsoba;
                        PR.Datum = faktura.Datum;
                        PR.HS_Obj = faktura.HS_Obj;
                        PR.ObchodniZastupce = faktura.ObchodniZastupce;
                        PR.Mena = faktura.Mena;
                        PR.FakturaDosla = faktura;
                    }
                    PR.NeskladovyDoklad = false;
                    // Setting radek.Prijemka below makes the line fail this test next time, so a
                    // line is received only once.
                    if (radek.Produkt != null && radek.P == true && radek.Prijemka == null)
                    {
                        zboziNaCeste = radek.ZboziNaCeste;
                        PohybProduktu p = new PohybProduktu(PR.Session);
                        PR.PohybyProduktu.Add(p);
                        p.Produkt = radek.Produkt;
                        p.Text1 = radek.Text;
                        p.Mnozstvi = radek.Mnozstvi;
                        p.CastkaVynos = radek.Castka;
                        p.FakturaDosla = radek.Faktura;
                        // With detailed pairing enabled, the invoice line and the new movement
                        // point at each other.
                        if (SupervisorKlasikCore.Nastaveni?.DetailniParovani == true)
                        {
                            p.VyfakturovanoRadek = radek;
                            radek.PrijatoRadek = p;
                        }
                        radek.Prijemka = PR;

                        // Looks up the account from the settings code for each line but assigns it
                        // only to lines with no account yet. If no account has that code,
                        // FirstOrDefault returns null and the line stays without one.
                        string kodUctu = SupervisorKlasikCore.Nastaveni.KodUctuPorizeniZasobISDOC;
                        Ucet ucet = faktura.Session.Query<Ucet>().Where(x => x.Kod == kodUctu).FirstOrDefault();
                        if (radek.Ucet == null)
                        {
                            radek.Ucet = ucet;
                        }
                    }
                }

                SupervisorCore.HideWaitForm();
                PR.PohybyProduktu.ResumeChangedEvents();
            }
        }

        /// <summary>
        /// The base load runs first so that Doklad is available. The email date step reads the same
        /// keys as NactiEmaily and runs after it.
        /// </summary>
        public override void PoNacti()
        {
            base.PoNacti();
            NactiPrijemky();
            NactiEmaily();
            NastavDatumDoruceniZEmailu();
        }

        /// <summary>
        /// Works only when the focused object is an invoice with a subject. It delegates to
        /// Doklad.NactiUcetZPredchoziFaktury and shows its message on failure.
        /// </summary>
        private void DoplnUcet_clicked(object sender, EventArgs e)
        {
            if (FocusedDataObject is FakturaDosla fd)
            {
                if (fd.Subjekt != null)
                {
                    string hlaska = "";
                    if (Doklad.NactiUcetZPredchoziFaktury(ref hlaska) == false)
                    {
                        SupervisorCore.ShowDialogMessage(hlaska);
                    }
                }
            }
        }

        /// <summary>
        /// Imports an ISDOC file into the current invoice, which is refused when the invoice is
        /// filled by writing lines. A plain .isdoc file is loaded directly. A .isdocx file is
        /// treated as a zip archive: it is copied to the upload folder, its ISDOC entries are
        /// extracted there, and the extracted file is loaded.
        /// </summary>
        private async void ImportISDOC_Clicked(object sender, EventArgs e)
        {
            string jmenoSouboru = "";
            string NazevSouboru = "";
            if (this.Doklad != null)
            {
                var fd = this.Doklad;
                if (fd.ZpusobPorizeni == ZpusobPorizeniFDEnum.Zápis_řádků)
                {
                    SupervisorCore.ShowDialogMessage("Pro způsob pořízení zápisem řádků není podporován import z ISDOC");
                    return;
                }
                // The last import directory is remembered per document series. For example, series
                // "FD" uses the path code "ImportFD_FD", and an invoice with no series uses
                // "ImportFD_".
                string lcKodCesty = $"ImportFD_{fd.Rada?.Rada ?? ""}";
                // A separate session is used only for the path record and is disposed once the
                // dialog closes.
                using (var session = SupervisorCore.GetSession())
                {
                    CestaKSouboru cesta = session.Query<CestaKSouboru>().Where(x => x.Kod == lcKodCesty).FirstOrDefault();

                    using (System.Windows.Forms.OpenFileDialog of = new System.Windows.Forms.OpenFileDialog())
                    {
                        of.Filter = "isdoc soubory |*.isdoc;*.isdocx|Všechny soubory (*.*)|*.*";
                        if (cesta != null)
                            of.InitialDirectory = cesta.Cesta;
                        if (of.ShowDialog() == System.Windows.Forms.DialogResult.OK)
                        {
                            jmenoSouboru = of.FileName;

                            if (cesta == null)
                            {
                                cesta = new CestaKSouboru(session);
                                cesta.Kod = lcKodCesty;
                            }
                            // Saves the chosen directory, whether the record is new or existing,
                            // so the next dialog opens there.
                            cesta.Cesta = Path.GetDirectoryName(jmenoSouboru);
                            NazevSouboru = Path.GetFileName(jmenoSouboru);
                            cesta.Save();
                        }
                    }
                }
                if (string.IsNullOrWhiteSpace(jmenoSouboru) == false)
                {
                    // The comparison ignores case. A name ending in ".isdocx" does not end in
                    // ".isdoc", so only one of the two branches runs.
                    if (jmenoSouboru.ToLower().EndsWith(".isdoc"))
                    {
                        var imported = await ISDOC.Load(jmenoSouboru, fd);
                        if (imported == null)
                        {
                            SupervisorCore.ShowDialogMessage("Nepodařilo se načíst fakturu " + jmenoSouboru);
                        }
                    }
                    if (jmenoSouboru.ToLower().EndsWith(".isdocx"))
                    {
                        var dir = new DirectoryInfo(SupervisorCore.PlatformSuperVisor.GetDocumentsToUploadFolder());
                        if (dir.Exists == false)
                        {
                            dir.Create();
                        }
                        if (dir.Exists)
                        {
                            try
                            {
                                var path = Path.Combine(dir.FullName, NazevSouboru);
                                // When a file with the same name is already in the upload folder,
                                // a new GUID-named subfolder keeps it from being overwritten.
                                if (File.Exists(path))
                                {
                                    var newSubdir = Path.Combine(dir.FullName, Guid.NewGuid().ToString());
                                    Directory.CreateDirectory(newSubdir);
                                    path = Path.Combine(newSubdir, NazevSouboru);
                                }
                                File.Copy(jmenoSouboru, path, true);
                                var archive = ZipArchive.Read(path);
                                archive.OptionsBehavior.AllowFileOverwrite = AllowFileOverwriteMode.Allow;
                                foreach (var item in archive)
                                {
                                    // Contains(".isdoc") also matches ".isdocx" names. Because
                                    // path moves to each matching entry, the last matching entry
                                    // is the one loaded. Entries whose resolved target would lie
                                    // outside the folder are skipped.
                                    if (item.Name.ToLower().Contains(".isdoc"))
                                    {
                                        var pathDir = Path.GetDirectoryName(path);
                                        var cilovaCesta = Path.GetFullPath(Path.Combine(pathDir, item.Name));
                                        if (JeUvnitrSlozky(pathDir, cilovaCesta) == false)
                                            continue;
                                        path = cilovaCesta;
                                        item.Extract(pathDir);
                                    }
                                }
                                // If no entry matched, path still points at the copied archive.
                                var imported = await ISDOC.Load(path, fd);
                                if (imported == null)
                                {
                                    SupervisorCore.ShowDialogMessage("Nepodařilo se načíst fakturu " + jmenoSouboru);
                                }
                            }
                            catch (Exception ex)
                            {
                                SupervisorCore.ShowException(ex);
                            }

                        }
                    }
                }
            }
        }

        private static bool JeUvnitrSlozky(string slozka, string cesta)
        {
            var zaklad = Path.GetFullPath(slozka).TrimEnd(Path.DirectorySeparatorChar, Path.AltDirectorySeparatorChar) + Path.DirectorySeparatorChar;
            return Path.GetFullPath(cesta).StartsWith(zaklad, StringComparison.OrdinalIgnoreCase);
        }

        /// <summary>
        /// Collects receipts for the same subject that have incoming, stock-tracked product
        /// movements not yet tied to an invoice, from documents created in the last 60 days. They
        /// are sorted newest first. Each matching movement adds its document's Oid, so one receipt
        /// can appear several times.
        /// </summary>
        private void DoparujPrijemku_Clicked(object sender, EventArgs e)
        {
            var promenna = FocusedDataObject;
            if (promenna is FakturaDosla faktura)
            {
                if (faktura.Subjekt != null)
                {
                    faktura.DatovyProstor.PridejValidacniLogiku(typeof(Prijemka));
                    KlicePrijemekKNacteni=  faktura.Session.Query<PohybProduktu>()
                        .Where(y => y.Doklad.Subjekt.Oid == faktura.Subjekt.Oid &&
                        y.Produkt != null &&
                        y.NeskladovyPohyb == false &&
                        y.FakturaDosla == null &&
                        y.Strana == DruhPrijemVydejEnum.Příjem == true &&
                        y.Doklad.DatumPorizeni >= DateTime.Today.AddDays(-60))
                    .OrderByDescending(y=> y.Datum)
                    .ThenByDescending(y => y.Doklad.Oid)
                        .Select(y => y.Doklad.Oid).ToArray();

                    // Pairing runs only when at least one receipt was found. Otherwise the empty
                    // array stays in KlicePrijemekKNacteni.
                    if (KlicePrijemekKNacteni.Count() > 0)
                    {
                        NactiNesparovanePrijemky();
                    }
                }
            }
        }

        /// <summary>
        /// Creates a receipt for the focused invoice, using the receipt series code from the
        /// invoice template and the fiscal year of the invoice date.
        /// </summary>
        private void VytvorPrijemku_Clicked(object sender, EventArgs e)
        {
            if (FocusedDataObject is FakturaDosla faktura)
            {
                if (faktura.Subjekt != null)
                {
                    DatovyProstor datovyProstor = faktura.DatovyProstor;
                    datovyProstor.PridejValidacniLogiku(typeof(Prijemka));
                    Prijemka pr = null;
                    string kodRadyPR = "";
                    // A null template leaves the series code empty, and DejRadu is called with the
                    // empty code.
                    SablonaFakturaDosla sab = (SablonaFakturaDosla)faktura.Sablona;
                    if (sab != null)
                    {
                        kodRadyPR = sab.KodRadyPRHodnota;
                    }

                    RadaDokladu radaPR = RadaDokladu.DejRadu(typeof(Prijemka), UcetniRok.DejRokProDatum(faktura.Datum, (AXSpace)datovyProstor), kodRadyPR, ((AXSpace)DatovyProstor).Session);
                    // The user is only informed here. VytvorPrijemku checks the series again and
                    // returns without creating anything if the series is unusable.
                    if (radaPR == null || radaPR.TypDokladu?.ObjectDataType != typeof(Prijemka))
                    {
                        SupervisorCore.ShowDialogMessage(String.Format("Nenalezena řada dokladů PR pro kód řady {0}{1}", kodRadyPR, Environment.NewLine), "Informace", SupervisorCore.AXDialogButtons.OK, SupervisorCore.AXDialogIcons.Information);
                    }

                    // Creation starts only if some line has a product, a nonzero quantity, the P
                    // flag and no receipt. VytvorPrijemku's own line filter does not test the
                    // quantity.
                    if(faktura.Radky
                        .Where(x=> x.Produkt != null && x.Mnozstvi != 0 && x.P && x.Prijemka == null)
                        .ToArray().Any()
                        )
                    {                        
                        VytvorPrijemku(radaPR, faktura, pr, false);
                    }
                }
            }
        }

        /// <summary>
        /// Hands the collected receipt keys to Doklad.NactiPohybyZNesparovanychPrijemek and then
        /// clears them.
        /// </summary>
        private void NactiNesparovanePrijemky()
        {
            if (KlicePrijemekKNacteni != null && Doklad != null)
            {
                Doklad.NactiPohybyZNesparovanychPrijemek(KlicePrijemekKNacteni);
                KlicePrijemekKNacteni = null;
            }
        }


        /// <summary>
        /// Button references kept so that PriAktualizaciMenu can toggle them. They stay null until
        /// GenerujMenu has run.
        /// </summary>
        AXMenuButton tlacitkoNactiUcetzMinuleFP;
        AXMenuButton tlacitkoNactiISDOC;         
        AXMenuButton tlacitkoVytvorPrijemku;
        AXMenuButton tlacitkoDoparujPrijemku;

        /// <summary>
        /// Adds the four action buttons after the base menu, setting an image and a caption on
        /// each.
        /// </summary>
        public override void GenerujMenu()
        {
            base.GenerujMenu();

            tlacitkoNactiUcetzMinuleFP = PridejTlacitkoAkce("DoplnUcet", this.DoplnUcet_clicked);
            tlacitkoNactiUcetzMinuleFP.ImageVisibility = AXControl.AXImageVisibilityEnum.Any;
            tlacitkoNactiUcetzMinuleFP.ImageName = "Replace";
            tlacitkoNactiUcetzMinuleFP.Caption = "Načti účet podle předchozího dokladu";

            tlacitkoNactiISDOC = PridejTlacitkoAkce("ISDOC", this.ImportISDOC_Clicked);
            tlacitkoNactiISDOC.ImageVisibility = AXControl.AXImageVisibilityEnum.Any;
            tlacitkoNactiISDOC.ImageName = "icon%20builder/security_key";
            tlacitkoNactiISDOC.Caption = "Import ISDOC";

            tlacitkoVytvorPrijemku = PridejTlacitkoAkce("Příjemka", this.VytvorPrijemku_Clicked);
            tlacitkoVytvorPrijemku.ImageVisibility = AXControl.AXImageVisibilityEnum.Any;
            tlacitkoVytvorPrijemku.ImageName = "Add";
            tlacitkoVytvorPrijemku.Caption = "Vytvoř příjemku";
            // Uses the same action key as the create-receipt button but has its own handler.
            tlacitkoDoparujPrijemku = PridejTlacitkoAkce("Příjemka", this.DoparujPrijemku_Clicked);
            tlacitkoDoparujPrijemku.ImageVisibility = AXControl.AXImageVisibilityEnum.Any;
            tlacitkoDoparujPrijemku.ImageName = "Find";
            tlacitkoDoparujPrijemku.Caption = "Dopáruj existující příjemku";
        }

        /// <summary>
        /// The account and ISDOC buttons are enabled only when the invoice is being created or
        /// edited. Both receipt buttons also need the DetailniParovani setting. The null checks
        /// cover calls made before GenerujMenu.
        /// </summary>
        public override void PriAktualizaciMenu()
        {
            base.PriAktualizaciMenu();
            if (tlacitkoNactiUcetzMinuleFP != null)
            {
                tlacitkoNactiUcetzMinuleFP.Enabled = StavEditace == TypPraceSDatyEnum.Zalozeni ||
                    StavEditace == TypPraceSDatyEnum.Oprava;
            }
            if (tlacitkoNactiISDOC != null)
            {
                tlacitkoNactiISDOC.Enabled = StavEditace == TypPraceSDatyEnum.Zalozeni || StavEditace == TypPraceSDatyEnum.Oprava;
            }
            if (tlacitkoVytvorPrijemku != null)
            {
                tlacitkoVytvorPrijemku.Enabled = (StavEditace == TypPraceSDatyEnum.Zalozeni || StavEditace == TypPraceSDatyEnum.Oprava) && SupervisorKlasikCore.Nastaveni?.DetailniParovani == true;
            }
            if (tlacitkoDoparujPrijemku != null)
            {
                tlacitkoDoparujPrijemku.Enabled = (StavEditace == TypPraceSDatyEnum.Zalozeni || StavEditace == TypPraceSDatyEnum.Oprava) && SupervisorKlasikCore.Nastaveni?.DetailniParovani == true;
            }
        }


        /// <summary>
        /// Runs NacteniPRdoFDAkce on this form, only while the invoice is being created or edited
        /// and a document is loaded.
        /// </summary>
        private void tlacitkoNactiZPR_Clicked(object sender, EventArgs e)
        {            
            if (StavEditace == TypPraceSDatyEnum.Zalozeni || StavEditace == TypPraceSDatyEnum.Oprava)
            {
                if (Doklad != null)
                {
                    new NacteniPRdoFDAkce().SpustAkci(this);
                }
            }
        }
    }
}
