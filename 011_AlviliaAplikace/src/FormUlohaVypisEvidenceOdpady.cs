/*
 * Builds a waste-movement report for a chosen date range and can export it as an XML document. A
 * report run loads waste-product movements and fills four grids: period movements, distinct
 * partners, totals per waste code, and totals per code, category and origin. It also fills a
 * protocol memo that lists partners with missing data. DejXML reads VybranePohyby, DenOd and DenDo
 * as the last run left them, so the report must be built before export, and the export button
 * stays disabled until a run yields at least one movement. Each partner is checked by
 * zkontrolujSubjekt when it is collected. After a partner is edited and saved from the partner
 * grid, it is reloaded and checked again in place.
 */
using Torravio.Framework;
using Torravio.Framework.Application;
using Torravio.Graphics;
using Torravio.Model;
using DevExpress.Xpo;
using Alvilia.Aplikace.Forms;
using Alvilia.Komunikace.Core;
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Windows.Forms;
using System.Xml.Linq;

namespace Alvilia.Aplikace
{
    public partial class FormUlohaVypisEvidenceOdpady : Alvilia.Aplikace.Forms.FormKlasik
    {
        AXButtonDataField ButtonVybrat;
        /// <summary>
        /// Disabled in Init and re-enabled only by a report run that found movements, so export is
        /// offered only while VybranePohyby holds rows.
        /// </summary>
        AXButtonDataField ButtonExportovat;

        /// <summary>
        /// The two pickers are read only when a report is built; changing them afterwards does not
        /// affect export until the next run.
        /// </summary>
        AXDateTimeDataField dateEditOdeDen;
        AXDateTimeDataField dateEditPoDen;

        /// <summary>
        /// Period of the last report run, as whole days. Both start at today and keep their
        /// previous value when a picker holds no DateTime. The export file name and the XML period
        /// attributes use these values, not the current picker contents.
        /// </summary>
        DateTime DenOd = DateTime.Today;
        DateTime DenDo = DateTime.Today;

        /// <summary>
        /// Receives a count line plus one line per partner flagged by zkontrolujSubjekt.
        /// </summary>
        AXMemoDataField MemoDataFieldProtokol;

        /// <summary>
        /// Grids stay disabled until the first report run binds data to them.
        /// </summary>
        AXViewerControl Tabulka;
        AXViewerControl TabulkaSubjekty;
        /// <summary>
        /// Shows NapoctyOdpadu2 (per code); TabulkaNapoctyABC shows NapoctyOdpadu (per code,
        /// category and origin).
        /// </summary>
        AXViewerControl TabulkaNapocty;
        AXViewerControl TabulkaNapoctyABC;

        /// <summary>
        /// Holds one row per waste movement dated inside the period, in document-date order. It is
        /// cleared and refilled on each run, so the grid binding keeps the same instance. It is the
        /// source for the movement grid, the partner groups and the Odpad elements in DejXML.
        /// </summary>
        public UpdatabelCollection<RadekEvidenceOdpadu> VybranePohyby;
        /// <summary>
        /// Holds distinct partners (compared by Oid) that appear on period movements, each already
        /// passed through zkontrolujSubjekt.
        /// </summary>
        public UpdatabelCollection<SubjektEvidenceOdpadu> VybraneSubjekty;

        /// <summary>
        /// Both lists are replaced by new instances on each run, which is why the grids get their
        /// Data reassigned afterwards.
        /// </summary>
        public List<NapocetOdpadu> NapoctyOdpadu;
        public List<NapocetOdpadu2> NapoctyOdpadu2;

        public FormUlohaVypisEvidenceOdpady(AXFormTask task = null)
            : base(task)
        {
        }

