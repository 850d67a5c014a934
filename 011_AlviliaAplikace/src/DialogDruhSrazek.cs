/*
 * Shows a dialog of ten decimal values that cannot be edited. The values come in five categories,
 * a to e, and each category has a plain value and a "_z_mezd" value. All ten are held in the
 * nested TridaZobrazenychDat object that TridaDat points to. Init first creates one data source
 * whose Data is TridaDat. It then adds a close button and ten disabled text fields, and each field
 * reads one property through that shared source by its FieldName string. Callers fill TridaDat's
 * properties, and the caption, serialization name and description object come from fixed
 * overrides.
 */
using Torravio.Framework;
using Torravio.Framework.Application;
using Alvilia.Aplikace.Forms;
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;

namespace Alvilia.Aplikace
{
    public class DialogDruhSrazek : FormSestavaTyp2<ZamestnanecSrazka>
    {
        /// <summary>
        /// Created in Init with a null name, and its Clicked event is wired there to
        /// ButtonZavrit_Clicked.
        /// </summary>
        AXButtonDataField ButtonZavrit;
        /// <summary>
        /// The five fields without the _z_mezd suffix read a_hodnota through e_hodnota. The link is
        /// only the FieldName string, so renaming a property means changing its FieldName too.
        /// </summary>
        AXTextDataField TxtBox_a_penzijni_pripojisteni;
        AXTextDataField TxtBox_b_doplnkove_penzijni_sporeni;
        AXTextDataField TxtBox_c_penzijni_pojisteni;
        AXTextDataField TxtBox_d_zivotni_pojisteni;
        AXTextDataField TxtBox_e_dlouhodoby_investicni_produkt;
        /// <summary>
        /// The five _z_mezd fields read the matching *_hodnota_z_mezd properties of TridaDat.
        /// </summary>
        AXTextDataField TxtBox_a_penzijni_pripojisteni_z_mezd;
        AXTextDataField TxtBox_b_doplnkove_penzijni_sporeni_z_mezd;
        AXTextDataField TxtBox_c_penzijni_pojisteni_z_mezd;
        AXTextDataField TxtBox_d_zivotni_pojisteni_z_mezd;
        AXTextDataField TxtBox_e_dlouhodoby_investicni_produkt_z_mezd;
        /// <summary>
        /// One data source is shared by all ten fields. Its Data is the TridaDat instance, so
        /// assigning a new object to TridaDat later is not seen until Data is assigned again.
        /// </summary>
        AXDataObjectDataSource datasource;



        /// <summary>
        /// The optional task defaults to null and is passed to the base constructor unchanged.
        /// </summary>
        public DialogDruhSrazek(AXFormTask task = null) : base(task)
        {
        }

