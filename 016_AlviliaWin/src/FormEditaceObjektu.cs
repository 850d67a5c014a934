using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using DevExpress.XtraEditors;
using Torravio.Framework;
using Alvilia.Aplikace.Forms;

namespace Alvilia.Win
{
    /// <summary>
    /// Editing of several records at once (EditMany of a book): the chosen records in one property grid, where a
    /// value set applies to all of them; "Uložit" saves the book's data space.
    /// </summary>
    public class FormEditaceObjektu : XtraForm
    {
        private readonly PropertyGrid propertyGrid = new PropertyGrid { Dock = DockStyle.Fill };
        private readonly SimpleButton simpleButtonUlozit = new SimpleButton { Text = "Uložit", DialogResult = DialogResult.OK };
        private readonly SimpleButton simpleButtonZrusit = new SimpleButton { Text = "Zrušit", DialogResult = DialogResult.Cancel };

        public FormEditaceObjektu()
        {
            Text = "Hromadná editace";
            ClientSize = new Size(450, 550);
            var tlacitka = new FlowLayoutPanel { Dock = DockStyle.Bottom, Height = 36, FlowDirection = FlowDirection.RightToLeft };
            tlacitka.Controls.Add(simpleButtonZrusit);
            tlacitka.Controls.Add(simpleButtonUlozit);
            Controls.Add(propertyGrid);
            Controls.Add(tlacitka);
            AcceptButton = simpleButtonUlozit;
            CancelButton = simpleButtonZrusit;
        }

        /// <summary>Shows the records of the selection (loaded in the book's data space) and saves them on OK.</summary>
        public void LoadDataType(ICollection<IAXDataDescription> selected, FormKniha form)
        {
            var objekty = selected.Select(x => x.GetDataObject(form.DataSpace)).Where(x => x != null).Cast<object>().ToArray();
            if (objekty.Length == 0)
                return;
            propertyGrid.SelectedObjects = objekty;
            Text = "Hromadná editace (" + objekty.Length + ")";
            if (ShowDialog(System.Windows.Forms.Form.ActiveForm) == DialogResult.OK)
                form.DataSpace.Save();
            Dispose();
        }
    }
}
