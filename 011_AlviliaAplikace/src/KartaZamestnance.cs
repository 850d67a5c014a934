/*
 * Card task and form for a single ZamestnanecHlaseni row, plus the shared routine that opens
 * whatever report that row links to. The form adds one button whose enabled state is recomputed on
 * every menu refresh from the focused row. OtevriNavazaneHlaseni is internal and static so the
 * employee card can reuse it with its own row. Links are checked in a fixed priority and only the
 * first one set is opened. A sickness report that has an attachment first tries the dedicated
 * attachment form and falls back to a generic detail form.
 */
using Torravio.Framework;
using Torravio.Framework.Application;
using static Torravio.Framework.SupervisorCore;

using DevExpress.Xpo;

using Alvilia.Aplikace.Forms;


namespace Alvilia.Aplikace
{
  public class KartaZamestnanecHlaseni : Uloha
  {  
    public KartaZamestnanecHlaseni()
    {
      // The name is built by DejJmenoAutomatickeUlohy from the card task type and the record type,
      // not typed in by hand.
      Name = AutomatickaUloha.DejJmenoAutomatickeUlohy(TypUlohyEnum.Karta, typeof(ZamestnanecHlaseni));
      Caption = "Hlášení zaměstnance";
    }
    protected override object GetFormInternal()
    {
      return new KartaZamestnanecHlaseniForm(this);

    }
  }

  public class KartaZamestnanecHlaseniForm : FormKarta<ZamestnanecHlaseni>
  {
    public AXButtonDataField tlacitkoOtevritHlaseni;

    public KartaZamestnanecHlaseniForm(AXFormTask task = null) : base(task)
    {
    }

    protected override void Init()
    {
      base.Init();
      tlacitkoOtevritHlaseni = new AXButtonDataField(this);
      tlacitkoOtevritHlaseni.Name = "tlacitkoOtevritHlaseni";
      tlacitkoOtevritHlaseni.Caption = "Otevřít hlášení";
      tlacitkoOtevritHlaseni.Clicked += TlacitkoOtevritHlaseni_Clicked;
      Add(tlacitkoOtevritHlaseni);

    }

    public override void PriAktualizaciMenu() {
      base.PriAktualizaciMenu();
      // Guarded because the button field is only assigned in Init and stays null before it runs.
      if (tlacitkoOtevritHlaseni != null) {
        tlacitkoOtevritHlaseni.Enabled = MaNavazaneHlaseni(FocusedDataObject);
      }
    }

    private async void TlacitkoOtevritHlaseni_Clicked(object sender, System.EventArgs e) {
      await OtevriNavazaneHlaseni(this, FocusedDataObject);
    }

    internal static bool MaNavazaneHlaseni(ZamestnanecHlaseni hlaseni) {
      // Null-conditional access makes a null row give false, so the button is disabled when
      // nothing is focused.
      return hlaseni?.JMHZHlaseni != null
        || hlaseni?.REGZECHlaseni != null
        || hlaseni?.PREZECHlaseni != null
        || hlaseni?.NemocenskeHlaseni != null;
    }

    /// <summary>
    /// Priority is JMHZ, then REGZEC, then PREZEC, then the sickness report; each branch returns,
    /// so a row with several links opens only the first one found.
    /// </summary>
    internal static async System.Threading.Tasks.Task OtevriNavazaneHlaseni(IAXInteractive zdroj, ZamestnanecHlaseni hlaseni) {
      if (hlaseni == null) return;

      if (hlaseni.JMHZHlaseni != null) {
        OtevriHlaseni(zdroj, hlaseni.JMHZHlaseni);
        return;
      }

      if (hlaseni.REGZECHlaseni != null) {
        OtevriHlaseni(zdroj, hlaseni.REGZECHlaseni);
        return;
      }

      if (hlaseni.PREZECHlaseni != null) {
        OtevriHlaseni(zdroj, hlaseni.PREZECHlaseni);
        return;
      }

      if (hlaseni.NemocenskeHlaseni != null) {
        // An attachment takes precedence over the sickness report itself, which is opened only
        // when Priloha is null.
        if (hlaseni.NemocenskeHlaseni.Priloha != null) {
          await OtevriPrilohuKNemocenske(zdroj, hlaseni.NemocenskeHlaseni);
          return;
        }

        OtevriHlaseni(zdroj, hlaseni.NemocenskeHlaseni);
        return;
      }

      // Reached only when the row exists but none of the four links is set.
      SupervisorCore.ShowDialogMessage("K vybranému řádku není navázané konkrétní hlášení.", "", AXDialogButtons.OK, AXDialogIcons.Information);
    }

    private static void OtevriHlaseni(IAXInteractive zdroj, DatovyObjekt hlaseni) {
      if (hlaseni == null) return;

      // Nothing opens if the detail form for this DataType is missing or is not a
      // FormEditovatelneData.
      if (ChovaniAplikace.DejFormDetailu(zdroj, hlaseni.DataType) is FormEditovatelneData form) {
        form.Zobrazit(hlaseni.Oid);
        form.Show();
      }
    }

    private static async System.Threading.Tasks.Task OtevriPrilohuKNemocenske(IAXInteractive zdroj, NemocenskeHlaseni hlaseni) {
      if (hlaseni?.Priloha == null) return;

      // The attachment form is created by running its task; if that form cannot load the saved
      // attachment by these two Oids, the attachment record opens in its generic detail form.
      if (await new PrilohaKNemocenske().RunEx() is PrilohaKNemocenskeForm form
        && form.OtevriUlozenouPrilohu(hlaseni.Priloha.Oid, hlaseni.Oid)) {
        form.Show();
        return;
      }
      OtevriHlaseni(zdroj, hlaseni.Priloha);
    }
  }
}
