using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Runtime.InteropServices;
using System.Windows.Forms;
using Alvilia.Aplikace;
using Alvilia.Aplikace.Forms;
using Alvilia.Win;
using DevExpress.Xpo.DB;
using Torravio.Framework;
using Torravio.Framework.Application;
using Torravio.Win.Controls;
using Xunit;

namespace Torravio.Tests.Desktop
{
    /// <summary>
    /// The desktop as the try starts it, behind the licence check (no licence record is made): Program.Main's
    /// supervisors and start, a new database with the user typed at the login, the user's login and the program's
    /// steps after it, the main window. The database is created and given its first fill (AktualizujStruktury from data
    /// version 0.0, as for a new database) once per test run; later starts log in to it.
    /// </summary>
    public sealed class SpustenyDesktop : IDisposable
    {
        private sealed class Spusteno : Exception
        {
        }

        /// <summary>The desktop's platform supervisor; its message boxes are noted and answered OK instead of waiting for a click.</summary>
        public class ZaznamHlaseni : SupervisorKlasikWin
        {
            public readonly List<string> Hlaseni = new List<string>();

            protected override SupervisorCore.AXDialogResultEnum ShowDialogMessageInternal(string message, string caption = "",
                SupervisorCore.AXDialogButtons buttons = SupervisorCore.AXDialogButtons.Ok, SupervisorCore.AXDialogIcons? icon = null)
            {
                Hlaseni.Add(message);
                return SupervisorCore.AXDialogResultEnum.OK;
            }

            protected override void ShowExceptionInternal(Exception ex, LogSeverityEnum severity, object data) => Hlaseni.Add(ex.ToString());

            /// <summary>The program's types are read from the desktop's assembly, as for the program's own supervisor.</summary>
            public override IList<Assembly> GetAssemblies() => base.GetAssemblies().Select(x => x == GetType().Assembly ? typeof(SupervisorKlasikWin).Assembly : x).ToList();
        }

        /// <summary>The platform supervisor of the tests' desktop: its login is the try's, behind the licence check.</summary>
        public sealed class Platforma : ZaznamHlaseni
        {
            public AXFormHlavniRibbon HlavniOkno;
            private static readonly HashSet<string> naplnene = new HashSet<string>();
            public string Databaze;

            protected override void ExitInternal()
            {
            }

            /// <summary>What the login and SpustFrameworkUzivateleAsync do once the licence is there, in their order, then the main window.</summary>
            public override void ShowLoginForm()
            {
                var pomocnik = new PomocnikSpousteniSystemu("MS SQL", "", Databaze, null);
                bool naplnena = naplnene.Contains(Databaze);
                if (!naplnena)
                    pomocnik.ZalozDatabazi("admin", "admin");
                pomocnik.SpojSeSDatabaziVRezimu(AutoCreateOption.SchemaAlreadyExists, "admin", "admin");
                Assert.True(SupervisorCore.ApplicationSupervisor.Login("admin", "admin"));
                pomocnik.SpojSeSDatabaziVRezimu(AutoCreateOption.SchemaOnly, "admin", "admin");
                if (!naplnena)
                    PomocnikSpousteniSystemu.AktualizujStruktury(new Version(0, 0), SupervisorCore.ApplicationVersion);
                naplnene.Add(Databaze);
                pomocnik.SpojSeSDatabaziVRezimu(AutoCreateOption.SchemaAlreadyExists, "admin", "admin");
                Serializace.InicializaceSerializaci();
                SupervisorKlasikCore.NactiDataInfos(true);
                VerzeDatovychStruktur.AktualizujSestaveni(new Version(0, 0));
                Serializace.InicializaceSerializaci();
                AplikaceHelper.NactiNastaveniProgramu(true);
                typeof(SupervisorKlasikWin).GetMethod("PredSpustenim", BindingFlags.NonPublic | BindingFlags.Static).Invoke(null, null);
                HlavniOkno = (AXFormHlavniRibbon)GetIAXWinMainForm(true);
                HlavniOkno.Show();
                // The program's message loop would start here; the tests pump it themselves.
                throw new Spusteno();
            }
        }

