/*
 * Edits one IntegrationProvider record in a tabbed dialog that works in its own DatovyProstor, so
 * saving or cancelling affects only this form's session. OnLoad first builds the fixed tabs and
 * then copies the provider's properties into them; the save button validates, copies the controls
 * back and calls Save on the data space. The service code decides the rest: when it equals "kb",
 * ignoring case and surrounding spaces, the OAuth 2.0 and API tabs are hidden and the last tab
 * becomes a KB editor that holds a KBJsonConfig with separate production and sandbox settings in
 * memory. Before saving, that config is serialized into JsonConfig and its values are copied back
 * into the flat provider properties. The KB editor can also request a software statement from
 * BankaKB with a client certificate taken from a file or a Windows store.
 */
using System;
using System.Linq;
using System.Windows.Forms;
using System.Security.Cryptography.X509Certificates;
using Torravio.Framework;
using Torravio.Framework.Core;
using Alvilia.Aplikace;
using DevExpress.XtraEditors;
using DevExpress.XtraEditors.Controls;
using DevExpress.XtraLayout;
using DevExpress.XtraTab;

namespace Alvilia.Win
{
    /// <summary>
    /// Modal edit dialog: DialogResult becomes OK only after Save succeeds, and the Storno button
    /// sets Cancel.
    /// </summary>
    public class IntegrationProviderEditForm : WinFormKlasik
    {
        /// <summary>
        /// A data space created for each form instance. _provider lives in it, and both Save and
        /// DropIdentityMap act on it alone. It is disposed together with the form.
        /// </summary>
        private readonly DatovyProstor _dp;
        /// <summary>
        /// The record being edited. It is always an object of _dp and never the instance passed to
        /// the constructor, and it is non-null once the constructor returns.
        /// </summary>
        private readonly IntegrationProvider _provider;

        // UI komponenty
        private TextEdit txtProviderName;
        /// <summary>
        /// Its text, trimmed and compared with "kb" ignoring case, switches the form between the
        /// generic layout and the KB layout.
        /// </summary>
        private TextEdit txtServiceCode;
        private ComboBoxEdit cboAuthType;
        private ComboBoxEdit cboCategory;
        private MemoEdit memoDescription;
        private TextEdit txtIconUrl;
        private CheckEdit chkIsEnabled;
        private CheckEdit chkAllowMultiple;
        private CheckEdit chkRequiresCertificate;
        
        private TextEdit txtClientId;
        private TextEdit txtClientSecret;
        private TextEdit txtAuthorizationEndpoint;
        private TextEdit txtTokenEndpoint;
        private TextEdit txtRedirectUri;
        private TextEdit txtScopes;
        private TextEdit txtGrantTypes;
        private TextEdit txtResponseType;
        private TextEdit txtTokenType;
        private MemoEdit memoSoftwareStatement;
        private SimpleButton btnZiskatSoftwareStatement;
        
        private TextEdit txtApiBaseUrl;
        private MemoEdit txtOAuthApiKey;
        private MemoEdit txtDataApiKey;
        private MemoEdit memoBearerToken;
        
        private MemoEdit memoJsonConfig;
        private ComboBoxEdit cboKbEnvironment;
        private ComboBoxEdit cboKbEditEnvironment;
        private MemoEdit memoKbRegistrationApiKey;
        private MemoEdit memoKbOAuthApiKey;
        private MemoEdit memoKbDataApiKey;
        private TextEdit txtKbAuthorizationUrl;
        private TextEdit txtKbTokenUrl;
        private TextEdit txtKbApiBaseUrl;
        private TextEdit txtKbRedirectUri;
        private TextEdit txtKbScopes;
        private TextEdit txtKbGrantTypes;
        private TextEdit txtKbResponseType;
        private TextEdit txtKbRegistrationUrl;
        private TextEdit txtKbSoftwareId;
        private MemoEdit memoKbSoftwareStatement;
        private SimpleButton btnKbZiskatSoftwareStatement;
        /// <summary>
        /// The KB settings being edited. Each environment's values stay here between switches of
        /// the edited-environment combo. The field is null whenever the KB panel is not built.
        /// </summary>
        private KBJsonConfig kbWorkingConfig;
        /// <summary>
        /// Name of the environment whose values the KB controls show at the moment. The switch
        /// handler needs it to save the outgoing values into the right environment before it loads
        /// the next one.
        /// </summary>
        private string kbEditedEnvironment;
        /// <summary>
        /// True while NactiKbConfig sets the combo texts, so the selection handler does not write
        /// the still-empty controls over a real environment.
        /// </summary>
        private bool kbEnvironmentLoading;

        private System.ComponentModel.IContainer components;
        private System.Windows.Forms.Panel pnlButtons;
        private SimpleButton btnUlozit;
        private SimpleButton btnStorno;
        private XtraTabControl tabControl;
        private XtraTabPage tabZakladni;
        private System.Windows.Forms.Panel panZakladni;
        private XtraTabPage tabOAuth2;
        private System.Windows.Forms.Panel panOAuth2;
        private XtraTabPage tabApi;
        private System.Windows.Forms.Panel panApi;
        private XtraTabPage tabRozsirene;
        private System.Windows.Forms.Panel panRozsirene;
        private XtraTabPage tabVlastniKonfig;
        private System.Windows.Forms.Panel panVlastniKonfig;

