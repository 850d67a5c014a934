/*
 * Most tests start a SpustenyDesktop, write their data through a SupervisorCore session, open a
 * task by its name with Otevri, work its controls and then read back the database or the window,
 * checking desktop.Program.Hlaseni for messages. Two tests build OutlookMailSynchronizace straight
 * from a schema with no desktop window involved. The nested Posta class answers both as the mail
 * and as its one attachment, and Seznam serves as its attachment and recipient collections.
 * DejOkno finds the ribbon window that hosts a given task form, for tests that search controls
 * inside it.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using Alvilia.Aplikace;
using Alvilia.Aplikace.Forms;
using Alvilia.Win;
using DevExpress.Xpo.DB;
using Torravio.Framework;
using Torravio.Framework.Application;
using Xunit;

namespace Torravio.Tests.Desktop
{
    /// <summary>The dashboard, the attendance terminal and board, and a meeting's card, each opened from the main window.</summary>
    [Collection("SupervisorCore")]
    public class DesktopViewsTests
    {
        [Fact]
        public void TheDashboardOpensWithItsViewer()
        {
            using var desktop = new SpustenyDesktop();
            var nastenka = Assert.IsType<FormNastenka>(desktop.Otevri("Nastenka"));
            // The viewer control is searched for under the main window as a whole, not only inside
            // the dashboard form.
            Assert.NotNull(SpustenyDesktop.Najdi(desktop.Program.HlavniOkno, c => c is AXNastenkaWinControl));
            Assert.Empty(desktop.Program.Hlaseni);
        }

        [Fact]
        public void AnArrivalOnTheAttendanceTerminalIsOnTheAttendanceBoard()
        {
            using var desktop = new SpustenyDesktop();
            using (var session = SupervisorCore.GetSession())
            {
                // The logged-in user's employee, who takes part in attendance.
                var osoba = new Osoba(session) { Jmeno = "Jan", Prijmeni = "Novák", PorizujeDochazku = true };
                // The logged-in user's Subjekt is pointed at the new person, and the person, its
                // employee record and the user go to the database in one Save call.
                var uzivatel = session.GetObjectByKey<Uzivatel>(Uzivatel.OidPrihlasenehoUzivatele);
                uzivatel.Subjekt = osoba;
                session.Save(new object[] { osoba, new Zamestnanec(session) { Osoba = osoba }, uzivatel });
            }

            var terminal = desktop.Otevri("DochazkovyTerminalTask");
            var prichod = (Button)SpustenyDesktop.Najdi(DejOkno(terminal), c => c.Name == "prichodButton");
            // Pumpuj after the click lets the button's work finish before the arrival is queried
            // below.
            prichod.PerformClick();
            SpustenyDesktop.Pumpuj();
            DateTime cas;
            // The latest stored arrival is the time the board must show; Max keeps the query
            // working when other arrivals are already stored.
            using (var session = SupervisorCore.GetSession())
                cas = session.Query<ZaznamDochazky>().Where(x => x.JePrichod).Max(x => x.Cas);

            // Docházka → Docházka in its window, enlarged (without a stored layout its lists and fields stand one under
            // another): the people list shows Jan at the arrival's time, present; the month's totals are as of today.
            var nastenka = desktop.Otevri("NastenkaDochazky");
            var okno = DejOkno(nastenka);
            okno.Size = new System.Drawing.Size(1400, 950);
            SpustenyDesktop.Pumpuj();
            // The first layout control in the window is used, and the people grid is found through
            // the layout item that holds it.
            var polozky = SpustenyDesktop.Prvky(okno).OfType<DevExpress.XtraLayout.LayoutControl>().First().Items.OfType<DevExpress.XtraLayout.LayoutControlItem>();
            var seznam = SpustenyDesktop.Prvky(polozky.Single(x => x.Name == "AXItemForUzivateleQueryGrid").Control).OfType<DataGridView>().Single();
            // Reads a row's cell text by its column header; Single fails the test if no header or
            // more than one has that text.
            string Bunka(DataGridViewRow radek, string sloupec) => (string)radek.Cells[seznam.Columns.Cast<DataGridViewColumn>().Single(x => x.HeaderText == sloupec).Index].FormattedValue;
            // The row must be displayed on screen, not only present in the grid, and its Čas text
            // must parse back to exactly the stored arrival time.
            Assert.Contains(seznam.Rows.Cast<DataGridViewRow>(), x => x.Displayed && Bunka(x, "Jméno") == "Jan Novák" && DateTime.TryParse(Bunka(x, "Čas"), out var t) && t == cas);
            // The label must start with "Ke dni ", today's weekday name in the current culture,
            // then the date as d.M.yyyy, so a single-digit day or month has no leading zero.
            Assert.Contains(SpustenyDesktop.Prvky(okno).OfType<Label>(), x => x.Visible && x.Text.StartsWith("Ke dni " + DateTime.Today.ToString("dddd d.M.yyyy")));
            // Present is the row's colour; the board's rows are the program's anonymous records, read by their member names.
            object Clen(object radek, string nazev) => radek.GetType().GetProperty(nazev).GetValue(radek);
            var lide = ((System.Collections.IEnumerable)((AXViewerControl)nastenka.Components["UzivateleQueryGrid"]).Data).Cast<object>();
            // Clen reads a member by reflection, so a missing member makes GetProperty return null
            // and the call throws, failing the test; Cas is read as a nullable DateTime.
            Assert.Contains(lide, x => (string)Clen(x, "Jmeno") == "Jan Novák" && (DateTime?)Clen(x, "Cas") == cas && (bool)Clen(x, "JePritomen"));
            Assert.Empty(desktop.Program.Hlaseni);
        }

        [Fact]
        public void AMeetingIsRefusedWithoutItsNameAndSavedOnItsCardEndsInOutlooksClassNotRegisteredErrorInTheEventLog()
        {
            using var desktop = new SpustenyDesktop();
            using (var session = SupervisorCore.GetSession())
            {
                // The user synchronises the calendar with Outlook.
                session.Save(new OutlookSchemaSynchronizace(session)
                {
                    Nazev = "Kalendář", TypOutlookSynchronizace = OutlookSchemaSynchronizace.TypOutlookPolozkyEnum.ProKalendar,
                    SmerSynchronizace = SmerSynchronizaceEnum.both_ways, Uzivatel = session.GetObjectByKey<Uzivatel>(Uzivatel.OidPrihlasenehoUzivatele)
                });
            }

            // Aktivity → Schůzky, "Nový schuzka": its card refuses the meeting without a name, then saves it with the name typed.
            SpustenyDesktop.Klikni(desktop.BocniMenu, "Schůzky");
            var karta = SpustenyDesktop.Nova(desktop.Program.HlavniOkno, "Nový schuzka");
            SpustenyDesktop.Klikni(karta, "Uložit");
            // The first save, with no name, must leave exactly one message, and that message must
            // contain the validation text.
            Assert.Contains("Název aktivity nesmí být prázný.", desktop.Program.Hlaseni.Single());
            SpustenyDesktop.Napis(karta, "Nazev", "Porada s dodavatelem");
            SpustenyDesktop.Klikni(karta, "Uložit");

            using (var session = SupervisorCore.GetSession())
            {
                // The meeting is saved even though the sync fails; only the date part of DatumOd
                // is compared with today.
                Assert.Equal(DateTime.Today, session.Query<Schuzka>().Single(x => x.Nazev == "Porada s dodavatelem").DatumOd.Date);
                // The failed Outlook call is written to the event log as "chyba" with the COM
                // exception's text, instead of being shown as a message.
                Assert.Contains(session.Query<LogUdalosti>().ToList(), x => x.Nazev == "chyba"
                    && x.Text.StartsWith("System.Runtime.InteropServices.COMException: Outlook.Application is not registered"));
            }
            // The empty-name message from the first save is still the only one, so the COM error
            // produced no message of its own.
            Assert.Single(desktop.Program.Hlaseni);
        }

        [Fact]
        public void ALineOfSpacesInTheOutlookPrivateOnlyAddressesLeavesOtherSendersMailSynchronised()
        {
            // This test switches SupervisorCore to its in-memory data store and starts no desktop.
            SupervisorCore.UseInMemoryDataStore = true;
            using var session = SupervisorCore.GetSession();
            // The mail schema's private-only addresses have a line of spaces between the two addresses.
            var schema = new OutlookSchemaSynchronizace(session) { Nazev = "Pošta", EmailyPouzeSoukrome = "jana@doma.cz" + Environment.NewLine + "   " + Environment.NewLine + "petr@doma.cz" };
            session.Save(schema);
            var synchronizace = new Alvilia.Win.MSOfficeSynchronizace.OutlookMailSynchronizace(schema);
            // Blacklist entries are matched as substrings of a sender's address: an address not in
            // the list must match none of them, while the address after the blank line must still
            // be listed.
            Assert.DoesNotContain(synchronizace.Blacklist, x => "novak@firma.cz".Contains(x));
            Assert.Contains(synchronizace.Blacklist, x => "petr@doma.cz".Contains(x));
        }

        [Fact]
        public void AnIncomingMailsAttachmentIsAttachedToItsRecord()
        {
            using var desktop = new SpustenyDesktop();
            using var prostor = new DatovyProstor<EmailovaZprava>();
            var schema = new OutlookSchemaSynchronizace(prostor.Session) { Nazev = "Pošta", Uzivatel = prostor.Session.GetObjectByKey<Uzivatel>(Uzivatel.OidPrihlasenehoUzivatele) };
            var zprava = new EmailovaZprava(prostor);
            var posta = new Alvilia.Win.MSOfficeSynchronizace.OutlookMailSynchronizace(schema);

            // The sync is called directly with the Posta item and the from_torravio direction; the
            // checks below read the message's attachment flag and the files kept in its GUID
            // folder.
            posta.SyncObjektu(zprava, new Posta(), SmerSynchronizaceEnum.from_torravio);

            Assert.True(zprava.MaPrilohy);
            Assert.Contains(zprava.GUID.Slozka.Soubory, x => x.Soubor.CelyNazev == "faktura.pdf");
        }

        /// <summary>An incoming Outlook mail from a supplier, with no recipients and the attachment faktura.pdf.</summary>
        private class Posta : Microsoft.Office.Interop.Outlook.MailItem, Microsoft.Office.Interop.Outlook.Attachment
        {
            public string EntryID => "posta-1";
            public string Subject { get; set; } = "Faktura";
            public string Body { get; set; } = "";
            public string HTMLBody { get; set; } = "<body>Faktura v příloze</body>";
            public Microsoft.Office.Interop.Outlook.OlBodyFormat BodyFormat { get; set; }
            public string To { get; set; }
            public string SenderEmailAddress => "dodavatel@firma.cz";
            public string ReplyRecipientNames => "";
            public DateTime CreationTime => DateTime.Today;
            public DateTime ReceivedTime => DateTime.Today;
            public DateTime LastModificationTime => DateTime.Today;
            public Microsoft.Office.Interop.Outlook.Recipients Recipients => new Seznam();
            /// <summary>
            /// The attachments wrap this same object, so the mail's one attachment is the mail
            /// itself, read through FileName and SaveAsFile.
            /// </summary>
            public Microsoft.Office.Interop.Outlook.Attachments Attachments => new Seznam(this);
            public void Display(object modal = null) { }
            public void Send() { }
            public string FileName => "faktura.pdf";
            /// <summary>
            /// Writes a short text starting with a PDF header to the given path, replacing any file
            /// already there.
            /// </summary>
            public void SaveAsFile(string path) => System.IO.File.WriteAllText(path, "%PDF-1.4");
        }

        private class Seznam : List<object>, Microsoft.Office.Interop.Outlook.Attachments, Microsoft.Office.Interop.Outlook.Recipients
        {
            /// <summary>
            /// The constructor stores the given items; the indexer and both Add overloads return
            /// null, and ResolveAll reports success.
            /// </summary>
            public Seznam(params object[] polozky) : base(polozky) { }
            public Microsoft.Office.Interop.Outlook.Attachment Add(object source, object type, object position, object displayName) => null;
            public Microsoft.Office.Interop.Outlook.Recipient this[object index] => null;
            public Microsoft.Office.Interop.Outlook.Recipient Add(string name) => null;
            public bool ResolveAll() => true;
        }

        [Fact]
        public void TheAnnualTaxSettlementListsTheRecordsOfTheYearItShows()
        {
            using var desktop = new SpustenyDesktop();
            // The role's payroll right; an employee's records of last year and of 2022 (the settlement's year defaults to last year).
            int loni = DateTime.Today.Year - 1;
            using (var session = SupervisorCore.GetSession())
            {
                var role = session.GetObjectByKey<Role>(Role.RolePrihlasenehouzivatele.Oid);
                // The payroll right is set both on the role loaded from the database and on the
                // role object the program holds for the logged-in user.
                role.PravoMzdy = Role.RolePrihlasenehouzivatele.PravoMzdy = true;
                var iva = new Osoba(session) { Jmeno = "Iva", Prijmeni = "Zelená" };
                var zamestnanec = new Zamestnanec(session) { Osoba = iva };
                session.Save(new object[] { role, iva, zamestnanec, new ZamestnanecRok(session) { Zamestnanec = zamestnanec, Rok = loni },
                    new ZamestnanecRok(session) { Zamestnanec = zamestnanec, Rok = 2022 } });
            }

            var zuctovani = Assert.IsType<RocniZuctovaniDaneZestnanceFormold>(desktop.Otevri("RocniZuctovaniDaneZestnanceold"));
            // The form is enumerated as its rows; only the previous year's record must be listed,
            // so the other year record is left out by the default year.
            Assert.Equal(new[] { loni }, zuctovani.Select(x => x.Rok));
            Assert.Empty(desktop.Program.Hlaseni);
        }

        [Fact]
        public void TheShiftScheduleTaskOpensTheShiftScheduleForm()
        {
            using var desktop = new SpustenyDesktop();
            Assert.IsType<RozpisSmenForm>(desktop.Otevri("RozpisSmenUloha"));
            Assert.Empty(desktop.Program.Hlaseni);
        }

        [Fact]
        public void TheLeavingCertificateCarriesTheCategoryTypedInForTheEmployee()
        {
            // Its own database: the payroll closing entered below stays out of the other tests.
            using var desktop = new SpustenyDesktop("Zapocet");
            // The role's payroll right, a payroll closing, the program's own company with its seat, and an employee who has left.
            using (var session = SupervisorCore.GetSession())
            {
                var role = session.GetObjectByKey<Role>(Role.RolePrihlasenehouzivatele.Oid);
                role.PravoMzdy = Role.RolePrihlasenehouzivatele.PravoMzdy = true;
                // The licence owner's company is reused when a Firma with its IČO exists;
                // otherwise one is created.
                var majitel = session.Query<Firma>().FirstOrDefault(x => x.Ico == SupervisorKlasikCore.IcoMajiteleLicence) ?? new Firma(session) { Nazev = "Zaměstnavatel s.r.o.", Ico = SupervisorKlasikCore.IcoMajiteleLicence };
                // The seat is set only when the company's default link has none, so an existing
                // address stays.
                majitel.VychoziVazba.Sidlo ??= new PostovniAdresa(session) { Obec = "Brno", Ulice = "Hlavní 1", PSC = "60200" };
                var eva = new Osoba(session) { Jmeno = "Eva", Prijmeni = "Horáková", DatumNarozeni = new DateTime(1980, 5, 1) };
                // The payroll closing's year and month match those of the employee's leaving date.
                session.Save(new object[] { role, majitel, majitel.VychoziVazba, majitel.VychoziVazba.Sidlo, new UzaverkaMezd(session) { Rok = 2024, Mesic = 6 }, eva,
                    new Zamestnanec(session) { Osoba = eva, DatumNastupu = new DateTime(2020, 1, 1), DatumUkonceni = new DateTime(2024, 6, 30) } });
            }
            // The rows were written straight to the database, so the cached closing setting, the
            // user's current closing and the owner company's link are refreshed before the form
            // opens.
            NastaveniInstalaceCache.Zneplatni("UzaverkaMezd");
            SupervisorKlasikCore.ProstrediUzivatele.AktualniUzaverkaMezdReset();
            SupervisorKlasikCore.FirmaMajiteleLicence?.VychoziVazba?.Reload();

            var list = Assert.IsType<ZapoctovyListForm>(desktop.Otevri("ZapoctovyList"));
            list.ZvolenaVarianta = "Zápočtový list";
            // The employee is picked in the ZamestnanecHledacek field by searching for the
            // surname.
            SpustenyDesktop.Vyber(list, "ZamestnanecHledacek", "Horáková");
            SpustenyDesktop.Napis(list, "PrvniKategorie", "120");
            // DejData must give exactly one MujZamestnanec row, carrying the category typed into
            // PrvniKategorie as Kategorie_1.
            var data = list.DejData().Cast<ZapoctovyListForm.MujZamestnanec>().Single();
            Assert.Equal(120m, data.Kategorie_1);
        }

        /// <summary>
        /// Returns the first ribbon window whose ActivatedForm is the given form; First throws when
        /// no such window is open.
        /// </summary>
        private static Form DejOkno(AXForm form) =>
            Application.OpenForms.OfType<AXFormHlavniRibbon>().First(x => x.ActivatedForm == form);
    }
}
