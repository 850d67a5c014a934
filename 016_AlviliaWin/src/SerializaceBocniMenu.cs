using System;
using System.Linq;
using System.Windows.Forms;
using DevExpress.XtraEditors;
using Torravio.Framework;
using Alvilia.Aplikace;

namespace Alvilia.Win
{
    /// <summary>
    /// The side menu of a form container: the saved variants (serializations) of its form. Choosing one asks
    /// the container, through <see cref="Navigated"/>, to open the form's task with that serialization.
    /// </summary>
    public class SerializaceBocniMenu : XtraUserControl, IAXNavigation
    {
        private readonly ListBox seznam = new ListBox { Dock = DockStyle.Fill };
        private bool naplnuji;

        public SerializaceBocniMenu()
        {
            Controls.Add(seznam);
            seznam.DisplayMember = nameof(Serializace.Nazev);
            seznam.SelectedIndexChanged += seznam_SelectedIndexChanged;
        }

        public event IAXNavigationHandler Navigated;

        public AXForm Form { get; set; }

        public AXFormsContainer FormContainer { get; set; }

        /// <summary>The number of variants listed by the last <see cref="UpdateMenu"/>.</summary>
        public int PocetSerializaci => seznam.Items.Count;

        /// <summary>Lists the visible serializations of the form's serialization type, in their order.</summary>
        public void UpdateMenu()
        {
            naplnuji = true;
            try
            {
                seznam.Items.Clear();
                if (Form?.SerializationType == null)
                    return;
                foreach (var s in Serializace.Query(Form.SerializationType).ToList().Where(x => x.Viditelna).OrderBy(x => x.Poradi))
                    seznam.Items.Add(s);
            }
            finally
            {
                naplnuji = false;
            }
        }

        /// <summary>Re-reads the variants once the container is shown, keeping the form's current one selected.</summary>
        public void MyRefresh()
        {
            UpdateMenu();
            if (Form?.Serialization is Serializace s)
                SetFocusToOid(s.Oid);
        }

        /// <summary>Selects the listed variant with the given key without navigating.</summary>
        public void SetFocusToOid(int oid)
        {
            naplnuji = true;
            try
            {
                for (int i = 0; i < seznam.Items.Count; i++)
                {
                    if ((seznam.Items[i] as Serializace)?.Oid == oid)
                    {
                        seznam.SelectedIndex = i;
                        break;
                    }
                }
            }
            finally
            {
                naplnuji = false;
            }
        }

        private void seznam_SelectedIndexChanged(object sender, EventArgs e)
        {
            if (naplnuji || Form == null || !(seznam.SelectedItem is Serializace s))
                return;
            Navigated?.Invoke(this, new IAXNavigationEventArgs { SelectedTask = Form.Task, SelectedSerialization = s, Parameters = "serializace=" + s.Name });
        }
    }
}
