/*
 * A protocol message is a GpeHeader plus one-character-tagged fields, framed as STX, the
 * 36-character header, each field as FS, tag and value, then ETX. Serialize stamps the data length
 * and the CRC into the header from the field text. Deserialize splits a frame back up and checks
 * that CRC. The copy constructor builds a message from a parsed one and turns the "R" field into a
 * numeric code and a Czech text.
 */
using System;
using System.Collections.Generic;
using System.Globalization;

namespace Alvilia.Komunikace;

public class GpeMessage
{
    /// <summary>
    /// Serialize writes this into Fields["T"], and Deserialize reads it back from there.
    /// </summary>
    public string? MessageType { get; set; }

    public int ResponseCode { get; set; }
    public string? ResponseCodeStr { get; set; }
    public string? ResponseMessage { get; set; }

    public GpeHeader Header { get; set; } = new();
    public Dictionary<string,string> Fields { get; set; } = new();
    public bool VerifySignature => Header.VerifySignature;

    public GpeMessage()
    {
    }

    public GpeMessage(DateTime time)
    {
        Header.SetDateTime(time);
    }

    /// <summary>
    /// Header and Fields are reference types, so the new message shares them with the source, and a
    /// change made through either one is seen by both.
    /// </summary>
    public GpeMessage(GpeMessage message)
    {
        Header = message.Header;
        MessageType = message.MessageType;
        Fields = message.Fields;

        // A numeric R maps to its Czech text, or to a fallback text that names the code. A
        // non-numeric R is kept only in ResponseCodeStr, which leaves ResponseCode at 0 and
        // ResponseMessage null.
        if(Fields.TryGetValue("R", out var responseCode))
        {
            ResponseCodeStr = responseCode;
            if (int.TryParse(responseCode, out int r))
            {
                ResponseCode = r;
                if (ResponsesCS.TryGetValue(r, out var message2))
                {
                    ResponseMessage = message2;
                }
                else
                {
                    ResponseMessage = $"Neznámý kód odpovědi: {r}";
                }
            }
        }
    }

    /// <summary>
    /// English texts keyed by the same codes as ResponsesCS. Being static, one copy is shared by
    /// all instances and subclasses.
    /// </summary>
    protected static Dictionary<int, string> ResponsesEN = new Dictionary<int, string>
    {
        { -1, "Normal termination - cancelled by the user (amount, PIN, ...)" },
        { -2, "Cannot perform the operation" },
        { -3, "Card parameters not defined" },
        { -4, "Error in card parameters" },
        { -5, "General table error" },
        { -6, "Cannot dial out" },
        { -7, "Unknown card type" },
        { -8, "Not privileged" },
        { -9, "Invalid card (wrong PAN length, luhn, service)" },
        { -10, "Expired card" },
        { -11, "Card not valid yet" },
        { -12, "Amount too small - use cash" },
        { -13, "Amount too big" },
        { -14, "Two operations with the same card in a row" },
        { -15, "Error in service code" },
        { -16, "PIN pad error" },
        { -17, "Transport key error" },
        { -18, "Terminal operation timed out" },
        { -19, "Authorisation error" },
        { -20, "No more place to make a transaction" },
        { -21, "Internal, unspecified error" },
        { -22, "Error in data supplied by master/cash register (meaning is context-dependent)" },
        { -23, "Signatures don't match" },
        { -24, "EMV card and unsupported callback" },
        { -25, "EMV card rejected after online on 2nd GENERATE AC command" },
        { -29, "EMV card blocked" },
        { -30, "Terminal is busy (performing another operation)" },
        { -99, "Special - split-sale intermediate result" },
        { 0, "Approved" },
        { 1, "Approved" },
        { 2, "Approved" },
        { 3, "Approved" },
        { 4, "Approved" },
        { 5, "Approved" },
        { 6, "Approved" },
        { 7, "Approved" },
        { 8, "Approved" },
        { 9, "Approved" },
        { 10, "Approved - partially, " },
        { 50, "General processing error" },
        { 51, "Unable to connect with Central Systems" },
        { 53, "A response from the Central System was not delivered" },
        { 55, "Declined by chip card without authorisation" },
        { 56, "Declined by Authorisation system (online transaction)" },
        { 60, "Transaction was cancelled by the operator" },
        { 61, "Transaction was cancelled by the customer" },
        { 62, "Customer rejected transaction due to amount" },
        { 63, "Processing exceeded the designated time limit" },
        { 70, "Transaction was not cancelled" },
        { 71, "Currency not supported (Multicurrency)" },
        { 80, "No paper in the internal printer" },
        { 81, "Reversal successful" },
        { 82, "Reversal successful. Reversal reason = Card removed too soon" },
        { 100, "Transaction not supported or not allowed" },
        { 101, "Invalid card" },
        { 103, "Error in message format" },
        { 106, "Error in message CRC" },
        { 107, "Error in MAC" },
        { 108, "Terminal Busy" },
        { 110, "The amount is not allowed" },
        { 111, "Transaction refused by terminal - Tip amount (fid ‘c’) present in request, feature not enabled on\r\nterminal Tip not allowed, yet fid ‘c’ was send" },
        { 160, "Totals on ECR, POST are not equal, on AC completed (AC+POST)" },
        { 161, "Totals on ECR, POST are not equal, on AC not finished (POST without Response)" },
        { 170, "Transaction successfully aborted via Abort request (T12)" },
        { 200, "Mandatory field missing in request message" },
        { 360, "Repeat Last Message – origin message not found" },
        { 500, "Internal application Error" }
    };

