using System;
using System.Linq;
using System.Windows.Forms;
using DevExpress.XtraEditors;
using Torravio.Framework.Application;

namespace Alvilia.Win
{
    /// <summary>
    /// The settings of a table (ShowSettingForm for a view): its columns with a check for each shown one;
    /// (un)checking shows or hides the column.
    /// </summary>
    public class NastaveniTabulky : XtraUserControl
    {
        private readonly CheckedListBox sloupce = new CheckedListBox { Dock = DockStyle.Fill, CheckOnClick = true };
        private AXColumnsView _Tabulka;

        public NastaveniTabulky()
        {
            Controls.Add(sloupce);
            sloupce.ItemCheck += sloupce_ItemCheck;
        }

        /// <summary>The main window the settings were opened from.</summary>
        public AXFormHlavniRibbon ParentAXForm { get; set; }

        public AXColumnsView Tabulka
        {
            get { return _Tabulka; }
            set
            {
                _Tabulka = value;
                sloupce.Items.Clear();
                if (value == null)
                    return;
                foreach (AXColumnBase sloupec in value.Columns)
                    sloupce.Items.Add(new Sloupec(sloupec), sloupec.Visible);
            }
        }

        private void sloupce_ItemCheck(object sender, ItemCheckEventArgs e)
        {
            ((Sloupec)sloupce.Items[e.Index]).Column.Visible = e.NewValue == CheckState.Checked;
        }

        private class Sloupec
        {
            public readonly AXColumnBase Column;
            public Sloupec(AXColumnBase column) { Column = column; }
            public override string ToString() => string.IsNullOrEmpty(Column.Caption) ? Column.FieldName : Column.Caption;
        }
    }
}
