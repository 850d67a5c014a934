/*
 * Builds the employee tax declaration report for a chosen year, lets the user edit it for one
 * selected employee, and turns it into editable PDF files that are saved to a folder or e-mailed
 * encrypted with each employee's PIN. Init creates the controls and binds them to two data
 * sources. Picking an employee in the lookup clears them, and DejData then loads the employees and
 * their spouse data, applies the latest known tax discounts, binds the first employee and its
 * Poplatnik to the controls and enables the two PDF buttons. Changing the year drops the loaded
 * data and disables those buttons, so the buttons act only after a fresh selection. Each PDF
 * action works on copies from PripravDataProInteraktivniFormular, makes report controls editable,
 * exports AcroForm fields, then rewrites the saved file to turn placeholder text fields into check
 * boxes and add fixed-position fields.
 */
using System;
using System.Collections;
using System.Drawing;
using System.ComponentModel;
using Alvilia.Aplikace.Forms;
using DevExpress.XtraReports.UI;
using System.Drawing.Text;
using Torravio.Framework;
using DevExpress.XtraPrinting;
using System.Reflection;
using Torravio.Framework.Application;
using Alvilia.Aplikace;
using Torravio.Model;
using Torravio.Framework.Core;
using Torravio.Graphics;
using Microsoft.Win32;
using DevExpress.XtraGrid.Views.Base;
using DevExpress.Data;
using System.Data;
using DevExpress.Xpo;
using SkiaSharp;
using Svg.Skia;
using System.Linq;
using System.Windows.Forms;
using DevExpress.XtraGrid.Views.Grid;
using System.Data.OleDb;
using System.Collections.Generic;
using static Torravio.Framework.SupervisorCore;

namespace Alvilia.Aplikace
{
    /// <summary>
    /// Report form over Zamestnanec with one variant. The on-screen editing state lives in
    /// VybranyZamestnanec, which datasource and datasource2 expose to the bound controls. The PDF
    /// and e-mail actions read the base Data list that DejData returns.
    /// </summary>
    public class ProhlaseniKDaniForm : Alvilia.Aplikace.Forms.FormSestavaTyp2<Zamestnanec>
    {
        private Torravio.Framework.Application.AXDataObjectDataSource datasource;
        private Torravio.Framework.Application.AXDataObjectDataSource datasource2;
        private Torravio.Framework.Application.AXLookUpControl ZamestnanecHledacek;
        private Torravio.Framework.Application.AXViewerControl TabulkaDeti;
        private Torravio.Framework.Application.AXViewerControl TabulkaDetiZmena;
        private Torravio.Framework.Application.AXViewerControl TabulkaDruhZmeny;
        private Torravio.Framework.Application.AXRadioEdit DruhUplatnovaneSlevy;
        private Torravio.Framework.Application.AXCheckBoxControl DodatecneProhlaseni;
        private Torravio.Framework.Application.AXCheckBoxControl ZakladniSleva;
        private Torravio.Framework.Application.AXCheckBoxControl ZakladniInvalidita;
        private Torravio.Framework.Application.AXCheckBoxControl RozsirenaInvalidita;
        private Torravio.Framework.Application.AXCheckBoxControl SlevaZTP;
        private Torravio.Framework.Application.AXCheckBoxControl SlevaNaStudenta;
        private Torravio.Framework.Application.AXTextDataField ZaObdobi;
        private Torravio.Framework.Application.AXSpinControl ControlRok;
        private Torravio.Framework.Application.AXTextDataField NazevPlatceDane;
        private Torravio.Framework.Application.AXTextDataField AdresaPlatceDane;
        private Torravio.Framework.Application.AXTextDataField Prijmeni;
        private Torravio.Framework.Application.AXTextDataField Jmeno;
        private Torravio.Framework.Application.AXTextDataField RodneCislo;
        private Torravio.Framework.Application.AXTextDataField Adresa;
        private Torravio.Framework.Application.AXCheckBoxControl DanovyNerezident;
        private Torravio.Framework.Application.AXDateTimeDataField DanovyNerezidentDatumNarozeni;
        private Torravio.Framework.Application.AXTextDataField DanovyNerezidentTypDokladu;
        private Torravio.Framework.Application.AXTextDataField DanovyNerezidentCisloDokladu;
        private Torravio.Framework.Application.AXTextDataField DanovyNerezidentStatVydal;
        private Torravio.Framework.Application.AXTextDataField DanovyNerezidentIdentifikace;
        private Torravio.Framework.Application.AXTextDataField DanovyNerezidentStat;
        private Torravio.Framework.Application.AXRadioEdit JinyPoplatnik;
        private Torravio.Framework.Application.AXTextDataField JinyPoplatnikJmeno;
        private Torravio.Framework.Application.AXTextDataField JinyPoplatnikPrijmeni;
        private Torravio.Framework.Application.AXTextDataField JinyPoplatnikRodneCislo;
        private Torravio.Framework.Application.AXTextDataField JinyPoplatnikAdresaBydliste;
        private Torravio.Framework.Application.AXRadioEdit JinyPoplatnikUplatnujeZvyhodneni;
        private Torravio.Framework.Application.AXRadioEdit JinyPoplatnikZamestnani;
        private Torravio.Framework.Application.AXTextDataField JinyPoplatnikNazevPlatce;
        private Torravio.Framework.Application.AXTextDataField JinyPoplatnikAdresaPlatce;
        private Torravio.Framework.Application.AXTextDataField PodpisUcineneNaObdobi;
        private Torravio.Framework.Application.AXTextDataField PodpisUcineneDodatecne;
        private Torravio.Framework.Application.AXTextDataField PodpisOvereniNaObdobi;
        private Torravio.Framework.Application.AXTextDataField PodpisOvereniDodatecne;
        private Torravio.Framework.Application.AXButtonDataField ExportovatEditovatelnePdf;
        private Torravio.Framework.Application.AXButtonDataField OdeslatFormularEmailem;

        /// <summary>
        /// Starts as an empty instance rather than null, so the
        /// `VybranyZamestnanec?.DanovyNerezident ?? false` checks in Init read a real object and
        /// give false. Until DejData binds the first loaded employee, any handler writes go into
        /// this placeholder. ClearGUI sets it to null, and from then on the handlers that test for
        /// null stop writing back.
        /// </summary>
        MujZamestnanec VybranyZamestnanec = new MujZamestnanec();
        /// <summary>
        /// Holds every employee built by the last DejData call, whether or not it came from the
        /// lookup. DejObjektPopisu walks this list to number table rows, so it must be cleared and
        /// refilled together with the returned data.
        /// </summary>
        List<MujZamestnanec> MojiZamestnanci = new List<MujZamestnanec>();

        /// <summary>
        /// Read once from the current payroll closing when the form is constructed. This is only
        /// passed to the report header as rok and mesic and is independent of the year chosen in
        /// ControlRok.
        /// </summary>
        public int AktualniRok = SupervisorKlasikCore.ProstrediUzivatele.AktualniUzaverkaMezd.Rok;
        public int AktualniMesic = SupervisorKlasikCore.ProstrediUzivatele.AktualniUzaverkaMezd.Mesic;

        public string Company_Name { get; set; } = SupervisorKlasikCore.FirmaMajiteleLicence.Nazev;
        public string Company_ID { get; set; } = SupervisorKlasikCore.IcoMajiteleLicence;
        public string Company_Street { get; set; } = PostovniAdresa.UrciUlici(((Subjekt)SupervisorKlasikCore.FirmaMajiteleLicence).Sidlo.Ulice);
        /// <summary>
        /// Takes the last space-separated word of the licence owner's street as the house number.
        /// If the street has no space, the whole street string is used.
        /// </summary>
        public string Company_Street_Number { get; set; } = ((Subjekt)SupervisorKlasikCore.FirmaMajiteleLicence).Sidlo.Ulice.Split(' ').LastOrDefault();
        public string Company_City { get; set; } = ((Subjekt)SupervisorKlasikCore.FirmaMajiteleLicence).Sidlo.Obec;
        public string Company_Postal_Code { get; set; } = ((Subjekt)SupervisorKlasikCore.FirmaMajiteleLicence).Sidlo.PSC;

     
        public ProhlaseniKDaniForm(AXFormTask task = null)
            : base(task)
        {
        }


        /// <summary>
        /// When set by the caller, these employee OIDs are reported in addition to the lookup's
        /// employee. DejData then skips binding any employee to the on-screen controls.
        /// </summary>
        public int[] ZamestnanciOids { get; set; }

        #region Init

