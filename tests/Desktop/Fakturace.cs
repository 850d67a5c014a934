using System;
using System.Linq;
using System.Reflection;
using System.Runtime.InteropServices;
using System.Windows.Forms;
using Alvilia.Aplikace;
using Alvilia.Win;
using DevExpress.Xpo;
using Torravio.Framework;
using Torravio.Framework.Application;
using Xunit;
using static Torravio.Tests.Desktop.SpustenyDesktop;

namespace Torravio.Tests.Desktop
{
    /// <summary>
    /// What issuing and receiving invoices needs, typed in as the code lists' screens would take it, in the desktop's
    /// shared database (each only once): this year (its accounting and VAT months made by its own rule), transfer payment,
    /// the accounts, two VAT rates, a customer, a supplier, the document series, the administrators' right to the series;
    /// and invoices issued or received with the program's objects and rules.
    /// </summary>
    internal static class Fakturace
    {
        public const int Rok = 2026;

        private static T Dej<T>(Session s, Func<T, bool> kde, Func<T> novy) => s.Query<T>().Where(kde).FirstOrDefault() ?? novy();

        /// <summary>The series (type, code, first number in the year) besides what the invoices need.</summary>
        public static void Zaloz(params (Type typ, string rada, int od)[] rady)
        {
            using (var prostor = new DatovyProstor<UcetniRok>())
            {
                var s = prostor.Session;
                Dej(s, x => x.Rok == Rok.ToString(), () => new UcetniRok(s) { Rok = Rok.ToString(), DatumOd = new DateTime(Rok, 1, 1), DatumDo = new DateTime(Rok, 12, 31) }).Nazev = Rok.ToString();
                // The crown's ISO code, as the currencies' list takes it (bank statements name their currency by it).
                s.Query<Mena>().First(x => x.Kod == "Kč").ISOKod = "CZK";
                Dej(s, x => x.Typ == ZpusobUhrady.TypZpusobuUhradyEnum.Převodem, () => new ZpusobUhrady(s) { Kod = "P", Nazev = "Převodem", Typ = ZpusobUhrady.TypZpusobuUhradyEnum.Převodem });
                foreach (var (kod, nazev) in new[] { ("311000", "Odběratelé"), ("321000", "Dodavatelé") })
                    Dej(s, x => x.Kod == kod, () => new Ucet(s) { Kod = kod, Nazev = nazev, JeSaldokontni = true });
                var ucty = new[] { ("221000", "Bankovní účet"), ("343121", "DPH na výstupu 21 %"), ("343122", "DPH na výstupu 12 %"), ("604000", "Tržby za zboží"), ("504000", "Prodané zboží") }
                    .ToDictionary(u => u.Item1, u => Dej(s, x => x.Kod == u.Item1, () => new Ucet(s) { Kod = u.Item1, Nazev = u.Item2 }));
                Dej(s, x => x.Kod == "21", () => new SkupinaDPH(s) { Kod = "21", Text = "Tuzemsko 21 %", UcetPovinnost = ucty["343121"], Sazba = 21, DruhSazby = DruhSazbyDPHEnum.Základní_sazba, RadekPovinost = 1, JePovinnost = true });
                Dej(s, x => x.Kod == "12", () => new SkupinaDPH(s) { Kod = "12", Text = "Tuzemsko 12 %", UcetPovinnost = ucty["343122"], Sazba = 12, DruhSazby = DruhSazbyDPHEnum.Snížená_sazba, RadekPovinost = 2, JePovinnost = true });
                Dej(s, x => x.Kod == "21P", () => new SkupinaDPH(s) { Kod = "21P", Text = "Přijaté plnění 21 %", Sazba = 21, DruhSazby = DruhSazbyDPHEnum.Základní_sazba, RadekOdpocet = 40, JeOdpocet = true });
                Dej(s, x => x.Nazev == "Odběratel s.r.o.", () => new Firma(s) { Nazev = "Odběratel s.r.o.", Ico = "12345678", Dic = "CZ12345678" });
                Dej(s, x => x.Nazev == "Dodavatel a.s.", () => new BankovniUcet(s) { Subjekt = new Firma(s) { Nazev = "Dodavatel a.s.", Ico = "87654321", Dic = "CZ87654321", JeDodavatel = true }, Cislo = "1234567890", KodBanky = "0100" }.Subjekt as Firma);
                // The administrators' role may work in every document series (its card's default right to series) and post (Právo účtovat), also as the logged-in role the program holds.
                foreach (var role in s.Query<Role>().ToList().Append(Role.RolePrihlasenehouzivatele))
                {
                    role.VychoziPravoKRadam = RightEnum.All;
                    role.PravoUctovat = true;
                }
                Assert.True(prostor.Save(), prostor.Exception?.Message);
            }
            // The program reads its working year again: this year, as the user picks it in the status bar.
            NastaveniInstalaceCache.Zneplatni(NastaveniInstalaceCache.KlicUcetniRok);
            SupervisorKlasikCore.ProstrediUzivatele.ClearCache();
            using (var prostor = new DatovyProstor<RadaDokladu>())
            {
                var s = prostor.Session;
                var rok = s.Query<UcetniRok>().Single(x => x.Rok == Rok.ToString());
                foreach (var (typ, rada, od) in rady)
                    Dej(s, x => x.Rada == rada, () => new RadaDokladu(s) { Rada = rada, Nazev = rada, Poradi = 1, CisloOd = Rok * 1000 + od, CisloDo = Rok * 1000 + od + 98, UcetniRok = rok, TypDokladu = SupervisorKlasikCore.DejDataInfo(typ, s) });
                Assert.True(prostor.Save(), prostor.Exception?.Message);
            }
        }

