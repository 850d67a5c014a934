using System;
using System.Linq;
using Alvilia.Aplikace;
using DevExpress.Xpo;
using Torravio.Framework;
using Xunit;

namespace Torravio.Tests.Desktop
{
    /// <summary>
    /// What issuing and receiving invoices needs in a new database, typed in as the code lists' screens would take it:
    /// this year (its accounting and VAT months made by its own rule), the crown, bank transfer, the accounts, two VAT
    /// rates, a customer, the document series; and invoices issued or received with the program's objects and rules.
    /// </summary>
    internal static class Fakturace
    {
        public const int Rok = 2026;

        public static void Zaloz(params (Type typ, string rada)[] rady)
        {
            using (var prostor = new DatovyProstor<UcetniRok>())
            {
                var s = prostor.Session;
                new UcetniRok(s) { Rok = Rok.ToString(), DatumOd = new DateTime(Rok, 1, 1), DatumDo = new DateTime(Rok, 12, 31) };
                new Mena(s) { Kod = "Kč", ISOKod = "CZK", Nazev = "Koruna česká" };
                new ZpusobUhrady(s) { Kod = "P", Nazev = "Převodem", Typ = ZpusobUhrady.TypZpusobuUhradyEnum.Převodem };
                foreach (var (kod, nazev) in new[] { ("311000", "Odběratelé"), ("321000", "Dodavatelé") })
                    new Ucet(s) { Kod = kod, Nazev = nazev, JeSaldokontni = true };
                foreach (var (kod, nazev) in new[] { ("221000", "Bankovní účet"), ("343121", "DPH na výstupu 21 %"), ("343122", "DPH na výstupu 12 %"), ("604000", "Tržby za zboží"), ("504000", "Prodané zboží") })
                    new Ucet(s) { Kod = kod, Nazev = nazev };
                new SkupinaDPH(s) { Kod = "21", Text = "Tuzemsko 21 %", Sazba = 21, DruhSazby = DruhSazbyDPHEnum.Základní_sazba, RadekPovinost = 1, JePovinnost = true };
                new SkupinaDPH(s) { Kod = "12", Text = "Tuzemsko 12 %", Sazba = 12, DruhSazby = DruhSazbyDPHEnum.Snížená_sazba, RadekPovinost = 2, JePovinnost = true };
                new SkupinaDPH(s) { Kod = "21P", Text = "Přijaté plnění 21 %", Sazba = 21, DruhSazby = DruhSazbyDPHEnum.Základní_sazba, RadekOdpocet = 40, JeOdpocet = true };
                new Firma(s) { Nazev = "Odběratel s.r.o.", Ico = "12345678", Dic = "CZ12345678" };
                var dodavatel = new Firma(s) { Nazev = "Dodavatel a.s.", Ico = "87654321", Dic = "CZ87654321" };
                new BankovniUcet(s) { Subjekt = dodavatel, Cislo = "1234567890", KodBanky = "0100" };
                Assert.True(prostor.Save(), prostor.Exception?.Message);
            }
            // The program reads its working year again (it had none at the login).
            NastaveniInstalaceCache.Zneplatni(NastaveniInstalaceCache.KlicUcetniRok);
            using (var prostor = new DatovyProstor<RadaDokladu>())
            {
                var s = prostor.Session;
                var rok = s.Query<UcetniRok>().Single(x => x.Rok == Rok.ToString());
                foreach (var (typ, rada) in rady)
                    new RadaDokladu(s) { Rada = rada, Nazev = rada, CisloOd = Rok * 1000 + 1, CisloDo = Rok * 1000 + 999, UcetniRok = rok, TypDokladu = SupervisorKlasikCore.DejDataInfo(typ, s) };
                Assert.True(prostor.Save(), prostor.Exception?.Message);
            }
        }

        /// <summary>An issued invoice of the series to the customer, one row per VAT rate (base, rate code); saved by its rules.</summary>
        public static FakturaVystavena Vystav(DatovyProstor prostor, string rada, params (decimal zaklad, string dph)[] radky)
        {
            var s = prostor.Session;
            var faktura = Doklad.Poridit<FakturaVystavena>(s.Query<RadaDokladu>().Single(x => x.Rada == rada));
            faktura.Subjekt = s.Query<Firma>().Single(x => x.Nazev == "Odběratel s.r.o.");
            faktura.ZpusobUhrady = s.Query<ZpusobUhrady>().Single();
            faktura.UcetPohledavky = s.Query<Ucet>().Single(x => x.Kod == "311000");
            faktura.Mena = s.Query<Mena>().Single();
            faktura.KurzMeny = 1;
            foreach (var (zaklad, dph) in radky)
                faktura.Radky.Add(new RadekFakturyVystavene(s) { Text = "Zboží " + dph, Mnozstvi = 1, Cena = zaklad, SkupinaDPH = s.Query<SkupinaDPH>().Single(x => x.Kod == dph), Ucet = s.Query<Ucet>().Single(x => x.Kod == "604000") });
            Assert.True(prostor.Save(), prostor.Exception?.Message);
            return faktura;
        }

        /// <summary>A received invoice of the supplier entered by its VAT line (base at 21 %) and its amount to pay, due on the day, approved (so it owes); saved by its rules.</summary>
        public static FakturaDosla Prijmi(DatovyProstor prostor, string rada, string vs, decimal zaklad, DateTime splatnost)
        {
            var s = prostor.Session;
            var faktura = Doklad.Poridit<FakturaDosla>(s.Query<RadaDokladu>().Single(x => x.Rada == rada));
            faktura.ZpusobPorizeni = ZpusobPorizeniFDEnum.Zápis_DPH;
            faktura.Subjekt = s.Query<Firma>().Single(x => x.Nazev == "Dodavatel a.s.");
            faktura.VariabilniSymbol = vs;
            faktura.EvidencniCisloDD = vs;
            faktura.ZpusobUhrady = s.Query<ZpusobUhrady>().Single();
            faktura.UcetZavazku = s.Query<Ucet>().Single(x => x.Kod == "321000");
            faktura.Mena = s.Query<Mena>().Single();
            faktura.KurzMeny = 1;
            faktura.DatumSplatnosti = splatnost;
            faktura.RadkyDPH.Add(new RadekDPH(s) { SkupinaDPH = s.Query<SkupinaDPH>().Single(x => x.Kod == "21P"), ZakladCM = zaklad, DanOdpocetCM = zaklad * 0.21m });
            faktura.CastkaPredpis = zaklad * 1.21m;
            faktura.Schvaleno = true;
            Assert.True(prostor.Save(), prostor.Exception?.Message);
            return faktura;
        }
    }
}
