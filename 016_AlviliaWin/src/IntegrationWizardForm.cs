/*
 * Runs a dialog wizard that adds or updates an integration connection for the current database
 * through the Torravio API. On load it makes sure an API token exists, fetches the available
 * providers into a list, and then loads their icons one at a time. On the credentials page, the
 * Next button checks the fields. Basic, API key and certificate connections are then posted
 * straight to the save endpoint. OAuth2 providers move on to the sign-in page instead: that page
 * registers a pending request under a random state and opens the browser, either through a generic
 * OAuth URL, after a KB user registration, or through a temporary auto-submitting Dotypos form. A
 * one-second timer then polls the verify endpoint with that state until the server reports a
 * result or about 60 seconds pass. Every outcome ends in ZobrazVysledek, which fills the result
 * page and the values the caller reads back: ConnectionGuid, VysledekText and Uspech.
 */
using Torravio.Framework;
using DevExpress.XtraEditors;
using DevExpress.XtraEditors.Controls;
using DevExpress.XtraLayout;
using DevExpress.XtraLayout.Utils;
using DevExpress.XtraWizard;
using Alvilia.Komunikace;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Drawing;
using System.IO;
using System.Net.Http;
using System.Text;
using System.Text.Json;
using System.Threading.Tasks;
using System.Windows.Forms;

namespace Alvilia.Win;

/// <summary>
/// The caller reads ConnectionGuid, VysledekText and Uspech after ShowDialog returns; the Finish
/// button returns OK whether or not the operation succeeded.
/// </summary>
public class IntegrationWizardForm : WinFormKlasik
{
    #region Actual - stav formuláře a dialogu

    /// <summary>
    /// Captured only when Next is pressed on the provider page; later steps read this field, not
    /// the list's current selection.
    /// </summary>
    private ProviderInfo? _selectedProvider;
    /// <summary>
    /// A fresh 32-hex-digit GUID for each sign-in attempt; it is sent when registering the pending
    /// request, used for every poll, and part of the Dotypos temp file name.
    /// </summary>
    private string? _state;
    /// <summary>
    /// Seconds left to wait; set to 60 when a browser sign-in starts and decremented once per 1000
    /// ms timer tick.
    /// </summary>
    private int _timeoutRemaining;
    /// <summary>
    /// When true, timer ticks return at once; it is set by a successful poll and by ZobrazVysledek
    /// on success.
    /// </summary>
    private bool _authFinished;
    private bool _operationSucceeded;
    private string? _vysledekText;
    /// <summary>
    /// Raw bytes of the chosen certificate file; null until a file is read, and reset to null if
    /// reading fails, which makes validation reject the certificate step.
    /// </summary>
    private byte[]? _certificateBytes;
    /// <summary>
    /// Set only by the Dotypos flow; the file it names is deleted when the form closes.
    /// </summary>
    private string? _tempConnectHtmlPath;
    /// <summary>
    /// Set before the first await of SaveConnectionAsync, so a second Next click while a save is in
    /// flight is ignored.
    /// </summary>
    private bool _ukladaniBezi;

    /// <summary>
    /// Nastavte před ShowDialog() pokud chcete přidat nové připojení ke stávajícímu existujícímu.
    /// Po dokončení zde najdete GUID uloženého/aktualizovaného připojení.
    /// </summary>
    public Guid? ConnectionGuid { get; set; }

    #endregion

    #region Constructor

    public IntegrationWizardForm()
    {
        InitializeComponent();
        // Fits the credential layout once before any fields are hidden; NastavCredentialFields
        // fits it again after toggling visibility.
        layoutCredentials.BestFit();
    }

    protected override void OnLoad(EventArgs e)
    {
        base.OnLoad(e);

        // Entering the credentials page refreshes its fields, and entering the sign-in page starts
        // a new attempt; see WizardControl_SelectedPageChanged.
        wizardControl.SelectedPageChanged += WizardControl_SelectedPageChanged;
        // PrihlasANactiAsync is async void, so OnLoad returns while the requests run; the method
        // reports its own errors on lblSluzbaHint.
        PrihlasANactiAsync();
    }

    /// <summary>
    /// Přihlásí se k API (pokud ještě není token) a načte seznam dostupných poskytovatelů.
    /// </summary>
    private async void PrihlasANactiAsync()
    {
        try
        {
            // Sign-in is only attempted when no token is held yet; the same token is later
            // attached by MakeHttpClient.
            if (string.IsNullOrEmpty(Komunikace.API.Token))
            {
                await PrihlasSeNaApiAsync();
            }

            await NactiPoskytovateleAsync();
        }
        catch (Exception exception)
        {
            // NactiPoskytovateleAsync catches its own errors, so this branch mainly reports a
            // failed token request and leaves the list disabled.
            lblSluzbaHint.Text = "Chyba přihlášení: " + exception.Message;
            listSluzby.Enabled = false;
        }
    }

    private static async Task PrihlasSeNaApiAsync()
    {
        await Aplikace.IntegrationHelper.EnsureApiTokenAsync(null);
    }

    #endregion

    #region Zavření formuláře

    protected override void OnFormClosed(FormClosedEventArgs e)
    {
        // Stopping the timer first keeps a late tick from polling or touching controls while the
        // form closes.
        pollTimer.Stop();
        SmazDocasnyConnectSoubor();

        base.OnFormClosed(e);
    }

    /// <summary>Smaže dočasný HTML formulář (pokud existuje).</summary>
    private void SmazDocasnyConnectSoubor()
    {
        // Nothing to do unless the Dotypos flow wrote a file.
        if (string.IsNullOrEmpty(_tempConnectHtmlPath))
        {
            return;
        }

        try
        {
            // Deletion errors are swallowed and the path is cleared anyway, so a second call does
            // nothing.
            if (File.Exists(_tempConnectHtmlPath))
            {
                File.Delete(_tempConnectHtmlPath);
            }
        }
        catch
        {
            // smazání dočasného souboru není kritické
        }

        _tempConnectHtmlPath = null;
    }

    #endregion

    #region NactiPoskytovatele

    private async Task NactiPoskytovateleAsync()
    {
        lblSluzbaHint.Text = "Načítám dostupné poskytovatele...";
        // The list stays disabled while loading; the finally block enables it again even after an
        // error, in which case it is simply empty.
        listSluzby.Enabled = false;

        try
        {
            using var http = MakeHttpClient();
            // TrimEnd keeps a base URL that ends in a slash from producing a doubled slash before
            // the path.
            var endpoint = API.TorravioApiUrl.TrimEnd('/') + "/api/integrations/providers/available";
            using var response = await http.GetAsync(endpoint);
            // The body is read before the status check so that an error message can include the
            // server's text.
            var json = await response.Content.ReadAsStringAsync();

            if (!response.IsSuccessStatusCode)
            {
                throw new HttpRequestException($"Server vrátil chybu {(int)response.StatusCode}: {json}");
            }

            var options = new JsonSerializerOptions { PropertyNameCaseInsensitive = true };
            // A JSON body of null yields an empty list rather than an exception.
            var providers = JsonSerializer.Deserialize<List<ProviderInfo>>(json, options) ?? [];

            // NaplnSeznam sorts the list in place, so the icon loader that follows walks the
            // providers in display order.
            NaplnSeznam(providers);
            lblSluzbaHint.Text = "Vyberte poskytovatele služby:";

            // ikony se načítají postupně až po zobrazení seznamu (progresivně)
            _ = NactiIkonyAsync(providers);
        }
        catch (Exception ex)
        {
            lblSluzbaHint.Text = "Chyba: " + ex.Message;
        }
        finally
        {
            listSluzby.Enabled = true;
        }
    }

