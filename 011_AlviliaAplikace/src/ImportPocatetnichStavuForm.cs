/*
 * Builds a form where the user picks XLS files and document series, then starts one of three
 * separate imports: the address book, products with a receipt date, and accounts. Each import
 * hands the chosen file name to a BLImporty method and shows the log text it returns by ref in the
 * Protokol memo field. Init creates every field and wires the link, click and change events, so it
 * must run before any handler can fire. The series lookups are preset from the current accounting
 * year, and the product button stays disabled until a receipt series is known.
 */
using Torravio.Framework;
using Torravio.Framework.Application;
using DevExpress.Data.Filtering;
using Alvilia.Aplikace;
using Alvilia.Aplikace.Forms;
using System;
using System.ComponentModel;
using System.Linq;
using System.Windows;
using System.Windows.Forms;
using DevExpress.XtraReports.UI;
using Svg.Skia;


namespace Alvilia.Aplikace
{
  public class ImportPocatetnichStavuForm : FormKlasik
  {
      private AXTextDataField TxtBoxJmenoSouboruAdresar;
      private AXTextDataField TxtBoxJmenoSouboruProdukty;
      private AXTextDataField TxtBoxJmenoSouboruUcty;
      /// <summary>
      /// Receipt series for the product import; picking a series here also resets the receipt date
      /// when no default series was found at start.
      /// </summary>
      private AXLookUpControl radaDokladyPrijemkaLookUp;
      private AXLookUpControl radaDokladyUctoLookUp;
      private AXMemoDataField MemoDataFieldProtokol;
      /// <summary>
      /// Receipt date passed to the product import, preset to the start date of the accounting year
      /// of the default or chosen series.
      /// </summary>
      private AXDateTimeDataField dateEditDatumPrijemky;
      private AXButtonDataField importAdresarButton;
      private AXButtonDataField importProduktyButton;
      private AXButtonDataField importUctyButton;