        /// <summary>
        /// base.Init runs before any control is created, so the base form is set up first and the
        /// controls are then added to it.
        /// </summary>
        protected override void Init()
        {
            base.Init();

            // The source is named "ds" and gets TridaDat right away, so every field given this
            // source reads from that same instance.
            datasource = new AXDataObjectDataSource(this, "ds");
            datasource.Data = TridaDat;

            // The name argument is null, so the name is set through the Name property on the next
            // line.
            ButtonZavrit = new AXButtonDataField(this, null);
            ButtonZavrit.Name = "ButtonZavrit";
            ButtonZavrit.Caption = "Zavrit";
            ButtonZavrit.Clicked += ButtonZavrit_Clicked;
            this.Add(ButtonZavrit);


            // Each field follows the same steps: construct it with its name, set the caption, set
            // the shared source and decimal type, bind it by FieldName, turn off editing, disable
            // it, then add it. Example: with TridaDat.a_hodnota = 1500m, this field reads 1500
            // through FieldName "a_hodnota".
            TxtBox_a_penzijni_pripojisteni = new AXTextDataField(this, "TxtBox_a_penzijni_pripojisteni");
            TxtBox_a_penzijni_pripojisteni.Caption = "a_penzijni_pripojisteni";
            TxtBox_a_penzijni_pripojisteni.DataSource = datasource;
            // The decimal data type matches the decimal properties of TridaZobrazenychDat.
            TxtBox_a_penzijni_pripojisteni.SetDataType(typeof(decimal));
            TxtBox_a_penzijni_pripojisteni.FieldName = "a_hodnota";
            TxtBox_a_penzijni_pripojisteni.AlwaysEditable = false;
            TxtBox_a_penzijni_pripojisteni.Editable = false;
            TxtBox_a_penzijni_pripojisteni.Enabled = false;
            this.Add(TxtBox_a_penzijni_pripojisteni);
            // Update is called on this field and on the a_z_mezd field just after they are added.
            // The other fields are only added.
            TxtBox_a_penzijni_pripojisteni.Update();


            TxtBox_b_doplnkove_penzijni_sporeni = new AXTextDataField(this, "TxtBox_b_doplnkove_penzijni_sporeni");
            TxtBox_b_doplnkove_penzijni_sporeni.Caption = "b_doplnkove_penzijni_sporeni";
            TxtBox_b_doplnkove_penzijni_sporeni.DataSource = datasource;
            TxtBox_b_doplnkove_penzijni_sporeni.SetDataType(typeof(decimal));
            TxtBox_b_doplnkove_penzijni_sporeni.FieldName = "b_hodnota";
            TxtBox_b_doplnkove_penzijni_sporeni.AlwaysEditable = false;
            TxtBox_b_doplnkove_penzijni_sporeni.Editable = false;
            TxtBox_b_doplnkove_penzijni_sporeni.Enabled = false;
            this.Add(TxtBox_b_doplnkove_penzijni_sporeni);


            TxtBox_c_penzijni_pojisteni = new AXTextDataField(this, "TxtBox_c_penzijni_pojisteni");
            TxtBox_c_penzijni_pojisteni.Caption = "c_penzijni_pojisteni";
            TxtBox_c_penzijni_pojisteni.DataSource = datasource;
            TxtBox_c_penzijni_pojisteni.SetDataType(typeof(decimal));
            TxtBox_c_penzijni_pojisteni.FieldName = "c_hodnota";
            TxtBox_c_penzijni_pojisteni.AlwaysEditable = false;
            TxtBox_c_penzijni_pojisteni.Editable = false;
            TxtBox_c_penzijni_pojisteni.Enabled = false;
            this.Add(TxtBox_c_penzijni_pojisteni);

            TxtBox_d_zivotni_pojisteni = new AXTextDataField(this, "TxtBox_d_zivotni_pojisteni");
            TxtBox_d_zivotni_pojisteni.Caption = "d_zivotni_pojisteni";
            TxtBox_d_zivotni_pojisteni.DataSource = datasource;
            TxtBox_d_zivotni_pojisteni.SetDataType(typeof(decimal));
            TxtBox_d_zivotni_pojisteni.FieldName = "d_hodnota";
            TxtBox_d_zivotni_pojisteni.AlwaysEditable = false;
            TxtBox_d_zivotni_pojisteni.Editable = false;
            TxtBox_d_zivotni_pojisteni.Enabled = false;
            this.Add(TxtBox_d_zivotni_pojisteni);

            TxtBox_e_dlouhodoby_investicni_produkt = new AXTextDataField(this, "TxtBox_e_dlouhodoby_investicni_produkt");
            TxtBox_e_dlouhodoby_investicni_produkt.Caption = "e_dlouhodoby_investicni_produkt";
            TxtBox_e_dlouhodoby_investicni_produkt.DataSource = datasource;
            TxtBox_e_dlouhodoby_investicni_produkt.SetDataType(typeof(decimal));
            TxtBox_e_dlouhodoby_investicni_produkt.FieldName = "e_hodnota";
            TxtBox_e_dlouhodoby_investicni_produkt.AlwaysEditable = false;
            TxtBox_e_dlouhodoby_investicni_produkt.Editable = false;
            TxtBox_e_dlouhodoby_investicni_produkt.Enabled = false;
            this.Add(TxtBox_e_dlouhodoby_investicni_produkt);




            // The _z_mezd group is built like the first group, and on this field ReadOnly is also
            // set to true.
            TxtBox_a_penzijni_pripojisteni_z_mezd = new AXTextDataField(this, "TxtBox_a_penzijni_pripojisteni_z_mezd");
            TxtBox_a_penzijni_pripojisteni_z_mezd.Caption = "a_penzijni_pripojisteni_z_mezd";
            TxtBox_a_penzijni_pripojisteni_z_mezd.DataSource = datasource;
            TxtBox_a_penzijni_pripojisteni_z_mezd.SetDataType(typeof(decimal));
            TxtBox_a_penzijni_pripojisteni_z_mezd.FieldName = "a_hodnota_z_mezd";
            TxtBox_a_penzijni_pripojisteni_z_mezd.AlwaysEditable = false;
            TxtBox_a_penzijni_pripojisteni_z_mezd.ReadOnly = true;
            TxtBox_a_penzijni_pripojisteni_z_mezd.Editable = false;
            TxtBox_a_penzijni_pripojisteni_z_mezd.Enabled = false;
            this.Add(TxtBox_a_penzijni_pripojisteni_z_mezd);
            TxtBox_a_penzijni_pripojisteni_z_mezd.Update();


            TxtBox_b_doplnkove_penzijni_sporeni_z_mezd = new AXTextDataField(this, "TxtBox_b_doplnkove_penzijni_sporeni_z_mezd");
            TxtBox_b_doplnkove_penzijni_sporeni_z_mezd.Caption = "b_doplnkove_penzijni_sporeni_z_mezd";
            TxtBox_b_doplnkove_penzijni_sporeni_z_mezd.DataSource = datasource;
            TxtBox_b_doplnkove_penzijni_sporeni_z_mezd.SetDataType(typeof(decimal));
            TxtBox_b_doplnkove_penzijni_sporeni_z_mezd.FieldName = "b_hodnota_z_mezd";
            TxtBox_b_doplnkove_penzijni_sporeni_z_mezd.AlwaysEditable = false;

            TxtBox_e_dlouhodoby_investicni_produkt.ReadOnly = true;

            TxtBox_b_doplnkove_penzijni_sporeni_z_mezd.Enabled = false;
            this.Add(TxtBox_b_doplnkove_penzijni_sporeni_z_mezd);



            TxtBox_c_penzijni_pojisteni_z_mezd = new AXTextDataField(this, "TxtBox_c_penzijni_pojisteni_z_mezd");
            TxtBox_c_penzijni_pojisteni_z_mezd.Caption = "c_penzijni_pojisteni_z_mezd";
            TxtBox_c_penzijni_pojisteni_z_mezd.DataSource = datasource;
            TxtBox_c_penzijni_pojisteni_z_mezd.SetDataType(typeof(decimal));
            TxtBox_c_penzijni_pojisteni_z_mezd.FieldName = "c_hodnota_z_mezd";
            TxtBox_c_penzijni_pojisteni_z_mezd.AlwaysEditable = false;
            TxtBox_c_penzijni_pojisteni_z_mezd.Enabled = false;
            this.Add(TxtBox_c_penzijni_pojisteni_z_mezd);

            TxtBox_d_zivotni_pojisteni_z_mezd = new AXTextDataField(this, "TxtBox_d_zivotni_pojisteni_z_mezd");
            TxtBox_d_zivotni_pojisteni_z_mezd.Caption = "d_zivotni_pojisteni_z_mezd";
            TxtBox_d_zivotni_pojisteni_z_mezd.DataSource = datasource;
            TxtBox_d_zivotni_pojisteni_z_mezd.SetDataType(typeof(decimal));
            TxtBox_d_zivotni_pojisteni_z_mezd.FieldName = "d_hodnota_z_mezd";
            TxtBox_d_zivotni_pojisteni_z_mezd.AlwaysEditable = false;
            TxtBox_d_zivotni_pojisteni_z_mezd.Enabled = false;
            this.Add(TxtBox_d_zivotni_pojisteni_z_mezd);

            TxtBox_e_dlouhodoby_investicni_produkt_z_mezd = new AXTextDataField(this, "TxtBox_e_dlouhodoby_investicni_produkt_z_mezd");
            TxtBox_e_dlouhodoby_investicni_produkt_z_mezd.Caption = "e_dlouhodoby_investicni_produkt_z_mezd";
            TxtBox_e_dlouhodoby_investicni_produkt_z_mezd.DataSource = datasource;
            TxtBox_e_dlouhodoby_investicni_produkt_z_mezd.SetDataType(typeof(decimal));
            TxtBox_e_dlouhodoby_investicni_produkt_z_mezd.FieldName = "e_hodnota_z_mezd";
            TxtBox_e_dlouhodoby_investicni_produkt_z_mezd.AlwaysEditable = false;
            TxtBox_e_dlouhodoby_investicni_produkt_z_mezd.Enabled = false;
            this.Add(TxtBox_e_dlouhodoby_investicni_produkt_z_mezd);



            // Data is assigned TridaDat again after all fields have been added, so the source
            // points at the same instance once every field is attached.
            datasource.Data = TridaDat;
        }

