// Host example for the touch terminal (part 019). There is no SQL server here: the terminal's database is the XPO
// stand-in's in-memory store, which lasts only as long as the process. This host puts the plainest seed into the
// database that the terminal's login resolves (the TorravioApi stand-in answers server "localhost" and the database
// typed at the login): a centre with its store, a role in that centre (with the right to view, create and edit in
// the document series) and a user of that role, and this year's
// accounting year with the centre's goods-receipt series (PR), which a frame receipt takes its number from, with its
// default template giving the rows the movement kind 'Příjem', and one
// casing product (product type 30, the casings the receipt's catalogue offers) to receive, the national currency
// (Kč, a receipt's default currency) and a current internal-EAN prefix (29, which numbers the received casings'
// series). Then it
// starts the terminal's own Main in the same process.
// Usage: mono DotykovyTerminal.Host.exe [database] [user] [password]   (defaults: zalrivel dilna 1234)
using System;
using Alvilia.Aplikace;
using Torravio.Framework;

namespace DotykovyTerminal.Host
{
    internal static class Program
    {
        [STAThread]
        private static void Main(string[] args)
        {
            string database = args.Length > 0 ? args[0] : "zalrivel";
            string user = args.Length > 1 ? args[1] : "dilna";
            string password = args.Length > 2 ? args[2] : "1234";

            new SupervisorKlasikCore().ConnectToDatabase(SupervisorCore.AXDatabaseTypeEnum.MSSQL, "localhost", database, null, null,
                DevExpress.Xpo.DB.AutoCreateOption.SchemaAlreadyExists, null);
            using (var session = SupervisorCore.GetSession())
            {
                new Mena(session) { Kod = "Kč", Nazev = "Koruna česká" }.Save();
                var stredisko = new Stredisko(session) { Kod = "DIL", Nazev = "Dílna", KodRadyPR = "PR" };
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
                var kostry = new Typ2Produktu(session) { Kod = "30", Nazev = "Kostry" };
                kostry.Save();
                new Produkt(session) { Kod = "K315", Nazev = "Kostra 315/80 R22,5", Typ2 = kostry }.Save();
                new PosledniEAN(session) { Prefix = "29", DelkaInternalEAN = 13, Aktualni = true }.Save();
                var role = new Role(session) { Nazev = "Dílna", Stredisko = stredisko, VychoziPravoKRadam = RightEnum.Zobrazit | RightEnum.Zalozit | RightEnum.Opravit };
                role.Save();
                new Uzivatel(session) { Name = user, Password = password, Role = role }.Save();
            }
            SupervisorCore.DisconnectFromDatabase();

            typeof(Alvilia.ZalriVel.DotykovyTerminal.DotykackaWinSupervisor).Assembly.EntryPoint.Invoke(null, null);
        }
    }
}
