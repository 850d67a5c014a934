/*
 * Runs a dialog that creates, overwrites or deletes a stored Serializace settings record for a
 * form, named filter or other IAXPersistentSerializable control. The caller sets WinContainer
 * (which also sets SerializableControl) or SerializableControl before the dialog loads, because
 * the Load handler does nothing without a control. On Load, SetAdvancedModeVisibility fills the
 * parent and role lists once and copies the current record into the editors. The radio group picks
 * the action, and the checkboxes feed the computed IsSystemSerialization, IsUserSerialization and
 * SaveAllSettings flags that the later steps read. The execute button runs SaveSettings: name and
 * duplicate checks, permission checks, then ExecuteSaveAction inside a change-tracking scope,
 * ending in one Serializace.Ulozit call.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using Torravio.Framework;
using Torravio.Framework.Application;
using Torravio.Win.Controls;
using DevExpress.Xpo;
using DevExpress.XtraEditors;
using DevExpress.XtraEditors.Controls;
using Alvilia.Aplikace;
using Alvilia.Aplikace.Forms;

namespace Alvilia.Win
{
    public partial class UlozitNastaveniJakoForm2 : AXDialogoveOkno
    {
        /// <summary>
        /// Default name given to a new record when the control has none yet; ValidateInput rejects
        /// it for any setting that is not system.
        /// </summary>
        private const string ZAKLADNI_NAZEV = "Základní";

        private UlohaContainer _winContainer;
        /// <summary>
        /// Guards the one-time filling of the parent and role combo boxes, so that later calls of
        /// SetAdvancedModeVisibility (the hyperlink) don't add the same items again.
        /// </summary>
        private bool _isInitialized;

        /// <summary>
        /// The control whose settings are saved; every query, the variant and the serialized XML
        /// are taken from it.
        /// </summary>
        public IAXPersistentSerializable SerializableControl;
        public AXFormTask Task;

        private System.ComponentModel.IContainer components;

        /// <summary>
        /// Přístup k serializaci asociované serializovatelné komponenty, pokud k ní serializovatelná komponenta má přístup
        /// </summary>
        public Serializace Serialization
        {
            // Null when no control is set or when the control's serialization is not a
            // Serializace; many checks below treat that null as "no existing record".
            get { return SerializableControl?.Serialization as Serializace; }
        }

        public UlozitNastaveniJakoForm2()
        {
            InitializeComponent();
            Load += OnFormLoad;
        }

        /// <summary>
        /// verze pro práci v uživatelkém režimu
        /// </summary>
        public bool UzivatelskyMod { set; get; }

        /// <summary>
        /// Právě prohlížený kontejner
        /// </summary>
        public UlohaContainer WinContainer
        {
            get { return _winContainer; }
            set
            {
                // Assigning the same container again keeps the current SerializableControl.
                if (_winContainer == value)
                    return;

                _winContainer = value;
                // A container replaces SerializableControl with its form, so the container's form
                // is the one whose settings are loaded and saved.
                SerializableControl = value.Form;
            }
        }

        /// <summary>
        /// Funkce vrací priznak, že se ukládá otevřený formuláž po provedení Hledání
        /// </summary>
        private bool IsFormAsSearch
        {
            get
            {
                // True only for a FormData whose FormJakoHledacek flag is set; any other control
                // gives false.
                var formAlvilia = SerializableControl as Alvilia.Aplikace.Forms.FormData;
                return formAlvilia != null && formAlvilia.FormJakoHledacek;
            }
        }

        private bool IsUserSerialization
        {
            get { return checkEditUzivatelska.Checked; }
            set { checkEditUzivatelska.Checked = value; }
        }

        private bool IsSystemSerialization
        {
            // The system flag counts only outside UzivatelskyRezim and only when the user checkbox
            // is clear, so in user mode or for a user setting this reads false even with the
            // system box checked. The setter changes just the checkbox.
            get { return SupervisorCore.UserMode != SupervisorCore.UserTypeEnum.UzivatelskyRezim && !IsUserSerialization && checkEditSystemova.Checked; }
            set { checkEditSystemova.Checked = value; }
        }

        private bool SaveAllSettings
        {
            // A user setting never saves all settings, whatever the checkbox shows;
            // DetermineUserTypeForSerialization reads this flag.
            get { return !IsUserSerialization && checkEditLayout.Checked; }
            set { checkEditLayout.Checked = value; }
        }

        private bool IsDefault
        {
            get { return VychozicheckEdit.Checked; }
            set { VychozicheckEdit.Checked = value; }
        }

        private bool IsVisible
        {
            get { return checkEditVisible.Checked; }
            set { checkEditVisible.Checked = value; }
        }

        /// <summary>
        /// The radio group's item order (create, overwrite, delete) must match the SaveActionType
        /// values, since the selected index is cast directly.
        /// </summary>
        private SaveActionType SelectedAction => (SaveActionType)radioGrouptypakce.SelectedIndex;

        protected override FormShowMode ShowMode => FormShowMode.Manual;

        private void OnFormLoad(object sender, EventArgs e)
        {
            // The first run shows every field and does the one-time loading of lists and values.
            SetAdvancedModeVisibility(true);
        }

        private void buttonProvest_Click(object sender, EventArgs e)
        {
            SaveSettings();
        }

        private void buttonStorno_Click(object sender, EventArgs e)
        {
            Close();
        }

        private void radioGrouptypakce_SelectedIndexChanged(object sender, EventArgs e)
        {
            // Switching the action changes the name field, the user checkbox and the parent
            // preselection.
            UpdateNameFieldState();
        }

        private void checkEditUzivatelska_CheckedChanged(object sender, EventArgs e)
        {
            // A user setting can't save all settings, so that option is cleared and locked;
            // clearing the user box only unlocks it and leaves it unchecked.
            if (checkEditUzivatelska.Checked == true)
            {
                checkEditLayout.Checked = false;
                checkEditLayout.Enabled = false;
                return;
            }

            checkEditLayout.Enabled = true;
        }

        private void checkEditSystemova_CheckedChanged(object sender, EventArgs e)
        {
            // GetSystemParent depends on IsSystemSerialization, so the preselected parent is
            // recomputed when the system box changes.
            UpdateParentSerializationSelection();
        }

        private void hyperlinkLabelControl1_HyperlinkClick(object sender, DevExpress.Utils.HyperlinkClickEventArgs e)
        {
            // Hides the advanced fields and reruns the value loading, which also resets the chosen
            // action from the current record.
            SetAdvancedModeVisibility(false);
        }

        private void ZobrazovatVMenucheckEdit_CheckedChanged(object sender, EventArgs e)
        {
        }

        private void checkEditLayout_CheckedChanged(object sender, EventArgs e)
        {
        }

        #region Form Initialization

        private void SetAdvancedModeVisibility(bool showAdvanced)
        {
            // Without a control there is nothing to load; the form keeps its designer size.
            if (SerializableControl == null)
                return;

            Serializace currentSerialization = Serialization;
            // BeginUpdate holds the layout still while many items and values change; the finally
            // block always pairs it with EndUpdate.
            layoutControl1.BeginUpdate();

            try
            {
                SetFieldsVisibility(showAdvanced);

                if (!_isInitialized)
                {
                    // The parent list must be filled before UpdateParentSerializationSelection,
                    // which preselects an entry in it.
                    LoadParentSerializations();
                    UpdateParentSerializationSelection();
                    LoadRoles(currentSerialization);
                    _isInitialized = true;
                }

                // Action options are set before the values, because LoadSerializationValues reads
                // the selected action to decide whether to copy the user flag.
                ConfigureActionOptions(currentSerialization);
                LoadSerializationValues(currentSerialization);
                UpdateNameFieldState();
                UpdateFormTitle();
            }
            finally
            {
                // Resizing to the root group's minimum size shrinks the dialog when advanced items
                // are hidden and grows it when they are shown again.
                ClientSize = layoutControl1.Root?.MinSize ?? default;
                layoutControl1.EndUpdate();
            }
        }

        private void SetFieldsVisibility(bool showAdvanced)
        {
            // Only the color, role, system, visible, derived-from, variant, order and class items
            // are switched; name, link, all-settings, default, user and action items stay visible.
            var visibility = showAdvanced
                ? DevExpress.XtraLayout.Utils.LayoutVisibility.Always
                : DevExpress.XtraLayout.Utils.LayoutVisibility.Never;

            layoutControlItem15.Visibility = visibility;
            layoutControlItem3.Visibility = visibility;
            layoutControlItem13.Visibility = visibility;
            layoutControlItem4.Visibility = visibility;
            layoutControlItem7.Visibility = visibility;
            layoutControlItem10.Visibility = visibility;
            layoutControlItem14.Visibility = visibility;
            layoutControlItem16.Visibility = visibility;
        }

        private void LoadParentSerializations()
        {
            // Offers as parents only records of this control's serialization type that belong to
            // no role and no user, each shown by its DlouhyPopis.
            foreach (Serializace serialization in Serializace.Query(SerializableControl.SerializationType)
                .Where(x => x.Role == null && x.Uzivatel == null))
            {
                comboBoxEditOdvozeno.Properties.Items.Add(new DataToString<Serializace>(serialization, x => x.DlouhyPopis));
            }
        }

        private void LoadRoles(Serializace currentSerialization)
        {
            foreach (Role role in SupervisorCore.GetSession().Query<Role>())
            {
                // Every role is listed; the one whose Oid matches the current record's role
                // becomes the selection, and with no current role nothing is selected.
                comboBoxEditRole.Properties.Items.Add(role);

                if (currentSerialization?.Role != null && currentSerialization.Role.Oid == role.Oid)
                {
                    comboBoxEditRole.EditValue = role;
                }
            }
        }

        private void ConfigureActionOptions(Serializace currentSerialization)
        {
            // Selecting index 1 first fires SelectedIndexChanged; the branches below may then
            // switch to index 0.
            radioGrouptypakce.SelectedIndex = 1;

            if (currentSerialization == null)
            {
                ConfigureForNewSerialization();
            }
            else
            {
                ConfigureForExistingSerialization(currentSerialization);
            }

            // True for a new record or a record with no user, false for a user-owned one.
            SaveAllSettings = currentSerialization?.Uzivatel == null;
        }

        private void ConfigureForNewSerialization()
        {
            // With no record yet, overwrite and delete are disabled so only creating a new one is
            // possible.
            radioGrouptypakce.Properties.Items[2].Enabled = false;
            radioGrouptypakce.Properties.Items[1].Enabled = false;
            radioGrouptypakce.SelectedIndex = 0;

            IsVisible = true;
            IsDefault = true;

            // In UzivatelskyMod a new record starts as non-system; otherwise it starts as system
            // with the all-settings option unlocked.
            if (UzivatelskyMod)
            {
                IsSystemSerialization = false;
                return;
            }

            IsSystemSerialization = true;
            checkEditLayout.Enabled = true;
        }

        /// <summary>
        /// A company setting (one of no user) counts as restricted when the user's role may not change the task's
        /// company settings.
        /// </summary>
        private bool CheckAndApplyCompanyRightsRestriction(Serializace serialization)
        {
            // User-owned records are never restricted here: the task is looked up only when
            // Uzivatel is null, and no task also yields false. Otherwise the result is true when
            // the role's rights lack the company-settings bit.
            Uloha task = serialization.Uzivatel == null ? GetTaskFromSerializableControl() : null;
            if (task == null)
                return false;
            var rights = Role.RolePrihlasenehouzivatele.DejPravo(task);
            return (rights & UzivatelskePravoKUloze.PravoKUlozeEnum.Nastavovat_podnikové_nastavení) != UzivatelskePravoKUloze.PravoKUlozeEnum.Nastavovat_podnikové_nastavení;
        }

        private void ConfigureForExistingSerialization(Serializace currentSerialization)
        {
            bool hasRestrictedRights = CheckAndApplyCompanyRightsRestriction(currentSerialization);

            // In UzivatelskyMod a system record, or a company record the role may not change,
            // can't be overwritten or deleted, so the dialog falls back to creating a new,
            // non-system setting.
            if (UzivatelskyMod && (currentSerialization.Systemove | hasRestrictedRights))
            {
                radioGrouptypakce.Properties.Items[2].Enabled = false;
                radioGrouptypakce.Properties.Items[1].Enabled = false;
                radioGrouptypakce.SelectedIndex = 0;
                IsSystemSerialization = false;
                checkEditLayout.Enabled = false;
            }
            else
            {
                // Outside that case the system box mirrors the stored record.
                IsSystemSerialization = currentSerialization.Systemove;
                checkEditLayout.Enabled = true;
            }
        }

        private void LoadSerializationValues(Serializace currentSerialization)
        {
            // A new record has no stored values, so the editors keep the defaults set by
            // ConfigureForNewSerialization.
            if (currentSerialization == null)
                return;

            textEditTrida.Text = currentSerialization.Trida;
            IsDefault = currentSerialization.Vychozi;
            IsVisible = currentSerialization.Viditelna;

            // When creating, the user flag is left as it is, so a copy of a company record may
            // still be saved as a user setting.
            if (radioGrouptypakce.SelectedIndex != (int)SaveActionType.CreateNew)
            {
                IsUserSerialization = currentSerialization.Uzivatel != null;
            }

            textEditVarianta.EditValue = currentSerialization.Varianta;
            // Barva holds an ARGB integer; ApplySerializationProperties writes it back with
            // Color.ToArgb.
            colorPickEditBarva.Color = currentSerialization.Barva.ToColor();
            spinEditPoradi.EditValue = currentSerialization.Poradi;
        }

        private void UpdateFormTitle()
        {
            // Named filters get their own caption, and the default checkbox is relabelled because
            // for them it sets IsQuickAccess.
            if (SerializableControl is AXNamedFilter)
            {
                Text = "Uložit pojmenovaný filtr";
                VychozicheckEdit.Text = "Rychlý přístup";
            }
        }

        #endregion

        #region Parent Serialization Selection

        /// <summary>
        /// Funkce řídí výběr odvozeného nastavení
        /// </summary>
        private void UpdateParentSerializationSelection()
        {
            // Parent selection applies only to AXForm controls; for other controls the combo box
            // keeps its state.
            if (!(SerializableControl is AXForm))
                return;

            if (SelectedAction == SaveActionType.CreateNew)
            {
                comboBoxEditOdvozeno.Enabled = true;

                if (Serialization != null)
                {
                    // A new record is preselected to derive from the nearest suitable system
                    // ancestor of the current record; with no current record the selection is left
                    // as it is.
                    Serializace systemParent = GetSystemParent(Serialization);
                    comboBoxEditOdvozeno.EditValue = new DataToString<Serializace>(systemParent, x => x?.DlouhyPopis);
                }
            }
            else
            {
                comboBoxEditOdvozeno.Enabled = true;

                // For overwrite or delete the combo shows the record's actual parent, or is
                // cleared when it has none.
                if (Serialization?.Rodic != null)
                {
                    comboBoxEditOdvozeno.EditValue = new DataToString<Serializace>(Serialization.Rodic, x => x.DlouhyPopis);
                }
                else
                {
                    comboBoxEditOdvozeno.EditValue = null;
                }
            }
        }

        #endregion

        /// <summary>
        /// Funkce mění stav prvky před provedením akce. Volá se automaticky při změně R
        /// </summary>
        private void UpdateNameFieldState()
        {
            // The user checkbox is editable only when creating, or when the current record already
            // belongs to a user.
            checkEditUzivatelska.Enabled = Serialization?.Uzivatel != null || SelectedAction == SaveActionType.CreateNew;
            UpdateParentSerializationSelection();

            switch (SelectedAction)
            {
                case SaveActionType.CreateNew:
                    textEditNazev.Enabled = true;

                    if (Serialization == null)
                    {
                        // A control with no record gets the default name only when creating; an
                        // existing record's name is kept as typed.
                        textEditNazev.Text = ZAKLADNI_NAZEV;
                    }
                    break;

                case SaveActionType.SaveExisting:
                    textEditNazev.Enabled = true;

                    if (Serialization != null)
                    {
                        textEditNazev.Text = Serialization.Name;
                    }

                    // Overwriting a record that has no user forces the user box off, so a company
                    // record is overwritten as a company record.
                    if (Serialization?.Uzivatel == null)
                    {
                        checkEditUzivatelska.Checked = false;
                    }
                    break;

                case SaveActionType.Delete:
                    // Deleting needs no name input; ValidateInput still requires the field to be
                    // non-blank.
                    textEditNazev.Enabled = false;
                    break;
            }
        }

        private Uloha GetTaskFromSerializableControl()
        {
            // A form gives its own task; a named filter gives its form's task; any other control,
            // or a filter without a form, gives null, and the rights checks then pass.
            var form = SerializableControl as AXForm;
            if (form != null)
            {
                return form.Task as Uloha;
            }

            var namedFilter = SerializableControl as AXNamedFilter;
            if (namedFilter != null && namedFilter.Form != null)
            {
                return namedFilter.Form.Task as Uloha;
            }

            return null;
        }

        /// <summary>
        /// Funkce vrací první parent ze systemové serializace od dané serializace
        /// </summary>
        public Serializace GetSystemParent(Serializace serialization)
        {
            // Climbs the Rodic chain. When not saving as system, it stops at the first system
            // record: for user A under system B under system root C it returns B. When saving as
            // system, it climbs to the root: the same chain returns C, and a chain whose root is
            // not system returns null.
            while (serialization != null && ((IsSystemSerialization && serialization.Rodic != null) || !serialization.Systemove))
            {
                serialization = serialization.Rodic;
            }

            return serialization;
        }

        private Serializace.TypSerializaceEnum GetSerializationType(IAXPersistentSerializable element)
        {
            // FormKlasik supplies its own kind, NastaveniBase maps to TiskovaSestava, and anything
            // else to Neurceno.
            if (element is FormKlasik formAlvilia)
            {
                return formAlvilia.DejRozliseni();
            }

            if (element is NastaveniBase)
            {
                return Serializace.TypSerializaceEnum.TiskovaSestava;
            }

            return Serializace.TypSerializaceEnum.Neurceno;
        }

        private void SaveSettings()
        {
            // On failed validation the dialog stays open so the user can correct the input.
            if (!ValidateInput(textEditNazev.Text))
                return;

            // The dialog is hidden before saving and closed afterwards, whether the save worked or
            // an exception was shown.
            Hide();

            try
            {
                (WinContainer?.ParentForm as AXFormHlavniRibbon)?.BeginUpdate(false, null, null, true);

                // The filter's caption and quick-access flag are set before the permission checks
                // run.
                UpdateNamedFilterProperties();
                ValidatePermissions();
                // Change tracking starts before any record is created or changed, and the single
                // Ulozit call below stores them together.
                Serializace.ZacniSledovatZmeny();

                var savedSerialization = ExecuteSaveAction();

                if (savedSerialization != null && WinContainer != null)
                {
                    // The container's form is pointed at the saved record, so the next time this
                    // dialog opens it loads that record; a delete returns null and leaves the
                    // form's reference as it was.
                    WinContainer.Form.Serialization = savedSerialization;
                }

                Serializace.Ulozit(false);
            }
            catch (Exception ex)
            {
                // Any failure, including the permission exceptions, is shown to the user and the
                // dialog still closes.
                SupervisorCore.ShowException(ex);
            }

            (WinContainer?.ParentForm as AXFormHlavniRibbon)?.EndUpdate(true);
            Close();
        }

        private bool ValidateInput(string newName)
        {
            // A blank or whitespace name is refused for every action, delete included.
            if (string.IsNullOrWhiteSpace(newName))
            {
                SupervisorCore.ShowDialogMessage("Název nastavení nesmí být prázdný", "");
                return false;
            }

            if (SelectedAction == SaveActionType.Delete)
                return true;

            // Only a system setting may use the default name.
            if (!IsSystemSerialization && newName == ZAKLADNI_NAZEV)
            {
                SupervisorCore.ShowDialogMessage("Podnikový pohled se nemůže jmenovat 'Základní'", "");
                return false;
            }

            // Without a current record the lookups run in the ProstorNastaveni session; the role
            // is re-fetched into that session so the duplicate query compares objects of one
            // session.
            Session session = Serialization?.Session ?? Serializace.ProstorNastaveni.Session;
            Uzivatel user = IsUserSerialization ? session.GetObjectByKey<Uzivatel>(Uzivatel.OidPrihlasenehoUzivatele) : null;
            Role role = !IsUserSerialization ? (comboBoxEditRole.EditValue as Role)?.GetDataObject(session) as Role : null;
            // With no parent passed, only a named filter yields a variant (its form's
            // SerializationType); other controls check with a null variant.
            string variant = DetermineVariant(Serialization, null);

            // When overwriting within the same variant, the current record is passed so it isn't
            // counted as a duplicate of itself.
            Serializace currentSerialization = SelectedAction == SaveActionType.SaveExisting && Serialization?.Varianta == variant
                ? Serialization
                : null;

            if (Serializace.ExistujeDuplicitniNazev(session, newName, SerializableControl.SerializationType, variant, IsSystemSerialization, user, role, currentSerialization))
            {
                SupervisorCore.ShowDialogMessage($"Pohled s názvem '{newName}' již existuje. Zvolte jiný název", "");
                return false;
            }

            return true;
        }

        private void UpdateNamedFilterProperties()
        {
            if (SerializableControl is AXNamedFilter namedFilter)
            {
                namedFilter.IsQuickAccess = IsDefault;
                namedFilter.Caption = textEditNazev.Text;
            }
        }

        private void ValidatePermissions()
        {
            // The checks apply only in UzivatelskyRezim; other user modes skip them all.
            if (SupervisorCore.UserMode != SupervisorCore.UserTypeEnum.UzivatelskyRezim)
                return;

            // Creating a system setting, or changing or deleting an existing system one, is
            // refused first.
            if ((SelectedAction == SaveActionType.CreateNew && IsSystemSerialization) ||
                (SelectedAction != SaveActionType.CreateNew && Serialization.Systemove))
            {
                throw new Exception("Nedostatečná práva k úpravám systémových nastaveních.");
            }

            // Without a task there are no task rights to check, so the save goes ahead.
            Uloha task = GetTaskFromSerializableControl();
            if (task == null)
                return;

            UzivatelskePravoKUloze.PravoKUlozeEnum rights = Role.RolePrihlasenehouzivatele.DejPravo(task);

            if (IsUserSerialization)
            {
                // The rights value is a bit set; the required bit must be present, other bits are
                // ignored.
                var hasUserModificationRight = (rights & UzivatelskePravoKUloze.PravoKUlozeEnum.Nastavovat_uživatelské_nastavení) == UzivatelskePravoKUloze.PravoKUlozeEnum.Nastavovat_uživatelské_nastavení;
                if (!hasUserModificationRight)
                {
                    throw new Exception("Nedostatečná práva k úpravám uživatelského nastavení.");
                }
            }
            else
            {
                var hasCompanyModificationRight = (rights & UzivatelskePravoKUloze.PravoKUlozeEnum.Nastavovat_podnikové_nastavení) == UzivatelskePravoKUloze.PravoKUlozeEnum.Nastavovat_podnikové_nastavení;
                if (!hasCompanyModificationRight)
                {
                    throw new Exception("Nedostatečná práva k úpravám podnikového nastavení.");
                }
            }
        }

        /// <summary>
        /// Provádí zadanou akci (vytvoření, přepsání, smazání)
        /// </summary>
        /// <returns>Vrací objekt nastavení (pokud bylo uloženo)</returns>
        private Serializace ExecuteSaveAction()
        {
            if (SelectedAction == SaveActionType.Delete)
            {
                // Deletion returns null, which tells SaveSettings not to rebind the container's
                // form.
                DeleteSerialization(SerializableControl);
                return null;
            }

            return SaveSerializationWithChildren();
        }

        private Serializace SaveSerializationWithChildren()
        {
            // A non-system save through a container stores the main form first, so its record can
            // be passed as the parent of the child forms. The saved main setting is returned
            // whether or not there are child forms.
            if (WinContainer != null && !IsSystemSerialization)
            {
                // Hlavní nastavení je uloženo (přepsáno nebo založeno)

                var (mainForm, childForms) = WinContainer.DejNastaveni();
                // The main form is saved with no parent, so it takes the typed name and no
                // parent-based variant.
                var savedParentSerialization = SaveSingleElement(mainForm);

                // Uložení nastavení podřízených formulářů

                if (childForms.Any())
                {
                    // Each child form is saved with the main record as parent, which makes the
                    // main record's GUID its variant.
                    SaveMultipleElements(childForms, savedParentSerialization);
                }

                return savedParentSerialization;
            }
            else
            {
                // System saves, and saves without a container, store only the control itself.
                return SaveSingleElement(SerializableControl);
            }

            return null;
        }

        private IEnumerable<Serializace> SaveMultipleElements(IEnumerable<IAXPersistentSerializable> elements, Serializace parentSerialization)
        {
            var savedSerializations = new List<Serializace>();

            // A null collection yields an empty list; elements for which no record could be
            // created are left out of the result.
            if (elements == null)
                return savedSerializations;

            foreach (var element in elements)
            {
                var savedSerialization = CreateOrUpdateSerialization(element, parentSerialization);
                if (savedSerialization != null)
                {
                    savedSerializations.Add(savedSerialization);
                }
            }

            return savedSerializations;
        }

        private Serializace SaveSingleElement(IAXPersistentSerializable element, Serializace parentSerialization = null)
        {
            // Returns null when the element produced no record.
            return SaveMultipleElements(new[] { element }, parentSerialization).FirstOrDefault();
        }

        private Serializace CreateOrUpdateSerialization(IAXPersistentSerializable element, Serializace parentSerialization)
        {
            Serializace existingSerialization = element.Serialization as Serializace;
            string variant = DetermineVariant(existingSerialization, parentSerialization);
            string name = textEditNazev.Text;

            Serializace serialization;

            // A new record is made when there is none, when creating was chosen, or when the
            // variant changed. Example: a child form's record has variant X, the new main record's
            // GUID is G; G differs from X, so the child gets a new record instead of overwriting
            // the one under the old parent.
            if (existingSerialization == null || SelectedAction == SaveActionType.CreateNew || existingSerialization.Varianta != variant)
            {
                // Vytvoření nového nastavení
                serialization = Serializace.DejNovouSerializaciObjektu(name, element.SerializationType, variant, IsSystemSerialization);

                if (!IsSystemSerialization)
                {
                    // Nastavení Parenta a updatu závislých serializací

                    serialization.Parent = existingSerialization;
                    // Before the new record replaces the old one, user settings that hung under
                    // the old record are moved to the new record.
                    UpdateChildSerializationsParent(existingSerialization, serialization);
                }
            }
            else
            {
                // Aktualizace existujícího nastavení
                serialization = existingSerialization;
            }

            // Covers DejNovouSerializaciObjektu returning no record; nothing is then saved for
            // this element.
            if (serialization == null)
                return null;

            // Both new and reused records get every property from the dialog, so an overwrite
            // replaces all stored values.
            ApplySerializationProperties(serialization, element, parentSerialization, name);
            return serialization;
        }

        private string DetermineVariant(Serializace existingSerialization, Serializace parentSerialization)
        {
            string variant = null;

            if (parentSerialization != null)
            {
                // A child's variant is the parent's GUID as text; DeleteSerialization finds
                // children by the same text.
                variant = parentSerialization.GUID.GUID.ToString();
            }

            // A blank GUID string counts as no variant.
            if (string.IsNullOrWhiteSpace(variant))
            {
                variant = null;
            }

            if (SerializableControl is AXNamedFilter namedFilter)
            {
                // A named filter without a form has no variant at all, even when a parent was
                // passed.
                if (namedFilter.Form == null)
                    return null;

                variant = namedFilter.Form.SerializationType;
            }

            return variant;
        }

        private void UpdateChildSerializationsParent(Serializace originalParent, Serializace newSerialization)
        {
            if (IsUserSerialization || originalParent == null)
                return;

            // Only user-owned records hanging under the old record are moved; system or company
            // children keep their parent. Nothing moves when a user setting is saved.
            foreach (var serialization in Serializace.Query().Where(x => x.Rodic == originalParent && x.Uzivatel != null))
            {
                serialization.Rodic = newSerialization;
            }
        }

        private void ApplySerializationProperties(Serializace serialization, IAXPersistentSerializable element, Serializace parentSerialization, string name)
        {
            // Computed before Uzivatel is set below; afterwards the record would already have a
            // user and the first-save case could not be detected.
            bool isFirstUserSerialization = IsUserSerialization && serialization.Uzivatel == null;

            if (IsSystemSerialization)
            {
                // A system record's parent comes from the derived-from combo box, replacing any
                // parent set earlier.
                serialization.Parent = (comboBoxEditOdvozeno.EditValue as DataToString<Serializace>)?.Data;
            }

            if (parentSerialization == null)
            {
                // Only the main or single element takes the typed name; child records created
                // under a parent keep the name they were created with.
                serialization.Nazev = name;
            }

            // In UzivatelskyMod the stored system flag is never changed.
            if (!UzivatelskyMod)
            {
                serialization.Systemove = IsSystemSerialization;
            }

            // Non-system records are always saved as visible; the visible checkbox counts only for
            // system records.
            serialization.Viditelna = IsSystemSerialization ? IsVisible : true;

            var userType = DetermineUserTypeForSerialization();
            // The XML is produced at the level chosen by DetermineUserTypeForSerialization, so the
            // system flag and the all-settings option decide how much of the control is saved.
            serialization.XmlSerialization = element.GetXMLSerialization(userType);

            if (IsUserSerialization)
            {
                // A user setting is bound to the logged-in user, fetched in the record's own
                // session.
                serialization.Uzivatel = serialization.Session.GetObjectByKey<Uzivatel>(Uzivatel.OidPrihlasenehoUzivatele);
            }
            else
            {
                serialization.Uzivatel = null;
                // A company or system record keeps its role when none is chosen; a chosen role is
                // re-fetched into the record's session before assignment.
                Role role = comboBoxEditRole.EditValue as Role;
                if (role != null)
                {
                    serialization.Role = ((AXDataObject)role).GetDataObject(serialization.Session) as Role;
                }
            }

            serialization.Barva = colorPickEditBarva.Color.ToArgb();
            // The spin editor holds a decimal; Convert.ToInt32 rounds it to the stored integer
            // order.
            serialization.Poradi = Convert.ToInt32(spinEditPoradi.EditValue);
            // A record saved for a user for the first time is always made default, whatever the
            // checkbox shows.
            serialization.Vychozi = isFirstUserSerialization || VychozicheckEdit.Checked;
        }

        private SupervisorCore.UserTypeEnum DetermineUserTypeForSerialization()
        {
            // System saves use ServisniRezim; other saves use VsechnyKonfigurace when all settings
            // are wanted, otherwise UzivatelskyRezim.
            if (IsSystemSerialization)
                return SupervisorCore.UserTypeEnum.ServisniRezim;

            return SaveAllSettings ? SupervisorCore.UserTypeEnum.VsechnyKonfigurace : SupervisorCore.UserTypeEnum.UzivatelskyRezim;
        }

        private void DeleteSerialization(IAXPersistentSerializable element)
        {
            // A control whose serialization is not a Serializace has nothing to delete.
            if (!(element?.Serialization is Serializace serialization))
                return;

            // Nahradit parenta v závislých serializacích
            foreach (var childSerialization in Serializace.Query().Where(x => x.Rodic == serialization))
            {
                // Children of any owner are moved up to the deleted record's parent, so the chain
                // stays connected: with A under B under C, deleting B leaves A under C.
                childSerialization.Rodic = serialization.Rodic;
            }

            // Smazat nastavení
            serialization.Delete();
            // Deleted records are also taken out of the cache so later lookups don't return them.
            Serializace.CacheSerializaci.Remove(serialization);

            // Smazat závislé serializace (variantní nastavení) pokud je to třeba
            if (!serialization.Systemove && WinContainer != null)
            {
                // Child-form records created under this record carry its GUID text as variant and
                // are deleted with it, but only for non-system records deleted through a
                // container.
                var variantSerializations = Serializace.Query()
                    .Where(x => x.Varianta == serialization.GUID.GUID.ToString())
                    .ToList();

                foreach (var varSerialization in variantSerializations)
                {
                    varSerialization.Delete();
                    Serializace.CacheSerializaci.Remove(varSerialization);
                }
            }

            // Deletion stores its changes here; SaveSettings then calls Ulozit once more.
            Serializace.Ulozit(false);
        }

        /// <summary>
        /// Values equal the radio group's item indices: 0 creates, 1 overwrites, 2 deletes.
        /// </summary>
        private enum SaveActionType
        {
            CreateNew = 0,
            SaveExisting = 1,
            Delete = 2,
        }

        #region INIT

        protected override void Dispose(bool disposing)
        {
            // Disposes the designer container only on explicit disposal, then lets the base form
            // release the rest.
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            this.layoutControl1 = new DevExpress.XtraLayout.LayoutControl();
            this.checkEditLayout = new DevExpress.XtraEditors.CheckEdit();
            this.colorPickEditBarva = new DevExpress.XtraEditors.ColorPickEdit();
            this.spinEditPoradi = new DevExpress.XtraEditors.SpinEdit();
            this.checkEditSystemova = new DevExpress.XtraEditors.CheckEdit();
            this.radioGrouptypakce = new DevExpress.XtraEditors.RadioGroup();
            this.checkEditVisible = new DevExpress.XtraEditors.CheckEdit();
            this.textEditVarianta = new DevExpress.XtraEditors.TextEdit();
            this.checkEditUzivatelska = new DevExpress.XtraEditors.CheckEdit();
            this.comboBoxEditRole = new DevExpress.XtraEditors.ComboBoxEdit();
            this.buttonStorno = new DevExpress.XtraEditors.SimpleButton();
            this.comboBoxEditOdvozeno = new DevExpress.XtraEditors.ComboBoxEdit();
            this.buttonProvest = new DevExpress.XtraEditors.SimpleButton();
            this.VychozicheckEdit = new DevExpress.XtraEditors.CheckEdit();
            this.textEditNazev = new DevExpress.XtraEditors.TextEdit();
            this.layoutControlGroup1 = new DevExpress.XtraLayout.LayoutControlGroup();
            this.layoutControlGroup2 = new DevExpress.XtraLayout.LayoutControlGroup();
            this.layoutControlItem5 = new DevExpress.XtraLayout.LayoutControlItem();
            this.layoutControlItem8 = new DevExpress.XtraLayout.LayoutControlItem();
            this.layoutControlGroup3 = new DevExpress.XtraLayout.LayoutControlGroup();
            this.layoutControlItem1 = new DevExpress.XtraLayout.LayoutControlItem();
            this.layoutControlItem7 = new DevExpress.XtraLayout.LayoutControlItem();
            this.layoutControlItem3 = new DevExpress.XtraLayout.LayoutControlItem();
            this.layoutControlItem2 = new DevExpress.XtraLayout.LayoutControlItem();
            this.layoutControlItem6 = new DevExpress.XtraLayout.LayoutControlItem();
            this.layoutControlItem10 = new DevExpress.XtraLayout.LayoutControlItem();
            this.layoutControlItem4 = new DevExpress.XtraLayout.LayoutControlItem();
            this.layoutControlItem12 = new DevExpress.XtraLayout.LayoutControlItem();
            this.simpleSeparator2 = new DevExpress.XtraLayout.SimpleSeparator();
            this.layoutControlItem13 = new DevExpress.XtraLayout.LayoutControlItem();
            this.layoutControlItem14 = new DevExpress.XtraLayout.LayoutControlItem();
            this.layoutControlItem15 = new DevExpress.XtraLayout.LayoutControlItem();
            this.layoutControlItem9 = new DevExpress.XtraLayout.LayoutControlItem();
            this.hyperlinkLabelControl1 = new DevExpress.XtraEditors.HyperlinkLabelControl();
            this.layoutControlItem11 = new DevExpress.XtraLayout.LayoutControlItem();
            this.textEditTrida = new DevExpress.XtraEditors.TextEdit();
            this.layoutControlItem16 = new DevExpress.XtraLayout.LayoutControlItem();
            ((System.ComponentModel.ISupportInitialize)(this.layoutControl1)).BeginInit();
            this.layoutControl1.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.checkEditLayout.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.colorPickEditBarva.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.spinEditPoradi.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.checkEditSystemova.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.radioGrouptypakce.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.checkEditVisible.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.textEditVarianta.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.checkEditUzivatelska.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.comboBoxEditRole.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.comboBoxEditOdvozeno.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.VychozicheckEdit.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.textEditNazev.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.layoutControlGroup1)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.layoutControlGroup2)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.layoutControlItem5)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.layoutControlItem8)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.layoutControlGroup3)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.layoutControlItem1)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.layoutControlItem7)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.layoutControlItem3)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.layoutControlItem2)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.layoutControlItem6)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.layoutControlItem10)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.layoutControlItem4)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.layoutControlItem12)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.simpleSeparator2)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.layoutControlItem13)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.layoutControlItem14)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.layoutControlItem15)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.layoutControlItem9)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.layoutControlItem11)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.textEditTrida.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.layoutControlItem16)).BeginInit();
            this.SuspendLayout();
            // 
            // layoutControl1
            // 
            this.layoutControl1.Controls.Add(this.textEditTrida);
            this.layoutControl1.Controls.Add(this.hyperlinkLabelControl1);
            this.layoutControl1.Controls.Add(this.checkEditLayout);
            this.layoutControl1.Controls.Add(this.colorPickEditBarva);
            this.layoutControl1.Controls.Add(this.spinEditPoradi);
            this.layoutControl1.Controls.Add(this.checkEditSystemova);
            this.layoutControl1.Controls.Add(this.radioGrouptypakce);
            this.layoutControl1.Controls.Add(this.checkEditVisible);
            this.layoutControl1.Controls.Add(this.textEditVarianta);
            this.layoutControl1.Controls.Add(this.checkEditUzivatelska);
            this.layoutControl1.Controls.Add(this.comboBoxEditRole);
            this.layoutControl1.Controls.Add(this.buttonStorno);
            this.layoutControl1.Controls.Add(this.comboBoxEditOdvozeno);
            this.layoutControl1.Controls.Add(this.buttonProvest);
            this.layoutControl1.Controls.Add(this.VychozicheckEdit);
            this.layoutControl1.Controls.Add(this.textEditNazev);
            this.layoutControl1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.layoutControl1.Location = new System.Drawing.Point(0, 0);
            this.layoutControl1.Name = "layoutControl1";
            this.layoutControl1.OptionsCustomizationForm.DesignTimeCustomizationFormPositionAndSize = new System.Drawing.Rectangle(978, 323, 719, 603);
            this.layoutControl1.Root = this.layoutControlGroup1;
            this.layoutControl1.Size = new System.Drawing.Size(328, 433);
            this.layoutControl1.TabIndex = 0;
            this.layoutControl1.Text = "layoutControl1";
            // 
            // checkEditLayout
            // 
            this.checkEditLayout.Location = new System.Drawing.Point(107, 199);
            this.checkEditLayout.Name = "checkEditLayout";
            this.checkEditLayout.Properties.Caption = "Všechna nastavení";
            this.checkEditLayout.Size = new System.Drawing.Size(207, 20);
            this.checkEditLayout.StyleController = this.layoutControl1;
            this.checkEditLayout.TabIndex = 24;
            this.checkEditLayout.CheckedChanged += new System.EventHandler(this.checkEditLayout_CheckedChanged);
            // 
            // colorPickEditBarva
            // 
            this.colorPickEditBarva.EditValue = System.Drawing.Color.Empty;
            this.colorPickEditBarva.Location = new System.Drawing.Point(107, 175);
            this.colorPickEditBarva.Name = "colorPickEditBarva";
            this.colorPickEditBarva.Properties.AutomaticColor = System.Drawing.Color.Black;
            this.colorPickEditBarva.Properties.Buttons.AddRange(new DevExpress.XtraEditors.Controls.EditorButton[] {
            new DevExpress.XtraEditors.Controls.EditorButton(DevExpress.XtraEditors.Controls.ButtonPredefines.Combo)});
            this.colorPickEditBarva.Size = new System.Drawing.Size(207, 20);
            this.colorPickEditBarva.StyleController = this.layoutControl1;
            this.colorPickEditBarva.TabIndex = 23;
            // 
            // spinEditPoradi
            // 
            this.spinEditPoradi.EditValue = new decimal(new int[] {
            0,
            0,
            0,
            0});
            this.spinEditPoradi.Location = new System.Drawing.Point(107, 151);
            this.spinEditPoradi.Name = "spinEditPoradi";
            this.spinEditPoradi.Properties.Buttons.AddRange(new DevExpress.XtraEditors.Controls.EditorButton[] {
            new DevExpress.XtraEditors.Controls.EditorButton(DevExpress.XtraEditors.Controls.ButtonPredefines.Combo)});
            this.spinEditPoradi.Size = new System.Drawing.Size(207, 20);
            this.spinEditPoradi.StyleController = this.layoutControl1;
            this.spinEditPoradi.TabIndex = 22;
            // 
            // checkEditSystemova
            // 
            this.checkEditSystemova.Location = new System.Drawing.Point(107, 247);
            this.checkEditSystemova.Name = "checkEditSystemova";
            this.checkEditSystemova.Properties.Caption = "Systémové";
            this.checkEditSystemova.Size = new System.Drawing.Size(207, 20);
            this.checkEditSystemova.StyleController = this.layoutControl1;
            this.checkEditSystemova.TabIndex = 21;
            this.checkEditSystemova.CheckedChanged += new System.EventHandler(this.checkEditSystemova_CheckedChanged);
            // 
            // radioGrouptypakce
            // 
            this.radioGrouptypakce.AutoSizeInLayoutControl = true;
            this.radioGrouptypakce.Location = new System.Drawing.Point(107, 330);
            this.radioGrouptypakce.Name = "radioGrouptypakce";
            this.radioGrouptypakce.Properties.Appearance.BackColor = System.Drawing.Color.Transparent;
            this.radioGrouptypakce.Properties.Appearance.Options.UseBackColor = true;
            this.radioGrouptypakce.Properties.BorderStyle = DevExpress.XtraEditors.Controls.BorderStyles.NoBorder;
            this.radioGrouptypakce.Properties.Columns = 3;
            this.radioGrouptypakce.Properties.Items.AddRange(new DevExpress.XtraEditors.Controls.RadioGroupItem[] {
            new DevExpress.XtraEditors.Controls.RadioGroupItem(null, "Založit"),
            new DevExpress.XtraEditors.Controls.RadioGroupItem(null, "Přepsat"),
            new DevExpress.XtraEditors.Controls.RadioGroupItem(null, "Vymazat")});
            this.radioGrouptypakce.Size = new System.Drawing.Size(207, 32);
            this.radioGrouptypakce.StyleController = this.layoutControl1;
            this.radioGrouptypakce.TabIndex = 19;
            this.radioGrouptypakce.SelectedIndexChanged += new System.EventHandler(this.radioGrouptypakce_SelectedIndexChanged);
            // 
            // checkEditVisible
            // 
            this.checkEditVisible.Location = new System.Drawing.Point(107, 271);
            this.checkEditVisible.Name = "checkEditVisible";
            this.checkEditVisible.Properties.Caption = "Viditelné";
            this.checkEditVisible.Size = new System.Drawing.Size(207, 20);
            this.checkEditVisible.StyleController = this.layoutControl1;
            this.checkEditVisible.TabIndex = 17;
            // 
            // textEditVarianta
            // 
            this.textEditVarianta.Location = new System.Drawing.Point(107, 79);
            this.textEditVarianta.Name = "textEditVarianta";
            this.textEditVarianta.Size = new System.Drawing.Size(207, 20);
            this.textEditVarianta.StyleController = this.layoutControl1;
            this.textEditVarianta.TabIndex = 16;
            // 
            // checkEditUzivatelska
            // 
            this.checkEditUzivatelska.Location = new System.Drawing.Point(107, 295);
            this.checkEditUzivatelska.Name = "checkEditUzivatelska";
            this.checkEditUzivatelska.Properties.Caption = "Uživatelské";
            this.checkEditUzivatelska.Size = new System.Drawing.Size(207, 20);
            this.checkEditUzivatelska.StyleController = this.layoutControl1;
            this.checkEditUzivatelska.TabIndex = 14;
            this.checkEditUzivatelska.CheckedChanged += new System.EventHandler(this.checkEditUzivatelska_CheckedChanged);
            // 
            // comboBoxEditRole
            // 
            this.comboBoxEditRole.Location = new System.Drawing.Point(107, 127);
            this.comboBoxEditRole.Name = "comboBoxEditRole";
            this.comboBoxEditRole.Properties.Buttons.AddRange(new DevExpress.XtraEditors.Controls.EditorButton[] {
            new DevExpress.XtraEditors.Controls.EditorButton(DevExpress.XtraEditors.Controls.ButtonPredefines.Combo)});
            this.comboBoxEditRole.Size = new System.Drawing.Size(207, 20);
            this.comboBoxEditRole.StyleController = this.layoutControl1;
            this.comboBoxEditRole.TabIndex = 12;
            // 
            // buttonStorno
            // 
            this.buttonStorno.Location = new System.Drawing.Point(170, 375);
            this.buttonStorno.Name = "buttonStorno";
            this.buttonStorno.Size = new System.Drawing.Size(54, 22);
            this.buttonStorno.StyleController = this.layoutControl1;
            this.buttonStorno.TabIndex = 11;
            this.buttonStorno.Text = "Storno";
            this.buttonStorno.Click += new System.EventHandler(this.buttonStorno_Click);
            // 
            // comboBoxEditOdvozeno
            // 
            this.comboBoxEditOdvozeno.Location = new System.Drawing.Point(107, 103);
            this.comboBoxEditOdvozeno.Name = "comboBoxEditOdvozeno";
            this.comboBoxEditOdvozeno.Properties.Buttons.AddRange(new DevExpress.XtraEditors.Controls.EditorButton[] {
            new DevExpress.XtraEditors.Controls.EditorButton(DevExpress.XtraEditors.Controls.ButtonPredefines.Combo)});
            this.comboBoxEditOdvozeno.Size = new System.Drawing.Size(207, 20);
            this.comboBoxEditOdvozeno.StyleController = this.layoutControl1;
            this.comboBoxEditOdvozeno.TabIndex = 10;
            // 
            // buttonProvest
            // 
            this.buttonProvest.ImageOptions.Location = DevExpress.XtraEditors.ImageLocation.MiddleCenter;
            this.buttonProvest.Location = new System.Drawing.Point(104, 375);
            this.buttonProvest.Name = "buttonProvest";
            this.buttonProvest.Size = new System.Drawing.Size(52, 22);
            this.buttonProvest.StyleController = this.layoutControl1;
            this.buttonProvest.TabIndex = 8;
            this.buttonProvest.Text = "Provést";
            this.buttonProvest.Click += new System.EventHandler(this.buttonProvest_Click);
            // 
            // VychozicheckEdit
            // 
            this.VychozicheckEdit.Location = new System.Drawing.Point(107, 223);
            this.VychozicheckEdit.Name = "VychozicheckEdit";
            this.VychozicheckEdit.Properties.Caption = "Výchozí";
            this.VychozicheckEdit.Size = new System.Drawing.Size(207, 20);
            this.VychozicheckEdit.StyleController = this.layoutControl1;
            this.VychozicheckEdit.TabIndex = 5;
            // 
            // textEditNazev
            // 
            this.textEditNazev.Location = new System.Drawing.Point(107, 14);
            this.textEditNazev.Name = "textEditNazev";
            this.textEditNazev.Size = new System.Drawing.Size(207, 20);
            this.textEditNazev.StyleController = this.layoutControl1;
            this.textEditNazev.TabIndex = 4;
            // 
            // layoutControlGroup1
            // 
            this.layoutControlGroup1.CustomizationFormText = "Root";
            this.layoutControlGroup1.EnableIndentsWithoutBorders = DevExpress.Utils.DefaultBoolean.True;
            this.layoutControlGroup1.GroupBordersVisible = false;
            this.layoutControlGroup1.Items.AddRange(new DevExpress.XtraLayout.BaseLayoutItem[] {
            this.layoutControlGroup2,
            this.layoutControlGroup3});
            this.layoutControlGroup1.Name = "Root";
            this.layoutControlGroup1.Padding = new DevExpress.XtraLayout.Utils.Padding(0, 0, 0, 0);
            this.layoutControlGroup1.Size = new System.Drawing.Size(328, 433);
            this.layoutControlGroup1.TextVisible = false;
            // 
            // layoutControlGroup2
            // 
            this.layoutControlGroup2.CustomizationFormText = "layoutControlGroup2";
            this.layoutControlGroup2.EnableIndentsWithoutBorders = DevExpress.Utils.DefaultBoolean.True;
            this.layoutControlGroup2.GroupBordersVisible = false;
            this.layoutControlGroup2.Items.AddRange(new DevExpress.XtraLayout.BaseLayoutItem[] {
            this.layoutControlItem5,
            this.layoutControlItem8});
            this.layoutControlGroup2.Location = new System.Drawing.Point(0, 366);
            this.layoutControlGroup2.Name = "layoutControlGroup2";
            this.layoutControlGroup2.Padding = new DevExpress.XtraLayout.Utils.Padding(0, 0, 0, 0);
            this.layoutControlGroup2.Size = new System.Drawing.Size(328, 67);
            // 
            // layoutControlItem5
            // 
            this.layoutControlItem5.Control = this.buttonProvest;
            this.layoutControlItem5.CustomizationFormText = "layoutControlItem5";
            this.layoutControlItem5.Location = new System.Drawing.Point(0, 0);
            this.layoutControlItem5.Name = "layoutControlItem5";
            this.layoutControlItem5.Size = new System.Drawing.Size(161, 63);
            this.layoutControlItem5.Spacing = new DevExpress.XtraLayout.Utils.Padding(100, 5, 5, 10);
            this.layoutControlItem5.TextSize = new System.Drawing.Size(0, 0);
            this.layoutControlItem5.TextVisible = false;
            // 
            // layoutControlItem8
            // 
            this.layoutControlItem8.Control = this.buttonStorno;
            this.layoutControlItem8.CustomizationFormText = "Storno";
            this.layoutControlItem8.Location = new System.Drawing.Point(161, 0);
            this.layoutControlItem8.Name = "layoutControlItem8";
            this.layoutControlItem8.Size = new System.Drawing.Size(163, 63);
            this.layoutControlItem8.Spacing = new DevExpress.XtraLayout.Utils.Padding(5, 100, 5, 10);
            this.layoutControlItem8.Text = "Storno";
            this.layoutControlItem8.TextSize = new System.Drawing.Size(0, 0);
            this.layoutControlItem8.TextVisible = false;
            // 
            // layoutControlGroup3
            // 
            this.layoutControlGroup3.CustomizationFormText = "layoutControlGroup3";
            this.layoutControlGroup3.EnableIndentsWithoutBorders = DevExpress.Utils.DefaultBoolean.True;
            this.layoutControlGroup3.GroupBordersVisible = false;
            this.layoutControlGroup3.Items.AddRange(new DevExpress.XtraLayout.BaseLayoutItem[] {
            this.layoutControlItem1,
            this.layoutControlItem7,
            this.layoutControlItem3,
            this.layoutControlItem2,
            this.layoutControlItem6,
            this.layoutControlItem10,
            this.layoutControlItem4,
            this.layoutControlItem12,
            this.simpleSeparator2,
            this.layoutControlItem13,
            this.layoutControlItem14,
            this.layoutControlItem15,
            this.layoutControlItem9,
            this.layoutControlItem16,
            this.layoutControlItem11});
            this.layoutControlGroup3.Location = new System.Drawing.Point(0, 0);
            this.layoutControlGroup3.Name = "layoutControlGroup3";
            this.layoutControlGroup3.OptionsItemText.AlignControlsWithHiddenText = true;
            this.layoutControlGroup3.OptionsItemText.TextAlignMode = DevExpress.XtraLayout.TextAlignModeGroup.AlignLocal;
            this.layoutControlGroup3.Padding = new DevExpress.XtraLayout.Utils.Padding(10, 10, 10, 0);
            this.layoutControlGroup3.Size = new System.Drawing.Size(328, 366);
            // 
            // layoutControlItem1
            // 
            this.layoutControlItem1.Control = this.textEditNazev;
            this.layoutControlItem1.CustomizationFormText = "Název nastavení";
            this.layoutControlItem1.Location = new System.Drawing.Point(0, 0);
            this.layoutControlItem1.Name = "layoutControlItem1";
            this.layoutControlItem1.Size = new System.Drawing.Size(304, 24);
            this.layoutControlItem1.Text = "Název nastavení";
            this.layoutControlItem1.TextSize = new System.Drawing.Size(81, 13);
            // 
            // layoutControlItem7
            // 
            this.layoutControlItem7.Control = this.comboBoxEditOdvozeno;
            this.layoutControlItem7.CustomizationFormText = "Odvozeno z";
            this.layoutControlItem7.Location = new System.Drawing.Point(0, 89);
            this.layoutControlItem7.Name = "layoutControlItem7";
            this.layoutControlItem7.Size = new System.Drawing.Size(304, 24);
            this.layoutControlItem7.Text = "Odvozeno z";
            this.layoutControlItem7.TextSize = new System.Drawing.Size(81, 13);
            // 
            // layoutControlItem3
            // 
            this.layoutControlItem3.Control = this.comboBoxEditRole;
            this.layoutControlItem3.CustomizationFormText = "Role";
            this.layoutControlItem3.Location = new System.Drawing.Point(0, 113);
            this.layoutControlItem3.Name = "layoutControlItem3";
            this.layoutControlItem3.Size = new System.Drawing.Size(304, 24);
            this.layoutControlItem3.Text = "Role";
            this.layoutControlItem3.TextSize = new System.Drawing.Size(81, 13);
            // 
            // layoutControlItem2
            // 
            this.layoutControlItem2.Control = this.VychozicheckEdit;
            this.layoutControlItem2.CustomizationFormText = "layoutControlItem2";
            this.layoutControlItem2.Location = new System.Drawing.Point(0, 209);
            this.layoutControlItem2.Name = "layoutControlItem2";
            this.layoutControlItem2.Size = new System.Drawing.Size(304, 24);
            this.layoutControlItem2.TextSize = new System.Drawing.Size(81, 0);
            this.layoutControlItem2.TextVisible = false;
            // 
            // layoutControlItem6
            // 
            this.layoutControlItem6.Control = this.checkEditUzivatelska;
            this.layoutControlItem6.CustomizationFormText = "layoutControlItem6";
            this.layoutControlItem6.Location = new System.Drawing.Point(0, 281);
            this.layoutControlItem6.Name = "layoutControlItem6";
            this.layoutControlItem6.Size = new System.Drawing.Size(304, 24);
            this.layoutControlItem6.TextSize = new System.Drawing.Size(81, 0);
            this.layoutControlItem6.TextVisible = false;
            // 
            // layoutControlItem10
            // 
            this.layoutControlItem10.Control = this.textEditVarianta;
            this.layoutControlItem10.CustomizationFormText = "V režimu";
            this.layoutControlItem10.Location = new System.Drawing.Point(0, 65);
            this.layoutControlItem10.Name = "layoutControlItem10";
            this.layoutControlItem10.Size = new System.Drawing.Size(304, 24);
            this.layoutControlItem10.Text = "V režimu";
            this.layoutControlItem10.TextSize = new System.Drawing.Size(81, 13);
            // 
            // layoutControlItem4
            // 
            this.layoutControlItem4.Control = this.checkEditVisible;
            this.layoutControlItem4.Location = new System.Drawing.Point(0, 257);
            this.layoutControlItem4.Name = "layoutControlItem4";
            this.layoutControlItem4.Size = new System.Drawing.Size(304, 24);
            this.layoutControlItem4.Text = "Viditelný";
            this.layoutControlItem4.TextSize = new System.Drawing.Size(81, 0);
            this.layoutControlItem4.TextVisible = false;
            // 
            // layoutControlItem12
            // 
            this.layoutControlItem12.Control = this.radioGrouptypakce;
            this.layoutControlItem12.Location = new System.Drawing.Point(0, 316);
            this.layoutControlItem12.Name = "layoutControlItem12";
            this.layoutControlItem12.Size = new System.Drawing.Size(304, 36);
            this.layoutControlItem12.Text = "Typ akce";
            this.layoutControlItem12.TextSize = new System.Drawing.Size(81, 13);
            // 
            // simpleSeparator2
            // 
            this.simpleSeparator2.AllowHotTrack = false;
            this.simpleSeparator2.Location = new System.Drawing.Point(0, 305);
            this.simpleSeparator2.Name = "simpleSeparator2";
            this.simpleSeparator2.Size = new System.Drawing.Size(304, 11);
            this.simpleSeparator2.Spacing = new DevExpress.XtraLayout.Utils.Padding(0, 0, 5, 5);
            // 
            // layoutControlItem13
            // 
            this.layoutControlItem13.Control = this.checkEditSystemova;
            this.layoutControlItem13.Location = new System.Drawing.Point(0, 233);
            this.layoutControlItem13.Name = "layoutControlItem13";
            this.layoutControlItem13.Size = new System.Drawing.Size(304, 24);
            this.layoutControlItem13.TextSize = new System.Drawing.Size(81, 0);
            this.layoutControlItem13.TextVisible = false;
            // 
            // layoutControlItem14
            // 
            this.layoutControlItem14.Control = this.spinEditPoradi;
            this.layoutControlItem14.Location = new System.Drawing.Point(0, 137);
            this.layoutControlItem14.Name = "layoutControlItem14";
            this.layoutControlItem14.Size = new System.Drawing.Size(304, 24);
            this.layoutControlItem14.Text = "Pořadí";
            this.layoutControlItem14.TextSize = new System.Drawing.Size(81, 13);
            // 
            // layoutControlItem15
            // 
            this.layoutControlItem15.Control = this.colorPickEditBarva;
            this.layoutControlItem15.Location = new System.Drawing.Point(0, 161);
            this.layoutControlItem15.Name = "layoutControlItem15";
            this.layoutControlItem15.Size = new System.Drawing.Size(304, 24);
            this.layoutControlItem15.Text = "Barva";
            this.layoutControlItem15.TextSize = new System.Drawing.Size(81, 13);
            // 
            // layoutControlItem9
            // 
            this.layoutControlItem9.Control = this.checkEditLayout;
            this.layoutControlItem9.Location = new System.Drawing.Point(0, 185);
            this.layoutControlItem9.Name = "layoutControlItem9";
            this.layoutControlItem9.Size = new System.Drawing.Size(304, 24);
            this.layoutControlItem9.TextSize = new System.Drawing.Size(81, 0);
            this.layoutControlItem9.TextVisible = false;
            // 
            // hyperlinkLabelControl1
            // 
            this.hyperlinkLabelControl1.Location = new System.Drawing.Point(107, 38);
            this.hyperlinkLabelControl1.Name = "hyperlinkLabelControl1";
            this.hyperlinkLabelControl1.Size = new System.Drawing.Size(66, 13);
            this.hyperlinkLabelControl1.StyleController = this.layoutControl1;
            this.hyperlinkLabelControl1.TabIndex = 25;
            this.hyperlinkLabelControl1.Text = "více informací";
            this.hyperlinkLabelControl1.HyperlinkClick += new DevExpress.Utils.HyperlinkClickEventHandler(this.hyperlinkLabelControl1_HyperlinkClick);
            // 
            // layoutControlItem11
            // 
            this.layoutControlItem11.ContentVertAlignment = DevExpress.Utils.VertAlignment.Center;
            this.layoutControlItem11.Control = this.hyperlinkLabelControl1;
            this.layoutControlItem11.Location = new System.Drawing.Point(0, 24);
            this.layoutControlItem11.Name = "layoutControlItem11";
            this.layoutControlItem11.Size = new System.Drawing.Size(304, 17);
            this.layoutControlItem11.Text = " ";
            this.layoutControlItem11.TextSize = new System.Drawing.Size(81, 0);
            this.layoutControlItem11.TextVisible = false;
            // 
            // textEditTrida
            // 
            this.textEditTrida.Location = new System.Drawing.Point(107, 55);
            this.textEditTrida.Name = "textEditTrida";
            this.textEditTrida.Size = new System.Drawing.Size(207, 20);
            this.textEditTrida.StyleController = this.layoutControl1;
            this.textEditTrida.TabIndex = 26;
            // 
            // layoutControlItem16
            // 
            this.layoutControlItem16.Control = this.textEditTrida;
            this.layoutControlItem16.Location = new System.Drawing.Point(0, 41);
            this.layoutControlItem16.Name = "layoutControlItem16";
            this.layoutControlItem16.Size = new System.Drawing.Size(304, 24);
            this.layoutControlItem16.Text = "Třída";
            this.layoutControlItem16.TextSize = new System.Drawing.Size(81, 13);
            // 
            // UlozitNastaveniJakoForm2
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
            this.ClientSize = new System.Drawing.Size(328, 433);
            this.Controls.Add(this.layoutControl1);
            this.IconOptions.ImageUri.Uri = "scheduling/viewsettings";
            this.Name = "UlozitNastaveniJakoForm2";
            this.ShowInTaskbar = false;
            this.Text = "Uložení nastavení formuláře";
            ((System.ComponentModel.ISupportInitialize)(this.layoutControl1)).EndInit();
            this.layoutControl1.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.checkEditLayout.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.colorPickEditBarva.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.spinEditPoradi.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.checkEditSystemova.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.radioGrouptypakce.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.checkEditVisible.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.textEditVarianta.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.checkEditUzivatelska.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.comboBoxEditRole.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.comboBoxEditOdvozeno.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.VychozicheckEdit.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.textEditNazev.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.layoutControlGroup1)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.layoutControlGroup2)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.layoutControlItem5)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.layoutControlItem8)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.layoutControlGroup3)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.layoutControlItem1)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.layoutControlItem7)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.layoutControlItem3)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.layoutControlItem2)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.layoutControlItem6)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.layoutControlItem10)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.layoutControlItem4)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.layoutControlItem12)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.simpleSeparator2)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.layoutControlItem13)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.layoutControlItem14)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.layoutControlItem15)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.layoutControlItem9)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.layoutControlItem11)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.textEditTrida.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.layoutControlItem16)).EndInit();
            this.ResumeLayout(false);
        }

        #endregion

        private DevExpress.XtraLayout.LayoutControl layoutControl1;
        private DevExpress.XtraEditors.SimpleButton buttonProvest;
        private DevExpress.XtraEditors.CheckEdit VychozicheckEdit;
        private DevExpress.XtraEditors.TextEdit textEditNazev;
        private DevExpress.XtraLayout.LayoutControlGroup layoutControlGroup1;
        private DevExpress.XtraLayout.LayoutControlGroup layoutControlGroup2;
        private DevExpress.XtraLayout.LayoutControlItem layoutControlItem5;
        private DevExpress.XtraLayout.LayoutControlGroup layoutControlGroup3;
        private DevExpress.XtraLayout.LayoutControlItem layoutControlItem1;
        private DevExpress.XtraLayout.LayoutControlItem layoutControlItem2;
        private DevExpress.XtraEditors.SimpleButton buttonStorno;
        /// <summary>
        /// Holds DataToString wrappers of parent records; code reads their Data when saving a
        /// system record.
        /// </summary>
        private DevExpress.XtraEditors.ComboBoxEdit comboBoxEditOdvozeno;
        private DevExpress.XtraLayout.LayoutControlItem layoutControlItem8;
        private DevExpress.XtraLayout.LayoutControlItem layoutControlItem7;
        /// <summary>
        /// Holds Role objects themselves, so EditValue is cast straight to Role.
        /// </summary>
        private DevExpress.XtraEditors.ComboBoxEdit comboBoxEditRole;
        private DevExpress.XtraLayout.LayoutControlItem layoutControlItem3;
        private DevExpress.XtraEditors.CheckEdit checkEditUzivatelska;
        private DevExpress.XtraLayout.LayoutControlItem layoutControlItem6;
        private DevExpress.XtraEditors.TextEdit textEditVarianta;
        private DevExpress.XtraLayout.LayoutControlItem layoutControlItem10;
        private DevExpress.XtraEditors.CheckEdit checkEditVisible;
        private DevExpress.XtraLayout.LayoutControlItem layoutControlItem4;
        /// <summary>
        /// Its three items are laid out in one row; their order is what SelectedAction casts to
        /// SaveActionType.
        /// </summary>
        private DevExpress.XtraEditors.RadioGroup radioGrouptypakce;
        private DevExpress.XtraLayout.LayoutControlItem layoutControlItem12;
        private DevExpress.XtraLayout.SimpleSeparator simpleSeparator2;
        private DevExpress.XtraEditors.CheckEdit checkEditSystemova;
        private DevExpress.XtraLayout.LayoutControlItem layoutControlItem13;
        private DevExpress.XtraEditors.ColorPickEdit colorPickEditBarva;
        /// <summary>
        /// Starts at zero from the designer and supplies the stored order value.
        /// </summary>
        private DevExpress.XtraEditors.SpinEdit spinEditPoradi;
        private DevExpress.XtraLayout.LayoutControlItem layoutControlItem14;
        private DevExpress.XtraLayout.LayoutControlItem layoutControlItem15;
        private DevExpress.XtraEditors.CheckEdit checkEditLayout;
        private DevExpress.XtraLayout.LayoutControlItem layoutControlItem9;
        private DevExpress.XtraEditors.TextEdit textEditTrida;
        private DevExpress.XtraEditors.HyperlinkLabelControl hyperlinkLabelControl1;
        private DevExpress.XtraLayout.LayoutControlItem layoutControlItem11;
        private DevExpress.XtraLayout.LayoutControlItem layoutControlItem16;
    }
}
