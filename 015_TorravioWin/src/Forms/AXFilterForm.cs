using System;
using System.Drawing;
using System.Windows.Forms;
using DevExpress.Data.Filtering;
using DevExpress.XtraEditors;
using Torravio.Framework;
using Torravio.Framework.Application;

namespace Torravio.Win.Forms
{
    /// <summary>
    /// The filter dialog: the criteria in the criteria language. For a criteria provider (SourceObject) it
    /// edits the provider's criteria; for a data source it adds the criteria as an active user filter of the
    /// source (named by the caption given) and reloads the data. FromControl is the control the dialog was
    /// opened from; the dialog opens beside it. Written from its callers.
    /// </summary>
    public class AXFilterForm : XtraForm
    {
        private readonly TextBox criteriaText = new TextBox { Multiline = true, Dock = DockStyle.Fill, ScrollBars = ScrollBars.Vertical };
        private readonly TextBox captionText = new TextBox { Dock = DockStyle.Top };
        private readonly Label captionLabel = new Label { Dock = DockStyle.Top, Text = "Název filtru", AutoSize = false, Height = 18 };
        private IAXCriteriaProvider sourceObject;
        private IAXDataSource dataSource;

        public AXFilterForm()
        {
            Text = SupervisorCore.Translate("Filtr");
            Size = new Size(520, 300);
            StartPosition = FormStartPosition.CenterParent;
            var buttons = new FlowLayoutPanel { Dock = DockStyle.Bottom, FlowDirection = FlowDirection.RightToLeft, Height = 36 };
            var ok = new Button { Text = "OK" };
            var cancel = new Button { Text = SupervisorCore.Translate("Storno"), DialogResult = DialogResult.Cancel };
            ok.Click += Ok_Click;
            buttons.Controls.Add(cancel);
            buttons.Controls.Add(ok);
            Controls.Add(criteriaText);
            Controls.Add(captionText);
            Controls.Add(captionLabel);
            Controls.Add(buttons);
            CancelButton = cancel;
            captionText.Visible = captionLabel.Visible = false;
        }

        /// <summary>The provider whose criteria the dialog edits.</summary>
        public IAXCriteriaProvider SourceObject
        {
            get => sourceObject;
            set
            {
                sourceObject = value;
                criteriaText.Text = CriteriaOperator.ToString(value?.Criteria) ?? "";
            }
        }

        /// <summary>The data source the dialog adds a user filter to.</summary>
        public IAXDataSource DataSource
        {
            get => dataSource;
            set
            {
                dataSource = value;
                captionText.Visible = captionLabel.Visible = value != null;
            }
        }

        /// <summary>The control the dialog was opened from.</summary>
        public Control FromControl { get; set; }

        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);
            if (FromControl != null && FromControl.IsHandleCreated)
            {
                StartPosition = FormStartPosition.Manual;
                Location = FromControl.PointToScreen(new Point(0, FromControl.Height));
            }
        }

        private void Ok_Click(object sender, EventArgs e)
        {
            CriteriaOperator criteria;
            try
            {
                criteria = CriteriaOperator.Parse(criteriaText.Text);
            }
            catch (Exception ex)
            {
                XtraMessageBox.Show(ex.Message, Text, MessageBoxButtons.OK, MessageBoxIcon.Warning);
                return;
            }
            if (sourceObject != null)
            {
                sourceObject.Criteria = criteria;
            }
            if (dataSource?.Filters != null && !ReferenceEquals(criteria, null))
            {
                string caption = string.IsNullOrWhiteSpace(captionText.Text) ? criteriaText.Text : captionText.Text;
                dataSource.Filters.AddUserFilter(Guid.NewGuid().ToString(), criteria, true, caption, false);
                dataSource.ReloadData();
            }
            DialogResult = DialogResult.OK;
            Close();
        }
    }
}