    /// <summary>
    /// Czech texts that the copy constructor looks up. Codes 0 to 9 all read as approved and 10 as
    /// partially approved.
    /// </summary>
    protected static Dictionary<int, string> ResponsesCS = new Dictionary<int, string>
    {
        { -1, "Normální ukončení - zrušeno uživatelem (částka, PIN, ...)." },
        { -2, "Operaci nelze provést." },
        { -3, "Nejsou definovány parametry karty." },
        { -4, "Chyba v parametrech karty." },
        { -5, "Obecná chyba tabulky." },
        { -6, "Nelze se dovolat." },
        { -7, "Neznámý typ karty." },
        { -8, "Nemám oprávnění." },
        { -9, "Neplatná karta (chybná délka PAN, luhn, service)." },
        { -10, "Prošlá karta." },
        { -11, "Karta ještě neplatí." },
        { -12, "Příliš malá částka - použijte hotovost." },
        { -13, "Příliš velká částka." },
        { -14, "Dvě operace se stejnou kartou po sobě." },
        { -15, "Chyba servisního kódu." },
        { -16, "Chyba pinpadu." },
        { -17, "Chyba transportního klíče." },
        { -18, "Na terminálu vypršel časový limit." },
        { -19, "Chyba autorizace." },
        { -20, "Nelze provést další transakci (plno)." },
        { -21, "Interní, nespecifikovaná chyba terminálu." },
        { -22, "Chyba v datech dodaných master/pokladnou (význam záleží na kontextu)." },
        { -23, "Podpisy se neshodují." },
        { -24, "EMV karta a nepodporovaný callback." },
        { -25, "EMV karta zamítnuta po online (2. GENERATE AC)." },
        { -29, "EMV karta zablokována." },
        { -30, "Terminál je zaneprázdněn (zpracovává jinou operaci)." },
        { -99, "Speciální - mezivýsledek rozdělené platby (split-sale)." },
        { 0, "Schváleno." },
        { 1, "Schváleno." },
        { 2, "Schváleno." },
        { 3, "Schváleno." },
        { 4, "Schváleno." },
        { 5, "Schváleno." },
        { 6, "Schváleno." },
        { 7, "Schváleno." },
        { 8, "Schváleno." },
        { 9, "Schváleno." },
        { 10, "Schváleno - částečně." },
        { 50, "Obecná chyba zpracování." },
        { 51, "Nelze se připojit k centrálnímu systému." },
        { 53, "Odpověď z centrálního systému nebyla doručena." },
        { 55, "Odmítnuto čipovou kartou bez autorizace." },
        { 56, "Odmítnuto autorizačním systémem (online transakce)." },
        { 60, "Transakce byla zrušena operátorem." },
        { 61, "Transakce byla zrušena zákazníkem." },
        { 62, "Zákazník odmítl transakci kvůli částce." },
        { 63, "Zpracování překročilo stanovený časový limit." },
        { 70, "Transakce nebyla zrušena." },
        { 71, "Měna není podporována (multiměnový)." },
        { 80, "V interní tiskárně není papír." },
        { 81, "Storno úspěšné." },
        { 82, "Storno úspěšné. Důvod storna = Karta byla vyjmuta příliš brzy." },
        { 100, "Transakce není podporována nebo povolena." },
        { 101, "Neplatná karta." },
        { 103, "Chyba ve formátu zprávy." },
        { 106, "Chyba v CRC zprávy." },
        { 107, "Chyba v MAC." },
        { 108, "Terminál je zaneprázdněn." },
        { 110, "Částka není povolena." },
        { 111, "Transakce odmítnuta terminálem - Spropitné (fid 'c') přítomno v požadavku, funkce není na terminálu povolena. Spropitné není povoleno, přesto bylo fid 'c' odesláno." },
        { 160, "Součty na ECR, POST nejsou stejné, na AC dokončeno (AC+POST)." },
        { 161, "Součty na ECR, POST nejsou stejné, na AC nedokončeno (POST bez odpovědi)." },
        { 170, "Transakce úspěšně přerušena prostřednictvím požadavku na přerušení (T12)." },
        { 200, "V požadavkové zprávě chybí povinné pole." },
        { 360, "Opakovat poslední zprávu – původní zpráva nebyla nalezena." },
        { 500, "Interní chyba aplikace." }
    };