        /// <summary>
        /// Creates the controls in display order and sets the default period from the first day of
        /// the current year through today.
        /// </summary>
        protected override void Init()
        {
            base.Init();
            // The default lower bound is built from today's year, so the default period always
            // starts on the first day of the current year.
            DateTime prvniLedna = new DateTime(DateTime.Today.Year, 1, 1);

            dateEditOdeDen = new AXDateTimeDataField(this, "dateEditOdeDen");
            dateEditOdeDen.Caption = "Ode dne";
            this.Add(dateEditOdeDen);
            dateEditOdeDen.Data = prvniLedna;
            dateEditPoDen = new AXDateTimeDataField(this, "dateEditPoDen");
            dateEditPoDen.Caption = "Po den";
            this.Add(dateEditPoDen);
            dateEditPoDen.Data = DateTime.Today;

            // Created without a data name; Name is assigned separately on the next line.
            ButtonVybrat = new AXButtonDataField(this, null);
            ButtonVybrat.Name = "ButtonVybrat";
            ButtonVybrat.Caption = "Sestavit hlášení";
            ButtonVybrat.Clicked += ButtonVybrat_Clicked;
            this.Add(ButtonVybrat);

            ButtonExportovat = new AXButtonDataField(this, null);
            ButtonExportovat.Name = "ButtonExportovat";
            ButtonExportovat.Caption = "Exportovat do XLS";
            ButtonExportovat.Clicked += ButtonExportovat_Clicked;
            ButtonExportovat.Enabled = false;
            this.Add(ButtonExportovat);

            MemoDataFieldProtokol = new AXMemoDataField(this, "MemoDataFieldProtokol");
            MemoDataFieldProtokol.Caption = "Protokol";
            this.Add(MemoDataFieldProtokol);

            // Created before the grids, so the same instances can later be bound and refilled.
            VybranePohyby = new UpdatabelCollection<RadekEvidenceOdpadu>();

            Tabulka = new AXViewerControl(this, "tabulka");
            Tabulka.Caption = "Průběh nakládání s obaly";
            Tabulka.Enabled = false;
            this.Add(Tabulka);

            VybraneSubjekty = new UpdatabelCollection<SubjektEvidenceOdpadu>();
            TabulkaSubjekty = new AXViewerControl(this, "tabulkaSubjekty");
            TabulkaSubjekty.Caption = "Subjekty v nakládání s obaly";
            // The double-click opens the partner's editor; see TabulkaSubjekty_CustomDoubleClick.
            TabulkaSubjekty.CustomDoubleClick += TabulkaSubjekty_CustomDoubleClick;
            TabulkaSubjekty.Enabled = false;
            this.Add(TabulkaSubjekty);

            NapoctyOdpadu = new List<NapocetOdpadu>();
            NapoctyOdpadu2 = new List<NapocetOdpadu2>();
            TabulkaNapocty = new AXViewerControl(this, "NapoctyOdpadu");
            TabulkaNapocty.Caption = "Nápočty odpadů celkem";
            TabulkaNapocty.Enabled = false;
            this.Add(TabulkaNapocty);

            TabulkaNapoctyABC = new AXViewerControl(this, "TabulkaNapoctyABC");
            TabulkaNapoctyABC.Caption = "Nápočty odpadů dle kategorií";
            TabulkaNapoctyABC.Enabled = false;
            this.Add(TabulkaNapoctyABC);
        }
        /// <summary>
        /// Sestaví hlášení: vybere pohyby produktů, které jsou odpadem, za zadané období (oba dny
        /// včetně), seznam partnerů s kontrolou jejich údajů a nápočty podle kódu odpadu (celkem
        /// a podle původu A/B/C) s počátečním stavem z pohybů před obdobím.
        /// </summary>
        private void ButtonVybrat_Clicked(object sender, EventArgs e)
        {
            // The wait window opens before any work, and the finally block closes it even when an
            // exception is shown by ShowException.
            try
            {
                SupervisorCore.ShowWaitWindow("Sestavuje se hlášení", null);
                // The pattern match keeps the previous value when a picker is empty. Date drops
                // the time part, so all comparisons below work on whole days.
                DenOd = dateEditOdeDen.Data is DateTime od ? od.Date : DenOd;
                DenDo = dateEditPoDen.Data is DateTime po ? po.Date : DenDo;

                // Loads every waste movement up to DenDo, including those before DenOd, because
                // the earlier ones make up the opening balances. The first ToList materialises the
                // results, so the date ordering runs in memory.
                var pohyby = DataSpace.Query<PohybProduktu>()
                    .Where(p => p.Produkt.Odpad != null && p.Doklad.Datum.Date <= DenDo)
                    .ToList()
                    .OrderBy(p => p.Doklad.Datum)
                    .ToList();

                // Clearing instead of replacing keeps the instances already bound to the grids.
                VybranePohyby.Clear();
                VybraneSubjekty.Clear();
                // Only movements on or after DenOd become rows. For example, with a period from
                // day 10 to day 20, a movement on day 5 is skipped here but still counts in the
                // opening balance, and one on day 21 was never loaded.
                foreach (var p in pohyby.Where(p => p.Doklad.Datum.Date >= DenOd))
                {
                    // The subject may be null. In that case SubjektOid is 0 and Firma comes only
                    // from the name stored on the document. Prijem and Vydej below hold the
                    // quantity on the matching side, and a movement with any other Strana value
                    // gets 0 in both.
                    Subjekt subjekt = p.Doklad.Subjekt;
                    VybranePohyby.Add(new RadekEvidenceOdpadu
                    {
                        Oid = p.Oid,
                        Doklad = p.Doklad.ThisString,
                        Datum = p.Doklad.Datum,
                        Ico = p.Doklad.Ico,
                        SubjektOid = subjekt?.Oid ?? 0,
                        Firma = p.Doklad.PravniSubjektJmeno ?? subjekt?.ThisString,
                        Subjekt = subjekt,
                        HSobj = p.Doklad.HS_Obj,
                        ProduktKod = p.Produkt.Kod,
                        OdpadKod = p.Produkt.Odpad.Kod,
                        OdpadKategorie = p.Produkt.Odpad.Kategorie,
                        OdpadNazev = p.Produkt.Odpad.Nazev,
                        DP = p.DP?.ThisString,
                        ZpusobNakladani = p.DP?.ZpusobNakladaniSOdpady?.Kod,
                        Prijem = p.Strana == DruhPrijemVydejEnum.Příjem ? (decimal)p.Mnozstvi : 0,
                        Vydej = p.Strana == DruhPrijemVydejEnum.Výdej ? (decimal)p.Mnozstvi : 0,
                    });
                    // The first period movement of each partner creates its entry. Duplicates are
                    // found by a linear search over the partners collected so far.
                    if (subjekt != null && !VybraneSubjekty.Any(x => x.Subjekt.Oid == subjekt.Oid))
                    {
                        // ZUJ comes from the partner's seat address (null when there is no seat),
                        // and IČP comes from GlnSubjekt.
                        var soe = new SubjektEvidenceOdpadu { Subjekt = subjekt, ZUJ = subjekt.Sidlo?.ZUJ, IČP = subjekt.GlnSubjekt };
                        // The check runs before the entry is added, so chyba and Poznamka are
                        // already set when the grid and memo show it.
                        zkontrolujSubjekt(soe);
                        VybraneSubjekty.Add(soe);
                    }
                }

                // Movements before the period make the opening balance; receipts add, issues subtract.
                var napocty = pohyby.Select(p => new
                {
                    p.Produkt.Odpad.Kod,
                    p.Produkt.Odpad.Kategorie,
                    Puvod = p.Produkt.PuvodOdpadu.ToString(),
                    PocStav = p.Doklad.Datum.Date < DenOd ? (decimal)p.Mnozstvi * (p.Strana == DruhPrijemVydejEnum.Výdej ? -1 : p.Strana == DruhPrijemVydejEnum.Příjem ? 1 : 0) : 0,
                    Prijem = p.Doklad.Datum.Date >= DenOd && p.Strana == DruhPrijemVydejEnum.Příjem ? (decimal)p.Mnozstvi : 0,
                    Vydej = p.Doklad.Datum.Date >= DenOd && p.Strana == DruhPrijemVydejEnum.Výdej ? (decimal)p.Mnozstvi : 0,
                }).ToList();
                // Groups by code, category and origin, and sorts by code. zustatek = pocstav +
                // prijem - vydej. For example, a receipt of 10 and an issue of 3 before the
                // period, then a receipt of 5 and an issue of 2 inside it, give pocstav 7, prijem
                // 5, vydej 2 and zustatek 10.
                NapoctyOdpadu = napocty.GroupBy(x => new { x.Kod, x.Kategorie, x.Puvod }).OrderBy(g => g.Key.Kod).Select(g => new NapocetOdpadu
                {
                    odpadKod = g.Key.Kod,
                    odpadKategorie = g.Key.Kategorie,
                    zpusobNabyti = g.Key.Puvod,
                    pocstav = g.Sum(x => x.PocStav),
                    prijem = g.Sum(x => x.Prijem),
                    vydej = g.Sum(x => x.Vydej),
                    zustatek = g.Sum(x => x.PocStav + x.Prijem - x.Vydej),
                }).ToList();
                // Uses the same source grouped by code only, so each row equals the sum of the
                // NapoctyOdpadu rows that share its code.
                NapoctyOdpadu2 = napocty.GroupBy(x => x.Kod).OrderBy(g => g.Key).Select(g => new NapocetOdpadu2
                {
                    odpadKod = g.Key,
                    pocstav = g.Sum(x => x.PocStav),
                    prijem = g.Sum(x => x.Prijem),
                    vydej = g.Sum(x => x.Vydej),
                    zustatek = g.Sum(x => x.PocStav + x.Prijem - x.Vydej),
                }).ToList();

                // Data must be reassigned because the totals lists are new objects. The per-code
                // list goes to TabulkaNapocty and the finer one to TabulkaNapoctyABC.
                Tabulka.Data = VybranePohyby;
                TabulkaSubjekty.Data = VybraneSubjekty;
                TabulkaNapocty.Data = NapoctyOdpadu2;
                TabulkaNapoctyABC.Data = NapoctyOdpadu;
                Tabulka.Enabled = TabulkaSubjekty.Enabled = TabulkaNapocty.Enabled = TabulkaNapoctyABC.Enabled = true;
                // A run over a period with no movements disables export again.
                ButtonExportovat.Enabled = VybranePohyby.Count > 0;
                // The first line gives the counts. Each flagged partner adds one line with its
                // Poznamka, which is a list of missing field labels ending in "; ".
                MemoDataFieldProtokol.Data = string.Join(Environment.NewLine,
                    new[] { $"Pohybů odpadů: {VybranePohyby.Count}, subjektů: {VybraneSubjekty.Count}" }
                    .Concat(VybraneSubjekty.Where(x => x.chyba).Select(x => $"{x.Subjekt.ThisString}: chybí {x.Poznamka}")));
            }
            catch (Exception ex)
            {
                // Any failure during the run is shown to the user here; the finally block still
                // closes the wait window.
                SupervisorCore.ShowException(ex);
            }
            finally
            {
                SupervisorCore.HideWaitForm();
            }
        }