        /// <summary>
        /// Creates the controls in a fixed order. Some handlers are attached before an initial
        /// SelectedIndex is assigned and others after, which decides whether that first assignment
        /// can reach a handler.
        /// </summary>
        protected override void Init()
        {
            base.Init ();

            // The form stays writable so the bound check boxes and text fields can be edited
            // before the report is printed or exported.
            ReadOnly = false;

            this.ExportovatEditovatelnePdf = new AXButtonDataField(this, "ExportovatEditovatelnePdf");
            this.ExportovatEditovatelnePdf.Caption = "Exportovat editovatelné PDF";
            this.ExportovatEditovatelnePdf.Clicked += new System.EventHandler(this.ExportovatEditovatelnePdf_Clicked);
            // Both PDF buttons start disabled. DejData enables them only after it returns at least
            // one row, and a year change disables them again.
            this.ExportovatEditovatelnePdf.Enabled = false;
            this.Add(this.ExportovatEditovatelnePdf);

            this.OdeslatFormularEmailem = new AXButtonDataField(this, "OdeslatFormularEmailem");
            this.OdeslatFormularEmailem.Caption = "Odeslat formulář emailem";
            this.OdeslatFormularEmailem.Clicked += new System.EventHandler(this.OdeslatFormularEmailem_Clicked);
            this.OdeslatFormularEmailem.Enabled = false;
            this.Add(this.OdeslatFormularEmailem);

            // datasource is bound later to VybranyZamestnanec and datasource2 to its
            // MujJinyPoplatnik. The FieldName of each control below therefore names a property of
            // MujZamestnanec or of Poplatnik respectively.
            this.datasource = new Torravio.Framework.Application.AXDataObjectDataSource(this, "ds");
            this.datasource2 = new Torravio.Framework.Application.AXDataObjectDataSource(this, "ds2");

            this.ZamestnanecHledacek = new Torravio.Framework.Application.AXLookUpControl(this, "ZamestnanecHledacek");
            this.ZamestnanecHledacek.Caption = "Zaměstnanec";

            this.ZamestnanecHledacek.DataMemberInfo = typeof(Zamestnanec);
            this.ZamestnanecHledacek.Mask = "ThisString";
            this.ZamestnanecHledacek.AlwaysEditable = true;

            this.ZamestnanecHledacek.DataChanged += new System.EventHandler(this.ZamestnanecHledacek_DataChanged);
            this.ZamestnanecHledacek.CustomCriteria += new Torravio.Framework.CustomCriteriaHandler(this.ZamestnanecHledacek_CustomCriteria);
            this.Add(this.ZamestnanecHledacek);


            this.ControlRok = new Torravio.Framework.Application.AXSpinControl(this, "controlrok");
            this.ControlRok.Caption = "Rok";
            // Defaults to the calendar year of the machine clock, not to AktualniRok.
            // DejNazevReportuvarianty also uses this value to choose the report layout suffix.
            this.ControlRok.Data = DateTime.Now.Year;
            this.ControlRok.Enabled = true;

            this.ControlRok.DataChanged += new System.EventHandler(this.ControlRok_DataChanged);
            this.Add(this.ControlRok);


            this.DruhUplatnovaneSlevy = new Torravio.Framework.Application.AXRadioEdit(this, "druhUplatnovaneSlevy");
            this.DruhUplatnovaneSlevy.Caption = "Druh uplatňované slevy";
            // Item order matters. DruhUplatnovaneSlevy_SelectedIndexChanged stores index + 1 in
            // TypSlevy, so this first item gives 1 and the fifth gives 5.
            this.DruhUplatnovaneSlevy.Items.Add("Základní sleva na poplatníka");
            this.DruhUplatnovaneSlevy.Items.Add("Základní sleva na invaliditu");
            this.DruhUplatnovaneSlevy.Items.Add("Rozšířená sleva na invaliditu");
            this.DruhUplatnovaneSlevy.Items.Add("Sleva na držitele průkazu ZTP/P");
            this.DruhUplatnovaneSlevy.Items.Add("Sleva na studenta");
            this.DruhUplatnovaneSlevy.Enabled = false;
            this.DruhUplatnovaneSlevy.AlwaysEditable = true;
            // The handler is attached before SelectedIndex is set to 0 below. Any event raised by
            // that assignment writes TypSlevy = 1 into the placeholder VybranyZamestnanec
            // instance.
            this.DruhUplatnovaneSlevy.SelectedIndexChanged += new System.EventHandler(this.DruhUplatnovaneSlevy_SelectedIndexChanged);
            this.DruhUplatnovaneSlevy.DataSource = datasource;
            this.DruhUplatnovaneSlevy.SelectedIndex = 0; //aby se zobrazil rozklik
            this.Add(this.DruhUplatnovaneSlevy);

            this.DodatecneProhlaseni = new Torravio.Framework.Application.AXCheckBoxControl(this, "DodatecneProhlaseni");
            this.DodatecneProhlaseni.Caption = "Dodatečné prohlášení";
            this.DodatecneProhlaseni.Enabled = false;
            this.DodatecneProhlaseni.AlwaysEditable = true;
            this.DodatecneProhlaseni.Checked = false;
            this.DodatecneProhlaseni.DataChanged += new System.EventHandler(this.DodatecneProhlaseni_DataChanged);
            this.DodatecneProhlaseni.DataSource = datasource;
            this.DodatecneProhlaseni.FieldName = "DodatecneProhlaseni";
            this.Add(this.DodatecneProhlaseni);


            this.ZakladniSleva = new Torravio.Framework.Application.AXCheckBoxControl(this, "ZakladniSleva");
            this.ZakladniSleva.Caption = "Základní sleva na poplatníka";
            this.ZakladniSleva.Enabled = false;
            this.ZakladniSleva.AlwaysEditable = true;
            this.ZakladniSleva.Checked = false;
            this.ZakladniSleva.DataSource = datasource;
            this.ZakladniSleva.FieldName = "ZakladniSleva";
            this.Add(this.ZakladniSleva);

            this.ZakladniInvalidita = new Torravio.Framework.Application.AXCheckBoxControl(this, "ZakladniInvalidita");
            this.ZakladniInvalidita.Caption = "Základní sleva na invaliditu";
            this.ZakladniInvalidita.Enabled = false;
            this.ZakladniInvalidita.AlwaysEditable = true;
            this.ZakladniInvalidita.Checked = false;
            this.ZakladniInvalidita.DataSource = datasource;
            this.ZakladniInvalidita.FieldName = "ZakladniInvalidita";
            this.Add(this.ZakladniInvalidita);

            this.RozsirenaInvalidita = new Torravio.Framework.Application.AXCheckBoxControl(this, "RozsirenaInvalidita");
            this.RozsirenaInvalidita.Caption = "Rozšířená sleva na invaliditu";
            this.RozsirenaInvalidita.Enabled = false;
            this.RozsirenaInvalidita.AlwaysEditable = true;
            this.RozsirenaInvalidita.Checked = false;
            this.RozsirenaInvalidita.DataSource = datasource;
            this.RozsirenaInvalidita.FieldName = "RozsirenaInvalidita";
            this.Add(this.RozsirenaInvalidita);


            this.SlevaZTP = new Torravio.Framework.Application.AXCheckBoxControl(this, "SlevaZTP");
            this.SlevaZTP.Caption = "Sleva ZTP";
            this.SlevaZTP.Enabled = false;
            this.SlevaZTP.AlwaysEditable = true;
            this.SlevaZTP.Checked = false;
            this.SlevaZTP.DataSource = datasource;
            this.SlevaZTP.FieldName = "SlevaZTP";
            this.Add(this.SlevaZTP);

            this.SlevaNaStudenta = new Torravio.Framework.Application.AXCheckBoxControl(this, "SlevaNaStudenta");
            this.SlevaNaStudenta.Caption = "Sleva na studenta";
            this.SlevaNaStudenta.Enabled = false;
            this.SlevaNaStudenta.AlwaysEditable = true;
            this.SlevaNaStudenta.Checked = false;
            this.SlevaNaStudenta.DataSource = datasource;
            this.SlevaNaStudenta.FieldName = "SlevaNaStudenta";
            this.Add(this.SlevaNaStudenta);


            this.ZaObdobi = new Torravio.Framework.Application.AXTextDataField(this, "ZaObdobi");
            this.ZaObdobi.Caption = "Za období";
            this.ZaObdobi.AlwaysEditable = true;
            this.ZaObdobi.SetDataType(typeof(string));
            this.ZaObdobi.Enabled = false;
            this.ZaObdobi.DataSource = datasource;
            this.ZaObdobi.FieldName = "Obdobi";
            this.Add(this.ZaObdobi);

            this.NazevPlatceDane = new Torravio.Framework.Application.AXTextDataField(this, "NazevPlatceDane");
            this.NazevPlatceDane.Caption = "Název plátce daně";
            this.NazevPlatceDane.AlwaysEditable = true;
            this.NazevPlatceDane.SetDataType(typeof(string));
            this.NazevPlatceDane.Enabled = false;
            this.NazevPlatceDane.DataSource = datasource;
            this.NazevPlatceDane.FieldName = "NazevPlatceDane";
            this.Add(this.NazevPlatceDane);

            this.AdresaPlatceDane = new Torravio.Framework.Application.AXTextDataField(this, "AdresaPlatceDane");
            this.AdresaPlatceDane.Caption = "Adresa plátce daně";
            this.AdresaPlatceDane.AlwaysEditable = true;
            this.AdresaPlatceDane.SetDataType(typeof(string));
            this.AdresaPlatceDane.Enabled = false;
            this.AdresaPlatceDane.DataSource = datasource;
            this.AdresaPlatceDane.FieldName = "AdresaPlatceDane";
            this.Add(this.AdresaPlatceDane);


            this.Prijmeni = new Torravio.Framework.Application.AXTextDataField(this, "Prijmeni");
            this.Prijmeni.Caption = "Příjmení";
            this.Prijmeni.AlwaysEditable = true;
            this.Prijmeni.SetDataType(typeof(string));
            this.Prijmeni.Enabled = false;
            this.Prijmeni.DataSource = datasource;
            this.Add(this.Prijmeni);  

            this.Jmeno = new Torravio.Framework.Application.AXTextDataField(this, "Jmeno");
            this.Jmeno.Caption = "Jméno";
            this.Jmeno.AlwaysEditable = true;
            this.Jmeno.SetDataType(typeof(string));
            this.Jmeno.Enabled = false;
            this.Jmeno.DataSource = datasource;
            this.Add(this.Jmeno);

            this.RodneCislo = new Torravio.Framework.Application.AXTextDataField(this, "RodneCislo");
            this.RodneCislo.Caption = "Rodné číslo";
            this.RodneCislo.AlwaysEditable = true;
            this.RodneCislo.SetDataType(typeof(string));
            this.RodneCislo.Enabled = false;
            this.RodneCislo.DataSource = datasource;
            this.Add(this.RodneCislo);

            this.Adresa = new Torravio.Framework.Application.AXTextDataField(this, "Adresa");
            this.Adresa.Caption = "Adresa";
            // Not editable because MujZamestnanec.Adresa is a get-only property composed from
            // Ulice, Obec and PSC, so there is nothing to write back.
            this.Adresa.AlwaysEditable = false;
            this.Adresa.SetDataType(typeof(string));
            this.Adresa.Enabled = false;
            this.Adresa.DataSource = datasource;
            this.Adresa.FieldName = "Adresa";
            this.Add(this.Adresa);

            this.DanovyNerezident = new Torravio.Framework.Application.AXCheckBoxControl(this, "DanovyNerezident");
            this.DanovyNerezident.Caption = "Daňový nerezident";
            this.DanovyNerezident.Enabled = false;
            this.DanovyNerezident.AlwaysEditable = true;
            this.DanovyNerezident.Checked = false;
            this.DanovyNerezident.DataChanged += new System.EventHandler(this.DanovyNerezident_DataChanged);
            this.DanovyNerezident.DataSource = datasource;
            this.DanovyNerezident.FieldName = "DanovyNerezident";
            this.Add(this.DanovyNerezident);

            this.DanovyNerezidentDatumNarozeni = new Torravio.Framework.Application.AXDateTimeDataField(this, "DanovyNerezidentDatumNarozeni");
            this.DanovyNerezidentDatumNarozeni.Caption = "Daňový nerezident datum narození";
            // Evaluates to false at this point because the placeholder employee has
            // DanovyNerezident false. UpdateGUI later makes the six non-resident fields follow the
            // DanovyNerezident check box.
            this.DanovyNerezidentDatumNarozeni.Enabled = VybranyZamestnanec?.DanovyNerezident ?? false;
            this.DanovyNerezidentDatumNarozeni.AlwaysEditable = true;
            this.DanovyNerezidentDatumNarozeni.DataSource = datasource;
            this.DanovyNerezidentDatumNarozeni.Data = null;

            this.DanovyNerezidentDatumNarozeni.DataSource = datasource;
            this.DanovyNerezidentDatumNarozeni.FieldName = "DatumNarozeni";
            this.Add(this.DanovyNerezidentDatumNarozeni);


            this.DanovyNerezidentTypDokladu = new Torravio.Framework.Application.AXTextDataField(this, "DanovyNerezidentTypDokladu");
            this.DanovyNerezidentTypDokladu.Caption = "Daňový nerezident typ dokladu";
            this.DanovyNerezidentTypDokladu.AlwaysEditable = true;
            this.DanovyNerezidentTypDokladu.SetDataType(typeof(string));
            this.DanovyNerezidentTypDokladu.Enabled = VybranyZamestnanec?.DanovyNerezident ?? false;
            this.DanovyNerezidentTypDokladu.DataSource = datasource;
            this.Add(this.DanovyNerezidentTypDokladu);

            this.DanovyNerezidentCisloDokladu = new Torravio.Framework.Application.AXTextDataField(this, "DanovyNerezidentCisloDokladu");
            this.DanovyNerezidentCisloDokladu.Caption = "Daňový nerezident číslo dokladu";
            this.DanovyNerezidentCisloDokladu.AlwaysEditable = true;
            this.DanovyNerezidentCisloDokladu.SetDataType(typeof(string));
            this.DanovyNerezidentCisloDokladu.Enabled = VybranyZamestnanec?.DanovyNerezident ?? false;
            this.DanovyNerezidentCisloDokladu.DataSource = datasource;
            this.DanovyNerezidentCisloDokladu.FieldName = "CisloTypDokladu";
            this.Add(this.DanovyNerezidentCisloDokladu);

            this.DanovyNerezidentStatVydal = new Torravio.Framework.Application.AXTextDataField(this, "DanovyNerezidentStatVydal");
            this.DanovyNerezidentStatVydal.Caption = "Daňový nerezident stát vydal";
            this.DanovyNerezidentStatVydal.AlwaysEditable = true;
            this.DanovyNerezidentStatVydal.SetDataType(typeof(string));
            this.DanovyNerezidentStatVydal.Enabled = VybranyZamestnanec?.DanovyNerezident ?? false;
            this.DanovyNerezidentStatVydal.DataSource = datasource;
            this.DanovyNerezidentStatVydal.FieldName = "StatKteryDokladVydal";
            this.Add(this.DanovyNerezidentStatVydal);

            this.DanovyNerezidentIdentifikace = new Torravio.Framework.Application.AXTextDataField(this, "DanovyNerezidentIdentifikace");
            this.DanovyNerezidentIdentifikace.Caption = "Daňový nerezident identifikace";
            this.DanovyNerezidentIdentifikace.AlwaysEditable = true;
            this.DanovyNerezidentIdentifikace.SetDataType(typeof(string));
            this.DanovyNerezidentIdentifikace.Enabled = VybranyZamestnanec?.DanovyNerezident ?? false;
            this.DanovyNerezidentIdentifikace.DataSource = datasource;
            this.DanovyNerezidentIdentifikace.FieldName = "Identifikace";
            this.Add(this.DanovyNerezidentIdentifikace);


            this.DanovyNerezidentStat = new Torravio.Framework.Application.AXTextDataField(this, "DanovyNerezidentStat");
            this.DanovyNerezidentStat.Caption = "Daňový nerezident stát";
            this.DanovyNerezidentStat.AlwaysEditable = true;
            this.DanovyNerezidentStat.SetDataType(typeof(string));
            this.DanovyNerezidentStat.Enabled = VybranyZamestnanec?.DanovyNerezident ?? false;
            this.DanovyNerezidentStat.DataSource = datasource;
            this.DanovyNerezidentStat.FieldName = "StatJehoJeRezidentem";
            this.Add(this.DanovyNerezidentStat);

            this.TabulkaDeti = new Torravio.Framework.Application.AXViewerControl(this, "TabulkaDeti");
            this.TabulkaDeti.Caption = "Děti na které uplatňuji slevu";
            this.TabulkaDeti.Enabled = false;
            this.Add(this.TabulkaDeti);


            this.JinyPoplatnik = new Torravio.Framework.Application.AXRadioEdit(this, "jinyPoplatnik");
            this.JinyPoplatnik.Caption = "Jiný poplatník uplatňuje slevy";
            // Index 0 means yes and index 1 means no. JinyPoplatnik_SelectedIndexChanged and
            // DejData both rely on this order.
            this.JinyPoplatnik.Items.Add("Ano");
            this.JinyPoplatnik.Items.Add("Ne");
            this.JinyPoplatnik.Enabled = false;
            this.JinyPoplatnik.AlwaysEditable = true;
            // The handler is attached before SelectedIndex is set below, while the other-taxpayer
            // fields declared after this point are still null. This is why the handler null-checks
            // each of those fields before touching it.
            this.JinyPoplatnik.SelectedIndexChanged += new System.EventHandler(this.JinyPoplatnik_SelectedIndexChanged);
            this.JinyPoplatnik.DataSource = datasource2;
            this.JinyPoplatnik.SelectedIndex = 1;//aby se zobrazil rozklik
            this.Add(this.JinyPoplatnik);


            this.JinyPoplatnikJmeno = new Torravio.Framework.Application.AXTextDataField(this, "jinyPoplatnikJmeno");
            this.JinyPoplatnikJmeno.Caption = "Jiný poplatník jméno";
            this.JinyPoplatnikJmeno.AlwaysEditable = true;
            this.JinyPoplatnikJmeno.SetDataType(typeof(string));
            this.JinyPoplatnikJmeno.Enabled = false;
            this.JinyPoplatnikJmeno.DataSource = datasource2;
            this.JinyPoplatnikJmeno.FieldName = "Jmeno";
            this.Add(this.JinyPoplatnikJmeno);

            this.JinyPoplatnikPrijmeni = new Torravio.Framework.Application.AXTextDataField(this, "jinyPoplatnikPrijmeni");
            this.JinyPoplatnikPrijmeni.Caption = "Jiný poplatník příjmení";
            this.JinyPoplatnikPrijmeni.AlwaysEditable = true;
            this.JinyPoplatnikPrijmeni.SetDataType(typeof(string));
            this.JinyPoplatnikPrijmeni.Enabled = false;
            this.JinyPoplatnikPrijmeni.DataSource = datasource2;
            this.JinyPoplatnikPrijmeni.FieldName = "Prijmeni";
            this.Add(this.JinyPoplatnikPrijmeni);

            this.JinyPoplatnikRodneCislo = new Torravio.Framework.Application.AXTextDataField(this, "jinyPoplatnikRodneCislo");
            this.JinyPoplatnikRodneCislo.Caption = "Jiný poplatník rodné číslo";
            this.JinyPoplatnikRodneCislo.AlwaysEditable = true;
            this.JinyPoplatnikRodneCislo.SetDataType(typeof(string));
            this.JinyPoplatnikRodneCislo.Enabled = false;
            this.JinyPoplatnikRodneCislo.DataSource = datasource2;
            this.JinyPoplatnikRodneCislo.FieldName = "RodneCislo";
            this.Add(this.JinyPoplatnikRodneCislo);

            this.JinyPoplatnikAdresaBydliste = new Torravio.Framework.Application.AXTextDataField(this, "jinyPoplatnikAdresaBydliste");
            this.JinyPoplatnikAdresaBydliste.Caption = "Jiný poplatník adresa bydliště";
            this.JinyPoplatnikAdresaBydliste.AlwaysEditable = true;
            this.JinyPoplatnikAdresaBydliste.SetDataType(typeof(string));
            this.JinyPoplatnikAdresaBydliste.Enabled = false;
            this.JinyPoplatnikAdresaBydliste.DataSource = datasource2;
            this.JinyPoplatnikAdresaBydliste.FieldName = "Adresa";
            this.Add(this.JinyPoplatnikAdresaBydliste);


            this.JinyPoplatnikUplatnujeZvyhodneni = new Torravio.Framework.Application.AXRadioEdit(this, "jinyPoplatnikUplatnujeZvyhodneni");
            this.JinyPoplatnikUplatnujeZvyhodneni.Caption = "Jiný poplatník uplatňuje zvýhodnění";
            this.JinyPoplatnikUplatnujeZvyhodneni.Items.Add("Ano");
            this.JinyPoplatnikUplatnujeZvyhodneni.Items.Add("Ne");
            this.JinyPoplatnikUplatnujeZvyhodneni.AlwaysEditable = true;
            this.JinyPoplatnikUplatnujeZvyhodneni.Enabled = false;
            this.JinyPoplatnikUplatnujeZvyhodneni.DataSource = datasource2;
            // Here SelectedIndex is assigned before the handler is attached, so the initial "no"
            // choice does not write into MujJinyPoplatnik.UplatnujeZvyhodneni. The same holds for
            // JinyPoplatnikZamestnani below.
            this.JinyPoplatnikUplatnujeZvyhodneni.SelectedIndex = 1;
            this.JinyPoplatnikUplatnujeZvyhodneni.SelectedIndexChanged += new System.EventHandler(this.JinyPoplatnikUplatnujeZvyhodneni_SelectedIndexChanged);
            this.Add(this.JinyPoplatnikUplatnujeZvyhodneni);


            this.JinyPoplatnikZamestnani = new Torravio.Framework.Application.AXRadioEdit(this, "jinyPoplatnikZamestnani");
            this.JinyPoplatnikZamestnani.Caption = "Jiný poplatník zaměstnání";
            this.JinyPoplatnikZamestnani.Items.Add("Ano");
            this.JinyPoplatnikZamestnani.Items.Add("Ne");
            this.JinyPoplatnikZamestnani.AlwaysEditable = true;
            this.JinyPoplatnikZamestnani.Enabled = false;
            this.JinyPoplatnikZamestnani.DataSource = datasource2;
            this.JinyPoplatnikZamestnani.SelectedIndex = 1;
            this.JinyPoplatnikZamestnani.SelectedIndexChanged += new System.EventHandler(this.JinyPoplatnikZamestnani_SelectedIndexChanged);
            this.Add(this.JinyPoplatnikZamestnani);

            this.JinyPoplatnikNazevPlatce = new Torravio.Framework.Application.AXTextDataField(this, "jinyPoplatnikNazevPlatce");
            this.JinyPoplatnikNazevPlatce.Caption = "Jiný poplatník název plátce";
            this.JinyPoplatnikNazevPlatce.AlwaysEditable = true;
            this.JinyPoplatnikNazevPlatce.SetDataType(typeof(string));
            this.JinyPoplatnikNazevPlatce.Enabled = false;
            this.JinyPoplatnikNazevPlatce.DataSource = datasource2;
            this.JinyPoplatnikNazevPlatce.FieldName = "NazevPlatce";
            this.Add(this.JinyPoplatnikNazevPlatce);

            this.JinyPoplatnikAdresaPlatce = new Torravio.Framework.Application.AXTextDataField(this, "jinyPoplatnikAdresaPlatce");
            this.JinyPoplatnikAdresaPlatce.Caption = "Jiný poplatník adresa plátce";
            this.JinyPoplatnikAdresaPlatce.AlwaysEditable = true;
            this.JinyPoplatnikAdresaPlatce.SetDataType(typeof(string));
            this.JinyPoplatnikAdresaPlatce.Enabled = false;
            this.JinyPoplatnikAdresaPlatce.DataSource = datasource2;
            this.JinyPoplatnikAdresaPlatce.FieldName = "AdresaPlatce";
            this.Add(this.JinyPoplatnikAdresaPlatce);


            this.PodpisUcineneNaObdobi = new Torravio.Framework.Application.AXTextDataField(this, "podpisUcineneNaObdobi");
            this.PodpisUcineneNaObdobi.Caption = "Podpis učiněné na období";
            this.PodpisUcineneNaObdobi.AlwaysEditable = true;
            this.PodpisUcineneNaObdobi.SetDataType(typeof(string));
            this.PodpisUcineneNaObdobi.Enabled = false;
            this.PodpisUcineneNaObdobi.DataSource = datasource;
            this.PodpisUcineneNaObdobi.FieldName = "PodpisNaObdobiUcinene";
            this.Add(this.PodpisUcineneNaObdobi);

            this.PodpisUcineneDodatecne = new Torravio.Framework.Application.AXTextDataField(this, "podpisUcineneDodatecne");
            this.PodpisUcineneDodatecne.Caption = "Podpis učiněné dodatečně";
            this.PodpisUcineneDodatecne.AlwaysEditable = true;
            this.PodpisUcineneDodatecne.SetDataType(typeof(string));
            this.PodpisUcineneDodatecne.Enabled = false;
            this.PodpisUcineneDodatecne.DataSource = datasource;
            this.PodpisUcineneDodatecne.FieldName = "PodpisDodatecneUcinene";
            this.Add(this.PodpisUcineneDodatecne);


            this.PodpisOvereniNaObdobi = new Torravio.Framework.Application.AXTextDataField(this, "podpisOvereniNaObdobi");
            this.PodpisOvereniNaObdobi.Caption = "Podpis ověření na období";
            this.PodpisOvereniNaObdobi.AlwaysEditable = true;
            this.PodpisOvereniNaObdobi.SetDataType(typeof(string));
            this.PodpisOvereniNaObdobi.Enabled = false;
            this.PodpisOvereniNaObdobi.DataSource = datasource;
            this.PodpisOvereniNaObdobi.FieldName = "PodpisNaObdobiOvereni";
            this.Add(this.PodpisOvereniNaObdobi);


            this.PodpisOvereniDodatecne = new Torravio.Framework.Application.AXTextDataField(this, "podpisOvereniDodatecne");
            this.PodpisOvereniDodatecne.Caption = "Podpis ověření dodatečné";
            this.PodpisOvereniDodatecne.AlwaysEditable = true;
            this.PodpisOvereniDodatecne.SetDataType(typeof(string));
            this.PodpisOvereniDodatecne.Enabled = false;
            this.PodpisOvereniDodatecne.DataSource = datasource;
            this.PodpisOvereniDodatecne.FieldName = "PodpisDodatecneOvereni";
            this.Add(this.PodpisOvereniDodatecne);


            this.TabulkaDruhZmeny = new Torravio.Framework.Application.AXViewerControl(this, "TabulkaDruhZmeny");
            this.TabulkaDruhZmeny.Caption = "Změny pro uvedené zdaňovací období";
            this.TabulkaDruhZmeny.Enabled = false;
            this.Add(this.TabulkaDruhZmeny);

            this.TabulkaDetiZmena = new Torravio.Framework.Application.AXViewerControl(this, "TabulkaDetiZmena");
            this.TabulkaDetiZmena.Caption = "Změny u dětí";
            this.TabulkaDetiZmena.Enabled = false;
            this.Add(this.TabulkaDetiZmena);
        }

