/*
 * Employee card with four actions: create the next monthly period, compute annual tax settlement,
 * bulk-import statistical attributes from a spreadsheet, and open a linked employee report.
 * PriAktualizaciMenu works out which month the next-month button would create and stores it in
 * zalozitObdobiMesic and zalozitObdobiRok; the click handler reads only those fields, so a menu
 * refresh must run first. PoNacti uses the NastavitRok and NastavitMesic parameters to switch the
 * loaded employee to a chosen period. Opening a report is delegated to
 * KartaZamestnanecHlaseniForm.OtevriNavazaneHlaseni after the selected report row is located.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using Torravio.Framework;
using Torravio.Framework.Application;
using static Torravio.Framework.SupervisorCore;
using DevExpress.Xpo;
using DevExpress.Spreadsheet;
using Alvilia.Aplikace.Forms;
using System.Windows.Forms;


namespace Alvilia.Aplikace
{
  public class KartaZamestnanec : Uloha
  {
    public KartaZamestnanec()
    {
      Caption = "Zaměstnanec";
    }

    protected override object GetFormInternal()
    {
      return new KartaZamestnanceForm();

    }

  }


  public class KartaZamestnanceForm : FormKarta<Zamestnanec>
  {
    public AXButtonDataField tlacitkoNovyMesic;
    public AXButtonDataField tlacitkoRocniZuctovaniDane;
    public AXButtonDataField tlacitkoImportStatistika;
    public AXButtonDataField tlacitkoOtevritHlaseniZamestnance;
    /// <summary>
    /// One spreadsheet row's values; the import below reads cells directly and does not fill this
    /// class.
    /// </summary>
    public class PolozkaImportuStatistiky
    {

      public bool Vedouci { get; set; }
      public string Jmeno { get; set; } = string.Empty;
      public string Vzdelani { get; set; } = string.Empty;
      public string OborVZD { get; set; } = string.Empty;
      public string CZICSE { get; set; } = string.Empty;
      public string CZISCO { get; set; } = string.Empty;

    }

    private int? _NastavitMesic;
    [Parameter]
    public int? NastavitMesic
    {
      get
      {
        return _NastavitMesic;
      }
      set
      {
        _NastavitMesic = value;
      }
    }

    private int? _NastavitRok;
    [Parameter]
    public int? NastavitRok
    {
      get
      {
        return _NastavitRok;
      }
      set
      {
        _NastavitRok = value;
      }

    }
    /// <summary>
    /// Period the next-month button will create; zero in either field means creation is blocked,
    /// which the click handler checks.
    /// </summary>
    public int zalozitObdobiMesic;
    public int zalozitObdobiRok;

    public KartaZamestnanceForm(AXFormTask task = null) : base(task)
    {
    }

    // Add here the logic to be executed at the startup of the class
    protected override void Init()
    {
      base.Init();
      tlacitkoNovyMesic = new AXButtonDataField(this);
      tlacitkoNovyMesic.Name = "tlacitkoNovyMesic";
      tlacitkoNovyMesic.Caption = "Nový měsíc";
      tlacitkoNovyMesic.Clicked += TlacitkoNovyMesic_Clicked;
      Add(tlacitkoNovyMesic);
      tlacitkoRocniZuctovaniDane = new AXButtonDataField(this);
      tlacitkoRocniZuctovaniDane.Name = "tlacitkoRocniZuctovaniDane";
      tlacitkoRocniZuctovaniDane.Caption = "Vypočíst roční zúčtování";
      tlacitkoRocniZuctovaniDane.Clicked += TlacitkoRocniZuctovaniDane_Clicked;
      Add(tlacitkoRocniZuctovaniDane);
      tlacitkoImportStatistika = new AXButtonDataField(this);
      tlacitkoImportStatistika.Name = "tlacitkoImportStatistika";
      tlacitkoImportStatistika.Caption = "Importuj statistická data z Excelu";
      tlacitkoImportStatistika.Clicked += TlacitkoImportStatistika_Clicked;
      Add(tlacitkoImportStatistika);
      tlacitkoOtevritHlaseniZamestnance = new AXButtonDataField(this);
      tlacitkoOtevritHlaseniZamestnance.Name = "tlacitkoOtevritHlaseniZamestnance";
      tlacitkoOtevritHlaseniZamestnance.Caption = "Otevřít hlášení";
      tlacitkoOtevritHlaseniZamestnance.Clicked += TlacitkoOtevritHlaseniZamestnance_Clicked;
      Add(tlacitkoOtevritHlaseniZamestnance);
    }

    private async void TlacitkoOtevritHlaseniZamestnance_Clicked(object sender, EventArgs e) {
      ZamestnanecHlaseni hlaseni = DejVybraneHlaseniZamestnance(sender);
      if (hlaseni == null) {
        SupervisorCore.ShowDialogMessage("Nejdříve vyberte řádek hlášení zaměstnance.", "", AXDialogButtons.OK, AXDialogIcons.Information);
        return;
      }

      await KartaZamestnanecHlaseniForm.OtevriNavazaneHlaseni(this, hlaseni);
    }

    /// <summary>
    /// Search order is the clicked control's own data, then a data description on it resolved in
    /// DataSpace, then focused rows of DataSources, then focused rows of Components; the first
    /// ZamestnanecHlaseni found wins, and null means no match anywhere.
    /// </summary>
    private ZamestnanecHlaseni DejVybraneHlaseniZamestnance(object sender) {
      if (sender is AXControl button) {
        if (button.DataSource?.Data is ZamestnanecHlaseni hlaseni) {
          return hlaseni;
        }

        if (button.DataSource?.Data is IAXDataDescription description) {
          // The description is resolved against this form's DataSpace, so the returned object
          // belongs to the same session as the card.
          if (description.GetDataObject(DataSpace) is ZamestnanecHlaseni hlaseniZDescription) {
            return hlaseniZDescription;
          }
        }
      }

      foreach (IAXFocusedDataProvider provider in DataSources.OfType<IAXFocusedDataProvider>()) {
        if (provider.FocusedDataObject is ZamestnanecHlaseni hlaseni) {
          return hlaseni;
        }

        if (provider.FocusedDataObject?.GetDataObject(DataSpace) is ZamestnanecHlaseni hlaseniZAnnotation) {
          return hlaseniZAnnotation;
        }
      }

      // Covers focused providers that are components but not registered in DataSources.
      foreach (object component in Components) {
        if (component is IAXFocusedDataProvider provider) {
          if (provider.FocusedDataObject is ZamestnanecHlaseni hlaseni) {
            return hlaseni;
          }

          if (provider.FocusedDataObject?.GetDataObject(DataSpace) is ZamestnanecHlaseni hlaseniZCompToolbarButton) {
            return hlaseniZCompToolbarButton;
          }
        }
      }

      return null;
    }

    private void TlacitkoImportStatistika_Clicked(object sender, EventArgs e)
    {
      List<PolozkaImportuStatistiky> vysledky = new List<PolozkaImportuStatistiky>();
      // Does nothing unless the user confirms a file in the dialog.
      using (OpenFileDialog dialog = new OpenFileDialog())
      {
        if (dialog.ShowDialog() == DialogResult.OK)
        {
          DevExpress.Spreadsheet.Workbook wb = new Workbook();
          wb.LoadDocument(dialog.FileName);
          bool konec = false;

          if (wb != null)
          {
            // Only the first worksheet is read.
            Worksheet worksheet = wb.Worksheets[0];
            // Incremented before each read, so row index 0 is never read and data starts at index
            // 1.
            int radek = 0;

            // Načtení číselníků před cyklem pro optimalizaci
            List<CZICSE> czicseCisnik = new List<CZICSE>();
            List<CZISCO> czicsoCisnik = new List<CZISCO>();
            // All changes go through this one DatovyProstor and are saved together once the loop
            // ends.
            using (DatovyProstor data = new DatovyProstor())
            {
              // Both code lists are loaded once so each row looks codes up in memory instead of
              // querying the session per row.
              czicseCisnik = data.Session.Query<CZICSE>().Select(x => x).ToList();
              czicsoCisnik = data.Session.Query<CZISCO>().Select(x => x).ToList();

              while (!konec)
              {
                radek++;
                // Columns in order: name, highest education, field code, CZICSE code, CZISCO code,
                // leader flag.
                string jmeno = worksheet.Cells[radek, 0].Value.ToString();
                string vzdelani = worksheet.Cells[radek, 1].Value.ToString();
                string oborVZD = worksheet.Cells[radek, 2].Value.ToString();
                string czicse = worksheet.Cells[radek, 3].Value.ToString();
                string czisco = worksheet.Cells[radek, 4].Value.ToString();
                string vedouci = worksheet.Cells[radek, 5].Value.ToString();
                // The first row with an empty name ends the import, so rows after a blank name are
                // ignored.
                if (!string.IsNullOrEmpty(jmeno))
                {
                  // Matching is by exact PrijmeniJmeno, and every employee with that name gets the
                  // same values.
                  List<Zamestnanec> lstZam = data.Session.Query<Zamestnanec>().Where(z => z.Osoba.PrijmeniJmeno == jmeno).ToList();
                  if (lstZam != null)
                  {
                    foreach (Zamestnanec zam in lstZam)
                    {
                      if (!string.IsNullOrEmpty(vzdelani))
                      {
                        if (zam.Osoba.NejvyssiVzdelani != vzdelani)
                        {
                          zam.Osoba.NejvyssiVzdelani = vzdelani;
                        }
                      }
                      if (!string.IsNullOrEmpty(czicse))
                      {
                        // An unknown code yields null from FirstOrDefault and clears the
                        // employee's CZICSE link.
                        zam.Kod_CZICSE = czicseCisnik.Where(x => x.Kod == czicse).Select(x => x).FirstOrDefault();
                      }
                      if (!string.IsNullOrEmpty(czisco))
                      {
                        zam.Kod_CZISCO = czicsoCisnik.Where(x => x.Kod == czisco).Select(x => x).FirstOrDefault();
                      }
                      if (!string.IsNullOrEmpty(oborVZD))
                      {
                        if (zam.OborVZDkod != oborVZD)
                        {
                          zam.OborVZDkod = oborVZD;
                        }
                      }
                      // Written for every matched employee regardless of whether the cell is
                      // filled; only the value A sets the flag, anything else clears it.
                      zam.JeVedouci = vedouci == "A";
                    }
                  }
                }
                else
                {
                  konec = true;
                }
              }
              // On a failed save the exception held by the data space is shown.
              if (!data.Save(true))
              {
                SupervisorCore.ShowException(data.Exception);
              }
            }
          }
        }
      }
    }
    private void TlacitkoRocniZuctovaniDane_Clicked(object sender, EventArgs e)
    {
      Zamestnanec zamestnanec = FocusedDataObject;
      if (zamestnanec == null || tlacitkoRocniZuctovaniDane == null)
      {
        return;
      }
      // The year is taken from AktualniRocniUdaje, so the settlement always concerns the
      // employee's current year record.
      ZamestnanecRok zamestnanecRok = zamestnanec.AktualniRocniUdaje;
      if (SupervisorCore.ShowDialogMessage($"Zúčtovat pro zaměstnance {zamestnanec.ThisString}{System.Environment.NewLine}zálohy na daň v roce {zamestnanecRok.Rok}", string.Empty, AXDialogButtons.OKCancel, null) == AXDialogResultEnum.OK)
      {
        // Both calls run on the same year record, one after the other, and only after the user
        // confirms with OK.
        BLMzdyZalnovio.NapoctPodkladyProRocniZuctovaniDaneZamestnance(zamestnanecRok);
        BLMzdyZalnovio.VypoctiRocniZuctovaniDaneZamestnance(zamestnanecRok);
      }

    }

    private void TlacitkoNovyMesic_Clicked(object sender, EventArgs e)
    {
      // Zero values come from PriAktualizaciMenu when the employment ended too long ago or no
      // closing exists.
      if (zalozitObdobiRok == 0 || zalozitObdobiMesic == 0)
      {
        SupervisorCore.ShowDialogMessage($"Období nelze založit", "", AXDialogButtons.OK, null);
        return;
      }
      Zamestnanec zamestnanec = FocusedDataObject;
      if (zamestnanec == null || tlacitkoNovyMesic == null) {
        return;
      }

      int mesic = zalozitObdobiMesic;
      int rok = zalozitObdobiRok;

      // Finds the latest monthly record strictly before the target period; for a target of month 1
      // in year R that is any record of earlier years, most recent first.
      ZamestnanecMesic zammes = zamestnanec.MesicniUdaje
        .Where(x => ((x.Rok < rok) || (x.Rok == rok && x.Mesic < mesic))).OrderByDescending(x => x.Rok).ThenByDescending(x => x.Mesic)
        .FirstOrDefault();

      // Without an earlier month there is nothing to pass on, so the handler returns without a
      // message.
      if (zammes == null)
      {
        return;
      }
      // Decides whether a year record must be created alongside the month and which confirmation
      // text to show.
      bool existujeRoc = zamestnanec.RocniUdaje
        .Any(x => x.Rok == rok);
      string popisek;
      if (!existujeRoc)
      {
        popisek = $"Opravdu založit měsíční kartu {mesic}/{rok}  a roční kartu {rok} ?";
      }
      else
      {
        popisek = $"Opravdu založit měsíční kartu {mesic}/{rok} ?";
      }
      if (SupervisorCore.ShowDialogMessage(popisek, string.Empty, AXDialogButtons.OKCancel, null) == AXDialogResultEnum.OK)
      {
        ZamestnanecMesic nova;
        if (!existujeRoc)
        {
          ZamestnanecRok zam = zamestnanec.RocniUdaje
            .Where(x => x.Rok == zammes.Rok)
            .FirstOrDefault();
          nova = BLMzdy.NovyMesicZamestnance(zammes, mesic, rok);
          bool vznik = false;
          bool pokracuje = false;
          // The two ref flags are filled by the call but not read afterwards.
          BLMzdyZalnovio.PridejRokZamestnance(zamestnanec, rok, ref vznik, ref pokracuje);
        }
        else
        {
          nova = BLMzdy.NovyMesicZamestnance(zammes, mesic, rok);
        }
        // Switches the card to the new period before refreshing, so PriAktualizaciMenu computes
        // the period after this one.
        zamestnanec.Mesic = mesic;
        zamestnanec.Rok = rok;
        zamestnanec.AktualniMesicniUdaje = nova;
        PriAktualizaciMenu();
        // Raised explicitly so bound controls pick up the new current month.
        zamestnanec.TriggerPropertyChanged("AktualniMesicniUdaje");
      }

    }

    /// <summary>
    /// Default target period is the current payroll closing. If the employee already has that
    /// month, the target becomes one month after the latest record at or after it.
    /// </summary>
    public override void PriAktualizaciMenu()
    {
      base.PriAktualizaciMenu();
      Zamestnanec zamestnanec = FocusedDataObject;
      if (zamestnanec != null && tlacitkoNovyMesic != null) {
        UzaverkaMezd uzaverka = UzaverkaMezd.AktualniUzaverka;
        if (uzaverka != null)
        {
          int mesic = uzaverka.Mesic;
          int rok = uzaverka.Rok;
          if (zamestnanec.MesicniUdaje.Where(x => x.Rok == rok && x.Mesic == mesic).Any())
          {
            // Year times 100 plus month gives a sortable key, for example year Y month 3 becomes
            // Y*100+3, so later periods compare greater.
            ZamestnanecMesic z = zamestnanec.MesicniUdaje
            .Where(x => (x.Rok * 100 + x.Mesic) >= (rok * 100 + mesic)).OrderByDescending(x => x.Rok).ThenByDescending(x => x.Mesic)
            .FirstOrDefault();
            if (z != null)
            {
              mesic = z.Mesic;
              rok = z.Rok;
              // Month 12 rolls over to month 1 of the following year; otherwise only the month
              // increases.
              if (mesic == 12)
              {
                mesic = 1;
                rok++;
              }
              else
              {
                mesic++;
              }
            }
          }
          // An employment that ended in year rok minus 2 or earlier blocks creation, zeroing the
          // stored period and changing the caption.
          if (zamestnanec.DatumUkonceni != null && zamestnanec.DatumUkonceni.Value.Year <= rok - 2)
          {
            zalozitObdobiMesic = 0;
            zalozitObdobiRok = 0;
            string popis = string.Format("Nový měsíc nelze založit");
            this.tlacitkoNovyMesic.Caption = popis;
            tlacitkoNovyMesic.Enabled = false;
          }
          else
          {
            zalozitObdobiMesic = mesic;
            zalozitObdobiRok = rok;
            string popisek = string.Format("Nový měsíc {0}/{1}", mesic, rok);
            this.tlacitkoNovyMesic.Caption = popisek;
            tlacitkoNovyMesic.Enabled = true;
          }
        }
      }
      // Applied last, so the button's enabled state ends up depending on ReadOnly alone.
      if (tlacitkoNovyMesic != null)
      {
        tlacitkoNovyMesic.Enabled = !this.ReadOnly;
      }
    }


    /// <summary>
    /// When a year parameter is given, selects either the exact requested month or, without a
    /// month, the highest month recorded in that year; the card's period changes only if such a
    /// record exists.
    /// </summary>
    public override void PoNacti()
    {
      base.PoNacti();
      if (NastavitRok != null)
      {
        int rok = NastavitRok.Value;
        Zamestnanec zamestnanec = FocusedDataObject;
        if (zamestnanec != null)
        {
          ZamestnanecMesic zamestnanecMesic = null;
          if (NastavitMesic != null)
          {
            int mesic = NastavitMesic.Value;
            zamestnanecMesic = zamestnanec.MesicniUdaje
              .Where(x => x.Rok == rok && x.Mesic == mesic)
              .FirstOrDefault();

          }
          else
          {
            zamestnanecMesic = zamestnanec.MesicniUdaje.Where(x => x.Rok == rok)
              .OrderByDescending(x => x.Mesic).FirstOrDefault();
          }
          if (zamestnanecMesic != null)
          {
            zamestnanec.Rok = rok;
            zamestnanec.Mesic = zamestnanecMesic.Mesic;
          }
        }
      }
    }

    public override void GenerujMenu()
    {
      base.GenerujMenu();
    }

    /// <summary>
    /// Replaces the focused employee's Osoba with a new Osoba created in this form's DataSpace.
    /// </summary>
    private void novaosobabutton_Clicked(object sender, EventArgs e)
    {
      if (FocusedDataObject != null)
      {
        FocusedDataObject.Osoba = new Osoba(DataSpace);
      }
    }
  }
}
