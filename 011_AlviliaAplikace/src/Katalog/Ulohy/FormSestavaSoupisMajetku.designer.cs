using Torravio.Framework;
using Torravio.Framework.Application;
using DevExpress.Data.Filtering;
using Alvilia.Aplikace.Forms;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Alvilia.Aplikace.Katalog.Ulohy
{
    public partial class FormSestavaSoupisMajetku : FormSestavaTyp2<RadekZmenaMajetku>
    {
        AXDateTimeDataField datetimeEditControlDo; 
        AXComboEdit comboDruhMajetku;


        protected override void Init()
        {
            base.Init();

            this.datetimeEditControlDo = new AXDateTimeDataField(this, "datetimeEditControlPoDen") { Caption = "Ke dni", Data = DateTime.Now.Date, Enabled = true };
            this.Add(this.datetimeEditControlDo);

            this.comboDruhMajetku = new AXComboEdit(this, "comboVariantaUhrazene") { Caption = "Podle úhrady", Enabled = true };
            this.comboDruhMajetku.Items.Add("Jen drobný");
            this.comboDruhMajetku.Items.Add("Jen dlouhodobý");
            this.comboDruhMajetku.Items.Add("Drobný i dlouhodobý");
            this.Add(this.comboDruhMajetku);
            this.comboDruhMajetku.Data = "Drobný i dlouhodobý";

            Podminky.PridejPodminku<Majetek>("Majetek", "Majetek", "Majetek", VariantaPodminkySestavyEnum.Where);
            Podminky.PridejPodminku<string>("MajetekNazev", "Majetek.Nazev", "Název majetku", VariantaPodminkySestavyEnum.Where);
            Podminky.PridejPodminku<bool>("JeDrobny", "Majetek.JeDrobny", "Drobný majetek?", VariantaPodminkySestavyEnum.Where, null, false);
            Podminky.PridejPodminku<Ucet>("MajetekUcet", "Majetek.Ucet", "Účet majetku", VariantaPodminkySestavyEnum.Where);
            Podminky.PridejPodminku<OdpisovaSkupinaMajetku>("OdpisovaSKupina", "Majetek.OdpisovaSkupina", "Odp. skupina", VariantaPodminkySestavyEnum.Where);

            Podminky.PridejPodminku<Stredisko>("Stredisko", "Stredisko", "Středisko", VariantaPodminkySestavyEnum.Having).FakedataObject = true;
            Podminky.PridejPodminku<Cinnost>("Cinnost", "Cinnost", "Činnost", VariantaPodminkySestavyEnum.Having).FakedataObject = true;
            Podminky.PridejPodminku<Osoba>("Osoba", "Osoba", "Osoba", VariantaPodminkySestavyEnum.Having).FakedataObject = true;
            Podminky.PridejPodminku<UmisteniMajetku>("Misto", "Misto", "Umístění", VariantaPodminkySestavyEnum.Having).FakedataObject = true;


            this.ComboVarianty.DataChanged += ComboVarianty_DataChanged;
        }

        public override List<string> DejVarianty()
        {
            return new List<string>() { "Evidenční stav", "Účetní zůstatky", "Daňové zůstatky" };
        }

        private void ComboVarianty_DataChanged(object sender, EventArgs e)
        {
            if (this.ComboVarianty.Data.ToString() == "Evidenční stav")
            {
                this.comboDruhMajetku.Enabled = true;
                this.comboDruhMajetku.Data = "Drobný i dlouhodobý";
            }
            else
            {
                this.comboDruhMajetku.Enabled = false;
                this.comboDruhMajetku.Data = "Jen dlouhodobý";
            }
        }
    }
}