        /// <summary>
        /// Set by ZamestnanecHledacek_DataChanged to the chosen employee's OsobniCislo, or 0 when
        /// the lookup is cleared.
        /// </summary>
        public int ZamestnanecCislo = 0;
        public bool GenerujZapoctovyList = false;
        public bool GenerujPrumernePrijmy = false;

        /// <summary>
        /// A new year makes any loaded rows stale. This clears Data, sets the base flag
        /// VynutitVyber, disables the PDF buttons and lets the base react through PriZmeneVarianty,
        /// so exports wait for a fresh selection.
        /// </summary>
        private void ControlRok_DataChanged(object sender, EventArgs e)
        {
            Data = null;
            VynutitVyber = true;
            NastavDostupnostElektronickychAkci(false);
            PriZmeneVarianty();
        }

        /// <summary>
        /// Controls may be null if this runs before Init has created them, so each button is
        /// checked separately.
        /// </summary>
        void NastavDostupnostElektronickychAkci(bool povoleno)
        {
            if (ExportovatEditovatelnePdf != null)
                ExportovatEditovatelnePdf.Enabled = povoleno;
            if (OdeslatFormularEmailem != null)
                OdeslatFormularEmailem.Enabled = povoleno;
        }

        /// <summary>
        /// Gatekeeper for both PDF actions. It requires a non-empty Data list and requires that the
        /// base ZmenilSeContextVyberuDat reports no change since the selection. On failure it also
        /// disables the buttons and asks the user to press Vybrat, so the caller only needs to
        /// return.
        /// </summary>
        bool JsouDataPripravenaProElektronickouAkci()
        {
            bool pripravenaData = Data != null && Data.Count > 0 && !ZmenilSeContextVyberuDat();
            if (!pripravenaData)
            {
                NastavDostupnostElektronickychAkci(false);
                SupervisorKlasikCore.ShowDialogMessage("Před exportem nebo odesláním formuláře nejprve stiskněte Vybrat.", "", AXDialogButtons.Ok, AXDialogIcons.Information);
            }
            return pripravenaData;
        }

