/*
 * Copies what the user entered in the D- and E-prefixed controls of this form into the matching
 * properties of DLOData, in one pass and without validation. Each control's Data or SelectedIndex
 * is converted to the property's type with a fixed fallback: an empty string for text,
 * DateTime.MinValue for dates, zero for decimals and false for yes/no choices. As a result, the
 * relationship field is the only property this copy can leave null. The method reads the controls'
 * current state, so it has to run after editing is finished and before DLOData is used.
 */
using Torravio.Framework.Application;
using Torravio.Framework.Core;
using Alvilia.Aplikace.Forms;
using System;
using System.Windows.Forms;

namespace Alvilia.Aplikace;

public partial class PrilohaKNemocenskeForm : FormSestavaTyp2<MzdovaSlozka>
{
    /// <summary>
    /// Overwrites every property it touches, so a second call simply replaces the earlier values
    /// with the controls' current ones.
    /// </summary>
    private void PullDataFromDLOForm()
    {
        // If Data is null, the text property gets an empty string; otherwise it gets whatever
        // ToString returns for the stored object.
        DLOData.DLO_D_PrijmeniOsoby = DLO_D_PrijmeniOsetrovaneOsoby.Data?.ToString() ?? "";
        DLOData.DLO_D_JmenoOsoby= DLO_D_JmenoOsetrovaneOsoby.Data?.ToString() ?? "";
        DLOData.DLO_D_RodneCisloOsoby = DLO_D_RodneCisloOsetrovaneOsoby.Data?.ToString() ?? "";
        // The "as DateTime?" cast yields null both for an empty picker and for any Data that is
        // not a boxed DateTime, and "??" then maps both cases to DateTime.MinValue. MinValue
        // therefore stands for "no date" in every date field of this method.
        DLOData.DLO_D_DatumNarozeniOsoby = DLO_D_DatumNarozeniOsetrovaneOsoby.Data as DateTime? ?? DateTime.MinValue;
        // Unlike the other fields, this one has no fallback. It stays null when Data is empty or
        // of another type, so code that reads it must handle null.
        DLOData.DLO_D_VztahOsoby = DLO_D_VztahOsetrovaneOsobyKZamestnanci.Data as DLO_D_VztahOsetrovaneOsoby?;
        // Yes/no choices depend on item order. Index 0 gives true, while any other index gives
        // false, including -1 when nothing is selected. Reordering the list items would invert the
        // meaning.
        DLOData.DLO_D_MaSpolecnouDomacnost= DLO_D_MaSpolecnouDomacnost.SelectedIndex==0;
        DLOData.DLO_D_VyplataOd = DLO_D_VyplataOd.Data as DateTime? ?? DateTime.MinValue;
        DLOData.DLO_D_VyplataDo = DLO_D_VyplataDo.Data as DateTime? ?? DateTime.MinValue;
        DLOData.DLO_D_PeciPoskytovalPoCelouDobuNepritomnosti = DLO_D_VykonavalPeciPoCelouDobu.SelectedIndex == 0;
        // Only the ten care-period pairs check the control itself for null before reading Data. A
        // missing control gives the same MinValue as an empty one, so the property never reveals
        // whether the control existed.
        DLOData.DLO_D_PoskytovalPeciOd1 = DLO_D_PeciVykonavalOd1 == null ? DateTime.MinValue : DLO_D_PeciVykonavalOd1.Data as DateTime? ?? DateTime.MinValue;
        DLOData.DLO_D_PoskytovalPeciDo1 = DLO_D_PeciVykonavalDo1 == null ? DateTime.MinValue : DLO_D_PeciVykonavalDo1.Data as DateTime? ?? DateTime.MinValue;
        DLOData.DLO_D_PoskytovalPeciOd2 = DLO_D_PeciVykonavalOd2 == null ? DateTime.MinValue : DLO_D_PeciVykonavalOd2.Data as DateTime? ?? DateTime.MinValue;
        DLOData.DLO_D_PoskytovalPeciDo2 = DLO_D_PeciVykonavalDo2 == null ? DateTime.MinValue : DLO_D_PeciVykonavalDo2.Data as DateTime? ?? DateTime.MinValue;
        DLOData.DLO_D_PoskytovalPeciOd3 = DLO_D_PeciVykonavalOd3 == null ? DateTime.MinValue : DLO_D_PeciVykonavalOd3.Data as DateTime? ?? DateTime.MinValue;
        DLOData.DLO_D_PoskytovalPeciDo3 = DLO_D_PeciVykonavalDo3 == null ? DateTime.MinValue : DLO_D_PeciVykonavalDo3.Data as DateTime? ?? DateTime.MinValue;
        DLOData.DLO_D_PoskytovalPeciOd4 = DLO_D_PeciVykonavalOd4 == null ? DateTime.MinValue : DLO_D_PeciVykonavalOd4.Data as DateTime? ?? DateTime.MinValue;
        DLOData.DLO_D_PoskytovalPeciDo4 = DLO_D_PeciVykonavalDo4 == null ? DateTime.MinValue : DLO_D_PeciVykonavalDo4.Data as DateTime? ?? DateTime.MinValue;
        DLOData.DLO_D_PoskytovalPeciOd5 = DLO_D_PeciVykonavalOd5 == null ? DateTime.MinValue : DLO_D_PeciVykonavalOd5.Data as DateTime? ?? DateTime.MinValue;
        DLOData.DLO_D_PoskytovalPeciDo5 = DLO_D_PeciVykonavalDo5 == null ? DateTime.MinValue : DLO_D_PeciVykonavalDo5.Data as DateTime? ?? DateTime.MinValue;
        DLOData.DLO_D_PoskytovalPeciOd6 = DLO_D_PeciVykonavalOd6 == null ? DateTime.MinValue : DLO_D_PeciVykonavalOd6.Data as DateTime? ?? DateTime.MinValue;
        DLOData.DLO_D_PoskytovalPeciDo6 = DLO_D_PeciVykonavalDo6 == null ? DateTime.MinValue : DLO_D_PeciVykonavalDo6.Data as DateTime? ?? DateTime.MinValue;
        DLOData.DLO_D_PoskytovalPeciOd7 = DLO_D_PeciVykonavalOd7 == null ? DateTime.MinValue : DLO_D_PeciVykonavalOd7.Data as DateTime? ?? DateTime.MinValue;
        DLOData.DLO_D_PoskytovalPeciDo7 = DLO_D_PeciVykonavalDo7 == null ? DateTime.MinValue : DLO_D_PeciVykonavalDo7.Data as DateTime? ?? DateTime.MinValue;
        DLOData.DLO_D_PoskytovalPeciOd8 = DLO_D_PeciVykonavalOd8 == null ? DateTime.MinValue : DLO_D_PeciVykonavalOd8.Data as DateTime? ?? DateTime.MinValue;
        DLOData.DLO_D_PoskytovalPeciDo8 = DLO_D_PeciVykonavalDo8 == null ? DateTime.MinValue : DLO_D_PeciVykonavalDo8.Data as DateTime? ?? DateTime.MinValue;
        DLOData.DLO_D_PoskytovalPeciOd9 = DLO_D_PeciVykonavalOd9 == null ? DateTime.MinValue : DLO_D_PeciVykonavalOd9.Data as DateTime? ?? DateTime.MinValue;
        DLOData.DLO_D_PoskytovalPeciDo9 = DLO_D_PeciVykonavalDo9 == null ? DateTime.MinValue : DLO_D_PeciVykonavalDo9.Data as DateTime? ?? DateTime.MinValue;
        DLOData.DLO_D_PoskytovalPeciOd10 = DLO_D_PeciVykonavalOd10 == null ? DateTime.MinValue : DLO_D_PeciVykonavalOd10.Data as DateTime? ?? DateTime.MinValue;
        DLOData.DLO_D_PoskytovalPeciDo10 = DLO_D_PeciVykonavalDo10 == null ? DateTime.MinValue : DLO_D_PeciVykonavalDo10.Data as DateTime? ?? DateTime.MinValue;
        // Three more index-0-means-true choices. They are independent of the care periods above,
        // so a true here does not require any care dates to be filled.
        DLOData.DLO_D_NaOsetrovanouOsobuMaJinaOsobaNarokNaPrispevek = DLO_D_JinaOsobaMaNarokNaPrispevek.SelectedIndex == 0;
        DLOData.DLO_D_JinaOsobaUtrpelaUraz = DLO_D_JinaOsobaMaNarokNaPrispevekOnemocnela.SelectedIndex == 0;
        DLOData.DLO_D_ZamestnanecSeBudeStridat = DLO_D_BudeSeVPeciStridat.SelectedIndex == 0;
        // Section E starts here. Like section D, its shift flag does not gate the schedule dates
        // below: all of them are copied whatever this choice says.
        DLOData.DLO_E_ZamestnanecMelVykonavatSmeny = DLO_E_VPrupehuPbdobiVykonavalPraci.SelectedIndex == 0;
        // Unlike the section D care periods, these controls are read without a null check, so each
        // of them must exist whenever this method runs. Empty pickers still give MinValue, so a
        // half-filled pair, such as From set and To empty, is copied as one real date and one
        // MinValue.
        DLOData.DLO_E_RozvrhDobyOd1 = DLO_E_RozvrhDobyVykonuOd1.Data as DateTime? ?? DateTime.MinValue;
        DLOData.DLO_E_RozvrhDobyDo1 = DLO_E_RozvrhDobyVykonuDo1.Data as DateTime? ?? DateTime.MinValue;
        DLOData.DLO_E_RozvrhDobyOd2 = DLO_E_RozvrhDobyVykonuOd2.Data as DateTime? ?? DateTime.MinValue;
        DLOData.DLO_E_RozvrhDobyDo2 = DLO_E_RozvrhDobyVykonuDo2.Data as DateTime? ?? DateTime.MinValue;
        DLOData.DLO_E_RozvrhDobyOd3 = DLO_E_RozvrhDobyVykonuOd3.Data as DateTime? ?? DateTime.MinValue;
        DLOData.DLO_E_RozvrhDobyDo3 = DLO_E_RozvrhDobyVykonuDo3.Data as DateTime? ?? DateTime.MinValue;
        DLOData.DLO_E_RozvrhDobyOd4 = DLO_E_RozvrhDobyVykonuOd4.Data as DateTime? ?? DateTime.MinValue;
        DLOData.DLO_E_RozvrhDobyDo4 = DLO_E_RozvrhDobyVykonuDo4.Data as DateTime? ?? DateTime.MinValue;
        DLOData.DLO_E_RozvrhDobyOd5 = DLO_E_RozvrhDobyVykonuOd5.Data as DateTime? ?? DateTime.MinValue;
        DLOData.DLO_E_RozvrhDobyDo5 = DLO_E_RozvrhDobyVykonuDo5.Data as DateTime? ?? DateTime.MinValue;
        DLOData.DLO_E_RozvrhDobyOd6 = DLO_E_RozvrhDobyVykonuOd6.Data as DateTime? ?? DateTime.MinValue;
        DLOData.DLO_E_RozvrhDobyDo6 = DLO_E_RozvrhDobyVykonuDo6.Data as DateTime? ?? DateTime.MinValue;
        DLOData.DLO_E_VykonavalPraciOd1 = DLO_E_VykonavalPraciOd1.Data as DateTime? ?? DateTime.MinValue;
        DLOData.DLO_E_VykonavalPraciDo1 = DLO_E_VykonavalPraciDo1.Data as DateTime? ?? DateTime.MinValue;
        DLOData.DLO_E_VykonavalPraciOd2 = DLO_E_VykonavalPraciOd2.Data as DateTime? ?? DateTime.MinValue;
        DLOData.DLO_E_VykonavalPraciDo2 = DLO_E_VykonavalPraciDo2.Data as DateTime? ?? DateTime.MinValue;
        DLOData.DLO_E_VykonavalPraciOd3 = DLO_E_VykonavalPraciOd3.Data as DateTime? ?? DateTime.MinValue;
        DLOData.DLO_E_VykonavalPraciDo3 = DLO_E_VykonavalPraciDo3.Data as DateTime? ?? DateTime.MinValue;
        DLOData.DLO_E_VykonavalPraciOd4 = DLO_E_VykonavalPraciOd4.Data as DateTime? ?? DateTime.MinValue;
        DLOData.DLO_E_VykonavalPraciDo4 = DLO_E_VykonavalPraciDo4.Data as DateTime? ?? DateTime.MinValue;
        // The leave flag and its two date pairs are copied independently. A false flag with dates
        // still filled keeps those dates in DLOData.
        DLOData.DLO_E_ZamestnanecCerpalPracovniVolno = DLO_E_CerpalPracovniVolno.SelectedIndex == 0;
        DLOData.DLO_E_CerpalVolnoOd1 = DLO_E_CerpalPracovniVolnoOd1.Data as DateTime? ?? DateTime.MinValue;
        DLOData.DLO_E_CerpalVolnoDo1 = DLO_E_CerpalPracovniVolnoDo1.Data as DateTime? ?? DateTime.MinValue;
        DLOData.DLO_E_CerpalVolnoOd2 = DLO_E_CerpalPracovniVolnoOd2.Data as DateTime? ?? DateTime.MinValue;
        DLOData.DLO_E_CerpalVolnoDo2 = DLO_E_CerpalPracovniVolnoDo2.Data as DateTime? ?? DateTime.MinValue;
        DLOData.DLO_E_ZamestnanecZahajilPraciDne = DLO_E_ZahajilVykonZamestnaniDne.Data as DateTime? ?? DateTime.MinValue;
        // The hours value falls back to 0 unless Data holds a boxed decimal, so a boxed int or
        // double also becomes 0. A stored 7.5m is copied as 7.5, and an empty control gives 0.
        DLOData.DLO_E_PosledniDenOdpracoval = DLO_E_PosledniDenOdpracovalHodin.Data as decimal? ?? 0;
        DLOData.DLO_E_DelkaSmenyPosledniDen = DLO_E_DelkaSmenyPosledniDen.Data as decimal? ?? 0;
        // The free-text note is copied as is, with only the null-to-empty-string fallback and no
        // trimming.
        DLOData.DLO_E_DalsiSdeleni=DLO_E_DalsiSdeleni.Data?.ToString() ?? "";

    }
}
