// Host example for the touch terminal (part 019). There is no SQL server here: the terminal's database is the XPO
// stand-in's in-memory store, which lasts only as long as the process. This host puts the plainest seed into the
// database that the terminal's login resolves (the TorravioApi stand-in answers server "localhost" and the database
// typed at the login): a centre with its store, a role in that centre (with the right to view, create and edit in
// the document series) and a user of that role, and this year's
// accounting year with the centre's goods-receipt series (PR), which a frame receipt takes its number from, with its
// default template giving the rows the movement kind 'Příjem', and one
// casing product (product type 30, the casings the receipt's catalogue offers) to receive, the national currency
// (Kč, a receipt's default currency) and a current internal-EAN prefix (29, which numbers the received casings'
// series); for a job: the order series ZA, the centre's delivery-note series DL with the movement kind 50 that a
// delivery note's rows default to, and the order-sheet template "Osobní" (the tile a new order is started from) with
// one work row (P01, 4 pieces) priced 150 in its price list A, and the walk-in customer (the company whose ICO
// starts with six zeros) that a new order gets; for a job paid on the spot: the walk-in customer's price list MO with
// prices including VAT, the material group P (work) of P01 with its binding to movement kind 50, the invoice item 10
// (work) and the VAT group 21 % that an invoice's work row takes, the payment methods KAR (card) and HOT (cash), the
// centre's issued-invoice series FV whose template gives the receivable account 311000, and this workstation with
// its payment terminal at 127.0.0.1, port 2050, protocol GPE (the GpeTerminalDevice stand-in). Then it
// starts the terminal's own Main in the same process.
// Usage: mono DotykovyTerminal.Host.exe [database] [user] [password]   (defaults: zalrivel dilna 1234)
using System;
using Alvilia.Aplikace;
using Torravio.Framework;

namespace DotykovyTerminal.Host
{
    public static class Program
    {
        [STAThread]
        private static void Main(string[] args)
        {
            string database = args.Length > 0 ? args[0] : "zalrivel";
            string user = args.Length > 1 ? args[1] : "dilna";
            string password = args.Length > 2 ? args[2] : "1234";
            Seed(database, user, password);
            typeof(Alvilia.ZalriVel.DotykovyTerminal.DotykackaWinSupervisor).Assembly.EntryPoint.Invoke(null, null);
        }

