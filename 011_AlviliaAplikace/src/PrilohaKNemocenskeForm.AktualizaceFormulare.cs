/*
 * Refreshes the form's input controls, keeps the employee number field in step with the employee
 * finder, and copies the OPP_ and PPM_ controls into the OPPData and PPMData objects. UpdateGUI
 * only calls Update on each control, grouped by field prefix, and reads or writes no data itself.
 * The two PullData methods read each control's Data or SelectedIndex and put a fixed fallback in
 * place of anything missing. Strings become empty, dates become a boundary value and numbers
 * become zero, so the targets never receive null from these methods. The finder handler copies the
 * chosen employee's OsobniCislo into ZamestnanecCislo, or clears it.
 */
using Torravio.Framework.Application;
using Alvilia.Aplikace.Forms;

namespace Alvilia.Aplikace;

public partial class PrilohaKNemocenskeForm : FormSestavaTyp2<MzdovaSlozka>
{
    /// <summary>
    /// Calls Update on every input control of the form in one pass, so a caller can refresh all
    /// sections after changing state without knowing which section is visible; adding a control to
    /// the form means adding its Update call here too.
    /// </summary>
    private void UpdateGUI()
    {
        // Payment account, payout address and income table controls come first, followed by one
        // block per field prefix.
        Predcisli.Update();
        CisloUctu.Update();
        KodBanky.Update();
        SpecifickySymbol.Update();
        UlicePoukazky.Update();
        CisloDomuPoukazky.Update();
        CisloOrientacniPoukazky.Update();
        ObecPoukazky.Update();
        PSCPoukazky.Update();
        TabulkaPrijem.Update();

        PPM_D_DalsiSdeleni.Update();
        PPM_D_DatumNarozeniDitete1.Update();
        PPM_D_DatumNarozeniDitete2.Update();
        PPM_D_DatumNastupuNaPPMDne.Update();
        PPM_D_DuvodyPPM.Update();
        PPM_D_JmenoDitete1.Update();
        PPM_D_JmenoDitete2.Update();
        PPM_D_PrijmeniDitete1.Update();
        PPM_D_PrijmeniDitete2.Update();
        PPM_D_RodneCisloDitete1.Update();
        PPM_D_RodneCisloDitete2.Update();

        // The DLO_D block includes ten numbered Od/Do pairs, one pair per period, so a new period
        // needs both of its controls added.
        DLO_D_DatumNarozeniOsetrovaneOsoby.Update();
        DLO_D_JmenoOsetrovaneOsoby.Update();
        DLO_D_PrijmeniOsetrovaneOsoby.Update();
        DLO_D_RodneCisloOsetrovaneOsoby.Update();
        DLO_D_JinaOsobaMaNarokNaPrispevek.Update();
        DLO_D_JinaOsobaMaNarokNaPrispevekOnemocnela.Update();
        DLO_D_JmenoOsetrovaneOsoby.Update();
        DLO_D_PrijmeniOsetrovaneOsoby.Update();
        DLO_D_RodneCisloOsetrovaneOsoby.Update();
        DLO_D_MaSpolecnouDomacnost.Update();
        DLO_D_PeciVykonavalOd1.Update();
        DLO_D_PeciVykonavalDo1.Update();
        DLO_D_PeciVykonavalOd2.Update();
        DLO_D_PeciVykonavalDo2.Update();
        DLO_D_PeciVykonavalOd3.Update();
        DLO_D_PeciVykonavalDo3.Update();
        DLO_D_PeciVykonavalOd4.Update();
        DLO_D_PeciVykonavalDo4.Update();
        DLO_D_PeciVykonavalOd5.Update();
        DLO_D_PeciVykonavalDo5.Update();
        DLO_D_PeciVykonavalOd6.Update();
        DLO_D_PeciVykonavalDo6.Update();
        DLO_D_PeciVykonavalOd7.Update();
        DLO_D_PeciVykonavalDo7.Update();
        DLO_D_PeciVykonavalOd8.Update();
        DLO_D_PeciVykonavalDo8.Update();
        DLO_D_PeciVykonavalOd9.Update();
        DLO_D_PeciVykonavalDo9.Update();
        DLO_D_PeciVykonavalOd10.Update();
        DLO_D_PeciVykonavalDo10.Update();
        DLO_D_VykonavalPeciPoCelouDobu.Update();
        DLO_D_VyplataDo.Update();
        DLO_D_VyplataOd.Update();
        DLO_D_VztahOsetrovaneOsobyKZamestnanci.Update();

        // The DLO_E block holds work-schedule and worked-period ranges, again as numbered Od/Do
        // pairs.
        DLO_E_CerpalPracovniVolno.Update();
        DLO_E_CerpalPracovniVolnoDo1.Update();
        DLO_E_CerpalPracovniVolnoOd1.Update();
        DLO_E_CerpalPracovniVolnoDo2.Update();
        DLO_E_CerpalPracovniVolnoOd2.Update();
        DLO_E_DalsiSdeleni.Update();
        DLO_E_DelkaSmenyPosledniDen.Update();
        DLO_E_PosledniDenOdpracovalHodin.Update();
        DLO_E_RozvrhDobyVykonuDo1.Update();
        DLO_E_RozvrhDobyVykonuOd1.Update();
        DLO_E_RozvrhDobyVykonuDo2.Update();
        DLO_E_RozvrhDobyVykonuOd2.Update();
        DLO_E_RozvrhDobyVykonuDo3.Update();
        DLO_E_RozvrhDobyVykonuOd3.Update();
        DLO_E_RozvrhDobyVykonuDo4.Update();
        DLO_E_RozvrhDobyVykonuOd4.Update();
        DLO_E_RozvrhDobyVykonuDo5.Update();
        DLO_E_RozvrhDobyVykonuOd5.Update();
        DLO_E_RozvrhDobyVykonuDo6.Update();
        DLO_E_RozvrhDobyVykonuOd6.Update();
        DLO_E_VPrupehuPbdobiVykonavalPraci.Update();
        DLO_E_VykonavalPraciDo1.Update();
        DLO_E_VykonavalPraciOd1.Update();
        DLO_E_VykonavalPraciDo2.Update();
        DLO_E_VykonavalPraciOd2.Update();
        DLO_E_VykonavalPraciDo3.Update();
        DLO_E_VykonavalPraciOd3.Update();
        DLO_E_VykonavalPraciDo4.Update();
        DLO_E_VykonavalPraciOd4.Update();
        DLO_E_ZahajilVykonZamestnaniDne.Update();


        // The OSE_D block mirrors the DLO_D block with ten Od/Do pairs, plus facility and
        // household fields.
        OSE_D_DatumNarozeniOsetrovaneOsoby.Update();
        OSE_D_JmenoOsetrovaneOsoby.Update();
        OSE_D_PrijmeniOsetrovaneOsoby.Update();
        OSE_D_RodneCisloOsetrovaneOsoby.Update();
        OSE_D_DuvodOSE.Update();
        OSE_D_ICZarizeni.Update();
        OSE_D_JeNeniOsamely.Update();
        OSE_D_JinaOsobaMaNarokNaPrispevek.Update();
        OSE_D_JinaOsobaMaNarokNaPrispevekOnemocnela.Update();
        OSE_D_JinaOsobaSNarokemNecerpaVolno.Update();
        OSE_D_MaNemaVPeciDiteDo16Let.Update();
        OSE_D_MaSpolecnouDomacnost.Update();
        OSE_D_NazevZarizeni.Update();
        OSE_D_PeciVykonavalDo1.Update();
        OSE_D_PeciVykonavalOd1.Update();
        OSE_D_PeciVykonavalDo2.Update();
        OSE_D_PeciVykonavalOd2.Update();
        OSE_D_PeciVykonavalDo3.Update();
        OSE_D_PeciVykonavalOd3.Update();
        OSE_D_PeciVykonavalDo4.Update();
        OSE_D_PeciVykonavalOd4.Update();
        OSE_D_PeciVykonavalDo5.Update();
        OSE_D_PeciVykonavalOd5.Update();
        OSE_D_PeciVykonavalDo6.Update();
        OSE_D_PeciVykonavalOd6.Update();
        OSE_D_PeciVykonavalDo7.Update();
        OSE_D_PeciVykonavalOd7.Update();
        OSE_D_PeciVykonavalDo8.Update();
        OSE_D_PeciVykonavalOd8.Update();
        OSE_D_PeciVykonavalDo9.Update();
        OSE_D_PeciVykonavalOd9.Update();
        OSE_D_PeciVykonavalDo10.Update();
        OSE_D_PeciVykonavalOd10.Update();
        OSE_D_VykonavalPeciPoCelouDobu.Update();
        OSE_D_VyplataDo.Update();
        OSE_D_VyplataOd.Update();
        OSE_D_VztahOsetrovaneOsobyKZamestnanci.Update();

        OSE_E_DalsiSdeleni.Update();
        OSE_E_DelkaSmenyPosledniDen.Update();
        OSE_E_PosledniDenOdpracovalHodin.Update();
        OSE_E_PosledniDenTrvaniPotrebyPracoval.Update();
        OSE_E_VPrupehuObdobiOdpracovalVsechnySmeny.Update();
        OSE_E_VPrupehuObdobiVykonavalPraci.Update();
        OSE_E_VykonavalPraciDo1.Update();
        OSE_E_VykonavalPraciOd1.Update();
        OSE_E_VykonavalPraciDo2.Update();
        OSE_E_VykonavalPraciOd2.Update();
        OSE_E_VykonavalPraciDo3.Update();
        OSE_E_VykonavalPraciOd3.Update();
        OSE_E_VykonavalPraciDo4.Update();
        OSE_E_VykonavalPraciOd4.Update();

        // The OPP block covers both the D and E groups, including the eight numbered
        // PracovalVeDnech day fields read back in PullDataFromOPPForm.
        OPP_D_DatumNarozeniDitete.Update();
        OPP_D_DatumNastupuNaOtcovskouDne.Update();
        OPP_D_DuvodOPP.Update();
        OPP_D_JmenoDitete.Update();
        OPP_D_PrijmeniDitete.Update();
        OPP_D_RodneCisloDitete.Update();
        OPP_E_DalsiSdeleni.Update();
        OPP_E_MelNaplanovaneSmeny.Update();
        OPP_E_OdpracovalVsechnyNaplanovaneSmeny.Update();
        OPP_E_OpetovneZahajilPraci.Update();
        OPP_E_PosledniDenOdpracoval.Update();
        OPP_E_PracovalVeDnech1.Update();
        OPP_E_PracovalVeDnech2.Update();
        OPP_E_PracovalVeDnech3.Update();
        OPP_E_PracovalVeDnech4.Update();
        OPP_E_PracovalVeDnech5.Update();
        OPP_E_PracovalVeDnech6.Update();
        OPP_E_PracovalVeDnech7.Update();
        OPP_E_PracovalVeDnech8.Update();
        OPP_E_PracovniDobaPosledniDen.Update();
    }