     public ImportPocatetnichStavuForm(AXFormTask task = null)
          : base(task)
      {
      }
      protected override void Init()
      {
          base.Init();

          // Makes the fields editable so that file names, series and the date can be entered.
          base.ReadOnly = false;
          // The current accounting year, used below to find default series for both lookups and to
          // set the fallback receipt date.
          UcetniRok aktualniRok = UcetniRok.DejAktualniRok(DatovyProstor.Session);

          TxtBoxJmenoSouboruAdresar = new AXTextDataField(this, null)
          {
              Name = "TxtBoxJmenoSouboruAdresar",
              Caption = "XLS oubor s adresářem"
          };
          // As a hyperlink the field is filled through its LinkOpened handler, which writes the
          // path chosen in a file dialog into Data.
          TxtBoxJmenoSouboruAdresar.IsHyperlink = true;
          TxtBoxJmenoSouboruAdresar.LinkOpened += TxtBoxJmenoSouboruAdresar_LinkOpened;
          Add(TxtBoxJmenoSouboruAdresar);

          importAdresarButton = new AXButtonDataField(this, nameof(importAdresarButton))
          {
              Caption = "Importovat adresář",
          };

          Add(importAdresarButton);
          importAdresarButton.Clicked += ImportAdresarButton_Clicked;
         
          TxtBoxJmenoSouboruProdukty = new AXTextDataField(this, null)
          {
              Name = "TxtBoxJmenoSouboruProdukty",
              Caption = "XLS soubor s produkty"
          };
          TxtBoxJmenoSouboruProdukty.IsHyperlink = true;
          TxtBoxJmenoSouboruProdukty.LinkOpened += TxtBoxJmenoSouboruProdukty_LinkOpened;
          Add(TxtBoxJmenoSouboruProdukty);

          radaDokladyPrijemkaLookUp = new AXLookUpControl(this, nameof(radaDokladyPrijemkaLookUp)) { DataMemberInfo = typeof(RadaDokladu), Caption = "Počáteční stav zásob zapsat příjemkou řady" };
        

          // Key of the data info for the Prijemka type; the first series of the current year whose
          // document type has this key becomes the default.
          int idDatainfoPR = SupervisorKlasikCore.DejKlicDataInfa(typeof(Prijemka));
          RadaDokladu radaDokladuDoklad = DatovyProstor.Query<RadaDokladu>().FirstOrDefault(x => x.UcetniRok == aktualniRok && x.TypDokladu.Oid == idDatainfoPR);
          Add(radaDokladyPrijemkaLookUp);

          dateEditDatumPrijemky = new AXDateTimeDataField(this, nameof(dateEditDatumPrijemky)) { Caption = "Datum příjmu" }; ;
          Add(dateEditDatumPrijemky);

          importProduktyButton = new AXButtonDataField(this, nameof(importProduktyButton))
          {
              Caption = "Importovat produkty",
          };
          Add(importProduktyButton);
          importProduktyButton.Clicked += importProduktyButton_Clicked;

          // With a default series the lookup is preset and the product import is enabled at once.
          // Otherwise the button starts disabled, and DataChanged, which is attached only in this
          // branch, enables it when a series is picked.
          if (radaDokladuDoklad != null)
          {
              dateEditDatumPrijemky.Data = radaDokladuDoklad.UcetniRok.DatumOd;
              importProduktyButton.Enabled = true;

             
              radaDokladyPrijemkaLookUp.Data = radaDokladuDoklad;
              // Limits the lookup to series whose document type is the receipt type.
              radaDokladyPrijemkaLookUp.Criteria = new BinaryOperator("TypDokladu.Oid",  idDatainfoPR);
          } 
          else 
          {
              dateEditDatumPrijemky.Data = aktualniRok.DatumOd;
              importProduktyButton.Enabled = false;

              radaDokladyPrijemkaLookUp.Criteria = new BinaryOperator("TypDokladu.Oid", idDatainfoPR);
              radaDokladyPrijemkaLookUp.DataChanged += RadaDokladyPrijemkaLookUp_DataChanged;
          }    
          

          #region účty

          TxtBoxJmenoSouboruUcty = new AXTextDataField(this, null)
          {
              Name = "TxtBoxJmenoSouboruUcty",
              Caption = "XLS soubor s účty"
          };
          TxtBoxJmenoSouboruUcty.IsHyperlink = true;
          TxtBoxJmenoSouboruUcty.LinkOpened += TxtBoxJmenoSouboruUcty_LinkOpened;
          Add(TxtBoxJmenoSouboruUcty);

          radaDokladyUctoLookUp = new AXLookUpControl(this, nameof(radaDokladyUctoLookUp)) { DataMemberInfo = typeof(RadaDokladu), Caption = "Počáteční stav účtů zapsat dokladem řady" }; ;


          int idDatainfoUD = SupervisorKlasikCore.DejKlicDataInfa(typeof(ObecnyUcetniDoklad));
          // Same search for accounting documents, but Data is set even when no series is found,
          // and the accounts button is enabled in both cases.
          RadaDokladu radaDokladuDokladUcto = DatovyProstor.Query<RadaDokladu>().FirstOrDefault(x => x.UcetniRok == aktualniRok && x.TypDokladu.Oid == idDatainfoUD);

          radaDokladyUctoLookUp.Data = radaDokladuDokladUcto;
          radaDokladyUctoLookUp.Criteria = new BinaryOperator("TypDokladu.Oid", idDatainfoUD);
          Add(radaDokladyUctoLookUp);

          importUctyButton = new AXButtonDataField(this, nameof(importUctyButton))
          {
              Caption = "Importovat účty",
          };
          Add(importUctyButton);
          importUctyButton.Clicked += ImportUctyButton_Clicked;
          #endregion
          MemoDataFieldProtokol = new AXMemoDataField(this, nameof(MemoDataFieldProtokol)) { Caption="Protokol" };
          Add(MemoDataFieldProtokol);

         
        }

      /// <summary>
      /// Clearing the selection leaves both the date and the button unchanged, so the button stays
      /// enabled once any series has been chosen.
      /// </summary>
      private void RadaDokladyPrijemkaLookUp_DataChanged(object sender, EventArgs e)
      {
          if (radaDokladyPrijemkaLookUp.Data != null)
          {
              RadaDokladu rd = (RadaDokladu)radaDokladyPrijemkaLookUp.Data;
              dateEditDatumPrijemky.Data = rd.UcetniRok.DatumOd;
              importProduktyButton.Enabled = true;
         }
      }

      #region Ovladace