    /// <summary>Naplní ImageListBoxControl poskytovateli (bez čekání na ikony).</summary>
    private void NaplnSeznam(List<ProviderInfo> providers)
    {
        // Sorted by category and then by name, ignoring case; string.Compare puts a null category
        // before any text, so providers without one come first.
        providers.Sort((a, b) =>
        {
            var ord = string.Compare(a.Category, b.Category, StringComparison.OrdinalIgnoreCase);
            return ord != 0 ? ord : string.Compare(a.ProviderName, b.ProviderName, StringComparison.OrdinalIgnoreCase);
        });

        listSluzby.Items.Clear();

        foreach (var provider in providers)
        {
            // Each item's value is the ProviderInfo object itself, so icon updates can find it by
            // reference; ImageIndex starts at -1, meaning no image.
            listSluzby.Items.Add(new ImageListBoxItem(provider, provider.ImageIndex));
        }
    }

    /// <summary>Načte ikony jednotlivých poskytovatelů asynchronně a přiřadí je do ImageListu.</summary>
    private async Task NactiIkonyAsync(List<ProviderInfo> providers)
    {
        // A plain client without the bearer header that MakeHttpClient adds.
        using var http = new HttpClient();
        foreach (var provider in providers)
        {
            if (string.IsNullOrWhiteSpace(provider.IconUrl))
            {
                continue;
            }

            try
            {
                // Downloads run one after another, so icons appear progressively; any failure only
                // skips that provider.
                var iconData = await http.GetByteArrayAsync(provider.IconUrl);

                // Decoding and list updates run through Invoke; an exception inside the delegate
                // surfaces here and is swallowed by the catch below.
                Invoke(new Action(() =>
                {
                    using var iconStream = new MemoryStream(iconData);
                    using var loaded = System.Drawing.Image.FromStream(iconStream);
                    // Image.FromStream needs its stream for the image's lifetime, so a Bitmap copy
                    // is kept and the stream and the original image are disposed.
                    var image = new System.Drawing.Bitmap(loaded);
                    imageList.Images.Add(image);
                    // The new image is the last one in the list; for example, with two icons
                    // already added, this provider gets index 2.
                    provider.ImageIndex = imageList.Images.Count - 1;

                    // najdi položku s touto hodnotou a nastav její index přímo
                    foreach (var item in listSluzby.Items)
                    {
                        // Items are matched by reference to the same ProviderInfo instance that
                        // was added in NaplnSeznam.
                        if (item is ImageListBoxItem imageItem && imageItem.Value is ProviderInfo p && p == provider)
                        {
                            imageItem.ImageIndex = provider.ImageIndex;
                            break;
                        }
                    }

                    listSluzby.Refresh();
                }));
            }
            catch
            {
                // ikona je volitelná – při chybě zůstane prázdná
            }
        }
    }

    #endregion

    #region Výběr a navigace wizardem

    private ProviderInfo? SelectedProvider()
    {
        // Returns null when nothing is selected or the item holds something other than a
        // ProviderInfo.
        return (listSluzby.SelectedItem as ImageListBoxItem)?.Value as ProviderInfo;
    }

    private void listSluzby_DoubleClick(object? sender, EventArgs e)
    {
        // A double-click on empty space or with no selection does not advance.
        if (SelectedProvider() != null)
        {
            wizardControl.SetNextPage();
        }
    }

    private void wizardControl_NextClick(object? sender, WizardCommandButtonClickEventArgs e)
    {
        if (wizardControl.SelectedPage == pageSluzba)
        {
            _selectedProvider = SelectedProvider();
            if (_selectedProvider == null)
            {
                // Setting Handled cancels the page change, so the wizard stays on the provider
                // list.
                e.Handled = true;
                XtraMessageBox.Show(
                    "Zvolte poskytovatele ze seznamu.",
                    "Výběr poskytovatele",
                    MessageBoxButtons.OK,
                    MessageBoxIcon.Warning);
            }
        }
        else if (wizardControl.SelectedPage == pageCredentials)
        {
            // On a validation failure the wizard stays on the credentials page and the message
            // names the first missing field.
            if (!ValidateCredentials(out var chyba))
            {
                e.Handled = true;
                XtraMessageBox.Show(
                    chyba,
                    "Chybějící údaje",
                    MessageBoxButtons.OK,
                    MessageBoxIcon.Warning);
                return;
            }

            // Basic/APIKey/Certificate připojení uložíme hned (zůstáváme v tomto kroku = blokujeme
            // přechod do dalšího kroku). OAuth2 jde normálně do kroku s výsledkem.
            var authType = _selectedProvider?.AuthType?.ToLowerInvariant() ?? "";
            // For non-OAuth2 types the wizard never moves to the sign-in page; SaveConnectionAsync
            // jumps straight to the result page when it finishes. The auth type is compared after
            // lowercasing, so "OAuth2" also matches.
            if (authType != "oauth2")
            {
                e.Handled = true;
                if (_ukladaniBezi)
                {
                    return;
                }
                // Not awaited (async void); errors are shown on the result page by the method
                // itself.
                SaveConnectionAsync();
            }
        }
    }

    private void wizardControl_FinishClick(object? sender, System.ComponentModel.CancelEventArgs e)
    {
        // Returns OK regardless of the outcome; callers need to check Uspech.
        DialogResult = DialogResult.OK;
        Close();
    }

    private void wizardControl_CancelClick(object? sender, System.ComponentModel.CancelEventArgs e)
    {
        // Stops any running poll before closing with Cancel.
        pollTimer.Stop();
        DialogResult = DialogResult.Cancel;
        Close();
    }

    /// <summary>Sleduje změnu kroku (pouze stránky pageCredentials a pagePrihlaseni).</summary>
    private void WizardControl_SelectedPageChanged(
        object? sender,
        WizardPageChangedEventArgs e)
    {
        if (e.Page == pageCredentials)
        {
            // Runs each time the page is entered, so picking another provider and coming back
            // updates the fields.
            NastavCredentialFields();
        }
        else if (e.Page == pagePrihlaseni)
        {
            // Arriving on pagePrihlaseni going forward starts the browser sign-in. Going back from
            // the result page returns to the credentials step instead. That page has both AllowBack
            // and AllowNext off, so the result page is reached only through ZobrazVysledek.
            if (e.Direction == Direction.Backward)
            {
                // The redirect is deferred with BeginInvoke so that it applies after the wizard
                // finishes the current page change.
                BeginInvoke(new Action(() => wizardControl.SelectedPage = pageCredentials));
                return;
            }
            // Each forward arrival starts a new attempt with a new state.
            SpustPrihlaseniAsync();
        }
    }

    #endregion

    #region Credential fields