    /// <summary>
    /// Keeps ZamestnanecCislo consistent with whatever the finder currently holds; sender and e are
    /// not used.
    /// </summary>
    private void ZamestnanecHledacek_DataChanged(object? sender, EventArgs? e)
    {
        // The pattern match covers both a null Data and a value of any other type, so either case
        // falls through to the else branch.
        if (ZamestnanecHledacek.Data is Zamestnanec zamestnanec)
        {
            ZamestnanecCislo.Data = zamestnanec.OsobniCislo;
        }
        else
        {
            // Clearing the number rather than leaving the previous one avoids showing the number
            // of an employee who is no longer selected.
            ZamestnanecCislo.Data = null;
        }
    }

    /// <summary>
    /// Copies every OPP_ control into OPPData, one property per control, with no checks across
    /// fields.
    /// </summary>
    private void PullDataFromOPPForm()
    {
        // "as DateTime?" takes only a boxed DateTime; null or any other type yields
        // DateTime.MinValue, which then marks an empty date.
        OPPData.OPP_D_NastupujeNaOPPDne = OPP_D_DatumNastupuNaOtcovskouDne.Data as DateTime? ?? DateTime.MinValue;
        // Stores the selection one-based: the first item (index 0) gives 1, the third (index 2)
        // gives 3. The ! only silences the compiler's null warning, so with nothing selected this
        // line still fails at run time.
        OPPData.OPP_D_DuvodOPP = OPP_D_DuvodOPP.SelectedIndex!.Value + 1;
        OPPData.OPP_PrijmeniDitete = OPP_D_PrijmeniDitete.Data?.ToString() ?? string.Empty;
        OPPData.OPP_JmenoDitete = OPP_D_JmenoDitete.Data?.ToString() ?? string.Empty;
        OPPData.OPP_RodneCisloDitete = OPP_D_RodneCisloDitete.Data?.ToString() ?? string.Empty;
        // Unlike the "as" lines, this explicit cast throws if Data holds something other than a
        // DateTime; only null falls back to MinValue.
        OPPData.OPP_DatumNarozeniDitete = OPP_D_DatumNarozeniDitete.Data == null ? DateTime.MinValue : (DateTime)OPP_D_DatumNarozeniDitete.Data;
        // True only when the first item is selected; any other index, or no selection (a null
        // compared with 0 is false), gives false.
        OPPData.OPP_E_VPrubehuVykonavalPraci = OPP_E_MelNaplanovaneSmeny.SelectedIndex == 0;
        OPPData.OPP_E_VPrubehuVykonalVsechnySmeny = OPP_E_OdpracovalVsechnyNaplanovaneSmeny.SelectedIndex == 0;
        OPPData.OPP_E_Pracoval1 = OPP_E_PracovalVeDnech1.Data as DateTime? ?? DateTime.MinValue;
        OPPData.OPP_E_Pracoval2 = OPP_E_PracovalVeDnech2.Data as DateTime? ?? DateTime.MinValue;
        OPPData.OPP_E_Pracoval3 = OPP_E_PracovalVeDnech3.Data as DateTime? ?? DateTime.MinValue;
        OPPData.OPP_E_Pracoval4 = OPP_E_PracovalVeDnech4.Data as DateTime? ?? DateTime.MinValue;
        OPPData.OPP_E_Pracoval5 = OPP_E_PracovalVeDnech5.Data as DateTime? ?? DateTime.MinValue;
        OPPData.OPP_E_Pracoval6 = OPP_E_PracovalVeDnech6.Data as DateTime? ?? DateTime.MinValue;
        OPPData.OPP_E_Pracoval7 = OPP_E_PracovalVeDnech7.Data as DateTime? ?? DateTime.MinValue;
        OPPData.OPP_E_Pracoval8 = OPP_E_PracovalVeDnech8.Data as DateTime? ?? DateTime.MinValue;
        // This date alone falls back to DateTime.MaxValue instead of MinValue, so an empty value
        // here reads as later than any real date.
        OPPData.OPP_E_ZahajilVykonZamestnaniDne = OPP_E_OpetovneZahajilPraci.Data as DateTime? ?? DateTime.MaxValue;
        // Only a boxed decimal is taken; null or a value of another numeric type, such as int or
        // double, becomes 0m.
        OPPData.OPP_E_PosledniDenOdpracoval = OPP_E_PosledniDenOdpracoval.Data as decimal? ?? 0m;
        OPPData.OPP_E_DelkaSmenyPosledniDen = OPP_E_PracovniDobaPosledniDen.Data as decimal? ?? 0m;
        OPPData.OPP_E_DalsiSdeleni = OPP_E_DalsiSdeleni.Data?.ToString() ?? string.Empty;
    }
    /// <summary>
    /// Copies the PPM_ controls into PPMData with the same fallbacks as the OPP method: empty
    /// string for text and MinValue for dates.
    /// </summary>
    private void PullDataFromPPMForm()
    {
        PPMData.PPM_D_NastupujeNaPPMDne = PPM_D_DatumNastupuNaPPMDne.Data as DateTime? ?? DateTime.MinValue;
        // Unlike OPP_D_DuvodOPP, the index is stored zero-based, so the second item gives 1 here;
        // an empty selection fails here in the same way.
        PPMData.PPM_Duvod = PPM_D_DuvodyPPM.SelectedIndex!.Value;
        PPMData.PPM_D_PrijmeniDitete1 = PPM_D_PrijmeniDitete1.Data?.ToString() ?? string.Empty;
        PPMData.PPM_D_JmenoDitete1 = PPM_D_JmenoDitete1.Data?.ToString() ?? string.Empty;
        PPMData.PPM_D_RodneCisloDitete1 = PPM_D_RodneCisloDitete1.Data?.ToString() ?? string.Empty;
        PPMData.PPM_D_DatumNarozeniDitete1 = PPM_D_DatumNarozeniDitete1.Data as DateTime? ?? DateTime.MinValue;

        // The second child's fields are read in the same way, so a form with one child leaves them
        // as empty strings and MinValue rather than null.
        PPMData.PPM_D_PrijmeniDitete2 = PPM_D_PrijmeniDitete2.Data?.ToString() ?? string.Empty;
        PPMData.PPM_D_JmenoDitete2 = PPM_D_JmenoDitete2.Data?.ToString() ?? string.Empty;
        PPMData.PPM_D_RodneCisloDitete2 = PPM_D_RodneCisloDitete2.Data?.ToString() ?? string.Empty;
        PPMData.PPM_D_DatumNarozeniDitete2 = PPM_D_DatumNarozeniDitete2.Data as DateTime? ?? DateTime.MinValue;

        PPMData.PPM_D_DalsiSdeleni = PPM_D_DalsiSdeleni.Data?.ToString() ?? string.Empty;
    }

}
