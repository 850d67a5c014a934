/*
 * Static helpers that build payment QR code payloads and strip diacritics from text. Each of the
 * three payment builders first validates the account's IBAN and optional BIC, the amount and its
 * own text fields, throwing an argument exception with a translated message on the first failure.
 * Only then does it assemble its format: a Czech SPD string, an EPC SEPA credit transfer block, or
 * a Pay by Square payload produced by PayBySquare.Generate. The diacritics helper is independent
 * of the payment code.
 */
using Torravio.Framework;
using System;
using System.Globalization;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;

namespace Alvilia.Aplikace
{
    public class SpolecneFunkce
    {
        public static string DejSpdQrKodPlatby(BankovniUcet ucet, decimal castka, Mena mena, string vs, string ks, string ss)
        {
            if ((ucet == null) || String.IsNullOrWhiteSpace(ucet.IBAN))
                throw new ArgumentException(SupervisorCore.Translate("IBAN musí být vyplněn."));

            // Spaces are removed only for this check. The IBAN must start with two capital letters
            // and two digits, followed by 1 to 30 capitals or digits, so lowercase input fails.
            if (!Regex.IsMatch(ucet.IBAN.Replace(" ", ""), @"^[A-Z]{2}\d{2}[A-Z0-9]{1,30}$"))
                throw new ArgumentException(SupervisorCore.Translate("IBAN není ve správném formátu."));

            // The BIC is checked only when it has non-space content. It must be 6 capitals plus 2
            // capitals or digits with an optional 3-character branch, giving 8 or 11 characters.
            if (!String.IsNullOrWhiteSpace(ucet.BIC?.Replace(" ", "")) && !Regex.IsMatch(ucet.BIC, @"^[A-Z]{6}[A-Z0-9]{2}([A-Z0-9]{3})?$"))
                throw new ArgumentException(SupervisorCore.Translate("BIC není ve správném formátu."));

            // Accepts 0.01 up to 999999999.99; zero and negative amounts are rejected.
            if (castka <= 0 || castka > 999999999.99m)
                throw new ArgumentOutOfRangeException(nameof(castka), SupervisorCore.Translate("Částka musí být kladná a menší než 1 miliarda."));

            // Symbols are optional, but when given they must be digits only: up to 10 for the
            // variable and specific symbols and up to 4 for the constant one.
            if (!String.IsNullOrWhiteSpace(vs) && !Regex.IsMatch(vs, @"^\d{1,10}$"))
                throw new ArgumentException(SupervisorCore.Translate("Variabilní symbol musí být číslo (max 10 číslic)."));

            if (!String.IsNullOrWhiteSpace(ks) && !Regex.IsMatch(ks, @"^\d{1,4}$"))
                throw new ArgumentException(SupervisorCore.Translate("Konstantní symbol musí být číslo (max 4 číslice)."));

            if (!String.IsNullOrWhiteSpace(ss) && !Regex.IsMatch(ss, @"^\d{1,10}$"))
                throw new ArgumentException(SupervisorCore.Translate("Specifický symbol musí být číslo (max 10 číslic)."));

            // Builds asterisk-separated key:value pairs; for example, 1234.5 CZK with VS 123 gives
            // SPD*1.0*ACC:<IBAN>*CC:CZK*AM:1234.50*X-VS:123. The BIC joins the IBAN after a plus
            // sign, and a missing currency or ISO code falls back to CZK.
            var sb = new StringBuilder();
            sb.Append("SPD*1.0");
            sb.Append("*ACC:").Append(ucet.IBAN.Trim());
            if (!String.IsNullOrWhiteSpace(ucet.BIC))
                sb.Append("+").Append(ucet.BIC.Trim());
            sb.Append("*CC:").Append(mena?.ISOKod ?? "CZK");
            // F02 with the invariant culture always writes two decimals and a dot separator, so
            // 1234.5 becomes 1234.50 whatever the user's locale.
            sb.Append("*AM:").Append(castka.ToString("F02", CultureInfo.InvariantCulture));
            if (!String.IsNullOrWhiteSpace(vs))
                sb.Append("*X-VS:").Append(vs);
            if (!String.IsNullOrWhiteSpace(ss))
                sb.Append("*X-SS:").Append(ss);
            if (!String.IsNullOrWhiteSpace(ks))
                sb.Append("*X-KS:").Append(ks);

            return sb.ToString();
        }

