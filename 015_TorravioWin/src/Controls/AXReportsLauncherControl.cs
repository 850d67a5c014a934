/*
 * Shows a list of serializable report objects in a combo box and exposes the one the user picked;
 * the combo items are the report objects themselves.
 */
using Torravio.Framework;
using DevExpress.XtraEditors;
using System;
using System.Collections.Generic;
using System.Windows.Forms;

namespace Torravio.Win.Controls
{
    public partial class AXReportsLauncherControl : DevExpress.XtraEditors.XtraUserControl
    {
        public AXReportsLauncherControl()
        {
            InitializeComponent();
        }

        private void comboBoxEdit1_SelectedIndexChanged(object sender, EventArgs e)
        {
            
        }

        /// <summary>
        /// Null when nothing is selected or the selected item does not implement IAXSerialization.
        /// </summary>
        public IAXSerialization SelectedReport
        {
            get
            {
                return comboBoxEdit1.SelectedItem as IAXSerialization;
            }
        }


        IEnumerable<IAXSerialization> _Reports;
        public IEnumerable<IAXSerialization> Reports
        {
            get
            {
                return _Reports;
            }
            // A null value is stored but leaves the old combo items in place; any other sequence
            // replaces them, in enumeration order.
            set
            {
                _Reports = value;

                if (value != null)
                {
                    comboBoxEdit1.Properties.Items.Clear();

                    foreach (IAXSerialization item in value)
                    {
                        this.comboBoxEdit1.Properties.Items.Add(item);
                    }
                }
            }
        }
    }
}