        /// <summary>
        /// Appends a layout suffix to the variant name before the base resolves the report. For
        /// example, "Prohlášení k dani" with year 2024 becomes "Prohlášení k dani_v27", and with
        /// 2023 it becomes "_v26". The student discount box is enabled only for the older layout.
        /// If ControlRok holds no int, the suffix is just "_".
        /// </summary>
        public override string DejNazevReportuvarianty(string varianta)
        {
            string rok = string.Empty;
            if (ControlRok.Data is int tehdy)
            {
                if (tehdy <= 2023) 
                {
                    rok = "v26";
                    SlevaNaStudenta.Enabled = true;
                }
                else
                {
                    rok = "v27";
                    SlevaNaStudenta.Enabled = false;
                }
            }

            varianta = varianta + "_" + rok;
            return base.DejNazevReportuvarianty(varianta);
        }
        /// <summary>
        /// Stores the employer answer for the other taxpayer as the strings "ANO" or "NE". Any
        /// other index, such as -1 after a reset, leaves the value unchanged.
        /// </summary>
        private void JinyPoplatnikZamestnani_SelectedIndexChanged(object sender, EventArgs e)
        {
            if (VybranyZamestnanec != null)
            {
                if (JinyPoplatnikZamestnani.SelectedIndex == 0)
                {
                    VybranyZamestnanec.MujJinyPoplatnik.Zamestnani = "ANO";
                }
                else if (JinyPoplatnikZamestnani.SelectedIndex == 1)
                {
                    VybranyZamestnanec.MujJinyPoplatnik.Zamestnani = "NE";
                }
            }
        }
        
        /// <summary>
        /// Same mapping as the employer choice: index 0 gives "ANO" and index 1 gives "NE". No
        /// write happens when no employee is bound, which is the case right after ClearGUI.
        /// </summary>
        private void JinyPoplatnikUplatnujeZvyhodneni_SelectedIndexChanged(object sender, EventArgs e)
        {
           
            if (VybranyZamestnanec != null)
            {
                if (JinyPoplatnikUplatnujeZvyhodneni.SelectedIndex == 0)
                {
                    VybranyZamestnanec.MujJinyPoplatnik.UplatnujeZvyhodneni = "ANO";
                }
                else if(JinyPoplatnikUplatnujeZvyhodneni.SelectedIndex == 1)
                {
                    VybranyZamestnanec.MujJinyPoplatnik.UplatnujeZvyhodneni = "NE";
                }
            }
        }


        /// <summary>
        /// Keeps the other-taxpayer fields enabled only while "yes" is selected, and mirrors the
        /// choice into VybranyZamestnanec.JinyPoplatnik.
        /// </summary>
        private void JinyPoplatnik_SelectedIndexChanged(object sender, EventArgs e)
        {
           
            bool JinyPoplatnikSelected = false;

           
            // A reset to -1 is turned back into a real choice, taken from the bound employee's
            // flag or "no" when none is bound. Later code reads SelectedIndex.Value, so the index
            // must not stay empty.
            if (JinyPoplatnik.SelectedIndex == -1)
            {
                if (VybranyZamestnanec != null)
                {
                    JinyPoplatnikSelected = VybranyZamestnanec.JinyPoplatnik;
                    JinyPoplatnik.SelectedIndex = JinyPoplatnikSelected ? 0 : 1;
                }
                else 
                {
                     JinyPoplatnik.SelectedIndex = 1;
                }
            }
            else
            {
                JinyPoplatnikSelected = JinyPoplatnik.SelectedIndex.Value == 0;
            }

            if (JinyPoplatnikAdresaBydliste != null)
            {
                JinyPoplatnikAdresaBydliste.Enabled = JinyPoplatnikSelected;
            }
            if (JinyPoplatnikAdresaPlatce != null)
            {
                JinyPoplatnikAdresaPlatce.Enabled = JinyPoplatnikSelected;
            }
            if (JinyPoplatnikJmeno != null)
            {
                JinyPoplatnikJmeno.Enabled = JinyPoplatnikSelected;
            }
            if (JinyPoplatnikPrijmeni != null)
            {
                JinyPoplatnikPrijmeni.Enabled = JinyPoplatnikSelected;
            }
            if (JinyPoplatnikRodneCislo != null)
            {
                JinyPoplatnikRodneCislo.Enabled = JinyPoplatnikSelected;
            }
            if (JinyPoplatnikUplatnujeZvyhodneni != null)
            {
                JinyPoplatnikUplatnujeZvyhodneni.Enabled = JinyPoplatnikSelected;
            }
            if (JinyPoplatnikZamestnani != null)
            {
                JinyPoplatnikZamestnani.Enabled = JinyPoplatnikSelected;
            }
            if (JinyPoplatnikNazevPlatce != null)
            {
                JinyPoplatnikNazevPlatce.Enabled = JinyPoplatnikSelected;
            }

            // Written back last so that the stored flag matches the index as finally resolved
            // above, including the restored value after a -1 reset.
            if (this.VybranyZamestnanec != null)
            {
                this.VybranyZamestnanec.JinyPoplatnik = JinyPoplatnik.SelectedIndex.Value == 0;
            }
        }

        private void NazevPlatceDane_DataChanged(object sender, EventArgs e)
        {
            VybranyZamestnanec.NazevPlatceDane = NazevPlatceDane.Data.ToString();
        }

        /// <summary>
        /// Copies the check box into the bound employee, if any, and then refreshes which
        /// non-resident detail fields can be edited.
        /// </summary>
        private void DanovyNerezident_DataChanged(object sender, EventArgs e)
        {
            if (VybranyZamestnanec != null)
            {
                VybranyZamestnanec.DanovyNerezident = DanovyNerezident.Checked;
            }
             
            UpdateGUI();
        }

        private void DodatecneProhlaseni_DataChanged(object sender, EventArgs e)
        {
            //nastaveno v datasetu
        }

        void UpdateGUI()
        {
            DanovyNerezidentDatumNarozeni.Enabled = DanovyNerezident.Checked;
            DanovyNerezidentTypDokladu.Enabled =  DanovyNerezident.Checked;
            DanovyNerezidentCisloDokladu.Enabled =  DanovyNerezident.Checked;
            DanovyNerezidentStatVydal.Enabled =  DanovyNerezident.Checked;
            DanovyNerezidentIdentifikace.Enabled = DanovyNerezident.Checked;
            DanovyNerezidentStat.Enabled = DanovyNerezident.Checked;
        }

        /// <summary>
        /// Resets every control to the state before any selection. VybranyZamestnanec is set to
        /// null first, so the index changes below do not write into the previous employee. Setting
        /// JinyPoplatnik to 1 runs its handler, which disables the name, surname, birth number and
        /// the other spouse fields that are not disabled explicitly here. SlevaNaStudenta is left
        /// alone, because DejNazevReportuvarianty drives its Enabled state.
        /// </summary>
        void ClearGUI()
        {
            VybranyZamestnanec = null;
            this.ControlRok.Enabled = true;//tohle se zobrazuje vždy v setupu formulare.
           

            DanovyNerezident.Enabled = false;
            DanovyNerezident.Checked = false;

            this.TabulkaDeti.Enabled = false;
            DruhUplatnovaneSlevy.Enabled = false;

            JinyPoplatnik.Enabled = false;
            JinyPoplatnik.SelectedIndex = 1;
            JinyPoplatnik.Update();

            NazevPlatceDane.Enabled = false;

            AdresaPlatceDane.Enabled = false;

            Prijmeni.Enabled = false;

            Jmeno.Enabled = false;

            RodneCislo.Enabled = false;


            DodatecneProhlaseni.Enabled = false;

            ZaObdobi.Enabled = false;

            NazevPlatceDane.Enabled = false;

            AdresaPlatceDane.Enabled = false;

            ZakladniSleva.Enabled = false;

            ZakladniInvalidita.Enabled = false;

            RozsirenaInvalidita.Enabled = false;

            SlevaZTP.Enabled = false;

            PodpisOvereniDodatecne.Enabled = false;
            PodpisOvereniDodatecne.Data = null;
            PodpisOvereniDodatecne.Update();

            PodpisOvereniNaObdobi.Enabled = false;
            PodpisOvereniNaObdobi.Data = null;
            PodpisOvereniNaObdobi.Update();

            PodpisUcineneDodatecne.Enabled = false;
            PodpisUcineneDodatecne.Data = null;
            PodpisUcineneDodatecne.Update();     
            
            PodpisUcineneNaObdobi.Enabled = false;
            PodpisUcineneNaObdobi.Data = null;
            PodpisUcineneNaObdobi.Update();

            TabulkaDetiZmena.Enabled = false;
            TabulkaDetiZmena.Data = null;
            TabulkaDetiZmena.Update();

            TabulkaDruhZmeny.Enabled = false;
            TabulkaDruhZmeny.Data = null;
            TabulkaDruhZmeny.Update();

            
            JinyPoplatnik.SelectedIndex = 1;


            JinyPoplatnikJmeno.Data = null;
            JinyPoplatnikJmeno.Update();

            JinyPoplatnikPrijmeni.Data = null;
            JinyPoplatnikPrijmeni.Update();

            JinyPoplatnikAdresaBydliste.Data = null;
            JinyPoplatnikAdresaBydliste.Update();

            JinyPoplatnikRodneCislo.Data = null;
            JinyPoplatnikRodneCislo.Update();

            JinyPoplatnikNazevPlatce.Enabled = false;
            JinyPoplatnikNazevPlatce.Data = null;
            JinyPoplatnikNazevPlatce.Update();

            JinyPoplatnikAdresaPlatce.Enabled = false;
            JinyPoplatnikAdresaPlatce.Data = null;
            JinyPoplatnikAdresaPlatce.Update();

            JinyPoplatnikUplatnujeZvyhodneni.SelectedIndex = 1;
            JinyPoplatnikUplatnujeZvyhodneni.Update();

            JinyPoplatnikZamestnani.SelectedIndex = 1;
            JinyPoplatnikZamestnani.Update();


            DanovyNerezidentDatumNarozeni.Data = null;
            DanovyNerezidentDatumNarozeni.Update();

            DanovyNerezidentTypDokladu.Data = null;
            DanovyNerezidentTypDokladu.Update();

            DanovyNerezidentCisloDokladu.Data = null;
            DanovyNerezidentCisloDokladu.Update();

            DanovyNerezidentStatVydal.Data = null;
            DanovyNerezidentStatVydal.Update();

            DanovyNerezidentIdentifikace.Data = null;
            DanovyNerezidentIdentifikace.Update();

            DanovyNerezidentStat.Data = null;
            DanovyNerezidentStat.Update();

            // Index -1 clears the radio selection. DruhUplatnovaneSlevy_SelectedIndexChanged
            // ignores negative indexes, so it does not touch the now-null employee.
            DruhUplatnovaneSlevy.SelectedIndex = -1;
            DruhUplatnovaneSlevy.Update();
             
            Prijmeni.Data = null;
            Prijmeni.Update();

            Jmeno.Data = null;
            Jmeno.Update();

            RodneCislo.Data = null;
            RodneCislo.Update();

            Adresa.Data = null;
            Adresa.Update();

            TabulkaDeti.Data = null;
            TabulkaDeti.Update();
            TabulkaDeti.Enabled = false;
        }

        private void ZamestnanecHledacek_CustomCriteria(object sender, CustomCriteriaEventArgs e)
        {
        }

        /// <summary>
        /// Any change of employee invalidates everything shown, so the controls are cleared before
        /// ZamestnanecCislo is updated. A cleared lookup gives 0.
        /// </summary>
        private void ZamestnanecHledacek_DataChanged(object sender, System.EventArgs e)
        {
            ClearGUI();
            Zamestnanec zam = ZamestnanecHledacek.Data as Zamestnanec;
            if (zam != null)
            {
                ZamestnanecCislo = zam.OsobniCislo;
            }
            else
            {
                ZamestnanecCislo = 0;
            }
        }


        /// <summary>
        /// Maps the radio index to a 1-based discount type: the first item gives TypSlevy 1 and
        /// "Sleva na studenta" gives 5. Negative indexes come from resets and are skipped.
        /// </summary>
        private void DruhUplatnovaneSlevy_SelectedIndexChanged(object sender, EventArgs e)
        {
            if (DruhUplatnovaneSlevy.SelectedIndex >= 0)
            {
                VybranyZamestnanec.TypSlevy = DruhUplatnovaneSlevy.SelectedIndex.Value + 1;
            }
        }


