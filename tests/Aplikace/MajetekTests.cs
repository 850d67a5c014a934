using System;
using Alvilia.Aplikace;
using Torravio.Framework;
using Xunit;

namespace Torravio.Tests.Aplikace
{
    /// <summary>
    /// A fixed asset in a session of the in-memory store: its input prices from its change rows.
    /// </summary>
    [Collection("SupervisorCore")]
    public class MajetekTests
    {
        [Fact]
        public void AssetInputPriceTakesTheAccountingKindsAndLeavesTheTaxCorrectionToTheTaxPrice()
        {
            SupervisorCore.UseInMemoryDataStore = true;
            using (var session = SupervisorCore.GetSession())
            {
                // The program's kinds 01 (initial acquisition) and 02 (correction of the tax price only).
                var porizeni = new DruhZmenyMajetku(session) { Kod = "01", Nazev = "Počáteční stav pořízení", JeZarazeni = true,
                    DruhZmenyUcetni = CastkaZmenyMajetkuEnum.Pořízení, DruhZmenyDanovy = CastkaZmenyMajetkuEnum.Pořízení };
                var korekce = new DruhZmenyMajetku(session) { Kod = "02", Nazev = "Poč.stav - korekce daňové ceny", JeZarazeni = true,
                    DruhZmenyUcetni = CastkaZmenyMajetkuEnum.Žádné, DruhZmenyDanovy = CastkaZmenyMajetkuEnum.Pořízení };
                var majetek = new Majetek(session) { Cislo = "M-" + Guid.NewGuid().ToString("N").Substring(0, 6), Nazev = "Soustruh" };
                majetek.Pohyby.Add(new RadekZmenaMajetku(session) { DruhZmeny = porizeni, Castka = 100000m, Mnozstvi = 1, DatumZmeny = new DateTime(2030, 1, 1) });
                majetek.Pohyby.Add(new RadekZmenaMajetku(session) { DruhZmeny = korekce, Castka = 5000m, DatumZmeny = new DateTime(2030, 1, 1) });

                Assert.Equal(100000m, majetek.VstupniCena);
                Assert.Equal(105000m, majetek.VstupniCenaDanova);
            }
        }
    }
}
