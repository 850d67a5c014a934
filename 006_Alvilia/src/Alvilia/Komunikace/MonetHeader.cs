using System.Globalization;
using System;

namespace Alvilia.Komunikace;
/// <summary>
/// Fixed-width text header; Serialize concatenates the fields as they stand and Deserialize slices
/// 36 characters, so every setter must keep each field at its width for the offsets to line up.
/// </summary>
public class MonetHeader
{
    public string ProtocolType { get; set; } = MonetProtocol.ProtocolType;
    public string VersionOfProtocol { get; set; } = MonetProtocol.VersionOfProtocol;
    /// <summary>
    /// Eight spaces keep the default terminal id at the 8-character width the header layout needs.
    /// </summary>
    public string TerminalId { get; set; } = "        ";
    public string DateTime { get; set; } = "000000000000";
    public string Tags { get; set; } = "0000";
    public string LengthOfData { get; set; } = "0000";
    /* According to the specification:
    To calculate the value of CRC-16, use the hex value of 0000.
    The CRC-16 on Terminal side is not checked when the header contains the CRC value A5A5.*/
    public string CRC16 { get; set; } = "A5A5";

    /// <summary>
    /// Tags is read as a 4-digit hex number; bit 0 set means VerifySignature, e.g. "0001" gives
    /// true.
    /// </summary>
    public bool VerifySignature => (ParseTagsHex() & (1 << 0)) != 0;
    public bool TicketRequired
    {
        get => (ParseTagsHex() & (1 << 1)) != 0;
        set
        {
            var numericTags = ParseTagsHex();
            // Reformatting with X4 keeps Tags four hex digits wide, e.g. "0000" with the flag set
            // becomes "0002".
            Tags = (value ? (numericTags | (1 << 1)) : (numericTags & ~(1 << 1))).ToString("X4"); // Set the Bit 1 of the Tags.
        }
    }

    public bool SendProgressStatus
    {
        get => (ParseTagsHex() & (1 << 9)) != 0;
        set
        {
            var numericTags = ParseTagsHex();
            // Bit 9 is 0x200, so setting it on "0000" yields "0200".
            Tags = (value ? (numericTags | (1 << 9)) : (numericTags & ~(1 << 9))).ToString("X4"); // Set the Tag9 of the Tags
        }
    }
    public bool KeepAlive
    {
        get => (ParseTagsHex() & (1 << 13)) != 0;
        set
        {
            var numericTags = ParseTagsHex();
            // Bit 13 is 0x2000, so setting it on "0000" yields "2000".
            Tags = (value ? (numericTags | (1 << 13)) : (numericTags & ~(1 << 13))).ToString("X4"); // Set the Tag13 of the Tags
        }
    }

    public bool ExplicitConfirmation
    {
        get => (ParseTagsHex() & (1 << 15)) != 0;
        set
        {
            var numericTags = ParseTagsHex();
            // Bit 15 is 0x8000, still within four hex digits, so X4 never widens Tags.
            Tags = (value ? (numericTags | (1 << 15)) : (numericTags & ~(1 << 15))).ToString("X4"); // Set the Tag15 of the Tags

        }
    }

    /// <summary>
    /// Throws a FormatException if Tags holds non-hex text, which makes every flag getter and
    /// setter throw too.
    /// </summary>
    private int ParseTagsHex()
    {
        return int.Parse(Tags, NumberStyles.HexNumber);
    }

    public void SetDateTime(DateTime dateTime)
    {
        // Two-digit year and 24-hour clock give exactly 12 characters, e.g. 2024-03-05 14:07:09
        // becomes "240305140709".
        DateTime = dateTime.ToString("yyMMddHHmmss");
    }
    public DateTime GetDateTime()
    {
        return System.DateTime.ParseExact(DateTime, "yyMMddHHmmss", CultureInfo.InvariantCulture);
    }

    public string Serialize()
    {
        return $"{ProtocolType}{VersionOfProtocol}{TerminalId}{DateTime}{Tags}{LengthOfData}{CRC16}";
    }


    /// <summary>
    /// Offsets: type 0-1, version 2-3, terminal 4-11, date 12-23, tags 24-27, length 28-31, CRC
    /// 32-35.
    /// </summary>
    public void Deserialize(string header)
    {
        if (header == null || header.Length != 36)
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