        /// <summary>
        /// Opens the editor for the focused partner. When the returned form is a
        /// FormEditovatelneData, its PoUlozeni event is hooked so that a save triggers
        /// PrepoctiRadekSeSubjektem. Each double-click subscribes on the form it opened.
        /// </summary>
        private void TabulkaSubjekty_CustomDoubleClick(object sender, CustomActionEventArgs e)
        {
            SubjektEvidenceOdpadu dvoj = TabulkaSubjekty.FocusedView.FocusedObject as SubjektEvidenceOdpadu;
            if (dvoj != null)
            {
                if (dvoj.Subjekt != null)
                {
                    FormEditovatelneData fed = ChovaniAplikace.OpravData(dvoj.Subjekt.GetType(), dvoj.Subjekt.Oid).Form as FormEditovatelneData;
                    if (fed != null)
                    {
                        fed.PoUlozeni += Fed_PoUlozeni;
                    }
                }
            }
        }
        /// <summary>
        /// Re-queries the saved subject by Oid from this form's DataSpace instead of using the
        /// editor's object. For a Pobocka it also re-queries the parent Firma, so the parent-firm
        /// checks read values from the same DataSpace. It then replaces the matching partner
        /// entry's Subjekt and runs zkontrolujSubjekt again. Rows in VybranePohyby still hold the
        /// Subjekt object they were built with.
        /// </summary>
        void PrepoctiRadekSeSubjektem(Subjekt sub)
        {
            if (sub != null)
            {
                Subjekt tady = DataSpace.Query<Subjekt>().FirstOrDefault(x => x.Oid == sub.Oid);
                if (tady != null)
                {
                    if (tady is Pobocka)
                    {
                        Firma fir = tady.Firma;
                        if (fir != null)
                        {
                            tady.Firma = DataSpace.Query<Firma>().FirstOrDefault(x => x.Oid == fir.Oid);
                        }
                    }
                    SubjektEvidenceOdpadu soe = VybraneSubjekty.FirstOrDefault(x => x.Subjekt.Oid == tady.Oid);
                    if (soe != null)
                    {
                        soe.Subjekt = tady;
                        zkontrolujSubjekt(soe);
                    }
                }
            }
        }
        /// <summary>
        /// The sender is expected to be a FormData whose focused object is a Subjekt. If either
        /// cast fails, null is passed and nothing is updated.
        /// </summary>
        private void Fed_PoUlozeni(object sender, EventArgs e)
        {
            PrepoctiRadekSeSubjektem((sender as FormData)?.FocusedDataObject as Subjekt);
            //Hledej instanci aktulne zmeneneho objektu v seznamu radku subjektu a zmen ji
        }
        private void TabulkaSubjekty_Clicked(object sender, EventArgs e)
        {
            
        }
        /// <summary>
        /// When DejXML returns null, it has already told the user why, so nothing more happens. The
        /// proposed file name puts DenOd and DenDo in the current culture's short date pattern. The
        /// XML is written only when the dialog is confirmed, and the dialog is disposed by the
        /// using block.
        /// </summary>
        private void ButtonExportovat_Clicked(object sender, EventArgs e)
        {
            XElement xe = DejXML();
            if (xe != null)
            {
                string soubor = string.Format("Odpad_{0:d}_{1:d}.XML", DenOd, DenDo);
                using (SaveFileDialog dlg = new SaveFileDialog()
                {
                    FileName = soubor,
                    AddExtension = true,
                    DefaultExt = "XML",
                })
                {
                    if (dlg.ShowDialog() == DialogResult.OK)
                    {
                        xe.Save(dlg.FileName);
                        SupervisorCore.ShowDialogMessage(string.Format("Odpady uloženy do souboru:{0}{1}", System.Environment.NewLine, dlg.FileName));
                    }
                }
            }
        }         

