/*
 * Sends text messages through one of two HTTP gateways and reports the outcome as an
 * SMSVysledekOdeslaniZpravy value. The credentials and the gateway URL are static properties and
 * must be set before any send. OdesliSMSAsync picks the gateway from whichever of them are filled,
 * while OdesliSMS only ever goes through OdesliSMS_SMSBRANACZ. Both send paths first normalise and
 * check the number with Zvaliduj and reject empty text. They then put the text into a GET query,
 * with non-breaking spaces turned into plain spaces and the result percent-escaped. Validation and
 * gateway errors come back as text in Chyba, and because the result type is a struct there is no
 * null result to check.
 */
using System;
using System.IO;
using System.Net.Http;
using System.Runtime.CompilerServices;
using System.Threading.Tasks;
using System.Xml.Linq;

namespace Alvilia.Komunikace
{
    public static class SmsBrana
    {
        /// <summary>
        /// A non-null value makes OdesliSMSAsync fall back to OdesliSMS_3CX when LoginSMSConnect is
        /// blank.
        /// </summary>
        public static string Url3CX { get; set; }
        public static string Login3CX { get; set; }
        public static string Password3CX { get; set; }

        /// <summary>
        /// Created on the first OdesliSMS_3CX send and reused for all later ones; its BaseAddress
        /// is taken from Url3CX at that moment, so later changes to Url3CX do not reach it.
        /// </summary>
        private static HttpClient CXhttp;
        /// <summary>
        /// OdesliSMS_SMSBRANACZ sends only when both this and PasswordSMSConnect are non-null,
        /// while OdesliSMSAsync only checks that this one is not blank.
        /// </summary>
        public static string LoginSMSConnect { get; set; }
        public static string PasswordSMSConnect { get; set; }

