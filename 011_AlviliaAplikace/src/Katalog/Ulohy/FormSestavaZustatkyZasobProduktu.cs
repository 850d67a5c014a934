/*
 * Sets up a stock-balance report over PohybProduktu records. Init adds the form's inputs: two
 * radio groups, a date field and a CenikNaObdobi lookup. It then registers filter conditions on
 * product and warehouse members, and DejVarianty supplies the list of variant captions.
 */
using System;
using System.Collections.Generic;
using Torravio.Framework;
using Torravio.Framework.Application;
using WFControls = System.Windows.Forms;
using Alvilia.Aplikace.Forms;
using DevExpress.Xpo;

namespace Alvilia.Aplikace.Katalog.Ulohy
{
    public partial class FormSestavaZustatkyZasobProduktu : FormSestavaTyp2<PohybProduktu>
    {
        private AXDateTimeDataField? datetimeEditControl;
        private AXLookUpControl? hledacekCenik;

        protected override void Init()
        {
            base.Init();
            // Three options: any balance, non-zero quantity balances only, or zero balances only.
            PridejRadio(@"omezeniDleZustatku", null, new string[] { "Bez ohledu na zůstatek", "Nenulové zůstatky množství", "Nulové zůstatky" });
            PridejRadio(@"podleCeny", null, new string[] { "Ve skladových cenách", "V prodejních cenách" });
            this.datetimeEditControl = new AXDateTimeDataField(this, @"datetimeEditControlKedni");
            this.datetimeEditControl.Caption = "Ke dni";
            // Date holds today's local date at midnight, so the report starts out as of today.
            this.datetimeEditControl.Data = DateTime.Now.Date;
            this.datetimeEditControl.Enabled = true;

            this.Add(datetimeEditControl);

            this.hledacekCenik = new AXLookUpControl(this, @"hledacekCenik");
            this.hledacekCenik.Caption = "Ceník";
            // Lookup class metadata comes from the shared DataSpace session, so the picker lists
            // persisted CenikNaObdobi objects.
            this.hledacekCenik.LookupClassinfo = DataSpace.Session.GetClassInfo(typeof(CenikNaObdobi));
            this.hledacekCenik.DataMemberInfo = new AXMemberInfo(typeof(CenikNaObdobi));
            this.hledacekCenik.AlwaysEditable = true;
            this.Add(hledacekCenik);

            // Each condition takes a key, a member path and a caption; dotted paths such as
            // Produkt.Nazev reach members of the movement's product.
            this.Podminky.PridejPodminku<Produkt>("Produkt", "Produkt", "Produkt");
            this.Podminky.PridejPodminku<string>("ProduktNazev", "Produkt.Nazev", "Název produktu");
            this.Podminky.PridejPodminku<MaterialovaSkupina>("ProduktMS", "Produkt.MS", "MS");
            this.Podminky.PridejPodminku<TypProduktu>("ProduktTyp", "Produkt.Typ", "Typ produktu");
            this.Podminky.PridejPodminku<Subjekt>("ProduktDodavatel", "Produkt.Dodavatel", "Dodavatel");
            this.Podminky.PridejPodminku<Vyrobce>("ProduktVyrobce", "Produkt.Vyrobce", "Výrobce");
            this.Podminky.PridejPodminku<Sklad>("Sklad", "Sklad", "Sklad");
        }

        public override List<string> DejVarianty()
        {
            // Returns a new list on each call with five grouping variants, from product alone up
            // to warehouse, product and series.
            return new List<string>() { "Za produkt", "Za sklad, produkt", "Za sklad, lokaci, produkt", "Za produkt, sérii", "Za sklad, produkt, sérii" };
        }
    }
}
