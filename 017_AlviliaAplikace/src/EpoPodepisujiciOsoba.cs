/*
 * Validates and serialises the data of the person signing a tax filing on the taxpayer's behalf,
 * taken from a header object. Validuj gathers every problem into a list of messages rather than
 * stopping at the first one. PridejDoVetyP runs Validuj, throws if any message came back, and only
 * then adds signatory attributes to the given XML element. DejXmlKod maps the signatory code to
 * its XML value, and JeKodPovolenyProTyp decides which codes fit a natural or legal person.
 */
using Torravio.Framework;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Linq;

namespace Alvilia.Aplikace
{
    public static class EpoPodepisujiciOsoba
    {
        public static IReadOnlyList<string> Validuj(HlavickoveUdajeProFU hlavicka)
        {
            if (hlavicka == null)
                throw new ArgumentNullException(nameof(hlavicka));

            List<string> chyby = new List<string>();

            // With no signatory type, the list is returned empty at once, so none of the later
            // checks run. This includes the authorized-person checks that otherwise also apply to
            // a legal-person taxpayer.
            if (hlavicka.TypPodepisujiciOsoby == TypPodepisujiciOsobyEnum.Neuvedeno)
                return chyby;

            // The type-to-code compatibility check runs only when a code is given, so a missing
            // code yields exactly one message.
            if (hlavicka.KodPodepisujiciOsoby == KodPodepisujiciOsobyEnum.Neuvedeno)
                chyby.Add("Není uveden kód podepisující osoby.");

            else if (!JeKodPovolenyProTyp(hlavicka.TypPodepisujiciOsoby, hlavicka.KodPodepisujiciOsoby))
                chyby.Add("Zvolený kód podepisující osoby neodpovídá jejímu typu.");

            if (hlavicka.TypPodepisujiciOsoby == TypPodepisujiciOsobyEnum.Fyzická_osoba)
            {
                // For a natural person, both names are required and length-limited. A
                // whitespace-only name longer than the limit collects both a missing and a
                // too-long message, since MaxDelka skips only null or empty strings.
                Vyžaduj(chyby, hlavicka.JmenoPodepisujiciOsoby,
                    "Není uvedeno jméno podepisující osoby.");
                Vyžaduj(chyby, hlavicka.PrijmeniPodepisujiciOsoby,
                    "Není uvedeno příjmení podepisující osoby.");

                MaxDelka(chyby, hlavicka.JmenoPodepisujiciOsoby, 20,
                    "Jméno podepisující osoby");
                MaxDelka(chyby, hlavicka.PrijmeniPodepisujiciOsoby, 36,
                    "Příjmení podepisující osoby");
                MaxDelka(chyby, hlavicka.EvidencniCisloPodepisujiciOsoby, 36,
                    "Evidenční číslo osvědčení");

                // At least one identifier is needed, either a birth date or a non-blank
                // registration number; either one alone passes.
                if (!hlavicka.DatumNarozeniPodepisujiciOsoby.HasValue &&
                    string.IsNullOrWhiteSpace(hlavicka.EvidencniCisloPodepisujiciOsoby))
                {
                    chyby.Add("U fyzické podepisující osoby je nutné uvést datum narození " +
                              "nebo evidenční číslo osvědčení.");
                }
            }
            else if (hlavicka.TypPodepisujiciOsoby == TypPodepisujiciOsobyEnum.Právnická_osoba)
            {
                Vyžaduj(chyby, hlavicka.NazevPodepisujiciOsoby,
                    "Není uveden název právnické osoby zástupce.");
                Vyžaduj(chyby, hlavicka.ICPodepisujiciOsoby,
                    "Není uvedeno IČ právnické osoby zástupce.");

                MaxDelka(chyby, hlavicka.NazevPodepisujiciOsoby, 255,
                    "Název právnické osoby zástupce");
                MaxDelka(chyby, hlavicka.ICPodepisujiciOsoby, 10,
                    "IČ právnické osoby zástupce");

                // The digit-only check runs only for a non-blank IČ. Spaces count as non-digits,
                // so " 12345" is rejected even though PridejDoVetyP would trim it.
                if (!string.IsNullOrWhiteSpace(hlavicka.ICPodepisujiciOsoby))
                {
                    if (!hlavicka.ICPodepisujiciOsoby.All(char.IsDigit))
                    {
                        chyby.Add("IČ právnické osoby zástupce smí obsahovat pouze číslice.");
                    }
                }
            }

            // Authorized-person data is required when either the signatory or the taxpayer itself
            // is a legal person. A natural-person signatory for a legal-person taxpayer therefore
            // still needs it.
            if (hlavicka.TypPodepisujiciOsoby == TypPodepisujiciOsobyEnum.Právnická_osoba ||
                hlavicka.TypSubjektu == TypDanovehoSubjektuEnum.Právnická_osoba)
            {
                Vyžaduj(chyby, hlavicka.JmenoOpravneneOsoby,
                    "Není uvedeno jméno oprávněné osoby za právnickou osobu.");
                Vyžaduj(chyby, hlavicka.PrijmeniOpravneneOsoby,
                    "Není uvedeno příjmení oprávněné osoby za právnickou osobu.");
                Vyžaduj(chyby, hlavicka.VztahOpravneneOsoby,
                    "Není uveden vztah oprávněné osoby k právnické osobě.");

                MaxDelka(chyby, hlavicka.JmenoOpravneneOsoby, 20,
                    "Jméno oprávněné osoby");
                MaxDelka(chyby, hlavicka.PrijmeniOpravneneOsoby, 36,
                    "Příjmení oprávněné osoby");
                MaxDelka(chyby, hlavicka.VztahOpravneneOsoby, 40,
                    "Vztah oprávněné osoby");
            }

            return chyby;
        }