        private static ZpusobUhrady Prevodem(Session s) => s.Query<ZpusobUhrady>().First(x => x.Typ == ZpusobUhrady.TypZpusobuUhradyEnum.Převodem);

        /// <summary>An issued invoice of the series to the customer on the 10th of the month, one row per VAT rate (base, rate code); saved by its rules.</summary>
        public static FakturaVystavena Vystav(DatovyProstor prostor, string rada, int mesic, params (decimal zaklad, string dph)[] radky)
        {
            var s = prostor.Session;
            var faktura = Doklad.Poridit<FakturaVystavena>(s.Query<RadaDokladu>().Single(x => x.Rada == rada));
            faktura.Datum = faktura.DUZP = new DateTime(Rok, mesic, 10);
            faktura.Subjekt = s.Query<Firma>().Single(x => x.Nazev == "Odběratel s.r.o.");
            faktura.ZpusobUhrady = Prevodem(s);
            faktura.UcetPohledavky = s.Query<Ucet>().Single(x => x.Kod == "311000");
            faktura.Mena = s.Query<Mena>().First(x => x.Kod == "Kč");
            faktura.KurzMeny = 1;
            foreach (var (zaklad, dph) in radky)
                faktura.Radky.Add(new RadekFakturyVystavene(s) { Text = "Zboží " + dph, Mnozstvi = 1, Cena = zaklad, SkupinaDPH = s.Query<SkupinaDPH>().Single(x => x.Kod == dph), Ucet = s.Query<Ucet>().Single(x => x.Kod == "604000") });
            Assert.True(prostor.Save(), prostor.Exception?.Message);
            return faktura;
        }

