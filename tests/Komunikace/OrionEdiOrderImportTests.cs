/*
 * Runs the ORION EDI order import against a hand-written FTP server on loopback port 21 that
 * serves two XML orders. The Eshop, the EDI series, the user and the customer Firma are set up in
 * an in-memory store beforehand. The accept loop serves one control connection at a time through
 * Obsluz, which returns on QUIT or when the client closes. In passive mode PASV opens a data
 * listener, and the next LIST or RETR accepts one connection on it, writes, and stops it. Only the
 * order whose sender GLN matches a Firma is expected to be saved.
 */
using System;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading.Tasks;
using Alvilia.Aplikace;
using Alvilia.Komunikace.Core;
using DevExpress.Xpo;
using Torravio.Framework;
using Xunit;

namespace Torravio.Tests.Komunikace
{
    /// <summary>
    /// The order import from ORION EDI (KomunikaceOrionEdi): the order files are read from the EDI shop's FTP folder
    /// (a local listener on the FTP port here) and each order is saved as a received order in the EDI series.
    /// </summary>
    [Collection("SupervisorCore")]
    public class OrionEdiOrderImportTests
    {
        /// <summary>
        /// cislo becomes both the message id suffix and the document number, and gln becomes the
        /// sender.
        /// </summary>
        private static string Objednavka(string cislo, string gln) =>
            "<orion_message><header><message_id>M-" + cislo + "</message_id><sender>" + gln + "</sender></header><body><doc_header>" +
            "<doc_number>" + cislo + "</doc_number><doc_date_of_issue>2031-03-05</doc_date_of_issue><doc_time_of_issue>10:00</doc_time_of_issue>" +
            "<party><party_qualifier>BY</party_qualifier><party_name>Odberatel</party_name></party></doc_header>" +
            "<line_items><item><item_number>1</item_number><article_id_supplier>KAVA</article_id_supplier><quantity>2</quantity></item></line_items>" +
            "<line_texts><text><text_1>Pozn</text_1></text></line_texts></body></orion_message>";

        /// <summary>The first file's sender GLN is unknown, so its order fails; the second file's order is saved alone.</summary>
        [Fact]
        public async Task AFileOfAnUnknownSenderLeavesNoOrderToBeSavedWithTheNextFile()
        {
            // "999" matches no Firma, while "8590000000002" is the GlnSubjekt of the customer
            // created below.
            var soubory = new[] { ("O1.xml", Objednavka("OBJ-1", "999")), ("O2.xml", Objednavka("OBJ-2", "8590000000002")) };
            // The import connects on the standard FTP port.
            var ftp = new TcpListener(IPAddress.Loopback, 21);
            ftp.Start();
            // The loop ends when Stop makes AcceptTcpClient throw, which faults this discarded
            // task.
            _ = Task.Run(() => { while (true) Obsluz(ftp.AcceptTcpClient(), soubory); });

            SupervisorCore.UseInMemoryDataStore = true;
            AplikaceHelperCore.Implementace ??= new ImplementaceHelper();
            using (var s = SupervisorCore.GetSession())
            {
                // Reuses the ObjednavkaDosla document type if the shared in-memory store already
                // has one, otherwise creates it.
                var typ = s.Query<DataInfo>().FirstOrDefault(x => x.XPObjectType.TypeName == typeof(ObjednavkaDosla).FullName) ?? new DataInfo(s) { XPObjectType = new XPObjectType(s, typeof(ObjednavkaDosla).Assembly.GetName().Name, typeof(ObjednavkaDosla).FullName) };
                var rok = new UcetniRok(s) { Rok = "2037", DatumOd = new DateTime(2037, 1, 1), DatumDo = new DateTime(2037, 12, 31) };
                var rada = new RadaDokladu(s) { Rada = "EDI", CisloOd = 1, CisloDo = 999, TypDokladu = typ, UcetniRok = rok };
                // VychoziPravoKRadam = All gives the role rights to document series by default.
                var role = new Role(s) { Nazev = "Obchod", JeAdministrator = true, VychoziPravoKRadam = RightEnum.All };
                var uzivatel = new Uzivatel(s) { Name = "edi", Password = "heslo", Role = role };
                // An EDI shop set to import, whose FTP server is the loopback listener above and
                // whose credentials are accepted by any USER and PASS.
                var eshop = new Eshop(s) { Kod = "EDI", Nazev = "Orion", Typ = EshopyEnum.Edi, Importovat = true, FTPServer = "127.0.0.1", FTPServerUserName = "edi", FTPServerPassword = "heslo" };
                var firma = new Firma(s) { Nazev = "Odberatel", GlnSubjekt = "8590000000002" };
                s.Save(new object[] { typ.XPObjectType, typ, rok, rada, role, uzivatel, eshop, firma });
            }
            Assert.True(new SupervisorKlasikCore().Login("edi", "heslo"));
            using (var s = SupervisorCore.GetSession())
                SupervisorKlasikCore.ProstrediUzivatele.AktualniRok = s.Query<UcetniRok>().Single(x => x.Rok == "2037");

            try
            {
                await KomunikaceOrionEdi.ImportObjednavekZOrionEdi();
            }
            finally
            {
                // Stopped in finally so port 21 is released even if the import throws.
                ftp.Stop();
            }

            using (var s = SupervisorCore.GetSession())
                Assert.Equal(new[] { "OBJ-2" }, s.Query<ObjednavkaDosla>().Where(x => x.HS_Obj.StartsWith("OBJ-")).Select(x => x.HS_Obj).ToArray());
        }