    /// <summary>Nastaví viditelné a aktivní pole podle authType vybraného poskytovatele.</summary>
    private void NastavCredentialFields()
    {
        if (_selectedProvider == null)
        {
            return;
        }

        var authType = _selectedProvider.AuthType?.ToLowerInvariant() ?? "";

        // BeginUpdate and EndUpdate batch the visibility changes into one layout pass; the finally
        // block ensures EndUpdate runs even if an assignment throws.
        layoutCredentials.BeginUpdate();
        try
        {
            // - oauth2: jen info label (vše o přihlášení se zobrazí v kroku 3)
            // - ostatní: label + jen relevantní pole
            lciOAuth2Info.Visibility = authType == "oauth2" ? LayoutVisibility.Always : LayoutVisibility.Never;
            // The field sets are keyed on the lowercased auth type, so "Basic" shows username and
            // password; an unknown type shows only the connection name.
            lciApiKey.Visibility = authType == "apikey" ? LayoutVisibility.Always : LayoutVisibility.Never;
            lciUsername.Visibility = authType == "basic" ? LayoutVisibility.Always : LayoutVisibility.Never;
            lciPassword.Visibility = authType == "basic" ? LayoutVisibility.Always : LayoutVisibility.Never;
            lciCertificate.Visibility = authType == "certificate" ? LayoutVisibility.Always : LayoutVisibility.Never;
            lciCertificateName.Visibility = authType == "certificate" ? LayoutVisibility.Always : LayoutVisibility.Never;
            lciCertificatePassword.Visibility = authType == "certificate" ? LayoutVisibility.Always : LayoutVisibility.Never;

            // Název připojení je vždy viditelný (Customer-friendly label pro uživatele)
            lciConnectionLabel.Visibility = LayoutVisibility.Always;
        }
        finally
        {
            layoutCredentials.EndUpdate();
        }

        // Resize form aby se vešel obsah bez skrolování
        layoutCredentials.BestFit();

        // popis stránky + výchozí obsah lblOAuth2Info
        pageCredentials.DescriptionText = authType switch
        {
            "oauth2" => "Přihlášení proběhne přes webový prohlížeč. Zadejte název propojení.",
            "apikey" => "Zadejte API klíč pro přístup ke službě.",
            "basic" => "Zadejte uživatelské jméno a heslo.",
            "certificate" => "Vyberte certifikát (.pfx / .p12) a zadejte jeho heslo.",
            _ => "Vyplňte požadované přihlašovací údaje."
        };

        // Předvyplň název propojení na název služby
        if (string.IsNullOrWhiteSpace(txtConnectionLabel.Text))
        {
            // Filled only when empty, so a name the user typed survives going back and forward.
            txtConnectionLabel.Text = _selectedProvider.ProviderName;
        }

        if (authType == "oauth2")
        {
            // Use service-specific message if KB OAuth2 will be used
            var isKBService = string.Equals(_selectedProvider.ServiceCode, "kb", StringComparison.OrdinalIgnoreCase);
            lblOAuth2Info.Text = isKBService
                ? "Po kliknutí na Další se otevře přihlášení Komerční banky. Po dokončení autorizace se vraťte zpět do aplikace a wizard propojení dokončí."
                : "Po kliknutí na Další se otevře webový prohlížeč, kde se přihlásíte k účtu \"" + _selectedProvider.ProviderName + "\". Po dokončení přihlášení se vraťte zpět do aplikace.";
        }
    }

    /// <summary>Validace povinných polí před přechodem na další krok.</summary>
    private bool ValidateCredentials(out string? chyba)
    {
        chyba = null;
        // A missing provider or auth type gives an empty string, which needs only the connection
        // name.
        var authType = _selectedProvider?.AuthType?.ToLowerInvariant() ?? "";

        // Název propojení je povinný pro všechny typy
        if (string.IsNullOrWhiteSpace(txtConnectionLabel.Text))
        {
            chyba = "Zadejte název propojení.";
            return false;
        }

        // OAuth2 and unrecognised types fall through with no extra checks; the certificate
        // password is never required.
        switch (authType)
        {
            case "apikey":
                if (string.IsNullOrWhiteSpace(txtApiKey.Text))
                {
                    chyba = "Zadejte API klíč.";
                    return false;
                }
                break;
            case "basic":
                if (string.IsNullOrWhiteSpace(txtUsername.Text))
                {
                    chyba = "Zadejte uživatelské jméno.";
                    return false;
                }
                if (string.IsNullOrWhiteSpace(txtPassword.Text))
                {
                    chyba = "Zadejte heslo.";
                    return false;
                }
                break;
            case "certificate":
                // The certificate check uses the loaded bytes, not the file-name label, so a
                // failed read still counts as missing.
                if (_certificateBytes == null)
                {
                    chyba = "Vyberte soubor certifikátu (.pfx / .p12).";
                    return false;
                }
                break;
        }

        return true;
    }

    private void btnCertificate_Click(object sender, EventArgs e)
    {
        using var dialog = new OpenFileDialog
        {
            Title = "Vyberte certifikát",
            Filter = "Certifikáty (*.pfx;*.p12)|*.pfx;*.p12|Všechny soubory (*.*)|*.*",
            CheckFileExists = true
        };

        // Cancelling the dialog keeps any previously loaded certificate.
        if (dialog.ShowDialog(this) != DialogResult.OK)
        {
            return;
        }

        try
        {
            // The whole file is read into memory; on failure both the bytes and the label are
            // cleared.
            _certificateBytes = File.ReadAllBytes(dialog.FileName);
            lblCertificateName.Text = Path.GetFileName(dialog.FileName);
        }
        catch (Exception ex)
        {
            XtraMessageBox.Show(
                "Nepodařilo se načíst certifikát:\n" + ex.Message,
                "Chyba",
                MessageBoxButtons.OK,
                MessageBoxIcon.Error);
            _certificateBytes = null;
            lblCertificateName.Text = "";
        }
    }

    #endregion

    #region SaveConnection (Basic/APIKey/Certificate)

    /// <summary>
    /// Called from the Next handler and not awaited; every path ends on the result page through
    /// ZobrazVysledek.
    /// </summary>
    private async void SaveConnectionAsync()
    {
        // Set before the first await, which is what makes the re-entry check in
        // wizardControl_NextClick work.
        _ukladaniBezi = true;
        try
        {
            using var http = MakeHttpClient();
            var endpoint = API.TorravioApiUrl.TrimEnd('/') + "/api/integrations/save";
            // Every credential field is sent whatever the auth type, holding whatever text it
            // contains; a null ConnectionGuid is serialized as null.
            var body = new
            {
                serviceCode = _selectedProvider!.ServiceCode,
                databaseName = SupervisorCore.DatabaseName,
                connectionLabel = txtConnectionLabel.Text,
                connectionGuid = ConnectionGuid,
                jsonConfig = _selectedProvider.JsonConfig,

                apiKey = txtApiKey.Text,
                username = txtUsername.Text,
                password = txtPassword.Text,
                certificateData = _certificateBytes,
                certificatePassword = txtCertificatePassword.Text
            };

            // Default serializer options keep the property names exactly as written in the
            // anonymous object, and the byte array becomes a Base64 string.
            var json = JsonSerializer.Serialize(body);
            using var content = new StringContent(json, Encoding.UTF8, "application/json");
            using var response = await http.PostAsync(endpoint, content);
            var responseJson = await response.Content.ReadAsStringAsync();

            // Any non-success status becomes an exception that carries the server's body into the
            // failure message.
            if (!response.IsSuccessStatusCode)
            {
                throw new HttpRequestException($"Server vrátil chybu {(int)response.StatusCode}: {responseJson}");
            }

            ZobrazVysledek("Propojení bylo úspěšně uloženo.", true);
        }
        catch (Exception ex)
        {
            ZobrazVysledek("Chyba při ukládání propojení:\n" + ex.Message, false);
        }
        finally
        {
            // Cleared on both success and failure so a later Next can save again.
            _ukladaniBezi = false;
        }
    }

