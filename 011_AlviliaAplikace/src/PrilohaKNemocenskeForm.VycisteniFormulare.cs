/*
 * Puts a long list of the form's input controls back to fixed starting values by writing each
 * one's Data or SelectedIndex directly. The list covers the payment and address fields, the
 * TabulkaPrijem table and the PPM, DLO, OSE and OPP groups. Text fields get an empty string, date
 * fields and the table get null, numeric fields get zero, and choice controls get a set index. The
 * method reads nothing and calls nothing, so the result is the same on every call.
 */
using Torravio.Framework;
using Torravio.Framework.Application;
using Alvilia.Aplikace.Forms;

namespace Alvilia.Aplikace;

public partial class PrilohaKNemocenskeForm : FormSestavaTyp2<MzdovaSlozka>
{
    /// <summary>
    /// Each assignment stands alone, so the order of the lines does not matter, and running the
    /// method twice leaves the same state as running it once.
    /// </summary>
    private void ClearGUI()
    {
        // Text inputs get string.Empty rather than null, so code that reads them later sees an
        // empty string and not a missing value.
        Predcisli.Data = string.Empty;
        CisloUctu.Data = string.Empty;
        KodBanky.Data = string.Empty;
        SpecifickySymbol.Data = string.Empty;
        UlicePoukazky.Data = string.Empty;
        CisloDomuPoukazky.Data = string.Empty;
        CisloOrientacniPoukazky.Data = string.Empty;
        ObecPoukazky.Data = string.Empty;
        PSCPoukazky.Data = string.Empty;
        // The table's data is set to null, not to an empty collection, so any code that reads
        // TabulkaPrijem.Data after this must handle null.
        TabulkaPrijem.Data = null;
        PPM_D_DalsiSdeleni.Data = string.Empty;
        // Date inputs are cleared with null, which leaves them with no date rather than a default
        // date.
        PPM_D_DatumNarozeniDitete1.Data = null;
        PPM_D_DatumNarozeniDitete2.Data = null;
        PPM_D_DatumNastupuNaPPMDne.Data = null;
        // An index of -1 points at no item, so this selector starts with nothing picked, unlike
        // the selectors below that get index 1.
        PPM_D_DuvodyPPM.SelectedIndex = -1;
        PPM_D_JmenoDitete1.Data = string.Empty;
        PPM_D_JmenoDitete2.Data = string.Empty;
        PPM_D_PrijmeniDitete1.Data = string.Empty;
        PPM_D_PrijmeniDitete2.Data = string.Empty;
        PPM_D_RodneCisloDitete1.Data = string.Empty;
        PPM_D_RodneCisloDitete2.Data = string.Empty;
        // These three selectors start on index 1, the same index most paired choice controls in
        // this method get.
        DLO_D_JinaOsobaMaNarokNaPrispevek.SelectedIndex = 1;
        DLO_D_JinaOsobaMaNarokNaPrispevekOnemocnela.SelectedIndex = 1;
        DLO_D_MaSpolecnouDomacnost.SelectedIndex = 1;
        // The ten Od/Do pairs are all set to null, so no period is left over from earlier input.
        DLO_D_PeciVykonavalOd1.Data = null;
        DLO_D_PeciVykonavalDo1.Data = null;
        DLO_D_PeciVykonavalOd2.Data = null;
        DLO_D_PeciVykonavalDo2.Data = null;
        DLO_D_PeciVykonavalOd3.Data = null;
        DLO_D_PeciVykonavalDo3.Data = null;
        DLO_D_PeciVykonavalOd4.Data = null;
        DLO_D_PeciVykonavalDo4.Data = null;
        DLO_D_PeciVykonavalOd5.Data = null;
        DLO_D_PeciVykonavalDo5.Data = null;
        DLO_D_PeciVykonavalOd6.Data = null;
        DLO_D_PeciVykonavalDo6.Data = null;
        DLO_D_PeciVykonavalOd7.Data = null;
        DLO_D_PeciVykonavalDo7.Data = null;
        DLO_D_PeciVykonavalOd8.Data = null;
        DLO_D_PeciVykonavalDo8.Data = null;
        DLO_D_PeciVykonavalOd9.Data = null;
        DLO_D_PeciVykonavalDo9.Data = null;
        DLO_D_PeciVykonavalOd10.Data = null;
        DLO_D_PeciVykonavalDo10.Data = null;
        DLO_D_VykonavalPeciPoCelouDobu.SelectedIndex = 1;
        // Like PPM_D_DuvodyPPM, this selector gets -1 and starts with no item picked.
        DLO_D_VztahOsetrovaneOsobyKZamestnanci.SelectedIndex = -1;
        DLO_E_CerpalPracovniVolno.SelectedIndex = 1;
        DLO_E_CerpalPracovniVolnoDo1.Data = null;
        DLO_E_CerpalPracovniVolnoOd1.Data = null;
        DLO_E_CerpalPracovniVolnoDo2.Data = null;
        DLO_E_CerpalPracovniVolnoOd2.Data = null;
        DLO_E_DalsiSdeleni.Data = string.Empty;
        // Hour fields take the number 0 instead of null, so they always hold a numeric value after
        // a reset.
        DLO_E_DelkaSmenyPosledniDen.Data = 0;
        DLO_E_PosledniDenOdpracovalHodin.Data = 0;
        DLO_E_RozvrhDobyVykonuDo1.Data = null;
        DLO_E_RozvrhDobyVykonuOd1.Data = null;
        DLO_E_RozvrhDobyVykonuDo2.Data = null;
        DLO_E_RozvrhDobyVykonuOd2.Data = null;
        DLO_E_RozvrhDobyVykonuDo3.Data = null;
        DLO_E_RozvrhDobyVykonuOd3.Data = null;
        DLO_E_RozvrhDobyVykonuDo4.Data = null;
        DLO_E_RozvrhDobyVykonuOd4.Data = null;
        DLO_E_RozvrhDobyVykonuDo5.Data = null;
        DLO_E_RozvrhDobyVykonuOd5.Data = null;
        DLO_E_RozvrhDobyVykonuDo6.Data = null;
        DLO_E_RozvrhDobyVykonuOd6.Data = null;
        // This selector follows the DLO default of index 1.
        DLO_E_VPrupehuPbdobiVykonavalPraci.SelectedIndex = 1;
        DLO_E_VykonavalPraciDo1.Data = null;
        DLO_E_VykonavalPraciOd1.Data = null;
        DLO_E_VykonavalPraciDo2.Data = null;
        DLO_E_VykonavalPraciOd2.Data = null;
        DLO_E_VykonavalPraciDo3.Data = null;
        DLO_E_VykonavalPraciOd3.Data = null;
        DLO_E_VykonavalPraciDo4.Data = null;
        DLO_E_VykonavalPraciOd4.Data = null;
        DLO_E_ZahajilVykonZamestnaniDne.Data = null;
        // The OSE group repeats the DLO pattern, but its starting indexes are not all the same.
        OSE_D_ICZarizeni.Data = string.Empty;
        OSE_D_JeNeniOsamely.SelectedIndex = 1;
        OSE_D_JinaOsobaMaNarokNaPrispevek.SelectedIndex = 1;
        OSE_D_JinaOsobaMaNarokNaPrispevekOnemocnela.SelectedIndex = 1;
        OSE_D_JinaOsobaSNarokemNecerpaVolno.SelectedIndex = 1;
        OSE_D_MaNemaVPeciDiteDo16Let.SelectedIndex = 1;
        OSE_D_MaSpolecnouDomacnost.SelectedIndex = 1;
        OSE_D_NazevZarizeni.Data = string.Empty;
        OSE_D_PeciVykonavalDo1.Data = null;
        OSE_D_PeciVykonavalOd1.Data = null;
        OSE_D_PeciVykonavalDo2.Data = null;
        OSE_D_PeciVykonavalOd2.Data = null;
        OSE_D_PeciVykonavalDo3.Data = null;
        OSE_D_PeciVykonavalOd3.Data = null;
        OSE_D_PeciVykonavalDo4.Data = null;
        OSE_D_PeciVykonavalOd4.Data = null;
        OSE_D_PeciVykonavalDo5.Data = null;
        OSE_D_PeciVykonavalOd5.Data = null;
        OSE_D_PeciVykonavalDo6.Data = null;
        OSE_D_PeciVykonavalOd6.Data = null;
        OSE_D_PeciVykonavalDo7.Data = null;
        OSE_D_PeciVykonavalOd7.Data = null;
        OSE_D_PeciVykonavalDo8.Data = null;
        OSE_D_PeciVykonavalOd8.Data = null;
        OSE_D_PeciVykonavalDo9.Data = null;
        OSE_D_PeciVykonavalOd9.Data = null;
        OSE_D_PeciVykonavalDo10.Data = null;
        OSE_D_PeciVykonavalOd10.Data = null;
        // This selector gets index 0, while its DLO counterpart, DLO_D_VykonavalPeciPoCelouDobu,
        // gets 1.
        OSE_D_VykonavalPeciPoCelouDobu.SelectedIndex = 0;
        OSE_D_VztahOsetrovaneOsobyKZamestnanci.SelectedIndex = -1;
        OSE_E_DalsiSdeleni.Data = string.Empty;
        OSE_E_DelkaSmenyPosledniDen.Data = 0;
        OSE_E_PosledniDenOdpracovalHodin.Data = 0;
        OSE_E_PosledniDenTrvaniPotrebyPracoval.SelectedIndex = 1;
        OSE_E_VPrupehuObdobiOdpracovalVsechnySmeny.SelectedIndex = 1;
        // This selector gets -1, while its DLO counterpart, DLO_E_VPrupehuPbdobiVykonavalPraci,
        // gets 1, so the two groups do not share one default.
        OSE_E_VPrupehuObdobiVykonavalPraci.SelectedIndex = -1;
        OSE_E_VykonavalPraciDo1.Data = null;
        OSE_E_VykonavalPraciOd1.Data = null;
        OSE_E_VykonavalPraciDo2.Data = null;
        OSE_E_VykonavalPraciOd2.Data = null;
        OSE_E_VykonavalPraciDo3.Data = null;
        OSE_E_VykonavalPraciOd3.Data = null;
        OSE_E_VykonavalPraciDo4.Data = null;
        OSE_E_VykonavalPraciOd4.Data = null;
        // The OPP group starts here and follows the same value types as the groups above.
        OPP_D_DuvodOPP.SelectedIndex = -1;
        OPP_E_DalsiSdeleni.Data = string.Empty;
        // The two OPP selectors start on different indexes: 1 here and 0 on the next line.
        OPP_E_MelNaplanovaneSmeny.SelectedIndex = 1;
        OPP_E_OdpracovalVsechnyNaplanovaneSmeny.SelectedIndex = 0;
        OPP_E_OpetovneZahajilPraci.Data = null;
        // This count starts at zero like the other hour fields, while the eight date fields below
        // are set to null.
        OPP_E_PosledniDenOdpracoval.Data = 0;
        OPP_E_PracovalVeDnech1.Data = null;
        OPP_E_PracovalVeDnech2.Data = null;
        OPP_E_PracovalVeDnech3.Data = null;
        OPP_E_PracovalVeDnech4.Data = null;
        OPP_E_PracovalVeDnech5.Data = null;
        OPP_E_PracovalVeDnech6.Data = null;
        OPP_E_PracovalVeDnech7.Data = null;
        OPP_E_PracovalVeDnech8.Data = null;
        // The last numeric field is set to 0, which ends the reset with no value left over from
        // earlier input.
        OPP_E_PracovniDobaPosledniDen.Data = 0;
    }
}
