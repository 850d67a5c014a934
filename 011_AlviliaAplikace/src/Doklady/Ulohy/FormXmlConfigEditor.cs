/*
 * Lets a user edit a configuration object in a property grid and returns it as XML. The
 * constructor deserializes the given XML into configType with XmlSerializer, or creates a fresh
 * instance when the XML is empty or whitespace, and hands that instance to the grid, which edits
 * it in place. Saving serializes the same instance into ResultXml, sets DialogResult to OK and
 * closes, so callers should read ResultXml only after an OK result; it stays null otherwise.
 * OnLoad centres the form on a screen when no owner is set.
 */
using System;
using DevExpress.XtraEditors;
using System.ComponentModel;
using DevExpress.XtraEditors.Controls;
using System.Windows.Forms;

using System.Drawing;
using System.Xml.Serialization;
using System.IO;

namespace Alvilia.Aplikace.Doklady.Ulohy
{
    /// <summary>
    /// Represents a form for editing XML-based configurations dynamically.
    /// </summary>
    public class FormXmlConfigEditor : XtraForm
    {
        /// <summary>
        /// The object shared by the grid and btnSave_Click, which serializes whatever state the
        /// grid left in it.
        /// </summary>
        private object configInstance;
        private IContainer components;
        private DevExpress.XtraVerticalGrid.PropertyGridControl propertyGridControl1;
        private System.Windows.Forms.Button btnSave;
        private DevExpress.XtraEditors.PanelControl panelControl1;
        
        /// <summary>
        /// Gets the result XML output after configuration properties edit.
        /// </summary>
        public string ResultXml { get; private set; }

        /// <summary>
        /// Triggers center-positioning when no explicit owner is assigned.
        /// </summary>
        protected override void OnLoad(EventArgs e)
        {
            // CenterParent needs an owner; without one the centre is computed here on the screen
            // of the first open form, or on the primary screen when no form is open.
            if (StartPosition == FormStartPosition.CenterParent && Owner == null)
            {
                Form mainForm = Application.OpenForms.Count > 0 ? Application.OpenForms[0] : null;
                Rectangle screenArea = mainForm != null
                    ? Screen.FromControl(mainForm).WorkingArea
                    : Screen.PrimaryScreen.WorkingArea;

                // Switching to Manual makes the computed Location take effect instead of the start
                // position.
                StartPosition = FormStartPosition.Manual;
                // On a 1920-wide working area starting at 0, a 600-wide form gets Left (1920 -
                // 600) / 2 = 660.
                Location = new Point(
                    screenArea.Left + (screenArea.Width - Width) / 2,
                    screenArea.Top + (screenArea.Height - Height) / 2);
            }

            base.OnLoad(e);
        }
        
        /// <summary>
        /// Initializes a new instance of the <see cref="FormXmlConfigEditor"/> class.
        /// </summary>
        /// <param name="xml">The XML representation of the configuration to load.</param>
        /// <param name="configType">The type of the configuration object.</param>
        public FormXmlConfigEditor(string xml, Type configType)
        {
            InitializeComponent();
            if (!string.IsNullOrWhiteSpace(xml))
            {
                // Malformed XML or XML not matching configType makes XmlSerializer throw
                // InvalidOperationException out of the constructor.
                configInstance = DeserializeFromXml(xml, configType);
            }
            else
            {
                // Activator.CreateInstance needs a public parameterless constructor on configType
                // and throws otherwise.
                configInstance = Activator.CreateInstance(configType);
            }
            
            propertyGridControl1.SelectedObject = configInstance;
        }

        private object DeserializeFromXml(string xml, Type configType)
        {
            XmlSerializer serializer = new XmlSerializer(configType);
            using (StringReader reader = new StringReader(xml))
            {
                return serializer.Deserialize(reader);
            }
        }
        
        private string SerializeToXml(object instance)
        {
            // Uses the runtime type of the instance, which is configType or whatever
            // deserialization produced.
            XmlSerializer serializer = new XmlSerializer(instance.GetType());
            using (StringWriter writer = new StringWriter())
            {
                serializer.Serialize(writer, instance);
                return writer.ToString();
            }
        }

        private void btnSave_Click(object sender, EventArgs e)
        {
            // Serialization reflects all grid edits because the grid changed configInstance
            // directly.
            ResultXml = SerializeToXml(configInstance);
            
            DialogResult = System.Windows.Forms.DialogResult.OK;
            Close();
        }

        /// <summary>
        /// Releases used component resources.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            // Only components owned through the container are disposed here; the base call handles
            // the controls.
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            propertyGridControl1 = new DevExpress.XtraVerticalGrid.PropertyGridControl();
            btnSave = new System.Windows.Forms.Button();
            panelControl1 = new DevExpress.XtraEditors.PanelControl();
            ((ISupportInitialize)propertyGridControl1).BeginInit();
            ((ISupportInitialize)panelControl1).BeginInit();
            SuspendLayout();
            // 
            // propertyGridControl1
            // 
            propertyGridControl1.Dock = DockStyle.Fill;
            propertyGridControl1.Location = new Point(0, 0);
            propertyGridControl1.Name = "propertyGridControl1";
            propertyGridControl1.OptionsView.AllowReadOnlyRowAppearance = DevExpress.Utils.DefaultBoolean.False;
            propertyGridControl1.TabIndex = 0;
            // 
            // btnSave
            // 
            btnSave.Dock = DockStyle.Bottom;
            btnSave.Location = new Point(0, 343);
            btnSave.Name = "btnSave";
            btnSave.Size = new Size(600, 23);
            btnSave.TabIndex = 0;
            btnSave.Text = "Uložit konfiguraci";
            btnSave.UseVisualStyleBackColor = true;
            btnSave.Click += btnSave_Click;
            // 
            // panelControl1
            // 
            panelControl1.Location = new Point(0, 0);
            panelControl1.Name = "panelControl1";
            panelControl1.TabIndex = 0;
            // 
            // FormXmlConfigEditor
            // 
            AutoScaleDimensions = new SizeF(96F, 96F);
            AutoScaleMode = AutoScaleMode.Dpi;
            ClientSize = new Size(600, 366);
            StartPosition = FormStartPosition.CenterParent;
            Controls.Add(propertyGridControl1);
            Controls.Add(btnSave);
            Margin = new Padding(2);
            Name = "FormXmlConfigEditor";
            Text = "FormXmlConfigEditor";
            ((ISupportInitialize)propertyGridControl1).EndInit();
            ((ISupportInitialize)panelControl1).EndInit();
            ResumeLayout(false);
        }
    }
}