        private const BindingFlags Staticke = BindingFlags.NonPublic | BindingFlags.Static;
        private readonly FieldInfo started = typeof(SupervisorCore).GetField("started", Staticke);
        private readonly FieldInfo proxy = typeof(SupervisorCore).GetField("proxy", Staticke);
        private readonly FieldInfo typeRead = typeof(SupervisorCore).GetField("TypeReadByReflection", Staticke);
        // The process's system session stays on the database it was first opened on.
        private readonly FieldInfo systemova = typeof(SupervisorKlasikCore).GetField("_SystemovaSession", Staticke);
        // So does the lookups' read session (HledacekInfo.HledacekSession).
        private readonly FieldInfo hledacekSession = typeof(HledacekInfo).GetField("hledacekSession", Staticke);
        private readonly string server = SupervisorCore.ServerName, databaze = SupervisorCore.DatabaseName;
        private readonly SupervisorCore.AXDatabaseTypeEnum typ = SupervisorCore.DatabaseType;
        private readonly bool pooling = SupervisorCore.IsPoolingEnabled;
        private readonly (object, object, object, List<Assembly>, SupervisorCore, SupervisorCore, IAplikaceHelper, object) puvodni;
        public readonly Platforma Program = new Platforma();

        /// <summary>The desktop on the database of that name (tests whose documents' series would be ambiguous beside others' use their own).</summary>
        public SpustenyDesktop(string databaze = "Desktop")
        {
            Program.Databaze = databaze;
            puvodni = (started.GetValue(null), proxy.GetValue(null), typeRead.GetValue(null), SupervisorCore.LoadedAssemblies.ToList(),
                SupervisorCore.ApplicationSupervisor, SupervisorCore.PlatformSuperVisor, AplikaceHelperCore.Implementace, systemova.GetValue(null));
            systemova.SetValue(null, null);
            hledacekSession.SetValue(null, null);
            // An earlier test's logged-in user and role are not in this database.
            SupervisorKlasikCore.ResetProcessUserEnvironment();
            // Nor are the installation settings the process cached from it (e.g. the licence owner's company's key).
            Alvilia.Aplikace.NastaveniInstalaceCache.ZneplatniVse();
            // Mono's WinForms synchronization context sends every continuation to one control, made on the first thread that
            // used WinForms; an earlier test may have left the collection on another thread, so the control is made on this one.
            var marshal = typeof(WindowsFormsSynchronizationContext).GetField("invoke_control", Staticke);
            if (((Control)marshal.GetValue(null)).InvokeRequired)
            {
                var control = new Control();
                control.CreateControl();
                marshal.SetValue(null, control);
            }
            started.SetValue(null, 0);
            proxy.SetValue(null, null);
            typeRead.SetValue(null, null);
            SupervisorCore.UseInMemoryDataStore = true;
            // Program.Main
            SupervisorCore.ApplicationSupervisor = new SupervisorKlasikCore();
            SupervisorCore.PlatformSuperVisor = Program;
            AplikaceHelper.Start();
            Assert.Throws<Spusteno>(() => SupervisorCore.Start());
        }

        /// <summary>Opens a task as the side menu does (AXFormHlavniRibbon.Naviguj) and returns the form it shows.</summary>
        public AXForm Otevri(string uloha)
        {
            var okna = Application.OpenForms.OfType<AXFormHlavniRibbon>().ToList();
            AXFormHlavniRibbon.Naviguj(new IAXNavigationEventArgs { SelectedTask = SupervisorCore.GetTaskByName(uloha) });
            Pumpuj();
            var nove = Application.OpenForms.OfType<AXFormHlavniRibbon>().Except(okna).LastOrDefault();
            return (nove ?? Program.HlavniOkno).ActivatedForm;
        }

        /// <summary>The main window's side menu.</summary>
        public TreeView BocniMenu => (TreeView)Najdi(Program.HlavniOkno, c => c is TreeView && c.Parent is HamburgerMenu);

        public static void Pumpuj(int ms = 1000)
        {
            var konec = DateTime.Now.AddMilliseconds(ms);
            while (DateTime.Now < konec)
            {
                Application.DoEvents();
                System.Threading.Thread.Sleep(20);
            }
        }

        /// <summary>A saved document's "Opravit": the series picker it opens answered with OK, and the card in edit mode.</summary>
        internal void Oprav(FormEditovatelneData karta)
        {
            using (Obsluha.Az(() => Application.OpenForms.OfType<AXVyberCislaDokladuWinForm>().FirstOrDefault(x => x.Visible),
                vyber => Prvky(vyber).OfType<Button>().Single(x => x.Text == "OK").PerformClick()))
            {
                Klikni(karta, "Opravit");
                Pockej(() => karta.StavEditace == TypPraceSDatyEnum.Oprava);
            }
        }

