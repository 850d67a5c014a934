/*
 * Copies the answers from the OSE attachment controls into OSEData and provides helpers that turn
 * pension kinds and employment types into short codes. PullDataFromOSEForm reads each control once
 * and writes the matching OSEData field, replacing missing or mistyped values with fixed defaults,
 * so OSEData reflects the form only after it has run. UrciKodDuchodu and UrciDruhPracovniCinnosti
 * are plain string mappings that touch no form state and return an empty string for input they do
 * not recognise.
 */
using DevExpress.XtraRichEdit;
using Alvilia.Aplikace;
using System.IO.Compression;
using Torravio.Framework.Application;
using Alvilia.Aplikace.Forms;
using DevExpress.Spreadsheet;
using System;
using System.Collections.Generic;

namespace Alvilia.Aplikace;

public partial class PrilohaKNemocenskeForm : Aplikace.Forms.FormSestavaTyp2<MzdovaSlozka>
{
    /// <summary>
    /// No control is validated here: blank text becomes an empty string, a value that is not a
    /// DateTime becomes DateTime.MinValue and a value that is not a decimal becomes 0, so in
    /// OSEData MinValue and 0 stand for a field left empty.
    /// </summary>
    private void PullDataFromOSEForm()
    {
        // Záhlaví a Identizikační údaje
        OSEData.OSE_D_DuvodOSE = (int)UrciDuvodOSE();
        OSEData.OSE_D_NazevZarizeni = OSE_D_NazevZarizeni.Data?.ToString() ?? string.Empty;
        OSEData.OSE_D_ICZarizeni = OSE_D_ICZarizeni.Data?.ToString() ?? string.Empty;
        OSEData.OSE_D_PrijmeniOsoby = OSE_D_PrijmeniOsetrovaneOsoby.Data?.ToString() ?? string.Empty;
        OSEData.OSE_D_JmenoOsoby = OSE_D_JmenoOsetrovaneOsoby.Data?.ToString() ?? string.Empty;
        OSEData.OSE_D_RodneCisloOsoby = OSE_D_RodneCisloOsetrovaneOsoby.Data?.ToString() ?? string.Empty;
        OSEData.OSE_D_DatumNarozeniOsoby = OSE_D_DatumNarozeniOsetrovaneOsoby.Data as DateTime? ?? DateTime.MinValue;
        // The relation stays null when the control holds no value of that enum type, unlike the
        // dates, which fall back to MinValue.
        OSEData.OSE_D_VztahOsoby = OSE_D_VztahOsetrovaneOsobyKZamestnanci.Data as DLO_D_VztahOsetrovaneOsoby?;
        // Two-option choices map the first option to true; any other index, including -1 when
        // nothing is selected, gives false, so an unanswered question reads the same as the second
        // option.
        OSEData.OSE_D_MaSpolecnouDomacnost = OSE_D_MaSpolecnouDomacnost.SelectedIndex == 0;
        OSEData.OSE_D_JeNeniOsamely = OSE_D_JeNeniOsamely.SelectedIndex == 0;
        OSEData.OSE_D_MaNemaVPeciDiteDo16 = OSE_D_MaNemaVPeciDiteDo16Let.SelectedIndex == 0;

        // Období pro které se žádá
        OSEData.OSE_D_VyplataOd = OSE_D_VyplataOd.Data as DateTime? ?? DateTime.MinValue;
        OSEData.OSE_D_VyplataDo = OSE_D_VyplataDo.Data as DateTime? ?? DateTime.MinValue;
        OSEData.OSE_D_PeciPoskytovalPoCelouDobuNepritomnosti = OSE_D_VykonavalPeciPoCelouDobu.SelectedIndex == 0;
        // Up to ten care periods are copied pair by pair; unused slots keep MinValue at both ends
        // instead of being dropped.
        OSEData.OSE_D_PoskytovalPeciOd1 = OSE_D_PeciVykonavalOd1.Data as DateTime? ?? DateTime.MinValue;
        OSEData.OSE_D_PoskytovalPeciDo1 = OSE_D_PeciVykonavalDo1.Data as DateTime? ?? DateTime.MinValue;
        OSEData.OSE_D_PoskytovalPeciOd2 = OSE_D_PeciVykonavalOd2.Data as DateTime? ?? DateTime.MinValue;
        OSEData.OSE_D_PoskytovalPeciDo2 = OSE_D_PeciVykonavalDo2.Data as DateTime? ?? DateTime.MinValue;
        OSEData.OSE_D_PoskytovalPeciOd3 = OSE_D_PeciVykonavalOd3.Data as DateTime? ?? DateTime.MinValue;
        OSEData.OSE_D_PoskytovalPeciDo3 = OSE_D_PeciVykonavalDo3.Data as DateTime? ?? DateTime.MinValue;
        OSEData.OSE_D_PoskytovalPeciOd4 = OSE_D_PeciVykonavalOd4.Data as DateTime? ?? DateTime.MinValue;
        OSEData.OSE_D_PoskytovalPeciDo4 = OSE_D_PeciVykonavalDo4.Data as DateTime? ?? DateTime.MinValue;
        OSEData.OSE_D_PoskytovalPeciOd5 = OSE_D_PeciVykonavalOd5.Data as DateTime? ?? DateTime.MinValue;
        OSEData.OSE_D_PoskytovalPeciDo5 = OSE_D_PeciVykonavalDo5.Data as DateTime? ?? DateTime.MinValue;
        OSEData.OSE_D_PoskytovalPeciOd6 = OSE_D_PeciVykonavalOd6.Data as DateTime? ?? DateTime.MinValue;
        OSEData.OSE_D_PoskytovalPeciDo6 = OSE_D_PeciVykonavalDo6.Data as DateTime? ?? DateTime.MinValue;
        OSEData.OSE_D_PoskytovalPeciOd7 = OSE_D_PeciVykonavalOd7.Data as DateTime? ?? DateTime.MinValue;
        OSEData.OSE_D_PoskytovalPeciDo7 = OSE_D_PeciVykonavalDo7.Data as DateTime? ?? DateTime.MinValue;
        OSEData.OSE_D_PoskytovalPeciOd8 = OSE_D_PeciVykonavalOd8.Data as DateTime? ?? DateTime.MinValue;
        OSEData.OSE_D_PoskytovalPeciDo8 = OSE_D_PeciVykonavalDo8.Data as DateTime? ?? DateTime.MinValue;
        OSEData.OSE_D_PoskytovalPeciOd9 = OSE_D_PeciVykonavalOd9.Data as DateTime? ?? DateTime.MinValue;
        OSEData.OSE_D_PoskytovalPeciDo9 = OSE_D_PeciVykonavalDo9.Data as DateTime? ?? DateTime.MinValue;
        OSEData.OSE_D_PoskytovalPeciOd10 = OSE_D_PeciVykonavalOd10.Data as DateTime? ?? DateTime.MinValue;
        OSEData.OSE_D_PoskytovalPeciDo10 = OSE_D_PeciVykonavalDo10.Data as DateTime? ?? DateTime.MinValue;
        OSEData.OSE_D_NaOsetrovanouOsobuMaJinaOsobaNarokNaPrispevek = OSE_D_JinaOsobaMaNarokNaPrispevek.SelectedIndex == 0;
        OSEData.OSE_D_JinaOsobaUtrpelaUraz = OSE_D_JinaOsobaMaNarokNaPrispevekOnemocnela.SelectedIndex == 0;
        OSEData.OSE_D_JinaOsobaNecerpaDovolenou = OSE_D_JinaOsobaSNarokemNecerpaVolno.SelectedIndex == 0;

        // Příloha OSE-E
        OSEData.OSE_E_ZamestnanecMelVykonavatSmeny = OSE_E_VPrupehuObdobiVykonavalPraci.SelectedIndex == 0;
        OSEData.OSE_E_ZamestnanecOdpracovalVsechnyNaplanovaneSmeny = OSE_E_VPrupehuObdobiOdpracovalVsechnySmeny.SelectedIndex == 0;
        // The four work periods follow the same pattern as the care periods, with MinValue in
        // unfilled slots.
        OSEData.OSE_E_VykonavalPraciOd1 = OSE_E_VykonavalPraciOd1.Data as DateTime? ?? DateTime.MinValue;
        OSEData.OSE_E_VykonavalPraciDo1 = OSE_E_VykonavalPraciDo1.Data as DateTime? ?? DateTime.MinValue;
        OSEData.OSE_E_VykonavalPraciOd2 = OSE_E_VykonavalPraciOd2.Data as DateTime? ?? DateTime.MinValue;
        OSEData.OSE_E_VykonavalPraciDo2 = OSE_E_VykonavalPraciDo2.Data as DateTime? ?? DateTime.MinValue;
        OSEData.OSE_E_VykonavalPraciOd3 = OSE_E_VykonavalPraciOd3.Data as DateTime? ?? DateTime.MinValue;
        OSEData.OSE_E_VykonavalPraciDo3 = OSE_E_VykonavalPraciDo3.Data as DateTime? ?? DateTime.MinValue;
        OSEData.OSE_E_VykonavalPraciOd4 = OSE_E_VykonavalPraciOd4.Data as DateTime? ?? DateTime.MinValue;
        OSEData.OSE_E_VykonavalPraciDo4 = OSE_E_VykonavalPraciDo4.Data as DateTime? ?? DateTime.MinValue;
        OSEData.OSE_E_PosledniDenTrvaniPotrebyPracoval = OSE_E_PosledniDenTrvaniPotrebyPracoval.SelectedIndex == 0;
        // The as-cast succeeds only for a boxed decimal, so a value stored as another numeric type
        // such as int also yields 0.
        OSEData.OSE_E_PosledniDenOdpracoval = OSE_E_PosledniDenOdpracovalHodin.Data as decimal? ?? 0;
        OSEData.OSE_E_DelkaSmenyPosledniDen = OSE_E_DelkaSmenyPosledniDen.Data as decimal? ?? 0;
        OSEData.OSE_E_DalsiSdeleni = OSE_E_DalsiSdeleni.Data?.ToString() ?? string.Empty;
    }

