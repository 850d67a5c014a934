/*
 * Builds a report of spirit movements for one chosen day and exports it as two XML notices, CZL001
 * and CZL003, each through its own save dialog. The build handler queries the day's stock
 * movements and keeps those whose product has an OPA value of at least 15 and an OBJ value. It
 * stores them as RadekORO rows in VybranePohyby, which the grid shows and both exports read. Rows
 * are split by ProduktObjem: 0.06 and above go to CZL001, below go to CZL003. Each export numbers
 * its products from 1, then lists per customer the quantities from a tax warehouse and those in
 * free circulation.
 */
using System;
using System.Linq;
using System.Windows.Forms;
using Torravio.Framework.Application;
using Torravio.Framework;
using System.Xml.Linq;
using DevExpress.Spreadsheet;
using DevExpress.XtraEditors;
using DevExpress.Xpo;
namespace Alvilia.Aplikace;

public class FormUlohaHlaseniORO : Forms.FormKlasik
{
    private AXButtonDataField ButtonVybrat;
    private AXButtonDataField ButtonExportovat;
    AXMemoDataField MemoDataFieldProtokol;
    AXViewerControl Tabulka;
    /// <summary>
    /// Rows filled by the build handler and read by both exports; this form only appends to it, and
    /// the build button is disabled once rows exist, so it holds the rows of one build.
    /// </summary>
    public UpdatabelCollection<RadekORO> VybranePohyby;
    /// <summary>
    /// Day the report covers; the build and both exports each read it and fall back to today when
    /// it holds no DateTime.
    /// </summary>
    private AXDateTimeDataField dateEditKeDni;

    public FormUlohaHlaseniORO(AXFormTask task = null) : base(task)
    {
    }

    protected override void Init()
    {
        base.Init();
        dateEditKeDni = new AXDateTimeDataField(this, "dateEditKeDni")
        {
            Caption = "Ke dni"
        };
        Add(dateEditKeDni);

        // The field starts at today, so a build covers today unless the user picks another day.
        dateEditKeDni.Data = DateTime.Today; // default today
        ButtonVybrat = new AXButtonDataField(this)
        {
            Name = nameof(ButtonVybrat),
            Caption = "Sestavit hlášení",
        };
        ButtonVybrat.Clicked += ButtonVybrat_Clicked;
        Add(ButtonVybrat);

        // Starts disabled; only the build handler enables it, after finding at least one row, so
        // exports never run before a build that found rows.
        ButtonExportovat = new AXButtonDataField(this)
        {
            Name = nameof(ButtonExportovat),
            Caption = "Exportovat do XML",
            Enabled = false
        };
        ButtonExportovat.Clicked += ButtonExportovat_Clicked;
        Add(ButtonExportovat);

        MemoDataFieldProtokol = new AXMemoDataField(this, nameof(MemoDataFieldProtokol))
        {
            Caption = "Protokol",
        };

        Add(MemoDataFieldProtokol);

        VybranePohyby = new UpdatabelCollection<RadekORO>();
        // The grid stays disabled until a build finds rows; its data is bound in the build
        // handler.
        Tabulka = new AXViewerControl(this, "tabulka")
        {
            Caption = "Vybrané pohyby lihu pro hlášení",
            Enabled = false
        };
        Add(Tabulka);
    }

    /// <summary>
    /// Runs the two exports one after the other, each with its own save dialog; cancelling the
    /// first still shows the second.
    /// </summary>
    private void ButtonExportovat_Clicked(object sender, EventArgs e)
    {
        sestavit001();
        sestavit003();
        return;
    }