        /// <summary>
        /// Writes one editable PDF per employee into a folder the user picks. The data goes through
        /// PripravDataProInteraktivniFormular, so the discounts come from the database and not from
        /// the on-screen check boxes.
        /// </summary>
        private void ExportovatEditovatelnePdf_Clicked(object sender, EventArgs e)
        {
            try
            {
                if (!JsouDataPripravenaProElektronickouAkci()) return;

                IList data = PripravDataProInteraktivniFormular(Data);
                List<MujZamestnanec> zamestnanci = data.Cast<MujZamestnanec>()
                    .GroupBy(x => x.Cislo)
                    .Select(x => x.First())
                    .ToList();

                using (FolderBrowserDialog FBD = new())
                {
                    FBD.Description = "Vyberte adresář pro uložení editovatelných PDF";
                    if (FBD.ShowDialog() != DialogResult.OK) return;

                    int pocet = 0;
                    foreach (MujZamestnanec zamestnanec in zamestnanci)
                    {
                        // PripravDataProInteraktivniFormular already keeps one record per Cislo,
                        // so this normally yields a single item. The report is still built from a
                        // list as DejReport expects.
                        List<MujZamestnanec> polozky = data.Cast<MujZamestnanec>().Where(x => x.Cislo == zamestnanec.Cislo).ToList();
                        AXReport report = DejReport(polozky);
                        if (report == null) continue;
                        // A report with no editable field is skipped and not counted, which is why
                        // the final message can report fewer files than employees.
                        if (PovolEditovatelnaPole(report, zamestnanec) == 0) continue;

                        // The file is named from employee number and year, for example
                        // Prohlaseni_k_dani_1234_2024.pdf. An existing file with that name is
                        // overwritten by the export.
                        string cesta = System.IO.Path.Combine(FBD.SelectedPath, $"Prohlaseni_k_dani_{zamestnanec.Cislo}_{ControlRok.Data}.pdf");
                        report.ExportOptions.Pdf.ExportEditingFieldsToAcroForms = true;
                        report.ExportToPdf(cesta);
                        // The export writes placeholder text fields. This step reopens the same
                        // file and turns them into real check boxes and adds the fixed
                        // non-resident fields, so it must run after ExportToPdf.
                        PrevedDocasnaPdfPoleNaCheckboxy(cesta, zamestnanec);
                        pocet++;
                    }

                    // The warning icon is shown whenever at least one employee produced no file,
                    // for example 3 of 4.
                    SupervisorKlasikCore.ShowDialogMessage($"Vytvořeno editovatelných PDF: {pocet} z {zamestnanci.Count}.", "", AXDialogButtons.Ok, pocet == zamestnanci.Count ? AXDialogIcons.Information : AXDialogIcons.Warning);
                }
            }
            catch (Exception ex)
            {
                SupervisorKlasikCore.ShowException(ex);
            }
        }

        /// <summary>
        /// Sends each employee the form as a PIN-encrypted PDF attachment. Employees without an
        /// e-mail or PIN, or whose report yields nothing editable, are listed in the closing
        /// message instead of stopping the run. The event handler is async void, so every failure
        /// must be caught here.
        /// </summary>
        private async void OdeslatFormularEmailem_Clicked(object sender, EventArgs e)
        {
            try
            {
                if (!JsouDataPripravenaProElektronickouAkci()) return;

                IList data = PripravDataProInteraktivniFormular(Data);
                // The sender address comes from the setting used for payslip e-mails. Without it
                // nothing is sent at all.
                string odesilatel = SupervisorKlasikCore.Nastaveni.EmailProOdeslaniVP;
                if (string.IsNullOrWhiteSpace(odesilatel))
                {
                    SupervisorKlasikCore.ShowDialogMessage("Není nastaven e-mail odesílatele pro rozesílání výplatních lístků.", "", AXDialogButtons.Ok, AXDialogIcons.Exclamation);
                    return;
                }

                List<MujZamestnanec> zamestnanci = data.Cast<MujZamestnanec>()
                    .GroupBy(x => x.Cislo)
                    .Select(x => x.First())
                    .ToList();

                System.Text.StringBuilder neodeslano = new System.Text.StringBuilder();
                int odeslano = 0;
                int rok = Convert.ToInt32(ControlRok.Data);

                SupervisorKlasikCore.ShowWaitWindow("Odesílám formuláře...");
                for (int i = 0; i < zamestnanci.Count; i++)
                {
                    MujZamestnanec zamestnanec = zamestnanci[i];
                    SupervisorKlasikCore.ShowWaitWindow($"Odesílám formulář {i + 1}/{zamestnanci.Count} {zamestnanec.Prijmeni}...");

                    string pin;
                    using (var Session = SupervisorKlasikCore.GetSession())
                    {
                        // The PIN is read from the employee's Subjekt in a short-lived session. A
                        // missing Subjekt gives a null PIN, and that employee is then skipped.
                        pin = Session.GetObjectByKey<Subjekt>(zamestnanec.OidSubjektu)?.Pin;
                    }

                    if (string.IsNullOrWhiteSpace(zamestnanec.Email) || string.IsNullOrWhiteSpace(pin))
                    {
                        // When both values are missing, only "chybí e-mail" is reported, because
                        // the e-mail check comes first.
                        string duvod = string.IsNullOrWhiteSpace(zamestnanec.Email) ? "chybí e-mail" : "chybí PIN";
                        neodeslano.AppendLine($"{zamestnanec.Jmeno} {zamestnanec.Prijmeni} - {duvod}");
                        continue;
                    }

                    // A unique temporary name keeps parallel or repeated runs from overwriting
                    // each other's files. The finally block below deletes the file even when a
                    // continue or an exception leaves the try block early.
                    string docasnySoubor = System.IO.Path.Combine(System.IO.Path.GetTempPath(), $"Prohlaseni_k_dani_{Guid.NewGuid():N}.pdf");
                    try
                    {
                        List<MujZamestnanec> polozky = data.Cast<MujZamestnanec>().Where(x => x.Cislo == zamestnanec.Cislo).ToList();
                        AXReport report = DejReport(polozky);
                        if (report == null || PovolEditovatelnaPole(report, zamestnanec) == 0)
                        {
                            neodeslano.AppendLine($"{zamestnanec.Jmeno} {zamestnanec.Prijmeni} - nepodařilo se vytvořit formulář");
                            continue;
                        }

                        report.ExportOptions.Pdf.ExportEditingFieldsToAcroForms = true;
                        report.ExportToPdf(docasnySoubor);
                        PrevedDocasnaPdfPoleNaCheckboxy(docasnySoubor, zamestnanec);

                        using (var processor = new DevExpress.Pdf.PdfDocumentProcessor())
                        using (var stream = new System.IO.MemoryStream())
                        {
                            processor.LoadDocument(docasnySoubor);
                            // The same PIN is used as both user and owner password with AES-256,
                            // so the recipient opens the file with their PIN.
                            var encryptionOptions = new DevExpress.Pdf.PdfEncryptionOptions
                            {
                                OwnerPasswordString = pin,
                                UserPasswordString = pin,
                                Algorithm = DevExpress.Pdf.PdfEncryptionAlgorithm.AES256
                            };
                            processor.SaveDocument(stream, new DevExpress.Pdf.PdfSaveOptions
                            {
                                EncryptionOptions = encryptionOptions
                            });
                            // The stream must be rewound after saving, or the attachment would be
                            // read from its end and come out empty.
                            stream.Position = 0;

                            string predmet = $"Prohlášení poplatníka daně pro rok {rok}";
                            string telo = $"Dobrý den,\n\r\n\rv příloze Vám zasíláme formulář Prohlášení poplatníka daně pro rok {rok}. PDF je chráněno Vaším PINem.";
                            string nazev = $"Prohlaseni_k_dani_{zamestnanec.Cislo}_{rok}.pdf";

                            // Each send is awaited before the next employee starts, so messages go
                            // out one by one and the counter and wait window stay in step.
                            await DatovyObjekt.OdesliEmailAsync(zamestnanec.Email, odesilatel, telo, predmet, nazev, stream);
                            odeslano++;
                        }
                    }
                    catch (Exception exEmail)
                    {
                        neodeslano.AppendLine($"{zamestnanec.Jmeno} {zamestnanec.Prijmeni} - {exEmail.Message}");
                    }
                    finally
                    {
                        if (System.IO.File.Exists(docasnySoubor))
                        {
                            System.IO.File.Delete(docasnySoubor);
                        }
                    }
                }

                string zprava = $"Odesláno formulářů: {odeslano} z {zamestnanci.Count}.";
                if (neodeslano.Length > 0)
                {
                    zprava += "\n\nNeodesláno:\n" + neodeslano.ToString();
                }

                SupervisorKlasikCore.ShowDialogMessage(zprava, "", AXDialogButtons.Ok, neodeslano.Length == 0 ? AXDialogIcons.Information : AXDialogIcons.Warning);
            }
            catch (Exception ex)
            {
                SupervisorKlasikCore.ShowException(ex);
            }
            finally
            {
                // Hides the wait window in every case, including an early return after the
                // readiness check, when no window had been shown.
                SupervisorKlasikCore.HideWaitForm();
            }
        }

        /// <summary>
        /// Keeps the first record per employee number as a copy, then sets discounts and children
        /// on those copies from the database for the selected year. The bound objects shown on
        /// screen are not modified.
        /// </summary>
        IList PripravDataProInteraktivniFormular(IList data)
        {
            int rok = Convert.ToInt32(ControlRok.Data);
            List<MujZamestnanec> zamestnanci = data.Cast<MujZamestnanec>()
                .GroupBy(x => x.Cislo)
                .Select(x => x.First().KopieProInteraktivniFormular())
                .ToList();

            NastavPosledniZnamyStavSlev(zamestnanci, rok);
            return zamestnanci;
        }

        /// <summary>
        /// Loads all discount records up to the given year for the listed employees in one query,
        /// grouped by employee number. For each employee it uses the selected year if it has any
        /// records; otherwise it uses the latest earlier year. For example, with records for 2021
        /// and 2023 and year 2024, the 2023 records apply. Employees with no record at or before
        /// the year keep all discounts off and no children.
        /// </summary>
        void NastavPosledniZnamyStavSlev(IEnumerable<MujZamestnanec> data, int rok)
        {
            List<MujZamestnanec> zamestnanci = data.ToList();
            List<int> cislaZamestnancu = zamestnanci.Select(x => x.Cislo).Distinct().ToList();
            Dictionary<int, List<ZamestnanecSlevaNaDani>> slevyPodleZamestnance = DatovyProstor.Session.Query<ZamestnanecSlevaNaDani>()
                .Where(x => cislaZamestnancu.Contains(x.Zamestnanec.OsobniCislo) && x.Rok <= rok)
                .ToList()
                .GroupBy(x => x.Zamestnanec.OsobniCislo)
                .ToDictionary(x => x.Key, x => x.ToList());

            foreach (MujZamestnanec zamestnanec in zamestnanci)
            {
                slevyPodleZamestnance.TryGetValue(zamestnanec.Cislo, out List<ZamestnanecSlevaNaDani> slevy);
                slevy = slevy ?? new List<ZamestnanecSlevaNaDani>();
                // The cast to int? makes Max return null on an empty sequence instead of throwing,
                // which is what signals that the employee has no usable year.
                int? rokSlev = slevy.Any(x => x.Rok == rok) ? rok : slevy.Where(x => x.Rok < rok).Select(x => (int?)x.Rok).Max();

                VynulujSlevy(zamestnanec);
                if (rokSlev != null)
                {
                    NastavSlevy(zamestnanec, slevy.Where(x => x.Rok == rokSlev.Value));
                }
            }
        }

        /// <summary>
        /// Clears every discount flag and replaces Deti with a new list. The list shared with the
        /// copied original is therefore left untouched.
        /// </summary>
        static void VynulujSlevy(MujZamestnanec zamestnanec)
        {
            zamestnanec.ZakladniSleva = false;
            zamestnanec.ZakladniInvalidita = false;
            zamestnanec.RozsirenaInvalidita = false;
            zamestnanec.SlevaZTP = false;
            zamestnanec.SlevaNaStudenta = false;
            zamestnanec.Deti = new List<Potomek>();
            zamestnanec.JsouDeti = false;
        }