        /// <summary>Puts the plainest seed into the database on server "localhost".</summary>
        public static void Seed(string database, string user, string password)
        {
            new SupervisorKlasikCore().ConnectToDatabase(SupervisorCore.AXDatabaseTypeEnum.MSSQL, "localhost", database, null, null,
                DevExpress.Xpo.DB.AutoCreateOption.SchemaAlreadyExists, null);
            using (var session = SupervisorCore.GetSession())
            {
                var koruna = new Mena(session) { Kod = "Kč", Nazev = "Koruna česká" };
                koruna.Save();
                var stredisko = new Stredisko(session) { Kod = "DIL", Nazev = "Dílna", KodRadyPR = "PR", KodRadyDL = "DL", KodRadyFV = "FV" };
                stredisko.Save();
                new Sklad(session) { Kod = "800", Nazev = "Dílna", Stredisko = stredisko }.Save();
                int rok = DateTime.Today.Year;
                var ucetniRok = new UcetniRok(session) { Rok = rok.ToString(), DatumOd = new DateTime(rok, 1, 1), DatumDo = new DateTime(rok, 12, 31) };
                ucetniRok.Save();
                var dataInfo = session.GetObjectByKey<DataInfo>(SupervisorKlasikCore.UpdateDataInfo(typeof(Prijemka)));
                var prijem = new DruhPohybuMaterialu(session) { Kod = "10", Nazev = "Příjem", Strana = DruhPrijemVydejEnum.Příjem, JeNakup = true };
                prijem.Save();
                var sablona = new SablonaDokladu(session) { DPVarianta = VariantaDoplneniZSablonyEnum.Zadaná_hodnota, DPHodnota = prijem };
                sablona.Save();
                new RadaDokladu(session) { Rada = "PR", CisloOd = 1, CisloDo = 99999, UcetniRok = ucetniRok, TypDokladu = dataInfo, SablonaDefault = sablona }.Save();
                new RadaDokladu(session) { Rada = "ZA", CisloOd = 1, CisloDo = 99999, UcetniRok = ucetniRok, TypDokladu = session.GetObjectByKey<DataInfo>(SupervisorKlasikCore.UpdateDataInfo(typeof(ServisniZakazka))) }.Save();
                var vydej = new DruhPohybuMaterialu(session) { Kod = "50", Nazev = "Výdej", Strana = DruhPrijemVydejEnum.Výdej };
                vydej.Save();
                new RadaDokladu(session) { Rada = "DL", CisloOd = 1, CisloDo = 99999, UcetniRok = ucetniRok, TypDokladu = session.GetObjectByKey<DataInfo>(SupervisorKlasikCore.UpdateDataInfo(typeof(DodaciList))) }.Save();
                new Firma(session) { Ico = "00000000", Nazev = "Drobný odběratel", Cenik = new Cenik(session) { Kod = "MO", Nazev = "Maloobchod", Mena = koruna, CenySDani = true } }.Save();
                var sablonaFV = new SablonaFakturaVystavena(session) { UcetHodnota = new Ucet(session) { Kod = "311000", Nazev = "Odběratelé" } };
                sablonaFV.Save();
                new RadaDokladu(session) { Rada = "FV", CisloOd = 1, CisloDo = 99999, UcetniRok = ucetniRok, TypDokladu = session.GetObjectByKey<DataInfo>(SupervisorKlasikCore.UpdateDataInfo(typeof(FakturaVystavena))), SablonaDefault = sablonaFV }.Save();
                new ZpusobUhrady(session) { Kod = "KAR", Nazev = "Kartou", Typ = ZpusobUhrady.TypZpusobuUhradyEnum.Kartou }.Save();
                new ZpusobUhrady(session) { Kod = "HOT", Nazev = "Hotově" }.Save();
                var terminal = new PlatebniTerminal(session) { Kod = "GPE", Nazev = "Platební terminál", IPAddress = "127.0.0.1", Port = 2050, Protocol = "GPE" };
                terminal.Save();
                new WorkStation(session) { Name = Environment.MachineName, MachineName = Environment.MachineName, Terminal = terminal }.Save();
                var jednotka = new Jednotka(session) { Kod = "ks", Nazev = "kus" };
                jednotka.Save();
                var cenik = new CenikZL(session) { Kod = "A", Nazev = "Osobní" };
                cenik.Save();
                var list = new ZakazkovyList(session) { Nazev = "Osobní", Cenik1 = cenik };
                list.Save();
                var prace = new MaterialovaSkupina(session) { Kod = "P", Nazev = "Práce", SystemovyDruhProduktu = DruhProduktuEnum.Prace };
                prace.Save();
                new VazbaDPMS(session) { DP = vydej, MS = prace }.Save();
                new Produkt(session) { Kod = "10", Nazev = "Práce", Jednotka = jednotka, MS = prace, DruhSazbyDPH = DruhSazbyDPHEnum.Základní_sazba }.Save();
                new SkupinaDPH(session) { Kod = "21", Zkratka = "21 %", Sazba = 21, DruhSazby = DruhSazbyDPHEnum.Základní_sazba, MistoPlneni = MistoPlneniDPHEnum.Tuzemsko,
                    NabizetProProdej = true, PlatnaOd = ucetniRok.DatumOd, PlatnaDo = ucetniRok.DatumDo }.Save();
                var prezuti = new Produkt(session) { Kod = "P01", Nazev = "Přezutí kola", Jednotka = jednotka, MS = prace };
                prezuti.Save();
                new RadekZL(session) { ZakazkovyList = list, Poradi = 1, Produkt = prezuti, Strana = PraceNaZakazceStranaEnum.Levy, Mnozstvi = 4 }.Save();
                new CenaZL(session) { ZakazkovyList = list, Produkt = prezuti, Cenik = cenik, Cena = 150 }.Save();
                var kostry = new Typ2Produktu(session) { Kod = "30", Nazev = "Kostry" };
                kostry.Save();
                new Produkt(session) { Kod = "K315", Nazev = "Kostra 315/80 R22,5", Typ2 = kostry }.Save();
                new PosledniEAN(session) { Prefix = "29", DelkaInternalEAN = 13, Aktualni = true }.Save();
                var role = new Role(session) { Nazev = "Dílna", Stredisko = stredisko, VychoziPravoKRadam = RightEnum.Zobrazit | RightEnum.Zalozit | RightEnum.Opravit };
                role.Save();
                new Uzivatel(session) { Name = user, Password = password, Role = role }.Save();
            }
            SupervisorCore.DisconnectFromDatabase();
        }
    }
}