        /// <summary>One FTP client: sign-in, folder listing and download in passive mode; any other command is refused.</summary>
        internal static void Obsluz(TcpClient klient, (string Nazev, string Obsah)[] soubory)
        {
            using var proud = klient.GetStream();
            var cti = new StreamReader(proud, Encoding.ASCII);
            var pis = new StreamWriter(proud, Encoding.ASCII) { AutoFlush = true, NewLine = "\r\n" };
            // Set by PASV and used by the next LIST or RETR.
            TcpListener data = null;
            pis.WriteLine("220 Ready");
            for (string radek; (radek = cti.ReadLine()) != null;)
            {
                // The command is the first word in upper case and the argument is everything after
                // one space, so "RETR /O2.xml" gives "/O2.xml", which matches "O2.xml" once the
                // leading slash is trimmed.
                var prikaz = radek.Split(' ')[0].ToUpperInvariant();
                var arg = radek.Length > prikaz.Length ? radek.Substring(prikaz.Length + 1) : "";
                // An unknown name gives the default tuple, whose null Nazev is what SIZE and RETR
                // check.
                var soubor = soubory.FirstOrDefault(x => x.Nazev == arg.TrimStart('/'));
                // Sends 150, accepts one data connection, writes the content and closes it, stops
                // the data listener and sends 226. A transfer therefore needs a fresh PASV each
                // time.
                void Posli(string obsah)
                {
                    pis.WriteLine("150 Opening");
                    using (var spojeni = data.AcceptTcpClient())
                    using (var d = spojeni.GetStream())
                        d.Write(Encoding.ASCII.GetBytes(obsah), 0, Encoding.ASCII.GetByteCount(obsah));
                    data.Stop();
                    pis.WriteLine("226 Done");
                }
                switch (prikaz)
                {
                    case "USER": pis.WriteLine("331 Password"); break;
                    case "PASS": pis.WriteLine("230 Signed in"); break;
                    case "SYST": pis.WriteLine("215 UNIX Type: L8"); break;
                    case "PWD": pis.WriteLine("257 \"/\""); break;
                    case "CWD": case "TYPE": case "OPTS": case "NOOP": pis.WriteLine("200 OK"); break;
                    case "QUIT": pis.WriteLine("221 Bye"); return;
                    case "PASV":
                        data = new TcpListener(IPAddress.Loopback, 0);
                        data.Start();
                        int port = ((IPEndPoint)data.LocalEndpoint).Port;
                        // The port is split into high and low bytes, so port 50000 is sent as
                        // 195,80 because 195 × 256 + 80 = 50000.
                        pis.WriteLine($"227 Entering Passive Mode (127,0,0,1,{port / 256},{port % 256})");
                        break;
                    case "LIST":
                        // One Unix-style line per file, with the size taken from the content
                        // length.
                        Posli(string.Concat(soubory.Select(x => $"-rw-r--r-- 1 edi edi {x.Obsah.Length} Mar 05 10:00 {x.Nazev}\r\n")));
                        break;
                    case "SIZE":
                        // Answers 213 with the content length, or 550 when no file by that name is
                        // known.
                        pis.WriteLine(soubor.Nazev != null ? "213 " + soubor.Obsah.Length : "550 No file");
                        break;
                    // RETR of an unknown file falls through to the 502 default.
                    case "RETR" when soubor.Nazev != null:
                        Posli(soubor.Obsah);
                        break;
                    default: pis.WriteLine("502 Not implemented"); break;
                }
            }
        }
    }
}