        /// <summary>
        /// Codes "1", "4", "4a" and "4b" set their discount flags. Every code containing the
        /// character 3 adds a child, numbered by Radek in the order the records arrive. "3a" gives
        /// Poradi 1 and "3b" gives 2. Any other such code takes the next order after the highest so
        /// far, but at least 3. For example, 3a, 3b, 3c, 3c give Poradi 1, 2, 3, 4, and a lone 3c
        /// gives 3.
        /// </summary>
        static void NastavSlevy(MujZamestnanec zamestnanec, IEnumerable<ZamestnanecSlevaNaDani> slevy)
        {
            int maxTypSlevyNaDite = 0;
            foreach (ZamestnanecSlevaNaDani sleva in slevy)
            {
                string kod = sleva.DruhSlevy.Kod;
                if (kod == "1") zamestnanec.ZakladniSleva = true;
                else if (kod == "4") zamestnanec.ZakladniInvalidita = true;
                else if (kod == "4a") zamestnanec.RozsirenaInvalidita = true;
                else if (kod == "4b") zamestnanec.SlevaZTP = true;

                if (kod.Contains("3"))
                {
                    Potomek dite = new Potomek
                    {
                        Jmeno = sleva.Jmeno,
                        Prijmeni = sleva.Prijmeni,
                        RodneCislo = sleva.RodneCislo,
                        Radek = zamestnanec.Deti.Count + 1
                    };

                    if (kod == "3a")
                    {
                        maxTypSlevyNaDite = Math.Max(maxTypSlevyNaDite, 1);
                        dite.Poradi = 1;
                        dite.UplatnujiNarok = "1";
                    }
                    else if (kod == "3b")
                    {
                        maxTypSlevyNaDite = Math.Max(maxTypSlevyNaDite, 2);
                        dite.Poradi = 2;
                        dite.UplatnujiNarok = "2";
                    }
                    else
                    {
                        maxTypSlevyNaDite = maxTypSlevyNaDite < 2 ? 3 : maxTypSlevyNaDite + 1;
                        dite.Poradi = maxTypSlevyNaDite;
                        // Only "3x" stores "N" as the claim value. Every other code in this branch
                        // stores "3".
                        dite.UplatnujiNarok = kod == "3x" ? "N" : "3";
                    }

                    zamestnanec.Deti.Add(dite);
                }
            }

            zamestnanec.JsouDeti = zamestnanec.Deti.Count > 0;
        }

        /// <summary>
        /// Makes the report controls editable before PDF export and returns how many controls were
        /// made editable. Callers treat 0 as "nothing to fill in" and skip the employee. Logical
        /// options are turned into placeholders first, so their labels already carry a tag and an
        /// ID when this loop sees them.
        /// </summary>
        static int PovolEditovatelnaPole(AXReport report, MujZamestnanec zamestnanec)
        {
            PrevedLogickeVolbyNaCheckboxy(report, zamestnanec);

            int pocet = 0;

            //Text uvnitř políček
            foreach (XRLabel label in report.AllControls<XRLabel>())
            {
                if (object.Equals(label.Tag, "PdfCheckboxPlaceholder"))
                {
                    label.EditOptions.Enabled = true;
                    label.EditOptions.ReadOnly = false;
                    pocet++;
                    continue;
                }

                // A label becomes a form field if its Text binding names a property path, or if it
                // is an empty bordered box meant for handwriting. For example,
                // "[MujZamestnanec.Jmeno]" yields the ID Prohlaseni_MujZamestnanec_Jmeno, and an
                // unbound box named label12 yields Prohlaseni_VolnePole_label12.
                string binding = DejCestuVlastnosti(label.ExpressionBindings.FirstOrDefault(x => x.PropertyName == nameof(XRLabel.Text))?.Expression);
                bool menLabeloveOkraje = string.IsNullOrWhiteSpace(label.Text) && label.Borders != DevExpress.XtraPrinting.BorderSide.None;
                if (binding == null && !menLabeloveOkraje) continue;

                label.EditOptions.Enabled = true;
                label.EditOptions.ReadOnly = false;
                label.EditOptions.ID = "Prohlaseni_" + (binding == null ? "VolnePole_" + label.Name : binding.Replace('.', '_'));
                pocet++;
            }

            //Checkboxy (všechny v reportu)
            foreach (XRCheckBox checkBox in report.AllControls<XRCheckBox>())
            {
                string binding = DejCestuVlastnosti(checkBox.ExpressionBindings.FirstOrDefault(x => x.PropertyName == nameof(XRCheckBox.CheckBoxState) || x.PropertyName == nameof(XRCheckBox.CheckState))?.Expression);
                checkBox.EditOptions.Enabled = true;
                checkBox.EditOptions.ReadOnly = false;
                if (string.IsNullOrEmpty(checkBox.EditOptions.ID))
                {
                    checkBox.EditOptions.ID = "Prohlaseni_" + (binding == null ? "Volba_" + checkBox.Name : binding.Replace('.', '_'));
                }
                pocet++;
            }

            return pocet;
        }

        /// <summary>
        /// Turns yes/no report labels into editable placeholders that the PDF step later replaces
        /// with real check boxes. Square-ish shapes and panels without a placeholder are also
        /// covered with new empty placeholder labels. The dictionary is case-insensitive, but its
        /// values are not used here; the checked state is applied later by matching the field name.
        /// </summary>
        static void PrevedLogickeVolbyNaCheckboxy(AXReport report, MujZamestnanec zamestnanec)
        {
            Dictionary<string, bool> checkboxy = new Dictionary<string, bool>(StringComparer.OrdinalIgnoreCase)
            {
                ["DanovyNerezident"] = zamestnanec.DanovyNerezident,
                ["ZakladniSleva"] = zamestnanec.ZakladniSleva,
                ["ZakladniInvalidita"] = zamestnanec.ZakladniInvalidita,
                ["RozsirenaInvalidita"] = zamestnanec.RozsirenaInvalidita,
                ["SlevaZTP"] = zamestnanec.SlevaZTP,
                ["SlevaNaStudenta"] = zamestnanec.SlevaNaStudenta
            };

            List<XRControl> viditelneCheckboxy = new List<XRControl>();
            // The label loop works on a snapshot list, and so do the shape and panel loops. The
            // later loops add new labels to the report while walking its controls.
            foreach (XRLabel label in report.AllControls<XRLabel>().ToList())
            {
                string binding = DejCestuVlastnosti(label.ExpressionBindings.FirstOrDefault(x => x.PropertyName == nameof(XRLabel.Text))?.Expression);

                if (string.Equals(binding?.Split('.').Last(), nameof(MujZamestnanec.DodatecneProhlaseni), StringComparison.OrdinalIgnoreCase))
                {
                    ExpressionBinding klicBinding = label.ExpressionBindings.FirstOrDefault(x => x.PropertyName == nameof(XRLabel.Text));
                    if (klicBinding != null) label.ExpressionBindings.Remove(klicBinding);
                    // The additional-declaration label gets the fixed text "X" and a plain
                    // text-field ID. Because the ID has no Prohlaseni_Checkbox_ prefix, the PDF
                    // step leaves it a text field.
                    label.Text = "X";
                    label.EditOptions.Enabled = true;
                    label.EditOptions.ReadOnly = false;
                    label.EditOptions.ID = "Prohlaseni_DodatecneProhlaseni";
                }
                else if (string.Equals(binding?.Split('.').Last(), nameof(MujZamestnanec.JsouDeti), StringComparison.OrdinalIgnoreCase))
                {
                    ExpressionBinding klicBinding = label.ExpressionBindings.FirstOrDefault(x => x.PropertyName == nameof(XRLabel.Text));
                    if (klicBinding != null) label.ExpressionBindings.Remove(klicBinding);
                    // The child-relief label shows "X" only when the employee has children, and
                    // stays an editable text field with its own ID.
                    label.Text = zamestnanec.JsouDeti ? "X" : string.Empty;
                    label.EditOptions.Enabled = true;
                    label.EditOptions.ReadOnly = false;
                    label.EditOptions.ID = "Prohlaseni_DanoveZvyhodneni";
                }
                else if (binding != null && checkboxy.TryGetValue(binding.Split('.').Last(), out bool hodnota))
                {
                    ExpressionBinding klicBinding = label.ExpressionBindings.FirstOrDefault(x => x.PropertyName == nameof(XRLabel.Text));
                    if (klicBinding != null) label.ExpressionBindings.Remove(klicBinding);
                    label.Text = string.Empty;
                    // The tag marks this label as a placeholder, so PovolEditovatelnaPole enables
                    // it without rebuilding its ID. The ID keeps the bound property name at its
                    // end, for example Prohlaseni_Checkbox_MujZamestnanec_SlevaZTP, and the PDF
                    // step uses that name to decide the checked state.
                    label.Tag = "PdfCheckboxPlaceholder";
                    label.EditOptions.Enabled = true;
                    label.EditOptions.ReadOnly = false;
                    label.EditOptions.ID = "Prohlaseni_Checkbox_" + binding.Replace('.', '_');
                    viditelneCheckboxy.Add(label);
                }
            }

            int volbaIndex = 0;

            foreach (XRShape shape in report.AllControls<XRShape>().ToList())
            {
                // Only shapes 15 to 80 units wide and 10 to 40 high count as tick boxes. A shape
                // already overlapped by a placeholder in the same band is skipped, so no box gets
                // two fields.
                bool jeCtverec = shape.WidthF >= 15 && shape.WidthF <= 80 && shape.HeightF >= 10 && shape.HeightF <= 40;
                bool volbaExistuje = viditelneCheckboxy.Any(x => x.Band == shape.Band && x.BoundsF.IntersectsWith(shape.BoundsF));
                if (!jeCtverec || volbaExistuje) continue;

                XRLabel volba = new XRLabel
                {
                    Name = "PdfCheckboxVolba_" + volbaIndex,
                    BoundsF = DejBoundsCheckboxu(shape),
                    Text = string.Empty,
                    TextAlignment = DevExpress.XtraPrinting.TextAlignment.MiddleCenter
                };
                volba.Tag = "PdfCheckboxPlaceholder";
                volba.EditOptions.Enabled = true;
                volba.EditOptions.ReadOnly = false;
                // volbaIndex is shared by the shape loop and the panel loop, so every added
                // placeholder has a distinct name and ID. These IDs contain no property name, so
                // the PDF step creates them unchecked.
                volba.EditOptions.ID = "Prohlaseni_Checkbox_Volba_" + volbaIndex;
                shape.Parent.Controls.Add(volba);
                // Brought to front so the placeholder lies above the drawn box and gets the click
                // in the exported PDF.
                volba.BringToFront();
                volbaIndex++;
            }

            foreach (XRPanel panel in report.AllControls<XRPanel>().ToList())
            {
                bool jeCtverec = panel.WidthF >= 15 && panel.WidthF <= 80 && panel.HeightF >= 10 && panel.HeightF <= 40;
                bool volbaExistuje = viditelneCheckboxy.Any(x => x.Band == panel.Band && x.BoundsF.IntersectsWith(panel.BoundsF));
                if (!jeCtverec || volbaExistuje) continue;

                XRLabel volba = new XRLabel
                {
                    Name = "PdfCheckboxVolba_" + volbaIndex,
                    BoundsF = DejBoundsCheckboxu(panel),
                    Text = string.Empty,
                    TextAlignment = DevExpress.XtraPrinting.TextAlignment.MiddleCenter
                };
                volba.Tag = "PdfCheckboxPlaceholder";
                volba.EditOptions.Enabled = true;
                volba.EditOptions.ReadOnly = false;
                volba.EditOptions.ID = "Prohlaseni_Checkbox_Volba_" + volbaIndex;
                panel.Parent.Controls.Add(volba);
                volba.BringToFront();
                volbaIndex++;
            }
        }