        public IntegrationProviderEditForm(IntegrationProvider provider)
        {
            // This creates only the tabs, the empty panels and the two buttons; the editor
            // controls are created later in OnLoad.
            InitializeComponent();

            _dp = new DatovyProstor();

            // A null argument means a new record, which is created directly inside the form's own
            // data space.
            if (provider == null)
            {
                _provider = new IntegrationProvider(_dp);
            }
            else
            {
                // The record is looked up again by Guid so that the edits go to an object tracked
                // by _dp. If the Guid is not found, a fresh provider is created instead, so the
                // caller's instance is never edited.
                _provider = _dp.Query<IntegrationProvider>().FirstOrDefault(p => p.Guid == provider.Guid) ?? new IntegrationProvider(_dp);
            }
        }

        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);
            // The order matters: NastavLayout creates every editor control and NactiData writes
            // into them, so swapping the two calls would dereference null fields.
            NastavLayout();
            NactiData();
        }

        protected override void OnFormClosed(FormClosedEventArgs e)
        {
            base.OnFormClosed(e);
        }
        
        #region Layout Helpers

        /// <summary>
        /// Adds a borderless LayoutControl that fills the given panel and returns its root group
        /// through the out parameter. The Pridej helpers then append items to that root one below
        /// another.
        /// </summary>
        private LayoutControl VytvorLayout(Control tab, out LayoutControlGroup root)
        {
            var lc = new LayoutControl { Dock = DockStyle.Fill };
            root = lc.Root;
            root.GroupBordersVisible = false;
            root.EnableIndentsWithoutBorders = DevExpress.Utils.DefaultBoolean.False;
            tab.Controls.Add(lc);
            return lc;
        }

        /// <summary>
        /// Registers ctrl with the layout control and appends a captioned item to root. The caption
        /// width is fixed at 170 px so that all fields line up. Only a height other than the
        /// default 24 switches to custom size constraints; for example, vyska 60 gives a minimum
        /// size of 200 x 60 for a memo.
        /// </summary>
        private LayoutControlItem PridejPole(LayoutControl lc, LayoutControlGroup root, string caption, Control ctrl, int vyska = 24)
        {
            lc.Controls.Add(ctrl);
            var item = new LayoutControlItem { Control = ctrl, Text = caption, TextSize = new System.Drawing.Size(170, 13) };
            if (vyska != 24)
            {
                item.SizeConstraintsType = DevExpress.XtraLayout.SizeConstraintsType.Custom;
                item.MinSize = new System.Drawing.Size(200, vyska);
            }
            root.Add(item);
            return item;
        }

        /// <summary>
        /// Puts ctrl and a button side by side in a borderless one-row table group. Column 0 takes
        /// 100 percent of the remaining width and column 1 is exactly sirkaTlacitka pixels wide.
        /// For example, with 140 on a row about 600 px wide, the editor gets roughly 460 px.
        /// </summary>
        private void PridejPoleSTlacitkem(LayoutControl lc, LayoutControlGroup root, string caption, Control ctrl, Control button, int vyska = 24, int sirkaTlacitka = 140)
        {
            lc.Controls.Add(ctrl);
            lc.Controls.Add(button);

            var group = new LayoutControlGroup();
            group.GroupBordersVisible = false;
            group.LayoutMode = DevExpress.XtraLayout.Utils.LayoutMode.Table;
            ((LayoutGroup)group).OptionsTableLayoutGroup.ColumnDefinitions.Clear();
            ((LayoutGroup)group).OptionsTableLayoutGroup.RowDefinitions.Clear();
            ((LayoutGroup)group).OptionsTableLayoutGroup.ColumnDefinitions.Add(new DevExpress.XtraLayout.ColumnDefinition
            {
                SizeType = SizeType.Percent,
                Width = 100
            });
            ((LayoutGroup)group).OptionsTableLayoutGroup.ColumnDefinitions.Add(new DevExpress.XtraLayout.ColumnDefinition
            {
                SizeType = SizeType.Absolute,
                Width = sirkaTlacitka
            });
            ((LayoutGroup)group).OptionsTableLayoutGroup.RowDefinitions.Add(new DevExpress.XtraLayout.RowDefinition
            {
                SizeType = SizeType.Percent,
                Height = 100
            });

            var textItem = new LayoutControlItem
            {
                Control = ctrl,
                Text = caption,
                TextSize = new System.Drawing.Size(170, 13)
            };
            textItem.OptionsTableLayoutItem.ColumnIndex = 0;
            textItem.OptionsTableLayoutItem.RowIndex = 0;
            // Same height rule as PridejPole: only a non-default height gets a custom minimum of
            // 200 x vyska.
            if (vyska != 24)
            {
                textItem.SizeConstraintsType = DevExpress.XtraLayout.SizeConstraintsType.Custom;
                textItem.MinSize = new System.Drawing.Size(200, vyska);
            }

            var buttonItem = new LayoutControlItem
            {
                Control = button,
                TextVisible = false,
                MaxSize = new System.Drawing.Size(sirkaTlacitka, 0),
                MinSize = new System.Drawing.Size(sirkaTlacitka, 0),
                SizeConstraintsType = DevExpress.XtraLayout.SizeConstraintsType.Custom
            };
            buttonItem.OptionsTableLayoutItem.ColumnIndex = 1;
            buttonItem.OptionsTableLayoutItem.RowIndex = 0;

            ((LayoutGroup)group).Add(textItem);
            ((LayoutGroup)group).Add(buttonItem);
            // The whole group is appended to root as a single row, below any fields added before
            // it.
            root.Add(group);
        }

        #endregion

        #region NastavLayout

        /// <summary>
        /// Builds the four fixed tabs; the fifth tab is filled later by
        /// AktualizujVlastniKonfiguraci. NastavLayoutZakladni must run before NastavLayoutOAuth2,
        /// because the latter hooks an event on txtServiceCode.
        /// </summary>
        private void NastavLayout()
        {
            NastavLayoutZakladni();
            NastavLayoutOAuth2();
            NastavLayoutApi();
            NastavLayoutRozsirene();
        }

        private void NastavLayoutZakladni()
        {
            var lc = VytvorLayout(panZakladni, out var root);

            txtProviderName = new TextEdit();
            txtServiceCode = new TextEdit();
            cboAuthType = new ComboBoxEdit();
            // The combo lists are fixed and their text editors are disabled, so the user can only
            // pick one of these values.
            cboAuthType.Properties.Items.AddRange(new[] { "oauth2", "apikey", "basic", "certificate" });
            cboAuthType.Properties.TextEditStyle = TextEditStyles.DisableTextEditor;
            cboCategory = new ComboBoxEdit();
            cboCategory.Properties.Items.AddRange(new[] { "bank", "erp", "eshop", "payment", "other" });
            cboCategory.Properties.TextEditStyle = TextEditStyles.DisableTextEditor;
            memoDescription = new MemoEdit();
            txtIconUrl = new TextEdit();
            chkIsEnabled = new CheckEdit { Properties = { Caption = "Aktivní" } };
            chkAllowMultiple = new CheckEdit { Properties = { Caption = "Více propojení" } };
            chkRequiresCertificate = new CheckEdit { Properties = { Caption = "Vyžaduje certifikát" } };

            PridejPole(lc, root, "Název *:", txtProviderName);
            PridejPole(lc, root, "Kód služby *:", txtServiceCode);
            PridejPole(lc, root, "Typ autorizace:", cboAuthType);
            PridejPole(lc, root, "Kategorie:", cboCategory);
            // A height of 60 makes PridejPole give the description memo a custom minimum height.
            PridejPole(lc, root, "Popis:", memoDescription, 60);
            PridejPole(lc, root, "URL ikony:", txtIconUrl);
            PridejPole(lc, root, "", chkIsEnabled);
            PridejPole(lc, root, "", chkAllowMultiple);
            PridejPole(lc, root, "", chkRequiresCertificate);
        }

        private void NastavLayoutOAuth2()
        {
            var lc = VytvorLayout(panOAuth2, out var root);

            txtClientId = new TextEdit();
            txtClientSecret = new TextEdit();
            txtAuthorizationEndpoint = new TextEdit();
            txtTokenEndpoint = new TextEdit();
            txtRedirectUri = new TextEdit();
            txtScopes = new TextEdit();
            txtGrantTypes = new TextEdit();
            txtResponseType = new TextEdit();
            txtTokenType = new TextEdit();
            memoSoftwareStatement = new MemoEdit();
            // Hidden unless the service code is kb. It shares its click handler with the button on
            // the KB tab.
            btnZiskatSoftwareStatement = new SimpleButton { Text = "Ziskat z KB", Width = 140 };
            btnZiskatSoftwareStatement.Click += BtnZiskatSoftwareStatement_Click;
            // Hooked here rather than where txtServiceCode is created, so NastavLayoutZakladni
            // must already have run. From this point on, every change of the code rebuilds the
            // last tab.
            txtServiceCode.EditValueChanged += TxtServiceCode_EditValueChanged;

            PridejPole(lc, root, "Client ID:", txtClientId);
            PridejPole(lc, root, "Client Secret:", txtClientSecret);
            PridejPole(lc, root, "Autorizační endpoint:", txtAuthorizationEndpoint);
            PridejPole(lc, root, "Token endpoint:", txtTokenEndpoint);
            PridejPole(lc, root, "Redirect URI (oddělené čárkou):", txtRedirectUri);
            PridejPole(lc, root, "Scopes:", txtScopes);
            PridejPole(lc, root, "Grant Types:", txtGrantTypes);
            PridejPole(lc, root, "Response Type:", txtResponseType);
            PridejPole(lc, root, "Token Type:", txtTokenType);
            // The software statement memo is 80 px high, with a 140 px fetch button to its right.
            PridejPoleSTlacitkem(lc, root, "Software Statement:", memoSoftwareStatement, btnZiskatSoftwareStatement, 80, 140);
        }

        private void NastavLayoutApi()
        {
            var lc = VytvorLayout(panApi, out var root);

            txtApiBaseUrl = new TextEdit();
            // The keys use memo editors, and UlozData stores them exactly as typed, unlike the
            // single-line fields, which it trims.
            txtOAuthApiKey = new MemoEdit();
            txtDataApiKey = new MemoEdit();
            memoBearerToken = new MemoEdit();

            PridejPole(lc, root, "Bázová URL API:", txtApiBaseUrl);
            PridejPole(lc, root, "OAuth API klíč:", txtOAuthApiKey, 60);
            PridejPole(lc, root, "Datový API klíč:", txtDataApiKey, 60);
            PridejPole(lc, root, "Bearer token:", memoBearerToken, 60);
        }

        private void NastavLayoutRozsirene()
        {
            var hint = new LabelControl
            {
                Text = "Zadejte doplňkové parametry ve formátu JSON.",
                Dock = DockStyle.Top,
                AutoSizeMode = LabelAutoSizeMode.Vertical
            };
            panRozsirene.Controls.Add(hint);

            // Repeats the setup done by VytvorLayout, but by hand, because the hint label is added
            // to the panel first.
            var lc = new LayoutControl { Dock = DockStyle.Fill };
            var root = lc.Root;
            root.GroupBordersVisible = false;
            root.EnableIndentsWithoutBorders = DevExpress.Utils.DefaultBoolean.False;
            panRozsirene.Controls.Add(lc);

            memoJsonConfig = new MemoEdit();
            lc.Controls.Add(memoJsonConfig);
            var item = new LayoutControlItem
            {
                Control = memoJsonConfig,
                Text = "JSON konfigurace:",
                TextSize = new System.Drawing.Size(170, 13),
                SizeConstraintsType = DevExpress.XtraLayout.SizeConstraintsType.Custom,
                MinSize = new System.Drawing.Size(200, 300)
            };
            root.Add(item);
        }

        #endregion

        #region Data

        private void NactiData()
        {
            if (_provider == null)
                return;

            // Each text property is copied into its editor, with null shown as empty text. The
            // check boxes take the boolean properties directly.
            txtProviderName.Text = _provider.ProviderName ?? "";
            txtServiceCode.Text = _provider.ServiceCode ?? "";
            cboAuthType.Text = _provider.AuthType ?? "";
            cboCategory.Text = _provider.Category ?? "";
            memoDescription.Text = _provider.Description ?? "";
            txtIconUrl.Text = _provider.IconUrl ?? "";
            chkIsEnabled.Checked = _provider.IsEnabled;
            chkAllowMultiple.Checked = _provider.AllowMultiple;
            chkRequiresCertificate.Checked = _provider.RequiresCertificate;
            txtClientId.Text = _provider.ClientId ?? "";
            txtClientSecret.Text = _provider.ClientSecret ?? "";
            txtAuthorizationEndpoint.Text = _provider.AuthorizationEndpoint ?? "";
            txtTokenEndpoint.Text = _provider.TokenEndpoint ?? "";
            txtRedirectUri.Text = _provider.RedirectUri ?? "";
            txtScopes.Text = _provider.Scopes ?? "";
            txtGrantTypes.Text = _provider.GrantTypes ?? "";
            txtResponseType.Text = _provider.ResponseType ?? "";
            txtTokenType.Text = _provider.TokenType ?? "";
            memoSoftwareStatement.Text = _provider.SoftwareStatement ?? "";
            txtApiBaseUrl.Text = _provider.ApiBaseUrl ?? "";
            txtOAuthApiKey.Text = _provider.OAuthApiKey ?? "";
            txtDataApiKey.Text = _provider.DataApiKey ?? "";
            memoBearerToken.Text = _provider.BearerToken ?? "";
            memoJsonConfig.Text = _provider.JsonConfig ?? "";
            // Called explicitly so that the button's state and the last tab match the loaded
            // service code, whether or not setting txtServiceCode.Text above raised a change
            // event.
            AktualizujTlacitkoSoftwareStatement();
            // The untrimmed stored code is passed here; AktualizujVlastniKonfiguraci trims it
            // itself.
            AktualizujVlastniKonfiguraci(_provider.ServiceCode);
        }

        private void UlozData()
        {
            // Single-line fields are trimmed. Multi-line ones (description, software statement,
            // API keys, bearer token) are stored as typed.
            _provider.ProviderName = txtProviderName.Text.Trim();
            _provider.ServiceCode = txtServiceCode.Text.Trim();
            _provider.AuthType = cboAuthType.Text.Trim();
            _provider.Category = cboCategory.Text.Trim();
            _provider.Description = memoDescription.Text;
            _provider.IconUrl = txtIconUrl.Text.Trim();
            _provider.IsEnabled = chkIsEnabled.Checked;
            _provider.AllowMultiple = chkAllowMultiple.Checked;
            _provider.RequiresCertificate = chkRequiresCertificate.Checked;
            _provider.ClientId = txtClientId.Text.Trim();
            _provider.ClientSecret = txtClientSecret.Text.Trim();
            _provider.AuthorizationEndpoint = txtAuthorizationEndpoint.Text.Trim();
            _provider.TokenEndpoint = txtTokenEndpoint.Text.Trim();
            _provider.RedirectUri = txtRedirectUri.Text.Trim();
            _provider.Scopes = txtScopes.Text.Trim();
            _provider.GrantTypes = txtGrantTypes.Text.Trim();
            _provider.ResponseType = txtResponseType.Text.Trim();
            _provider.TokenType = txtTokenType.Text.Trim();
            _provider.SoftwareStatement = memoSoftwareStatement.Text;
            _provider.ApiBaseUrl = txtApiBaseUrl.Text.Trim();
            _provider.OAuthApiKey = txtOAuthApiKey.Text;
            _provider.DataApiKey = txtDataApiKey.Text;
            _provider.BearerToken = memoBearerToken.Text;
            
            // Must come after the ServiceCode assignment above, because SerialiizujJsonConfig
            // reads _provider.ServiceCode to choose between the KB editor and the JSON memo.
            _provider.JsonConfig = SerialiizujJsonConfig();

            // For kb the OAuth 2.0 and API tabs are hidden, so these values are replaced by those
            // of the config just serialized. Reading them back through Deserialize makes the flat
            // columns match JsonConfig. Properties not listed here, such as ClientId,
            // ClientSecret, TokenType and BearerToken, keep whatever the hidden controls hold.
            if (string.Equals(_provider.ServiceCode, "kb", StringComparison.OrdinalIgnoreCase))
            {
                var kbConfig = KBJsonConfig.Deserialize(_provider.JsonConfig);
                _provider.AuthorizationEndpoint = kbConfig.AuthorizationUrl;
                _provider.TokenEndpoint = kbConfig.TokenUrl;
                _provider.RedirectUri = kbConfig.RedirectUri;
                _provider.Scopes = kbConfig.Scopes;
                _provider.GrantTypes = kbConfig.GrantTypes;
                _provider.ResponseType = kbConfig.ResponseType;
                _provider.ApiBaseUrl = kbConfig.ApiBaseUrl;
                _provider.OAuthApiKey = kbConfig.OAuthApiKey;
                _provider.DataApiKey = kbConfig.DataApiKey;
                _provider.SoftwareStatement = kbConfig.SoftwareStatement;
            }
        }

        #endregion

        #region Eventy

        /// <summary>
        /// Checks run in this order: name, service code, then the KB rules. Each failure shows a
        /// message, selects the right tab, focuses the control and leaves the form open.
        /// </summary>
        private void btnUlozit_Click(object sender, EventArgs e)
        {
            if (string.IsNullOrWhiteSpace(txtProviderName.Text))
            {
                XtraMessageBox.Show("Pole \"Název\" je povinné.", "Chyba validace", MessageBoxButtons.OK, MessageBoxIcon.Warning);
                tabControl.SelectedTabPage = tabZakladni;
                txtProviderName.Focus();
                return;
            }
            
            if (string.IsNullOrWhiteSpace(txtServiceCode.Text))
            {
                XtraMessageBox.Show("Pole \"Kód služby\" je povinné.", "Chyba validace", MessageBoxButtons.OK, MessageBoxIcon.Warning);
                tabControl.SelectedTabPage = tabZakladni;
                txtServiceCode.Focus();
                return;
            }

            if (!ValidujKbKonfiguraci())
                return;

            // Runs only after every check has passed, so a failed validation leaves _provider
            // untouched. The KB checks have already stored the shown fields into kbWorkingConfig,
            // though.
            UlozData();

            // On failure the form stays open with the edits already copied into _provider, so the
            // user can correct them and save again. The message falls back to a generic text when
            // _dp.Exception is null.
            if (!_dp.Save(true))
            {
                XtraMessageBox.Show("Chyba při ukládání: " + (_dp.Exception?.Message ?? "Neznámá chyba"), "Chyba",
                    MessageBoxButtons.OK, MessageBoxIcon.Error);
                return;
            }

            DialogResult = DialogResult.OK;
            Close();
        }

        /// <summary>
        /// Returns true at once for any service code other than kb. Otherwise it builds the config
        /// from the form and requires the active environment to be production or sandbox. That
        /// environment must then have an OAuth key, data key, authorization URL, token URL, API
        /// base URL, redirect URI, scopes and software statement, checked in this order; only the
        /// first one missing is reported.
        /// </summary>
        private bool ValidujKbKonfiguraci()
        {
            if (!string.Equals(txtServiceCode.Text?.Trim(), "kb", StringComparison.OrdinalIgnoreCase))
                return true;

            var kbConfig = VytvorKbConfigZFormulare();
            // The name is trimmed and compared ignoring case, so " Sandbox " passes, while an
            // empty or null name is rejected.
            var env = kbConfig.Environment?.Trim();
            if (!string.Equals(env, "production", StringComparison.OrdinalIgnoreCase) &&
                !string.Equals(env, "sandbox", StringComparison.OrdinalIgnoreCase))
            {
                return ZobrazKbPovinnePole("Vyberte aktivní prostředí KB.", env, cboKbEnvironment);
            }

            // The active environment is checked, not the one on screen. So with sandbox active and
            // production shown, missing sandbox values still block the save.
            var prostredi = kbConfig.GetEnvironment(env);

            if (string.IsNullOrWhiteSpace(prostredi.OAuthApiKey))
                return ZobrazKbPovinnePole("Vyplňte OAuth API klíč.", env, memoKbOAuthApiKey);

            if (string.IsNullOrWhiteSpace(prostredi.DataApiKey))
                return ZobrazKbPovinnePole("Vyplňte datový API klíč.", env, memoKbDataApiKey);

            if (string.IsNullOrWhiteSpace(prostredi.AuthorizationUrl))
                return ZobrazKbPovinnePole("Vyplňte autorizační URL.", env, txtKbAuthorizationUrl);

            if (string.IsNullOrWhiteSpace(prostredi.TokenUrl))
                return ZobrazKbPovinnePole("Vyplňte token URL.", env, txtKbTokenUrl);

            if (string.IsNullOrWhiteSpace(prostredi.ApiBaseUrl))
                return ZobrazKbPovinnePole("Vyplňte bázovou URL API.", env, txtKbApiBaseUrl);

            if (string.IsNullOrWhiteSpace(prostredi.RedirectUri))
                return ZobrazKbPovinnePole("Vyplňte redirect URI.", env, txtKbRedirectUri);

            if (string.IsNullOrWhiteSpace(prostredi.Scopes))
                return ZobrazKbPovinnePole("Vyplňte scopes.", env, txtKbScopes);

            if (string.IsNullOrWhiteSpace(prostredi.SoftwareStatement))
                return ZobrazKbPovinnePole("Vyplňte nebo vygenerujte software statement.", env, memoKbSoftwareStatement);

            return true;
        }

        /// <summary>
        /// Always returns false, so callers can return its result directly. It selects the KB tab
        /// and, if another environment is being edited, sets the edited-environment combo to the
        /// one being reported. That selection change goes through
        /// CboKbEditEnvironment_SelectedIndexChanged, which saves the shown values before loading
        /// the reported environment.
        /// </summary>
        private bool ZobrazKbPovinnePole(string message, string environment, Control control)
        {
            tabControl.SelectedTabPage = tabVlastniKonfig;
            // An empty environment name, as happens when the active environment is invalid, leaves
            // the edited combo as it is.
            if (!string.IsNullOrWhiteSpace(environment) &&
                !string.Equals(cboKbEditEnvironment?.Text, environment, StringComparison.OrdinalIgnoreCase))
            {
                cboKbEditEnvironment.Text = environment;
            }
            XtraMessageBox.Show(message, "Chyba validace", MessageBoxButtons.OK, MessageBoxIcon.Warning);
            control?.Focus();
            return false;
        }

        /// <summary>
        /// Closes without saving. The identity map of this form's own session is dropped, and
        /// because _dp is private to the form, no other data space is affected.
        /// </summary>
        private void btnStorno_Click(object sender, EventArgs e)
        {
            // Zahodit neuložené změny v session
            try
            {
                _dp?.Session?.DropIdentityMap();
            }
            catch
            {
                // Ignorovat chyby při cleanup
            }
            
            // Cancel is set even if dropping the identity map threw, so the button always closes
            // the form.
            DialogResult = DialogResult.Cancel;
            Close();
        }

        /// <summary>
        /// Runs on every edit of the service code, so each keystroke rebuilds the last tab. The
        /// rebuilt KB editor reads its values from _provider, so KB edits not yet saved are
        /// reloaded. For example, adding a trailing space to "kb" still rebuilds and reloads the
        /// panel.
        /// </summary>
        private void TxtServiceCode_EditValueChanged(object sender, EventArgs e)
        {
            AktualizujTlacitkoSoftwareStatement();
            AktualizujVlastniKonfiguraci(txtServiceCode?.Text?.Trim());
        }

        /// <summary>
        /// Shows and enables the OAuth 2.0 tab's fetch button only when the code is kb. The fetch
        /// handler's finally block also calls this to restore the button after a request.
        /// </summary>
        private void AktualizujTlacitkoSoftwareStatement()
        {
            if (btnZiskatSoftwareStatement == null)
                return;

            var isKb = string.Equals(txtServiceCode?.Text?.Trim(), "kb", StringComparison.OrdinalIgnoreCase);
            btnZiskatSoftwareStatement.Visible = isKb;
            btnZiskatSoftwareStatement.Enabled = isKb;
        }

        /// <summary>
        /// Rebuilds the last tab from scratch. The panel is emptied and every KB field is set to
        /// null before one of the two layouts is created, so null KB fields always mean that no KB
        /// panel is shown.
        /// </summary>
        private void AktualizujVlastniKonfiguraci(string serviceCode)
        {
            panVlastniKonfig.Controls.Clear();
            VymazKbPole();

            var isKb = string.Equals(serviceCode?.Trim(), "kb", StringComparison.OrdinalIgnoreCase);

            // For kb the flat OAuth 2.0 and API tabs are hidden, because UlozData takes most of
            // their values from the KB config.
            tabOAuth2.PageVisible = !isKb;
            tabApi.PageVisible = !isKb;

            // NactiKbConfig must follow NastavLayoutKB, because it writes into the controls that
            // NastavLayoutKB creates.
            if (serviceCode?.Trim().ToLowerInvariant() == "kb")
            {
                tabVlastniKonfig.Text = "Konfigurace KB";
                NastavLayoutKB();
                NactiKbConfig();
                return;
            }

            tabVlastniKonfig.Text = "Vlastní konfigurace";
            NastavLayoutVlastniKonfiguracePrazdny(serviceCode);
        }

        private void NastavLayoutVlastniKonfiguracePrazdny(string serviceCode)
        {
            // With an empty code the hint asks the user for one; with any other code that is not
            // kb, it says that this code has no specific configuration.
            var hint = new LabelControl
            {
                Text = string.IsNullOrWhiteSpace(serviceCode)
                    ? "Zadejte kód služby pro zobrazení specifické konfigurace."
                    : "Pro službu \"" + serviceCode + "\" není k dispozici specifická konfigurace.",
                Dock = DockStyle.Top,
                AutoSizeMode = LabelAutoSizeMode.Vertical
            };
            hint.Appearance.ForeColor = System.Drawing.SystemColors.GrayText;
            panVlastniKonfig.Controls.Add(hint);
        }
        
        /// <summary>
        /// Builds the KB editor. The first combo picks the environment stored as active in the
        /// config. The second picks which environment's values the fields below show and edit, so
        /// one environment can be edited while the other stays active. Starred captions mark the
        /// fields that ValidujKbKonfiguraci requires.
        /// </summary>
        private void NastavLayoutKB()
        {
            var lc = new LayoutControl { Dock = DockStyle.Fill };
            var root = lc.Root;
            root.GroupBordersVisible = false;
            root.EnableIndentsWithoutBorders = DevExpress.Utils.DefaultBoolean.False;
            panVlastniKonfig.Controls.Add(lc);

            cboKbEnvironment = new ComboBoxEdit();
            cboKbEnvironment.Properties.Items.AddRange(new[] { "production", "sandbox" });
            cboKbEnvironment.Properties.TextEditStyle = TextEditStyles.DisableTextEditor;
            cboKbEditEnvironment = new ComboBoxEdit();
            cboKbEditEnvironment.Properties.Items.AddRange(new[] { "production", "sandbox" });
            cboKbEditEnvironment.Properties.TextEditStyle = TextEditStyles.DisableTextEditor;
            // Only the edited-environment combo is hooked. Changing the active combo does not
            // reload the fields; it is read only when the config is built.
            cboKbEditEnvironment.SelectedIndexChanged += CboKbEditEnvironment_SelectedIndexChanged;
            memoKbRegistrationApiKey = new MemoEdit();
            memoKbOAuthApiKey = new MemoEdit();
            memoKbDataApiKey = new MemoEdit();
            txtKbAuthorizationUrl = new TextEdit();
            txtKbTokenUrl = new TextEdit();
            txtKbApiBaseUrl = new TextEdit();
            txtKbRedirectUri = new TextEdit();
            txtKbScopes = new TextEdit();
            txtKbGrantTypes = new TextEdit();
            txtKbResponseType = new TextEdit();
            txtKbRegistrationUrl = new TextEdit();
            txtKbSoftwareId = new TextEdit();
            memoKbSoftwareStatement = new MemoEdit();
            btnKbZiskatSoftwareStatement = new SimpleButton { Text = "Získat statement" };
            // Same handler as the button on the OAuth 2.0 tab.
            btnKbZiskatSoftwareStatement.Click += BtnZiskatSoftwareStatement_Click;

            PridejPole(lc, root, "Aktivní prostředí *:", cboKbEnvironment);
            PridejPole(lc, root, "Upravované prostředí:", cboKbEditEnvironment);
            PridejPole(lc, root, "Registration API klíč:", memoKbRegistrationApiKey, 52);
            PridejPole(lc, root, "OAuth API klíč *:", memoKbOAuthApiKey, 52);
            PridejPole(lc, root, "Datový API klíč *:", memoKbDataApiKey, 52);
            PridejPole(lc, root, "Autorizační URL *:", txtKbAuthorizationUrl);
            PridejPole(lc, root, "Token URL *:", txtKbTokenUrl);
            PridejPole(lc, root, "Bázová URL API *:", txtKbApiBaseUrl);
            PridejPole(lc, root, "Redirect URI *:", txtKbRedirectUri);
            PridejPole(lc, root, "Scopes *:", txtKbScopes);
            PridejPole(lc, root, "Grant Types:", txtKbGrantTypes);
            PridejPole(lc, root, "Response Type:", txtKbResponseType);
            PridejPole(lc, root, "Registrační URL:", txtKbRegistrationUrl);
            PridejPole(lc, root, "Software ID:", txtKbSoftwareId);
            PridejPoleSTlacitkem(lc, root, "Software Statement *:", memoKbSoftwareStatement, btnKbZiskatSoftwareStatement, 80, 140);
        }

        /// <summary>
        /// Starts a fresh working config from the provider's stored data, replacing any earlier
        /// in-memory KB edits. The active environment defaults to production when none is stored,
        /// and the edited environment starts out equal to it.
        /// </summary>
        private void NactiKbConfig()
        {
            if (cboKbEnvironment == null)
                return;

            kbWorkingConfig = KBJsonConfig.FromProvider(_provider);
            // While the guard is set, setting cboKbEditEnvironment.Text cannot save the empty
            // controls into an environment. The finally block clears the guard even if loading
            // throws.
            kbEnvironmentLoading = true;
            try
            {
                cboKbEnvironment.Text = kbWorkingConfig.Environment ?? "production";
                kbEditedEnvironment = cboKbEnvironment.Text;
                cboKbEditEnvironment.Text = kbEditedEnvironment;
                NactiKbProstredi(kbEditedEnvironment);
            }
            finally
            {
                kbEnvironmentLoading = false;
            }
        }

        /// <summary>
        /// Example: with production shown, picking sandbox first writes the shown fields into
        /// production in kbWorkingConfig and then loads sandbox. Nothing reaches _provider until
        /// the form is saved.
        /// </summary>
        private void CboKbEditEnvironment_SelectedIndexChanged(object sender, EventArgs e)
        {
            if (kbEnvironmentLoading || kbWorkingConfig == null)
                return;

            UlozKbProstredi(kbEditedEnvironment);
            kbEditedEnvironment = cboKbEditEnvironment.Text;
            NactiKbProstredi(kbEditedEnvironment);
        }

        /// <summary>
        /// Fills every KB control from one environment of the working config, showing null as empty
        /// text.
        /// </summary>
        private void NactiKbProstredi(string environment)
        {
            var env = kbWorkingConfig.GetEnvironment(environment);
            memoKbRegistrationApiKey.Text = env.RegistrationApiKey ?? "";
            memoKbOAuthApiKey.Text = env.OAuthApiKey ?? "";
            memoKbDataApiKey.Text = env.DataApiKey ?? "";
            txtKbAuthorizationUrl.Text = env.AuthorizationUrl ?? "";
            txtKbTokenUrl.Text = env.TokenUrl ?? "";
            txtKbApiBaseUrl.Text = env.ApiBaseUrl ?? "";
            txtKbRedirectUri.Text = env.RedirectUri ?? "";
            txtKbScopes.Text = env.Scopes ?? "";
            txtKbGrantTypes.Text = env.GrantTypes ?? "";
            txtKbResponseType.Text = env.ResponseType ?? "";
            txtKbRegistrationUrl.Text = env.RegistrationUrl ?? "";
            txtKbSoftwareId.Text = env.SoftwareId ?? "";
            memoKbSoftwareStatement.Text = env.SoftwareStatement ?? "";
        }

        /// <summary>
        /// Writes the KB controls into the named environment of the working config, trimming every
        /// value, including the keys and the statement. It does nothing when there is no working
        /// config or no environment name, so nothing is ever stored under an empty name.
        /// </summary>
        private void UlozKbProstredi(string environment)
        {
            if (kbWorkingConfig == null || string.IsNullOrWhiteSpace(environment))
                return;

            var env = kbWorkingConfig.GetEnvironment(environment);
            env.RegistrationApiKey = memoKbRegistrationApiKey?.Text?.Trim();
            env.OAuthApiKey = memoKbOAuthApiKey?.Text?.Trim();
            env.DataApiKey = memoKbDataApiKey?.Text?.Trim();
            env.AuthorizationUrl = txtKbAuthorizationUrl?.Text?.Trim();
            env.TokenUrl = txtKbTokenUrl?.Text?.Trim();
            env.ApiBaseUrl = txtKbApiBaseUrl?.Text?.Trim();
            env.RedirectUri = txtKbRedirectUri?.Text?.Trim();
            env.Scopes = txtKbScopes?.Text?.Trim();
            env.GrantTypes = txtKbGrantTypes?.Text?.Trim();
            env.ResponseType = txtKbResponseType?.Text?.Trim();
            env.RegistrationUrl = txtKbRegistrationUrl?.Text?.Trim();
            env.SoftwareId = txtKbSoftwareId?.Text?.Trim();
            env.SoftwareStatement = memoKbSoftwareStatement?.Text?.Trim();
        }

        /// <summary>
        /// Clears the references only; the caller has just removed the controls from the panel.
        /// Other code treats cboKbEnvironment == null as meaning that no KB panel exists.
        /// </summary>
        private void VymazKbPole()
        {
            cboKbEnvironment = null;
            cboKbEditEnvironment = null;
            memoKbRegistrationApiKey = null;
            memoKbOAuthApiKey = null;
            memoKbDataApiKey = null;
            txtKbAuthorizationUrl = null;
            txtKbTokenUrl = null;
            txtKbApiBaseUrl = null;
            txtKbRedirectUri = null;
            txtKbScopes = null;
            txtKbGrantTypes = null;
            txtKbResponseType = null;
            txtKbRegistrationUrl = null;
            txtKbSoftwareId = null;
            memoKbSoftwareStatement = null;
            btnKbZiskatSoftwareStatement = null;
            kbWorkingConfig = null;
            kbEditedEnvironment = null;
        }

        /// <summary>
        /// For kb, once the KB panel exists the JSON memo is ignored and the working config is
        /// serialized instead; if the panel was never built, the memo text is kept as it is. Any
        /// other code stores the memo text unchanged.
        /// </summary>
        private string SerialiizujJsonConfig()
        {
            if (_provider.ServiceCode?.Trim().ToLowerInvariant() == "kb")
            {
                if (cboKbEnvironment == null)
                    return memoJsonConfig.Text;

                return VytvorKbConfigZFormulare().Serialize();
            }

            return memoJsonConfig.Text;
        }

        /// <summary>
        /// Returns the shared working config itself, not a copy, after storing the shown
        /// environment's fields and setting its active environment from the first combo. Callers
        /// that change the result therefore change what save will serialize. The config is created
        /// from _provider if none exists yet.
        /// </summary>
        private KBJsonConfig VytvorKbConfigZFormulare()
        {
            if (kbWorkingConfig == null)
                kbWorkingConfig = KBJsonConfig.FromProvider(_provider);

            UlozKbProstredi(kbEditedEnvironment);
            // When the combo is absent, Environment becomes null, which ValidujKbKonfiguraci then
            // rejects.
            kbWorkingConfig.Environment = cboKbEnvironment?.Text?.Trim();
            return kbWorkingConfig;
        }

        /// <summary>
        /// An async void event handler, so every failure, including those from the KB request, is
        /// caught here. The finally block restores the button and hides the wait window on every
        /// exit path, early returns included.
        /// </summary>
        private async void BtnZiskatSoftwareStatement_Click(object sender, EventArgs e)
        {
            try
            {
                if (!string.Equals(txtServiceCode.Text?.Trim(), "kb", StringComparison.OrdinalIgnoreCase))
                {
                    XtraMessageBox.Show("Software statement lze ziskat jen pro KB provider.", "KB", MessageBoxButtons.OK, MessageBoxIcon.Warning);
                    return;
                }

                var kbConfig = VytvorKbConfigZFormulare();
                // The serialize-and-deserialize round trip gives a separate copy whose Environment
                // can be set to the edited environment without changing the active one in
                // kbWorkingConfig. Example: with production active and sandbox shown, the
                // statement is requested with the sandbox settings while production stays active.
                var kbConfigCopy = KBJsonConfig.Deserialize(kbConfig.Serialize());
                kbConfigCopy.Environment = cboKbEditEnvironment?.Text?.Trim();
                // The copy is checked in this order: registration API key, environment name,
                // redirect URI, software ID. Each failure selects the KB tab and focuses the
                // matching control.
                if (string.IsNullOrWhiteSpace(kbConfigCopy.RegistrationApiKey))
                {
                    XtraMessageBox.Show("Vyplnte Registration API klic v konfiguraci KB.", "KB", MessageBoxButtons.OK, MessageBoxIcon.Warning);
                    tabControl.SelectedTabPage = tabVlastniKonfig;
                    memoKbRegistrationApiKey?.Focus();
                    return;
                }

                if (string.IsNullOrWhiteSpace(kbConfigCopy.Environment) ||
                    (!string.Equals(kbConfigCopy.Environment, "production", StringComparison.OrdinalIgnoreCase) &&
                     !string.Equals(kbConfigCopy.Environment, "sandbox", StringComparison.OrdinalIgnoreCase)))
                {
                    XtraMessageBox.Show("Vyberte prostredi KB (production nebo sandbox).", "KB", MessageBoxButtons.OK, MessageBoxIcon.Warning);
                    tabControl.SelectedTabPage = tabVlastniKonfig;
                    cboKbEnvironment?.Focus();
                    return;
                }

                if (string.IsNullOrWhiteSpace(kbConfigCopy.RedirectUri))
                {
                    XtraMessageBox.Show("Vyplnte Redirect URI v konfiguraci KB.", "KB", MessageBoxButtons.OK, MessageBoxIcon.Warning);
                    tabControl.SelectedTabPage = tabVlastniKonfig;
                    txtKbRedirectUri?.Focus();
                    return;
                }

                if (string.IsNullOrWhiteSpace(kbConfigCopy.SoftwareId))
                {
                    XtraMessageBox.Show("Vyplnte Software ID v konfiguraci KB.", "KB", MessageBoxButtons.OK, MessageBoxIcon.Warning);
                    tabControl.SelectedTabPage = tabVlastniKonfig;
                    txtKbSoftwareId?.Focus();
                    return;
                }

                // The using declaration disposes the certificate when the handler ends, after the
                // await has completed. A null result means the user cancelled, and the handler
                // returns without a message.
                using var cert = VyberCertifikatProKB();
                if (cert == null)
                    return;

                // During the request only the OAuth 2.0 tab's button is disabled; the wait window
                // stays up until the finally block runs.
                btnZiskatSoftwareStatement.Enabled = false;
                SupervisorCore.ShowWaitWindow("Ziskavam software statement z KB");

                var softwareStatement = await BankaKB.GenerateSoftwareStatement(
                    kbConfigCopy,
                    cert);

                // The result goes into both memo editors and into the edited environment of the
                // working config. _provider.SoftwareStatement is set directly only when that
                // environment is also the active one, which is the same value UlozData copies
                // later.
                memoSoftwareStatement.Text = softwareStatement;
                memoKbSoftwareStatement.Text = softwareStatement;
                kbConfig.GetEnvironment(kbConfigCopy.Environment).SoftwareStatement = softwareStatement;
                if (string.Equals(kbConfig.Environment, kbConfigCopy.Environment, StringComparison.OrdinalIgnoreCase))
                    _provider.SoftwareStatement = softwareStatement;
                XtraMessageBox.Show("Software statement byl uspesne ziskan.", "KB", MessageBoxButtons.OK, MessageBoxIcon.Information);
            }
            catch (Exception ex)
            {
                SupervisorCore.LogException(ex, LogSeverityEnum.Error);
                XtraMessageBox.Show("Nepodarilo se ziskat software statement." + Environment.NewLine + ex.Message,
                    "KB", MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
            finally
            {
                AktualizujTlacitkoSoftwareStatement();
                SupervisorCore.HideWaitForm();
            }
        }

        /// <summary>
        /// Lets the user choose the certificate source: Yes opens a .pfx or .p12 file, No opens the
        /// Windows stores, and Cancel returns null, which the caller treats as an abort.
        /// </summary>
        private X509Certificate2 VyberCertifikatProKB()
        {
            var zdroj = XtraMessageBox.Show(
                "Vyber zdroj certifikatu pro KB." + Environment.NewLine + Environment.NewLine +
                "Ano = soubor (.pfx/.p12)" + Environment.NewLine +
                "Ne = certifikat z Windows uloziste",
                "Vyber certifikatu",
                MessageBoxButtons.YesNoCancel,
                MessageBoxIcon.Question);

            if (zdroj == DialogResult.Cancel)
                return null;

            if (zdroj == DialogResult.Yes)
                return VyberCertifikatZeSouboru();

            return VyberCertifikatZUloziste();
        }

        private X509Certificate2 VyberCertifikatZeSouboru()
        {
            using var dialog = new OpenFileDialog
            {
                Title = "Vyberte certifikat pro KB",
                Filter = "Certifikaty (*.pfx;*.p12)|*.pfx;*.p12|Vsechny soubory (*.*)|*.*",
                CheckFileExists = true
            };

            if (dialog.ShowDialog(this) != DialogResult.OK)
                return null;

            // A null answer from the input box aborts, while an empty string is passed on as an
            // empty password for files without one.
            var password = XtraInputBox.Show(
                "Zadejte heslo certifikatu. Pokud neni nastavene, nechte pole prazdne.",
                "Heslo certifikatu",
                string.Empty);

            if (password == null)
                return null;

            try
            {
                // Loaded with its key marked exportable and its key set persisted. A wrong
                // password or an unreadable file is reported, and the method returns null.
                return new X509Certificate2(
                    dialog.FileName,
                    password,
                    X509KeyStorageFlags.Exportable | X509KeyStorageFlags.PersistKeySet);
            }
            catch (Exception ex)
            {
                XtraMessageBox.Show("Nepodarilo se nacist certifikat." + Environment.NewLine + ex.Message,
                    "KB", MessageBoxButtons.OK, MessageBoxIcon.Error);
                return null;
            }
        }

        /// <summary>
        /// Collects the candidates from the current user's personal store followed by the local
        /// machine's, each already filtered and sorted. They are shown in the system selection
        /// dialog with single selection; a cancelled dialog yields an empty collection and
        /// therefore null.
        /// </summary>
        private X509Certificate2 VyberCertifikatZUloziste()
        {
            try
            {
                var kandidati = new X509Certificate2Collection();
                kandidati.AddRange(NactiCertifikaty(StoreLocation.CurrentUser));
                kandidati.AddRange(NactiCertifikaty(StoreLocation.LocalMachine));

                // An empty list is reported as a warning rather than opening an empty selection
                // dialog.
                if (kandidati.Count == 0)
                {
                    XtraMessageBox.Show(
                        "V uzivatelskem ani pocitacovem ulozisti nebyl nalezen zadny certifikat s privatnim klicem.",
                        "KB", MessageBoxButtons.OK, MessageBoxIcon.Warning);
                    return null;
                }

                var vybrane = X509Certificate2UI.SelectFromCollection(
                    kandidati,
                    "Vyber certifikatu",
                    "Vyberte klientsky certifikat pro KB.",
                    X509SelectionFlag.SingleSelection);

                return vybrane.Count > 0 ? vybrane[0] : null;
            }
            catch (Exception ex)
            {
                // Any failure, such as a store that cannot be opened, is shown to the user and
                // returns null, so the caller simply stops.
                XtraMessageBox.Show("Nepodarilo se otevrit vyber certifikatu z uloziste." + Environment.NewLine + ex.Message,
                    "KB", MessageBoxButtons.OK, MessageBoxIcon.Error);
                return null;
            }
        }

        /// <summary>
        /// Opens the personal (My) store of the given location read-only and returns only the
        /// certificates that have a private key, sorted by subject.
        /// </summary>
        private X509Certificate2Collection NactiCertifikaty(StoreLocation location)
        {
            using var store = new X509Store(StoreName.My, location);
            store.Open(OpenFlags.ReadOnly);

            return new X509Certificate2Collection(store.Certificates
                .OfType<X509Certificate2>()
                .Where(c => c.HasPrivateKey)
                .OrderBy(c => c.Subject)
                .ToArray());
        }

        #endregion

        #region Designer

        /// <summary>
        /// Disposes the data space and every editor created in code. The KB controls may be null
        /// after VymazKbPole or for codes other than kb, which is why the calls are
        /// null-conditional.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                _dp?.Dispose();
                txtProviderName?.Dispose();
                txtServiceCode?.Dispose();
                cboAuthType?.Dispose();
                cboCategory?.Dispose();
                memoDescription?.Dispose();
                txtIconUrl?.Dispose();
                chkIsEnabled?.Dispose();
                chkAllowMultiple?.Dispose();
                chkRequiresCertificate?.Dispose();
                txtClientId?.Dispose();
                txtClientSecret?.Dispose();
                txtAuthorizationEndpoint?.Dispose();
                txtTokenEndpoint?.Dispose();
                txtRedirectUri?.Dispose();
                txtScopes?.Dispose();
                txtGrantTypes?.Dispose();
                txtResponseType?.Dispose();
                txtTokenType?.Dispose();
                memoSoftwareStatement?.Dispose();
                btnZiskatSoftwareStatement?.Dispose();
                txtApiBaseUrl?.Dispose();
                txtOAuthApiKey?.Dispose();
                txtDataApiKey?.Dispose();
                memoBearerToken?.Dispose();
                memoJsonConfig?.Dispose();
                cboKbEnvironment?.Dispose();
                cboKbEditEnvironment?.Dispose();
                memoKbRegistrationApiKey?.Dispose();
                memoKbOAuthApiKey?.Dispose();
                memoKbDataApiKey?.Dispose();
                txtKbAuthorizationUrl?.Dispose();
                txtKbTokenUrl?.Dispose();
                txtKbApiBaseUrl?.Dispose();
                txtKbRedirectUri?.Dispose();
                txtKbScopes?.Dispose();
                txtKbGrantTypes?.Dispose();
                txtKbResponseType?.Dispose();
                txtKbRegistrationUrl?.Dispose();
                txtKbSoftwareId?.Dispose();
                memoKbSoftwareStatement?.Dispose();
                btnKbZiskatSoftwareStatement?.Dispose();
                components?.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Creates only the button bar and the five tab pages with empty docked panels. Every
        /// editor is added to those panels later, by NastavLayout and AktualizujVlastniKonfiguraci.
        /// </summary>
        private void InitializeComponent()
        {
            pnlButtons = new System.Windows.Forms.Panel();
            btnUlozit = new SimpleButton();
            btnStorno = new SimpleButton();
            tabControl = new XtraTabControl();
            tabZakladni = new XtraTabPage();
            panZakladni = new System.Windows.Forms.Panel();
            tabOAuth2 = new XtraTabPage();
            panOAuth2 = new System.Windows.Forms.Panel();
            tabApi = new XtraTabPage();
            panApi = new System.Windows.Forms.Panel();
            tabRozsirene = new XtraTabPage();
            panRozsirene = new System.Windows.Forms.Panel();
            tabVlastniKonfig = new XtraTabPage();
            panVlastniKonfig = new System.Windows.Forms.Panel();
            pnlButtons.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)tabControl).BeginInit();
            tabControl.SuspendLayout();
            tabZakladni.SuspendLayout();
            tabOAuth2.SuspendLayout();
            tabApi.SuspendLayout();
            tabRozsirene.SuspendLayout();
            tabVlastniKonfig.SuspendLayout();
            SuspendLayout();

            pnlButtons.Controls.Add(btnStorno);
            pnlButtons.Controls.Add(btnUlozit);
            pnlButtons.Dock = DockStyle.Bottom;
            pnlButtons.Size = new System.Drawing.Size(700, 44);
            pnlButtons.Name = "pnlButtons";
            pnlButtons.TabIndex = 1;

            btnUlozit.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
            btnUlozit.Location = new System.Drawing.Point(506, 8);
            btnUlozit.Name = "btnUlozit";
            btnUlozit.Size = new System.Drawing.Size(90, 28);
            btnUlozit.TabIndex = 0;
            btnUlozit.Text = "Uložit";
            btnUlozit.Click += btnUlozit_Click;

            btnStorno.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
            btnStorno.Location = new System.Drawing.Point(602, 8);
            btnStorno.Name = "btnStorno";
            btnStorno.Size = new System.Drawing.Size(90, 28);
            btnStorno.TabIndex = 1;
            btnStorno.Text = "Storno";
            btnStorno.Click += btnStorno_Click;

            tabControl.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
            tabControl.Location = new System.Drawing.Point(0, 0);
            tabControl.Name = "tabControl";
            tabControl.SelectedTabPage = tabZakladni;
            tabControl.Size = new System.Drawing.Size(700, 512);
            tabControl.TabIndex = 0;
            tabControl.TabPages.AddRange(new[] { tabZakladni, tabOAuth2, tabApi, tabRozsirene, tabVlastniKonfig });

            tabZakladni.Controls.Add(panZakladni);
            tabZakladni.Name = "tabZakladni";
            tabZakladni.Size = new System.Drawing.Size(698, 484);
            tabZakladni.Text = "Základní";

            panZakladni.Dock = DockStyle.Fill;
            panZakladni.Name = "panZakladni";
            panZakladni.TabIndex = 0;

            tabOAuth2.Controls.Add(panOAuth2);
            tabOAuth2.Name = "tabOAuth2";
            tabOAuth2.Size = new System.Drawing.Size(698, 484);
            tabOAuth2.Text = "OAuth 2.0";

            panOAuth2.Dock = DockStyle.Fill;
            panOAuth2.Name = "panOAuth2";
            panOAuth2.TabIndex = 0;

            tabApi.Controls.Add(panApi);
            tabApi.Name = "tabApi";
            tabApi.Size = new System.Drawing.Size(698, 484);
            tabApi.Text = "API";

            panApi.Dock = DockStyle.Fill;
            panApi.Name = "panApi";
            panApi.TabIndex = 0;

            tabRozsirene.Controls.Add(panRozsirene);
            tabRozsirene.Name = "tabRozsirene";
            tabRozsirene.Size = new System.Drawing.Size(698, 484);
            tabRozsirene.Text = "Rozšířené (JSON)";

            panRozsirene.Dock = DockStyle.Fill;
            panRozsirene.Name = "panRozsirene";
            panRozsirene.TabIndex = 0;

            tabVlastniKonfig.Controls.Add(panVlastniKonfig);
            tabVlastniKonfig.Name = "tabVlastniKonfig";
            tabVlastniKonfig.Size = new System.Drawing.Size(698, 484);
            tabVlastniKonfig.Text = "Vlastní konfigurace";

            panVlastniKonfig.Dock = DockStyle.Fill;
            panVlastniKonfig.Name = "panVlastniKonfig";
            panVlastniKonfig.TabIndex = 0;

            AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
            ClientSize = new System.Drawing.Size(700, 560);
            Controls.Add(tabControl);
            Controls.Add(pnlButtons);
            Name = "IntegrationProviderEditForm";
            StartPosition = FormStartPosition.CenterParent;
            Text = "Integrační poskytovatel";
            pnlButtons.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)tabControl).EndInit();
            tabControl.ResumeLayout(false);
            tabZakladni.ResumeLayout(false);
            tabOAuth2.ResumeLayout(false);
            tabApi.ResumeLayout(false);
            tabRozsirene.ResumeLayout(false);
            tabVlastniKonfig.ResumeLayout(false);
            ResumeLayout(false);
        }

        #endregion
    }
}