        /// <summary>Messages pumped until the condition holds, at most 30 s; else the program's messages and the listener's requests.</summary>
        internal void Pockej(Func<bool> podminka, Komunikace.LocalHttpServer server = null)
        {
            for (var konec = DateTime.Now.AddSeconds(30); !podminka() && DateTime.Now < konec; System.Threading.Thread.Sleep(50))
                Application.DoEvents();
            Assert.True(podminka(), string.Join("\n", Program.Hlaseni) + " REQ " + string.Join(",", server?.Requests.Select(x => x.PathAndQuery) ?? new string[0]));
        }

        public static Control Najdi(Control c, Func<Control, bool> podminka) =>
            podminka(c) ? c : c.Controls.Cast<Control>().Select(x => Najdi(x, podminka)).FirstOrDefault(x => x != null);

        /// <summary>Whether a row of the list shows each of the values in one of its cells.</summary>
        public static bool ZobrazujeRadek(DataGridView tabulka, params string[] hodnoty) =>
            tabulka.Rows.Cast<DataGridViewRow>().Any(r => hodnoty.All(x => r.Cells.Cast<DataGridViewCell>().Any(c => c.FormattedValue?.ToString() == x)));

        public static IEnumerable<Control> Prvky(Control c) => new[] { c }.Concat(c.Controls.Cast<Control>().SelectMany(Prvky));

        /// <summary>The items of the window's bars, ribbon and menus.</summary>
        public static IEnumerable<ToolStripItem> Polozky(Control okno) => Prvky(okno).OfType<ToolStrip>().SelectMany(x => x.Items.Cast<ToolStripItem>());

        public static IEnumerable<TreeNode> Uzly(TreeNodeCollection uzly) =>
            uzly.Cast<TreeNode>().SelectMany(x => new[] { x }.Concat(Uzly(x.Nodes)));

        /// <summary>A click on the side menu's item.</summary>
        public static void Klikni(TreeView menu, string polozka)
        {
            var uzel = Uzly(menu.Nodes).Single(x => x.Text == polozka);
            typeof(TreeView).GetMethod("OnNodeMouseClick", BindingFlags.NonPublic | BindingFlags.Instance)
                .Invoke(menu, new object[] { new TreeNodeMouseClickEventArgs(uzel, MouseButtons.Left, 1, 0, 0) });
            Pumpuj();
        }

        /// <summary>A click on the row of a lookup's drop-down that shows the text: the mouse makes it the current row and clicks it.</summary>
        public static void Klikni(DevExpress.XtraGrid.Views.Grid.GridView nabidka, string text)
        {
            var mrizka = Prvky(nabidka.GridControl).OfType<DataGridView>().Single();
            int radek = Enumerable.Range(0, nabidka.RowCount).First(x => nabidka.GetRowCellDisplayText(x, "ThisString").Contains(text));
            mrizka.CurrentCell = mrizka.Rows[radek].Cells[mrizka.Columns.Cast<DataGridViewColumn>().Single(x => x.HeaderText == "ThisString").Index];
            typeof(DataGridView).GetMethod("OnCellMouseClick", BindingFlags.NonPublic | BindingFlags.Instance)
                .Invoke(mrizka, new object[] { new DataGridViewCellMouseEventArgs(mrizka.CurrentCell.ColumnIndex, radek, 5, 5, new MouseEventArgs(MouseButtons.Left, 1, 5, 5, 0)) });
            Pumpuj();
        }

        /// <summary>
        /// A click through the context menu of the list's table (its data's actions are there): a right click on the focused
        /// row opens it, then its items are clicked (a sub-menu opened, then its item).
        /// </summary>
        public static void KlikniVTabulce(FormData seznam, params string[] cesta)
        {
            var okno = Application.OpenForms.OfType<AXFormHlavniRibbon>().Last(x => x.ActivatedForm == seznam);
            Aktivuj(okno);
            var tabulka = Prvky(okno).OfType<AXViewerControlWin>().First(x => x.ViewerControl == seznam.Tabulka);
            var mrizka = Prvky(tabulka).OfType<DataGridView>().First();
            KlikniVTabulce(mrizka, ((DevExpress.XtraGrid.Views.Base.ColumnView)((DevExpress.XtraGrid.GridControl)mrizka.Parent).MainView).FocusedRowHandle, cesta);
        }

