using System;
using System.Collections.Generic;
using System.Linq;

namespace Alvilia.Aplikace
{
    /// <summary>
    /// Společný základ importů bankovních výpisů z rozhraní bank a platebních bran (Fio,
    /// GlobalPayment, Amazon Settlement). Potomci stahují výpis a převádějí jej do
    /// <see cref="BLBankovniVypis"/>; ten je na bance nezávislý.
    /// </summary>
    public class AXImportBanky
    {
        /// <summary>
        /// Výpis z jedné banky za jedno období: hlavička a jeho pohyby v pořadí, jak je banka vydala.
        /// </summary>
        public class BLBankovniVypis
        {
            /// <summary>Zdroj výpisu ("Fio", "GlobalPayment", "AmazonSettlement").</summary>
            public string NazevBanky { get; set; }
            public DateTime DatumOd { get; set; }
            public DateTime DatumDo { get; set; }
            public int CisloVypisu { get; set; }
            public int RokVypisu { get; set; }
            public decimal PocatecniZustatek { get; set; }
            public decimal KonecnyZustatek { get; set; }
            /// <summary>Označení výpisu u jeho vydavatele (u Amazonu číslo vyúčtování).</summary>
            public string CiziID { get; set; }
            public List<BLBankovniTransakce> Transakce { get; set; } = new List<BLBankovniTransakce>();
        }

        /// <summary>
        /// Jeden pohyb výpisu. <see cref="Castka"/> je hrubá částka v měně účtu, poplatky a výnosy
        /// z DCC jsou vedeny zvlášť.
        /// </summary>
        public class BLBankovniTransakce
        {
            /// <summary>Identifikace pohybu u banky; podle ní se pohyb nenačte dvakrát.</summary>
            public string IDTransakce { get; set; }
            public DateTime Datum { get; set; }
            public decimal Castka { get; set; }
            public decimal Poplatky { get; set; }
            public decimal VynosyDCC { get; set; }
            public string ProtiucetCislo { get; set; }
            public string KodBanky { get; set; }
            public string ProtiucetNazev { get; set; }
            public string UzivatelskaIdentifikace { get; set; }
            public string KS { get; set; }
            public string VS { get; set; }
            public string SS { get; set; }
            public string ZpravaProPrijemce { get; set; }
            public string Komentar { get; set; }
            public string Typ { get; set; }
            /// <summary>Den výplaty (u karetních transakcí platební brány).</summary>
            public DateTime? PayDate { get; set; }
            /// <summary>Číslo souhrnné výplaty, do níž transakce patří.</summary>
            public string SummaryNumber { get; set; }
        }

        /// <summary>
        /// Výpis ve formátu PDF, jak jej banka vydala.
        /// </summary>
        public class BLBankovniVypisPDF
        {
            public byte[] PdfVypis { get; set; }
        }