        /// <summary>
        /// Odesílá SMS přes SMSbrána CZ.
        /// </summary>
        /// <param name="sms">Data pro odeslání</param>
        public static SMSVysledekOdeslaniZpravy OdesliSMS(SMSZprava sms)
        {
            // Struct default: all strings null, Datum DateTime.MinValue, ZkusitZnova false; this
            // value is returned unchanged, with no error text, when credentials are missing.
            SMSVysledekOdeslaniZpravy vysl = default;

            if (LoginSMSConnect != null && PasswordSMSConnect != null)
            {
                vysl = OdesliSMS_SMSBRANACZ(sms);
            }
            return vysl;
        }
        public static Task<SMSVysledekOdeslaniZpravy> OdesliSMSAsync(SMSZprava sms)
        {
            // The LoginSMSConnect gateway is preferred over Url3CX; a login made only of spaces
            // counts as unset here, unlike the null check in OdesliSMS.
            if (!string.IsNullOrWhiteSpace(LoginSMSConnect))
            {
                // The send runs synchronously before the task is wrapped, so any exception from
                // that path is thrown from this call rather than stored in the returned task.
                return Task.FromResult(OdesliSMS_SMSBRANACZ(sms));
            }
            else if (Url3CX != null)
            {
                return OdesliSMS_3CX(sms);
            }
            else
            {
                return Task.FromResult(new SMSVysledekOdeslaniZpravy { Chyba = "SMS brána není nastavena" });
            }

        }
        public static async Task<SMSVysledekOdeslaniZpravy> OdesliSMS_3CX(SMSZprava sms)
        {
            SMSVysledekOdeslaniZpravy vysl = default;
            try
            {
                var cislo = sms.Cislo;
                // Zvaliduj runs first, so cislo is normalised even when the text is empty; when
                // both number and text are bad, the empty-text message wins.
                if (!Zvaliduj(ref cislo) || string.IsNullOrWhiteSpace(sms.Text))
                {
                    if (string.IsNullOrWhiteSpace(sms.Text))
                    {
                        vysl.Chyba = "Prázdný text";
                    }
                    else
                    {
                        vysl.Chyba = "Neplatný formát čísla";
                    }
                }
                else
                {
                    if (CXhttp == null)
                    {
                        // Relative request URIs resolve against this base, so under standard URI
                        // resolution a Url3CX without a trailing slash has its last path segment
                        // replaced by sendsms.
                        CXhttp = new HttpClient { BaseAddress = new Uri(Url3CX) };
                    }
                    var text = Uri.EscapeDataString(sms.Text.Replace('\u00A0', ' '));
                    var result = await CXhttp.GetAsync($"sendsms?username={Login3CX}&password={Password3CX}&phonenumber={cislo}&message={text}");
                    // A non-success status throws here and its message lands in Chyba through the
                    // catch, leaving Datum unset.
                    result.EnsureSuccessStatusCode();
                    // On this path Datum is the only sign of success; Chyba stays null.
                    vysl.Datum = DateTime.Now;
                }
            }
            catch (Exception ex)
            {
                vysl.Chyba = ex.Message;
            }
            return vysl;
        }
        public static SMSVysledekOdeslaniZpravy OdesliSMS_SMSBRANACZ(SMSZprava sms)
        {
            SMSVysledekOdeslaniZpravy vysl = default;
            // The credential check is repeated so direct calls without credentials get an error
            // text instead of sending a request.
            if (LoginSMSConnect != null && PasswordSMSConnect != null)
            {
                var cislo = sms.Cislo;
                if (!Zvaliduj(ref cislo) || string.IsNullOrWhiteSpace(sms.Text))
                {
                    if (string.IsNullOrWhiteSpace(sms.Text))
                    {
                        vysl.Chyba = "Prázdný text";
                    }
                    else
                    {
                        vysl.Chyba = "Neplatný formát čísla";
                    }
                    return vysl;
                }
                var text = Uri.EscapeDataString(sms.Text.Replace('\u00A0', ' '));
                Uri adresa = new Uri(string.Format("https://api.smsbrana.cz/smsconnect/http.php?login={0}&password={1}&action=send_sms&number={2}&message={3}", LoginSMSConnect, PasswordSMSConnect, cislo, text));

                using (var client = new HttpClient())
                {
                    // Blocks on the download; network errors are not caught in this method and
                    // reach the caller, and the finally below covers only the parsing.
                    Stream st = client.GetStreamAsync(adresa).GetAwaiter().GetResult();
                    try
                    {
                        // The reply is XML; each result field is read by element name from its
                        // root and kept as text.
                        var Navratove_data = XDocument.Load(st).Root;
                        vysl.Chyba = Helpers.GetElementValue(Navratove_data, "err");
                        vysl.Credit = Helpers.GetElementValue(Navratove_data, "credit");
                        vysl.Cena = Helpers.GetElementValue(Navratove_data, "price");
                        vysl.PocetZprav = Helpers.GetElementValue(Navratove_data, "sms_count");
                        vysl.SmsID = Helpers.GetElementValue(Navratove_data, "sms_id");
                        // Stamped once the reply is parsed, whether or not it carries an error
                        // code.
                        vysl.Datum = DateTime.Now;
                        // A reply without a price value marks the message as worth retrying.
                        if (vysl.Cena == null)
                        {
                            vysl.ZkusitZnova = true;
                        }
                        // Known numeric error codes are replaced by readable Czech messages; null
                        // or any other value stays as read.
                        switch (vysl.Chyba)
                        {
                            case "-1":
                                vysl.Chyba = "Duplicitní user_id - Stejně označená sms byla odeslaná již v minulosti.";
                                break;
                            case "1":
                                vysl.Chyba = "Neznámá chyba.";
                                break;
                            case "2":
                                vysl.Chyba = "Neplatný login.";
                                break;
                            case "3":
                                vysl.Chyba = "Neplatný hash nebo password (podle varianty zabezpečení přihlášení).";
                                break;
                            case "4":
                                vysl.Chyba = "Neplatný time, větší odchylka času mezi servery než maximální akceptovaná v nastavení služby SMS Connect.";
                                break;
                            case "5":
                                vysl.Chyba = "Nepovolená IP, viz nastavení služby SMS Connect.";
                                break;
                            case "6":
                                vysl.Chyba = "Neplatný název akce.";
                                break;
                            case "7":
                                vysl.Chyba = "Tento náhodný bezpečnostní klíč byl již jednou za daný den použit.";
                                break;
                            case "8":
                                vysl.Chyba = "Nebylo navázáno spojení s databází.";
                                break;
                            case "9":
                                vysl.Chyba = "Nedostatečný kredit.";
                                break;
                            case "10":
                                vysl.Chyba = "Neplatné číslo příjemce SMS.";
                                break;
                            case "11":
                                vysl.Chyba = "Prázdný text zprávy.";
                                break;
                            case "12":
                                vysl.Chyba = "SMS je delší než povolených 459 znaků.";
                                break;
                            default: break;
                        }
                    }
                    finally
                    {
                        st?.Dispose();
                    }
                }
            }
            else
            {
                vysl.Chyba = "Nezadány přihlašovací údaje k SMS Connect.";
            }
            return vysl;
        }
        /// <summary>
        /// Strips ordinary spaces from the number through the ref parameter and accepts it when
        /// only a leading + and numeric characters remain. Example: "+420 777 123 456" becomes
        /// "+420777123456" and passes, while "777-123" fails on the dash, as do tabs or a + in any
        /// later position. char.IsNumber also accepts numeric characters outside 0-9.
        /// </summary>
        private static bool Zvaliduj(ref string cislo)
        {
            if (string.IsNullOrWhiteSpace(cislo))
            {
                return false;
            }
            cislo = cislo.Replace(" ", "");
            for (int x = 0; x < cislo.Length; x++)
            {
                if (x == 0 && cislo[x] == '+')
                {
                    continue;
                }
                if (!char.IsNumber(cislo[x]))
                {
                    return false;
                }
            }
            return true;
        }

