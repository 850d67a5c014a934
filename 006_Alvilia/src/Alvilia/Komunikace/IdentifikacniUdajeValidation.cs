/*
 * Checks Czech company identifiers and returns a Czech message for the first rule broken, or null
 * when the value passes. Input is trimmed first, so surrounding spaces are accepted.
 */
using System;
using System.Linq;
using System.Net.Http;
using System.Net.Http.Json;
using System.Text.Json;
using System.Text.Json.Serialization;

namespace Alvilia.Komunikace
{
    public static class IdentifikacniUdajeValidation
    {
        public static string DejChybuIco(string ico)
        {
            if (string.IsNullOrWhiteSpace(ico))
                return "IČO není vyplněno.";

            string hodnota = ico.Trim();

            // " 12345678 " trims to 8 digits and passes; "1234567" fails on length before the
            // digit check.
            if (hodnota.Length != 8)
                return "IČO musí obsahovat přesně 8 číslic.";

            if (!hodnota.All(char.IsDigit))
                return "IČO může obsahovat pouze číslice.";

            return null;
        }

        public static string DejChybuDic(string dic)
        {
            if (string.IsNullOrWhiteSpace(dic))
                return "DIČ není vyplněno.";

            string hodnota = dic.Trim();

            if (hodnota.Length < 4)
                return "DIČ je příliš krátké. Zadejte kód země a identifikační číslo.";

            // The length check above guarantees indexes 0 and 1 exist. Other countries get only
            // the letter-prefix check; the digit and length rules apply to a CZ prefix in any
            // case, so "cz12345678" passes and "DE1" fails as too short.
            if (!char.IsLetter(hodnota[0]) || !char.IsLetter(hodnota[1]))
                return "DIČ musí začínat dvoupísmenným kódem země, například CZ.";

            if (hodnota.StartsWith("CZ", StringComparison.OrdinalIgnoreCase))
            {
                string bezZeme = hodnota.Substring(2);

                if (!bezZeme.All(char.IsDigit))
                    return "České DIČ může za kódem CZ obsahovat pouze číslice.";

                if (bezZeme.Length < 8 || bezZeme.Length > 10)
                    return "České DIČ musí za kódem CZ obsahovat 8 až 10 číslic.";
            }

            return null;
        }
    }
}