        public static void KlikniVTabulce(DataGridView mrizka, int radek, params string[] cesta) => KlikniVTabulce(mrizka, (radek, null), cesta);

        /// <summary>A click through the grid's context menu opened by a right click on the row's cell of the column of that caption, else its first cell (down, click, up, as Mono's window sends them).</summary>
        public static void KlikniVTabulce(DataGridView mrizka, (int Radek, string Sloupec) kde, params string[] cesta)
        {
            var bunka = mrizka.GetCellDisplayRectangle(mrizka.Columns.Cast<DataGridViewColumn>().First(x => x.Visible && (kde.Sloupec == null || x.HeaderText == kde.Sloupec)).Index, kde.Radek, false);
            var klik = new MouseEventArgs(MouseButtons.Right, 1, bunka.X + bunka.Width / 2, bunka.Y + bunka.Height / 2, 0);
            foreach (var udalost in new[] { "OnMouseDown", "OnMouseClick", "OnMouseUp" })
                mrizka.GetType().GetMethod(udalost, BindingFlags.NonPublic | BindingFlags.Instance).Invoke(mrizka, new object[] { klik });
            // The shown menu, among the process's tool strips.
            var menu = ((List<WeakReference>)typeof(ToolStripManager).GetField("toolstrips", Staticke).GetValue(null))
                .Select(x => x.Target).OfType<ContextMenuStrip>().Last(x => x.Visible);
            var polozky = menu.Items.Cast<ToolStripItem>();
            foreach (var nazev in cesta.Take(cesta.Length - 1))
            {
                var podmenu = polozky.OfType<ToolStripMenuItem>().First(x => x.Text == nazev && x.HasDropDownItems);
                podmenu.ShowDropDown();
                polozky = podmenu.DropDownItems.Cast<ToolStripItem>();
            }
            polozky.First(x => x.Text == cesta.Last()).PerformClick();
            menu.Close();
            Pumpuj(300);
        }

        /// <summary>
        /// A click through the toolbar of the window that shows the form (the click makes the window the active one, its menu
        /// as the program updates it after the user's input): a menu opened, then its item. A card's window opens small, so
        /// its items may be in the toolbar's overflow.
        /// </summary>
        public static void Klikni(AXForm form, params string[] cesta)
        {
            (form as FormKlasik)?.AktualizujMenu();
            var okno = Application.OpenForms.OfType<AXFormHlavniRibbon>().Last(x => x.ActivatedForm == form);
            Aktivuj(okno);
            var polozky = Polozky(okno).ToList();
            foreach (var nazev in cesta)
            {
                var shodne = polozky.Where(x => x.Text == nazev).ToList();
                var polozka = shodne.FirstOrDefault(x => x.Visible) ?? shodne.Last();
                if (polozka is ToolStripDropDownItem menu && menu.HasDropDownItems && nazev != cesta.Last())
                {
                    menu.ShowDropDown();
                    polozky = menu.DropDownItems.Cast<ToolStripItem>().ToList();
                    menu.HideDropDown();
                }
                else
                    polozka.PerformClick();
            }
            Pumpuj();
        }

        /// <summary>The list's "Nový" on its toolbar; the card opens in a window of its own.</summary>
        public static FormData Nova(AXFormHlavniRibbon okno, string polozka)
        {
            return NoveOkno(() => Klikni(okno.ActivatedForm, polozka));
        }

        /// <summary>The form that a click opens in a window of its own.</summary>
        public static FormData NoveOkno(Action klik)
        {
            var okna = Application.OpenForms.OfType<AXFormHlavniRibbon>().ToList();
            klik();
            return Assert.IsAssignableFrom<FormData>(Application.OpenForms.OfType<AXFormHlavniRibbon>().Except(okna).Single().ActivatedForm);
        }