    private void ButtonVybrat_Clicked(object sender, EventArgs e)
    {
        try
        {
            // The wait window is closed in finally, so it also closes when a query throws; the
            // exception is shown to the user rather than rethrown.
            SupervisorCore.ShowWaitWindow("Sestavuje se hlášení", null);
            DateTime zaDen = DateTime.Today;
            if (dateEditKeDni.Data is DateTime zadaneDatum)
            {
                zaDen = zadaneDatum;
            }

            // Product ids whose OPA value is at least 15; a null value does not match, so such
            // products drop out in the inner join below.
            var deklarovane = DataSpace.Query<HodnotaParametruProduktu>()
            .Where(alk => alk.Parametr.Kod == "OPA" && alk.HodnotaCislo >= (double?)15)
            .Select(alk => new { produkOid = alk.Produkt.Oid, hodnota = alk.HodnotaCislo })
            .ToList();

            // All OBJ values, nulls included; a null volume later becomes 0 and sends the row to
            // CZL003.
            var sazene = DataSpace.Query<HodnotaParametruProduktu>()
            .Where(alk => alk.Parametr.Kod == "OBJ")
            .Select(alk => new { produkOid = alk.Produkt.Oid, hodnota = alk.HodnotaCislo })
            .ToList();

            // The movement query runs in the database up to the first ToList. The two Joins then
            // run in memory as inner joins. A movement is kept only if its product appears in both
            // lists, and a product with two OPA or two OBJ entries yields one row per matching
            // pair.
            var q = DataSpace.Query<PohybProduktu>()
            .Where(p =>
            p.Doklad.Datum.Date == zaDen
            && p.DP is DruhPohybuMaterialu
            && (
                   (p.Doklad is DodaciList && p.DP.JeOdvodSpotrebniDane)
                || (p.Doklad is Prevodka && p.DP.Kod == "80" && p.Sklad.JeDanovySklad)
               )
            && p.Produkt.JeSkladovaPolozka
            && (int)p.Produkt.DruhSpotrebniDane == 1
            && p.Mnozstvi >= 0.0)
            .Select(p => new
            {
                radekOid = p.Oid, skladKod = p.Sklad.Kod, skladNazev = p.Sklad.Nazev, jeDanovySklad = p.Sklad.JeDanovySklad, dpKod = p.DP.Kod, dpNazev = p.DP.Nazev, dpStrana = p.DP.Strana, dpOdvodDan = p.DP.JeOdvodSpotrebniDane, doklad = p.Doklad.ThisString, subjektJmeno = p.Doklad.PravniSubjektJmeno, subjektIco = p.Doklad.Ico, subjektDic = p.Doklad.DIC, datum = p.Doklad.Datum, produktOid = p.Produkt.Oid, produktKod = p.Produkt.Kod, produktNazev = p.Produkt.Nazev, produktVyrobce = p.Produkt.Nazev2, produktEAN = p.Produkt.EAN, mnozstvi = p.Mnozstvi, Mj = p.Jednotka.Kod
            })
            .ToList()
            .Join(deklarovane, p => p.produktOid, alk => alk.produkOid, (p, alk) => new { p, alk })
            .ToList()
            .Join(sazene, a => a.p.produktOid, obj => obj.produkOid, (a, obj) => new { a.p.radekOid, a.p.skladKod, a.p.skladNazev, a.p.jeDanovySklad, a.p.dpKod, a.p.dpNazev, a.p.dpOdvodDan, a.p.dpStrana, a.p.doklad, a.p.subjektJmeno, a.p.subjektIco, a.p.subjektDic, a.p.datum, a.p.produktOid, a.p.produktKod, a.p.produktNazev, a.p.produktVyrobce, a.p.produktEAN, a.p.mnozstvi, alkohol = a.alk.hodnota, objem = obj.hodnota, a.p.Mj })
            .ToList();

            foreach (var item in q)
            {
                // A null Ico becomes empty so that the exports group all such rows under one
                // customer without an Odberatel element; null volume or percent become 0.
                RadekORO radek = new RadekORO
                {
                    Ico = item.subjektIco ?? "",
                    Dic = item.subjektDic,
                    ProduktEAN = item.produktEAN,
                    Odberatel = item.subjektJmeno,
                    ProduktKod = item.produktKod,
                    ProduktNazev = item.produktNazev,
                    ProduktJednotka = item.Mj,
                    ProduktVyrobce = item.produktVyrobce,
                    ProduktObjem = item.objem ?? 0.0,
                    ProduktProcent = item.alkohol ?? 0.0,
                    Mnozstvi = item.mnozstvi,
                    JeDanovySklad = item.jeDanovySklad
                };
                VybranePohyby.Add(radek);
            }

            Tabulka.Data = VybranePohyby;
            // When nothing is found the build button and date stay enabled, so the user can choose
            // another day and build again.
            if (VybranePohyby.Count > 0)
            {
                ButtonVybrat.Enabled = false;
                ButtonExportovat.Enabled = true;
                Tabulka.Enabled = true;
                // The date is locked after a build because the exports take the date from this
                // field, so it always matches the day the rows cover.
                dateEditKeDni.Enabled = false;
            }
        }
        catch (Exception ex)
        {
            // Errors are reported here and not rethrown, so the form stays open with whatever rows
            // were added before the failure.
            SupervisorCore.ShowException(ex);
        }
        finally
        {
            SupervisorCore.HideWaitForm();
        }
    }

