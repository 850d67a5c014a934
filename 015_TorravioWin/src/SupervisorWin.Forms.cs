using System.Linq;
using System.Windows.Forms;
using DevExpress.XtraEditors;
using Torravio.Framework;
using Torravio.Framework.Application;
using Torravio.Win.Controls;
using Torravio.Win.Containers;

namespace Torravio.Win
{
    /// <summary>
    /// The WinForms supervisor's part that builds on 015's editors, layouts and form container: the editor
    /// a layout item shows for a component, the container and window a framework form is shown in, and the
    /// layout generation.
    /// </summary>
    public partial class SupervisorWin
    {
        /// <summary>
        /// The editor a layout item shows for a component, by the component's kind; null for a kind the
        /// framework has no editor for (the program's supervisor adds its own).
        /// </summary>
        public virtual Control GetControl(AXControl dataField, AXLayoutItemControl item)
        {
            if (dataField == null)
                return null;
            Control control;
            switch (dataField)
            {
                case AXCheckedLookUpControl _: control = new AXCheckedComboBoxEdit(); break;
                case AXLookUpControl _: control = new AXHledacekEdit(); break;
                case AXTextDataField _: control = new AXTextEdit(); break;
                case AXMemoDataField _: control = new AXMemoEdit(); break;
                case AXDateTimeDataField _: control = new AXDateTimeEdit(); break;
                case AXCheckBoxControl _: control = new AXCheckBox(); break;
                case AXCheckButtonControl _: control = new AXCheckButton(); break;
                case AXSpinControl _: control = new AXSpinEdit(); break;
                case AXRadioEdit _: control = new AXRadioBoxEdit(); break;
                case AXComboEdit _: control = new AXComboBoxEdit(); break;
                case AXMonthControl _: control = new AXMonthEdit(); break;
                case AXTimeControl _: control = new AXTimeEdit(); break;
                case AXTimeSpanComboControl _: control = new AXTimeSpanComboEdit(); break;
                case AXTimeSpanControl _: control = new AXTimeSpanEdit(); break;
                case AXColorControl _: control = new AXColorEdit(); break;
                case AXTrackBarControl _: control = new AXTrackBarControlWin(); break;
                case AXDataTypeImageDataField _: control = new AXImageEdit(); break;
                case AXLabelControl _: control = new AXLabelWinControl(); break;
                case AXButtonDataField _: control = new AXButtonControl(); break;
                case AXBrowserControl _: control = new AXBrowserControlWin(); break;
                case AXViewerControl viewer: control = new AXViewerControlWin(item, viewer); break;
                default: return null;
            }
            // Buttons, labels, browsers and viewers show their own caption or none.
            if (item != null && (dataField is AXButtonDataField || dataField is AXLabelControl || dataField is AXBrowserControl || dataField is AXViewerControl))
                item.TextVisible = false;
            control.Name = dataField.Name;
            if (control is Interfaces.IAXControl axControl)
                axControl.AXComponent = dataField;
            // The lookup editor binds through its own typed AXComponent; its interface member only holds the component.
            if (control is AXHledacekEdit hledacek)
                hledacek.AXComponent = (AXLookUpControl)dataField;
            else if (control is AXCheckedComboBoxEdit checkedCombo)
                checkedCombo.AXComponent = (AXCheckedLookUpControl)dataField;
            else if (control is AXTimeSpanEdit timeSpanEdit)
                timeSpanEdit.AXComponent = (AXTimeSpanControl)dataField;
            return control;
        }

        /// <summary>The container a framework form is shown in, for a task.</summary>
        public virtual IAXFormContainer GetFormContainer(AXFormTask task, AXSpace session = null, IAXSerialization serialization = null)
        {
            return new AXFormContainer(task, session, serialization);
        }

        /// <summary>The container a framework form is shown in.</summary>
        public virtual IAXFormContainer GetFormContainer(AXForm form)
        {
            return new AXFormContainer(form);
        }

        /// <summary>Generates a pane's layout: every field item the layout hides is put into it.</summary>
        public static void GenerateLayout(LayoutKlasik layout)
        {
            (PlatformSuperVisor as SupervisorWin)?.GenerateLayoutInternal(layout);
        }

        protected virtual void GenerateLayoutInternal(LayoutKlasik layout)
        {
            if (layout == null)
                return;
            layout.BeginUpdate();
            try
            {
                foreach (var item in layout.HiddenItems.OfType<AXLayoutItemControl>().ToList())
                    layout.Root.AddItem(item);
            }
            finally
            {
                layout.EndUpdate();
            }
        }

        /// <summary>Shows a framework form in a window of its own, in its form container.</summary>
        public override void ShowFormInternal(AXForm form, AXForm inForm = null)
        {
            if (form == null)
                return;
            var window = CreateWindow(form);
            window.Show(Form.ActiveForm ?? MainForm?.ThisForm);
        }

        /// <summary>Shows a framework form modally; OK when its window closes with OK, else Cancel.</summary>
        protected override SupervisorCore.AXDialogResultEnum ShowFormDialogInternal(AXForm form)
        {
            if (form == null)
                return SupervisorCore.AXDialogResultEnum.Cancel;
            using (var window = CreateWindow(form))
            {
                return ShowDialog(window) == DialogResult.OK ? SupervisorCore.AXDialogResultEnum.OK : SupervisorCore.AXDialogResultEnum.Cancel;
            }
        }

        private XtraForm CreateWindow(AXForm form)
        {
            var container = GetFormContainer(form);
            var window = new XtraForm { Text = form.GetCaption(), StartPosition = FormStartPosition.CenterParent };
            container.Control.Dock = DockStyle.Fill;
            window.Controls.Add(container.Control);
            return window;
        }
    }
}