        /// <summary>
        /// Unlike the SPD builder, this one requires a beneficiary name of at most 70 characters.
        /// It also limits the reference to 35 characters and the message to 140.
        /// </summary>
        public static string DejEpcQrKodPlatby(BankovniUcet ucet, string jmeno, string zprava, decimal castka, Mena mena, string reference)
        {
            if (ucet == null || String.IsNullOrWhiteSpace(ucet.IBAN))
                throw new ArgumentException(SupervisorCore.Translate("IBAN je povinný."));

            if (!Regex.IsMatch(ucet.IBAN.Replace(" ", ""), @"^[A-Z]{2}\d{2}[A-Z0-9]{1,30}$"))
                throw new ArgumentException(SupervisorCore.Translate("IBAN není ve správném formátu."));

            if (!String.IsNullOrWhiteSpace(ucet.BIC?.Replace(" ", "")) && !Regex.IsMatch(ucet.BIC, @"^[A-Z]{6}[A-Z0-9]{2}([A-Z0-9]{3})?$"))
                throw new ArgumentException(SupervisorCore.Translate("BIC není ve správném formátu."));

            if (String.IsNullOrWhiteSpace(jmeno))
                throw new ArgumentException(SupervisorCore.Translate("Jméno příjemce je povinné."));
            if (jmeno.Length > 70)
                throw new ArgumentException(SupervisorCore.Translate("Jméno příjemce může mít maximálně 70 znaků."));

            if (castka <= 0 || castka > 999999999.99m)
                throw new ArgumentOutOfRangeException(nameof(castka), SupervisorCore.Translate("Částka musí být kladná a menší než 1 miliarda."));

            // A blank or null reference or message skips its length check and is written as an
            // empty line.
            if (!String.IsNullOrWhiteSpace(reference) && reference.Length > 35)
                throw new ArgumentException(SupervisorCore.Translate("Reference nesmí přesáhnout 35 znaků."));

            if (!String.IsNullOrWhiteSpace(zprava) && zprava.Length > 140)
                throw new ArgumentException(SupervisorCore.Translate("Zpráva pro příjemce nesmí přesáhnout 140 znaků."));

            // Lines follow the EPC QR layout, one field per line separated by line feeds. The
            // amount is always prefixed with EUR, the BIC line is empty when no BIC is set, and
            // the IBAN is written without spaces.
            var sb = new StringBuilder();
            sb.Append("BCD").Append("\n");             // Service tag
            sb.Append("002").Append("\n");             // Version (EPC002)
            sb.Append("1").Append("\n");               // Character set UTF-8
            sb.Append("SCT").Append("\n");             // Identification
            sb.Append(ucet.BIC ?? "").Append("\n");    // BIC
            sb.Append(jmeno).Append("\n");             // Beneficiary name
            sb.Append(ucet.IBAN.Replace(" ", "")).Append("\n"); // IBAN
            sb.Append("EUR").Append(castka.ToString("F02", CultureInfo.InvariantCulture)).Append("\n"); // Amount in EUR
            sb.Append("").Append("\n");                // Purpose code (volitelné)
            sb.Append(reference ?? "");                 // Reference
            sb.Append("").Append("\n");
            sb.Append(zprava ?? "");                    // Zpráva pro příjemce
            sb.Append("").Append("\n");

            // Trim drops the trailing line feeds, so empty reference and message fields at the end
            // do not remain as blank lines.
            return sb.ToString().Trim();
        }