    /// <summary>
    /// Writes the CZL001 notice from rows with ProduktObjem of 0.06 or more. It first lists each
    /// product once with a sequential ID, then one Polozka per customer that refers to those IDs.
    /// </summary>
    private void sestavit001()
    {
        // The program's company supplies the sender DIC in the header.
        Firma firma = SupervisorKlasikCore.DejFirmuProgramu(DataSpace);
        DateTime zaDen = DateTime.Today;

        if (dateEditKeDni.Data is DateTime zadaneDatum)
        {
            zaDen = zadaneDatum;
        }

        // Used as the maker name for products whose Vyrobce is blank.
        string FirmaProgramu = SupervisorKlasikCore.FirmaMajiteleLicence.Nazev;

        XDocument xml = new XDocument(new XDeclaration("1.0", "UTF-8", "yes"));
        XNamespace nsVytvoreni = "http://www.celnisprava.cz/XMLSchema/RZL/Oznameni/CZL001/1.1.0";
        XNamespace nsTypes = "http://www.celnisprava.cz/XMLSchema/RZL/Oznameni/Typy/1.1.0";

        // The root declares the prefix t for the types namespace, so child elements in that
        // namespace are written with that prefix.
        XElement root = new XElement(nsVytvoreni + "CZL001",
            new XAttribute(XNamespace.Xmlns + "t", "http://www.celnisprava.cz/XMLSchema/RZL/Oznameni/Typy/1.1.0")
        );
        xml.Add(root);

        // Hlavička
        XElement header = new XElement(nsVytvoreni + "Hlavicka");
        root.Add(header);

        // A new GUID per export gives every saved file a different ID even for the same day; the
        // creation time is local time with seven fractional digits.
        header.Add(
            new XElement(nsTypes + "IDOznameni", Guid.NewGuid()),
            new XElement(nsTypes + "Vytvoreno", DateTime.Now.ToString("yyyy-MM-ddTHH:mm:ss.fffffff")),
            new XElement(nsTypes + "OznameniZaDen", zaDen.ToString("yyyy-MM-dd")),
            new XElement(nsTypes + "TypPodani", "Radne"),
            new XElement(nsTypes + "OdesilatelDIC", firma.Dic)
        );

        // Vyrobky
        XElement vyrobky = new XElement(nsVytvoreni + "Vyrobky");
        root.Add(vyrobky);
        // One entry per product code. Max picks a single value per field when rows of the same
        // code differ. Groups come out in order of the code's first appearance in VybranePohyby,
        // which fixes the IDs assigned below.
        var S = VybranePohyby
            .Where(x => x.ProduktObjem >= 0.06)
            .GroupBy(x => x.ProduktKod)
            .Select(g => (
                kod: g.Key,
                vyrobce: g.Max(x => x.ProduktVyrobce),
                nazev: g.Max(x => x.ProduktNazev),
                objem: g.Max(x => x.ProduktObjem),
                procent: g.Max(x => x.ProduktProcent),
                ean: g.Max(x => x.ProduktEAN)
            ));
        // Maps product code to its item so the movement sections can look up the ID; only
        // IDVyrobku is read later.
        var polozkySeznam = new AXDictionary<string, PolozkaHlaseni>(); // string Kod produktu
        int pridelovaneCislo = 0;

        foreach (var item in S)
        {

            string kodPro = item.kod;
            // IDs start at 1 and follow group order, e.g. codes A then B get 1 and 2.
            pridelovaneCislo++;
            string vyrobce = item.vyrobce;
            if (string.IsNullOrWhiteSpace(vyrobce))
            {
                vyrobce = FirmaProgramu;
            }
            var polozka = new PolozkaHlaseni
            {
                IDVyrobku = pridelovaneCislo,
                Nazev = item.nazev,
                Vyrobce = vyrobce,
                EAN = item.ean,
                Objem = Convert.ToDecimal(item.objem),
                ProcentoLihu = Convert.ToDecimal(item.procent)
            };
            polozkySeznam.Add(kodPro, polozka);
            XElement vyrobek = new XElement(nsTypes + "Vyrobek");
            vyrobek.Add(new XElement(nsTypes + "IDVyrobku", pridelovaneCislo));
            vyrobek.Add(new XElement(nsTypes + "Vyrobce", vyrobce));
            vyrobek.Add(new XElement(nsTypes + "Nazev", item.nazev));
            // The stored volume is multiplied by 1000 before it is written.
            vyrobek.Add(new XElement(nsTypes + "Objem", item.objem * 1000));
            vyrobek.Add(new XElement(nsTypes + "EAN", item.ean));
            // With a culture that uses a decimal comma, 40 formats as "40,0"; the Replace turns it
            // into "40.0".
            vyrobek.Add(new XElement(nsTypes + "ProcentoLihu", item.procent.ToString("f1").Replace(",", ".")));
            vyrobky.Add(vyrobek);
        }


        XElement polozky = new XElement(nsVytvoreni + "Polozky");
        root.Add(polozky);

        // Customers are grouped by Ico, so all rows with an empty Ico form one group.
        var odberatele = VybranePohyby
            .Where(x => x.ProduktObjem >= 0.06)
            .GroupBy(x => x.Ico)
            .Select(g => (
                Ico: g.Key,
                Dic: g.Max(x => x.Dic),
                Nazev: g.Max(x => x.Odberatel)
            ));
        foreach (var item in odberatele)
        {
            XElement polozka = new XElement(nsVytvoreni + "Polozka");

            // A blank Ico writes the Polozka without an Odberatel element, only its movement
            // sections.
            if (!string.IsNullOrWhiteSpace(item.Ico))
            {
                XElement odberatel = new XElement(nsVytvoreni + "Odberatel");
                odberatel.Add(new XElement(nsTypes + "IC", item.Ico));
                odberatel.Add(new XElement(nsTypes + "DIC", item.Dic));
                odberatel.Add(new XElement(nsTypes + "Nazev", item.Nazev));
                polozka.Add(odberatel);
            }

            // Tax-warehouse rows of this customer, summed per product code. For example, two rows
            // of code A with quantities 2 and 3 give one PohybLihu with A's ID and Pocet 5.
            var scr = VybranePohyby.Where(x => x.Ico == item.Ico && x.ProduktObjem >= 0.06 && x.JeDanovySklad).GroupBy(x => x.ProduktKod).Select(g => (kod: g.Key, pocet: g.Sum(x => x.Mnozstvi)));

            if (scr.Any())
            {
                XElement uvolneni = new XElement(nsVytvoreni + "Uvolneni");
                polozka.Add(uvolneni);
                foreach (var pohyb in scr)
                {

                    // These rows pass the same volume filter as the product list, so their code is
                    // in the dictionary; a code that isn't found is written as ID 0.
                    var plo = polozkySeznam.Find(pohyb.kod);

                    int idpro = plo?.IDVyrobku ?? 0;
                    XElement pohybUvolneni = new XElement(nsTypes + "PohybLihu");
                    uvolneni.Add(pohybUvolneni);
                    pohybUvolneni.Add(new XElement(nsTypes + "IDVyrobku", idpro));
                    pohybUvolneni.Add(new XElement(nsTypes + "Pocet", pohyb.pocet));
                }
            }
            // Same summing for rows not from a tax warehouse, written under VolnyObeh; a customer
            // can have both sections.
            var scs = VybranePohyby.Where(x => x.Ico == item.Ico && x.ProduktObjem >= 0.06 && !x.JeDanovySklad).GroupBy(x => x.ProduktKod).Select(g => (kod: g.Key, pocet: g.Sum(x => x.Mnozstvi)));

            if (scs.Any())
            {
                XElement volnyObeh = new XElement(nsVytvoreni + "VolnyObeh");
                polozka.Add(volnyObeh);
                foreach (var pohyb in scs)
                {
                    var plo = polozkySeznam.Find(pohyb.kod);

                    int idpro = plo?.IDVyrobku ?? 0;
                    XElement pohybVolnyObeh = new XElement(nsTypes + "PohybLihu");
                    volnyObeh.Add(pohybVolnyObeh);
                    pohybVolnyObeh.Add(new XElement(nsTypes + "IDVyrobku", idpro));
                    pohybVolnyObeh.Add(new XElement(nsTypes + "Pocet", pohyb.pocet));
                }
            }

            polozky.Add(polozka);
        }
        // Year, month and day joined by underscores, month and day without leading zeros.
        string FileName = $"ORO38_{zaDen:yyyy_M_d}.XML";
        using (Session session = SupervisorCore.GetSession())
        {
            // The folder record with code ORO is shared with the CZL003 export, which reads it for
            // its initial directory.
            CestaKSouboru cesta = session.Query<CestaKSouboru>().Where(x => x.Kod == "ORO").FirstOrDefault();
            using (SaveFileDialog dialog1 = new SaveFileDialog
            {
                InitialDirectory = cesta?.Cesta,
                FileName = FileName,
                AddExtension = true,
                DefaultExt = "XML"
            })
            {
                // Cancelling writes no file and leaves the stored folder unchanged.
                if (dialog1.ShowDialog() == DialogResult.OK)
                {
                    xml.Save(dialog1.FileName);
                    // The first successful save creates the record; later saves overwrite its
                    // folder with the chosen file's directory.
                    if (cesta == null)
                        cesta = new CestaKSouboru(session) { Kod = "ORO" };
                    cesta.Cesta = System.IO.Path.GetDirectoryName(dialog1.FileName);
                    cesta.Save();
                }
                return;
            }


        }
    }