      private void TxtBoxJmenoSouboruAdresar_LinkOpened(object sender, EventArgs e)
        {
            using (OpenFileDialog openFileDialog = new OpenFileDialog())
            {
                // On Cancel the path already in the field is kept; the other two link handlers
                // work the same way.
                if (openFileDialog.ShowDialog() == System.Windows.Forms.DialogResult.OK)
                    TxtBoxJmenoSouboruAdresar.Data = openFileDialog.FileName;
            }
        }

        void TxtBoxJmenoSouboruUcty_LinkOpened(object sender, EventArgs e)
        {
            using (OpenFileDialog openFileDialog = new OpenFileDialog())
            {
                if (openFileDialog.ShowDialog() == System.Windows.Forms.DialogResult.OK)
                    TxtBoxJmenoSouboruUcty.Data = openFileDialog.FileName;
            }
        }

        private void TxtBoxJmenoSouboruProdukty_LinkOpened(object sender, EventArgs e)
        {
            using (OpenFileDialog openFileDialog = new OpenFileDialog())
            {
                if (openFileDialog.ShowDialog() == System.Windows.Forms.DialogResult.OK)
                    TxtBoxJmenoSouboruProdukty.Data = openFileDialog.FileName;
            }
        }

        /// <summary>
        /// A path that is null, not a string or whitespace skips the import with no message;
        /// otherwise BLImporty receives the data space and path, fills protokol by ref, and the
        /// memo shows it.
        /// </summary>
        private void ImportAdresarButton_Clicked(object sender, EventArgs e)
        {
            string jmenoSouboru = "";
            string protokol = "";

            object data = TxtBoxJmenoSouboruAdresar.Data;
            if (data is string xlsSoubor)
            {
                jmenoSouboru = xlsSoubor;
            }

            if (!string.IsNullOrWhiteSpace(jmenoSouboru))
            {
                BLImporty.NactiPocatecniStavyAdresarXLS(this.DatovyProstor, jmenoSouboru, ref protokol);
                MemoDataFieldProtokol.Data = protokol;
            } 

        }

        /// <summary>
        /// Works like the address-book import but also passes the chosen accounting-document
        /// series; with nothing selected rd stays null and is passed on as null.
        /// </summary>
        private void ImportUctyButton_Clicked(object sender, EventArgs e)
        {
            string jmenoSouboru = "";
            string protokol = "";

            object data = TxtBoxJmenoSouboruUcty.Data;
            if (data is string xlsSoubor)
            {
                jmenoSouboru = xlsSoubor;
            }

            RadaDokladu rd = null;
            if (radaDokladyUctoLookUp.Data is RadaDokladu radaDokladu)
            {
                rd = radaDokladu;
            }

            if (!string.IsNullOrWhiteSpace(jmenoSouboru))
            {
                BLImporty.NactiPocatecniStavyUctoXLS(this.DatovyProstor, jmenoSouboru, rd, ref protokol);
                MemoDataFieldProtokol.Data = protokol;
            }

        }

        /// <summary>
        /// Unlike the other two imports, this one writes a message to the memo when no file is
        /// chosen and also needs a DateTime in the receipt date field; rd may be null.
        /// </summary>
        private void importProduktyButton_Clicked(object sender, EventArgs e)
        {
            string jmenoSouboru = "";
            string protokol = "";

            object data = TxtBoxJmenoSouboruProdukty.Data;
            if (data is string xlsSoubor)
            {
                jmenoSouboru  = xlsSoubor;
            }

            RadaDokladu rd = null;
            if (radaDokladyPrijemkaLookUp.Data is RadaDokladu radaDokladu)
            {
                rd = radaDokladu;
            }

            if (!string.IsNullOrWhiteSpace(jmenoSouboru))
            {
                // An empty date field is reported in the log and the import is not started.
                if (!(dateEditDatumPrijemky.Data is DateTime datumParu))
                {
                    MemoDataFieldProtokol.Data = "CHYBA - Není vyplněno datum příjmu.";
                    return;
                }

                // The receipt date is passed last, after the ref log.
                BLImporty.NactiPocatecniStavyZasobXLS(this.DatovyProstor, jmenoSouboru, rd, ref protokol, datumParu);
                MemoDataFieldProtokol.Data = protokol;
            } else
            {
                MemoDataFieldProtokol.Data = "CYHBA - Není vybrán vstupní soubor pro import katalogu produktů.";
            }

        }
        #endregion


    }

}