        public static string DejPayBySquareKodPlatby(BankovniUcet ucet, string jmeno, string zprava, decimal castka, Mena mena, string reference)
        {
            if (ucet == null || String.IsNullOrWhiteSpace(ucet.IBAN))
                throw new ArgumentException(SupervisorCore.Translate("IBAN je povinný."));

            if (!Regex.IsMatch(ucet.IBAN.Replace(" ", ""), @"^[A-Z]{2}\d{2}[A-Z0-9]{1,30}$"))
                throw new ArgumentException(SupervisorCore.Translate("IBAN není ve správném formátu."));

            if (!String.IsNullOrWhiteSpace(ucet.BIC?.Replace(" ", "")) && !Regex.IsMatch(ucet.BIC, @"^[A-Z]{6}[A-Z0-9]{2}([A-Z0-9]{3})?$"))
                throw new ArgumentException(SupervisorCore.Translate("BIC není ve správném formátu."));

            if (String.IsNullOrWhiteSpace(jmeno))
                throw new ArgumentException(SupervisorCore.Translate("Jméno příjemce je povinné."));
            if (jmeno.Length > 70)
                throw new ArgumentException(SupervisorCore.Translate("Jméno příjemce může mít maximálně 70 znaků."));

            if (castka <= 0 || castka > 999999999.99m)
                throw new ArgumentOutOfRangeException(nameof(castka), SupervisorCore.Translate("Částka musí být kladná a menší než 1 miliarda."));

            // The reference is capped at 10 characters here because it is passed on as the
            // variable symbol. The other symbols and the address lines are sent empty.
            if (!String.IsNullOrWhiteSpace(reference) && reference.Length > 10)
                throw new ArgumentException(SupervisorCore.Translate("Reference nesmí přesáhnout 10 znaků."));

            if (!String.IsNullOrWhiteSpace(zprava) && zprava.Length > 140)
                throw new ArgumentException(SupervisorCore.Translate("Zpráva pro příjemce nesmí přesáhnout 140 znaků."));

            var data = new PayBySquarePayment() { InvoiceID = "2025-001",
                Amount = castka,
                CurrencyCode = mena.ISOKod,
                PaymentDueDate = null,
                VariableSymbol = reference,
                SpecificSymbol = "",
                ConstantSymbol = "",
                OriginatorsReferenceInformation = "",
                PaymentNote = zprava ?? "",
                IBAN = ucet.IBAN,
                BIC = ucet.BIC,
                BeneficiaryName = jmeno,
                BeneficiaryAddressLine1 = "",
                BeneficiaryAddressLine2 = ""
            };
            
            // PayBySquare.Generate turns the payment fields into the encoded payload string, which
            // is trimmed before it is returned.
            string payment = PayBySquare.Generate(data);

            return payment.Trim();
        }

        /// <summary>
        /// Replaces Czech and Slovak accented letters with their plain forms one letter at a time;
        /// for example, Žluťoučký becomes Zlutoucky. Characters not listed pass through unchanged,
        /// and a null input throws NullReferenceException in the first replacement.
        /// </summary>
        public static string OdhackujText(string co)
        {
            string lcVystup = "";

            lcVystup = STRTRAN(co, "á", "a");
            lcVystup = STRTRAN(lcVystup, "Á", "A");
            lcVystup = STRTRAN(lcVystup, "ä", "a");
            lcVystup = STRTRAN(lcVystup, "č", "c");
            lcVystup = STRTRAN(lcVystup, "Č", "C");
            lcVystup = STRTRAN(lcVystup, "ď", "d");
            lcVystup = STRTRAN(lcVystup, "Ď", "D");
            lcVystup = STRTRAN(lcVystup, "é", "e");
            lcVystup = STRTRAN(lcVystup, "É", "E");
            lcVystup = STRTRAN(lcVystup, "ě", "e");
            lcVystup = STRTRAN(lcVystup, "Ě", "E");
            lcVystup = STRTRAN(lcVystup, "í", "i");
            lcVystup = STRTRAN(lcVystup, "Í", "I");
            lcVystup = STRTRAN(lcVystup, "ľ", "l");
            lcVystup = STRTRAN(lcVystup, "Ľ", "L");
            lcVystup = STRTRAN(lcVystup, "ň", "n");
            lcVystup = STRTRAN(lcVystup, "Ň", "N");
            lcVystup = STRTRAN(lcVystup, "ó", "o");
            lcVystup = STRTRAN(lcVystup, "Ó", "O");
            lcVystup = STRTRAN(lcVystup, "ř", "r");
            lcVystup = STRTRAN(lcVystup, "Ř", "R");
            lcVystup = STRTRAN(lcVystup, "š", "s");
            lcVystup = STRTRAN(lcVystup, "Š", "S");
            lcVystup = STRTRAN(lcVystup, "ť", "t");
            lcVystup = STRTRAN(lcVystup, "Ť", "T");
            lcVystup = STRTRAN(lcVystup, "ú", "u");
            lcVystup = STRTRAN(lcVystup, "Ú", "U");
            lcVystup = STRTRAN(lcVystup, "ů", "u");
            lcVystup = STRTRAN(lcVystup, "Ů", "U");
            lcVystup = STRTRAN(lcVystup, "ý", "y");
            lcVystup = STRTRAN(lcVystup, "Ý", "Y");
            lcVystup = STRTRAN(lcVystup, "ž", "z");
            lcVystup = STRTRAN(lcVystup, "Ž", "Z");


            return lcVystup;
        }


        /// <summary>
        /// Thin wrapper over String.Replace, which replaces every occurrence and is case-sensitive,
        /// hence the separate upper and lower case pairs above.
        /// </summary>
        private static string STRTRAN(string vCem, string co, string cim)
        {
            return vCem.Replace(co, cim);
        }
    }
}