        /// <summary>
        /// Zapíše výpis do bankovního dokladu řady účtu (<see cref="BankovniUcet.KodRadyBankovnichDokladu"/>): do dokladu
        /// s číslem výpisu <paramref name="cisloVypisu"/> (0 = číslo z výpisu), jinak do nového. Pohyb, jehož ID už doklad má,
        /// se nenačte znovu. S <paramref name="idTransakce"/> se načte jen ten pohyb (do existujícího dokladu), případně
        /// s variabilním symbolem <paramref name="novyVS"/>; s <paramref name="poplatky"/> dostanou poplatky a výnosy DCC
        /// pohybu vlastní řádek.
        /// </summary>
        public AXTaskResult<BankovniDoklad> ImportujBankovniTransakce(DatovyProstor prostor, BankovniUcet ucet, BLBankovniVypis vypis, int cisloVypisu,
            string idTransakce = null, string novyVS = null, bool poplatky = false)
        {
            var vysledek = new AXTaskResult<BankovniDoklad>();
            ucet = prostor.Session.GetObjectByKey<BankovniUcet>(ucet.Oid);
            var rada = prostor.Query<RadaDokladu>().Where(x => x.Rada == ucet.KodRadyBankovnichDokladu).ToList()
                .Where(x => x.TypDokladu == null || x.TypDokladu.ObjectDataType == typeof(BankovniDoklad))
                .OrderByDescending(x => x.UcetniRok != null && x.UcetniRok.DatumOd <= vypis.DatumDo && x.UcetniRok.DatumDo >= vypis.DatumDo)
                .FirstOrDefault();
            if (rada == null)
            {
                vysledek.AppendLineToProtocol("Chybí řada dokladů pro provedení importu");
                return vysledek;
            }
            int cislo = cisloVypisu != 0 ? cisloVypisu : vypis.CisloVypisu;
            var doklad = cislo == 0 ? null : prostor.Query<BankovniDoklad>().FirstOrDefault(x => x.Rada == rada && x.VypisCislo == cislo);
            bool jenJedna = !string.IsNullOrWhiteSpace(idTransakce);
            if (doklad == null && jenJedna)
            {
                vysledek.AppendLineToProtocol("Pro zadané ID pohybu nenalezen bankovní doklad.");
                return vysledek;
            }
            if (doklad == null)
            {
                doklad = Doklad.Poridit<BankovniDoklad>(rada);
                doklad.Mena = ucet.Mena;
                doklad.BankovniUcet = ucet;
            }

            var data = new BLBanka.DataBankovnihoVypisu
            {
                CisloVypisu = cislo,
                DatumOd = vypis.DatumOd,
                DatumDo = vypis.DatumDo,
                PocatecniZustatek = vypis.PocatecniZustatek,
                KonecnyZustatek = vypis.KonecnyZustatek
            };
            foreach (var t in vypis.Transakce.Where(x => (!jenJedna || x.IDTransakce == idTransakce) && !doklad.Radky.Any(r => r.IDBankovniTransakce == x.IDTransakce)))
            {
                data.Radky.Add(new BLBanka.RadekBankovnihoVypisu
                {
                    Datum = t.Datum,
                    Strana = t.Castka < 0 ? StranaBankovniTransakceEnum.Výdej : StranaBankovniTransakceEnum.Příjem,
                    Castka = Math.Abs(t.Castka),
                    VariabilniSymbol = jenJedna && !string.IsNullOrWhiteSpace(novyVS) ? novyVS : t.VS,
                    KonstantniSymbol = t.KS,
                    SpecifickySymbol = t.SS,
                    IDBankovniTransakce = t.IDTransakce,
                    CisloBU = string.IsNullOrWhiteSpace(t.ProtiucetCislo) ? null : t.ProtiucetCislo + "/" + t.KodBanky,
                    Text = string.IsNullOrWhiteSpace(t.ZpravaProPrijemce) ? t.ProtiucetNazev : t.ZpravaProPrijemce,
                    Poznamka = t.Komentar
                });
                if (poplatky && t.Poplatky != 0)
                    data.Radky.Add(new BLBanka.RadekBankovnihoVypisu { Datum = t.Datum, Strana = StranaBankovniTransakceEnum.Výdej, Castka = Math.Abs(t.Poplatky), Text = "Poplatky", Poznamka = t.Komentar });
                if (poplatky && t.VynosyDCC != 0)
                    data.Radky.Add(new BLBanka.RadekBankovnihoVypisu { Datum = t.Datum, Strana = StranaBankovniTransakceEnum.Příjem, Castka = Math.Abs(t.VynosyDCC), Text = "Výnosy DCC", Poznamka = t.Komentar });
            }

            string protokol = null;
            vysledek.IsSuccess = BLBanka.ImportujDataBankovnihoVypisu(doklad, data, null, ref protokol, true);
            if (vysledek.IsSuccess)
            {
                prostor.CommitChanges();
                vysledek.Value = doklad;
                protokol += $"{Environment.NewLine}Načteno pohybů: {data.Radky.Count}";
            }
            vysledek.AppendLineToProtocol(protokol);
            return vysledek;
        }
    }
}
