namespace Alvilia.Komunikace;

/// <summary>
/// Framing of the MONET payment terminal protocol: the GPE frame (STX, 36-character header, fields led by FS,
/// grouped sub-fields led by GS, ETX) with its own field values.
/// </summary>
public static class MonetProtocol
{
    public const char STX = GpeProtocol.STX;
    public const char ETX = GpeProtocol.ETX;
    public const char LF = GpeProtocol.LF;
    public const char CR = GpeProtocol.CR;
    public const char FS = GpeProtocol.FS;
    public const char GS = GpeProtocol.GS;
    public const char SPC = GpeProtocol.SPC;

    /// <summary>Protocol type of a request ("B1"; "N1" for maintenance); answers come as "B0"/"N0" and "B2"/"N2".</summary>
    public const string ProtocolType = GpeProtocol.ProtocolType;
    public const string VersionOfProtocol = GpeProtocol.VersionOfProtocol;

    /// <summary>Currency of field E: the numeric ISO 4217 code of the Czech koruna.</summary>
    public const string CzechCurrencyCode = "203";

    /// <summary>Value of sub-field 9P telling the terminal that the register accepts a partially approved amount.</summary>
    public const string PartialApprovalSupported = "1";

    public static ushort CalcCRC16(string data) => GpeProtocol.CalcCRC16(data);
}