        /// <summary>
        /// Post-processes an exported PDF in place. It resizes the fonts of text fields, then
        /// replaces every Prohlaseni_Checkbox_ field with a circular check box at the same page and
        /// rectangle, checked from the employee's flags. It adds a yes/no radio group on page 2
        /// when that page exists, plus five text fields on page 1, and saves back over the same
        /// file.
        /// </summary>
        static void PrevedDocasnaPdfPoleNaCheckboxy(string soubor, MujZamestnanec zamestnanec)
        {
            Dictionary<string, bool> checkboxy = new Dictionary<string, bool>(StringComparer.OrdinalIgnoreCase)
            {
                ["DodatecneProhlaseni"] = zamestnanec.DodatecneProhlaseni,
                ["DanovyNerezident"] = zamestnanec.DanovyNerezident,
                ["ZakladniSleva"] = zamestnanec.ZakladniSleva,
                ["ZakladniInvalidita"] = zamestnanec.ZakladniInvalidita,
                ["RozsirenaInvalidita"] = zamestnanec.RozsirenaInvalidita,
                ["SlevaZTP"] = zamestnanec.SlevaZTP,
                ["SlevaNaStudenta"] = zamestnanec.SlevaNaStudenta
            };

            using (var processor = new DevExpress.Pdf.PdfDocumentProcessor())
            {
                processor.LoadDocument(soubor);

                foreach (DevExpress.Pdf.PdfFormFieldFacade field in processor.DocumentFacade.AcroForm.GetFields())
                {
                    if (field.Type != DevExpress.Pdf.PdfFormFieldType.Text) continue;
                    foreach (DevExpress.Pdf.PdfWidgetFacade widget in field)
                    {
                        double vyska = widget.Rectangle.Top - widget.Rectangle.Bottom;
                        // Font size is 72 % of the widget height, clamped to 6..11. For example, a
                        // height of 12 gives 8.64, a height of 20 gives 11 and a height of 5 gives
                        // 6.
                        widget.FontSize = Math.Max(6, Math.Min(11, vyska * 0.72));
                    }
                }

                // The names, pages and rectangles are collected into a list first because the loop
                // below removes those fields from the document.
                var checkboxyPodleNazvu = processor.DocumentFacade.AcroForm.GetFields()
                    .Where(x => x.FullName.StartsWith("Prohlaseni_Checkbox_", StringComparison.OrdinalIgnoreCase))
                    .SelectMany(x => x.Select(widget => new { Nazev = x.FullName, widget.PageNumber, widget.Rectangle }))
                    .ToList();

                List<DevExpress.Pdf.PdfAcroFormField> pridanaPdfPole = new List<DevExpress.Pdf.PdfAcroFormField>();

                foreach (var pole in checkboxyPodleNazvu)
                {
                    processor.RemoveFormField(pole.Nazev);
                    // A field matches a flag when its name contains "_Flag_" or ends with "_Flag".
                    // For example, Prohlaseni_Checkbox_MujZamestnanec_ZakladniSleva is checked
                    // exactly when ZakladniSleva is true. Volba_n fields match nothing and stay
                    // unchecked.
                    string klic = checkboxy.Keys.FirstOrDefault(x => pole.Nazev.IndexOf("_" + x + "_", StringComparison.OrdinalIgnoreCase) >= 0 || pole.Nazev.EndsWith("_" + x, StringComparison.OrdinalIgnoreCase));
                    DevExpress.Pdf.PdfAcroFormCheckBoxField checkbox = new DevExpress.Pdf.PdfAcroFormCheckBoxField(pole.Nazev, pole.PageNumber, pole.Rectangle)
                    {
                        IsChecked = klic != null && checkboxy.TryGetValue(klic, out bool zaskrtnuto) && zaskrtnuto,
                        ButtonStyle = DevExpress.Pdf.PdfAcroFormButtonStyle.Circle
                    };
                    checkbox.ReadOnly = false;
                    checkbox.Appearance.BorderAppearance = new DevExpress.Pdf.PdfAcroFormBorderAppearance
                    {
                        Color = new DevExpress.Pdf.PdfRGBColor(0, 0, 0),
                        Width = 0
                    };
                    pridanaPdfPole.Add(checkbox);
                }

                if (processor.Document.Pages.Count >= 2)
                {
                    DevExpress.Pdf.PdfAcroFormRadioGroupField spolecnaDomacnost = new DevExpress.Pdf.PdfAcroFormRadioGroupField("Prohlaseni_SpolecnaDomacnost", 2)
                    {
                        ButtonStyle = DevExpress.Pdf.PdfAcroFormButtonStyle.Circle
                    };
                    spolecnaDomacnost.ReadOnly = false;
                    spolecnaDomacnost.AddButton("ANO", new DevExpress.Pdf.PdfRectangle(420.71, 749.58, 439.77, 756.29), null);
                    spolecnaDomacnost.AddButton("NE", new DevExpress.Pdf.PdfRectangle(461.34, 749.58, 480.40, 756.29), null);
                    // Index 1 is the "NE" button, so the radio group starts on "no".
                    spolecnaDomacnost.SelectedIndex = 1;
                    spolecnaDomacnost.Appearance.BorderAppearance = new DevExpress.Pdf.PdfAcroFormBorderAppearance
                    {
                        Color = new DevExpress.Pdf.PdfRGBColor(0, 0, 0),
                        Width = 0
                    };
                    pridanaPdfPole.Add(spolecnaDomacnost);
                }

                // The non-resident fields are always added on page 1 at fixed rectangles, filled
                // from the employee. The birth date is formatted as day.month.year, for example
                // 05.03.1990, and a missing date gives an empty field.
                pridanaPdfPole.Add(VytvorPdfTextovePole("Prohlaseni_DatumNarozeni", new DevExpress.Pdf.PdfRectangle(239.67, 635.04, 554.87, 647.04), zamestnanec.DatumNarozeni?.ToString("dd.MM.yyyy")));
                pridanaPdfPole.Add(VytvorPdfTextovePole("Prohlaseni_DokladTotoznosti", new DevExpress.Pdf.PdfRectangle(214.79, 620.27, 366.90, 632.27), zamestnanec.CisloTypDokladu));
                pridanaPdfPole.Add(VytvorPdfTextovePole("Prohlaseni_StatVydaniDokladu", new DevExpress.Pdf.PdfRectangle(477.16, 620.27, 555.82, 632.27), zamestnanec.StatKteryDokladVydal));
                pridanaPdfPole.Add(VytvorPdfTextovePole("Prohlaseni_DanovaIdentifikace", new DevExpress.Pdf.PdfRectangle(233.86, 605.50, 340.14, 617.50), zamestnanec.Identifikace));
                pridanaPdfPole.Add(VytvorPdfTextovePole("Prohlaseni_StatDanoveRezidence", new DevExpress.Pdf.PdfRectangle(477.16, 605.50, 555.82, 617.50), zamestnanec.StatJehoJeRezidentem));

                // All new fields are added in one call after the loop so the removals above are
                // complete first. Saving to the same path replaces the exported file.
                if (pridanaPdfPole.Count > 0) processor.AddFormFields(pridanaPdfPole);
                processor.SaveDocument(soubor);
            }
        }

        static DevExpress.Pdf.PdfAcroFormCheckBoxField VytvorPdfCheckbox(string nazev, int strana, DevExpress.Pdf.PdfRectangle oblast)
        {
            DevExpress.Pdf.PdfAcroFormCheckBoxField checkbox = new DevExpress.Pdf.PdfAcroFormCheckBoxField(nazev, strana, oblast)
            {
                IsChecked = false,
                ButtonStyle = DevExpress.Pdf.PdfAcroFormButtonStyle.Circle
            };
            checkbox.ReadOnly = false;
            checkbox.Appearance.BorderAppearance = new DevExpress.Pdf.PdfAcroFormBorderAppearance
            {
                Color = new DevExpress.Pdf.PdfRGBColor(0, 0, 0),
                Width = 0
            };
            return checkbox;
        }
       
        /// <summary>
        /// Creates an editable borderless text field on page 1. A null value becomes empty text,
        /// and the font uses the same 72 % rule clamped to 6..11, so a 12-unit-high box gets 8.64.
        /// </summary>
        static DevExpress.Pdf.PdfAcroFormTextBoxField VytvorPdfTextovePole(string nazev, DevExpress.Pdf.PdfRectangle oblast, string hodnota)
        {
            DevExpress.Pdf.PdfAcroFormTextBoxField textBox = new DevExpress.Pdf.PdfAcroFormTextBoxField(nazev, 1, oblast);
            textBox.ReadOnly = false;
            textBox.Text = hodnota ?? string.Empty;
            textBox.Appearance.FontSize = Math.Max(6, Math.Min(11, (oblast.Top - oblast.Bottom) * 0.72));
            textBox.Appearance.BorderAppearance = new DevExpress.Pdf.PdfAcroFormBorderAppearance
            {
                Color = new DevExpress.Pdf.PdfRGBColor(0, 0, 0),
                Width = 0
            };
            return textBox;
        }

        /// <summary>
        /// Centres a box of at most 20 by 20 inside the control. For example, a 30 by 16 shape at
        /// (100, 50) gives a 20 by 16 box at (105, 50).
        /// </summary>
        static RectangleF DejBoundsCheckboxu(XRControl control)
        {
            float velikost = Math.Min(20, control.WidthF);
            float vyska = Math.Min(20, control.HeightF);
            return new RectangleF(control.LeftF + (control.WidthF - velikost) / 2f, control.TopF + (control.HeightF - vyska) / 2f, velikost, vyska);
        }

        /// <summary>
        /// Returns the property path in the first square-bracketed part of a binding expression.
        /// For example, "[MujZamestnanec.Jmeno]" gives MujZamestnanec.Jmeno. An empty expression,
        /// or one without such a bracket, gives null, and callers treat null as unbound.
        /// </summary>
        static string DejCestuVlastnosti(string vyraz)
        {
            if (string.IsNullOrWhiteSpace(vyraz)) return null;
            System.Text.RegularExpressions.Match match = System.Text.RegularExpressions.Regex.Match(vyraz, "\\[(?<cesta>[A-Za-z0-9_.]+)\\]");
            return match.Success ? match.Groups["cesta"].Value : null;
        }

        public override List<string> DejVarianty()
        {
            return new List<string> { "Prohlášení k dani" };
        }

