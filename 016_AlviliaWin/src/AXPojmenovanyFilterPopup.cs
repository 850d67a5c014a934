using System.Windows.Forms;
using DevExpress.XtraEditors;
using Torravio.Framework.Application;

namespace Alvilia.Win
{
    /// <summary>
    /// The named filters of a data source (GetFilterControlInternal): each with a check; (un)checking turns the
    /// filter on or off.
    /// </summary>
    public class AXPojmenovanyFilterPopup : XtraUserControl
    {
        private readonly CheckedListBox seznam = new CheckedListBox { Dock = DockStyle.Fill, CheckOnClick = true };
        private IAXDataSource _DataSource;

        public AXPojmenovanyFilterPopup()
        {
            Controls.Add(seznam);
            seznam.ItemCheck += (s, e) => ((AXNamedFilter)seznam.Items[e.Index]).Active = e.NewValue == CheckState.Checked;
        }

        public IAXDataSource DataSource
        {
            get { return _DataSource; }
            set
            {
                _DataSource = value;
                seznam.Items.Clear();
                if (value?.Filters == null)
                    return;
                foreach (AXNamedFilter filtr in value.Filters)
                    seznam.Items.Add(filtr, filtr.Active);
            }
        }
    }
}