        public static void PridejDoVetyP(XElement vetaP, HlavickoveUdajeProFU hlavicka)
        {
            if (vetaP == null)
                throw new ArgumentNullException(nameof(vetaP));

            if (hlavicka == null)
                throw new ArgumentNullException(nameof(hlavicka));

            // Validation runs before any write, so an invalid header throws without adding
            // anything to the element.
            var chyby = Validuj(hlavicka);

            if (chyby.Count > 0)
            {
                // The exception message lists each problem on its own line, prefixed with a dash.
                throw new InvalidOperationException(
                    "Údaje podepisující osoby nejsou úplné nebo jsou rozporné:"
                    + Environment.NewLine
                    + string.Join(Environment.NewLine, chyby.Select(x => "- " + x)));
            }

            // Reached only with an empty validation result; without a signatory type, the element
            // is left unchanged.
            if (hlavicka.TypPodepisujiciOsoby == TypPodepisujiciOsobyEnum.Neuvedeno)
                return;

            // Only the two signatory types can pass validation with a code, so P here means a
            // legal person. The validated code is always one that DejXmlKod maps to a value.
            vetaP.Add(
                new XAttribute("zast_typ",
                    hlavicka.TypPodepisujiciOsoby == TypPodepisujiciOsobyEnum.Fyzická_osoba
                        ? "F"
                        : "P"),
                new XAttribute("zast_kod",
                    DejXmlKod(hlavicka.KodPodepisujiciOsoby)));

            if (hlavicka.TypPodepisujiciOsoby == TypPodepisujiciOsobyEnum.Fyzická_osoba)
            {
                // Trimming is safe because validation proved both names non-blank.
                vetaP.Add(
                    new XAttribute("zast_jmeno", hlavicka.JmenoPodepisujiciOsoby.Trim()),
                    new XAttribute("zast_prijmeni", hlavicka.PrijmeniPodepisujiciOsoby.Trim()));

                if (hlavicka.DatumNarozeniPodepisujiciOsoby.HasValue)
                {
                    // The birth date is written day-first with invariant culture, so 5 March 1980
                    // becomes 05.03.1980 on any machine locale.
                    vetaP.Add(new XAttribute(
                        "zast_dat_nar",
                        hlavicka.DatumNarozeniPodepisujiciOsoby.Value.ToString(
                            "dd.MM.yyyy",
                            System.Globalization.CultureInfo.InvariantCulture)));
                }

                // The registration number is optional and omitted when blank.
                if (!string.IsNullOrWhiteSpace(hlavicka.EvidencniCisloPodepisujiciOsoby))
                {
                    vetaP.Add(new XAttribute(
                        "zast_ev_cislo",
                        hlavicka.EvidencniCisloPodepisujiciOsoby.Trim()));
                }
            }
            else
            {
                // Name and IČ were validated non-blank, so Trim cannot hit null.
                vetaP.Add(
                    new XAttribute("zast_nazev", hlavicka.NazevPodepisujiciOsoby.Trim()),
                    new XAttribute("zast_ic", hlavicka.ICPodepisujiciOsoby.Trim()));
            }
        }

