/*
 * Shows summed order weights on two digital gauges, exposes the grid-host members, and loads route
 * data by blocking on TrasyInit. Assigning View subscribes to its viewer's DataChanged event and
 * refreshes at once.
 */
using DevExpress.XtraBars;
using DevExpress.XtraEditors;
using DevExpress.XtraGauges.Core.Drawing;
using DevExpress.XtraGauges.Core.Model;
using DevExpress.XtraGauges.Win.Gauges.Digital;
using System;
using Torravio.Framework;
using Torravio.Framework.Application;
using Torravio.Win;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Forms;

namespace Alvilia.Win
{
    public partial class ObjednavkyOnMap : DevExpress.XtraEditors.XtraUserControl, Torravio.Win.IAXCustomGrid
    {
        private void UpdateVaha()
        {
            // Counts only orders selected on the map and not yet loaded; "f0" rounds to whole
            // kilograms, so 1250.6 shows as "1251kg".
            digitalGauge6.Text = ObjednavkyKPreprave.Where(x => !x.Nalozena && x.SelectedOnMap).Sum(x => x.VahaCelkem).ToString("f0") + "kg";
            digitalGauge1.Text = ObjednavkyNalozene.Where(x => x.Nalozena).Sum(x => x.VahaCelkem).ToString("f0") + " kg";
        }

        public BarManager MenuManager { get; set; }
        public Control Control => this;
        public AXColumnsView View { get => view; set
            {
                // Returning on the same view keeps the handler from being attached twice.
                if (view == value) return;
                view = value;
                if (value != null)
                {
                    value.Viewer.DataChanged += Viewer_DataChanged;
                    OnDataChanged();
                }
            } }

        private void NaplnGPS()
        {
            try
            {              
                // Runs TrasyInit on a thread-pool task and blocks until it finishes.
                Task.Run(async () =>
                {
                    await TrasyInit();
                }).Wait();
            }
            catch (Exception ex)
            {
                // Wait wraps failures in AggregateException, so the inner message is preferred
                // when present.
                SupervisorCore.ShowDialogMessageAdv(ex.InnerException?.Message ?? ex.Message, "Chyba", null);
            }
        }
    }
}
