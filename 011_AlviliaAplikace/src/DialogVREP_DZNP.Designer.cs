namespace Alvilia.Aplikace
{
    using System;
    using System.Linq;
    using Torravio.Framework;
    using Torravio.Framework.Application;
    using DevExpress.Xpo;

    partial class DialogVREP_DZNP
	{
        private AXButtonDataField ButtonOdesli;
        private AXButtonDataField ButtonOdesliPresISDS;
        private AXButtonDataField ButtonExportXML;
        private AXCheckBoxControl CheckBoxInterval;
        private AXDateTimeDataField DatumOd;
        private AXDateTimeDataField DatumDo;
        private AXCheckBoxControl CheckBoxIdentifikator;
        private AXTextDataField Identifikator;
        private AXTextDataField JmenoOsetrovaneOsoby;
        private AXTextDataField PrijmeniOsetrovaneOsoby;
        private AXTextDataField RodneCisloOsetrovaneOsoby;
        private AXDateTimeDataField DatumNarozeniOsetrovaneOsoby;
        private AXTextDataField NazevSouboru;
        private AXLookUpControl ZamestnanecHledacek;

        protected override void Init()
		{
			base.Init();

            this.ButtonOdesli = new AXButtonDataField(this);
			this.ButtonOdesli.Name = "ButtonOdesli";
			this.ButtonOdesli.Caption = "Odešli na VREP";
			this.ButtonOdesli.Clicked += new EventHandler(this.ButtonOdesli_Clicked);
            this.Add(this.ButtonOdesli);

            this.ButtonOdesliPresISDS = new AXButtonDataField(this);
			this.ButtonOdesliPresISDS.Name = "ButtonOdesliPresISDS";
			this.ButtonOdesliPresISDS.Caption = "Odešli na ISDS";
			this.ButtonOdesliPresISDS.Enabled = true;
			this.ButtonOdesliPresISDS.Clicked += new EventHandler(this.ButtonOdesliPresISDS_Clicked);
            this.Add(this.ButtonOdesliPresISDS);

            this.ButtonExportXML = new AXButtonDataField(this);
			this.ButtonExportXML.Name = "ButtonExportXML";
			this.ButtonExportXML.Caption = "Export XML";
			this.ButtonExportXML.Clicked += new EventHandler(this.ButtonExportXML_Clicked);
			this.ButtonExportXML.Enabled = true;
            this.Add(this.ButtonExportXML);

            this.DatumOd = new AXDateTimeDataField(this, "DatumOd");
			this.DatumOd.Caption = "Datum od";
			this.DatumOd.Data = new DateTime(DateTime.Today.Year, DateTime.Today.Month, 1);
			this.DatumOd.Enabled = this.DotazNaObdobi;
			this.DatumOd.AlwaysEditable = true;
            this.Add(this.DatumOd);

            this.DatumDo = new AXDateTimeDataField(this, "DatumDo");
			this.DatumDo.Caption = "Datum do";
			this.DatumDo.Data = DateTime.Today;
			this.DatumDo.Enabled = this.DotazNaObdobi;
			this.DatumDo.AlwaysEditable = true;
            this.Add(this.DatumDo);

            this.CheckBoxInterval = new AXCheckBoxControl(this, "CheckBoxInterval");
			this.CheckBoxInterval.Caption = "Interval";
			this.CheckBoxInterval.Checked = this.DotazNaObdobi;
			this.CheckBoxInterval.AlwaysEditable = true;
			this.CheckBoxInterval.DataChanged += new EventHandler(this.CheckBoxInterval_DataChanged);
            this.Add(this.CheckBoxInterval);

            this.CheckBoxIdentifikator = new AXCheckBoxControl(this, "CheckBoxIdentifikator");
			this.CheckBoxIdentifikator.Caption = "Identifikator";
			this.CheckBoxIdentifikator.Checked = this.DotazNaDavku;
			this.CheckBoxIdentifikator.AlwaysEditable = true;
			this.CheckBoxIdentifikator.DataChanged += new EventHandler(this.CheckBoxIdentifikator_DataChanged);
            this.Add(this.CheckBoxIdentifikator);

            this.Identifikator = new AXTextDataField(this, "IdentifikatorDavky");
			this.Identifikator.Caption = "Identifikátor dávky";
			this.Identifikator.AlwaysEditable = true;
			this.Identifikator.Enabled = this.DotazNaDavku;
			if ( !string.IsNullOrEmpty(this.IdentifikatorDavky) ){
				this.Identifikator.Data = this.IdentifikatorDavky;
            }
            this.Add(this.Identifikator);

            this.JmenoOsetrovaneOsoby = new AXTextDataField(this, "JmenoOsetrovaneOsoby");
			this.JmenoOsetrovaneOsoby.Caption = "Jméno ošetřované osoby";
			this.JmenoOsetrovaneOsoby.AlwaysEditable = true;
			this.JmenoOsetrovaneOsoby.Enabled = this.DotazNaDavku;
			if ( !string.IsNullOrEmpty(this.OsetrovanaOsobaJmeno) ){
				this.JmenoOsetrovaneOsoby.Data = this.OsetrovanaOsobaJmeno;
            }
            this.Add(this.JmenoOsetrovaneOsoby);

            this.PrijmeniOsetrovaneOsoby = new AXTextDataField(this, "PrijmeniOsetrovaneOsoby");
			this.PrijmeniOsetrovaneOsoby.Caption = "Příjmení ošetřované osoby";
			this.PrijmeniOsetrovaneOsoby.AlwaysEditable = true;
			this.PrijmeniOsetrovaneOsoby.Enabled = this.DotazNaDavku;
			if ( !string.IsNullOrEmpty(this.OsetrovanaOsobaPrijmeni) ){
				this.PrijmeniOsetrovaneOsoby.Data = this.OsetrovanaOsobaPrijmeni;
            }
            this.Add(this.PrijmeniOsetrovaneOsoby);

            this.RodneCisloOsetrovaneOsoby = new AXTextDataField(this, "RodneCisloOsetrovaneOsoby");
			this.RodneCisloOsetrovaneOsoby.Caption = "Rodné číslo ošetřované osoby";
			this.RodneCisloOsetrovaneOsoby.AlwaysEditable = true;
			this.RodneCisloOsetrovaneOsoby.Enabled = this.DotazNaDavku;
			if ( !string.IsNullOrEmpty(this.OsetrovanaOsobaRodneCislo) ){
				this.RodneCisloOsetrovaneOsoby.Data = this.OsetrovanaOsobaRodneCislo;
            }
            this.Add(this.RodneCisloOsetrovaneOsoby);

            this.DatumNarozeniOsetrovaneOsoby = new AXDateTimeDataField(this, "DatumNarozeniOsetrovaneOsoby");
			this.DatumNarozeniOsetrovaneOsoby.Caption = "Datum narození ošetřované osoby";
			this.DatumNarozeniOsetrovaneOsoby.AlwaysEditable = true;
			this.DatumNarozeniOsetrovaneOsoby.Enabled = this.DotazNaDavku;
			if ( this.OsetrovanaOsobaDatumNarozeni != DateTime.MinValue ){
				this.DatumNarozeniOsetrovaneOsoby.Data = this.OsetrovanaOsobaDatumNarozeni;
            }
            this.Add(this.DatumNarozeniOsetrovaneOsoby);

            this.ZamestnanecHledacek = new AXLookUpControl(this, "ZamestnanecHledacek");
			this.ZamestnanecHledacek.Caption = "Zaměstnanec";
			this.ZamestnanecHledacek.DataMemberInfo = (AXMemberInfo)typeof(Zamestnanec);
			this.ZamestnanecHledacek.Mask = "ThisString";
			this.ZamestnanecHledacek.AlwaysEditable = true;
			this.ZamestnanecHledacek.DataChanged += new EventHandler(this.ZamestnanecHledacek_DataChanged);
			this.ZamestnanecHledacek.CustomCriteria += new CustomCriteriaHandler(this.ZamestnanecHledacek_CustomCriteria);
			this.ZamestnanecHledacek.Enabled = this.DotazNaDavku;
			this.ZamestnanecHledacek.AfterLoaded += new EventHandler(this.ZamestnanecHledacek_AfterLoaded);
            this.Add(this.ZamestnanecHledacek);

            this.NazevSouboru = new AXTextDataField(this, "cesta");
			this.NazevSouboru.Caption = "Cesta k souboru";
			this.NazevSouboru.LinkOpened += new EventHandler(this.NazevSouboru_LinkOpened);
            this.Add(this.NazevSouboru);

			if ( this.DataSpace != null ){
				this.NazevSouboru.Data = this.DataSpace.Session.Query<CestaKSouboru>().Where(x => x.Kod == koduloziste).Select(x => x.Cesta).FirstOrDefault();
            }
        }

    }
}