        /// <summary>
        /// Builds the IniTransfer document: a Header, then a DataCZ body holding Kontakty, Subjekty
        /// (the program's own firm first, then one entry per partner) and Odpady with one Odpad per
        /// movement. It returns null, after showing a message, when no program firm is set. Without
        /// a prior report run VybranePohyby is empty, so no partner or Odpad elements are produced.
        /// </summary>
        public XElement DejXML()
        {
            // Stays false throughout, so every partner is written with PlatceDPH false and without
            // DIC elements.
            bool UzivitKod9 = false;
            
            Firma zaFirmu = SupervisorKlasikCore.DejFirmuProgramu(this.DataSpace);
            string regno = zaFirmu?.Ico;
            // The own firm's Oid serves as the evident subject's Id, both on its Subjekt element
            // and in every IdSubjektEvident. The fallback of 1 is never used, because a missing
            // firm returns below.
            int TEST = zaFirmu?.Oid ?? 1;
            if (zaFirmu == null)
            {
                SupervisorCore.ShowDialogMessage("Není nastavena firma programu, nelze exportovat.");
                return null;
            }
            string regnou = SupervisorKlasikCore.FirmaMajiteleLicence.Nazev;
            XElement contribution = new XElement("IniTransfer",
                new XAttribute("Version", "1.0.0.0"));

            XElement header = new XElement("Header");
            contribution.Add(header);
            header.Add(
            new XElement("Version", "1.0.1.1"),
            new XElement("NazevZdroje", "ERP"),
            new XElement("IdentifikatorExportu", string.Format("{0:s}", DateTime.Now)),
            new XElement("Sign", "database"),
            new XElement("Popis", "Test")
            );

            XElement body = new XElement("DataCZ");
            contribution.Add(body);
            XElement kontakts = new XElement("Kontakty"); //RI-11 Rozšířit XML /IniTransfer/Odpady
            body.Add(kontakts);
            int ik = 0;
            ik++;
            // Exactly one contact with Id 1 is written, and its Prijmeni is a fixed value.
            XElement contact = new XElement("Kontakt", new XAttribute("Id", ik));
            kontakts.Add(contact);
            contact.Add(new XElement("Prijmeni", "Novák"));

            XElement subjekty = new XElement("Subjekty"); //RI-11 Rozšířit XML /IniTransfer/Odpady
            body.Add(subjekty);
            // Partners also use their Oid as Id, so every Subjekt Id comes from the same Oid
            // range. The partner grouping below excludes the own firm's Oid, so this Id is not
            // repeated.
            XElement subject = new XElement("Subjekt", new XAttribute("Id", TEST)); //po novu
            subjekty.Add(subject);

            XElement Sec = new XElement("SubjektTypCZPO");
            subject.Add(Sec);
            string[] nazevSec = zaFirmu.Nazev.Split(' ');

            Sec.Add(new XElement("Identifikator", zaFirmu.Ico));
            Sec.Add(new XElement("SubjektNazev", zaFirmu.Nazev));            
            // The own firm is written with a fixed establishment code and its own name as the
            // establishment name.
            Sec.Add(new XElement("ProvozovnaKod", "P1"));
            Sec.Add(new XElement("ProvozovnaNazev", zaFirmu.Nazev));            
            Sec.Add(new XElement("CinnostNaUzemi", false));
            string vykaz = "CZZ00875"; //CZZ00875 where CZZ is prefix and 00875 is six digits (where possible) GLN
            // The fixed default is replaced by GlnSubjekt when it is non-blank and has at least 3
            // characters, cut to its first 10 characters. For example, a 13-character value keeps
            // only its first 10.
            if (!string.IsNullOrWhiteSpace(zaFirmu.GlnSubjekt) && zaFirmu.GlnSubjekt.Length >= 3)
            {
                vykaz = zaFirmu.GlnSubjekt; 
                if (vykaz.Length > 10)
                {
                    vykaz = vykaz.Substring(0, 10);                    
                }               
            }
            Sec.Add(new XElement("VykazovaciKod", vykaz));


            XElement adresy = new XElement("Adresy");
            Sec.Add(adresy);
            // The program firm's Sidlo is read without a null check, so export requires it to be
            // set. The same address is written as both seat and operating address.
            PostovniAdresa prvni = zaFirmu.Sidlo;
            XElement adress = new XElement("AdresaSidlo");
            adresy.Add(adress);
            adress.Add(new XElement("Ulice", prvni.Ulice));
            adress.Add(new XElement("Obec", prvni.Obec));
            adress.Add(new XElement("PSC", prvni.PSC));
            adress.Add(new XElement("ZUJ", prvni.ZUJ));

            adress = new XElement("AdresaProvoz");
            adresy.Add(adress);
            adress.Add(new XElement("Ulice", prvni.Ulice));
            adress.Add(new XElement("Obec", prvni.Obec));
            adress.Add(new XElement("PSC", prvni.PSC));
            adress.Add(new XElement("ZUJ", prvni.ZUJ));


            int cis = 0; //RI-11 Rozšířit XML /IniTransfer/Odpady


            // Groups movement rows by partner Oid, skipping rows without a subject (Oid 0) and
            // rows of the program firm itself. Groups come out in the order of each partner's
            // first movement.
            var skupiny = VybranePohyby.Where(x => x.SubjektOid != 0 && (x.SubjektOid != zaFirmu.Oid)).GroupBy(x => x.SubjektOid);
            cis = 0;
            foreach (var skup in skupiny)
            {
                // Takes the greatest of the names stored on the partner's documents under the
                // default string comparer. This matters only when one partner appears under
                // different names; for example, "Alfa s.r.o." and "Alfa a.s." yield "Alfa s.r.o.".
                string uRegNo = skup.Max(x => x.Firma);
                cis++;
                XElement subs = new XElement("Subjekt", new XAttribute("Id", skup.Key));
                subjekty.Add(subs);

                // All rows in a group share the same Oid, so the first row's Subjekt stands for
                // the partner. The first matching type check below wins, and a subject of any
                // other type leaves its Subjekt element empty.
                Subjekt con = skup.FirstOrDefault().Subjekt;

                if (con is Osoba)
                {
                    // Written as a natural person. When Sidlo is null, the address elements are
                    // written empty, because XElement accepts null content.
                    Osoba osoba = (con as Osoba);
                    XElement so = new XElement("SubjektTypCZFO");
                    subs.Add(so);
                    so.Add(new XElement("SubjektNazev", uRegNo));

                    so.Add(new XElement("Prijmeni", osoba.Prijmeni)); //nemusí být zadáno   pokus neexistence REGNO          
                    so.Add(new XElement("Jmeno", osoba.Jmeno)); //nemusí být zadáno

                    XElement adS = new XElement("Adresy");
                    so.Add(adS);
                    PostovniAdresa pa = osoba.Sidlo;
                    XElement adSKont = new XElement("AdresaSidlo");
                    adS.Add(adSKont);
                    adSKont.Add(new XElement("Obec", pa?.Obec));
                    adSKont.Add(new XElement("Ulice", pa?.Ulice));
                    adSKont.Add(new XElement("Psc", pa?.PSC));
                    adSKont.Add(new XElement("ZUJ", pa?.ZUJ));

                }
                else if (con is Firma)
                {
                    Firma osoba = (con as Firma);
                    // A Firma whose Ico starts with "99" is written as a natural person. Its
                    // trimmed name is split on spaces: the first word goes to Prijmeni and the
                    // last to Jmeno. For example, "A B C" gives Prijmeni "A" and Jmeno "C", and a
                    // one-word name fills both with the same word.
                    if (osoba.Ico != null && osoba.Ico.Length >= 2 && osoba.Ico.Substring(0, 2) == "99")
                    {
                        XElement so = new XElement("SubjektTypCZFO");
                        subs.Add(so);

                        string[] nazev = osoba.Nazev.Trim().Split(' ');
                        string pr = nazev.First();
                        string jm = nazev.Last();

                        so.Add(new XElement("SubjektNazev", uRegNo));

                        so.Add(new XElement("Prijmeni", pr));         //pokus neexistence REGNO 
                        so.Add(new XElement("Jmeno", jm));      

                        XElement adS = new XElement("Adresy");
                        so.Add(adS);
                        PostovniAdresa pa = osoba.Sidlo;
                        XElement adSKont = new XElement("AdresaSidlo");
                        adS.Add(adSKont);
                        adSKont.Add(new XElement("Ulice", pa?.Ulice));
                        adSKont.Add(new XElement("Obec", pa?.Obec));
                        adSKont.Add(new XElement("PSC", pa?.PSC));
                        adSKont.Add(new XElement("Stat", "CZ"));
                        adSKont.Add(new XElement("ZUJ", pa?.ZUJ));
                    }
                    else
                    {
                        XElement so;
                        // An Ico of 2 to 8 characters selects the CZPO form. A null, shorter or
                        // longer Ico selects CZBezICO, but the raw Ico is still written as
                        // Identifikator.
                        if (osoba.Ico != null && osoba.Ico.Length >= 2 && osoba.Ico.Length <= 8)
                        {
                            so = new XElement("SubjektTypCZPO");
                        }
                        else
                        {
                            so = new XElement("SubjektTypCZBezICO");
                        }                        
                        subs.Add(so);
                        string[] nazev = osoba.Nazev.Split(' ');
                        string pr = nazev.First();
                        string jm = nazev.Last();
                        so.Add(new XElement("Identifikator", osoba.Ico));
                        so.Add(new XElement("SubjektNazev", uRegNo));
                        so.Add(new XElement("ProvozovnaKod", "P1"));
                        so.Add(new XElement("ProvozovnaNazev", uRegNo));                        
                        if (UzivitKod9 && osoba.PlatceDPH)
                        {
                            so.Add(new XElement("PlatceDPH", true));
                            so.Add(new XElement("DIC_EU", osoba.Dic));
                            so.Add(new XElement("DIC", osoba.Dic));

                        }
                        else
                        {
                            so.Add(new XElement("PlatceDPH", false));                            
                        }
                        so.Add(new XElement("CinnostNaUzemi", false));
                        // Uses its own fixed default, then the same GLN rule as the own firm: at
                        // least 3 characters to replace the default, cut to 10.
                        string vykazovaciKod = "123456789"; //CZZ00875 where CZZ is prefix and 00875 is six digits (where possible) GLN
                        if (!string.IsNullOrWhiteSpace(osoba.GlnSubjekt) && osoba.GlnSubjekt.Length >= 3)
                        {
                            vykazovaciKod = osoba.GlnSubjekt;
                            if (vykazovaciKod.Length > 10)
                            {
                                vykazovaciKod = vykazovaciKod.Substring(0, 10);
                            }
                        }
                        so.Add(new XElement("VykazovaciKod", vykazovaciKod));

                        // The partner's seat is written both as the seat address and as the
                        // operating address.
                        XElement adS = new XElement("Adresy");
                        so.Add(adS);
                        PostovniAdresa pa = osoba.Sidlo;
                        XElement adSKont = new XElement("AdresaSidlo");
                        adS.Add(adSKont);
                        adSKont.Add(new XElement("Ulice", pa?.Ulice));
                        adSKont.Add(new XElement("Obec", pa?.Obec));
                        adSKont.Add(new XElement("PSC", pa?.PSC));
                        adSKont.Add(new XElement("ZUJ", pa?.ZUJ));

                        adSKont = new XElement("AdresaProvoz");
                        adS.Add(adSKont);
                        adSKont.Add(new XElement("Ulice", pa?.Ulice));
                        adSKont.Add(new XElement("Obec", pa?.Obec));
                        adSKont.Add(new XElement("PSC", pa?.PSC));
                        adSKont.Add(new XElement("ZUJ", pa?.ZUJ));
                    }

                }
                else if (con is Pobocka)
                {
                    //Vykazujeme pobočku podniku
                    Pobocka osoba = (con as Pobocka);
                    // A branch is classified by its parent firm's Ico, so a Pobocka needs a
                    // non-null Firma here. The establishment code comes from Misto, and the
                    // establishment name is the partner name followed by the branch name.
                    Firma firm = osoba.Firma;
                    XElement so;
                    if (firm.Ico != null  && firm.Ico.Length >= 2 && firm.Ico.Length <= 8)
                    {
                        so = new XElement("SubjektTypCZPO");
                    }
                    else
                    {
                        so = new XElement("SubjektTypCZBezICO");
                    }
                    subs.Add(so);
                    so.Add(new XElement("Identifikator", firm.Ico));
                    so.Add(new XElement("SubjektNazev", uRegNo));
                    so.Add(new XElement("ProvozovnaKod", osoba.Misto));  //OppIdentifikator, OppKod, WinWaste
                    so.Add(new XElement("ProvozovnaNazev", uRegNo + " " + osoba.Nazev)); //, OppNazev
                    if(UzivitKod9 && firm.PlatceDPH)
                    {
                        so.Add(new XElement("PlatceDPH", true));
                        so.Add(new XElement("DIC_EU", firm.Dic));
                        so.Add(new XElement("DIC", firm.Dic));
                    }
                    else
                    {                        
                        so.Add(new XElement("PlatceDPH", false));
                    }
                    so.Add(new XElement("CinnostNaUzemi", false));
                    string vykazovaciKod = "123456789"; //CZZ00875 where CZZ is prefix and 00875 is six digits (where possible) GLN
                    // The reporting code comes from the branch's own GlnSubjekt, not the parent
                    // firm's.
                    if (!string.IsNullOrWhiteSpace(osoba.GlnSubjekt) && osoba.GlnSubjekt.Length >= 3)
                    {
                        vykazovaciKod = osoba.GlnSubjekt;
                        if(vykazovaciKod.Length > 10)
                        {
                            vykazovaciKod = vykazovaciKod.Substring(0, 10);
                        }
                    }
                    so.Add(new XElement("VykazovaciKod", vykazovaciKod));

                    XElement adS = new XElement("Adresy");
                    so.Add(adS);
                    // The seat address is the parent firm's. The operating address uses the
                    // branch's Sidlo when set and otherwise falls back to the firm's seat still
                    // held in pa.
                    PostovniAdresa pa = firm.Sidlo;
                    XElement adSKont = new XElement("AdresaSidlo");
                    adS.Add(adSKont);
                    adSKont.Add(new XElement("Ulice", pa?.Ulice));
                    adSKont.Add(new XElement("Obec", pa?.Obec));
                    adSKont.Add(new XElement("PSC", pa?.PSC));
                    adSKont.Add(new XElement("ZUJ", pa?.ZUJ));

                    if (osoba.Sidlo != null)
                    {
                        pa = osoba.Sidlo;
                    }
                    adSKont = new XElement("AdresaProvoz");
                    adS.Add(adSKont);                    
                    adSKont.Add(new XElement("Ulice", pa?.Ulice));
                    adSKont.Add(new XElement("Obec", pa?.Obec));
                    adSKont.Add(new XElement("PSC", pa?.PSC));
                    adSKont.Add(new XElement("ZUJ", pa?.ZUJ));
                }
            }

            // The round-trip "O" format is culture-independent, and its first 10 characters are
            // the yyyy-MM-dd date part.
            string soz = DenOd.Date.ToString("O");
            string soz2 = DenDo.Date.ToString("O");
            if (soz != null && soz.Length >= 10) soz = soz.Substring(0, 10);
            if (soz2 != null && soz2.Length >= 10) soz2 = soz2.Substring(0, 10);

            XElement contribution1 = new XElement("Odpady",
                new XAttribute("ObdobiOd", soz),
                new XAttribute("ObdobiDo", soz2)
                );

            body.Add(contribution1);

            XElement row;
            int il = 0;
            // Writes one Odpad per movement in VybranePohyby order, with Id counting up from 1.
            // IdSubjektPartner is added only when a subject exists. Rows of the program firm
            // itself therefore reference its own Id as the partner.
            foreach (RadekEvidenceOdpadu cell in VybranePohyby)
            {
                il++;
                string datum = cell.Datum.ToString("O");
                if (datum != null && datum.Length >= 10) datum = datum.Substring(0, 10);

                row = new XElement("Odpad", new XAttribute("Id", il));
                contribution1.Add(row);

                XElement OP = new XElement("IdSubjektEvident", TEST);
                row.Add(OP);
                if(cell.SubjektOid > 0)
                { 
                    OP = new XElement("IdSubjektPartner", cell.SubjektOid); // pokus
                    row.Add(OP);
                }
                row.Add(
                    new XElement("Datum", datum), //POVINNY
                    new XElement("Mnozstvi", cell.Prijem+cell.Vydej), //POVINNY   
                    new XElement("KatalogKod",cell.OdpadKod),
                    new XElement("Kategorie",cell.OdpadKategorie));                    
                // The refinement element is added only when the row has a non-blank
                // OdpadUpresneni.
                if(!string.IsNullOrWhiteSpace(cell.OdpadUpresneni))
                    row.Add(new XElement("Upresneni", cell.OdpadUpresneni)); 
                // KodNakladaniKod is empty when the movement had no DP or no method code. Poznamka
                // carries the document's string form.
                row.Add(
                    new XElement("KodNakladaniKod", cell.ZpusobNakladani), //POVINNY   
                    new XElement("Poznamka", cell.Doklad));
            }
            return contribution;
        }