        /// <summary>
        /// Wired to the button in Init, this closes the dialog by calling Close with the fixed
        /// arguments true and false.
        /// </summary>
        private void ButtonZavrit_Clicked(object sender, EventArgs e)
        {
            Close(true, false);
        }


        /// <summary>
        /// Returns null rather than a list, so a caller of DejData on this dialog gets no rows. The
        /// displayed values live only in TridaDat.
        /// </summary>
        public override IList DejData()
        {
            return null;
        }

        /// <summary>
        /// The caption is a fixed string and does not depend on TridaDat or the task.
        /// </summary>
        public override string GetCaption()
        {
            return "Příspěvky vyplacené mimo mzdy";
        }

        /// <summary>
        /// Field initializers run before the base constructor in C#. TridaDat is therefore already
        /// non-null even if the base constructor calls Init, which reads it. The field is public so
        /// callers can set the values to display.
        /// </summary>
        public TridaZobrazenychDat TridaDat = new TridaZobrazenychDat();

        /// <summary>
        /// These are plain auto-properties, so each value starts at 0m until a caller sets it. Each
        /// of the ten properties is read by exactly one text field through its FieldName.
        /// </summary>
        public class TridaZobrazenychDat : AXBindableObjectBase
        {

            public decimal a_hodnota { get; set; }
            public decimal b_hodnota { get; set; }
            public decimal c_hodnota { get; set; }
            public decimal d_hodnota { get; set; }
            public decimal e_hodnota { get; set; }
            public decimal a_hodnota_z_mezd { get; set; }
            public decimal b_hodnota_z_mezd { get; set; }
            public decimal c_hodnota_z_mezd { get; set; }
            public decimal d_hodnota_z_mezd { get; set; }
            public decimal e_hodnota_z_mezd { get; set; }
        }



        

        /// <summary>
        /// Returns the runtime type name, so this class reports "DialogDruhSrazek" and a subclass
        /// would report its own name.
        /// </summary>
        public override string SerializationType => GetType().Name;

        /// <summary>
        /// Builds a new anonymous object on each call, with popis from DejPopisCriteria and cas set
        /// to the local current time at the moment of the call.
        /// </summary>
        public override object DejObjektPopisu()
        {
            return new { popis = DejPopisCriteria(), cas = DateTime.Now };
        }
    }
}
