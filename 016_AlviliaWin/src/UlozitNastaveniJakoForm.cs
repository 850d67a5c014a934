/*
 * A dialog that saves the settings of `SerializableControl` as a `Serializace` record, either
 * updating `Serialization` or creating one when it is null. Advanced mode is applied through the
 * `IsAdvancedMode` setter, and clicking `layoutControlItem13` turns it on. When it is off, the
 * extra layout rows are hidden; when it is on, they are filled from the form's current
 * serialization, parent candidates and roles. Saving checks the name, copies the editor values
 * onto the record, enforces the naming and duplicate rules, then persists the record and closes.
 */
using System;
using System.Linq;
using DevExpress.XtraEditors;
using DevExpress.XtraLayout.Utils;
using Torravio.Framework;
using Torravio.Framework.Application;
using static Torravio.Framework.SupervisorCore;
using Torravio.Win;
using Alvilia.Aplikace;
using LogSeverityEnum = Torravio.Framework.LogSeverityEnum;
using Role = Alvilia.Aplikace.Role;

namespace Alvilia.Win
{
	public partial class UlozitNastaveniJakoForm : AXDialogoveOkno
	{
		/// <summary>
		/// The name is prefilled when the form has no serialization, and `ValidateBeforeSave`
		/// rejects it for non-system records.
		/// </summary>
		private const string ZAKLADNI_NAZEV = "Základní";

		/// <summary>
		/// Taken in the constructor and used to list roles. `Dispose` disposes it.
		/// </summary>
		private readonly DevExpress.Xpo.Session _session;
		private bool _isAdvancedMode;


		/// <summary>
		/// Advanced mode only acts when this is an `AXForm`, so assign it before setting
		/// `IsAdvancedMode`.
		/// </summary>
		public IAXPersistentSerializable SerializableControl;
		/// <summary>
		/// When null, `SaveSettings` creates a new record through `AplikaceHelper`. Role
		/// preselection in `LoadRoles` reads this field, not the form's serialization.
		/// </summary>
		public Serializace Serialization;
		public AXFormTask Task;


		public bool UzivatelskyMod { get; set; }

		public bool IsAdvancedMode
		{
			get => _isAdvancedMode;
			// Visibility changes at once when the value is set, so a later change to
			// `SerializableControl` is not picked up.
			set
			{
				_isAdvancedMode = value;
				SetAdvancedModeVisibility(value);
			}
		}

		public UlozitNastaveniJakoForm()
		{
			InitializeComponent();
			_session = SupervisorCore.GetSession();

			Load += OnFormLoad;
		}

		private void OnFormLoad(object sender, EventArgs e)
		{
			ClientSize = layoutControl1.Root.MinSize;
		}

		private void buttonUlozit_Click(object sender, EventArgs e)
		{
			SaveSettings();
		}
		private void layoutControlItem13_Click(object sender, EventArgs e)
		{
			IsAdvancedMode = true;
		}
		private void SetAdvancedModeVisibility(bool showAdvanced)
		{
			if (!(SerializableControl is AXForm form))
			{
				return;
			}

			// Both branches start from visible. In advanced mode the value is then overwritten
			// when the form's serialization is a `Serializace`.
			checkEditVisible.Checked = true;

			if (!showAdvanced)
			{
				HideAdvancedFields();
			}
			else
			{
				LoadAdvancedFieldsData(form);
			}
		}
		/// <summary>
		/// This hides the default, role, visible, parent, type and variant rows. The name, class,
		/// build and user rows stay.
		/// </summary>
		private void HideAdvancedFields()
		{
			var hideVisibility = LayoutVisibility.Never;

			layoutControlItem2.Visibility = hideVisibility;
			layoutControlItem3.Visibility = hideVisibility;
			layoutControlItem4.Visibility = hideVisibility;
			layoutControlItem7.Visibility = hideVisibility;
			layoutControlItem9.Visibility = hideVisibility;
			layoutControlItem10.Visibility = hideVisibility;
		}
		private void LoadAdvancedFieldsData(AXForm form)
		{
			if (form.Serialization is Serializace serialization)
			{
				checkEditVisible.Checked = serialization.Viditelna;
				textEditTrida.EditValue = serialization.Trida;
				textEditVRezimu.EditValue = serialization.Varianta;
			}

			LoadParentSerializations(form);
			LoadRoles();

			if (form.Serialization == null)
			{
				textEditNazev.EditValue = ZAKLADNI_NAZEV;
				VychozicheckEdit.Checked = true;
			}
		}
		private void LoadParentSerializations(AXForm form)
		{
			// Only serializations with no role and no user are offered as parents. The form's
			// current one is preselected by reference equality.
			foreach (IAXSerialization item in Serializace.Query(form.SerializationType).Where(x => x.Role == null && x.Uzivatel == null))
			{
				comboBoxEditOdvozeno.Properties.Items.Add(item);

				if (item == form.Serialization)
				{
					comboBoxEditOdvozeno.SelectedItem = item;
				}
			}
		}
		private void LoadRoles()
		{
			foreach (Role role in _session.Query<Role>())
			{
				comboBoxEditRole.Properties.Items.Add(role);

				// Selects the role that is assigned to the loaded view.
				if (Serialization?.Role != null && Serialization.Role.Oid == role.Oid)
				{
					comboBoxEditRole.EditValue = role;
				}
			}
		}

