/*
 * Lets the user download or upload a Serializace record linked to a source object, which is either
 * an AXForm or a Serializace. The caller sets SourceObject first and Typ second, because the Typ
 * setter only configures the controls when a source is present. In download mode, the combo box is
 * filled with matching serializations from the system session. Clicking the button copies and
 * saves the chosen one, then reopens it for editing in place of the source form. In upload mode,
 * the button calls the instance KopirujSerializaci on the source's serialization. The dialog
 * closes after either path.
 */
using Torravio.Framework;
using DevExpress.Xpo;
using Alvilia.Aplikace;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

namespace Alvilia.Win
{
    public partial class AzureForm : DevExpress.XtraEditors.XtraForm
    {
        private object _SourceObject;

        public AzureForm()
        {
            InitializeComponent();
        }

        public object SourceObject
        {
            get
            {
                return this._SourceObject;
            }
            set
            {
                // Reference comparison: assigning the same instance again returns early and leaves
                // the text box as it is.
                if (this._SourceObject == value) return;
                _SourceObject = value;
                // Only an AXForm with a non-null Serialization writes a name into the text box; a
                // Serializace source leaves it unchanged.
                if (_SourceObject is AXForm)
                {
                    AXForm f = (AXForm)_SourceObject;
                    if (f.Serialization != null)
                        textEdit1.Text = f.Serialization.Name;
                }
            }
        }

        private AzureFormEnum _Typ;
        public AzureFormEnum Typ
        {
            get
            {
                return _Typ;
            }
            set
            {
                this._Typ = value;
                // Setting Typ while SourceObject is still null stores the value but leaves the
                // designer texts and visibility untouched. Combo items are never cleared here, so
                // each Stahnout assignment appends the query results again.
                if (SourceObject != null)
                {
                    switch (value)
                    {
                        case AzureFormEnum.Stahnout:
                            simpleButton1.Text = "Stáhnout";
                            // Nejprve sestav kolekci k dohledání
                            IEnumerable<Serializace> kol = new List<Serializace>();
                            if (SourceObject is AXForm)
                            {
                                AXForm f = (AXForm)this.SourceObject;
                                // Matches by the form's SerializationType only.
                                kol = Serializace.Query(f.SerializationType, Alvilia.Aplikace.SupervisorKlasikCore.SystemovaSession).ToList();
                            }
                            if (this.SourceObject is Alvilia.Aplikace.Serializace)
                            {
                                Alvilia.Aplikace.Serializace f = (Alvilia.Aplikace.Serializace)this.SourceObject;
                                // Matches by class and variant of the given serialization.
                                kol = Serializace.Query(f.Trida, f.Varianta, Alvilia.Aplikace.SupervisorKlasikCore.SystemovaSession, true).ToList();
                            }
                            // Vlastní plnění ComboBoxu dostupnými serializacemi
                            foreach (Serializace ser in kol)
                            {
                                // The wrapper keeps the Serializace in Data for the click handler
                                // and shows DejDlouhyPopis as its text.
                                comboBoxEdit1.Properties.Items.Add(new Torravio.Framework.DataToString<Serializace>(ser, (x => {
                                    return x.DejDlouhyPopis();
                                })));
                                // With no results this never runs, so nothing is selected and the
                                // click handler skips the copy.
                                comboBoxEdit1.SelectedIndex = 0;
                            }
                            textEdit1.Visible = false;
                            this.simpleButton1.Text = "Stáhnout";
                            break;
                        case AzureFormEnum.Nahrat:
                            this.simpleButton1.Text = "Nahrát";
                            this.comboBoxEdit1.Visible = false;
                            break;
                        default:
                            break;
                    }
                }
            }
        }

        private void simpleButton1_Click(object sender, EventArgs e)
        {
            if (this.Typ == AzureFormEnum.Stahnout)
            {
                // A null or foreign SelectedItem fails this test; the dialog then just closes.
                if (comboBoxEdit1.SelectedItem is Torravio.Framework.DataToString<Serializace>)
                {
                    Serializace ser = ((Torravio.Framework.DataToString<Serializace>)comboBoxEdit1.SelectedItem).Data;
                    // Kopírování
                    try
                    {
                        // Tracking starts before the copy so that Ulozit persists the new record.
                        Serializace.ZacniSledovatZmeny();
                        Serializace cj = Serializace.KopirujSerializaci(ser, null, false);
                        Serializace.Ulozit();
                        if (this.SourceObject is AXForm)
                        {
                            AXFormTask ta = ((AXForm)SourceObject).Task;
                            if (ta != null)
                            {
                                // Opens the editor for the saved copy, passing the task name as
                                // the named parameter "nazevUlohy"; the result is shown only if it
                                // is an AXForm.
                                var form = ((AkceSpusteniAkce)new AkceSpusteniAkce()).
                                SpustAkci(null, new object[] { Alvilia.Aplikace.AkceSpusteniAkce.TypAkceEnum.EditCiselnikSform, cj, new Torravio.Framework.NamedParameter() { Name = "nazevUlohy", Value = ta.Name } }) as AXForm;
                                if (form != null) form.Show();
                            }
                            ((AXForm)SourceObject).Close(true, false);
                        }
                    }
                    catch (Exception ex)
                    {
                        // An error is shown, and the dialog still closes below.
                        SupervisorCore.ShowException(ex);
                    }
                }
                this.Close();
            }
            else if (this.Typ == AzureFormEnum.Nahrat)
            {
                Serializace ser = null;
                if (SourceObject is AXForm)
                {
                    AXForm f = (AXForm)this.SourceObject;
                    var typ = f.SerializationType;
                    // An AXForm whose Serialization is not a Serializace leaves ser null, so
                    // nothing is uploaded.
                    if (f.Serialization is Alvilia.Aplikace.Serializace)
                        ser = (Alvilia.Aplikace.Serializace)f.Serialization;
                }
                if (this.SourceObject is Alvilia.Aplikace.Serializace)
                {
                    ser = (Alvilia.Aplikace.Serializace)this.SourceObject;
                }
                if (ser != null)
                {
                    try
                    {
                        ser.KopirujSerializaci(Alvilia.Aplikace.SupervisorKlasikCore.SystemovaSession, false);
                    }
                    catch (Exception ex)
                    {
                        Torravio.Framework.SupervisorCore.ShowException(ex);
                    }
                }
                this.Close();
            }

        }

        /// <summary>
        /// Chooses between the combo-box copy path and the upload path in both the Typ setter and
        /// the click handler.
        /// </summary>
        public enum AzureFormEnum
        {
            Stahnout, Nahrat
        }
    }
}
