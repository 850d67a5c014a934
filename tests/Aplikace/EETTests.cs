using System;
using Xunit;

namespace Torravio.Tests.Aplikace
{
    /// <summary>
    /// Signing of a sale for the registry of sales needs the taxpayer's certificate from the
    /// user's store: without it the sale is neither signed nor sent, and the error names the
    /// certificate.
    /// </summary>
    public class EETTests
    {
        private static Alvilia.EET.EET Trzba(string serioveCislo) => new Alvilia.EET.EET(serioveCislo)
        {
            DicPopl = "CZ00000019",
            IdProvoz = "11",
            IdPokl = "A",
            PoradCis = "X002",
            DatTrzby = new DateTime(2026, 12, 13, 10, 15, 0),
            CelkTrzba = 24.2M,
            ZaklDan1 = 20M,
            Dan1 = 4.2M,
        };

        [Fact]
        public void SaleWithoutCertificateIsNotSigned()
        {
            var trzba = Trzba("00DEADBEEF0001");

            Assert.False(trzba.PodepisPlatbu());
            Assert.Null(trzba.PKP);
            Assert.Contains("00DEADBEEF0001", trzba.ChybaText);

            // Sending signs first, so an unsigned sale is not sent and gets no FIK.
            Assert.False(trzba.OdesliPlatbu());
            Assert.Null(trzba.FIK);
        }
    }
}
