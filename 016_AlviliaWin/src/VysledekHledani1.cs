/*
 * Node of the search-result tree shown in the main form's tree list. Add links each child to its
 * parent and hands down the parent's form, so every node reaches the form that built the root. The
 * indexer returns null past the last child. NactiHodnoty is run on a placeholder child of a
 * data-type node, whose Klic is an int oid. It marks the parent as loaded before querying, so its
 * siblings do not query again. It then asks the form for this type's detail rows and fills the
 * parent's placeholders in order with type, image, FulltextPopis text and GUID key. Example: a
 * node counted 3 has three empty children, and the first call fills all three. Rows beyond the
 * placeholder count are skipped.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Drawing;
using Torravio.Framework;
using DevExpress.Xpo;
using Alvilia.Aplikace;

namespace Alvilia.Win
{
    public class VysledekHledani1
    {
        private AXFormHlavniRibbon _Form;
        private Image _Obrazek;
        private System.Type _DataTyp;
        private string _Text;
        private VysledekHledani1 _Rodic;
        private object _Klic;
        private string _Filtr;
        internal bool Nacteno;

        /// <summary>
        /// Child nodes in display order; the main form creates them as empty placeholders before
        /// filling them.
        /// </summary>
        internal List<VysledekHledani1> _Podvysledky = new List<VysledekHledani1>();

        public VysledekHledani1(string filtr)
        {
            Filtr = filtr;
        }

        public AXFormHlavniRibbon Form
        {
            get { return _Form; }
            set { _Form = value; }
        }

        public string Filtr
        {
            get { return _Filtr; }
            set { _Filtr = value; }
        }

        public Image Obrazek
        {
            get { return _Obrazek; }
            set { _Obrazek = value; }
        }

        public System.Type DataTyp
        {
            get { return _DataTyp; }
            set { _DataTyp = value; }
        }

        public string Text
        {
            get { return _Text; }
            set { _Text = value; }
        }

        public object Klic
        {
            get { return _Klic; }
            set { _Klic = value; }
        }

        public VysledekHledani1 Rodic
        {
            get { return _Rodic; }
            set { _Rodic = value; }
        }

        /// <summary>
        /// Links the child to this node and copies this node's form reference to it.
        /// </summary>
        public void Add(VysledekHledani1 v)
        {
            v.Form = Form;
            v.Rodic = this;
            _Podvysledky.Add(v);
        }

        public VysledekHledani1 this[int i]
        {
            get
            {
                // An index at or past the count gives null instead of an exception.
                if (i >= _Podvysledky.Count)
                {
                    return null;
                }
                return _Podvysledky[i];
            }
        }

        public IList Podvysledky
        {
            get { return _Podvysledky; }
        }

        public void NactiHodnoty()
        {
            // Only int keys mark data-type nodes; menu-group children and root children with other
            // keys are never loaded here.
            if (!Rodic.Nacteno && Rodic.Klic is int)
            {
                Rodic.Nacteno = true;
                XPView view = _Form?.VyhledejVSystemuDetail(Filtr, (int)Rodic.Klic);
                int index = 0;
                foreach (ViewRecord rec in view)
                {
                    var dataTyp = SupervisorKlasikCore.DejTypDat((int)rec["DataInfo.Oid"]);
                    var metadata = SupervisorCore.GetMetadata(dataTyp);
                    var obrazek = metadata?.GetImage();
                    VysledekHledani1 polozka = Rodic[index];
                    if (polozka != null)
                    {
                        polozka.DataTyp = dataTyp;
                        polozka.Obrazek = obrazek;
                        polozka.Text = (string)rec["FulltextPopis"];
                        polozka.Klic = rec["GUID"];
                    }
                    index++;
                }
            }
        }
    }
}