    public override List<string> DejVarianty()
    {
        // A single variant is offered, and a new list is built on each call.
        return ["Příloha k žádosti o nemocenskou dávku"];
    }
    public string KodDavky { get; set; }
    /// <summary>
    /// Compares the input with the text name of each DruhyDuchodu member, so the argument must
    /// match the enum name exactly, underscores and diacritics included. Every test runs, but
    /// because the names differ at most one assigns, and unmatched or null input returns an empty
    /// string. Example: DruhyDuchodu.Invalidní_3_stupně.ToString() yields "2".
    /// </summary>
    public string UrciKodDuchodu(string duchod)
    {
        var qwe = string.Empty;
        if (duchod == DruhyDuchodu.Starobní.ToString()) qwe = "1";
        if (duchod == DruhyDuchodu.Invalidní_3_stupně.ToString()) qwe = "2";
        if (duchod == DruhyDuchodu.Invalidní_1_nebo_2_stupně.ToString()) qwe = "8";
        if (duchod == DruhyDuchodu.Cizího_charakteru_starobního.ToString()) qwe = "A";
        if (duchod == DruhyDuchodu.Cizí_charakteru_invalidního_3_stupně.ToString()) qwe = "B";
        if (duchod == DruhyDuchodu.Cizí_charakteru_invalidního_1_nebo_2_stupně.ToString()) qwe = "C";

        return qwe;
    }
    /// <summary>
    /// Builds a code from the employment type and its order. In each counted type, order 0 and
    /// order 1 give the same code.
    /// </summary>
    public string UrciDruhPracovniCinnosti(string vydelecnaCinnost, int poradiCinnosti)
    {
        if (vydelecnaCinnost == "PRP")
        {
            // Order 0 becomes "1"; any other order is written as its decimal number, so 12 gives
            // "12".
            if (poradiCinnosti == 0) return "1";
            else return poradiCinnosti.ToString();
        }
        if (vydelecnaCinnost == "DPČ")
        {
            // '@' comes just before 'A', so order 3 gives '@' + 3 = 'C', and order 1 gives 'A',
            // the same as order 0.
            if (poradiCinnosti == 0) return "A";
            else return ((char)('@' + poradiCinnosti)).ToString();
        }
        if (vydelecnaCinnost == "DPP")
        {
            // Counting starts after 'S': order 2 gives 'U', while order 0 and order 1 both give
            // 'T'.
            if (poradiCinnosti == 0) return "T";
            else return ((char)('S' + poradiCinnosti)).ToString();
        }
        // These two types ignore the order and always give "S".
        if (vydelecnaCinnost == "JED" || vydelecnaCinnost == "SPO")
        {
            return "S";
        }
        // Any other type, including null, returns an empty string.
        return string.Empty;
    }
}