    #endregion

    #region SpustPrihlaseni

    /// <summary>
    /// Async void, started from the page-change handler; failures before the browser opens also go
    /// to the result page.
    /// </summary>
    private async void SpustPrihlaseniAsync()
    {
        // These guards run before the timer starts, so they only report and return.
        if (_selectedProvider == null)
        {
            ZobrazVysledek("Neni vybran poskytovatel propojeni.", false);
            return;
        }

        if (string.IsNullOrWhiteSpace(txtConnectionLabel.Text))
        {
            ZobrazVysledek("Neni vyplnen nazev propojeni.", false);
            return;
        }

        // Both flags are reset so a new attempt is not short-circuited by the previous one.
        _operationSucceeded = false;
        _authFinished = false;

        lblStav.Text = "Odesílám žádost o přihlášení...";
        // Starts the marquee animation; ZobrazVysledek stops it.
        progressWait.Properties.Stopped = false;
        lblOdpocet.Text = "";

        try
        {
            // The "N" format gives 32 hex digits without hyphens, which can go into a query string
            // and a file name as is.
            _state = Guid.NewGuid().ToString("N");

            // The Dotypos code is matched case-sensitively, while the KB code below ignores case.
            if (_selectedProvider?.ServiceCode == "dotypos")
            {
                await SpustDotyposPrihlaseniAsync();
                return;
            }

            if (_selectedProvider != null && string.Equals(_selectedProvider.ServiceCode, "kb", StringComparison.OrdinalIgnoreCase))
            {
                await SpustKBPrihlaseniAsync();
                return;
            }

            // The server registers the state and returns the authorization parameters; if it sends
            // back its own state, that one goes into the browser URL.
            var pending = await RegistrujPendingRequestAsync(
                _selectedProvider!.ServiceCode,
                SupervisorCore.DatabaseName,
                _state,
                txtConnectionLabel.Text,
                ConnectionGuid);
            var url = await Komunikace.OAuth.GetCodeRequest(
                pending.AuthorizationEndpoint!,
                pending.RedirectUri!,
                pending.ClientId!,
                pending.Scopes,
                pending.State ?? _state,
                null
                );

            lblStav.Text = "Byl otevřen prohlížeč — přihlaste se a vraťte se zpět...";

            // UseShellExecute lets the OS open the URL in the default browser instead of treating
            // it as an executable.
            Process.Start(new ProcessStartInfo(url) { UseShellExecute = true });

            // 60 ticks of 1000 ms give about a minute for the user to finish in the browser.
            _timeoutRemaining = 60;
            _authFinished = false;
            pollTimer.Start();
        }
        catch (Exception ex)
        {
            // Stops a timer left running in case an exception came after it was started.
            pollTimer.Stop();
            ZobrazVysledek("Chyba při spuštění přihlášení:\n" + ex.Message, false);
        }
    }

    /// <summary>
    /// Any exception here propagates to the catch in SpustPrihlaseniAsync.
    /// </summary>
    private async Task SpustKBPrihlaseniAsync()
    {
        lblStav.Text = "Probíhá registrace uživatele u Komerční banky...";
        var userConnectionGuid = await Alvilia.Aplikace.BankaKB.RegisterUserAsync(ConnectionGuid, txtConnectionLabel.Text);
        // The GUID returned by the KB registration replaces ConnectionGuid, so the pending request
        // and the caller both use it.
        ConnectionGuid = userConnectionGuid;

        lblStav.Text = "Registrace dokončena, otevírám přihlášení Komerční banky...";

        var pending = await RegistrujPendingRequestAsync(
            _selectedProvider!.ServiceCode,
            SupervisorCore.DatabaseName,
            _state,
            txtConnectionLabel.Text,
            ConnectionGuid);

        var url = await Komunikace.OAuth.GetCodeRequest(
            pending.AuthorizationEndpoint!,
            pending.RedirectUri!,
            pending.ClientId!,
            pending.Scopes,
            pending.State ?? _state,
            null);

        lblStav.Text = "Byl otevřen prohlížeč, dokončete přihlášení Komerční banky a vraťte se zpět...";

        Process.Start(new ProcessStartInfo(url) { UseShellExecute = true });

        _timeoutRemaining = 60;
        _authFinished = false;
        pollTimer.Start();
    }

    #endregion

    #region Dotypos flow

    /// <summary>
    /// Dotypos (browser flow): API vrátí data přihlašovacího formuláře, z nich se sestaví dočasný HTML soubor,
    /// který se po otevření v prohlížeči automaticky odešle na Dotypos.
    /// </summary>
    private async Task SpustDotyposPrihlaseniAsync()
    {
        // _state was set just before this call in SpustPrihlaseniAsync, which is why the
        // null-forgiving operator holds.
        var connect = await ZaregistrujDotyposConnectAsync(SupervisorCore.DatabaseName, _state!);

        var html = SestavDotyposFormHtml(connect, _selectedProvider!.ProviderName);
        // Including the state in the name gives each attempt its own file, in the form
        // dotypos-connect- followed by 32 hex digits and .html.
        _tempConnectHtmlPath = Path.Combine(
            Path.GetTempPath(),
            "dotypos-connect-" + _state + ".html");
        // UTF-8 without a byte-order mark, matching the page's meta charset.
        File.WriteAllText(_tempConnectHtmlPath, html, new UTF8Encoding(false));

        lblStav.Text = "Byl otevřen prohlížeč — přihlaste se a vraťte se zpět...";
        // Opens the HTML file with the system's default handler for that type; the page then posts
        // itself to Dotypos.
        Process.Start(new ProcessStartInfo(_tempConnectHtmlPath) { UseShellExecute = true });

        _timeoutRemaining = 60;
        _authFinished = false;
        pollTimer.Start();
    }

    /// <summary>GET na /api/integrations/dotypos/connect — API si uloží pending state a vrátí Dotypos form data.</summary>
    private static async Task<DotyposConnectResponse> ZaregistrujDotyposConnectAsync(string databaseName, string state)
    {
        // A missing API URL fails with a clear message instead of producing a malformed address.
        var apiUrl = API.TorravioApiUrl
            ?? throw new InvalidOperationException("API URL není nakonfigurováno (API.TorravioApiUrl je null).");

        using var http = MakeHttpClient();
        var endpoint = $"{apiUrl.TrimEnd('/')}/api/integrations/dotypos/connect" +
                       $"?databaseName={Uri.EscapeDataString(databaseName)}&state={Uri.EscapeDataString(state)}";

        using var response = await http.GetAsync(endpoint);
        var json = await response.Content.ReadAsStringAsync();

        if (!response.IsSuccessStatusCode)
        {
            throw new HttpRequestException($"Server vrátil chybu {(int)response.StatusCode}: {json}");
        }

        var options = new JsonSerializerOptions { PropertyNameCaseInsensitive = true };
        // A JSON body of null is turned into an exception rather than returned.
        return JsonSerializer.Deserialize<DotyposConnectResponse>(json, options)
            ?? throw new InvalidOperationException("Server vrátil prázdnou odpověď.");
    }