		/// <summary>
		/// An invalid name or a missing record returns and leaves the dialog open. Any exception
		/// thrown while setting properties, validating or saving is shown, and the dialog still
		/// closes.
		/// </summary>
		private void SaveSettings()
		{
			if (!ValidateInput())
			{
				return;
			}

			if (SerializableControl == null)
			{
				return;
			}

			try
			{
				if (Serialization == null)
				{
					Serialization = AplikaceHelper.DejNovouSerializaciObjektu(textEditNazev.Text, textEditVRezimu.Text, SerializableControl, false, null);
				}

				if (Serialization == null)
				{
					return;
				}

				SetSerializationProperties();

				ValidateBeforeSave();
				Serialization.Save();

				SupervisorCore.ShowDialogMessage("Nastavení bylo uloženo.");
			}
			catch (Exception exception)
			{
				SupervisorCore.ShowException(exception, LogSeverityEnum.Debug);
			}
			Close();
		}
		private bool ValidateInput()
		{
			if (string.IsNullOrWhiteSpace(textEditNazev.Text))
			{
				SupervisorCore.ShowDialogMessage("Název nastavení nesmí být prázdný");
				return false;
			}
			return true;
		}
		private void SetSerializationProperties()
		{
			// This is computed before `Uzivatel` is assigned. For example, a record with no user
			// and the user box ticked becomes default even when `VychozicheckEdit` is unticked.
			bool isNewUserSerialization = checkEditUzivatelska.Checked && Serialization.Uzivatel == null;

			Serialization.Viditelna = checkEditVisible.Checked;
			Serialization.Parent = comboBoxEditOdvozeno.EditValue as IAXSerialization;
			Serialization.XmlSerialization = ISerializableHelper.SerializeSetting((IAXSerializableBase)SerializableControl, SupervisorCore.UserMode);

			// With no role selected, the record keeps its existing role.
			if (comboBoxEditRole.EditValue is Role role)
			{
				Serialization.Role = role.GetDataObject(Serialization.Session) as Role;
			}

			if (checkEditUzivatelska.Checked)
			{
				Serialization.Uzivatel = Serialization.Session.GetObjectByKey<Uzivatel>(Uzivatel.OidPrihlasenehoUzivatele);
			}
			else
			{
				// This throws for plain users before the user link is cleared, so the record stays
				// untouched in memory.
				ValidateNonUserPermissions();
				Serialization.Uzivatel = null;
			}

			Serialization.Vychozi = isNewUserSerialization || VychozicheckEdit.Checked;
		}
		private void ValidateNonUserPermissions()
		{
			if (SupervisorCore.UserMode == UserTypeEnum.Uzivatel)
			{
				throw new Exception("Nedostatečná práva k uložení jiného než uživatelského nastavení.");
			}
		}
		private void ValidateBeforeSave()
		{
			if (!Serialization.Systemove && Serialization.Nazev == ZAKLADNI_NAZEV)
			{
				throw new Exception("Podnikový pohled se nemůže jmenovat 'Základní'");
			}

			// The duplicate check compares name, class, variant, system flag, user and role.
			if (Serializace.ExistujeDuplicitniNazev(Serialization.Session, Serialization.Nazev, Serialization.Trida, Serialization.Varianta,
				Serialization.Systemove, Serialization.Uzivatel, Serialization.Role, Serialization))
			{
				throw new Exception("Pohled s názvem '" + Serialization.Nazev + "' již existuje. Zvolte jiný název.");
			}
		}
	}
}
