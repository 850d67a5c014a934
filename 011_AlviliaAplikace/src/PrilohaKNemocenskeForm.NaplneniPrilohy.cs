/*
 * Copies what the user entered in this form into a PrilohaKeDavce object, then brings its
 * RozhodneObdobi items into line with the rows in Prijmy. After the shared data, most properties
 * are read straight from the form control with the same name, in groups prefixed OPP, OSE, DLO and
 * PPM. Each kind of control is converted its own way: dates become DateTime?, text falls back to
 * an empty string, numbers fall back to 0, yes/no lists become true when the first item is chosen,
 * and code lists are stored as their index plus one. Once the fields are set, income rows are
 * matched by year and month, updated or created, and any items with no matching income row are
 * removed and deleted.
 */
using Torravio.Framework.Application;
using Alvilia.Aplikace.Forms;

namespace Alvilia.Aplikace;

public partial class PrilohaKNemocenskeForm : FormSestavaTyp2<MzdovaSlozka>
{
    /// <summary>
    /// Fills every section of the attachment from the current control values, whichever section
    /// applies, and then syncs the RozhodneObdobi child items. It throws InvalidOperationException
    /// if any of the code lists read with SelectedIndex.Value has nothing selected. That exception
    /// can occur after some properties have already been written, so the attachment may be left
    /// partly updated.
    /// </summary>
    private void NaplnPrilohu(PrilohaKeDavce priloha)
    {
        // The shared data is written before the section fields. If that call sets any of the same
        // properties, the assignments below overwrite them.
        UlozSpolecneUdajeDoPrilohy(priloha);

        // The as-cast gives null when the control is empty or holds anything other than a
        // DateTime, so a blank date field is stored as null rather than raising an error.
        priloha.OPP_D_DatumNastupuNaOtcovskouDne = OPP_D_DatumNastupuNaOtcovskouDne.Data as DateTime?;
        // SelectedIndex is nullable and is read with .Value, so this list must have a selection.
        // The zero-based index is stored as a one-based code: the first item gives 1 and the third
        // item gives 3.
        priloha.OPP_D_DuvodOPP = OPP_D_DuvodOPP.SelectedIndex.Value + 1;
        // Text controls may return null, and ToString is only called on a value that is present.
        // An empty control is therefore stored as an empty string, never as null.
        priloha.OPP_D_PrijmeniDitete = OPP_D_PrijmeniDitete.Data?.ToString() ?? string.Empty;
        priloha.OPP_D_JmenoDitete = OPP_D_JmenoDitete.Data?.ToString() ?? string.Empty;
        priloha.OPP_D_RodneCisloDitete = OPP_D_RodneCisloDitete.Data?.ToString() ?? string.Empty;
        // Unlike the as-casts around it, this explicit cast throws InvalidCastException if Data
        // holds something other than a DateTime. A null value still gives a null date.
        priloha.OPP_D_DatumNarozeniDitete = OPP_D_DatumNarozeniDitete.Data != null ? (DateTime)OPP_D_DatumNarozeniDitete.Data : null;
        // Yes/no lists map to true only when index 0 is selected. Any other index, or no selection
        // (null compared with 0 is false), gives false.
        priloha.OPP_E_MelNaplanovaneSmeny = OPP_E_MelNaplanovaneSmeny.SelectedIndex == 0;
        priloha.OPP_E_OdpracovalVsechnyNaplanovaneSmeny = OPP_E_OdpracovalVsechnyNaplanovaneSmeny.SelectedIndex == 0;
        // The eight worked-day dates are read one by one. An empty slot stays null, and nothing
        // here checks their order or whether they repeat.
        priloha.OPP_E_PracovalVeDnech1 = OPP_E_PracovalVeDnech1.Data as DateTime?;
        priloha.OPP_E_PracovalVeDnech2 = OPP_E_PracovalVeDnech2.Data as DateTime?;
        priloha.OPP_E_PracovalVeDnech3 = OPP_E_PracovalVeDnech3.Data as DateTime?;
        priloha.OPP_E_PracovalVeDnech4 = OPP_E_PracovalVeDnech4.Data as DateTime?;
        priloha.OPP_E_PracovalVeDnech5 = OPP_E_PracovalVeDnech5.Data as DateTime?;
        priloha.OPP_E_PracovalVeDnech6 = OPP_E_PracovalVeDnech6.Data as DateTime?;
        priloha.OPP_E_PracovalVeDnech7 = OPP_E_PracovalVeDnech7.Data as DateTime?;
        priloha.OPP_E_PracovalVeDnech8 = OPP_E_PracovalVeDnech8.Data as DateTime?;
        priloha.OPP_E_OpetovneZahajilPraci = OPP_E_OpetovneZahajilPraci.Data as DateTime?;
        // A decimal? as-cast only succeeds when the control holds a boxed decimal. An empty
        // control, or a value boxed as another numeric type such as int, becomes 0. This means a
        // blank field and an entered zero are stored the same way.
        priloha.OPP_E_PosledniDenOdpracoval = (OPP_E_PosledniDenOdpracoval.Data as decimal?) ?? 0;
        priloha.OPP_E_PracovniDobaPosledniDen = (OPP_E_PracovniDobaPosledniDen.Data as decimal?) ?? 0;
        priloha.OPP_E_DalsiSdeleni = OPP_E_DalsiSdeleni.Data?.ToString() ?? string.Empty;

        // The OSE section starts here with its yes/no answers. Each one uses the same rule of
        // index 0 meaning true.
        priloha.OSE_D_MaSpolecnouDomacnost = OSE_D_MaSpolecnouDomacnost.SelectedIndex == 0;
        priloha.OSE_D_JeNeniOsamely = OSE_D_JeNeniOsamely.SelectedIndex == 0;
        priloha.OSE_D_MaNemaVPeciDiteDo16Let = OSE_D_MaNemaVPeciDiteDo16Let.SelectedIndex == 0;
        // The payout range is stored as two independent nullable dates. Nothing here checks that
        // the start comes before the end.
        priloha.OSE_D_VyplataOd = OSE_D_VyplataOd.Data as DateTime?;
        priloha.OSE_D_VyplataDo = OSE_D_VyplataDo.Data as DateTime?;
        priloha.OSE_D_VykonavalPeciPoCelouDobu = OSE_D_VykonavalPeciPoCelouDobu.SelectedIndex == 0;
        // There are ten numbered from/to pairs for the care periods. Each slot is copied on its
        // own, so a start date without a matching end date is stored exactly as entered.
        priloha.OSE_D_PeciVykonavalOd1 = OSE_D_PeciVykonavalOd1.Data as DateTime?;
        priloha.OSE_D_PeciVykonavalDo1 = OSE_D_PeciVykonavalDo1.Data as DateTime?;
        priloha.OSE_D_PeciVykonavalOd2 = OSE_D_PeciVykonavalOd2.Data as DateTime?;
        priloha.OSE_D_PeciVykonavalDo2 = OSE_D_PeciVykonavalDo2.Data as DateTime?;
        priloha.OSE_D_PeciVykonavalOd3 = OSE_D_PeciVykonavalOd3.Data as DateTime?;
        priloha.OSE_D_PeciVykonavalDo3 = OSE_D_PeciVykonavalDo3.Data as DateTime?;
        priloha.OSE_D_PeciVykonavalOd4 = OSE_D_PeciVykonavalOd4.Data as DateTime?;
        priloha.OSE_D_PeciVykonavalDo4 = OSE_D_PeciVykonavalDo4.Data as DateTime?;
        priloha.OSE_D_PeciVykonavalOd5 = OSE_D_PeciVykonavalOd5.Data as DateTime?;
        priloha.OSE_D_PeciVykonavalDo5 = OSE_D_PeciVykonavalDo5.Data as DateTime?;
        priloha.OSE_D_PeciVykonavalOd6 = OSE_D_PeciVykonavalOd6.Data as DateTime?;
        priloha.OSE_D_PeciVykonavalDo6 = OSE_D_PeciVykonavalDo6.Data as DateTime?;
        priloha.OSE_D_PeciVykonavalOd7 = OSE_D_PeciVykonavalOd7.Data as DateTime?;
        priloha.OSE_D_PeciVykonavalDo7 = OSE_D_PeciVykonavalDo7.Data as DateTime?;
        priloha.OSE_D_PeciVykonavalOd8 = OSE_D_PeciVykonavalOd8.Data as DateTime?;
        priloha.OSE_D_PeciVykonavalDo8 = OSE_D_PeciVykonavalDo8.Data as DateTime?;
        priloha.OSE_D_PeciVykonavalOd9 = OSE_D_PeciVykonavalOd9.Data as DateTime?;
        priloha.OSE_D_PeciVykonavalDo9 = OSE_D_PeciVykonavalDo9.Data as DateTime?;
        priloha.OSE_D_PeciVykonavalOd10 = OSE_D_PeciVykonavalOd10.Data as DateTime?;
        priloha.OSE_D_PeciVykonavalDo10 = OSE_D_PeciVykonavalDo10.Data as DateTime?;
        priloha.OSE_D_JinaOsobaMaNarokNaPrispevek = OSE_D_JinaOsobaMaNarokNaPrispevek.SelectedIndex == 0;
        priloha.OSE_D_JinaOsobaSNarokemNecerpaVolno = OSE_D_JinaOsobaSNarokemNecerpaVolno.SelectedIndex == 0;
        priloha.OSE_D_JinaOsobaMaNarokNaPrispevekOnemocnela = OSE_D_JinaOsobaMaNarokNaPrispevekOnemocnela.SelectedIndex == 0;
        priloha.OSE_E_VPrupehuObdobiVykonavalPraci = OSE_E_VPrupehuObdobiVykonavalPraci.SelectedIndex == 0;
        priloha.OSE_E_VPrupehuObdobiOdpracovalVsechnySmeny = OSE_E_VPrupehuObdobiOdpracovalVsechnySmeny.SelectedIndex == 0;
        // There are four from/to pairs of working periods in this section. As with the care
        // periods, each date is taken independently and empty slots stay null.
        priloha.OSE_E_VykonavalPraciOd1 = OSE_E_VykonavalPraciOd1.Data as DateTime?;
        priloha.OSE_E_VykonavalPraciDo1 = OSE_E_VykonavalPraciDo1.Data as DateTime?;
        priloha.OSE_E_VykonavalPraciOd2 = OSE_E_VykonavalPraciOd2.Data as DateTime?;
        priloha.OSE_E_VykonavalPraciDo2 = OSE_E_VykonavalPraciDo2.Data as DateTime?;
        priloha.OSE_E_VykonavalPraciOd3 = OSE_E_VykonavalPraciOd3.Data as DateTime?;
        priloha.OSE_E_VykonavalPraciDo3 = OSE_E_VykonavalPraciDo3.Data as DateTime?;
        priloha.OSE_E_VykonavalPraciOd4 = OSE_E_VykonavalPraciOd4.Data as DateTime?;
        priloha.OSE_E_VykonavalPraciDo4 = OSE_E_VykonavalPraciDo4.Data as DateTime?;
        priloha.OSE_E_PosledniDenTrvaniPotrebyPracoval = OSE_E_PosledniDenTrvaniPotrebyPracoval.SelectedIndex == 0;
        // Hours worked and shift length both fall back to 0 when empty or not a decimal, following
        // the same rule as the OPP numbers.
        priloha.OSE_E_PosledniDenOdpracovalHodin = (OSE_E_PosledniDenOdpracovalHodin.Data as decimal?) ?? 0;
        priloha.OSE_E_DelkaSmenyPosledniDen = (OSE_E_DelkaSmenyPosledniDen.Data as decimal?) ?? 0;
        priloha.OSE_E_DalsiSdeleni = OSE_E_DalsiSdeleni.Data?.ToString() ?? string.Empty;
        // The relationship code for the DLO section is stored one-based from the list index, as
        // for OPP_D_DuvodOPP. With no selection it throws.
        priloha.DLO_D_VztahOsetrovaneOsobyKZamestnanci = DLO_D_VztahOsetrovaneOsobyKZamestnanci.SelectedIndex.Value + 1;
        priloha.DLO_D_PrijmeniOsetrovaneOsoby = DLO_D_PrijmeniOsetrovaneOsoby.Data?.ToString() ?? string.Empty;
        priloha.DLO_D_JmenoOsetrovaneOsoby = DLO_D_JmenoOsetrovaneOsoby.Data?.ToString() ?? string.Empty;
        priloha.DLO_D_RodneCisloOsetrovaneOsoby = DLO_D_RodneCisloOsetrovaneOsoby.Data?.ToString() ?? string.Empty;
        priloha.DLO_D_DatumNarozeniOsetrovaneOsoby = DLO_D_DatumNarozeniOsetrovaneOsoby.Data as DateTime?;
        priloha.DLO_D_BudeSeVPeciStridat = DLO_D_BudeSeVPeciStridat.SelectedIndex == 0;
        // These are ten from/to care slots for the DLO section, copied the same way as the OSE
        // slots.
        priloha.DLO_D_PeciVykonavalOd1 = DLO_D_PeciVykonavalOd1.Data as DateTime?;
        priloha.DLO_D_PeciVykonavalDo1 = DLO_D_PeciVykonavalDo1.Data as DateTime?;
        priloha.DLO_D_PeciVykonavalOd2 = DLO_D_PeciVykonavalOd2.Data as DateTime?;
        priloha.DLO_D_PeciVykonavalDo2 = DLO_D_PeciVykonavalDo2.Data as DateTime?;
        priloha.DLO_D_PeciVykonavalOd3 = DLO_D_PeciVykonavalOd3.Data as DateTime?;
        priloha.DLO_D_PeciVykonavalDo3 = DLO_D_PeciVykonavalDo3.Data as DateTime?;
        priloha.DLO_D_PeciVykonavalOd4 = DLO_D_PeciVykonavalOd4.Data as DateTime?;
        priloha.DLO_D_PeciVykonavalDo4 = DLO_D_PeciVykonavalDo4.Data as DateTime?;
        priloha.DLO_D_PeciVykonavalOd5 = DLO_D_PeciVykonavalOd5.Data as DateTime?;
        priloha.DLO_D_PeciVykonavalDo5 = DLO_D_PeciVykonavalDo5.Data as DateTime?;
        priloha.DLO_D_PeciVykonavalOd6 = DLO_D_PeciVykonavalOd6.Data as DateTime?;
        priloha.DLO_D_PeciVykonavalDo6 = DLO_D_PeciVykonavalDo6.Data as DateTime?;
        priloha.DLO_D_PeciVykonavalOd7 = DLO_D_PeciVykonavalOd7.Data as DateTime?;
        priloha.DLO_D_PeciVykonavalDo7 = DLO_D_PeciVykonavalDo7.Data as DateTime?;
        priloha.DLO_D_PeciVykonavalOd8 = DLO_D_PeciVykonavalOd8.Data as DateTime?;
        priloha.DLO_D_PeciVykonavalDo8 = DLO_D_PeciVykonavalDo8.Data as DateTime?;
        priloha.DLO_D_PeciVykonavalOd9 = DLO_D_PeciVykonavalOd9.Data as DateTime?;
        priloha.DLO_D_PeciVykonavalDo9 = DLO_D_PeciVykonavalDo9.Data as DateTime?;
        priloha.DLO_D_PeciVykonavalOd10 = DLO_D_PeciVykonavalOd10.Data as DateTime?;
        priloha.DLO_D_PeciVykonavalDo10 = DLO_D_PeciVykonavalDo10.Data as DateTime?;
        priloha.DLO_D_JinaOsobaMaNarokNaPrispevek = DLO_D_JinaOsobaMaNarokNaPrispevek.SelectedIndex == 0;
        priloha.DLO_D_JinaOsobaMaNarokNaPrispevekOnemocnela = DLO_D_JinaOsobaMaNarokNaPrispevekOnemocnela.SelectedIndex == 0;
        priloha.DLO_D_MaSpolecnouDomacnost = DLO_D_MaSpolecnouDomacnost.SelectedIndex == 0;
        priloha.DLO_D_VykonavalPeciPoCelouDobu = DLO_D_VykonavalPeciPoCelouDobu.SelectedIndex == 0;
        priloha.DLO_D_VyplataDo = DLO_D_VyplataDo.Data as DateTime?;
        priloha.DLO_D_VyplataOd = DLO_D_VyplataOd.Data as DateTime?;
        priloha.DLO_E_CerpalPracovniVolno = DLO_E_CerpalPracovniVolno.SelectedIndex == 0;
        // There are two from/to pairs for leave taken. Each date is independent, so a single
        // filled slot is allowed.
        priloha.DLO_E_CerpalPracovniVolnoOd1 = DLO_E_CerpalPracovniVolnoOd1.Data as DateTime?;
        priloha.DLO_E_CerpalPracovniVolnoDo1 = DLO_E_CerpalPracovniVolnoDo1.Data as DateTime?;
        priloha.DLO_E_CerpalPracovniVolnoOd2 = DLO_E_CerpalPracovniVolnoOd2.Data as DateTime?;
        priloha.DLO_E_CerpalPracovniVolnoDo2 = DLO_E_CerpalPracovniVolnoDo2.Data as DateTime?;
        priloha.DLO_E_DelkaSmenyPosledniDen = (DLO_E_DelkaSmenyPosledniDen.Data as decimal?) ?? 0;
        priloha.DLO_E_PosledniDenOdpracovalHodin = (DLO_E_PosledniDenOdpracovalHodin.Data as decimal?) ?? 0;
        priloha.DLO_E_DelkaSmenyPosledniDen = (DLO_E_DelkaSmenyPosledniDen.Data as decimal?) ?? 0;
        priloha.DLO_E_DalsiSdeleni = DLO_E_DalsiSdeleni.Data?.ToString() ?? string.Empty;
        // The six schedule pairs are assigned Do before Od. Each assignment only reads its own
        // control, so the order of these lines does not change the result.
        priloha.DLO_E_RozvrhDobyVykonuDo1 = DLO_E_RozvrhDobyVykonuDo1.Data as DateTime?;
        priloha.DLO_E_RozvrhDobyVykonuOd1 = DLO_E_RozvrhDobyVykonuOd1.Data as DateTime?;
        priloha.DLO_E_RozvrhDobyVykonuDo2 = DLO_E_RozvrhDobyVykonuDo2.Data as DateTime?;
        priloha.DLO_E_RozvrhDobyVykonuOd2 = DLO_E_RozvrhDobyVykonuOd2.Data as DateTime?;
        priloha.DLO_E_RozvrhDobyVykonuDo3 = DLO_E_RozvrhDobyVykonuDo3.Data as DateTime?;
        priloha.DLO_E_RozvrhDobyVykonuOd3 = DLO_E_RozvrhDobyVykonuOd3.Data as DateTime?;
        priloha.DLO_E_RozvrhDobyVykonuDo4 = DLO_E_RozvrhDobyVykonuDo4.Data as DateTime?;
        priloha.DLO_E_RozvrhDobyVykonuOd4 = DLO_E_RozvrhDobyVykonuOd4.Data as DateTime?;
        priloha.DLO_E_RozvrhDobyVykonuDo5 = DLO_E_RozvrhDobyVykonuDo5.Data as DateTime?;
        priloha.DLO_E_RozvrhDobyVykonuOd5 = DLO_E_RozvrhDobyVykonuOd5.Data as DateTime?;
        priloha.DLO_E_RozvrhDobyVykonuDo6 = DLO_E_RozvrhDobyVykonuDo6.Data as DateTime?;
        priloha.DLO_E_RozvrhDobyVykonuOd6 = DLO_E_RozvrhDobyVykonuOd6.Data as DateTime?;
        priloha.DLO_E_VPrupehuPbdobiVykonavalPraci = DLO_E_VPrupehuPbdobiVykonavalPraci.SelectedIndex == 0;
        // There are four working-period pairs for the DLO section, again assigned Do before Od,
        // with empty controls giving null.
        priloha.DLO_E_VykonavalPraciDo1 = DLO_E_VykonavalPraciDo1.Data as DateTime?;
        priloha.DLO_E_VykonavalPraciOd1 = DLO_E_VykonavalPraciOd1.Data as DateTime?;
        priloha.DLO_E_VykonavalPraciDo2 = DLO_E_VykonavalPraciDo2.Data as DateTime?;
        priloha.DLO_E_VykonavalPraciOd2 = DLO_E_VykonavalPraciOd2.Data as DateTime?;
        priloha.DLO_E_VykonavalPraciDo3 = DLO_E_VykonavalPraciDo3.Data as DateTime?;
        priloha.DLO_E_VykonavalPraciOd3 = DLO_E_VykonavalPraciOd3.Data as DateTime?;
        priloha.DLO_E_VykonavalPraciDo4 = DLO_E_VykonavalPraciDo4.Data as DateTime?;
        priloha.DLO_E_VykonavalPraciOd4 = DLO_E_VykonavalPraciOd4.Data as DateTime?;
        priloha.DLO_E_ZahajilVykonZamestnaniDne = DLO_E_ZahajilVykonZamestnaniDne.Data as DateTime?;

        // The identity of the cared-for person in the OSE section is set here: date of birth,
        // birth number and names, using the usual date and text fallbacks.
        priloha.OSE_D_DatumNarozeniOsetrovaneOsoby = OSE_D_DatumNarozeniOsetrovaneOsoby.Data as DateTime?;
        priloha.OSE_D_RodneCisloOsetrovaneOsoby = OSE_D_RodneCisloOsetrovaneOsoby.Data?.ToString() ?? string.Empty;
        priloha.OSE_D_JmenoOsetrovaneOsoby = OSE_D_JmenoOsetrovaneOsoby.Data?.ToString() ?? string.Empty;
        priloha.OSE_D_PrijmeniOsetrovaneOsoby = OSE_D_PrijmeniOsetrovaneOsoby.Data?.ToString() ?? string.Empty;
        // This code list is stored one-based, index plus one, and requires a selection.
        priloha.OSE_D_VztahOsetrovaneOsobyKZamestnanci = OSE_D_VztahOsetrovaneOsobyKZamestnanci.SelectedIndex.Value + 1;
        priloha.OSE_D_MaSpolecnouDomacnost = OSE_D_MaSpolecnouDomacnost.SelectedIndex == 0;
        priloha.OSE_D_JeNeniOsamely = OSE_D_JeNeniOsamely.SelectedIndex == 0;
        priloha.OSE_D_MaNemaVPeciDiteDo16Let = OSE_D_MaNemaVPeciDiteDo16Let.SelectedIndex == 0;
        priloha.OSE_D_VyplataOd = OSE_D_VyplataOd.Data as DateTime?;
        priloha.OSE_D_VyplataDo = OSE_D_VyplataDo.Data as DateTime?;
        // The facility identifier is kept as text, not parsed as a number. An empty control gives
        // an empty string.
        priloha.OSE_D_ICZarizeni = OSE_D_ICZarizeni.Data?.ToString() ?? string.Empty;
        priloha.OSE_D_NazevZarizeni = OSE_D_NazevZarizeni.Data?.ToString() ?? string.Empty;
        // This OSE field is not read from a control of the same name. Its value comes from
        // UrciDuvodOSE.
        priloha.OSE_D_DuvodOSE = UrciDuvodOSE();
        priloha.OSE_D_JinaOsobaMaNarokNaPrispevek = OSE_D_JinaOsobaMaNarokNaPrispevek.SelectedIndex == 0;
        priloha.OSE_D_JinaOsobaMaNarokNaPrispevekOnemocnela = OSE_D_JinaOsobaMaNarokNaPrispevekOnemocnela.SelectedIndex == 0;
        priloha.OSE_D_JinaOsobaSNarokemNecerpaVolno = OSE_D_JinaOsobaSNarokemNecerpaVolno.SelectedIndex == 0;
        priloha.OSE_D_VykonavalPeciPoCelouDobu = OSE_D_VykonavalPeciPoCelouDobu.SelectedIndex == 0;
        priloha.OSE_D_PeciVykonavalOd1 = OSE_D_PeciVykonavalOd1.Data as DateTime?;
        priloha.OSE_D_PeciVykonavalDo1 = OSE_D_PeciVykonavalDo1.Data as DateTime?;
        priloha.OSE_D_PeciVykonavalOd2 = OSE_D_PeciVykonavalOd2.Data as DateTime?;
        priloha.OSE_D_PeciVykonavalDo2 = OSE_D_PeciVykonavalDo2.Data as DateTime?;
        priloha.OSE_D_PeciVykonavalOd3 = OSE_D_PeciVykonavalOd3.Data as DateTime?;
        priloha.OSE_D_PeciVykonavalDo3 = OSE_D_PeciVykonavalDo3.Data as DateTime?;
        priloha.OSE_D_PeciVykonavalOd4 = OSE_D_PeciVykonavalOd4.Data as DateTime?;
        priloha.OSE_D_PeciVykonavalDo4 = OSE_D_PeciVykonavalDo4.Data as DateTime?;
        priloha.OSE_D_PeciVykonavalOd5 = OSE_D_PeciVykonavalOd5.Data as DateTime?;
        priloha.OSE_D_PeciVykonavalDo5 = OSE_D_PeciVykonavalDo5.Data as DateTime?;
        priloha.OSE_D_PeciVykonavalOd6 = OSE_D_PeciVykonavalOd6.Data as DateTime?;
        priloha.OSE_D_PeciVykonavalDo6 = OSE_D_PeciVykonavalDo6.Data as DateTime?;
        priloha.OSE_D_PeciVykonavalOd7 = OSE_D_PeciVykonavalOd7.Data as DateTime?;
        priloha.OSE_D_PeciVykonavalDo7 = OSE_D_PeciVykonavalDo7.Data as DateTime?;
        priloha.OSE_D_PeciVykonavalOd8 = OSE_D_PeciVykonavalOd8.Data as DateTime?;
        priloha.OSE_D_PeciVykonavalDo8 = OSE_D_PeciVykonavalDo8.Data as DateTime?;
        priloha.OSE_D_PeciVykonavalOd9 = OSE_D_PeciVykonavalOd9.Data as DateTime?;
        priloha.OSE_D_PeciVykonavalDo9 = OSE_D_PeciVykonavalDo9.Data as DateTime?;
        priloha.OSE_D_PeciVykonavalOd10 = OSE_D_PeciVykonavalOd10.Data as DateTime?;
        priloha.OSE_D_PeciVykonavalDo10 = OSE_D_PeciVykonavalDo10.Data as DateTime?;
        priloha.OSE_D_JinaOsobaMaNarokNaPrispevek = OSE_D_JinaOsobaMaNarokNaPrispevek.SelectedIndex == 0;
        priloha.OSE_D_JinaOsobaSNarokemNecerpaVolno = OSE_D_JinaOsobaSNarokemNecerpaVolno.SelectedIndex == 0;
        priloha.OSE_D_JinaOsobaMaNarokNaPrispevekOnemocnela = OSE_D_JinaOsobaMaNarokNaPrispevekOnemocnela.SelectedIndex == 0;
        // The OSE E values are read again from the same controls as above. Because nothing changes
        // the controls between the two reads, they produce the same values.
        priloha.OSE_E_VPrupehuObdobiVykonavalPraci = OSE_E_VPrupehuObdobiVykonavalPraci.SelectedIndex == 0;
        priloha.OSE_E_VPrupehuObdobiOdpracovalVsechnySmeny = OSE_E_VPrupehuObdobiOdpracovalVsechnySmeny.SelectedIndex == 0;
        priloha.OSE_E_VykonavalPraciOd1 = OSE_E_VykonavalPraciOd1.Data as DateTime?;
        priloha.OSE_E_VykonavalPraciDo1 = OSE_E_VykonavalPraciDo1.Data as DateTime?;
        priloha.OSE_E_VykonavalPraciOd2 = OSE_E_VykonavalPraciOd2.Data as DateTime?;
        priloha.OSE_E_VykonavalPraciDo2 = OSE_E_VykonavalPraciDo2.Data as DateTime?;
        priloha.OSE_E_VykonavalPraciOd3 = OSE_E_VykonavalPraciOd3.Data as DateTime?;
        priloha.OSE_E_VykonavalPraciDo3 = OSE_E_VykonavalPraciDo3.Data as DateTime?;
        priloha.OSE_E_VykonavalPraciOd4 = OSE_E_VykonavalPraciOd4.Data as DateTime?;
        priloha.OSE_E_VykonavalPraciDo4 = OSE_E_VykonavalPraciDo4.Data as DateTime?;
        priloha.OSE_E_PosledniDenTrvaniPotrebyPracoval = OSE_E_PosledniDenTrvaniPotrebyPracoval.SelectedIndex == 0;
        priloha.OSE_E_PosledniDenOdpracovalHodin = (OSE_E_PosledniDenOdpracovalHodin.Data as decimal?) ?? 0;
        priloha.OSE_E_DelkaSmenyPosledniDen = (OSE_E_DelkaSmenyPosledniDen.Data as decimal?) ?? 0;
        priloha.OSE_E_DalsiSdeleni = OSE_E_DalsiSdeleni.Data?.ToString() ?? string.Empty;
        // The PPM section covers up to two children, each with a name, birth number and birth
        // date. Any of these may be left empty.
        priloha.PPM_D_DalsiSdeleni = PPM_D_DalsiSdeleni.Data?.ToString() ?? string.Empty;
        priloha.PPM_D_DatumNarozeniDitete1 = PPM_D_DatumNarozeniDitete1.Data as DateTime?;
        priloha.PPM_D_DatumNarozeniDitete2 = PPM_D_DatumNarozeniDitete2.Data as DateTime?;
        priloha.PPM_D_DatumNastupuNaPPMDne = PPM_D_DatumNastupuNaPPMDne.Data as DateTime?;
        // The addition is lifted over int?: with no selection, null + 1 is still null and .Value
        // throws. With a selection, index 1 is stored as 2.
        priloha.PPM_D_DuvodyPPM = (PPM_D_DuvodyPPM.SelectedIndex + 1).Value;
        priloha.PPM_D_JmenoDitete1 = PPM_D_JmenoDitete1.Data?.ToString() ?? string.Empty;
        priloha.PPM_D_JmenoDitete2 = PPM_D_JmenoDitete2.Data?.ToString() ?? string.Empty;
        priloha.PPM_D_PrijmeniDitete1 = PPM_D_PrijmeniDitete1.Data?.ToString() ?? string.Empty;
        priloha.PPM_D_PrijmeniDitete2 = PPM_D_PrijmeniDitete2.Data?.ToString() ?? string.Empty;
        priloha.PPM_D_RodneCisloDitete1 = PPM_D_RodneCisloDitete1.Data?.ToString() ?? string.Empty;
        priloha.PPM_D_RodneCisloDitete2 = PPM_D_RodneCisloDitete2.Data?.ToString() ?? string.Empty;

        // Each income row is matched to a RozhodneObdobi item by year and month, and the item is
        // either updated or created. Rows whose Rok or Mesic is not positive are skipped entirely.
        // For example, a row with Rok 0 is neither created nor written to an existing item.
        foreach (var prijem in Prijmy)
        {
            // If several existing items share the same year and month, only the first one found is
            // updated.
            var polozka = priloha.RozhodneObdobi.FirstOrDefault(x => x.Rok == prijem.Rok && x.Mesic == prijem.Mesic);
            if (polozka == null && prijem.Rok > 0 && prijem.Mesic > 0)
            {
                // The new item is created in the attachment's Session and linked to it only by
                // setting its Priloha property. No Add call on RozhodneObdobi is made here.
                polozka = new RozhodneObdobiPolozka(priloha.Session) { Priloha = priloha };
            }
            // The positive-value check is repeated so that an existing item matched through a
            // non-positive Rok or Mesic is still left untouched.
            if (polozka != null && prijem.Rok > 0 && prijem.Mesic > 0)
            {
                polozka.Rok = prijem.Rok;
                polozka.Mesic = prijem.Mesic;
                polozka.Prijem = prijem.Prijem;
                // The excluded days are passed through NormalizujVylouceneDny before being stored,
                // rather than copied directly from the income row.
                polozka.VylouceneDny = NormalizujVylouceneDny(prijem.VylucneDny);
            }
        }

        // Items whose year and month appear in no Prijmy row are removed. ToList takes a snapshot
        // first, so removing items during the loop does not change the sequence being looped over.
        // For example, with income rows for months 1, 2 and 3 and items for months 1 to 4, only
        // the month 4 item is removed. An item matching a skipped non-positive row is kept.
        foreach (var extra in priloha.RozhodneObdobi.Where(x => !Prijmy.Any(p => p.Rok == x.Rok && p.Mesic == x.Mesic)).ToList())
        {
            // The item is taken out of the collection first and then deleted as an object in its
            // own right. Both steps run for each extra item.
            priloha.RozhodneObdobi.Remove(extra);
            extra.Delete();
        }
    }

}