        /// <summary>Faktury vystavené from the menu, its list positioned on the invoice of the number, as the arrow keys move it.</summary>
        public static FormKnihaFakturVystavenych Kniha(SpustenyDesktop desktop, long cislo)
        {
            // The user's working year, clicked in the status bar's year chooser, is the invoice's, whatever year an earlier test chose.
            var roky = ((StatusStrip)Najdi(desktop.Program.HlavniOkno, c => c is StatusStrip)).Items.OfType<ToolStripDropDownItem>().Single(x => x.Text != "Pohledy");
            roky.ShowDropDown();
            roky.DropDownItems.OfType<ToolStripMenuItem>().Single(x => x.Text == Rok.ToString()).PerformClick();
            Assert.Equal(Rok.ToString(), roky.Text);
            var kniha = Assert.IsType<FormKnihaFakturVystavenych>(desktop.Otevri("KnihaFakturVystavenych"));
            var tabulka = (DataGridView)Najdi(Application.OpenForms.OfType<AXFormHlavniRibbon>().Last(x => x.ActivatedForm == kniha), c => c is DataGridView);
            var radek = tabulka.Rows.Cast<DataGridViewRow>().Single(r => r.Cells.Cast<DataGridViewCell>().Any(c => c.FormattedValue?.ToString() == cislo.ToString()));
            ((DevExpress.XtraGrid.Views.Base.ColumnView)((DevExpress.XtraGrid.GridControl)tabulka.Parent).MainView).FocusedRowHandle = radek.Index;
            Pumpuj(300);
            return kniha;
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
            faktura.ZpusobUhrady = Prevodem(s);
            faktura.UcetZavazku = s.Query<Ucet>().Single(x => x.Kod == "321000");
            faktura.Mena = s.Query<Mena>().First(x => x.Kod == "Kč");
            faktura.KurzMeny = 1;
            faktura.DatumSplatnosti = splatnost;
            faktura.RadkyDPH.Add(new RadekDPH(s) { SkupinaDPH = s.Query<SkupinaDPH>().Single(x => x.Kod == "21P"), ZakladCM = zaklad, DanOdpocetCM = zaklad * 0.21m });
            faktura.CastkaPredpis = zaklad * 1.21m;
            faktura.Schvaleno = true;
            Assert.True(prostor.Save(), prostor.Exception?.Message);
            return faktura;
        }
    }

    /// <summary>The user's hand on the desktop's forms: what the shared fixture SpustenyDesktop doesn't offer.</summary>
    internal static class Obsluha
    {
        /// <summary>A new record of the type from the list's "Nový" (the list's creation action); the card or document it opens.</summary>
        public static T Novy<T>(AXForm kniha, Type typ) where T : AXForm
        {
            var form = Assert.IsType<T>(ChovaniAplikace.ZalozData(kniha, typ));
            SpustenyDesktop.Pumpuj(300);
            return form;
        }

        /// <summary>The action done on the form once it shows (checked every 100 ms); disposing the timer stops the wait.</summary>
        internal static Timer Az<T>(Func<T> okno, Action<T> akce) where T : Form
        {
            var casovac = new Timer { Interval = 100 };
            casovac.Tick += (s, e) =>
            {
                var o = okno();
                if (o == null) return;
                casovac.Stop();
                akce(o);
            };
            casovac.Start();
            return casovac;
        }

        /// <summary>
        /// The user picks the file in the open or save dialog the program shows (Mono's: Open or Save As, its file name box, Open or Save).
        /// The dialog opens in the folder it last used, or else in the user's desktop folder, which a user's machine has; without
        /// it the dialog stops on its own message box.
        /// </summary>
        public static Timer VyberSoubor(string soubor, string tlacitko)
        {
            System.IO.Directory.CreateDirectory(Environment.GetFolderPath(Environment.SpecialFolder.Desktop, Environment.SpecialFolderOption.DoNotVerify));
            return Az(() => Application.OpenForms.Cast<Form>().FirstOrDefault(x => x.Text.StartsWith(tlacitko)), dialog =>
            {
                Prvky(dialog).OfType<ComboBox>().Where(x => x.GetType() == typeof(ComboBox)).ElementAt(1).Text = soubor;
                Prvky(dialog).OfType<Button>().Single(x => x.Text == tlacitko).PerformClick();
            });
        }

        /// <summary>The user at the dialog form the program opens: does what the test says, then presses the button of the caption.</summary>
        public static Timer Stiskni(string popis, Action<AXForm> predtim = null) => Az(() => Application.OpenForms.OfType<AXFormHlavniRibbon>().FirstOrDefault(x => x.Modal && x.ActivatedForm != null), okno =>
        {
            predtim?.Invoke(okno.ActivatedForm);
            okno.ActivatedForm.Components.OfType<AXButtonDataField>().Single(x => x.Caption == popis).Click();
        });
    }
}
