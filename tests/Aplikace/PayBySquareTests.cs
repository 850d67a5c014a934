/*
 * Checks PayBySquare.Generate by undoing its encoding step by step in the test. The text is
 * decoded with a Base32hex reader, the header and length bytes are read, and the rest is
 * decompressed as raw LZMA with fixed properties. The decompressed data must have the stated
 * length and start with the CRC-32 of the remaining bytes. The tab-separated fields are compared
 * at their positions.
 */
using System;
using System.IO;
using System.Linq;
using System.Text;
using Alvilia.Aplikace;
using Xunit;

namespace Torravio.Tests.Aplikace
{
    /// <summary>
    /// The PAY by square text of a payment read back: Base32hex, the two-byte header, the
    /// two-byte little-endian length of the uncompressed data, raw LZMA (lc=3, lp=0, pb=2,
    /// 128 KiB dictionary), then the CRC32 and the tab-separated fields.
    /// </summary>
    public class PayBySquareTests
    {
        /// <summary>
        /// Each character adds 5 bits to buffer; once 8 or more are held, the top 8 become a byte
        /// and only the leftover bits are kept. Any fewer than 8 bits left at the end are dropped.
        /// Example: "VV" is 31 and 31, ten 1-bits, which gives byte 255 with 2 bits left. Input
        /// must use only this upper-case alphabet.
        /// </summary>
        private static byte[] Base32HexDecode(string text)
        {
            const string abeceda = "0123456789ABCDEFGHIJKLMNOPQRSTUV";
            var bajty = new System.Collections.Generic.List<byte>();
            int buffer = 0, bitu = 0;
            foreach (char c in text)
            {
                buffer = (buffer << 5) | abeceda.IndexOf(c);
                bitu += 5;
                if (bitu >= 8)
                {
                    bajty.Add((byte)(buffer >> (bitu - 8)));
                    bitu -= 8;
                    buffer &= (1 << bitu) - 1;
                }
            }
            return bajty.ToArray();
        }

        /// <summary>
        /// The standard reflected CRC-32: start at all ones, shift each byte through with
        /// polynomial 0xEDB88320 one bit at a time, and invert at the end.
        /// </summary>
        private static uint Crc32(byte[] data)
        {
            uint crc = 0xFFFFFFFF;
            foreach (byte b in data)
            {
                crc ^= b;
                for (int i = 0; i < 8; i++)
                    crc = (crc & 1) != 0 ? (crc >> 1) ^ 0xEDB88320 : crc >> 1;
            }
            return ~crc;
        }

        [Fact]
        public void PaymentTextCarriesTheFieldsCompressedWithTheirChecksum()
        {
            string text = PayBySquare.Generate(new PayBySquarePayment
            {
                Amount = 1234.5m,
                CurrencyCode = "eur",
                VariableSymbol = "2026001",
                IBAN = "SK31 1200 0000 1987 4263 7541",
                BeneficiaryName = "Dodávateľ s.r.o.",
            });

            byte[] data = Base32HexDecode(text);
            Assert.Equal(0, data[0]);
            Assert.Equal(0, data[1]);

            // LZMA properties: the first byte is (pb·5 + lp)·9 + lc = (2·5 + 0)·9 + 3 = 93, then
            // the dictionary size 0x00020000 = 131072 bytes, little-endian, which is 128 KiB.
            byte[] vlastnosti = { (2 * 5 + 0) * 9 + 3, 0x00, 0x00, 0x02, 0x00 };
            byte[] obsah;
            // The compressed data start after the 2 header bytes and the 2 length bytes.
            using (var vstup = new MemoryStream(data, 4, data.Length - 4))
            using (var lzma = new SharpCompress.Compressors.LZMA.LzmaStream(vlastnosti, vstup))
            using (var vystup = new MemoryStream())
            {
                lzma.CopyTo(vystup);
                obsah = vystup.ToArray();
            }

            // Bytes 2 and 3, low byte first, give the decompressed length.
            Assert.Equal(obsah.Length, data[2] | data[3] << 8);
            byte[] utf8 = obsah.Skip(4).ToArray();
            // The first 4 decompressed bytes hold the CRC-32 of the rest.
            Assert.Equal(Crc32(utf8), BitConverter.ToUInt32(obsah, 0));
            string[] pole = Encoding.UTF8.GetString(utf8).Split('\t');
            // The amount uses a dot, the currency is upper-cased, and the IBAN loses its spaces.
            Assert.Equal("1234.5", pole[3]);
            Assert.Equal("EUR", pole[4]);
            Assert.Equal("2026001", pole[6]);
            Assert.Equal("SK3112000000198742637541", pole[12]);
            Assert.Equal("Dodávateľ s.r.o.", pole[16]);
        }
    }
}
