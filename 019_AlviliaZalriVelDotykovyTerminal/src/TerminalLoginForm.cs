/*
 * Provides a full-screen touch login dialog with fields for database, user and password, an
 * on-screen keyboard and a status line. Login resolves the SQL connection details through the
 * launcher API, or reuses a cached configuration, validates it and then either connects through
 * the supplied callback or, when there is none, only stores it as pending for the next start. A
 * shared busy flag and cancellation source lock the input during an attempt and turn a close
 * request into a cancellation. The dialog closes itself once the attempt finishes.
 */
using DevExpress.XtraEditors;
using Alvilia.Win;
using System.Drawing;
using System.Threading;
using System.Threading.Tasks;
using System.Windows.Forms;

namespace Alvilia.ZalriVel.DotykovyTerminal;

internal sealed class TerminalLoginForm : XtraForm
{
    /// <summary>
    /// When null, the form works in save-only mode: it does not connect, and a successful attempt
    /// only stores a pending configuration.
    /// </summary>
    private readonly Func<TorravioStartupArguments, Task<bool>>? connect;
    private readonly TerminalLoginStore store;
    private readonly TextEdit database = new TextEdit(), userName = new TextEdit(), password = new TextEdit();
    private readonly SimpleButton login = new SimpleButton(), cancel = new SimpleButton();
    private readonly Label status = new Label();
    private readonly Klavesnice keyboard = new Klavesnice();
    /// <summary>
    /// Cancelled only when the user closes the form during an attempt; the launcher API call and
    /// the wait for the connect step both observe it.
    /// </summary>
    private readonly CancellationTokenSource cancellation = new CancellationTokenSource();
    /// <summary>
    /// Receives the on-screen keyboard input and is updated whenever a field gains focus.
    /// </summary>
    private TextEdit activeEdit;
    /// <summary>
    /// busy blocks keyboard input and a second attempt; closeRequested records that a close arrived
    /// during an attempt, so the form closes when the attempt finishes.
    /// </summary>
    private bool busy, closeRequested;

    public TorravioStartupArguments? Configuration { get; private set; }

