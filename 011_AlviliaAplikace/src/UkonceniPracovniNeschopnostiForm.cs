/*
 * Collects the data for a report that an employee's sick leave has ended, builds an XML filing
 * from it, and saves it to a folder or sends it through one of two messaging channels. An employee
 * chosen in the lookup resets the form. DejData then loads that employee into VybranyZamestnanec
 * and fills the sick-leave combo. The data fields are bound to that object through datasource, and
 * several DataChanged handlers also copy edits into it by hand. Each of the three buttons first
 * calls NactiHlavickoveUdaje to refresh the employer header, then calls VygenerujXML, which reads
 * VybranyZamestnanec, Hlavicka, DatumVystaveni and the worked-days grid list.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Windows.Forms;
using Torravio.Framework;
using System.IO;
using Torravio.Framework.Application;
using static Torravio.Framework.SupervisorCore;
using Torravio.Framework.Core;
using Torravio.Framework.Business;
using System.Xml;
using DevExpress.XtraReports.UI;
using System.Xml.Linq;
using DevExpress.Xpo;
using System.Linq;
using Alvilia.Aplikace.Forms;
using System.Net.Http;
using System.Net.WebSockets;
using System.Xml.Serialization;
using System.Text.RegularExpressions;
using MimeKit;


namespace Alvilia.Aplikace
{
  /// <summary>
  /// Form built on FormSestavaTyp2 for Zamestnanec. VybranyZamestnanec is replaced when the lookup
  /// changes and again in DejData, so handlers must read the field each time rather than keep a
  /// reference to an older instance.
  /// </summary>
  public class UkonceniPracovniNeschopnostiForm : FormSestavaTyp2<Zamestnanec>
  {
    /// <summary>
    /// Personal number of the employee chosen in the lookup. It is reset to 0 when the lookup value
    /// is not a Zamestnanec.
    /// </summary>
    public int ZamestnanecCislo;
    /// <summary>
    /// Single header instance that NactiHlavickoveUdaje overwrites in place. If no payroll header
    /// record is found, its authority fields keep whatever values they held before, which start as
    /// null.
    /// </summary>
    private HlavickoveUdaje Hlavicka = new HlavickoveUdaje();
    /// <summary>
    /// Employer header data. VygenerujXML writes NazevOSSZ, KodOSSZ, NazevOrganizace1, ICO and
    /// VariabilniSymbol into the XML. The whole object is also passed to the report through
    /// DejObjektPopisu.
    /// </summary>
    public class HlavickoveUdaje : AXBindableObjectBase
    {
      public string NazevOSSZ
      {
        get;
        set;
      }

      public string KodOSSZ
      {
        get;
        set;
      }

      public int VyplatniDen
      {
        get;
        set;
      }

      public string NazevOrganizace1
      {
        get;
        set;
      }

      public string NazevOrganizace2
      {
        get;
        set;
      }

      public string Ulice
      {
        get;
        set;
      }

      public string Cislo
      {
        get;
        set;
      }

      public string PSC
      {
        get;
        set;
      }

      public string Mesto
      {
        get;
        set;
      }

      public string Stat
      {
        get;
        set;
      }

      public string VariabilniSymbol
      {
        get;
        set;
      }

      public int KodSazby
      {
        get;
        set;
      }

      public string ICO
      {
        get;
        set;
      }

      public int PocetZamestnancu
      {
        get;
        set;
      }

      public DateTime DatumPlatby
      {
        get;
        set;
      }

      public string BU
      {
        get;
        set;
      }

      public string ZpracovalPrijmeni
      {
        get;
        set;
      }

      public string ZpracovalJmeno
      {
        get;
        set;
      }

      public string ZpracovalTelefon
      {
        get;
        set;
      }

      public string ZpracovalEmail
      {
        get;
        set;
      }
    }
    /// <summary>
    /// One interval during which the employee worked while on sick leave. Radek is overwritten with
    /// the item's list index each time the list is copied into VybranyZamestnanec.DnyPrace.
    /// </summary>
    public class DenPraceZamestnance : AXBindableObjectBase
    {
      public int Radek
      {
        get;
        set;
      }

      public DateTime Od
      {
        get;
        set;
      }

      public DateTime Do
      {
        get;
        set;
      }
    }
    /// <summary>
    /// One sick-leave record loaded in DejData. Do holds DateTime.MinValue when the record has no
    /// end date, and the code tests for that value rather than for null.
    /// </summary>
    public class PracovniNeschopnost
    {
      public DateTime Od
      {
        get;
        set;
      }
      public DateTime Do
      {
        get;
        set;
      }
      public string CisloRozhodnuti
      {
        get;
        set;
      }
    }

    /// <summary>
    /// Flat model of the selected employee. The data fields bind to it by property name through
    /// datasource. The constructor creates both lists, so they are never null on any instance,
    /// including the ones projected in the DejData query.
    /// </summary>
    public class MujZamestnanec : AXBindableObjectBase
    {
      public int Oid
      {
        get;
        set;
      }
      public int Cislo
      {
        get;
        set;
      }
      public string Jmeno
      {
        get;
        set;
      }
      public string Prijmeni
      {
        get;
        set;
      }
      public string Titul
      {
        get;
        set;
      }
      public DateTime? DatumNarozeni
      {
        get;
        set;
      }
      /// <summary>
      /// Must have a value when VykonavalZamestnani is "ano", otherwise VygenerujXML shows a
      /// message and returns null.
      /// </summary>
      public DateTime? VykonavalZamestnaniDne
      {
        get;
        set;
      }
      public string CisloRozhodnuti
      {
        get;
        set;
      }
      /// <summary>
      /// Used for rodCislo only when EvCisloSPCizince is empty. Slashes are stripped on export.
      /// </summary>
      public string RodneCislo
      {
        get;
        set;
      }
      public string EvCisloSPCizince
      {
        get;
        set;
      }
      /// <summary>
      /// Holds "ano" or "ne". VygenerujXML compares it to "ano" exactly, and any other value, null
      /// included, takes the reason branch.
      /// </summary>
      public string VykonavalZamestnani
      {
        get;
        set;
      }
      public string ZDuvodu
      {
        get;
        set;
      }
      /// <summary>
      /// Exported with two decimals and a dot separator, for example 7.5 becomes "7.50".
      /// </summary>
      public decimal PosledniDenOdpracoval
      {
        get;
        set;
      }
      public decimal PracovniDobaPoslednihoDne
      {
        get;
        set;
      }
      public List<PracovniNeschopnost> Neschopnosti
      {
        get;
        set;
      }
      public List<DenPraceZamestnance> DnyPrace { get; set; }

      public MujZamestnanec()
      {
        Neschopnosti = new List<PracovniNeschopnost>();
        DnyPrace = new List<DenPraceZamestnance>();
      }
    }
    /// <summary>
    /// Kod of the CestaKSouboru record that stores the export folder. Init reads it and
    /// NazevSouboru_LinkOpened writes it.
    /// </summary>
    private static string koduloziste = "komunikaceSP";

    /// <summary>
    /// The Company_ values are read once, when the form is constructed, from the licence owner's
    /// firm. A change to that firm while the form is open is not picked up.
    /// </summary>
    public string Company_Name { get; set; } = SupervisorKlasikCore.FirmaMajiteleLicence.Nazev;
    public string Company_ID { get; set; } = SupervisorKlasikCore.IcoMajiteleLicence;
    public string Company_Street { get; set; } = PostovniAdresa.UrciUlici(SupervisorKlasikCore.FirmaMajiteleLicence.Sidlo.Ulice);
    /// <summary>
    /// Takes the last space-separated token of the street text, so "Hlavní 12" gives "12".
    /// </summary>
    public string Company_Street_Number { get; set; } = SupervisorKlasikCore.FirmaMajiteleLicence.Sidlo.Ulice.Split(' ').LastOrDefault();
    public string Company_City { get; set; } = SupervisorKlasikCore.FirmaMajiteleLicence.Sidlo.Obec;
    /// <summary>
    /// Falls back to "CZ" when the seat has no country.
    /// </summary>
    public string Company_Country { get; set; } = SupervisorKlasikCore.FirmaMajiteleLicence.Sidlo.Zeme?.Kod ?? "CZ";
    public string Company_Postal_Code { get; set; } = SupervisorKlasikCore.FirmaMajiteleLicence.Sidlo.PSC;
    
    /// <summary>
    /// Starts as an empty model so the handlers and datasource have an object before any employee
    /// is loaded.
    /// </summary>
    public MujZamestnanec VybranyZamestnanec = new MujZamestnanec();

    /// <summary>
    /// Year and month of the current payroll closing, captured at construction. They are only
    /// passed on in DejObjektPopisu.
    /// </summary>
    public int AktualniRok = SupervisorKlasikCore.ProstrediUzivatele.AktualniUzaverkaMezd.Rok;
    public int AktualniMesic = SupervisorKlasikCore.ProstrediUzivatele.AktualniUzaverkaMezd.Mesic;

    public UkonceniPracovniNeschopnostiForm(AXFormTask task = null)
      : base(task)
    {
    }
    AXDataObjectDataSource datasource;
    AXViewerControl ZamestnanecPracoval;
    AXLookUpControl ZamestnanecHledacek;
    AXTextDataField NazevSouboru;
    AXTextDataField Prijmeni;
    AXTextDataField Jmeno;
    AXTextDataField Titul;
    AXDateTimeDataField DatumNarozeni;
    AXTextDataField RodneCislo;
    AXTextDataField CisloRozhodnuti;
    AXComboEdit Nemocenska;
    AXRadioEdit VykonavalZamestnani;
    AXDateTimeDataField VykonavalZamestnaniDne;
    AXTextDataField ZDuvodu;
    AXTextDataField PosledniDenOdpracoval;
    AXTextDataField PracovniDobaPoslednihoDne;
    AXButtonDataField buttonExportToXML;
    /// <summary>
    /// List shown in the ZamestnanecPracoval viewer. It is cleared rather than replaced, so the
    /// viewer keeps working on the same instance. Before export it is copied into
    /// VybranyZamestnanec.DnyPrace.
    /// </summary>
    public List<DenPraceZamestnance> DnyPraceZamestnance { get; set; }
    private AXButtonDataField odeslatPresVREP;
    private AXButtonDataField odeslatPresDS;
    private AXDateTimeDataField DatumVystaveni;


    /// <summary>
    /// Creates every control. Text and date fields bind to datasource with a FieldName equal to a
    /// MujZamestnanec property. DatumVystaveni, VykonavalZamestnani and Nemocenska are not bound,
    /// so their values reach the model only through the handlers below. Ends with all employee
    /// fields disabled until DejData loads an employee.
    /// </summary>
    protected override void Init()
    {
      base.Init();
      ReadOnly = false;

      // Created before the viewer so that the viewer receives this same list instance.
      DnyPraceZamestnance = new List<DenPraceZamestnance>();

      datasource = new AXDataObjectDataSource(this, "ds");
      datasource.Data = VybranyZamestnanec;

      ZamestnanecPracoval = new AXViewerControl(this, "zamestnanecpracoval");
      ZamestnanecPracoval.Caption = "Zaměstnanec pracoval";
      ZamestnanecPracoval.Enabled = true;
      ZamestnanecPracoval.Data = DnyPraceZamestnance;
      Add(ZamestnanecPracoval);

      ZamestnanecHledacek = new AXLookUpControl(this, "ZamestnanecHledacek");
      ZamestnanecHledacek.Caption = "Zaměstnanec";
      ZamestnanecHledacek.DataMemberInfo = typeof(Zamestnanec);
      ZamestnanecHledacek.Mask = "ThisString";
      ZamestnanecHledacek.AlwaysEditable = true;
      ZamestnanecHledacek.DataChanged += new EventHandler(ZamestnanecHledacek_DataChanged);
      ZamestnanecHledacek.CustomCriteria += new CustomCriteriaHandler(ZamestnanecHledacek_CustomCriteria);
      this.Add(ZamestnanecHledacek);

      Prijmeni = new AXTextDataField(this, "Prijmeni");
      Prijmeni.Caption = "Příjmení";
      Prijmeni.AlwaysEditable = true;
      Prijmeni.DataSource = datasource;
      Prijmeni.SetDataType(typeof(string));
      Prijmeni.FieldName = "Prijmeni";
      this.Add(Prijmeni);

      Jmeno = new AXTextDataField(this, "Jmeno");
      Jmeno.Caption = "Jméno";
      Jmeno.AlwaysEditable = true;
      Jmeno.DataSource = datasource;
      Jmeno.SetDataType(typeof(string));
      Jmeno.FieldName = "Jmeno";
      this.Add(Jmeno);

      Titul = new AXTextDataField(this, "Titul");
      Titul.Caption = "Titul";
      Titul.AlwaysEditable = true;
      Titul.DataSource = datasource;
      Titul.SetDataType(typeof(string));
      Titul.FieldName = "Titul";
      this.Add(Titul);

      DatumNarozeni = new AXDateTimeDataField(this, "DatumNarozeni");
      DatumNarozeni.Caption = "Datum narození";
      DatumNarozeni.Enabled = true;
      DatumNarozeni.AlwaysEditable = true;
      DatumNarozeni.DataSource = datasource;
      DatumNarozeni.SetDataType(typeof(DateTime));
      DatumNarozeni.FieldName = "DatumNarozeni";
      this.Add(DatumNarozeni);

      RodneCislo = new AXTextDataField(this, "RodneCislo");
      RodneCislo.Caption = "Rodné číslo";
      RodneCislo.AlwaysEditable = true;
      RodneCislo.DataSource = datasource;
      RodneCislo.SetDataType(typeof(string));
      RodneCislo.FieldName = "RodneCislo";
      this.Add(RodneCislo);

      CisloRozhodnuti = new AXTextDataField(this, "CisloRozhodnuti");
      CisloRozhodnuti.Caption = "Číslo rozhodnutí";
      CisloRozhodnuti.AlwaysEditable = true;
      CisloRozhodnuti.DataSource = datasource;
      CisloRozhodnuti.SetDataType(typeof(string));
      CisloRozhodnuti.FieldName = "CisloRozhodnuti";
      this.Add(CisloRozhodnuti);

      VykonavalZamestnaniDne = new AXDateTimeDataField(this, "VykonavalZamestnaniDne");
      VykonavalZamestnaniDne.Caption = "Vykonával zaměstnání dne";
      VykonavalZamestnaniDne.Enabled = true;
      VykonavalZamestnaniDne.AlwaysEditable = true;
      VykonavalZamestnaniDne.DataSource = datasource;
      VykonavalZamestnaniDne.SetDataType(typeof(DateTime));
      VykonavalZamestnaniDne.FieldName = "VykonavalZamestnaniDne";
      VykonavalZamestnaniDne.DataChanged += new EventHandler(VykonavalZamestnaniDne_DataChanged);
      this.Add(VykonavalZamestnaniDne);

      ZDuvodu = new AXTextDataField(this, "ZDuvodu");
      ZDuvodu.Caption = "Z důvodu";
      ZDuvodu.AlwaysEditable = true;
      ZDuvodu.DataSource = datasource;
      ZDuvodu.SetDataType(typeof(string));
      ZDuvodu.DataChanged += new EventHandler(ZDuvodu_DataChanged);
      ZDuvodu.FieldName = "ZDuvodu";
      this.Add(ZDuvodu);

      PosledniDenOdpracoval = new AXTextDataField(this, "PosledniDenOdpracoval");
      PosledniDenOdpracoval.Caption = "Poslední den odpracoval";
      PosledniDenOdpracoval.AlwaysEditable = true;
      PosledniDenOdpracoval.DataSource = datasource;
      PosledniDenOdpracoval.SetDataType(typeof(decimal));
      PosledniDenOdpracoval.DataChanged += new EventHandler(PosledniDenOdpracoval_DataChanged);
      PosledniDenOdpracoval.FieldName = "PosledniDenOdpracoval";
      this.Add(PosledniDenOdpracoval);

      PracovniDobaPoslednihoDne = new AXTextDataField(this, "PracovniDobaPoslednihoDne");
      PracovniDobaPoslednihoDne.Caption = "Pracovni doba posledniho dne";
      PracovniDobaPoslednihoDne.AlwaysEditable = true;
      PracovniDobaPoslednihoDne.DataSource = datasource;
      PracovniDobaPoslednihoDne.SetDataType(typeof(decimal));
      PracovniDobaPoslednihoDne.DataChanged += new EventHandler(PracovniDobaPoslednihoDne_DataChanged);
      PracovniDobaPoslednihoDne.FieldName = "PracovniDobaPoslednihoDne";
      this.Add(PracovniDobaPoslednihoDne);

      DatumVystaveni = new AXDateTimeDataField(this, "ZpracovanoDne");
      DatumVystaveni.Caption = "Zpracováno dne";
      DatumVystaveni.Enabled = true;
      DatumVystaveni.AlwaysEditable = true;
      this.Add(DatumVystaveni);
      // Defaults the issue date to now. VygenerujXML and both file-name builders cast this value
      // to DateTime, so it needs a value when any of them runs.
      DatumVystaveni.Data = DateTime.Now;
      
      VykonavalZamestnani = new AXRadioEdit(this, "VykonavalZamestnani");
      VykonavalZamestnani.Caption = "Vykonával zaměstnání";
      // Item order matters: VykonavalZamestnani_SelectedIndexChanged treats index 0 as "ano" and
      // every other index as "ne".
      VykonavalZamestnani.Items.Add("ano");
      VykonavalZamestnani.Items.Add("ne");
      VykonavalZamestnani.Enabled = true;
      VykonavalZamestnani.AlwaysEditable = true;
      VykonavalZamestnani.SelectedIndexChanged += new EventHandler(VykonavalZamestnani_SelectedIndexChanged);
      this.Add(VykonavalZamestnani);

      Nemocenska = new AXComboEdit(this, "Nemocenska");
      Nemocenska.Caption = "Nemocenská";
      Nemocenska.SelectedIndexChanged += new EventHandler(Nemocenska_SelectedIndexChanged);
      this.Add(Nemocenska);
      // -1 means no sick-leave record is selected. Items are only added in DejData.
      Nemocenska.SelectedIndex = -1;
      
      buttonExportToXML = new AXButtonDataField(this, "ExportToXML");
      buttonExportToXML.Caption = "Export do XML";
      buttonExportToXML.Clicked += new EventHandler(ButtonExportToXML_Clicked);
      buttonExportToXML.Enabled = true;
      this.Add(buttonExportToXML);

      odeslatPresVREP = new AXButtonDataField(this, "OdeslatPresVREP");
      odeslatPresVREP.Caption = "Odeslat přes VREP";
      odeslatPresVREP.Clicked += new EventHandler(OdeslatPresVREP_Clicked);
      odeslatPresVREP.Enabled = true;
      this.Add(odeslatPresVREP);

      odeslatPresDS = new AXButtonDataField(this, "OdeslatPresDS");
      odeslatPresDS.Caption = "Odeslat přes DS";
      odeslatPresDS.Clicked += new EventHandler(OdeslatPresDS_Clicked);
      odeslatPresDS.Enabled = true;
      this.Add(odeslatPresDS);

      NazevSouboru = new AXTextDataField(this, "cesta");
      NazevSouboru.Caption = "Cesta k souboru";
      NazevSouboru.LinkOpened += new EventHandler(NazevSouboru_LinkOpened);
      Add(NazevSouboru);
      // Without a data space the folder field stays empty and the user must choose a folder before
      // exporting.
      if (DataSpace != null)
        NazevSouboru.Data = DataSpace.Session.Query<CestaKSouboru>().Where(x => x.Kod == koduloziste).Select(x => x.Cesta).FirstOrDefault();

      SwitchOnOffGUI("off");
    }

    /// <summary>
    /// Copies the date into the model only when the field has a value. Clearing the field leaves
    /// the previously stored date in place.
    /// </summary>
    private void VykonavalZamestnaniDne_DataChanged(object sender, EventArgs e)
    {
      if (VykonavalZamestnaniDne.Data != null && VybranyZamestnanec != null)
      {
        VybranyZamestnanec.VykonavalZamestnaniDne = (DateTime)VykonavalZamestnaniDne.Data;
      }
    }

    /// <summary>
    /// Parses with the current culture, so in a Czech culture "7,5" becomes 7.5. Unparsable text
    /// gives 0.
    /// </summary>
    private void PracovniDobaPoslednihoDne_DataChanged(object sender, EventArgs e)
    {
      decimal val = 0;
      decimal.TryParse(PracovniDobaPoslednihoDne.Data.ToString(), out val);
      if (VybranyZamestnanec != null) VybranyZamestnanec.PracovniDobaPoslednihoDne = val;
    }
    /// <summary>
    /// Same parsing rule as above, applied to the hours worked on the last day.
    /// </summary>
    private void PosledniDenOdpracoval_DataChanged(object sender, EventArgs e)
    {
      decimal val = 0;
      decimal.TryParse(PosledniDenOdpracoval.Data.ToString(), out val);
      if (VybranyZamestnanec != null) VybranyZamestnanec.PosledniDenOdpracoval = val;
    }
    private void ZDuvodu_DataChanged(object sender, EventArgs e)
    {
      if (VybranyZamestnanec != null) VybranyZamestnanec.ZDuvodu = ZDuvodu.Data.ToString();
    }

    /// <summary>
    /// Builds a yyyy-MM-dd text by padding month and day below 10 with a zero, so month 3 and day 5
    /// give "-03-05". The year is written as is.
    /// </summary>
    private string UpravDatumProXML(DateTime datum)
    {
      return datum.Year.ToString() + (datum.Month < 10 ? "-0" : "-") + datum.Month.ToString() + (datum.Day < 10 ? "-0" : "-") + datum.Day.ToString();
    }
    /// <summary>
    /// Builds the filing XML from the model, the header and the issue date, or returns null after
    /// showing a message when a required value is missing. As a side effect it copies the grid
    /// intervals into the model with renumbered Radek. When the grid is empty, the model's list is
    /// left unchanged.
    /// </summary>
    private XDocument VygenerujXML()
    {
      {
        XNamespace ns = "http://schemas.cssz.cz/nem/HZUPN20";

        // The grid is the source of truth for worked intervals. Rebuilding the model list keeps
        // Radek equal to the position, 0, 1, 2 and so on.
        if (DnyPraceZamestnance.Count > 0)
        {
          VybranyZamestnanec.DnyPrace.Clear();
          for(int i = 0; i < DnyPraceZamestnance.Count; i++)
          {
            DnyPraceZamestnance[i].Radek = i;
            VybranyZamestnanec.DnyPrace.Add(DnyPraceZamestnance[i]);
          }
        }

        XDocument vystupni_data_doc =
          new XDocument( // Create the document and embed the declaration in it
            new XDeclaration("1.0", "utf-8", "yes")
          );

        // Add an element to the XDocument
        vystupni_data_doc.Add(new XElement(ns + "PodaniHZUPN",
            new XAttribute("version", "2020.0")));

        // Get the root
        XElement xmldocroot = vystupni_data_doc.Root;
        // add child element to the root element
        xmldocroot.Add(new XElement(ns + "FormularHZUPN", new XAttribute("poradoveCislo", "1")));
        // get the child element to add more child elements
        XElement xmldocformular = vystupni_data_doc.Descendants().Where(p => p.Name.LocalName == "FormularHZUPN").FirstOrDefault();

        // Each named element is added only once, so the later LocalName searches over all
        // descendants return the element just created.
        xmldocroot.Element(ns + "FormularHZUPN").Add(new XElement(ns + "dokument"));
        XElement xmldocdokument = vystupni_data_doc.Descendants().Where(p => p.Name.LocalName == "dokument").FirstOrDefault();
        // add all "dokument" level elements
        xmldocdokument.Add(
          new XElement(ns + "hlasZamest", "A"),
          new XElement(ns + "hlasOsoby", "N"),
          new XElement(ns + "cisloPotvrzeni", VybranyZamestnanec.CisloRozhodnuti),
          new XElement(ns + "kodOSSZ", Hlavicka.KodOSSZ),
          new XElement(ns + "nazevOSSZ", Hlavicka.NazevOSSZ),
          new XElement(ns + "datumVystaveni", UpravDatumProXML(((DateTime)DatumVystaveni.Data))),
          new XElement(ns + "opravnePodani", "N"));

        // get the child element to add more child elements
        xmldocformular.Add(
          new XElement(ns + "pojistenec",
            new XElement(ns + "jmeno", VybranyZamestnanec.Jmeno),
            new XElement(ns + "prijmeni", VybranyZamestnanec.Prijmeni)));
        XElement xmldocpojistenec = vystupni_data_doc.Descendants().Where(p => p.Name.LocalName == "pojistenec").FirstOrDefault();
        // A null Titul gives a null length, which compares as false, so the titul element is
        // emitted only for non-empty text.
        if (VybranyZamestnanec.Titul?.Length > 0)
        {
          xmldocpojistenec.Add(new XElement(ns + "titul", VybranyZamestnanec.Titul));
        }

        // The foreign worker's registration number takes precedence over the birth number. If both
        // are empty, the filing is not produced.
        String rodCislo = String.Empty;
        if (!string.IsNullOrEmpty(VybranyZamestnanec.EvCisloSPCizince))
        {
          rodCislo = VybranyZamestnanec.EvCisloSPCizince;
        }
        else if (!string.IsNullOrEmpty(VybranyZamestnanec.RodneCislo))
        {
          // Slashes are removed, so "ab/cd" is written as "abcd".
          rodCislo = VybranyZamestnanec.RodneCislo.Replace("/", "");
        }
        else
        {
          SupervisorCore.ShowDialogMessage("Není zadáno rodné číslo ani evidenční číslo SP zahraničního pracovníka. XML nevygenerován", "", SupervisorCore.AXDialogButtons.Ok, SupervisorCore.AXDialogIcons.Information);
          return null;
        }
        // The birth date comes from the loaded employee and is formatted like every other date.
        xmldocpojistenec.Add(
          new XElement(ns + "rodCislo", rodCislo),
          new XElement(ns + "datumNar", UpravDatumProXML(VybranyZamestnanec.DatumNarozeni.Value)));

        xmldocformular.Add(
          new XElement(ns + "zamestnani",
            new XElement(ns + "nazevZamestnavatel", Hlavicka.NazevOrganizace1),
            new XElement(ns + "ICZamestnavatel", Hlavicka.ICO),
            new XElement(ns + "variabilniSymbol", Hlavicka.VariabilniSymbol)));

        // The return flag is "A" only for "ano". Every other value writes "N" and leads to the
        // reason element below.
        xmldocformular.Add(
          new XElement(ns + "potvrzeniZamestnavatele",
            new XElement(ns + "navratDoPrace", VybranyZamestnanec.VykonavalZamestnani == "ano" ? "A" : "N")));

        XElement xmldocpotvrzeniZamestnavatele = vystupni_data_doc.Descendants().Where(p => p.Name.LocalName == "potvrzeniZamestnavatele").FirstOrDefault();

        // Exactly one of two elements follows: the return date for "ano", or the reason text
        // otherwise.
        if (VybranyZamestnanec.VykonavalZamestnani == "ano")
        {
          if (!VybranyZamestnanec.VykonavalZamestnaniDne.HasValue)
          {
            SupervisorCore.ShowDialogMessage("Není zadáno datum, kdy zaměstnanec vykonával zaměstnání. XML nevygenerován", "", SupervisorCore.AXDialogButtons.Ok, SupervisorCore.AXDialogIcons.Information);
            return null;
          }
          xmldocpotvrzeniZamestnavatele.Add(new XElement(ns + "datumNavratDoPrace", UpravDatumProXML(VybranyZamestnanec.VykonavalZamestnaniDne.Value)));
        }
        else
        {
          xmldocpotvrzeniZamestnavatele.Add(new XElement(ns + "duvodNavratDoPrace", VybranyZamestnanec.ZDuvodu));
        }
        // ToString("F2") follows the current culture, so a Czech comma is replaced: 8 becomes
        // "8,00" and then "8.00".
        xmldocpotvrzeniZamestnavatele.Add(
          new XElement(ns + "pocetOdpracHodinPoslDenPD", VybranyZamestnanec.PosledniDenOdpracoval.ToString("F2").Replace(",", ".")),
          new XElement(ns + "pracovniDobaPoslDenPD", VybranyZamestnanec.PracovniDobaPoslednihoDne.ToString("F2").Replace(",", ".")));

        // The interval container is added only when intervals exist, so an empty grid produces no
        // empty element.
        if (VybranyZamestnanec.DnyPrace.Count > 0)
        {
          xmldocformular.Add(new XElement(ns + "praceVeDnech"));
          XElement element = vystupni_data_doc.Descendants().Where(p => p.Name.LocalName == "praceVeDnech").FirstOrDefault();

          foreach (DenPraceZamestnance den in VybranyZamestnanec.DnyPrace)
          {
            element.Add(new XElement(ns + "interval"));
            // New interval elements are appended at the end of praceVeDnech, so the last interval
            // in document order is the one just added.
            XElement element2 = vystupni_data_doc.Descendants().Where(p => p.Name.LocalName == "interval").LastOrDefault();
            element2.Add(
              new XElement(ns + "pracovalOd", UpravDatumProXML(den.Od)),
              new XElement(ns + "pracovalDo", UpravDatumProXML(den.Do)));
          }
        }
        return vystupni_data_doc;
      }
    }

    /// <summary>
    /// Refreshes the header, checks that the authority name and code are present, builds the XML,
    /// converts it to an XmlDocument and sends it as a message of type PODAPB. The subject ends
    /// with today's date as eight digits, day then month then year. Unlike the data-box handler, it
    /// has no try block and shows no wait window.
    /// </summary>
    private async void OdeslatPresVREP_Clicked(object sender, EventArgs e)
    {
      NactiHlavickoveUdaje();
      if (Hlavicka == null || Hlavicka.NazevOSSZ == null || Hlavicka.NazevOSSZ == string.Empty || Hlavicka.KodOSSZ == null || Hlavicka.KodOSSZ == string.Empty)
      {
        SupervisorCore.ShowDialogMessage("V systému nejsou uloženy žádné hlavičkové údaje nebo jsou neúplné", "", SupervisorCore.AXDialogButtons.Ok, SupervisorCore.AXDialogIcons.Warning);
        return;
      }
      XDocument vystupni_data_doc = VygenerujXML();

      if (vystupni_data_doc != null)
      {
        XmlDocument vystupni_data = BLKomunikaceMzdy.ToXmlDocument(vystupni_data_doc);
        string predmetZpravy = "Ukončení pracovní neschopnosti " + System.DateTime.Today.ToString("ddMMyyyy");
        await BLKomunikaceMzdy.OdesliVREPZpravu(TypVREPZpravy.PODAPB, null, vystupni_data, null, predmetZpravy);
        return;
      }
      else
      {
        SupervisorCore.ShowDialogMessage("Hlášení nevygenerováno.", "", SupervisorCore.AXDialogButtons.Ok, SupervisorCore.AXDialogIcons.Information);
      }
    }

    /// <summary>
    /// Sends the filing as a file attachment. The mailbox ID is taken from the ZakonnaSrazkaZeMzdy
    /// record with Kod "SP". The finally block hides the wait form on every exit, including the
    /// early returns that happen before the wait window is shown. Any exception is shown to the
    /// user instead of being thrown on.
    /// </summary>
    private async void OdeslatPresDS_Clicked(object sender, EventArgs e)
    {
      try
      {
        NactiHlavickoveUdaje();
        if (Hlavicka == null || Hlavicka.NazevOSSZ == null || Hlavicka.NazevOSSZ == string.Empty || Hlavicka.KodOSSZ == null || Hlavicka.KodOSSZ == string.Empty)
        {
          SupervisorCore.ShowDialogMessage("V systému nejsou uloženy žádné hlavičkové údaje nebo jsou neúplné", "", SupervisorCore.AXDialogButtons.Ok, SupervisorCore.AXDialogIcons.Warning);
          return;
        }

        // A missing record or an ID of null ends at the message that the authority has no mailbox.
        string ossz = DatovyProstor.Session.Query<ZakonnaSrazkaZeMzdy>().Where(x => x.Kod == "SP").Select(x => x.IDDatoveSchranky).FirstOrDefault();
        if (ossz != null)
        {

          SupervisorCore.ShowWaitWindow("Odesílám přehled");
          XDocument vystupni_data_doc = VygenerujXML();

          if (vystupni_data_doc != null)
          {

            byte[] vystupni_data;
            // Saving to a stream keeps the XML declaration in the attachment bytes.
            using (var stream = new MemoryStream())
            {
              vystupni_data_doc.Save(stream);
              vystupni_data = stream.ToByteArray();
            }

            // File name is "HZUPN_" + yyyyMMdd of the issue date + "_" + surname + ".xml".
            string name = ("HZUPN_" + ((DateTime)DatumVystaveni.Data).Year.ToString() + (((DateTime)DatumVystaveni.Data).Month < 10 ? "0" + ((DateTime)DatumVystaveni.Data).Month.ToString() : ((DateTime)DatumVystaveni.Data).Month.ToString()) + (((DateTime)DatumVystaveni.Data).Day < 10 ? "0" + ((DateTime)DatumVystaveni.Data).Day.ToString() : ((DateTime)DatumVystaveni.Data).Day.ToString()) + "_" + VybranyZamestnanec.Prijmeni + ".xml");

            List<byte[]> pIncomingReceivedFiles = new List<byte[]>() { vystupni_data };
            List<string> pIncomingReceivedFilesByteArrayNames = new List<string>() { name };

            // The subject has no space before the month, and the month is not padded, so month 3
            // gives "…neschopnosti3/" followed by the year. The return value decides which of the
            // two result messages is shown.
            if (await BLKomunikaceMzdy.PosliDatovouZpravu(ossz, "Ukončení pracovní neschopnosti" + System.DateTime.Today.Month.ToString() + "/" + System.DateTime.Today.Year.ToString(), pIncomingReceivedFilesByteArrayNames, pIncomingReceivedFiles))
            {
              SupervisorCore.ShowDialogMessage("Hlášení bylo odesláno.", "", SupervisorCore.AXDialogButtons.Ok, SupervisorCore.AXDialogIcons.Information);
            }
            else
            {
              SupervisorCore.ShowDialogMessage("Hlášení nebylo odesláno.", "", SupervisorCore.AXDialogButtons.Ok, SupervisorCore.AXDialogIcons.Information);
            }
            return;
          }
          else
          {
            SupervisorCore.ShowDialogMessage("Hlášení nevygenerováno.", "", SupervisorCore.AXDialogButtons.Ok, SupervisorCore.AXDialogIcons.Information);
          }
          return;
        }
        SupervisorCore.ShowDialogMessage("OSSZ nemá zadanou datovou schránku", "", SupervisorCore.AXDialogButtons.Ok, SupervisorCore.AXDialogIcons.Information);
        return;
      }
      catch (Exception ex)
      {
        SupervisorCore.ShowException(ex);
        return;
      }
      finally
      {
        SupervisorCore.HideWaitForm();
      }
    }

    /// <summary>
    /// Saves the filing to the chosen folder. The header is checked first, then the folder must
    /// exist, and only then is the XML generated, so a missing folder does not trigger the
    /// generator's own messages.
    /// </summary>
    private void ButtonExportToXML_Clicked(object sender, EventArgs e)
    {
      NactiHlavickoveUdaje();
      if (Hlavicka == null || Hlavicka.NazevOSSZ == null || Hlavicka.NazevOSSZ == string.Empty || Hlavicka.KodOSSZ == null || Hlavicka.KodOSSZ == string.Empty)
      {
        SupervisorCore.ShowDialogMessage("V systému nejsou uloženy žádné hlavičkové údaje nebo jsou neúplné", "", SupervisorCore.AXDialogButtons.Ok, SupervisorCore.AXDialogIcons.Warning);
        return;
      }

      string _cesta = NazevSouboru.Data?.ToString();
      if (_cesta == null || _cesta == string.Empty || !Directory.Exists(_cesta))
      {
        SupervisorCore.ShowDialogMessage("Neexistující nebo nezadaná cesta k souboru", "", SupervisorCore.AXDialogButtons.Ok, SupervisorCore.AXDialogIcons.Warning);
        return;
      }

      if (!Directory.Exists(_cesta))
      {
        SupervisorCore.ShowDialogMessage("Adresář pro uložení XML souborů neexistuje.", "", SupervisorCore.AXDialogButtons.Ok, SupervisorCore.AXDialogIcons.Information);
        return;
      }
      XDocument vystupni_data_doc = VygenerujXML();

      if (vystupni_data_doc != null)
      {
        // Same name pattern as the data-box attachment but with an uppercase ".XML" extension,
        // joined to the folder with a backslash. A file of the same name is overwritten.
        string xmlfilename = _cesta + "\\" + "HZUPN_" + ((DateTime)DatumVystaveni.Data).Year.ToString() + (((DateTime)DatumVystaveni.Data).Month < 10 ? "0" + ((DateTime)DatumVystaveni.Data).Month.ToString() : ((DateTime)DatumVystaveni.Data).Month.ToString()) + (((DateTime)DatumVystaveni.Data).Day < 10 ? "0" + ((DateTime)DatumVystaveni.Data).Day.ToString() : ((DateTime)DatumVystaveni.Data).Day.ToString()) + "_" + VybranyZamestnanec.Prijmeni + ".XML";
        vystupni_data_doc.Save(xmlfilename);
        SupervisorCore.ShowDialogMessage("XML soubor uložen do odresáře " + _cesta, "", SupervisorCore.AXDialogButtons.Ok, SupervisorCore.AXDialogIcons.Information);
      }
      else
      {
        SupervisorCore.ShowDialogMessage("XML soubor nevygenerován.", "", SupervisorCore.AXDialogButtons.Ok, SupervisorCore.AXDialogIcons.Information);
      }

    }

    /// <summary>
    /// Combo index i maps to Neschopnosti[i] because DejData adds the items in the same order.
    /// Copies the decision number to the field and the model, and proposes the day after the leave
    /// ended as the return date. It sets the model to "ano" but does not move the radio control.
    /// </summary>
    private void Nemocenska_SelectedIndexChanged(object sender, EventArgs e)
    {
      if (CisloRozhodnuti != null && VybranyZamestnanec.Neschopnosti.Count > 0)
      {
        if (Nemocenska.SelectedIndex >= 0)
        {
          CisloRozhodnuti.Data = VybranyZamestnanec.Neschopnosti[(int)Nemocenska.SelectedIndex].CisloRozhodnuti;
          VybranyZamestnanec.CisloRozhodnuti = VybranyZamestnanec.Neschopnosti[(int)Nemocenska.SelectedIndex].CisloRozhodnuti;
          CisloRozhodnuti.Update();

          // A leave ending on day 10 gives day 11. An open-ended leave (MinValue) gives null,
          // which leaves the return date empty.
          DateTime? navrat = VybranyZamestnanec.Neschopnosti[(int)Nemocenska.SelectedIndex].Do == DateTime.MinValue ? (DateTime?)null : VybranyZamestnanec.Neschopnosti[(int)Nemocenska.SelectedIndex].Do.AddDays(1);
          VykonavalZamestnaniDne.Data = navrat;
          VybranyZamestnanec.VykonavalZamestnani = "ano";
          VybranyZamestnanec.VykonavalZamestnaniDne = navrat;
          VykonavalZamestnaniDne.Update();
        }
      }
    }

    /// <summary>
    /// Index 0 ("ano") enables the return date and disables the reason field. Any other index does
    /// the reverse. The model gets the matching text.
    /// </summary>
    private void VykonavalZamestnani_SelectedIndexChanged(object sender, EventArgs e)
    {
      if (VykonavalZamestnani.SelectedIndex == 0)
      {
        if (VykonavalZamestnaniDne != null && ZDuvodu != null)
        {
          VykonavalZamestnaniDne.Enabled = true;
          ZDuvodu.Enabled = false;
          VybranyZamestnanec.VykonavalZamestnani = "ano";
        }
      }
      else
      {
        if (VykonavalZamestnaniDne != null && ZDuvodu != null)
        {
          VykonavalZamestnaniDne.Enabled = false;
          ZDuvodu.Enabled = true;
          VybranyZamestnanec.VykonavalZamestnani = "ne";
        }
      }
    }
    /// <summary>
    /// Lets the user pick the export folder. The choice is written back to the CestaKSouboru record
    /// with Kod koduloziste, which is created when it is missing, so Init can prefill the folder
    /// next time. The record is saved in its own session, which is disposed right after.
    /// </summary>
    private void NazevSouboru_LinkOpened(object sender, EventArgs e)
    {
      using (FolderBrowserDialog dlg = new FolderBrowserDialog())
      {
        if (System.Windows.Forms.DialogResult.OK == dlg.ShowDialog() && !string.IsNullOrWhiteSpace(dlg.SelectedPath))
        {
          NazevSouboru.Data = dlg.SelectedPath;

          using (Session session = SupervisorCore.GetSession())
          {
            CestaKSouboru _cestaKsouboru = session.Query<CestaKSouboru>().Where(x => x.Kod == UkonceniPracovniNeschopnostiForm.koduloziste).FirstOrDefault();
            if (_cestaKsouboru == null)
            {
              _cestaKsouboru = new CestaKSouboru(session) { Kod = koduloziste };
            }
            _cestaKsouboru.Cesta = dlg.SelectedPath;
            _cestaKsouboru.Save();
          }
        }
      }
    }
    private void ZamestnanecHledacek_CustomCriteria(object sender, CustomCriteriaEventArgs e)
    {
    }

    /// <summary>
    /// A newly chosen employee only resets the form: new empty model, cleared and disabled fields,
    /// and an emptied interval list. The employee's data is loaded later by DejData. A value that
    /// is not an employee changes only ZamestnanecCislo.
    /// </summary>
    private void ZamestnanecHledacek_DataChanged(object sender, EventArgs e)
    {
      Zamestnanec zam = ZamestnanecHledacek.Data as Zamestnanec;
      if (zam != null)
      {
        ZamestnanecCislo = zam.OsobniCislo;
        VybranyZamestnanec = new MujZamestnanec();
        datasource.Data = VybranyZamestnanec;
        ClearGUI();
        SwitchOnOffGUI("off");
        DnyPraceZamestnance.Clear();
        ZamestnanecPracoval.Data = DnyPraceZamestnance;
        ZamestnanecPracoval.Update();
        return;
      }
      ZamestnanecCislo = 0;
    }

    /// <summary>
    /// Pushes the identity fields of the loaded model into the controls. Update refreshes each one,
    /// because setting Data alone is followed here by an explicit refresh.
    /// </summary>
    private void UpdateGUI(MujZamestnanec zam)
    {
      Prijmeni.Data = zam.Prijmeni;
      Jmeno.Data = zam.Jmeno;
      Titul.Data = zam.Titul;
      DatumNarozeni.Data = zam.DatumNarozeni;
      RodneCislo.Data = zam.RodneCislo;

      Prijmeni.Update();
      Jmeno.Update();
      Titul.Update();
      DatumNarozeni.Update();
      RodneCislo.Update();
    }

    /// <summary>
    /// Resets every employee field to empty or zero, selects "ano" in both the radio and the model,
    /// and removes all sick-leave items. The state afterwards matches a new employee with no data
    /// loaded.
    /// </summary>
    private void ClearGUI()
    {
      Prijmeni.Data = null;
      Jmeno.Data = null;
      Titul.Data = null;
      DatumNarozeni.Data = null;
      RodneCislo.Data = null;

      VykonavalZamestnani.SelectedIndex = 0;
      if (VybranyZamestnanec != null) VybranyZamestnanec.VykonavalZamestnani = "ano";

      PosledniDenOdpracoval.Data = 0;
      PracovniDobaPoslednihoDne.Data = 0;

      Nemocenska.Items.Clear();
      CisloRozhodnuti.Data = null;
      VykonavalZamestnaniDne.Data = null;
      ZDuvodu.Data = null;

      Prijmeni.Update();
      Jmeno.Update();
      Titul.Update();
      DatumNarozeni.Update();
      RodneCislo.Update();

      VykonavalZamestnani.Update();
      PosledniDenOdpracoval.Update();
      PracovniDobaPoslednihoDne.Update();
      Nemocenska.Update();
      CisloRozhodnuti.Update();
      VykonavalZamestnaniDne.Update();

      ZDuvodu.Data = null;
    }

    /// <summary>
    /// "on", in any letter case, enables the employee fields. Any other text disables them. The
    /// lookup, folder field, issue date and buttons are not touched, so they stay usable in both
    /// states.
    /// </summary>
    private void SwitchOnOffGUI(string en)
    {
      bool enable = false;
      if (en.ToLower() == "on")
        enable = true;
      else
        enable = false;

      Prijmeni.Enabled = enable;
      Jmeno.Enabled = enable;
      Titul.Enabled = enable;
      DatumNarozeni.Enabled = enable;
      RodneCislo.Enabled = enable;
      ZamestnanecPracoval.Enabled = enable;
      VykonavalZamestnani.Enabled = enable;
      PosledniDenOdpracoval.Enabled = enable;
      PracovniDobaPoslednihoDne.Enabled = enable;
      Nemocenska.Enabled = enable;
      CisloRozhodnuti.Enabled = enable;
      VykonavalZamestnaniDne.Enabled = enable;
      ZDuvodu.Enabled = enable;
    }

    /// <summary>
    /// Fills the company fields from the licence-owner values, then copies authority and contact
    /// data from the newest HlavickaHlaseniMzdy record. Every button calls it again before
    /// generating, so changes to the header records are picked up.
    /// </summary>
    private void NactiHlavickoveUdaje()
    {
      Hlavicka.NazevOrganizace1 = Company_Name;
      Hlavicka.ICO = Company_ID;
      Hlavicka.Cislo = Company_Street_Number;
      Hlavicka.Ulice = Company_Street;
      Hlavicka.Mesto = Company_City;
      Hlavicka.Stat = Company_Country;
      Hlavicka.PSC = Company_Postal_Code;
      using (DatovyProstor space = new DatovyProstor<HlavickaHlaseniMzdy>(null, true))
      {
        // All records are loaded and then sorted by year and month in memory. A record for year Y
        // month 12 sorts before year Y+1 month 1, and LastOrDefault takes the latest one, or null
        // when the table is empty.
        HlavickaHlaseniMzdy p = space.Session.Query<HlavickaHlaseniMzdy>().Select(p => p).ToList().OrderBy(x => x.Rok).ThenBy(x => x.Mesic).ToList().LastOrDefault();
        if (p != null)
        {
          Hlavicka.NazevOSSZ = p.NazevOSSZ;
          Hlavicka.KodOSSZ = p.KodOSSZ;
          Hlavicka.VyplatniDen = p.VyplatniDen;
          Hlavicka.BU = p.BU;
          Hlavicka.ZpracovalPrijmeni = p.ZpracovalPrijmeni;
          Hlavicka.ZpracovalJmeno = p.ZpracovalJmeno;
          Hlavicka.ZpracovalTelefon = p.KontaktniTelefon;
          Hlavicka.ZpracovalEmail = p.KontaktniEmail;
          Hlavicka.VariabilniSymbol = p.VariabilniSymbolSP;
        }
      }
    }

    /// <summary>
    /// Loads the employee chosen in the lookup into a new model, fills the identity fields and the
    /// sick-leave combo, and enables editing. It returns a one-item list holding that model. It
    /// returns null when no employee is chosen, when the variant differs, or when the query finds
    /// no row.
    /// </summary>
    public override IList DejData()
    {
      IList pomocny = null;
      NactiHlavickoveUdaje();
      ClearGUI();
      ZamestnanecPracoval.Data = DnyPraceZamestnance;
      ZamestnanecPracoval.Update();

      if (VybranyZamestnanec != null) VybranyZamestnanec.VykonavalZamestnani = "ano";
      VykonavalZamestnani.Update();

      object zamobj = ZamestnanecHledacek.Data;
      Zamestnanec zam = ZamestnanecHledacek.Data as Zamestnanec;
      if(zam != null)
      {
        // Must match the only text returned by DejVarianty.
        if (ZvolenaVarianta == "Ukončení pracovní neschopnosti")
        {
          // The join with ZamestnanecMesic yields one row per monthly record of the employee, and
          // only the first row is kept, so EvCisloSPCizince comes from that row. An employee with
          // no monthly record yields no row at all.
          var mzds =  from z in this.DatovyProstor.Session.Query<Zamestnanec>()
                              join zam_mes in this.DatovyProstor.Session.Query<ZamestnanecMesic>() on z.Oid equals zam_mes.Zamestnanec.Oid
                              where (z.Oid == zam.Oid)
                              select new MujZamestnanec
                              {
                                Oid = z.Oid,
                                Cislo = z.OsobniCislo,
                                Jmeno = z.Osoba.Jmeno,
                                Prijmeni = z.Osoba.Prijmeni,
                                Titul = z.Osoba.TitulPred,
                                DatumNarozeni = z.Osoba.DatumNarozeni,
                                RodneCislo = z.Osoba.RodneCislo ?? string.Empty,
                                EvCisloSPCizince = zam_mes.EvCisloSPCizince
                              };
          // When the query is empty, the method returns before datasource and the fields are
          // updated, and the fields stay disabled.
          VybranyZamestnanec = mzds.ToList().FirstOrDefault();
          if (VybranyZamestnanec == null) return pomocny;
          datasource.Data = VybranyZamestnanec;
          UpdateGUI(VybranyZamestnanec);

          // Maps each sick-leave record of the employee. A missing end date becomes
          // DateTime.MinValue, and all whitespace is removed from the decision number. The list is
          // ordered newest start date first.
          var list = (from p in this.DatovyProstor.Session.Query<ZamestnanecNemocenska>().Where(zn => zn.Zamestnanec.Oid == VybranyZamestnanec.Oid)
                      select new PracovniNeschopnost()
                      {
                        Od = p.Datum,
                        Do = p.DatumDo ?? DateTime.MinValue,
                        CisloRozhodnuti = System.Text.RegularExpressions.Regex.Replace(p.Listek, "\\s", "")
                      }).ToList().OrderByDescending(x => x.Od).ToList();
          VybranyZamestnanec.Neschopnosti.AddRange(list);

          Nemocenska.Items.Clear();
          Nemocenska.SelectedIndex = -1;
          Nemocenska.Update();
          foreach (PracovniNeschopnost neschop in VybranyZamestnanec.Neschopnosti)
          {
            // Item text is start date, "-", end date (empty when open-ended), a space and the
            // decision number.
            Nemocenska.Items.Add(neschop.Od.ToShortDateString() + "-" + (neschop.Do == DateTime.MinValue ? "" : neschop.Do.ToShortDateString()) + " " + neschop.CisloRozhodnuti);
          }
          if (Nemocenska.Items.Count > 0)
          {
            // Selecting the first item, the newest leave, lets Nemocenska_SelectedIndexChanged
            // fill the decision number and proposed return date when that event fires.
            Nemocenska.SelectedIndex = 0;
          }
          Nemocenska.Update();

          pomocny = new List<MujZamestnanec> { VybranyZamestnanec };
          SwitchOnOffGUI("on");
        }
        else
        {
          return pomocny;
        }
      }
      else
      {
        SupervisorCore.ShowDialogMessage("Není vybrán zaměstnanec", "", SupervisorCore.AXDialogButtons.Ok, SupervisorCore.AXDialogIcons.Warning);
        return pomocny;
      }

      return pomocny;
    }

    /// <summary>
    /// The single variant text is compared exactly in DejData.
    /// </summary>
    public override List<string> DejVarianty()
    {
      return new List<string>() { "Ukončení pracovní neschopnosti" };
    }

    /// <summary>
    /// Supplies the report's data object. It first repeats the interval copy from VygenerujXML so
    /// the report sees the grid rows with renumbered Radek. It then wraps the criteria text,
    /// current time, company fields, payroll period, issue date, model and header into an anonymous
    /// object.
    /// </summary>
    public override object DejObjektPopisu()
    {
      if (DnyPraceZamestnance.Count > 0)
      {
        VybranyZamestnanec.DnyPrace.Clear();
        for (int i = 0; i < DnyPraceZamestnance.Count; i++)
        {
          DnyPraceZamestnance[i].Radek = i;
          VybranyZamestnanec.DnyPrace.Add(DnyPraceZamestnance[i]);
        }
      }
      object pka = new
      {
        PopisCriteria = DejPopisCriteria(),
        DatumPorizeni = DateTime.Now,
        Company_Name,
        Company_ID,
        Company_Street,
        Company_Street_Number,
        Company_City,
        Company_Postal_Code,
        AktualniRok = AktualniRok,
        AktualniMesic = AktualniMesic,
        DatumVystaveni = DatumVystaveni.Data,
        VybranyZamestnanec = VybranyZamestnanec,
        Hlavicka = Hlavicka
      };
      return pka;
    }
  }
}