    private static string SestavDotyposFormHtml(DotyposConnectResponse connect, string providerName)
    {
        // Method defaults to POST when the server omits it; a missing URL becomes an empty action
        // attribute.
        var method = string.IsNullOrWhiteSpace(connect?.Method) ? "POST" : connect.Method;
        var url = connect?.Url ?? "";
        // Every value from the server is HTML-encoded before it goes into text or an attribute;
        // for example, a quote in a field value becomes &quot; and cannot end the attribute early.
        var providerNameEncoded = System.Net.WebUtility.HtmlEncode(providerName ?? "Dotypos");
        var html = new StringBuilder();
        html.AppendLine("<!DOCTYPE html>");
        html.AppendLine("<html lang=\"cs\"><head>");
        html.AppendLine("<meta charset=\"utf-8\">");
        html.AppendLine($"<title>Přihlášení k {providerNameEncoded}</title>");
        html.AppendLine("<style>body{font-family:sans-serif;padding:2em;color:#555;}</style>");
        html.AppendLine("</head><body>");
        html.AppendLine($"<p>Přesměrování na {providerNameEncoded}…</p>");
        html.Append("<form id=\"f\" method=\"")
            .Append(System.Net.WebUtility.HtmlEncode(method))
            .Append("\" action=\"")
            .Append(System.Net.WebUtility.HtmlEncode(url))
            .AppendLine("\">");
        if (connect?.Fields != null)
        {
            // Each dictionary entry becomes one hidden input, so the browser posts exactly these
            // name and value pairs.
            foreach (var field in connect.Fields)
            {
                html.Append("  <input type=\"hidden\" name=\"")
                    .Append(System.Net.WebUtility.HtmlEncode(field.Key))
                    .Append("\" value=\"")
                    .Append(System.Net.WebUtility.HtmlEncode(field.Value ?? ""))
                    .AppendLine("\">");
            }
        }
        html.AppendLine("</form>");
        // Without JavaScript, the button is linked to the form through form="f" and submits it
        // manually.
        html.AppendLine("<noscript><p>Povolte JavaScript nebo klikněte <button form=\"f\" type=\"submit\">Pokračovat</button>.</p></noscript>");
        // Submits the form as soon as the page loads.
        html.AppendLine("<script>document.getElementById('f').submit();</script>");
        html.AppendLine("</body></html>");
        return html.ToString();
    }

    #endregion

    #region Registrace pending requestu v torravio-api (GET s query params)

    /// <summary>
    /// Zavolá na torravio-api endpoint /api/integrations/oauth/pending — ten si uloží state na serveru
    /// a vrátí zpět authorization parametry pro generický OAuth flow.
    /// </summary>
    private static async Task<RegisterPendingRequestResponse> RegistrujPendingRequestAsync(
        string? serviceCode,
        string? databaseName,
        string? state,
        string? connectionLabel,
        Guid? connectionGuid = null)
    {
        var apiUrl = API.TorravioApiUrl
            ?? throw new InvalidOperationException("API URL není nakonfigurováno (API.TorravioApiUrl je null).");

        using var http = MakeHttpClient();
        // The required values are escaped and must not be null, because Uri.EscapeDataString
        // throws on null; a null label is sent as empty. connectionGuid is sent only when present,
        // in hyphenated D format.
        var endpoint = $"{apiUrl.TrimEnd('/')}/api/integrations/oauth/pending" +
                       $"?serviceCode={Uri.EscapeDataString(serviceCode!)}" +
                       $"&databaseName={Uri.EscapeDataString(databaseName!)}" +
                       $"&state={Uri.EscapeDataString(state!)}" +
                       $"&connectionLabel={Uri.EscapeDataString(connectionLabel ?? "")}" +
                       (connectionGuid.HasValue ? $"&connectionGuid={connectionGuid.Value:D}" : "");

        using var response = await http.GetAsync(endpoint);
        var json = await response.Content.ReadAsStringAsync();

        if (!response.IsSuccessStatusCode)
        {
            throw new HttpRequestException($"Server vrátil chybu {(int)response.StatusCode}: {json}");
        }

        var options = new JsonSerializerOptions { PropertyNameCaseInsensitive = true };
        return JsonSerializer.Deserialize<RegisterPendingRequestResponse>(json, options)
            ?? throw new InvalidOperationException("Server vrátil prázdnou odpověď.");
    }

    #endregion

    #region Polling

    /// <summary>
    /// Runs every 1000 ms while waiting; it returns at once once _authFinished is true.
    /// </summary>
    private void pollTimer_Tick(object? sender, EventArgs e)
    {
        if (_authFinished)
        {
            return;
        }

        // The value is decremented before checking, so starting from 60, polls run on the ticks
        // showing 59 down to 1, and the tick that reaches 0 reports the timeout: 59 polls in about
        // 60 seconds.
        _timeoutRemaining--;
        lblOdpocet.Text = _timeoutRemaining > 0
            ? $"Čekám na dokončení... zbývá {_timeoutRemaining} s"
            : "";

        if (_timeoutRemaining <= 0)
        {
            pollTimer.Stop();
            ZobrazVysledek("Vypršel časový limit (60 s). Zkuste se přihlásit znovu.", false);
            return;
        }

        // The poll is not awaited; if a response takes longer than a second, the next tick can
        // start another poll alongside it.
        _ = PollingKrokAsync();
    }

    private async Task PollingKrokAsync()
    {
        try
        {
            // An unprocessed request means the user has not finished yet, so the timer keeps
            // ticking.
            var verify = await VerifikujPendingRequestAsync(_state!);
            if (!verify.Processed)
            {
                return;
            }

            // A processed but failed request is thrown into the catch below, which stops the timer
            // and shows the server's message.
            if (!verify.IsSuccessful)
            {
                throw new InvalidOperationException(verify.ErrorMessage ?? "OAuth přihlášení selhalo.");
            }

            pollTimer.Stop();
            _authFinished = true;
            // Takes the server's GUID when it sends one and otherwise keeps the existing value.
            ConnectionGuid = verify.ConnectionGuid ?? ConnectionGuid;

            ZobrazVysledek("Přihlášení proběhlo úspěšně.", true);
        }
        catch (Exception ex)
        {
            pollTimer.Stop();
            ZobrazVysledek("Chyba při ověřování výsledku:\n" + ex.Message, false);
        }
    }

    /// <summary>Volá GET /api/integrations/oauth/verify — API si dohledá pending request podle state a vrátí výsledek OAuth flow.</summary>
    private static async Task<PendingStatusResponse> VerifikujPendingRequestAsync(string state)
    {
        var apiUrl = API.TorravioApiUrl
            ?? throw new InvalidOperationException("API URL není nakonfigurováno (API.TorravioApiUrl je null).");

        using var http = MakeHttpClient();
        var databaseName = SupervisorCore.DatabaseName;
        // The database name comes from SupervisorCore, the same value used when the request was
        // registered.
        var endpoint = $"{apiUrl.TrimEnd('/')}/api/integrations/oauth/verify" +
                       $"?databaseName={Uri.EscapeDataString(databaseName!)}&state={Uri.EscapeDataString(state)}" +
                       "&includeDetails=true";

        using var response = await http.GetAsync(endpoint);
        var json = await response.Content.ReadAsStringAsync();

        if (!response.IsSuccessStatusCode)
        {
            throw new HttpRequestException($"Server vrátil chybu {(int)response.StatusCode}: {json}");
        }

        // Case-insensitive matching lets either spelling of the server's property names bind.
        return JsonSerializer.Deserialize<PendingStatusResponse>(json, new JsonSerializerOptions { PropertyNameCaseInsensitive = true })
            ?? throw new InvalidOperationException("Server vrátil prázdný stav OAuth požadavku.");
    }