    public TerminalLoginForm(TerminalLoginStore store, TorravioStartupArguments? previous, Func<TorravioStartupArguments, Task<bool>>? connect = null, bool automatic = false)
    {
        this.store = store;
        this.connect = connect;
        Text = "Přihlášení – ZALRIVEL";
        FormBorderStyle = FormBorderStyle.None;
        WindowState = FormWindowState.Maximized;
        StartPosition = FormStartPosition.CenterScreen;
        AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
        Font = new Font("Segoe UI", 20);
        MinimumSize = new Size(800, 600);

        // The rows are, from top to bottom, title, fields, status, keyboard and buttons, at
        // 10/30/10/40/10 percent of the height.
        TableLayoutPanel root = new TableLayoutPanel { Dock = DockStyle.Fill, ColumnCount = 1, RowCount = 5, Padding = new Padding(24) };
        root.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 100));
        root.RowStyles.Add(new RowStyle(SizeType.Percent, 10));
        root.RowStyles.Add(new RowStyle(SizeType.Percent, 30));
        root.RowStyles.Add(new RowStyle(SizeType.Percent, 10));
        root.RowStyles.Add(new RowStyle(SizeType.Percent, 40));
        root.RowStyles.Add(new RowStyle(SizeType.Percent, 10));
        Controls.Add(root);
        root.Controls.Add(new Label { Text = "Přihlášení k TORRAVIO", Dock = DockStyle.Fill, TextAlign = ContentAlignment.MiddleLeft, Font = new Font("Segoe UI", 26, FontStyle.Bold) }, 0, 0);

        TableLayoutPanel grid = new TableLayoutPanel { Dock = DockStyle.Fill, ColumnCount = 2, RowCount = 3 };
        grid.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 22));
        grid.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 78));
        (TextEdit edit, string text)[] rows = { (database, "Databáze"), (userName, "Uživatel"), (password, "Heslo") };
        for (int i = 0; i < rows.Length; i++)
        {
            // Each field row takes a third of the grid height.
            TextEdit edit = rows[i].edit; grid.RowStyles.Add(new RowStyle(SizeType.Percent, 100F / 3));
            grid.Controls.Add(new Label { Text = rows[i].text, Dock = DockStyle.Fill, TextAlign = ContentAlignment.MiddleLeft }, 0, i);
            edit.Name = "login_" + i;
            edit.Dock = DockStyle.Fill;
            edit.Properties.AutoHeight = false;
            edit.Properties.Appearance.Font = Font;
            edit.Properties.Appearance.Options.UseFont = true;
            // edit is declared inside the loop, so each handler captures its own field rather than
            // the last one.
            edit.Enter += (_, _) => activeEdit = edit;
            edit.KeyDown += EditKeyDown;
            grid.Controls.Add(edit, 1, i);
        }
        password.Properties.UseSystemPasswordChar = true;
        // The database and user name are filled in from the previous configuration or the saved
        // settings; the password is always left empty.
        database.Text = previous?.Database ?? Properties.Settings.Default.Databaze;
        userName.Text = previous?.ApplicationUserName ?? Properties.Settings.Default.Uzivatel;
        activeEdit = database;
        root.Controls.Add(grid, 0, 1);
        status.Dock = DockStyle.Fill; status.TextAlign = ContentAlignment.MiddleLeft; status.Font = new Font("Segoe UI", 16);
        status.Text = connect == null ? "Nové údaje se použijí při příštím ručním spuštění aplikace." : "Vyplňte databázi, uživatele a heslo.";
        root.Controls.Add(status, 0, 2);
        keyboard.Dock = DockStyle.Fill;
        keyboard.SetLoginKeyboard(InsertText, KeyboardCommand);
        root.Controls.Add(keyboard, 0, 3);
        TableLayoutPanel actions = new TableLayoutPanel { Dock = DockStyle.Fill, ColumnCount = 2, RowCount = 1 };
        actions.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 50));
        actions.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 50));
        login.Text = connect == null ? "Přihlásit a uložit" : "Přihlásit";
        cancel.Text = connect == null ? "Zpět" : "Ukončit";
        // The buttons cannot take focus, so a tap leaves the caret in the active field.
        foreach (SimpleButton button in new[] { cancel, login }) { button.Dock = DockStyle.Fill; button.Appearance.Font = Font; button.Appearance.Options.UseFont = true; button.AllowFocus = false; }
        actions.Controls.Add(cancel, 0, 0);
        actions.Controls.Add(login, 1, 0);
        root.Controls.Add(actions, 0, 4);
        login.Click += async (_, _) => await AuthenticateAsync();
        cancel.Click += (_, _) => Close();
        // Closing during an attempt is cancelled and turned into a cancellation request;
        // AuthenticateAsync closes the form when it finishes. Any other close without success ends
        // as Cancel, which makes LoginAtStartup return false.
        FormClosing += (_, e) =>
        {
            if (busy && DialogResult != DialogResult.OK)
            {
                e.Cancel = true; closeRequested = true; cancellation.Cancel(); status.Text = "Ukončuji přihlášení…";
            }
            else if (DialogResult != DialogResult.OK) DialogResult = DialogResult.Cancel;
        };
        Shown += async (_, _) =>
        {
            database.Focus();
            // Only an automatic form with a previous configuration logs in as soon as it is shown,
            // skipping the typed fields.
            if (automatic && previous != null) await AuthenticateAsync(previous);
        };
    }

    /// <summary>
    /// The selection is replaced by the text and the caret ends right after it. For "abcd" with
    /// start 1 and length 2, inserting "X" gives "aXd" with the caret at 2.
    /// </summary>
    private void InsertText(string text)
    {
        if (busy) return;
        int start = activeEdit.SelectionStart; int length = activeEdit.SelectionLength;
        activeEdit.Text = activeEdit.Text.Remove(start, length).Insert(start, text);
        activeEdit.Focus(); activeEdit.SelectionStart = start + text.Length; activeEdit.SelectionLength = 0;
    }

    /// <summary>
    /// Backspace without a selection first selects the character before the caret and then deletes
    /// it through InsertText, and does nothing at position 0. Left and Right move the caret,
    /// clamped to 0 and the text length.
    /// </summary>
    private void KeyboardCommand(Keys key)
    {
        if (busy) return;
        var current = activeEdit.SelectionStart;
        if (key == Keys.Back)
        {
            if (activeEdit.SelectionLength == 0 && current > 0) { activeEdit.SelectionStart = current - 1; activeEdit.SelectionLength = 1; }
            InsertText(string.Empty);
        }
        else if (key == (Keys.Control | Keys.A)) activeEdit.SelectAll();
        else if (key == Keys.Left || key == Keys.Right)
        {
            activeEdit.SelectionStart = Math.Clamp(current + (key == Keys.Left ? -1 : 1), 0, activeEdit.Text.Length); activeEdit.SelectionLength = 0;
        }
        else if (key == Keys.Tab || key == Keys.Enter)
        {
            // Tab and Enter move from database to user to password. From password, Tab wraps round
            // to database and Enter triggers login.
            if (activeEdit == database) userName.Focus();
            else if (activeEdit == userName) password.Focus();
            else if (key == Keys.Tab) database.Focus();
            else login.PerformClick();
        }
    }

    private void EditKeyDown(object sender, KeyEventArgs e)
    {
        if (e.KeyCode != Keys.Enter) return;
        // The key is suppressed so the editor does not also handle Enter; it then takes the same
        // path as the on-screen Enter key.
        e.SuppressKeyPress = true;
        KeyboardCommand(Keys.Enter);
    }

    /// <summary>
    /// A cached configuration skips the field check and the launcher API; otherwise the
    /// configuration is built from the typed values.
    /// </summary>
    private async Task AuthenticateAsync(TorravioStartupArguments? cached = null)
    {
        if (busy) return;
        // Only the database and the user are required; an empty password is passed on as it is.
        if (cached == null && (string.IsNullOrWhiteSpace(database.Text) || string.IsNullOrWhiteSpace(userName.Text)))
        {
            status.Text = "Vyplňte databázi a uživatele."; return;
        }
        SetBusy(true);
        try
        {
            TorravioStartupArguments configuration = cached;
            status.Text = cached == null ? "Ověřuji přihlašovací údaje…" : "Přihlašuji se uloženými údaji…";
            // Yielding lets the UI thread repaint the status text before the slow work starts.
            await Task.Yield();
            if (configuration == null)
            {
                using Komunikace.LauncherApiClient api = new Komunikace.LauncherApiClient();
                var startup = await api.ResolveStartupAsync(database.Text.Trim(), userName.Text.Trim(), password.Text, false, cancellation.Token);
                // A blank SqlServer falls back to a fixed default host. A host that contains
                // "database.windows.net", such as "x.database.windows.net", is marked "MS AZURE",
                // and any other host is marked "MS SQL".
                var server = string.IsNullOrWhiteSpace(startup.SqlServer) ? "sqlserver.example" : startup.SqlServer;
                // The database falls back to the typed name when the API returns none.
                configuration = new TorravioStartupArguments { Server = server, Database = startup.SqlDatabase ?? database.Text.Trim(), DatabaseType = server.IndexOf("database.windows.net", StringComparison.OrdinalIgnoreCase) >= 0 ? "MS AZURE" : "MS SQL", ApplicationUserName = userName.Text.Trim(), ApplicationPassword = password.Text, DatabaseUserName = startup.SqlUser, DatabasePassword = startup.SqlPassword, UserLibraryName = startup.LibraryName };
            }
            TerminalLoginStore.Validate(configuration);
            cancellation.Token.ThrowIfCancellationRequested();
            if (connect != null)
            {
                status.Text = "Připojuji databázi…";
                await Task.Yield();
                // Cancellation ends only the wait; the connect task is not given the token.
                if (!await connect(configuration).WaitAsync(cancellation.Token)) throw new InvalidOperationException("Databázové připojení nebylo navázáno.");
            }
            cancellation.Token.ThrowIfCancellationRequested();
            // In save-only mode the configuration is stored as pending, and LoginAtStartup picks
            // it up at the next start. After a real connection it is saved and the pending copy is
            // deleted.
            if (connect == null) store.SavePending(configuration); else { store.Save(configuration); store.DeletePending(); }
            Configuration = configuration;
            DialogResult = DialogResult.OK;
        }
        catch (OperationCanceledException) { status.Text = closeRequested ? "Přihlášení zrušeno." : "Přihlášení vypršelo. Zkuste to znovu."; }
        catch (Exception ex) { if (cached != null) store.DeletePending(); status.Text = cached == null ? "Přihlášení se nezdařilo. " + ex.Message : "Automatické přihlášení se nezdařilo. Přihlaste se znovu. " + ex.Message; }
        finally { SetBusy(false); if (closeRequested || DialogResult == DialogResult.OK) Close(); }
    }

    private void SetBusy(bool value)
    {
        // The cancel button is left enabled so an attempt can always be aborted.
        busy = value; login.Enabled = !value; keyboard.Enabled = !value; database.Enabled = userName.Enabled = password.Enabled = !value;
    }

    protected override void Dispose(bool disposing)
    {
        if (disposing) cancellation.Dispose();
        base.Dispose(disposing);
    }
}
