/*
 * Builds and reads framed terminal messages. Serialize turns the Fields dictionary into
 * FS-separated segments, groups longer keys under GS subfields, stamps the header with the data
 * length and CRC-16, and wraps the result in STX and ETX. Deserialize does the reverse: it checks
 * the framing, the declared length and the CRC (unless the header carries A5A5) before it fills
 * Fields and MessageType. The copy constructor lets response subclasses reuse a parsed message and
 * derives the response code and Czech text from field R. Protected helpers add optional request
 * fields and enforce their length and format limits.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;

namespace Alvilia.Komunikace;
public class MonetMessage
{
    public MonetMessage()
    {
    }

    /// <summary>
    /// Only the header timestamp is set here; LengthOfData and CRC16 keep their defaults until
    /// Serialize recomputes them.
    /// </summary>
    public MonetMessage(DateTime time)
    {
        Header.SetDateTime(time);
    }

    /// <summary>
    /// Shares the source's Header and Fields objects instead of copying them, since both are
    /// reference types; changing Fields on either message changes the other.
    /// </summary>
    public MonetMessage(MonetMessage message)
    {
        Header = message.Header;
        MessageType = message.MessageType;
        Fields = message.Fields;
        // Field R carries the response code. For example, R = "-18" parses to -18 and selects the
        // Czech timeout text. If R is not an integer, ResponseCode stays 0 and ResponseMessage
        // stays null, while ResponseCodeStr keeps the raw text.
        if (Fields.TryGetValue("R", out string? rStr))
        {
            ResponseCodeStr = rStr;
            if (int.TryParse(rStr, out int rInt))
            {
                ResponseCode = rInt;
                if (ResponsesCS.TryGetValue(rInt, out string? message1))
                {
                    ResponseMessage = message1;
                }
                else
                {
                    // A code missing from ResponsesCS gets a Czech "unknown response code" text
                    // with the number appended.
                    ResponseMessage = $"Neznámý kód odpovědi: {rInt}";
                }
            }
        }
    }

    public MonetHeader Header { get; set; } = new MonetHeader();
    public string? MessageType { get; set; }
    /// <summary>
    /// Keys are field identifiers. A single character is a top-level field, and a longer key is the
    /// group character followed by a subfield name; for example, "9P" is subfield P of group 9.
    /// </summary>
    public Dictionary<string, string> Fields { get; set; } = new();

    public int ResponseCode { get; set; }
    public string? ResponseCodeStr { get; set; }
    public string? ResponseMessage { get; set; }

    public bool VerifySignature => Header.VerifySignature;

    public virtual string Serialize()
    {
        // Writing the type into Fields["T"] changes Fields itself, so the entry stays there after
        // the call.
        if (MessageType != null)
        {
            Fields["T"] = MessageType;
        }

        var segments = new List<string>();
        // Maps each group character to its index in segments, so all subfields of one group are
        // appended to the single segment created where that group first appeared.
        var segmentIndexByFieldName = new Dictionary<string, int>();
        foreach (var field in Fields)
        {
            if (field.Key.Length > 1)
            {
                var fieldName = field.Key.Substring(0, 1);
                var sub = field.Key.Substring(1);
                if (!segmentIndexByFieldName.TryGetValue(fieldName, out var segmentIndex))
                {
                    segmentIndex = segments.Count;
                    segmentIndexByFieldName[fieldName] = segmentIndex;
                    segments.Add($"{MonetProtocol.FS}{fieldName}");
                }
                // Example: "9P" = "1" and "9S" = "123" together produce the one segment FS 9 GS P
                // 1 GS S 123.
                segments[segmentIndex] += $"{MonetProtocol.GS}{sub}{field.Value}";
            }
            else
            {
                // A single-character key always gets its own segment, even when a group with the
                // same character also exists.
                segments.Add($"{MonetProtocol.FS}{field.Key}{field.Value}");
            }
        }
        var messageData = string.Concat(segments);
        // The length is the character count of everything after the header, including each
        // segment's leading FS, written as uppercase hex with at least four digits; 26 characters
        // give 001A.
        Header.LengthOfData = (messageData.Length).ToString("X4");
        // The CRC covers only the message data, not the header. Both values must be set before
        // Header.Serialize so the header string carries them instead of the 0000 and A5A5
        // defaults.
        Header.CRC16 = MonetProtocol.CalcCRC16(messageData).ToString("X4");
        return $"{MonetProtocol.STX}{Header.Serialize()}{messageData}{MonetProtocol.ETX}";
    }
    /// <summary>
    /// Holds English texts keyed by response code, with the same keys as ResponsesCS. The table
    /// covers negative codes, 0 to 10 for approvals, and the positive error codes.
    /// </summary>
    protected static Dictionary<int, string> ResponsesEN = new() {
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
            { -18, "Timeout - ran out of time" },
            { -19, "Authorisation error" },
            { -20, "No more place to make a transaction" },
            { -21, "Internal, unspecified error" },
            { -22, "Error in data supplied by master/cash register (context-dependent: e.g. \"no transaction in progress\" for Passivate/81, \"last transaction wasn't successful\" for Get Last Transaction/82)" },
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
            { 10, "Approved - partially" },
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
            { 111, "Transaction refused by terminal - Tip not allowed, yet fid 'c' was sent" },
            { 160, "Totals on ECR, POST are not equal, on AC completed (AC+POST)" },
            { 161, "Totals on ECR, POST are not equal, on AC not finished (POST without Response)" },
            { 170, "Transaction successfully aborted via Abort request (T12)" },
            { 200, "Mandatory field missing in request message" },
            { 360, "Repeat Last Message - origin message not found" },
            { 500, "Internal application Error" }
        };

    /// <summary>
    /// Holds Czech texts for the same codes; the copy constructor looks up R here to set
    /// ResponseMessage.
    /// </summary>
    protected static Dictionary<int, string> ResponsesCS = new() {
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
            { -22, "Chyba v datech dodaných master/pokladnou (významově záleží na kontextu: u Passivate/81 znamená \"žádná transakce neprobíhá\", u Get Last Transaction/82 \"poslední transakce neproběhla úspěšně\")." },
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
            { 111, "Transakce odmítnuta terminálem - Spropitné není povoleno, přesto bylo fid 'c' odesláno." },
            { 160, "Součty na ECR, POST nejsou stejné, na AC dokončeno (AC+POST)." },
            { 161, "Součty na ECR, POST nejsou stejné, na AC nedokončeno (POST bez odpovědi)." },
            { 170, "Transakce úspěšně přerušena prostřednictvím požadavku na přerušení (T12)." },
            { 200, "V požadavkové zprávě chybí povinné pole." },
            { 360, "Opakovat poslední zprávu – původní zpráva nebyla nalezena." },
            { 500, "Interní chyba aplikace." }
        };

    protected void AddCurrencyCode()
    {
        Fields["E"] = MonetProtocol.CzechCurrencyCode;
    }

    /// <summary>
    /// Stored under 9P, so Serialize emits it as subfield P inside the group 9 segment.
    /// </summary>
    protected void AddPartialApprovalSupport()
    {
        Fields["9P"] = MonetProtocol.PartialApprovalSupported;
    }

    protected void AddAlternateId(string alternateId)
    {
        if (string.IsNullOrWhiteSpace(alternateId))
        {
            return;
        }
        alternateId = alternateId.Trim();
        // The value is dropped without error when it is blank, or when after trimming it is longer
        // than two characters or not all digits. Note that char.IsDigit also accepts non-ASCII
        // decimal digits.
        if (alternateId.Length > 2 || !alternateId.All(char.IsDigit))
        {
            return;
        }
        Fields["D"] = alternateId;
    }

    protected void AddVariableSymbol(string variableSymbol)
    {
        if (string.IsNullOrWhiteSpace(variableSymbol))
        {
            return;
        }
        variableSymbol = variableSymbol.Trim();
        // Up to 10 trimmed characters go to field S and 11 to 20 go to 9S, which is subfield S of
        // group 9. Anything longer is dropped without error; for example, an 11-character symbol
        // ends up in 9S.
        if (variableSymbol.Length <= 10)
        {
            Fields["S"] = variableSymbol;
        }
        else if (variableSymbol.Length <= 20)
        {
            Fields["9S"] = variableSymbol;
        }
    }

    /// <summary>
    /// Adds to the existing Fields without clearing them, so earlier entries remain unless the
    /// parsed message overwrites them.
    /// </summary>
    public virtual void Deserialize(string message)
    {
        // 38 is the minimum length: one STX, the 36-character header and one ETX.
        if (message == null || message.Length < 38)
        {
            throw new ArgumentException("Message must contain a complete header and framing characters.");
        }
        if (message.Substring(0, 1) != MonetProtocol.STX.ToString())
        {
            throw new ArgumentException("Message must start with STX character.");
        }
        if (message.Substring(message.Length - 1, 1) != MonetProtocol.ETX.ToString())
        {
            throw new ArgumentException("Message must end with ETX character.");
        }
        // Splitting the inner text on FS puts the header in the first piece, and
        // Header.Deserialize throws unless that piece is exactly 36 characters.
        var segments = message.Substring(1, message.Length - 2).Split(MonetProtocol.FS).ToList();
        Header.Deserialize(segments.First());
        // The data starts right after STX and the header (index 37) and stops before ETX. It
        // therefore keeps each segment's leading FS, which matches what Serialize measured and
        // checksummed.
        var messageData = message.Substring(37, message.Length - 38);
        // The declared length is hex; a non-hex value and a value that differs from the actual
        // data length both throw.
        if (!int.TryParse(Header.LengthOfData, NumberStyles.HexNumber, CultureInfo.InvariantCulture, out var lengthDecode) || lengthDecode != messageData.Length)
        {
            throw new ArgumentException("Nesouhlasí deklarovaná délka protokolové zprávy.");
        }
        var messageCRC16 = MonetProtocol.CalcCRC16(messageData);
        // ushort.Parse throws FormatException for a non-hex CRC. A header CRC of A5A5 skips the
        // comparison with the computed CRC.
        var headerCRC16 = ushort.Parse(Header.CRC16, NumberStyles.HexNumber);
        if (headerCRC16 != ushort.Parse("A5A5", NumberStyles.HexNumber) && headerCRC16 != messageCRC16)
        {
            throw new ArgumentException("Nesouhlasí CRC");
        }

        // Fields are written through the indexer, so when a field or subfield name repeats, only
        // its last occurrence is kept.
        foreach (var segment in segments.Skip(1))
        {
            // Empty pieces, such as those from two FS in a row, are skipped.
            if (segment.Length > 0)
            {
                var fieldName = segment.Substring(0, 1);
                var value = segment.Substring(1, segment.Length - 1);
                // A GS marks a group. Text before the first GS is the group's own value, and each
                // later piece is a subfield name (its first character) followed by its value.
                // Example: segment "9" GS "P1" stores Fields["9P"] = "1", and the empty piece
                // before GS is not stored.
                if (value.IndexOf(MonetProtocol.GS) > -1)
                {
                    var subvalues = value.Split(MonetProtocol.GS);
                    if (!string.IsNullOrEmpty(subvalues[0]))
                    {
                        Fields[fieldName] = subvalues[0];
                    }
                    foreach (var subv in subvalues.Skip(1))
                    {
                        if (!string.IsNullOrEmpty(subv))
                        {
                            Fields[fieldName + subv.Substring(0, 1)] = subv.Substring(1);
                        }
                    }
                }
                else
                {
                    Fields[fieldName] = value;
                }
            }
        }

        // MessageType is set only when field T is present; MonetParser falls back to header checks
        // when it stays null.
        if (Fields.TryGetValue("T", out string? type))
        {
            MessageType = type;
        }
    }
}