    #endregion

    #region Helpers

    /// <summary>HttpClient s Bearer JWT tokenem automaticky nastaveným.</summary>
    private static HttpClient MakeHttpClient()
    {
        // A new client per call; every caller disposes it with using.
        var http = new HttpClient();
        // The bearer header is added only when a token exists, so requests made before sign-in go
        // out without authorization.
        if (!string.IsNullOrEmpty(Komunikace.API.Token))
        {
            http.DefaultRequestHeaders.Authorization =
                new System.Net.Http.Headers.AuthenticationHeaderValue("Bearer", Komunikace.API.Token);
        }

        return http;
    }

    /// <summary>
    /// Shared end point of every path: it records the outcome, stops the animation and switches to
    /// the result page.
    /// </summary>
    private void ZobrazVysledek(string text, bool uspech)
    {
        _vysledekText = text;
        _operationSucceeded = uspech;
        // On success this also makes any further timer tick a no-op; on failure, the paths that
        // started the timer stop it themselves before calling here.
        _authFinished = uspech;

        // zastav animaci čekání
        progressWait.Properties.Stopped = true;
        lblStav.Text = uspech ? "Hotovo." : "Přihlášení se nezdařilo.";

        // přejdi na finální krok
        wizardControl.SelectedPage = pageVysledek;

        // The text gets a check mark or cross prefix and a green or red colour.
        lblVysledek.Text = (uspech ? "✔  " : "✘  ") + text;
        lblVysledek.Appearance.ForeColor = uspech ? Color.DarkGreen : Color.DarkRed;

        pageVysledek.Text = uspech ? "Hotovo" : "Selhalo";
    }

    /// <summary>Text výsledku pro volajícího.</summary>
    public string? VysledekText => _vysledekText;

    /// <summary>Zda operace proběhla úspěšně.</summary>
    public bool Uspech => _operationSucceeded;

    #endregion

    #region Designer

    /// <summary>
    /// Owns imageList and pollTimer, which are disposed through Dispose.
    /// </summary>
    private System.ComponentModel.IContainer components;
    private WizardControl wizardControl;
    private WelcomeWizardPage pageSluzba;
    private LabelControl lblSluzbaHint;
    private ImageListBoxControl listSluzby;
    private ImageList imageList;
    private WizardPage pageCredentials;
    private LayoutControl layoutCredentials;
    private LabelControl lblOAuth2Info;
    private TextEdit txtConnectionLabel;
    private TextEdit txtApiKey;
    private TextEdit txtUsername;
    private TextEdit txtPassword;
    private SimpleButton btnCertificate;
    private LabelControl lblCertificateName;
    private TextEdit txtCertificatePassword;
    private LayoutControlGroup layoutCredentialsRoot;
    private LayoutControlItem lciOAuth2Info;
    private LayoutControlItem lciConnectionLabel;
    private LayoutControlItem lciApiKey;
    private LayoutControlItem lciUsername;
    private LayoutControlItem lciPassword;
    private LayoutControlItem lciCertificate;
    private LayoutControlItem lciCertificateName;
    private LayoutControlItem lciCertificatePassword;
    private WizardPage pagePrihlaseni;
    private MarqueeProgressBarControl progressWait;
    private LabelControl lblStav;
    private LabelControl lblOdpocet;
    private CompletionWizardPage pageVysledek;
    private LabelControl lblVysledek;
    /// <summary>
    /// Ticks every 1000 ms once started; the sign-in paths start it and every outcome stops it.
    /// </summary>
    private System.Windows.Forms.Timer pollTimer;

    protected override void Dispose(bool disposing)
    {
        // Disposes the components container only on explicit disposal.
        if (disposing && components != null)
        {
            components.Dispose();
        }

        base.Dispose(disposing);
    }

