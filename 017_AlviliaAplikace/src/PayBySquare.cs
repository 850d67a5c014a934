namespace Alvilia.Aplikace;

using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Text;
using QRCoder;

public static partial class PayBySquare
{
    // 1 = platba příkazem, 0 = inkaso
    private const int PaymentOptionsPaymentOrder = 1;

    /// <summary>
    /// Builds the PAY by square text: tab-joined fields in fixed order, a CRC32 prefix, LZMA
    /// compression, a two-byte header and the two-byte payload length, then Base32hex. Throws
    /// ArgumentException when IBAN is null, empty or whitespace.
    /// </summary>
    public static string Generate(PayBySquarePayment p)
    {
        if (string.IsNullOrWhiteSpace(p.IBAN))
            throw new ArgumentException("IBAN je povinný pro PAY by square.");

        // PAY by square = položky oddělené \t v pevném pořadí.
        var fields = new List<string>
        {
            p.InvoiceID          ?? "",                          //  1
            "1",                                                 //  2 počet faktur
            PaymentOptionsPaymentOrder.ToString(CultureInfo.InvariantCulture), // 3
            FormatAmount(p.Amount),                              //  4
            (p.CurrencyCode ?? "EUR").ToUpperInvariant(),        //  5
            FormatDate(p.PaymentDueDate),                        //  6
            Safe(p.VariableSymbol, 10),                          //  7
            Safe(p.ConstantSymbol, 4),                           //  8
            Safe(p.SpecificSymbol, 10),                          //  9
            Safe(p.OriginatorsReferenceInformation, 35),         // 10
            Safe(p.PaymentNote, 140),                            // 11
            "1",                                                 // 12 barCodeCount
            NormalizeIban(p.IBAN),                               // 13
            NormalizeBic(p.BIC),                                 // 14
            "0",                                                 // 15 standingOrderExt
            "0",                                                 // 16 directDebitExt
            Safe(p.BeneficiaryName, 70),                         // 17
            Safe(p.BeneficiaryAddressLine1, 70),                 // 18
            Safe(p.BeneficiaryAddressLine2, 70),                 // 19
        };

        // Tabs separate the fields, so any tab inside a value shifts every later field by one
        // position.
        string data = string.Join("\t", fields);
        byte[] utf8 = Encoding.UTF8.GetBytes(data);
        // IEEE CRC32 is computed over the UTF-8 text only, before compression, so it must match
        // exactly the bytes that are copied after it.
        uint crc = Crc32(utf8); // CRC je IEEE, zapisuje se v little-endian pořadí bajtů
        byte[] payload = new byte[4 + utf8.Length];
        // BitConverter writes in the machine's byte order, so the little-endian layout holds only
        // on little-endian hardware.
        BitConverter.TryWriteBytes(payload.AsSpan(0, 4), crc);
        Buffer.BlockCopy(utf8, 0, payload, 4, utf8.Length);

        // Komprimuj LZMA
        byte[] compressed = LzmaCompressRaw(payload, 3, 0, 2, 131072);

        // Hlavička: dva nulové bajty před komprimovanými daty
        byte[] final = new byte[compressed.Length + 4];
        // The first two bytes stay zero as the header, followed by the little-endian length of the
        // uncompressed data and then the compressed data.
        final[2] = (byte)(payload.Length & 0xFF);
        final[3] = (byte)((payload.Length >> 8) & 0xFF);
        Buffer.BlockCopy(compressed, 0, final, 4, compressed.Length);

        // Each 5 bits become one character, so the output is ceil(8·n/5) characters long; 10 bytes
        // give 16 characters.
        return Base32HexEncode(final);
    }
    /// <summary>
    /// Encodes the payload string as a QR code with error correction level M and returns PNG bytes;
    /// pixelsPerModule sets the size of one module in pixels.
    /// </summary>
    public static byte[] GenerateQrPng(string payload, int pixelsPerModule = 8)
    {
        using var gen = new QRCodeGenerator();
        using var data = gen.CreateQrCode(payload, QRCodeGenerator.ECCLevel.M);
        var png = new PngByteQRCode(data);
        return png.GetGraphic(pixelsPerModule);
    }