        /// <summary>
        /// Copies the string's UTF-16 code units as raw bytes, two per char, so "ab" gives four
        /// bytes; GetString below reverses this.
        /// </summary>
        static byte[] GetBytes(string str)
        {
            byte[] bytes = new byte[str.Length * sizeof(char)];
            Buffer.BlockCopy(str.ToCharArray(), 0, bytes, 0, bytes.Length);
            return bytes;
        }

        static string GetString(byte[] bytes)
        {
            char[] chars = new char[bytes.Length / sizeof(char)];
            Buffer.BlockCopy(bytes, 0, chars, 0, bytes.Length);
            return new string(chars);
        }
    }

    /// <summary>
    /// Input for the send methods: the recipient number, which Zvaliduj checks and strips of
    /// spaces, and the message text.
    /// </summary>
    public struct SMSZprava
    {
        public string Cislo { get; set; }
        public string Text { get; set; }
    }
    /// <summary>
    /// Outcome of one send attempt; it is filled in step by step by the send methods starting from
    /// the struct default.
    /// </summary>
    public struct SMSVysledekOdeslaniZpravy
    {
        /// <summary>
        /// Počet odeslaných zpráv
        /// </summary>
        public string PocetZprav { get; set; }
        /// <summary>
        /// Cena odeslaných zpráv bez DPH
        /// </summary>
        public string Cena { get; set; }
        /// <summary>
        /// Text values as read from the OdesliSMS_SMSBRANACZ reply; OdesliSMS_3CX leaves Credit and
        /// SmsID null.
        /// </summary>
        public string Credit { get; set; }
        public string Chyba { get; set; }
        public string SmsID { get; set; }
        /// <summary>
        /// Local time set after a successful request or a parsed reply; DateTime.MinValue
        /// otherwise.
        /// </summary>
        public DateTime Datum { get; set; }
        /// <summary>
        /// Set only by OdesliSMS_SMSBRANACZ, when the reply has no price.
        /// </summary>
        public bool ZkusitZnova { get; set; }
    }
}