    /// <summary>
    /// The page order added here (provider, credentials, sign-in, result) sets the Next sequence.
    /// All credential items except the connection name start hidden. The sign-in page blocks both
    /// Back and Next, so it is left only through ZobrazVysledek or Cancel.
    /// </summary>
    private void InitializeComponent()
    {
        components = new System.ComponentModel.Container();
        var resources = new System.ComponentModel.ComponentResourceManager(typeof(IntegrationWizardForm));
        wizardControl = new WizardControl();
        pageSluzba = new WelcomeWizardPage();
        lblSluzbaHint = new LabelControl();
        listSluzby = new ImageListBoxControl();
        imageList = new ImageList(components);
        pageCredentials = new WizardPage();
        layoutCredentials = new LayoutControl();
        lblOAuth2Info = new LabelControl();
        txtConnectionLabel = new TextEdit();
        txtApiKey = new TextEdit();
        txtUsername = new TextEdit();
        txtPassword = new TextEdit();
        btnCertificate = new SimpleButton();
        lblCertificateName = new LabelControl();
        txtCertificatePassword = new TextEdit();
        layoutCredentialsRoot = new LayoutControlGroup();
        lciOAuth2Info = new LayoutControlItem();
        lciConnectionLabel = new LayoutControlItem();
        lciApiKey = new LayoutControlItem();
        lciUsername = new LayoutControlItem();
        lciPassword = new LayoutControlItem();
        lciCertificate = new LayoutControlItem();
        lciCertificateName = new LayoutControlItem();
        lciCertificatePassword = new LayoutControlItem();
        pagePrihlaseni = new WizardPage();
        lblStav = new LabelControl();
        progressWait = new MarqueeProgressBarControl();
        lblOdpocet = new LabelControl();
        pageVysledek = new CompletionWizardPage();
        lblVysledek = new LabelControl();
        pollTimer = new System.Windows.Forms.Timer(components);
        ((System.ComponentModel.ISupportInitialize)wizardControl).BeginInit();
        wizardControl.SuspendLayout();
        pageSluzba.SuspendLayout();
        ((System.ComponentModel.ISupportInitialize)listSluzby).BeginInit();
        pageCredentials.SuspendLayout();
        ((System.ComponentModel.ISupportInitialize)layoutCredentials).BeginInit();
        layoutCredentials.SuspendLayout();
        ((System.ComponentModel.ISupportInitialize)txtConnectionLabel.Properties).BeginInit();
        ((System.ComponentModel.ISupportInitialize)txtApiKey.Properties).BeginInit();
        ((System.ComponentModel.ISupportInitialize)txtUsername.Properties).BeginInit();
        ((System.ComponentModel.ISupportInitialize)txtPassword.Properties).BeginInit();
        ((System.ComponentModel.ISupportInitialize)txtCertificatePassword.Properties).BeginInit();
        ((System.ComponentModel.ISupportInitialize)layoutCredentialsRoot).BeginInit();
        ((System.ComponentModel.ISupportInitialize)lciOAuth2Info).BeginInit();
        ((System.ComponentModel.ISupportInitialize)lciConnectionLabel).BeginInit();
        ((System.ComponentModel.ISupportInitialize)lciApiKey).BeginInit();
        ((System.ComponentModel.ISupportInitialize)lciUsername).BeginInit();
        ((System.ComponentModel.ISupportInitialize)lciPassword).BeginInit();
        ((System.ComponentModel.ISupportInitialize)lciCertificate).BeginInit();
        ((System.ComponentModel.ISupportInitialize)lciCertificateName).BeginInit();
        ((System.ComponentModel.ISupportInitialize)lciCertificatePassword).BeginInit();
        pagePrihlaseni.SuspendLayout();
        ((System.ComponentModel.ISupportInitialize)progressWait.Properties).BeginInit();
        pageVysledek.SuspendLayout();
        SuspendLayout();
        // 
        // wizardControl
        // 
        wizardControl.Controls.Add(pageSluzba);
        wizardControl.Controls.Add(pageCredentials);
        wizardControl.Controls.Add(pagePrihlaseni);
        wizardControl.Controls.Add(pageVysledek);
        wizardControl.Dock = DockStyle.Fill;
        wizardControl.Name = "wizardControl";
        wizardControl.Pages.AddRange(new BaseWizardPage[] { pageSluzba, pageCredentials, pagePrihlaseni, pageVysledek });
        wizardControl.Size = new Size(620, 420);
        wizardControl.CancelClick += wizardControl_CancelClick;
        wizardControl.FinishClick += wizardControl_FinishClick;
        wizardControl.NextClick += wizardControl_NextClick;
        // 
        // pageSluzba
        // 
        pageSluzba.Controls.Add(lblSluzbaHint);
        pageSluzba.Controls.Add(listSluzby);
        pageSluzba.IntroductionText = "";
        pageSluzba.Name = "pageSluzba";
        pageSluzba.Size = new Size(403, 288);
        pageSluzba.Text = "Výběr poskytovatele";
        // 
        // lblSluzbaHint
        // 
        lblSluzbaHint.Location = new Point(12, 8);
        lblSluzbaHint.Name = "lblSluzbaHint";
        lblSluzbaHint.Size = new Size(195, 13);
        lblSluzbaHint.TabIndex = 0;
        lblSluzbaHint.Text = "Vyberte poskytovatele služby:";
        // 
        // listSluzby
        // 
        listSluzby.ImageList = imageList;
        listSluzby.ItemHeight = 36;
        listSluzby.Location = new Point(12, 28);
        listSluzby.Name = "listSluzby";
        listSluzby.Size = new Size(340, 220);
        listSluzby.TabIndex = 1;
        listSluzby.DoubleClick += listSluzby_DoubleClick;
        // 
        // imageList
        // 
        imageList.ColorDepth = ColorDepth.Depth32Bit;
        imageList.ImageSize = new Size(32, 32);
        imageList.TransparentColor = Color.Transparent;
        // 
        // pageCredentials
        // 
        pageCredentials.Controls.Add(layoutCredentials);
        pageCredentials.Name = "pageCredentials";
        pageCredentials.Size = new Size(588, 277);
        pageCredentials.Text = "Přihlašovací údaje";
        // 
        // layoutCredentials
        // 
        layoutCredentials.Controls.Add(lblOAuth2Info);
        layoutCredentials.Controls.Add(txtConnectionLabel);
        layoutCredentials.Controls.Add(txtApiKey);
        layoutCredentials.Controls.Add(txtUsername);
        layoutCredentials.Controls.Add(txtPassword);
        layoutCredentials.Controls.Add(btnCertificate);
        layoutCredentials.Controls.Add(lblCertificateName);
        layoutCredentials.Controls.Add(txtCertificatePassword);
        layoutCredentials.Dock = DockStyle.Fill;
        layoutCredentials.Name = "layoutCredentials";
        layoutCredentials.Root = layoutCredentialsRoot;
        layoutCredentials.Size = new Size(588, 277);
        // 
        // lblOAuth2Info
        // 
        lblOAuth2Info.AutoSizeMode = LabelAutoSizeMode.Vertical;
        lblOAuth2Info.Name = "lblOAuth2Info";
        // 
        // txtConnectionLabel
        // 
        txtConnectionLabel.Name = "txtConnectionLabel";
        // 
        // txtApiKey
        // 
        txtApiKey.Name = "txtApiKey";
        // 
        // txtUsername
        // 
        txtUsername.Name = "txtUsername";
        // 
        // txtPassword
        // 
        txtPassword.Name = "txtPassword";
        // 
        // btnCertificate
        // 
        btnCertificate.Name = "btnCertificate";
        btnCertificate.Text = "Vybrat soubor…";
        btnCertificate.Click += btnCertificate_Click;
        // 
        // lblCertificateName
        // 
        lblCertificateName.Name = "lblCertificateName";
        lblCertificateName.Text = "";
        // 
        // txtCertificatePassword
        // 
        txtCertificatePassword.Name = "txtCertificatePassword";
        // 
        // layoutCredentialsRoot
        // 
        layoutCredentialsRoot.EnableIndentsWithoutBorders = DevExpress.Utils.DefaultBoolean.True;
        layoutCredentialsRoot.GroupBordersVisible = false;
        layoutCredentialsRoot.Items.AddRange(new BaseLayoutItem[] { lciOAuth2Info, lciConnectionLabel, lciApiKey, lciUsername, lciPassword, lciCertificate, lciCertificateName, lciCertificatePassword });
        layoutCredentialsRoot.Name = "layoutCredentialsRoot";
        layoutCredentialsRoot.Size = new Size(588, 277);
        // 
        // lciOAuth2Info
        // 
        lciOAuth2Info.Control = lblOAuth2Info;
        lciOAuth2Info.Name = "lciOAuth2Info";
        lciOAuth2Info.Text = "Informace:";
        lciOAuth2Info.Visibility = LayoutVisibility.Never;
        // 
        // lciConnectionLabel
        // 
        lciConnectionLabel.Control = txtConnectionLabel;
        lciConnectionLabel.Name = "lciConnectionLabel";
        lciConnectionLabel.Text = "Název propojení:";
        lciConnectionLabel.Visibility = LayoutVisibility.Always;
        // 
        // lciApiKey
        // 
        lciApiKey.Control = txtApiKey;
        lciApiKey.Name = "lciApiKey";
        lciApiKey.Text = "API klíč:";
        lciApiKey.Visibility = LayoutVisibility.Never;
        // 
        // lciUsername
        // 
        lciUsername.Control = txtUsername;
        lciUsername.Name = "lciUsername";
        lciUsername.Text = "Uživatelské jméno:";
        lciUsername.Visibility = LayoutVisibility.Never;
        // 
        // lciPassword
        // 
        lciPassword.Control = txtPassword;
        lciPassword.Name = "lciPassword";
        lciPassword.Text = "Heslo:";
        lciPassword.Visibility = LayoutVisibility.Never;
        // 
        // lciCertificate
        // 
        lciCertificate.Control = btnCertificate;
        lciCertificate.Name = "lciCertificate";
        lciCertificate.Text = "Certifikát (.pfx):";
        lciCertificate.Visibility = LayoutVisibility.Never;
        // 
        // lciCertificateName
        // 
        lciCertificateName.Control = lblCertificateName;
        lciCertificateName.Name = "lciCertificateName";
        lciCertificateName.Text = "Vybraný soubor:";
        lciCertificateName.Visibility = LayoutVisibility.Never;
        // 
        // lciCertificatePassword
        // 
        lciCertificatePassword.Control = txtCertificatePassword;
        lciCertificatePassword.Name = "lciCertificatePassword";
        lciCertificatePassword.Text = "Heslo certifikátu:";
        lciCertificatePassword.Visibility = LayoutVisibility.Never;
        // 
        // pagePrihlaseni
        // 
        pagePrihlaseni.AllowBack = false;
        pagePrihlaseni.AllowNext = false;
        pagePrihlaseni.Controls.Add(lblStav);
        pagePrihlaseni.Controls.Add(progressWait);
        pagePrihlaseni.Controls.Add(lblOdpocet);
        pagePrihlaseni.DescriptionText = "Byl otevřen prohlížeč. Po dokončení přihlášení se výsledek zobrazí automaticky.";
        pagePrihlaseni.Name = "pagePrihlaseni";
        pagePrihlaseni.Size = new Size(588, 277);
        pagePrihlaseni.Text = "Probíhá přihlášení";
        // 
        // lblStav
        // 
        lblStav.Appearance.Font = new Font("Tahoma", 9.75f);
        lblStav.Appearance.Options.UseFont = true;
        lblStav.Location = new Point(12, 12);
        lblStav.Name = "lblStav";
        lblStav.Size = new Size(120, 16);
        lblStav.TabIndex = 0;
        lblStav.Text = "Spouštím prohlížeč...";
        // 
        // progressWait
        // 
        progressWait.EditValue = 0;
        progressWait.Location = new Point(12, 40);
        progressWait.Name = "progressWait";
        progressWait.Size = new Size(400, 18);
        progressWait.TabIndex = 1;
        // 
        // lblOdpocet
        // 
        lblOdpocet.Location = new Point(12, 72);
        lblOdpocet.Name = "lblOdpocet";
        lblOdpocet.Size = new Size(0, 13);
        lblOdpocet.TabIndex = 2;
        // 
        // pageVysledek
        // 
        pageVysledek.Controls.Add(lblVysledek);
        pageVysledek.FinishText = "\r\n";
        pageVysledek.Name = "pageVysledek";
        pageVysledek.ProceedText = "";
        pageVysledek.Size = new Size(403, 288);
        pageVysledek.Text = "Výsledek";
        // 
        // lblVysledek
        // 
        lblVysledek.Appearance.Font = new Font("Tahoma", 9.75f);
        lblVysledek.Appearance.Options.UseFont = true;
        lblVysledek.AutoSizeMode = LabelAutoSizeMode.Vertical;
        lblVysledek.Location = new Point(12, 12);
        lblVysledek.Name = "lblVysledek";
        lblVysledek.Size = new Size(380, 0);
        lblVysledek.TabIndex = 0;
        // 
        // pollTimer
        // 
        pollTimer.Interval = 1000;
        pollTimer.Tick += pollTimer_Tick;
        // 
        // IntegrationWizardForm
        // 
        AutoScaleDimensions = new SizeF(96f, 96f);
        ClientSize = new Size(620, 420);
        Controls.Add(wizardControl);
        IconOptions.Icon = (Icon)resources.GetObject("IntegrationWizardForm.IconOptions.Icon");
        Name = "IntegrationWizardForm";
        StartPosition = FormStartPosition.CenterParent;
        Text = "Přidat propojení";
        ((System.ComponentModel.ISupportInitialize)wizardControl).EndInit();
        wizardControl.ResumeLayout(false);
        pageSluzba.ResumeLayout(false);
        pageSluzba.PerformLayout();
        ((System.ComponentModel.ISupportInitialize)listSluzby).EndInit();
        pageCredentials.ResumeLayout(false);
        ((System.ComponentModel.ISupportInitialize)layoutCredentials).EndInit();
        layoutCredentials.ResumeLayout(false);
        ((System.ComponentModel.ISupportInitialize)txtConnectionLabel.Properties).EndInit();
        ((System.ComponentModel.ISupportInitialize)txtApiKey.Properties).EndInit();
        ((System.ComponentModel.ISupportInitialize)txtUsername.Properties).EndInit();
        ((System.ComponentModel.ISupportInitialize)txtPassword.Properties).EndInit();
        ((System.ComponentModel.ISupportInitialize)txtCertificatePassword.Properties).EndInit();
        ((System.ComponentModel.ISupportInitialize)layoutCredentialsRoot).EndInit();
        ((System.ComponentModel.ISupportInitialize)lciOAuth2Info).EndInit();
        ((System.ComponentModel.ISupportInitialize)lciConnectionLabel).EndInit();
        ((System.ComponentModel.ISupportInitialize)lciApiKey).EndInit();
        ((System.ComponentModel.ISupportInitialize)lciUsername).EndInit();
        ((System.ComponentModel.ISupportInitialize)lciPassword).EndInit();
        ((System.ComponentModel.ISupportInitialize)lciCertificate).EndInit();
        ((System.ComponentModel.ISupportInitialize)lciCertificateName).EndInit();
        ((System.ComponentModel.ISupportInitialize)lciCertificatePassword).EndInit();
        pagePrihlaseni.ResumeLayout(false);
        pagePrihlaseni.PerformLayout();
        ((System.ComponentModel.ISupportInitialize)progressWait.Properties).EndInit();
        pageVysledek.ResumeLayout(false);
        ResumeLayout(false);
    }