    /// <summary>
    /// Writes the CZL003 notice the same way as sestavit001, but from rows with ProduktObjem below
    /// 0.06, under namespace version 1.2.0. Each movement also carries ObjemLihu.
    /// </summary>
    private void sestavit003()
    {
        Firma firma = SupervisorKlasikCore.DejFirmuProgramu(DataSpace);
        DateTime zaDen = DateTime.Today;

        if (dateEditKeDni.Data is DateTime zadaneDatum)
        {
            zaDen = zadaneDatum;
        }

        string FirmaProgramu = SupervisorKlasikCore.FirmaMajiteleLicence.Nazev;

        XDocument xml = new XDocument(new XDeclaration("1.0", "UTF-8", "yes"));
        XNamespace nsVytvoreni = "http://www.celnisprava.cz/XMLSchema/RZL/Oznameni/CZL003/1.2.0";
        XNamespace nsTypes = "http://www.celnisprava.cz/XMLSchema/RZL/Oznameni/Typy/1.2.0";

        XElement root = new XElement(nsVytvoreni + "CZL003",
            new XAttribute(XNamespace.Xmlns + "t", "http://www.celnisprava.cz/XMLSchema/RZL/Oznameni/Typy/1.2.0")
        );
        xml.Add(root);

        // Hlavička
        XElement header = new XElement(nsVytvoreni + "Hlavicka");
        root.Add(header);

        header.Add(
            new XElement(nsTypes + "IDOznameni", Guid.NewGuid()),
            new XElement(nsTypes + "Vytvoreno", DateTime.Now.ToString("yyyy-MM-ddTHH:mm:ss.fffffff")),
            new XElement(nsTypes + "OznameniZaDen", zaDen.ToString("yyyy-MM-dd")),
            new XElement(nsTypes + "TypPodani", "Radne"),
            new XElement(nsTypes + "OdesilatelDIC", firma.Dic)
        );

        // Vyrobky
        XElement vyrobky = new XElement(nsVytvoreni + "Vyrobky");
        root.Add(vyrobky);
        // The complement of the sestavit001 filter, so a row goes to one of the two notices.
        var S = VybranePohyby
            .Where(x => x.ProduktObjem < 0.06)
            .GroupBy(x => x.ProduktKod)
            .Select(g => (
                kod: g.Key,
                vyrobce: g.Max(x => x.ProduktVyrobce),
                nazev: g.Max(x => x.ProduktNazev),
                objem: g.Max(x => x.ProduktObjem),
                procent: g.Max(x => x.ProduktProcent),
                ean: g.Max(x => x.ProduktEAN)
            ));
        var polozkySeznam = new AXDictionary<string, PolozkaHlaseni>(); // string Kod produktu
        // IDs restart at 1 here and are independent of those in CZL001.
        int pridelovaneCislo = 0;

        foreach (var item in S)
        {

            string kodPro = item.kod;
            pridelovaneCislo++;
            string vyrobce = item.vyrobce;
            if (string.IsNullOrWhiteSpace(vyrobce))
            {
                vyrobce = FirmaProgramu;
            }
            var polozka = new PolozkaHlaseni
            {
                IDVyrobku = pridelovaneCislo,
                Nazev = item.nazev,
                Vyrobce = vyrobce,
                EAN = item.ean,
                Objem = Convert.ToDecimal(item.objem),
                ProcentoLihu = Convert.ToDecimal(item.procent)
            };
            polozkySeznam.Add(kodPro, polozka);
            XElement vyrobek = new XElement(nsTypes + "Vyrobek");
            vyrobek.Add(new XElement(nsTypes + "IDVyrobku", pridelovaneCislo));
            vyrobek.Add(new XElement(nsTypes + "Vyrobce", vyrobce));
            vyrobek.Add(new XElement(nsTypes + "Nazev", item.nazev));
            vyrobek.Add(new XElement(nsTypes + "Objem", item.objem * 1000));
            vyrobek.Add(new XElement(nsTypes + "EAN", item.ean));
            vyrobek.Add(new XElement(nsTypes + "ProcentoLihu", item.procent.ToString("f1").Replace(",", ".")));
            vyrobky.Add(vyrobek);
        }


        XElement polozky = new XElement(nsVytvoreni + "Polozky");
        root.Add(polozky);

        var odberatele = VybranePohyby
            .Where(x => x.ProduktObjem < 0.06)
            .GroupBy(x => x.Ico)
            .Select(g => (
                Ico: g.Key,
                Dic: g.Max(x => x.Dic),
                Nazev: g.Max(x => x.Odberatel)
            ));
        foreach (var item in odberatele)
        {
            XElement polozka = new XElement(nsVytvoreni + "Polozka");

            if (!string.IsNullOrWhiteSpace(item.Ico))
            {
                XElement odberatel = new XElement(nsVytvoreni + "Odberatel");
                odberatel.Add(new XElement(nsTypes + "IC", item.Ico));
                odberatel.Add(new XElement(nsTypes + "DIC", item.Dic));
                odberatel.Add(new XElement(nsTypes + "Nazev", item.Nazev));
                polozka.Add(odberatel);
            }

            // Per product code: summed quantity plus the largest volume and percent in the group,
            // used for ObjemLihu below.
            var scr = VybranePohyby.Where(x => x.Ico == item.Ico && x.ProduktObjem < 0.06 && x.JeDanovySklad).GroupBy(x => x.ProduktKod).Select(g => (kod: g.Key, pocet: g.Sum(x => x.Mnozstvi), objem: g.Max(x => x.ProduktObjem), procent: g.Max(x => x.ProduktProcent), uvolneno: g.Sum(x => x.Mnozstvi)));

            if (scr.Any())
            {
                XElement uvolneni = new XElement(nsVytvoreni + "Uvolneni");
                polozka.Add(uvolneni);
                foreach (var pohyb in scr)
                {

                    var plo = polozkySeznam.Find(pohyb.kod);

                    int idpro = plo?.IDVyrobku ?? 0;
                    // Quantity times volume times percent over 100, rounded to three decimals;
                    // e.g. Pocet 10, volume 0.05 and 40 percent give 10 × 0.05 × 40 / 100 = 0.2.
                    decimal objemLihu = AXMath.Round(Convert.ToDecimal(pohyb.pocet * pohyb.objem * pohyb.procent / 100.0), 3);
                    XElement pohybUvolneni = new XElement(nsTypes + "PohybObjemuLihu");
                    uvolneni.Add(pohybUvolneni);
                    pohybUvolneni.Add(new XElement(nsTypes + "IDVyrobku", idpro));
                    pohybUvolneni.Add(new XElement(nsTypes + "Pocet", pohyb.pocet));
                    pohybUvolneni.Add(new XElement(nsTypes + "ObjemLihu", objemLihu));
                }
            }
            // Non-tax-warehouse rows of this customer, written under VolnyObeh with the same
            // ObjemLihu calculation.
            var scs = VybranePohyby.Where(x => x.Ico == item.Ico && x.ProduktObjem < 0.06 && !x.JeDanovySklad).GroupBy(x => x.ProduktKod).Select(g => (kod: g.Key, pocet: g.Sum(x => x.Mnozstvi), objem: g.Max(x => x.ProduktObjem), procent: g.Max(x => x.ProduktProcent), uvolneno: g.Sum(x => x.Mnozstvi)));

            if (scs.Any())
            {
                XElement volnyObeh = new XElement(nsVytvoreni + "VolnyObeh");
                polozka.Add(volnyObeh);
                foreach (var pohyb in scs)
                {
                    var plo = polozkySeznam.Find(pohyb.kod);

                    int idpro = plo?.IDVyrobku ?? 0;
                    decimal objemLihu = AXMath.Round(Convert.ToDecimal(pohyb.pocet * pohyb.objem * pohyb.procent / 100.0), 3);
                    XElement pohybVolnyObeh = new XElement(nsTypes + "PohybObjemuLihu");
                    volnyObeh.Add(pohybVolnyObeh);
                    pohybVolnyObeh.Add(new XElement(nsTypes + "IDVyrobku", idpro));
                    pohybVolnyObeh.Add(new XElement(nsTypes + "Pocet", pohyb.pocet));
                    pohybVolnyObeh.Add(new XElement(nsTypes + "ObjemLihu", objemLihu));
                }
            }

            polozky.Add(polozka);
        }
        // Year, month and day run together with no separators, month and day without leading
        // zeros.
        string FileName = $"ORO12a_{zaDen:yyyyMd}.XML";

        // Reads the folder stored by the CZL001 export; this export does not write the chosen
        // folder back.
        CestaKSouboru cesta = DataSpace.Query<CestaKSouboru>().Where(x => x.Kod == "ORO").FirstOrDefault();
        using (SaveFileDialog dialog1 = new SaveFileDialog
        {
            InitialDirectory = cesta?.Cesta,
            FileName = FileName,
            AddExtension = true,
            DefaultExt = "XML"
        })
        {
            if (dialog1.ShowDialog() == DialogResult.OK)
            {
                xml.Save(dialog1.FileName);
            }

            return;
        }
    }

    public override string GetCaption()
    {
        return "Oznámení registrovaných osob";
    }

    /// <summary>
    /// Per-product data collected while building an export, keyed by product code in polozkySeznam;
    /// the exports read only IDVyrobku from it.
    /// </summary>
    private class PolozkaHlaseni
    {
        public int IDVyrobku { get; set; }
        public string? Vyrobce { get; set; }
        public string? Nazev { get; set; }
        public decimal Objem { get; set; }
        public decimal ProcentoLihu { get; set; }
        public string? EAN { get; set; }


    }
}