    /// <summary>
    /// Truncates by UTF-16 code units, so a surrogate pair at the cut can be split; null and empty
    /// both become "".
    /// </summary>
    private static string Safe(string? s, int maxLen) => string.IsNullOrEmpty(s) ? "" : s.Length > maxLen ? s.Substring(0, maxLen) : s;
    /// <summary>
    /// Invariant culture with an optional pattern drops trailing zeros: 12.50 gives "12.5", 0 gives
    /// "" and null gives "".
    /// </summary>
    private static string FormatAmount(decimal? amount) =>
        amount.HasValue ? amount.Value.ToString("#.##########", CultureInfo.InvariantCulture) : "";
    private static string FormatDate(DateTime? dt) =>
        dt.HasValue ? dt.Value.ToString("yyyyMMdd", CultureInfo.InvariantCulture) : "";
    /// <summary>
    /// Keeps only letters and digits, so "sk31 1200-0000" becomes "SK3112000000".
    /// </summary>
    private static string NormalizeIban(string iban) =>
        new string((iban ?? "").Where(char.IsLetterOrDigit).ToArray()).ToUpperInvariant();
    private static string NormalizeBic(string? bic) =>
        string.IsNullOrWhiteSpace(bic) ? "" : bic.Trim().ToUpperInvariant();

    /// <summary>
    /// Bitwise reflected CRC32 with the 0xEDB88320 polynomial, initial value and final XOR all
    /// ones; the ASCII input "123456789" gives 0xCBF43926.
    /// </summary>
    private static uint Crc32(byte[] data)
    {
        const uint poly = 0xEDB88320;
        uint crc = 0xFFFFFFFF;
        foreach (byte b in data)
        {
            crc ^= b;
            for (int i = 0; i < 8; i++)
                crc = (crc & 1) != 0 ? (crc >> 1) ^ poly : (crc >> 1);
        }
        return crc ^ 0xFFFFFFFF;
    }

    /// <summary>
    /// Raw LZMA1 data (no header) with the end marker, from the SharpCompress encoder; it encodes
    /// with lc=3, lp=0, pb=2, so only those values are accepted.
    /// </summary>
    private static byte[] LzmaCompressRaw(byte[] data, int lc, int lp, int pb, int dictionarySize)
    {
        if (lc != 3 || lp != 0 || pb != 2)
            throw new NotSupportedException("LZMA encoder supports lc=3, lp=0, pb=2 only.");
        using var output = new System.IO.MemoryStream();
        using (var lzma = new SharpCompress.Compressors.LZMA.LzmaStream(
            new SharpCompress.Compressors.LZMA.LzmaEncoderProperties(true, dictionarySize, 32), false, output))
        {
            lzma.Write(data, 0, data.Length);
        }
        return output.ToArray();
    }

    private static readonly char[] Base32HexAlphabet =
        "0123456789ABCDEFGHIJKLMNOPQRSTUV".ToCharArray();

    /// <summary>
    /// Bits are taken most significant first; leftover bits are padded with zeros on the right and
    /// no '=' padding is added.
    /// </summary>
    private static string Base32HexEncode(byte[] data)
    {
        // Capacity is ceil(8·n/5), the exact number of output characters.
        var sb = new StringBuilder((data.Length * 8 + 4) / 5);
        int buffer = 0, bits = 0;
        foreach (byte b in data)
        {
            // The buffer keeps growing past 32 bits, but the 0x1F mask reads only the low bits
            // still pending, so the result stays correct.
            buffer = (buffer << 8) | b;
            bits += 8;
            while (bits >= 5)
            {
                int val = (buffer >> (bits - 5)) & 0x1F;
                sb.Append(Base32HexAlphabet[val]);
                bits -= 5;
            }
        }
        if (bits > 0)
        {
            int val = (buffer << (5 - bits)) & 0x1F;
            sb.Append(Base32HexAlphabet[val]);
        }
        return sb.ToString();
    }
}
