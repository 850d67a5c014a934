/*
 * Creates and reverses the yearly tax depreciation entries of an asset register, kept as rows of a
 * year-end asset change document. GenerujMenu resolves the current year, the "ZO" document series
 * for that year and the change kinds with codes "89" and "70", builds the form's controls and
 * writes any missing setup to the protocol memo. The compute handler finds or creates the document
 * and fills it with one depreciation row per eligible asset and one residual-value row per asset
 * retired in the year. The storno handler removes those two kinds of rows again. Both handlers
 * save through DatovyProstor and report counts and totals in the memo. Storno matches rows against
 * the change kinds stored by GenerujMenu, so GenerujMenu must run before its button is used.
 */
using Torravio.Framework;
using System;
using Torravio.Framework.Application;
using Alvilia.Aplikace.Forms;
using System.Linq;
using System.Runtime.CompilerServices;
using DevExpress.Xpo;

namespace Alvilia.Aplikace
{
  public class FormDanoveOdpisy : FormKlasik
  {
    private AXButtonDataField tlacitkoVypocist;
    private AXButtonDataField tlacitkoStornovat;
    private AXLookUpControl hledacekRok;
    private AXMemoDataField MemoDataFieldProtokol;
    private AXTextDataField txtRok;
    private AXLabelControl lblRok;
    /// <summary>
    /// Year, series and change kinds resolved by GenerujMenu; storno overwrites zaRok and
    /// radaUzaverky with the year chosen in the lookup and its series, and NastavControls reads
    /// them to decide which button is enabled.
    /// </summary>
    private UcetniRok? zaRok;
    private RadaDokladu? radaUzaverky;
    private DruhZmenyMajetku? dzOdpis;
    private DruhZmenyMajetku? dzCenaVyrazeni;

    public FormDanoveOdpisy(AXFormTask task = null) : base(task)
    { }

    protected override void Init()
    {
      base.Init();

    }

    public override void GenerujMenu()
    {
      base.GenerujMenu();
      // Accumulates setup problems: the year branch assigns it, and the change-kind checks append,
      // so every missing item appears in the memo.
      string strZprava = "";

      int diZmenaMajetku = SupervisorKlasikCore.DejKlicDataInfa(typeof(ZmenaMajetku));

      zaRok = UzaverkaMajetku.DejAktualniRok(DataSpace.Session);
      // Without a current year the series cannot be looked up, so it is cleared and the year
      // message starts the protocol.
      if (zaRok == null)
      {
        radaUzaverky = null;
        strZprava = $"Nenalezen aktuální rok evidence majetku{Environment.NewLine}";
      }
      else
      {
        // The series is matched on three keys: the year, the document type key of ZmenaMajetku and
        // the series code "ZO".
        radaUzaverky = DatovyProstor.Query<RadaDokladu>().FirstOrDefault(
          x => x.UcetniRok.Oid == zaRok.Oid && x.TypDokladu.Oid == diZmenaMajetku && x.Rada == "ZO");
        if (radaUzaverky == null)
        {
          strZprava = $"Nenalezena řada ZO změnových dokladů pro odpis v roce {zaRok.Nazev}{Environment.NewLine}";
        }
      }

      dzOdpis = DatovyProstor.Query<DruhZmenyMajetku>().FirstOrDefault(x => x.Kod == "89");
      if (dzOdpis == null)
      {
        strZprava += $"Nenalezen druh změny pro daňový odpis - kód 89{Environment.NewLine}";
      }
      dzCenaVyrazeni = DatovyProstor.Query<DruhZmenyMajetku>().FirstOrDefault(x => x.Kod == "70");
      if (dzCenaVyrazeni == null)
      {
        strZprava += $"Nenalezen druh změny pro zůst. cenu vyřazení - kód 70{Environment.NewLine}";
      }


      // The lookup is preselected with the current year; both handlers read their year from this
      // control, not from zaRok.
      hledacekRok = new AXLookUpControl(this, "hledacekRok");
      hledacekRok.Caption = "Za rok";
      hledacekRok.LookupClassinfo = DataSpace.Session.GetClassInfo(typeof(UcetniRok));
      hledacekRok.DataMemberInfo = new AXMemberInfo(typeof(UcetniRok));
      hledacekRok.Data = zaRok;

      Add(hledacekRok);

      // The text field and the label show only the year name, are read-only and disabled, and stay
      // empty when no current year exists.
      txtRok = new AXTextDataField(this, "txtRok");
      txtRok.Caption = "Za rok";
      txtRok.Data = zaRok?.Nazev;
      txtRok.ReadOnly = true;
      txtRok.Enabled = false;
      Add(txtRok);

      lblRok = new AXLabelControl(this, "lblRok");
      lblRok.Caption = "Za rok";
      lblRok.Data = zaRok?.Nazev;
      lblRok.ReadOnly = true;
      lblRok.Enabled = false;
      Add(lblRok);

      tlacitkoVypocist = new AXButtonDataField(this);
      tlacitkoVypocist.Name = "tlacitkoVypocist";
      tlacitkoVypocist.Caption = "Vypočíst";
      Add(tlacitkoVypocist);
      tlacitkoVypocist.Clicked += TlacitkoVypocist_Clicked;

      tlacitkoStornovat = new AXButtonDataField(this);
      tlacitkoStornovat.Name = "tlacitkoStornovat";
      tlacitkoStornovat.Caption = "Stornovat";
      Add(tlacitkoStornovat);
      tlacitkoStornovat.Clicked += TlacitkoStornovat_Clicked;

      MemoDataFieldProtokol = new AXMemoDataField(this, "MemoDataFieldProtokol");
      MemoDataFieldProtokol.Caption = "Protokol";
      Add(MemoDataFieldProtokol);
      // The memo is filled only when a setup problem was found, so with complete setup it starts
      // empty.
      if (!string.IsNullOrWhiteSpace(strZprava)) MemoDataFieldProtokol.Data = strZprava;
    }