        /// <summary>
        /// Resets Poznamka, then appends a label for each missing required field and sets chyba to
        /// true. Nothing in this method sets chyba back to false. Subjects that are not Osoba,
        /// Firma or Pobocka end with an empty Poznamka.
        /// </summary>
        private void zkontrolujSubjekt(SubjektEvidenceOdpadu s)
        {
            Subjekt sub = s.Subjekt;
            s.Poznamka = "";
            if (sub is Osoba)
            {
                //Kontrola, zdali jsou vše vyplněno
                Osoba os = sub as Osoba;
                if (string.IsNullOrWhiteSpace(os.Prijmeni))
                {
                    s.chyba = true;
                    s.Poznamka += "Příjmení; ";
                }
                if (os.Sidlo == null)
                {
                    s.chyba = true;
                    s.Poznamka += "Sídlo; ";
                }
                else
                {
                    // PSČ, Obec and Ulice form an else-if chain, so only the first missing one is
                    // reported; ZUJ is checked on its own. For example, a seat missing both PSČ
                    // and Obec adds only "PSČ; ".
                    if (string.IsNullOrWhiteSpace(os.Sidlo.PSC))
                    {
                        s.chyba = true;
                        s.Poznamka += "PSČ; ";
                    }
                    else if (string.IsNullOrWhiteSpace(os.Sidlo.Obec))
                    {
                        s.chyba = true;
                        s.Poznamka += "Obec; ";
                    }
                    else if (string.IsNullOrWhiteSpace(os.Sidlo.Ulice))
                    {
                        s.chyba = true;
                        s.Poznamka += "Ulice; ";
                    }
                    if (string.IsNullOrWhiteSpace(os.Sidlo.ZUJ))
                    {
                        s.chyba = true;
                        s.Poznamka += "ZUJ; ";
                    }
                }
            }
            else if (sub is Firma)
            {
                Firma os = sub as Firma;
                // Firms whose Ico starts with "99" get the same checks as a person, with Nazev
                // standing for the person's name. This matches the natural-person form used for
                // them in DejXML.
                if (os.Ico != null && os.Ico.Length >= 2 && os.Ico.Substring(0, 2) == "99")
                {
                    if (string.IsNullOrWhiteSpace(os.Nazev))
                    {
                        s.chyba = true;
                        s.Poznamka += "Jméno osoby; ";
                    }
                    if (os.Sidlo == null)
                    {
                        s.chyba = true;
                        s.Poznamka += "Sídlo; ";
                    }
                    else
                    {
                        if (string.IsNullOrWhiteSpace(os.Sidlo.PSC))
                        {
                            s.chyba = true;
                            s.Poznamka += "PSČ; ";
                        }
                        else if (string.IsNullOrWhiteSpace(os.Sidlo.Obec))
                        {
                            s.chyba = true;
                            s.Poznamka += "Obec; ";
                        }
                        else if (string.IsNullOrWhiteSpace(os.Sidlo.Ulice))
                        {
                            s.chyba = true;
                            s.Poznamka += "Ulice; ";
                        }
                        if (string.IsNullOrWhiteSpace(os.Sidlo.ZUJ))
                        {
                            s.chyba = true;
                            s.Poznamka += "ZUJ; ";
                        }
                    }
                }
                else
                {
                    if (string.IsNullOrWhiteSpace(os.Nazev))
                    {
                        s.chyba = true;
                        s.Poznamka ="Název firmy; ";
                    }
                    if (os.Sidlo == null)
                    {
                        s.chyba = true;
                        s.Poznamka += "Firma Sídlo; ";
                    }
                    else
                    {
                        // Other firms chain only PSČ and Obec, and do not check Ulice.
                        if (string.IsNullOrWhiteSpace(os.Sidlo.PSC))
                        {
                            s.chyba = true;
                            s.Poznamka += "Firma PSČ; ";
                        }
                        else if (string.IsNullOrWhiteSpace(os.Sidlo.Obec))
                        {
                            s.chyba = true;
                            s.Poznamka += "Firma Obec; ";
                        }
                        if (string.IsNullOrWhiteSpace(os.Sidlo.ZUJ))
                        {
                            s.chyba = true;
                            s.Poznamka += "Firma ZUJ; ";
                        }
                    }

                    // Flags a GlnSubjekt that is missing or longer than 10 characters. DejXML
                    // would cut such a value to 10, and values of 1 or 2 characters pass here
                    // although export replaces them with its default code.
                    if (string.IsNullOrWhiteSpace(os.GlnSubjekt) || os.GlnSubjekt.Length > 10)
                    {
                        s.chyba = true;
                        s.Poznamka +="Firma IČP; ";
                        return;
                    }
                }
            }
            else  if(sub is Pobocka)
            {
                Pobocka os = sub as Pobocka;
                // The parent Firma is dereferenced directly, so a branch without a firm fails
                // here.
                Firma firm = os.Firma;
               
                if (string.IsNullOrWhiteSpace(firm.Nazev))
                {
                    s.chyba = true;
                    s.Poznamka = "Název firmy; ";
                }
                if (firm.Sidlo == null)
                {
                    s.chyba = true;
                    s.Poznamka += "Firma Sídlo; ";
                }
                else
                {
                    // For a branch, each of the firm's PSČ, Obec and ZUJ is checked independently
                    // rather than in a chain.
                    if (string.IsNullOrWhiteSpace(firm.Sidlo.PSC))
                    {
                        s.chyba = true;
                        s.Poznamka += "Firma PSČ; ";
                    }
                    if (string.IsNullOrWhiteSpace(firm.Sidlo.Obec))
                    {
                        s.chyba = true;
                        s.Poznamka += "Firma Obec; ";
                    }
                    if (string.IsNullOrWhiteSpace(firm.Sidlo.ZUJ))
                    {
                        s.chyba = true;
                        s.Poznamka += "Firma ZUJ; ";
                    }
                }
                if (string.IsNullOrWhiteSpace(os.Nazev))
                {
                    s.chyba = true;
                    s.Poznamka += "Název provozovny; ";
                }
                // The branch's own seat must be complete as well, even though DejXML falls back to
                // the firm's seat for the operating address.
                if (os.Sidlo == null)
                {
                    s.chyba = true;
                    s.Poznamka += "Provozovna Sídlo; ";
                }
                else
                {
                    if (string.IsNullOrWhiteSpace(os.Sidlo.PSC))
                    {
                        s.chyba = true;
                        s.Poznamka += "Provozovna PSČ; ";
                    }
                    if (string.IsNullOrWhiteSpace(os.Sidlo.Obec))
                    {
                        s.chyba = true;
                        s.Poznamka += "Provozovna Obec; ";
                    }
                    if (string.IsNullOrWhiteSpace(os.Sidlo.ZUJ))
                    {
                        s.chyba = true;
                        s.Poznamka += "Provozovna ZUJ; ";
                    }
                }
                // Uses the same GlnSubjekt rule as for firms, applied to the branch's own value,
                // which DejXML uses as its reporting code.
                if (string.IsNullOrWhiteSpace(os.GlnSubjekt) || os.GlnSubjekt.Length > 10)
                {
                    s.chyba = true;
                    s.Poznamka += "Provozovna IČP; ";
                }
            }
        }
    }
}
