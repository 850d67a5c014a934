/*
 * A report form over PohybProduktu records: Init adds two date fields and five filter conditions,
 * PriZmeneVarianty enables or disables the start date for the chosen report variant, and
 * DejObjektPopisu passes both dates and the SazbaSpotrebniDaneLih rate to the output. dejZustatek
 * keeps a running balance across successive rows.
 */
using Torravio.Graphics;
using Torravio.Model;
using DevExpress.XtraEditors;
using Alvilia.Aplikace.Forms;
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Windows.Forms;

namespace Alvilia.Aplikace.Katalog.Ulohy
{
   public class FormSestavaPohybyAlkoholu : FormSestavaTyp2<PohybProduktu>
   {
      private Torravio.Framework.Application.AXDateTimeDataField datetimeEditControlOd;
      private Torravio.Framework.Application.AXDateTimeDataField datetimeEditControlDo;

      public FormSestavaPohybyAlkoholu() : base(null)
      {
      }

      protected override void Init()
      {
         // The base Init runs first, before this form adds its own fields and conditions.
         base.Init();

         this.datetimeEditControlOd = new(this, "datetimeEditControlOdeDne")
         {
            Caption = "Ode dne",
            Data = DateTime.Now.Date,
            Enabled = true
         };
         this.Add(this.datetimeEditControlOd);
         this.datetimeEditControlOd.DataChanged += this.DatetimeEditControlOd_DataChanged;

         this.datetimeEditControlDo = new(this, "datetimeEditControlPoDen")
         {
            Caption = "Po den",
            Data = DateTime.Now.Date,
            Enabled = true
         };
         this.Add(this.datetimeEditControlDo);

         // Each condition gets a key, a property path on PohybProduktu (nested paths such as
         // "Produkt.MS" go through the product), a caption, and the Where variant.
         this.Podminky.PridejPodminku<Produkt>("Produkt", "Produkt", "Produkt", VariantaPodminkySestavyEnum.Where);
         this.Podminky.PridejPodminku<string>("ProduktNazev", "Produkt.Nazev", "Název produktu", VariantaPodminkySestavyEnum.Where);
         this.Podminky.PridejPodminku<MaterialovaSkupina>("ProduktMS", "Produkt.MS", "MS", VariantaPodminkySestavyEnum.Where);
         this.Podminky.PridejPodminku<Sklad>("Sklad", "Sklad", "Sklad", VariantaPodminkySestavyEnum.Where);
         this.Podminky.PridejPodminku<DruhPohybuMaterialu>("DP", "DP", "Druh pohybu", VariantaPodminkySestavyEnum.Where);
      }

      private void DatetimeEditControlOd_DataChanged(object? sender, EventArgs e)
      {
         if (this.datetimeEditControlOd.Data is DateTime od && this.datetimeEditControlDo.Data == null)
         {
         }
      }

      public override List<string> DejVarianty() => ["Obraty sumář", "Obraty detail", "Odvod SD", "Záznam o příjmu lihu", "Záznam o vydání lihu", "Zůstatky"];
      protected override void PriZmeneVarianty()
      {
         base.PriZmeneVarianty();

         // For "Zůstatky" only the end date stays editable; every other variant turns the start
         // date back on.
         if (this.ZvolenaVarianta == "Zůstatky")
         {
            this.datetimeEditControlOd.Enabled = false;
         }
         else
         {
            this.datetimeEditControlOd.Enabled = true;
         }
      }
      /// <summary>
      /// Both date fields must hold a DateTime here, because the casts unbox Data and fail on null.
      /// </summary>
      public override object DejObjektPopisu() => new
      {
         Popis = DejPopisCriteria(),
         OdDne = (DateTime)this.datetimeEditControlOd.Data,
         PoDen = (DateTime)this.datetimeEditControlDo.Data,
         SazbaSD = SupervisorKlasikCore.Nastaveni.SazbaSpotrebniDaneLih,
      };

      private string kodProduktu;
      private string cisloSerie;
      private string kodSkladu;
      private double prubeznyZustatek;

      /// <summary>
      /// Rows must arrive grouped by product, batch and warehouse. When any of the three changes,
      /// the balance restarts at pocStav; otherwise pocStav is ignored. For example, calls
      /// (A,1,S,10,+5), (A,1,S,10,-3) and (B,1,S,20,+2) return 15, 12 and 22. A first call whose
      /// three keys are all null matches the initial null fields, so it adds to 0.
      /// </summary>
      double dejZustatek(string? proProdukt, string? proSarzi, string? proSklad, double pocStav, double obrat)
      {
         if (proProdukt != this.kodProduktu ||
             proSarzi != this.cisloSerie ||
             proSklad != this.kodSkladu
            )
         {
            this.kodProduktu = proProdukt;
            this.kodSkladu = proSklad;
            this.cisloSerie = proSarzi;
            this.prubeznyZustatek = pocStav;
         }

         this.prubeznyZustatek += obrat;
         return this.prubeznyZustatek;
      }
   }
}