    /// <summary>
    /// Storno daňových odpisů
    /// </summary>
    private void TlacitkoStornovat_Clicked(object sender, EventArgs e)
    {
      string strZprava = "";
      try
      {
        int diZmenaMajetku = SupervisorKlasikCore.DejKlicDataInfa(typeof(ZmenaMajetku));
            
        // The year comes from the lookup; without a selection, or with a value that is not a
        // UcetniRok, nothing is changed.
        if (hledacekRok.Data is not UcetniRok kRok)
        {
          SupervisorCore.ShowDialogMessage($"Nezadán rok pro daňový odpis");
          return;
        }
            
        RadaDokladu? kRada = DatovyProstor.Query<RadaDokladu>().FirstOrDefault(
          x => x.UcetniRok.Oid == kRok.Oid && x.TypDokladu.Oid == diZmenaMajetku && x.Rada == "ZO");
        if (kRada == null)
        {
          SupervisorCore.ShowDialogMessage($"Nenalezena řada dokladů pro odpis");
          return;
        }
        radaUzaverky = kRada;
        zaRok = kRok;

        if (kRok != null && kRada != null)
        {
          // The document is the one whose number equals the series' CisloDo, the same one the
          // compute handler fills.
          var kCisloDokladu = radaUzaverky.CisloDo;
          ZmenaMajetku? zmenaMajetku = DatovyProstor.Query<ZmenaMajetku>().Where(x => x.Cislo == kCisloDokladu && x.Rada.Oid == radaUzaverky.Oid).FirstOrDefault();
          if (zmenaMajetku is ZmenaMajetku kZmenaMajetku)
          {
            strZprava = $"Doklad {kZmenaMajetku.ThisString} ze dne {kZmenaMajetku.Datum.Date:d}{Environment.NewLine}";
            SupervisorCore.ShowWaitWindow($"Stornují se daňové odpisy - doklad {kZmenaMajetku.ThisString}");

            // Counts and sums are taken before deletion so the protocol can report what was
            // removed; rows with no change kind are excluded from both.
            var kPocetOdpisu = kZmenaMajetku.Radky.Where(x => x.DruhZmeny != null && x.DruhZmeny.Oid == dzOdpis?.Oid).Count();
            var kCastkaOdpisu = kZmenaMajetku.Radky.Where(x => x.DruhZmeny != null && x.DruhZmeny.Oid == dzOdpis?.Oid).Sum(x => x.Castka);
            var kPocetCV = kZmenaMajetku.Radky.Where(x => x.DruhZmeny != null && x.DruhZmeny.Oid == dzCenaVyrazeni?.Oid).Count();
            var kCastkaCV = kZmenaMajetku.Radky.Where(x => x.DruhZmeny != null && x.DruhZmeny.Oid == dzCenaVyrazeni?.Oid).Sum(x => x.Castka);

            // The matching rows are collected into a list before Delete so that deletion does not
            // run over the live Radky enumeration; rows of any other kind stay on the document.
            DatovyProstor.Session.Delete(kZmenaMajetku.Radky.Where(
              x => x.DruhZmeny != null && ((x.DruhZmeny.Oid == dzOdpis?.Oid) || (x.DruhZmeny.Oid == dzCenaVyrazeni?.Oid))).ToList());
            if (!DatovyProstor.Ulozit())
            {
              SupervisorCore.ShowDialogMessage("Chyba při uložení storna daňových odpisů");
              strZprava += $"{Environment.NewLine}Nezdařilo se uložení storna";
            }
            else
            {
              strZprava += $"{Environment.NewLine}" +
                           $"Stornovány daňové odpisy za rok {kRok.Nazev}{Environment.NewLine}" +
                           $"Celkem {kCastkaOdpisu:C} Kč pro {kPocetOdpisu} karet{Environment.NewLine}";
              strZprava += $"{Environment.NewLine}" +
                           $"Stornována daňová zůstatková cena vyřazení za rok {kRok.Nazev}{Environment.NewLine}" +
                           $"Celkem {kCastkaCV:C} Kč pro {kPocetCV} karet{Environment.NewLine}";
            }
            // The protocol is written on both save outcomes, so a failed storno still shows which
            // document was targeted.
            MemoDataFieldProtokol.Data = strZprava;
          }
          else
          {
            SupervisorCore.ShowDialogMessage($"Nenalezen změnový doklad č.{kCisloDokladu}");
            strZprava += $"{Environment.NewLine}Nenalezen změnový doklad pro daňové odpisy č.{kCisloDokladu}";
            MemoDataFieldProtokol.Data = strZprava;
          }
            
        }
      }
      catch (Exception ex)
      {
        SupervisorCore.ShowException(ex);
        return;    
      }
      finally
      {
        // Runs on every exit, including the early validation returns and exceptions, so the wait
        // window never stays open.
        SupervisorCore.HideWaitForm();
      }
    }