    #endregion

    #region DTOs

    /// <summary>
    /// Deserialized case-insensitively from the providers endpoint; the same instance serves as the
    /// list item value and is updated when its icon loads.
    /// </summary>
    private sealed class ProviderInfo
    {
        public int Oid { get; set; }
        public string? Guid { get; set; }
        public string? ServiceCode { get; set; }
        public string? ProviderName { get; set; }
        public string? AuthType { get; set; }
        public string? Category { get; set; }
        public string? Description { get; set; }
        public string? IconUrl { get; set; }
        public bool AllowMultiple { get; set; }
        public bool RequiresCertificate { get; set; }

        public string? AuthorizationEndpoint { get; set; }
        public string? RedirectUri { get; set; }
        public string? Scopes { get; set; }
        public string? JsonConfig { get; set; }

        /// <summary>
        /// Falls back to ServiceCode when the provider has no name.
        /// </summary>
        public override string ToString() => ProviderName ?? ServiceCode!;

        /// <summary>
        /// -1 means no image until NactiIkonyAsync assigns an index in imageList.
        /// </summary>
        public int ImageIndex { get; set; } = -1;
    }

    /// <summary>
    /// The authorization parameters the server returns for building the browser URL; State
    /// overrides the client's state when present.
    /// </summary>
    private sealed class RegisterPendingRequestResponse
    {
        public string? AuthorizationEndpoint { get; set; }
        public string? ClientId { get; set; }
        public string? RedirectUri { get; set; }
        public string? Scopes { get; set; }
        public string? State { get; set; }
    }

    /// <summary>
    /// The verify endpoint's answer; Processed is false while the user is still in the browser.
    /// </summary>
    private sealed class PendingStatusResponse
    {
        public bool Processed { get; set; }
        public bool Succeeded { get; set; }
        public bool Success { get; set; }
        public string? ErrorMessage { get; set; }
        public Guid? ConnectionGuid { get; set; }

        /// <summary>
        /// Either success flag counts, so a response that sets Succeeded or Success is accepted.
        /// </summary>
        public bool IsSuccessful => Succeeded || Success;
    }

    /// <summary>
    /// Describes the Dotypos form; Url and Method become the form's action and method, and each
    /// entry in Fields becomes a hidden input.
    /// </summary>
    private sealed class DotyposConnectResponse
    {
        public string? Url { get; set; }
        public string? Method { get; set; }
        public string? ContentType { get; set; }
        public Dictionary<string, string>? Fields { get; set; }
        public string? State { get; set; }
    }
    #endregion

}