        /// <summary>
        /// Collects the OIDs from ZamestnanciOids plus the lookup's employee; a duplicate is
        /// harmless because it is only used in Contains. With no OIDs it warns and returns null.
        /// For the declaration variant it needs an int year, builds one MujZamestnanec per employee
        /// with spouse data attached, resets the form-only fields, applies discounts and binds the
        /// first employee for on-screen editing. The PDF buttons are enabled only when at least one
        /// row comes back.
        /// </summary>
        public override IList DejData()
        {
            IList retVal = null;
            var zamOids = ZamestnanciOids?.ToList() ?? new List<int>();
            
            if(ZamestnanecHledacek.Data is Zamestnanec zam0)
                zamOids.Add(zam0.Oid);

            if (zamOids.Count > 0)
            {
                int rok = 0;
                switch (ZvolenaVarianta)
                {
                    case "Prohlášení k dani":
                        if (ControlRok.Data is int d)
                        {
                            rok = d;
                        }
                        else
                        {
                            SupervisorKlasikCore.ShowDialogMessage("Není zadán rok.", "", AXDialogButtons.Ok, AXDialogIcons.Information);
                            return null;
                        }
                        break;
                    // This variant returns an empty list of strings and leaves the PDF buttons
                    // disabled.
                    case "Zůčtování daně" :
                        retVal = new List<string>();
                        NastavDostupnostElektronickychAkci(false);
                        return retVal;
                    default:
                        NastavDostupnostElektronickychAkci(false);
                        return retVal;
                }

                var zamestnanci = DejQuery().Where(z => zamOids.Contains(z.Oid)).Select(z => new MujZamestnanec
                {
                    Cislo                   = z.OsobniCislo,
                    OidSubjektu             = z.Osoba.Oid,
                    Email                   = z.Osoba.SoukromaVazba.Email.Email,
                    Jmeno                   = z.Osoba.Jmeno,
                    Prijmeni                = z.Osoba.Prijmeni,
                    DatumNarozeni           = z.Osoba.DatumNarozeni,
                    RodneCislo              = z.Osoba.RodneCislo??String.Empty,
                    Ulice                   = z.Osoba.SoukromaVazba.Sidlo.Ulice,
                    PSC                     = z.Osoba.SoukromaVazba.Sidlo.PSC??string.Empty,
                    Obec                    = z.Osoba.SoukromaVazba.Sidlo.Obec??string.Empty,
                    Zeme                    = z.Osoba.Sidlo.Zeme.Kod??"CZ",
                    DatumUkonceni           = z.DatumUkonceni
                }).ToList();

                // Spouse data is read from the same employee rows into Poplatnik objects and keyed
                // by employee number, taking the first row for each number.
                var poplatnici = DejQuery().Where(z => zamOids.Contains(z.Oid)).Select(z => new Poplatnik
                {
                    CisloZamestnance        = z.OsobniCislo,
                    Jmeno                   = z.ManzelkaJmeno,
                    Prijmeni                = z.ManzelkaPrijmeni,
                    RodneCislo              = z.ManzelkaRodneCislo,
                    Adresa                  = z.ManzelkaAdresa,
                    UplatnujeZvyhodneni     = z.ManzelkaZvyhodneni == true ? "Ano" : "Ne",
                    Zamestnani              = string.IsNullOrEmpty(z.ManzelkaNazevZamestnavatele)? "Ne" : "Ano",
                    NazevPlatce             = z.ManzelkaNazevZamestnavatele,
                    AdresaPlatce            = z.ManzelkaAdresaZamestnavatele,
                }).ToList().GroupBy(x => x.CisloZamestnance).ToDictionary(x => x.Key, x => x.First());

                MojiZamestnanci.Clear();
                retVal = new List<MujZamestnanec>();
                foreach (var zamestnanec in zamestnanci)
                {
                    zamestnanec.Deti = new List<Potomek>();
                    zamestnanec.Zmeny = new List<Zmena>();
                    zamestnanec.DetiZmena = new List<Potomek>();
                    zamestnanec.MujJinyPoplatnik = new Poplatnik();

                    poplatnici.TryGetValue(zamestnanec.Cislo, out Poplatnik poplatnik);
                    // A spouse counts as present only when a birth number is stored. The radio is
                    // set for every employee in turn, so after the loop it shows the last
                    // employee's state.
                    if (!string.IsNullOrEmpty(poplatnik?.RodneCislo))
                    {
                        zamestnanec.MujJinyPoplatnik = poplatnik;
                        zamestnanec.JinyPoplatnik = true;
                        JinyPoplatnik.SelectedIndex = 0;
                    }
                    else
                    {
                        zamestnanec.JinyPoplatnik = false;
                        zamestnanec.MujJinyPoplatnik.Jmeno = string.Empty;
                        zamestnanec.MujJinyPoplatnik.Prijmeni = string.Empty;
                        zamestnanec.MujJinyPoplatnik.RodneCislo = string.Empty;
                        zamestnanec.MujJinyPoplatnik.Adresa = string.Empty;
                        zamestnanec.MujJinyPoplatnik.UplatnujeZvyhodneni = "Ne";
                        JinyPoplatnik.SelectedIndex = 1;
                    }

                    zamestnanec.PodpisNaObdobiUcinene = string.Empty;
                    zamestnanec.PodpisNaObdobiOvereni= string.Empty;
                    zamestnanec.PodpisDodatecneUcinene = string.Empty;
                    zamestnanec.PodpisDodatecneOvereni= string.Empty;

                    zamestnanec.DodatecneProhlaseni = false;
                    zamestnanec.TypSlevy = 0;
                    zamestnanec.DanovyNerezident = false;
                    zamestnanec.CisloTypDokladu = string.Empty;
                    zamestnanec.StatKteryDokladVydal = string.Empty;
                    zamestnanec.Identifikace = string.Empty;
                    zamestnanec.StatJehoJeRezidentem = string.Empty;

                    // Stores the selected year as text, together with the licence owner's name and
                    // an address made of street, number, city and postal code.
                    zamestnanec.Obdobi = rok.ToString();
                    zamestnanec.NazevPlatceDane = Company_Name;
                    zamestnanec.AdresaPlatceDane = $"{Company_Street} {Company_Street_Number}, {Company_City}, {Company_Postal_Code}";
              
                    retVal.Add(zamestnanec);
                    MojiZamestnanci.Add(zamestnanec);
                }

                // Discounts are applied after the base fields are reset, so the check boxes show
                // the latest known database state.
                NastavPosledniZnamyStavSlev(retVal.Cast<MujZamestnanec>(), rok);

                //zamestnanci k hlasku se nevybírají
                if (ZamestnanciOids == null)
                {
                    //pro zobrazeni v gui se vybiere vzdy jenen zamestnanec
                    VybranyZamestnanec = retVal[0] as MujZamestnanec;
                    if (VybranyZamestnanec != null)
                    {
                        // datasource drives the employee fields and datasource2 drives the spouse
                        // fields. The FieldName values set in Init refer to these two objects.
                        datasource.Data = VybranyZamestnanec;
                        datasource2.Data = VybranyZamestnanec.MujJinyPoplatnik;
                            
                        DanovyNerezidentDatumNarozeni.Data = VybranyZamestnanec?.DatumNarozeni;
                        DanovyNerezident.Enabled = true;

                        TabulkaDeti.Data = VybranyZamestnanec.Deti;
                        TabulkaDeti.Enabled = true;
                           
                        DruhUplatnovaneSlevy.Enabled = true;
                        // Selecting index 0 runs DruhUplatnovaneSlevy_SelectedIndexChanged against
                        // the newly bound employee, which overwrites the TypSlevy 0 set above with
                        // 1.
                        DruhUplatnovaneSlevy.SelectedIndex = 0;//aby se zobrazil rozklik
                        DruhUplatnovaneSlevy.Update();

                        ZakladniSleva.Enabled = true;
                        ZakladniSleva.Update();

                        ZakladniInvalidita.Enabled = true;
                        ZakladniInvalidita.Update();

                        RozsirenaInvalidita.Enabled = true;
                        RozsirenaInvalidita.Update();

                        SlevaZTP.Enabled = true;
                        SlevaZTP.Update();

                        JinyPoplatnik.Enabled = true;
                        JinyPoplatnik.Update();

                        PodpisOvereniDodatecne.Enabled = true;

                        PodpisOvereniNaObdobi.Enabled = true;

                        PodpisUcineneDodatecne.Enabled = true;
                            
                        PodpisUcineneNaObdobi.Enabled = true;

                        TabulkaDetiZmena.Enabled = true;
                        TabulkaDetiZmena.Data = VybranyZamestnanec.DetiZmena;

                        TabulkaDruhZmeny.Enabled = true;
                        TabulkaDruhZmeny.Data = VybranyZamestnanec.Zmeny;                            

                        Prijmeni.Enabled = true;
                        Jmeno.Enabled = true;
                        RodneCislo.Enabled = true;
                        DodatecneProhlaseni.Enabled = true;
                        ZaObdobi.Enabled = true;
                        NazevPlatceDane.Enabled = true;
                        AdresaPlatceDane.Enabled = true;

                    }
                }

            }
            else
            {
                SupervisorKlasikCore.ShowDialogMessage("Není vybrán zaměstnanec", "",AXDialogButtons.Ok, AXDialogIcons.Exclamation);
                return retVal;
            }

            NastavDostupnostElektronickychAkci(retVal != null && retVal.Count > 0);
            return retVal;
        }
        /// <summary>
        /// Prepares the report header object. Before building it, each employee's children, changed
        /// children and changes are numbered from 1 in list order, and the matching flag is set
        /// when a list is non-empty. Flags are only ever set to true here.
        /// </summary>
        public override object DejObjektPopisu()
        {
            foreach (var zamestnanec in MojiZamestnanci)
            {
                if (zamestnanec.Deti.Count > 0)
                {
                    for (int i = 0; i < zamestnanec.Deti.Count; i++)
                    {
                        zamestnanec.Deti[i].Radek = i + 1;
                    }

                    zamestnanec.JsouDeti = true;
                }

                if (zamestnanec.DetiZmena.Count > 0)
                {
                    for (int i = 0; i < zamestnanec.DetiZmena.Count; i++)
                    {
                        zamestnanec.DetiZmena[i].Radek = i + 1;
                    }

                    zamestnanec.JsouDetiZmeny = true;
                }

                if (zamestnanec.Zmeny.Count > 0)
                {
                    for (int i = 0; i < zamestnanec.Zmeny.Count; i++)
                    {
                        zamestnanec.Zmeny[i].Radek = i + 1;
                    }

                    zamestnanec.JsouZmeny = true;
                }
            }

            // The anonymous object's property names, such as PrintedBy, rok and MujZamestnanec,
            // are what report expressions refer to. Renaming them changes what the layout can bind
            // to.
            return new
            {
                Text = DejPopisCriteria(),
                Datum = DateTime.Now,
                PrintedBy = Company_Name,
                RegistrationNumber = Company_ID,
                Street = Company_Street,
                StreetNumber = Company_Street_Number,
                City = Company_City,
                PostalCode = Company_Postal_Code,
                rok=AktualniRok,
                mesic=AktualniMesic,

                MujZamestnanec=VybranyZamestnanec
            };
        }


        #endregion


        #region Class
        /// <summary>
        /// Child row for the children tables. Radek is the 1-based row number set when the list is
        /// filled and again in DejObjektPopisu. Poradi and UplatnujiNarok come from the discount
        /// code in NastavSlevy.
        /// </summary>
        public class Potomek
        {
            public string Jmeno { get; set; }
            public string Prijmeni { get; set; }
            public string RodneCislo { get; set; }
            public string UplatnujiNarok { get; set; }
            public bool ZTP { get; set; }
            public bool Zletile { get; set; }
            public string DodatecneZaMesice { get; set; }
            public int Radek { get; set; }
            public int Poradi { get; set; } 
        }

        /// <summary>
        /// Spouse data bound through datasource2. DejData fills the two yes/no properties with
        /// "Ano"/"Ne", and the radio handlers write "ANO"/"NE".
        /// </summary>
        public class Poplatnik : AXBindableObjectBase
        {
            public int CisloZamestnance { get; set; }
            public string Jmeno { get; set; }
            public string Prijmeni { get; set; }
            public string RodneCislo { get; set; }
            public string Adresa { get; set; }
            public string UplatnujeZvyhodneni { get; set; }
            public string Zamestnani { get; set; }
            public string NazevPlatce { get; set; }
            public string AdresaPlatce { get; set; }
        }

        /// <summary>
        /// Row of the change table. Radek is numbered from 1 by DejObjektPopisu.
        /// </summary>
        public class Zmena
        {
            public string DruhZmeny { get; set; }
            public string MesicZmeny { get; set; }
            public string ZmenaOznamena { get; set; }
            public string OvereniPlatcem { get; set; }

            public int Radek { get; set; }

        }

        /// <summary>
        /// Flat view of one employee's declaration. It serves as the bound object for the form
        /// controls, the report data row and the source of every PDF field value.
        /// </summary>
        public class MujZamestnanec : AXBindableObjectBase
        {
            //hlavicka
            public bool DodatecneProhlaseni { get; set; }
            public string Obdobi { get; set; }
            public string NazevPlatceDane { get; set; }
            public string AdresaPlatceDane { get; set; }

            //Zamestnanec
            public int Cislo { get; set; }
            public int OidSubjektu { get; set; }
            public string Email { get; set; }
            public string Jmeno { get; set; }
            public string Prijmeni { get; set; }
            public string Ulice { get; set; }
            public string PSC { get; set; }
            public string Obec { get; set; }
            public string Zeme { get; set; }
            /// <summary>
            /// Composed as street, city, postal code separated by comma and space. A null part
            /// becomes empty, leaving only the separators.
            /// </summary>
            public string Adresa => Ulice + ", " + Obec + ", " + PSC;
            public string RodneCislo { get; set; }
            public bool DanovyNerezident { get; set; }
            public DateTime? DatumNarozeni { get; set; }
            public string CisloTypDokladu { get; set; }
            public string StatKteryDokladVydal { get; set; }
            public string Identifikace { get; set; }
            public string StatJehoJeRezidentem { get; set; }

            public bool ZakladniSleva { get; set; }
            public bool ZakladniInvalidita { get; set; }
            public bool RozsirenaInvalidita { get; set; }
            public bool SlevaZTP { get; set; }
            public bool SlevaNaStudenta { get; set; }
            public int TypSlevy { get; set; }
            public List<Potomek> Deti { get; set; }
            public List<Zmena> Zmeny { get; set; }
            public List<Potomek> DetiZmena { get; set; }
            public Poplatnik MujJinyPoplatnik { get; set; }
            public bool JinyPoplatnik { get; set; }
            public string PodpisNaObdobiUcinene { get; set; }
            public string PodpisNaObdobiOvereni { get; set; }
            public string PodpisDodatecneUcinene { get; set; }
            public string PodpisDodatecneOvereni { get; set; }

            public bool JsouDeti { get; set; }
            public bool JsouZmeny { get; set; }
            public bool JsouDetiZmeny { get; set; }
            public DateTime? DatumUkonceni { get; internal set; }

            public MujZamestnanec()
            {
                Deti = new List<Potomek>();
                Zmeny = new List<Zmena>();
                DetiZmena = new List<Potomek>();
                MujJinyPoplatnik = new Poplatnik();
            }

            /// <summary>
            /// Shallow copy with new Deti, Zmeny and DetiZmena list objects, so the copy can get
            /// new list contents without changing the original's. The items in those lists and
            /// MujJinyPoplatnik are still shared with the original.
            /// </summary>
            public MujZamestnanec KopieProInteraktivniFormular()
            {
                MujZamestnanec kopie = (MujZamestnanec)MemberwiseClone();
                kopie.Deti = new List<Potomek>(Deti);
                kopie.Zmeny = new List<Zmena>(Zmeny);
                kopie.DetiZmena = new List<Potomek>(DetiZmena);
                return kopie;
            }

        }
        #endregion

    }
}
