/*
 * Creates the certificate form's controls and registers each one with the form through Add. The
 * employee lookup drives the form, and its change handler empties the employee fields and the
 * child table. Seven employee and payer text fields are bound by FieldName to one
 * AXDataObjectDataSource and start disabled. DejData later assigns the data source object and
 * enables them. The preparer's name, phone and date fields are unbound and stay editable, and
 * DejObjektPopisu copies their values into the report object.
 */
using Torravio.Framework;
using Torravio.Framework.Application;
using System;
using System.ComponentModel;

namespace Alvilia.Aplikace
{
    partial class PotvrzenZamestnavateleDruhehoZPoplatnikuForm
    {
        /// <summary>
        /// Method for initializing form and its components
        /// </summary>
        protected override void Init()
        {
            base.Init();

            ReadOnly = false;

            // This is the one data source shared by all seven bound text fields below. Each
            // FieldName must match a property of MujZamestnanec, because DejData assigns an object
            // of that class to this data source.
            this.datasource = new AXDataObjectDataSource(this, "ds");
            
            // Picking an employee raises DataChanged, which clears the loaded data and stores the
            // personal number. The report itself is built later in DejData, which reads the
            // selection back from this control's Data.
            this.ZamestnanecHledacek = new global::Torravio.Framework.Application.AXLookUpControl(this, "ZamestnanecHledacek");
            this.ZamestnanecHledacek.Caption = "Zaměstnanec";
            this.ZamestnanecHledacek.DataMemberInfo = typeof(Alvilia.Aplikace.Zamestnanec);
            this.ZamestnanecHledacek.Mask = "ThisString";
            this.ZamestnanecHledacek.AlwaysEditable = false;
            this.ZamestnanecHledacek.DataChanged += ZamestnanecHledacek_DataChanged;
            this.ZamestnanecHledacek.CustomCriteria += new Torravio.Framework.CustomCriteriaHandler(this.ZamestnanecHledacek_CustomCriteria);
            Add(ZamestnanecHledacek);

            //Název plátce daně

            this.NazevPlatceDane = new AXTextDataField(this, "NazevPlatceDane");
            this.NazevPlatceDane.Caption = "Název plátce daně";
            this.NazevPlatceDane.AlwaysEditable = true;
            this.NazevPlatceDane.SetDataType(typeof(String));
            // Disabled until DejData loads an employee. ClearGUI disables it again on each new
            // selection, and the same applies to the other bound fields below.
            this.NazevPlatceDane.Enabled = false;
            this.NazevPlatceDane.DataSource = datasource;
            this.NazevPlatceDane.FieldName = "NazevPlatceDane";
            Add(NazevPlatceDane);

            //Adresa plátce daně

            this.AdresaPlatceDane = new AXTextDataField(this, "AdresaPlatceDane");
            this.AdresaPlatceDane.Caption = "Adresa plátce daně";
            this.AdresaPlatceDane.AlwaysEditable = true;
            this.AdresaPlatceDane.SetDataType(typeof(String));
            this.AdresaPlatceDane.Enabled = false;
            this.AdresaPlatceDane.DataSource = datasource;
            this.AdresaPlatceDane.FieldName = "AdresaPlatceDane";
            Add(AdresaPlatceDane);

            this.Prijmeni = new AXTextDataField(this, "Prijmeni");
            this.Prijmeni.Caption = "Příjmení";
            this.Prijmeni.AlwaysEditable = true;
            this.Prijmeni.SetDataType(typeof(String));
            this.Prijmeni.Enabled = false;
            this.Prijmeni.DataSource = datasource;
            this.Prijmeni.FieldName = "Prijmeni";
            Add(Prijmeni);

            this.Jmeno = new AXTextDataField(this, "Jmeno");
            this.Jmeno.Caption = "Jméno";
            this.Jmeno.AlwaysEditable = true;
            this.Jmeno.SetDataType(typeof(String));
            this.Jmeno.Enabled = false;
            this.Jmeno.DataSource = datasource;
            this.Jmeno.FieldName = "Jmeno";
            Add(Jmeno);

            this.RodneCislo = new AXTextDataField(this, "RodneCislo");
            this.RodneCislo.Caption = "Rodné číslo";
            this.RodneCislo.AlwaysEditable = true;
            this.RodneCislo.SetDataType(typeof(String));
            this.RodneCislo.Enabled = false;
            this.RodneCislo.DataSource = datasource;
            this.RodneCislo.FieldName = "RodneCislo";
            Add(RodneCislo);

            this.Adresa = new AXTextDataField(this, "Adresa");
            this.Adresa.Caption = "Adresa";
            this.Adresa.AlwaysEditable = true;
            this.Adresa.SetDataType(typeof(String));
            this.Adresa.Enabled = false;
            this.Adresa.DataSource = datasource;
            this.Adresa.FieldName = "Adresa";
            Add(Adresa);

            this.PSC = new AXTextDataField(this, "PSC");
            this.PSC.Caption = "PSC";
            this.PSC.AlwaysEditable = true;
            this.PSC.SetDataType(typeof(String));
            this.PSC.Enabled = false;
            this.PSC.DataSource = datasource;
            this.PSC.FieldName = "PSC";
            Add(PSC);

            // Not bound to the data source. It defaults to the moment Init runs, and
            // DejObjektPopisu passes its Data to the report as VyhotovilDne.
            this.VyhotovilDne = new AXDateTimeDataField(this, "VyhotovilDne");
            this.VyhotovilDne.Caption = "Vyhotovil dne";
            this.VyhotovilDne.Enabled = true;
            this.VyhotovilDne.AlwaysEditable = true;
            Add(VyhotovilDne);
            this.VyhotovilDne.Data = DateTime.Now;


            //Vyhotovil jméno

            this.VyhotovilJmeno = new AXTextDataField(this, "VyhotovilJmeno");
            this.VyhotovilJmeno.Caption = "Vzhotovil jméno";
            this.VyhotovilJmeno.AlwaysEditable = true;
            this.VyhotovilJmeno.SetDataType(typeof(String));
            // Enabled and unbound so the user can edit it. DejData overwrites it, and the phone
            // field below, on every call with the values from the last HlavickaHlaseniMzdy record
            // or with empty strings.
            this.VyhotovilJmeno.Enabled = true;
            Add(VyhotovilJmeno);

            //Vzhotovil číslo telefonu

            this.VyhotovilCisloTelefonu = new AXTextDataField(this, "VyhotovilCisloTelefonu");
            this.VyhotovilCisloTelefonu.Caption = "Vyhotovil číslo telefonu";
            this.VyhotovilCisloTelefonu.AlwaysEditable = true;
            this.VyhotovilCisloTelefonu.SetDataType(typeof(String));
            this.VyhotovilCisloTelefonu.Enabled = true;
            Add(VyhotovilCisloTelefonu);

            // Shows the Deti list of the loaded employee. DejData assigns the list and enables the
            // viewer, and ClearGUI sets it to null and disables it.
            this.TabulkaDeti = new AXViewerControl(this, "TabulkaDeti");
            this.TabulkaDeti.Caption = "Děti na které uplatňuji slevu";
            this.TabulkaDeti.Enabled = false;
            Add(TabulkaDeti);

            this.ControlRok = new AXSpinControl(this, "controlrok");
            this.ControlRok.Caption = "Rok";
            // AktualniRok is set by a field initializer, and C# runs those before the base
            // constructor, so it already holds the year whenever Init runs. DejData casts this
            // Data to int to pick the year of the tax credit records.
            this.ControlRok.Data = AktualniRok;
            this.ControlRok.Enabled = true;
            Add(ControlRok);


        }
    }
}
