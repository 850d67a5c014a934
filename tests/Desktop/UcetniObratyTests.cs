using Alvilia.Aplikace;
using Alvilia.Win;
using DevExpress.Spreadsheet.Functions;
using Torravio.Framework;
using Xunit;

namespace Torravio.Tests.Desktop
{
    /// <summary>
    /// The spreadsheet function ucobraty (UcetniObraty): debit minus credit of a year's journal entries on the accounts its
    /// filter names, here two entries of March 2091, 1 000 on 311000 and 250 on 901000.
    /// </summary>
    [Collection("SupervisorCore")]
    public class UcetniObratyTests
    {
        [Fact]
        public void AnAccountGivenAsANumberOrAClassOfNinesSumsOnlyItsOwnEntries()
        {
            SupervisorCore.UseInMemoryDataStore = true;
            using (var session = SupervisorCore.GetSession())
            {
                var mesic = new UcetniMesic(session) { Cislo = 3, UcetniRok = new UcetniRok(session) { Rok = "2091" } };
                foreach (var (kod, castka) in new[] { ("311000", 1000m), ("901000", 250m) })
                    new UcetniZapis(session) { Ucet = new Ucet(session) { Kod = kod, Nazev = kod }, UcetniMesic = mesic, Strana = StranaObratuUctuEnum.MD, CastkaKC = castka, Castka = castka }.Save();
            }
            var ucobraty = new UcetniObraty();

            // A cell holding the plain account code 311, and the whole class 9.
            Assert.Equal(1000d, ucobraty.Evaluate(new ParameterValue[] { 311, "2091", 1, 12 }, null).NumericValue);
            Assert.Equal(250d, ucobraty.Evaluate(new ParameterValue[] { "9", "2091", 1, 12 }, null).NumericValue);
        }
    }
}