        /// <summary>Text typed into the card's field (a dialog's by its name) and the field left, as a user does; a read-only field takes none.</summary>
        public static void Napis(AXForm karta, string pole, string text)
        {
            var okno = Application.OpenForms.OfType<AXFormHlavniRibbon>().Last(x => x.ActivatedForm == karta);
            var editor = Prvky(okno).OfType<DevExpress.XtraEditors.BaseEdit>().Select(x => (x, pole: (x as AXTextEdit)?.AXComponent ?? (x as AXHledacekEdit)?.AXComponent))
                .Single(x => (x.pole?.FieldName ?? x.pole?.Name) == pole).x;
            Assert.False(editor.Properties.ReadOnly, pole + " is read-only");
            editor.Focus();
            editor.Text = text;
            // The field left: its Leave (the editor validates itself) and the window's validation of the control the focus leaves.
            typeof(Control).GetMethod("OnLeave", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(editor, new object[] { EventArgs.Empty });
            editor.DoValidate();
            Pumpuj(300);
        }

        /// <summary>The text the card's text field shows.</summary>
        public static string Precti(AXForm karta, string pole) =>
            Prvky(Application.OpenForms.OfType<AXFormHlavniRibbon>().Last(x => x.ActivatedForm == karta)).OfType<AXTextEdit>().Single(x => x.AXComponent?.FieldName == pole).Text;

        /// <summary>
        /// The user's Ctrl+click on the text of the card's field (its jump): the pointer on the text, then the messages the
        /// display sends, the left Control key down, the left button down in the field's box, the key up.
        /// </summary>
        public static void KlikniSCtrl(AXForm karta, string pole)
        {
            var okno = Application.OpenForms.OfType<AXFormHlavniRibbon>().Last(x => x.ActivatedForm == karta);
            var box = Prvky(okno).OfType<AXTextEdit>().Single(x => x.AXComponent?.FieldName == pole).MaskBox;
            Cursor.Position = box.PointToScreen(new System.Drawing.Point(2, box.Height / 2));
            var msg = typeof(Control).Assembly.GetType("System.Windows.Forms.Msg");
            var posli = typeof(Control).Assembly.GetType("System.Windows.Forms.XplatUI").GetMethod("PostMessage", Staticke, null, new[] { typeof(IntPtr), msg, typeof(IntPtr), typeof(IntPtr) }, null);
            // Mono's X11 driver: the left Control key's X key code (37) as the scan code, flagged extended while it is down.
            foreach (var (zprava, w, l) in new[] { (0x0100, 0x11, 0x01250001), (0x0201, 0x09, box.Height / 2 << 16 | 2), (0x0101, 0x11, unchecked((int)0xC0250001)) })
                posli.Invoke(null, new object[] { box.Handle, Enum.ToObject(msg, zprava), (IntPtr)w, (IntPtr)l });
            Pumpuj(300);
        }

        /// <summary>The row showing the text picked in the drop-down of the card's lookup field (its drop-down button, then the row, once it lists rows).</summary>
        public static void Vyber(AXForm karta, string pole, string text)
        {
            var hledacek = Hledacek(karta, pole);
            Prvky(hledacek).OfType<Button>().Single(x => ((DevExpress.XtraEditors.Controls.EditorButton)x.Tag).Kind == DevExpress.XtraEditors.Controls.ButtonPredefines.Combo).PerformClick();
            Pumpuj();
            var nabidka = ((HledacekPopUpControl)hledacek.Properties.PopupControl).Grid;
            for (var konec = DateTime.Now.AddSeconds(30); nabidka.RowCount == 0 && DateTime.Now < konec;)
                Pumpuj(50);
            Klikni(nabidka, text);
        }

        /// <summary>Text typed key by key into the card's lookup field, as a user does; the field and its drop-down's list, which lists what the text finds.</summary>
        public static (AXHledacekEdit Pole, DevExpress.XtraGrid.Views.Grid.GridView Nabidka) NapisDoHledacku(AXForm karta, string pole, string text)
        {
            var hledacek = Hledacek(karta, pole);
            Aktivuj(Application.OpenForms.OfType<AXFormHlavniRibbon>().Last(x => x.ActivatedForm == karta));
            hledacek.Focus();
            Stiskni(text);
            return (hledacek, ((HledacekPopUpControl)hledacek.Properties.PopupControl).Grid);
        }

        /// <summary>The card's lookup field (a dialog's by its name).</summary>
        private static AXHledacekEdit Hledacek(AXForm karta, string pole) =>
            Prvky(Application.OpenForms.OfType<AXFormHlavniRibbon>().Last(x => x.ActivatedForm == karta)).OfType<AXHledacekEdit>().Single(x => (x.AXComponent?.FieldName ?? x.AXComponent?.Name) == pole);

        /// <summary>The view of the card's grid of that field, else of its first grid (the rows).</summary>
        public static DevExpress.XtraGrid.Views.Grid.GridView RadkyKarty(AXForm karta, string pole = null)
        {
            var okno = Application.OpenForms.OfType<AXFormHlavniRibbon>().Last(x => x.ActivatedForm == karta);
            var tabulka = Prvky(okno).OfType<AXViewerControlWin>().First(x => pole == null || x.AXComponent?.FieldName == pole);
            return (DevExpress.XtraGrid.Views.Grid.GridView)Prvky(tabulka).OfType<DevExpress.XtraGrid.GridControl>().Single().MainView;
        }

        /// <summary>The cell of the column of that caption in the focused row of the card's rows grid made current and its editor opened.</summary>
        private static DataGridView Edituj(AXForm karta, string sloupec)
        {
            var radky = RadkyKarty(karta);
            var mrizka = Prvky(radky.GridControl).OfType<DataGridView>().Single();
            mrizka.CurrentCell = mrizka.Rows[radky.FocusedRowHandle].Cells[mrizka.Columns.Cast<DataGridViewColumn>().Single(x => x.HeaderText == sloupec).Index];
            mrizka.BeginEdit(true);
            return mrizka;
        }

        /// <summary>Text typed into the cell of the column of that caption in the focused row of the card's rows grid, and the cell left.</summary>
        public static void NapisDoBunky(AXForm karta, string sloupec, string text)
        {
            var mrizka = Edituj(karta, sloupec);
            mrizka.EditingControl.Text = text;
            mrizka.EndEdit();
        }

        /// <summary>
        /// A row added in the card's rows grid: "Přidat záznam" on its toolbar, then the new row's cells by their columns'
        /// captions, a text typed in and the cell left; in a cell with a lookup the text is typed into its editor and the row
        /// of the drop-down that shows it is picked.
        /// </summary>
        public static void Radek(AXForm karta, params (string Sloupec, string Hodnota)[] bunky)
        {
            Klikni(karta, "Přidat záznam");
            var radky = RadkyKarty(karta);
            foreach (var (sloupec, hodnota) in bunky)
                if (radky.Columns.Any(x => x.Caption == sloupec && x.ColumnEdit is AXRepositoryItemHledacek))
                {
                    Edituj(karta, sloupec);
                    Pumpuj(300); // the editor shown before the user types
                    var hledacek = (AXHledacekEdit)radky.ActiveEditor;
                    hledacek.Pressed = true; // as a key typed sets it
                    hledacek.Text = hodnota;
                    for (var konec = DateTime.Now.AddSeconds(20); !hledacek.IsPopupOpen && DateTime.Now < konec;)
                        Pumpuj(100);
                    var nabidka = ((HledacekPopUpControl)hledacek.Properties.PopupControl).Grid;
                    for (var konec = DateTime.Now.AddSeconds(20); nabidka.RowCount == 0 && DateTime.Now < konec;)
                        Pumpuj(100);
                    Klikni(nabidka, hodnota);
                }
                else
                    NapisDoBunky(karta, sloupec, hodnota);
        }

        /// <summary>The header's "Nastavení": the action is done on the "Podnikové nastavení" dialog it opens, once it shows (the action closes it).</summary>
        public void PodnikoveNastaveni(Action<Form> akce)
        {
            using (Obsluha.Az(() => Application.OpenForms.Cast<Form>().FirstOrDefault(x => x.Text == "Podnikové nastavení" && x.Visible), akce))
                Polozky(Program.HlavniOkno).Single(x => x.Text == "Nastavení").PerformClick();
        }

        [DllImport("libX11")]
        private static extern int XSetInputFocus(IntPtr display, IntPtr window, int revertTo, IntPtr time);

        [DllImport("libX11")]
        private static extern byte XKeysymToKeycode(IntPtr display, IntPtr keysym);

        [DllImport("libX11")]
        private static extern IntPtr XStringToKeysym(string name);

        [DllImport("libX11")]
        private static extern int XFlush(IntPtr display);

        [DllImport("libXtst.so.6")]
        private static extern int XTestFakeKeyEvent(IntPtr display, uint keycode, bool press, UIntPtr delay);

        [DllImport("libXtst.so.6")]
        private static extern int XTestFakeButtonEvent(IntPtr display, uint button, bool press, UIntPtr delay);

        /// <summary>The pointer moved to the point of the control and the left mouse button pressed and released there.</summary>
        public static void KlikniMysi(Control c, System.Drawing.Point bod)
        {
            Cursor.Position = c.PointToScreen(bod);
            XTestFakeButtonEvent(Displej, 1, true, UIntPtr.Zero);
            XTestFakeButtonEvent(Displej, 1, false, UIntPtr.Zero);
            XFlush(Displej);
            Pumpuj(500);
        }

        private static IntPtr Displej => (IntPtr)typeof(Form).Assembly.GetType("System.Windows.Forms.XplatUIX11").GetField("DisplayHandle", BindingFlags.NonPublic | BindingFlags.Static).GetValue(null);

        /// <summary>
        /// The user's click in the window makes it the active one (Form.ActiveForm), as a window manager does; the display
        /// under test has none, and the program shows its dialog forms only over an active window.
        /// </summary>
        public static void Aktivuj(Form okno)
        {
            XSetInputFocus(Displej, okno.Handle, 2, IntPtr.Zero);
        }

        /// <summary>
        /// Keys pressed on the keyboard one by one, into the field that has the focus in the active window: lower-case letters
        /// and digits, and keys by their names in braces, as "{Right}"; the program's loop runs that many ms after each key.
        /// </summary>
        public static void Stiskni(string klavesy, int pauza = 300)
        {
            if (smycka == null)
                Application.AddMessageFilter(smycka = new PredzpracovaniKlaves());
            foreach (System.Text.RegularExpressions.Match m in System.Text.RegularExpressions.Regex.Matches(klavesy, @"\{(\w+)\}|."))
            {
                uint klavesa = XKeysymToKeycode(Displej, XStringToKeysym(m.Groups[1].Success ? m.Groups[1].Value : m.Value));
                XTestFakeKeyEvent(Displej, klavesa, true, UIntPtr.Zero);
                XTestFakeKeyEvent(Displej, klavesa, false, UIntPtr.Zero);
                XFlush(Displej);
                Pumpuj(pauza);
            }
        }

        private static PredzpracovaniKlaves smycka;

        /// <summary>
        /// The program's message loop (Application.Run) gives a key first to the focused control's PreProcessControlMessage,
        /// which hands a dialog key (Enter, Tab, Escape) up its parents, and dispatches it only when none took it; Mono's
        /// Application.DoEvents, which pumps the tests, dispatches it at once. The pressed keys take the loop's way.
        /// </summary>
        private sealed class PredzpracovaniKlaves : IMessageFilter
        {
            public bool PreFilterMessage(ref Message m) => m.Msg >= 0x100 && m.Msg <= 0x106 // WM_KEYDOWN ... WM_SYSDEADCHAR
                && Control.FromHandle(m.HWnd) is Control c && c.PreProcessControlMessage(ref m) == PreProcessControlState.MessageProcessed;
        }

        public void Dispose()
        {
            foreach (var okno in Application.OpenForms.OfType<AXFormHlavniRibbon>().ToList())
                okno.Dispose();
            SupervisorKlasikCore.ResetProcessUserEnvironment();
            Program.ConnectToDatabase(typ, server, databaze, null, null, AutoCreateOption.SchemaAlreadyExists, null);
            systemova.SetValue(null, puvodni.Item8);
            hledacekSession.SetValue(null, null);
            SupervisorCore.IsPoolingEnabled = pooling;
            started.SetValue(null, puvodni.Item1);
            proxy.SetValue(null, puvodni.Item2);
            typeRead.SetValue(null, puvodni.Item3);
            foreach (var sestava in SupervisorCore.LoadedAssemblies.Except(puvodni.Item4).ToList())
                SupervisorCore.LoadedAssemblies.Remove(sestava);
            SupervisorCore.ApplicationSupervisor = puvodni.Item5;
            SupervisorCore.PlatformSuperVisor = puvodni.Item6;
            AplikaceHelperCore.Implementace = puvodni.Item7;
            // The data-model keys are cached for the process; they are read again from the restored database.
            SupervisorKlasikCore.NactiDataInfos(true);
        }
    }
}