    #region

    /// <summary>
    /// Besides building the frame, this copies MessageType into Fields and rewrites the header's
    /// length and CRC. With Fields {"T":"00"} the field text is FS plus "T00", 4 characters long.
    /// LengthOfData then becomes "0004" in four-digit hex, and CRC16 is computed over those same 4
    /// characters.
    /// </summary>
    public virtual string Serialize()
    {
        if(MessageType != null)
        {
            Fields["T"] = MessageType;
        }

        string fields = "";
        // Fields are written in dictionary enumeration order, with no sorting and T not forced to
        // the front.
        foreach(var field in Fields)
        {
            fields += $"{GpeProtocol.FS}{field.Key}{field.Value}";
        }

        Header.LengthOfData = fields.Length.ToString("X4");
        Header.CRC16 = GpeProtocol.CalcCRC16(fields).ToString("X4");

        return $"{GpeProtocol.STX}" +
            $"{Header.Serialize()}" +
            $"{fields}" +
            $"{GpeProtocol.ETX}";
    }

    /// <summary>
    /// Expects the frame layout that Serialize writes; an empty string throws on the first
    /// Substring.
    /// </summary>
    public virtual void Deserialize(string message)
    {
        if(message.Substring(0,1) != GpeProtocol.STX.ToString())
        {
            throw new ArgumentException("Message must start with STX character.");
        }
        if (message.Substring(message.Length - 1, 1) != GpeProtocol.ETX.ToString())
        {
            throw new ArgumentException("Message must end with ETX character.");
        }

        // Stripping STX and ETX and then splitting on FS leaves the header as the first part and
        // one tag plus value in each later part. A header containing FS would be cut short and
        // fail the 36-character check.
        var parts = message.Substring(1, message.Length-2).Split(GpeProtocol.FS).ToList();

        Header.Deserialize(parts.First());

        // Index 37 skips STX and the 36-character header, and length minus 38 also drops ETX. The
        // CRC therefore covers exactly the field text that Serialize hashed, separators included.
        var crc16 = GpeProtocol.CalcCRC16(message.Substring(37, message.Length - 38));
        var crc16recv = ushort.Parse(Header.CRC16, NumberStyles.HexNumber);

        // A received CRC equal to GpeHeader's default CRC16 skips the check; any other value must
        // match the computed one.
        if (crc16recv != ushort.Parse("A5A5", NumberStyles.HexNumber) && crc16recv  != crc16)
        {
            throw new ArgumentException("Nesouhlasi CRC");
        }

        // Each part's first character is the tag and the rest is its value. A repeated tag keeps
        // the last value, and an empty part throws.
        foreach (var part in parts.Skip(1))
        {
            var tag = part.Substring(0, 1);
            var value = part.Substring(1, part.Length - 1);
            Fields[tag] = value;
        }

        // A frame without T leaves MessageType null, which sends GpeParser into its header-based
        // branch.
        if (Fields.TryGetValue("T", out var messageType))
        {
            MessageType = messageType;
        }
    }

    #endregion

}
