/*
 * Fixed-width frame header held as seven strings whose widths 2, 2, 8, 12, 4, 4 and 4 add up to
 * the 36 characters that Serialize writes and Deserialize demands. GpeMessage fills LengthOfData
 * and CRC16 before writing the header.
 */
using System;
namespace Alvilia.Komunikace;

public class GpeHeader
{
    public string ProtocolType { get; set; } = GpeProtocol.ProtocolType;
    public string VersionOfProtocol { get; set; } = GpeProtocol.VersionOfProtocol;
    public string TerminalId { get; set; } = "        ";
    public string DateTime { get; set; } = "000000000000";
    public string Tags { get; set; } = "0000";
    public string LengthOfData { get; set; } = "0000";
    public string CRC16 { get; set; } = "A5A5";

    /// <summary>
    /// Tags is parsed as a decimal number with bit 1 for VerifySignature and bit 2 for
    /// TicketRequired. Setting TicketRequired on "0001" gives 1 | 2 = 3, written as "0003".
    /// </summary>
    public bool VerifySignature => (int.Parse(Tags) & 1) == 1;
    public bool TicketRequired
    {
        get => (int.Parse(Tags) & 2) == 2;
        set => Tags = value
            ? (int.Parse(Tags) | 2).ToString("D4")
            : (int.Parse(Tags) & ~2).ToString("D4");
    }

    /// <summary>
    /// Uses a two-digit year; GetDateTime parses exactly this format back with the invariant
    /// culture.
    /// </summary>
    public void SetDateTime(DateTime dateTime) => DateTime = dateTime.ToString("yyMMddHHmmss");
    public DateTime GetDateTime() => System.DateTime.ParseExact(DateTime, "yyMMddHHmmss", System.Globalization.CultureInfo.InvariantCulture);

    public string Serialize()
    {
        // No padding is added, so each property must already have its exact width or every later
        // part shifts.
        return $"{ProtocolType}{VersionOfProtocol}{TerminalId}{DateTime}{Tags}{LengthOfData}{CRC16}";
    }

    public void Deserialize(string header)
    {
        if(header == null || header.Length != 36)
        {
            throw new ArgumentException("Header must be 36 characters long.");
        }

        ProtocolType = header.Substring(0, 2);
        VersionOfProtocol = header.Substring(2, 2);
        TerminalId = header.Substring(4, 8);
        DateTime = header.Substring(12, 12);
        Tags = header.Substring(24, 4);
        LengthOfData = header.Substring(28, 4);
        CRC16 = header.Substring(32, 4);
    }
}