        /// <summary>
        /// Maps each listed code to its XML value; Neuvedeno and any unlisted value give null.
        /// </summary>
        public static string DejXmlKod(KodPodepisujiciOsobyEnum kod)
        {
            switch (kod)
            {
                case KodPodepisujiciOsobyEnum.Zákonný_zástupce_nebo_opatrovník:
                    return "1";

                case KodPodepisujiciOsobyEnum.Ustanovený_zástupce:
                    return "2";

                case KodPodepisujiciOsobyEnum.Společný_zástupce_nebo_zmocněnec:
                    return "3";

                case KodPodepisujiciOsobyEnum.Obecný_zmocněnec:
                    return "4a";

                case KodPodepisujiciOsobyEnum.Daňový_poradce_nebo_advokát_fyzická_osoba:
                    return "4b";

                case KodPodepisujiciOsobyEnum.Daňové_poradenství_právnická_osoba:
                    return "4c";

                case KodPodepisujiciOsobyEnum.Osoba_spravující_pozůstalost:
                    return "5a";

                case KodPodepisujiciOsobyEnum.Zástupce_osoby_spravující_pozůstalost:
                    return "5b";

                case KodPodepisujiciOsobyEnum.Dědic_po_skončení_řízení_o_pozůstalosti:
                    return "6a";

                case KodPodepisujiciOsobyEnum.Zástupce_dědice_po_skončení_řízení_o_pozůstalosti:
                    return "6b";

                case KodPodepisujiciOsobyEnum.Právní_nástupce_právnické_osoby:
                    return "7a";

                case KodPodepisujiciOsobyEnum.Zástupce_právního_nástupce_právnické_osoby:
                    return "7b";

                default:
                    return null;
            }
        }

        /// <summary>
        /// Natural persons may use every mapped code except Daňové_poradenství_právnická_osoba and
        /// Právní_nástupce_právnické_osoby. Legal persons may use every mapped code except
        /// Daňový_poradce_nebo_advokát_fyzická_osoba.
        /// </summary>
        private static bool JeKodPovolenyProTyp(
            TypPodepisujiciOsobyEnum typ,
            KodPodepisujiciOsobyEnum kod)
        {
            if (typ == TypPodepisujiciOsobyEnum.Fyzická_osoba)
            {
                switch (kod)
                {
                    case KodPodepisujiciOsobyEnum.Zákonný_zástupce_nebo_opatrovník:
                    case KodPodepisujiciOsobyEnum.Ustanovený_zástupce:
                    case KodPodepisujiciOsobyEnum.Společný_zástupce_nebo_zmocněnec:
                    case KodPodepisujiciOsobyEnum.Obecný_zmocněnec:
                    case KodPodepisujiciOsobyEnum.Daňový_poradce_nebo_advokát_fyzická_osoba:
                    case KodPodepisujiciOsobyEnum.Osoba_spravující_pozůstalost:
                    case KodPodepisujiciOsobyEnum.Zástupce_osoby_spravující_pozůstalost:
                    case KodPodepisujiciOsobyEnum.Dědic_po_skončení_řízení_o_pozůstalosti:
                    case KodPodepisujiciOsobyEnum.Zástupce_dědice_po_skončení_řízení_o_pozůstalosti:
                    case KodPodepisujiciOsobyEnum.Zástupce_právního_nástupce_právnické_osoby:
                        return true;

                    default:
                        return false;
                }
            }

            if (typ == TypPodepisujiciOsobyEnum.Právnická_osoba)
            {
                return kod == KodPodepisujiciOsobyEnum.Zákonný_zástupce_nebo_opatrovník ||
                       kod == KodPodepisujiciOsobyEnum.Ustanovený_zástupce ||
                       kod == KodPodepisujiciOsobyEnum.Společný_zástupce_nebo_zmocněnec ||
                       kod == KodPodepisujiciOsobyEnum.Obecný_zmocněnec ||
                       kod == KodPodepisujiciOsobyEnum.Daňové_poradenství_právnická_osoba ||
                       kod == KodPodepisujiciOsobyEnum.Osoba_spravující_pozůstalost ||
                       kod == KodPodepisujiciOsobyEnum.Zástupce_osoby_spravující_pozůstalost ||
                       kod == KodPodepisujiciOsobyEnum.Dědic_po_skončení_řízení_o_pozůstalosti ||
                       kod == KodPodepisujiciOsobyEnum.Zástupce_dědice_po_skončení_řízení_o_pozůstalosti ||
                       kod == KodPodepisujiciOsobyEnum.Právní_nástupce_právnické_osoby ||
                       kod == KodPodepisujiciOsobyEnum.Zástupce_právního_nástupce_právnické_osoby;
            }

            // Any other type, including Neuvedeno, allows no code.
            return false;
        }

        /// <summary>
        /// Adds the message when the value is null, empty or only whitespace.
        /// </summary>
        private static void Vyžaduj(
            List<string> chyby,
            string hodnota,
            string zprava)
        {
            if (string.IsNullOrWhiteSpace(hodnota))
                chyby.Add(zprava);
        }

        /// <summary>
        /// Adds a message only for a non-empty value longer than the limit, counted in UTF-16
        /// characters. Null and empty values pass, leaving the presence check to Vyžaduj.
        /// </summary>
        private static void MaxDelka(
            List<string> chyby,
            string hodnota,
            int maxDelka,
            string nazev)
        {
            if (!string.IsNullOrEmpty(hodnota) && hodnota.Length > maxDelka)
                chyby.Add($"{nazev} může mít maximálně {maxDelka} znaků.");
        }
    }
}
