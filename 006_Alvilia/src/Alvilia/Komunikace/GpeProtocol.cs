using System.Text;

namespace Alvilia.Komunikace;

/// <summary>
/// Framing of the GPE payment terminal protocol: a frame is STX, the 36-character header, the fields each led by FS
/// (grouped sub-fields led by GS) and ETX, in code page 1250.
/// </summary>
public static class GpeProtocol
{
    public const char STX = '\u0002';
    public const char ETX = '\u0003';
    public const char LF = '\u000A';
    public const char CR = '\u000D';
    public const char FS = '\u001C';
    public const char GS = '\u001D';
    public const char SPC = ' ';

    /// <summary>Protocol type of a request; the terminal answers with "B0" (confirmation, activity) or "B2".</summary>
    public const string ProtocolType = "B1";
    public const string VersionOfProtocol = "01";

    /// <summary>
    /// CRC-16 (polynomial 0x1021, start value 0000) of the field data after the header, as the terminal reads it in
    /// code page 1250.
    /// </summary>
    public static ushort CalcCRC16(string data)
    {
        ushort crc = 0x0000;
        foreach (byte b in Encoding.GetEncoding(1250).GetBytes(data))
        {
            crc ^= (ushort)(b << 8);
            for (int i = 0; i < 8; i++)
            {
                crc = (crc & 0x8000) != 0 ? (ushort)((crc << 1) ^ 0x1021) : (ushort)(crc << 1);
            }
        }
        return crc;
    }
}