    /// <summary>
    /// Vytvoření daňových odpisů
    /// </summary>
    private void TlacitkoVypocist_Clicked(object sender, System.EventArgs e)
    {
      string strZprava = "";
      try
      {
        int diZmenaMajetku = SupervisorKlasikCore.DejKlicDataInfa(typeof(ZmenaMajetku));
          
        if (hledacekRok.Data is not UcetniRok prRok)
        {
          SupervisorCore.ShowDialogMessage($"Nezadán rok pro daňový odpis");
          return;
        }

        RadaDokladu? prRada = DatovyProstor.Query<RadaDokladu>().FirstOrDefault(
          x => x.UcetniRok.Oid == prRok.Oid && x.TypDokladu.Oid == diZmenaMajetku && x.Rada == "ZO");
        if (prRada == null)
        {
          SupervisorCore.ShowDialogMessage($"Nenalezena řada dokladů pro odpis");
          return;
        }
        // Unlike storno, this handler looks the change kinds up again and stops if either is
        // missing, so it does not depend on the fields set by GenerujMenu.
        DruhZmenyMajetku? ddzOdpis = DatovyProstor.Query<DruhZmenyMajetku>().FirstOrDefault(x => x.Kod == "89");
        if (ddzOdpis == null)
        {
          SupervisorCore.ShowDialogMessage($"Nenalezen druh změny pro odpis - kód 89");
          return;
        }
        DruhZmenyMajetku? ddzCenaVyrazeni = DatovyProstor.Query<DruhZmenyMajetku>().FirstOrDefault(x => x.Kod == "70");
        if (ddzCenaVyrazeni == null)
        {
          SupervisorCore.ShowDialogMessage($"Nenalezen druh změny pro zůst. cenu vyřazení - kód 70");
          return;
        }

        var kCisloDokladu = prRada.CisloDo;
        ZmenaMajetku? zmenaMajetku = DatovyProstor.Query<ZmenaMajetku>().Where(x => x.Cislo == kCisloDokladu && x.Rada.Oid == prRada.Oid).FirstOrDefault();
        if (zmenaMajetku != null)
        {
          // Confirmation is asked when the document has any rows, but only rows of kinds "89" and
          // "70" are deleted; answering No leaves the document untouched.
          if (zmenaMajetku.Radky.Count > 0)
          {
            if (Torravio.Framework.SupervisorCore.ShowDialogMessage(
                  $"Doklad {zmenaMajetku.ThisString} ze dne {zmenaMajetku.Datum.Date:d} již obsahuje odpisy.{Environment.NewLine}Vymazat je a vytvořit znovu?",
                  "Odpisy již vytvořeny", SupervisorCore.AXDialogButtons.YesNo) == SupervisorCore.AXDialogResultEnum.No)
            {
              return;
            }
          }
          DatovyProstor.Session.Delete(zmenaMajetku.Radky.Where(
            x => x.DruhZmeny != null && ((x.DruhZmeny.Oid == ddzOdpis.Oid) || (x.DruhZmeny.Oid == ddzCenaVyrazeni.Oid))).ToList());
        }
        else
        {
          // With no existing document one is created for the series and number; if the result is
          // not a ZmenaMajetku, zmenaMajetku stays null and the error message further down is
          // shown.
          Doklad? zalozny = Doklad.Poridit(prRada, kCisloDokladu);
          if (zalozny is ZmenaMajetku kZmenaMajetku)
          {
            zmenaMajetku = kZmenaMajetku;
          }
        }

        if (zmenaMajetku != null)
        {
          // Both an existing and a newly created document are marked as a closing document and
          // later re-dated to the year's end date.
          zmenaMajetku.DruhDokladu = DruhZmenovehoDokladuMajetkuEnum.Uzávěrkový_doklad;

          strZprava = $"Doklad {zmenaMajetku.ThisString} ke dni {zmenaMajetku.Datum.Date:d}{Environment.NewLine}";
          SupervisorCore.ShowWaitWindow($"Vytváří se daňové odpisy - doklad {zmenaMajetku.ThisString}");

          DateTime datumOdpisu = prRok.DatumDo;
          UcetniMesic? posledniMesic = prRok.UcetniMesice.Where(x => x.Typ == TypUcetnihoMesiceEnum.MěsíčníObrat).OrderByDescending(x => x.Cislo).FirstOrDefault();

          zmenaMajetku.Datum = datumOdpisu;

          decimal dsoucetOdpisu = 0;
          int dpocet = 0;

          // Small assets are skipped. Retired assets are taken only if retirement falls in the end
          // date's year or later, so an asset retired in an earlier year is excluded.
          foreach (Majetek majetek in DatovyProstor.Query<Majetek>().Where(x => !x.JeDrobny && ((x.DatumVyrazeni == null) || (x.DatumVyrazeni.Value.Year >= datumOdpisu.Year))))
          {
            var kCisloPU = majetek.Cislo;
            Tuple<decimal, string> kVysledek;
            // When tax depreciation equals accounting depreciation, the amount is the sum of the
            // asset's movements whose accounting kind is Odpis and whose date lies between DatumOd
            // and DatumDo inclusive, with no note. Otherwise BLMajetek supplies the amount and an
            // optional note.
            if (majetek.ZpusobDanovychOdpisu == ZpusobDanovehoOdpisuMajetkuEnum.Účetní_odpisy_uznané_daňově)
            {
              kVysledek = new Tuple<decimal, string>(majetek.Pohyby.Where(
                p => p.DruhZmeny.DruhZmenyUcetni == CastkaZmenyMajetkuEnum.Odpis && p.DatumZmeny >= prRok.DatumOd && p.DatumZmeny <= prRok.DatumDo).Sum(x => x.Castka), null);
            }
            else
            {
              kVysledek = BLMajetek.DejDanovyOdpis(majetek, prRok);
            }
                
            // A zero amount creates no row and is not counted. For example, three assets at 1200,
            // 0 and 800 give two rows, a count of 2 and a total of 2000.
            if (kVysledek.Item1 != 0)
            {
              RadekZmenaMajetku odpis = new RadekZmenaMajetku(DatovyProstor);
              odpis.Majetek = majetek;
              odpis.DruhZmeny = ddzOdpis;
              odpis.DatumZmeny = datumOdpisu;
              // Depreciation rows carry one year of depreciation, while residual-value rows below
              // carry zero.
              odpis.LetOdpisovani = 1;
              odpis.Castka = kVysledek.Item1;
              dsoucetOdpisu += kVysledek.Item1;
              dpocet++;

              // Only results with a non-blank note get their own protocol line, with asset number,
              // amount and note.
              if (!string.IsNullOrWhiteSpace(kVysledek.Item2))
              {
                strZprava += $"Odpis {majetek.Cislo} {odpis.Castka}";
                strZprava += $" - {kVysledek.Item2}";
                strZprava += Environment.NewLine;
              }
              zmenaMajetku.Radky.Add(odpis);
            }
          }

          strZprava += $"{Environment.NewLine}" +
                       $"Vytvořeny daňové odpisy za rok {prRok.Nazev}{Environment.NewLine}" +
                       $"Celkem {dsoucetOdpisu:C} Kč pro {dpocet} karet{Environment.NewLine}";


          decimal kSoucetCenaVyrazeni = 0;
          int kpocetVyrazeni = 0;
          // The second pass takes non-small assets retired in the same year as the end date and
          // books their remaining tax value.
          foreach (Majetek majetek in DatovyProstor.Query<Majetek>().Where(x => !x.JeDrobny && x.DatumVyrazeni.Value.Year == datumOdpisu.Year))
          {
            var kCisloPU = majetek.Cislo;
            var kZUcetni = majetek.ZustatekDanovy;
            // An asset already fully written off for tax has a zero remainder and gets no row.
            if (kZUcetni != 0)
            {
              RadekZmenaMajetku odpis = new RadekZmenaMajetku(DatovyProstor);
              odpis.Majetek = majetek;
              odpis.DruhZmeny = ddzCenaVyrazeni;
              // This row is dated to the retirement date, not to the year's end date used for
              // depreciation rows.
              odpis.DatumZmeny = majetek.DatumVyrazeni.Value;
              odpis.LetOdpisovani = 0;
              odpis.Castka = kZUcetni;
              kSoucetCenaVyrazeni += kZUcetni;
              kpocetVyrazeni++;
              zmenaMajetku.Radky.Add(odpis);
            }
          }
          strZprava += $"{Environment.NewLine}" +
                       $"Vygenerována daňová zůstatková cena vyřazení za rok {prRok.Nazev}{Environment.NewLine}" +
                       $"Celkem {kSoucetCenaVyrazeni:C} Kč pro {kpocetVyrazeni} karet{Environment.NewLine}";

          // One save commits the deletions and both sets of new rows together; on failure the
          // message of DatovyProstor.Exception is shown and appended to the protocol.
          if (DatovyProstor.Ulozit())
          {
            SupervisorCore.ShowDialogMessage($"Vytvořeny odpisy pro rok {prRok.Nazev}{Environment.NewLine}");
          }
          else
          {
            SupervisorCore.ShowDialogMessage($"Chyba při uložení daňových odpisů - {DatovyProstor.Exception.Message}");
            strZprava += $"Nezdařilo se uložení změnového dokladu - {DatovyProstor.Exception.Message}";
          }
          MemoDataFieldProtokol.Data = strZprava;
        }
        else
        {
          // Reached when the document could be neither found nor created; the series object is
          // formatted into the message.
          SupervisorCore.ShowDialogMessage($"Nelze pořídit změnový doklad - řada {prRada} číslo {kCisloDokladu}");
        }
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
    /// Enables compute when the series' CisloDo document is missing or has no rows, and storno when
    /// it has rows of any kind. Both buttons are disabled while the year or the series is unknown.
    /// </summary>
    private void NastavControls()
    {
      if (zaRok != null && radaUzaverky != null)
      {
        var kPocetRadku = 0;
        long kCisloDokladu = radaUzaverky.CisloDo;
        ZmenaMajetku? zmenaMajetku = DatovyProstor.Query<ZmenaMajetku>().Where(x => x.Cislo == kCisloDokladu && x.Rada.Oid == radaUzaverky.Oid).FirstOrDefault();
        if (zmenaMajetku != null)
        {
          kPocetRadku = zmenaMajetku.Radky.Count();
        }

        if (kPocetRadku == 0)
        {
            tlacitkoVypocist.Enabled = true;
            tlacitkoStornovat.Enabled = false;
        }
        else
        {
            tlacitkoVypocist.Enabled = false;
            tlacitkoStornovat.Enabled = true;
        }
      }
      else
      {
          tlacitkoVypocist.Enabled = false;
          tlacitkoStornovat.Enabled = false;
      }
    }

    public override void PriAktualizaciMenu()
    {
      base.PriAktualizaciMenu();
    }
  }
}
