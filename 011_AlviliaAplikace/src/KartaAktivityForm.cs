/*
 * Detail form for one activity type that adds a "save as template" action and, when
 * MenitPredmetPriZmeneVykazu is set, renames the focused activity from a work record tied to it.
 * Data changes reach PriZmeneDat. It first lets the base class handle them. Then, for a property
 * change on a PohybPrace whose Aktivita is the focused record, it rewrites Nazev. The flag is held
 * in framework member storage and marked bindable and serializable.
 */
using System;
using System.Xml.Serialization;
using DevExpress.Data;

using Torravio.Framework;
using Torravio.Framework.Application;
using Torravio.Framework.Core;
using DevExpress.Spreadsheet;
using DevExpress.Data.Filtering;
using Alvilia.Aplikace.Forms;
using DevExpress.Xpo;


namespace Alvilia.Aplikace
{
    /// <summary>
    /// Uživatelský Formulář KartaAktivityForm<T>
    /// </summary>
    public class KartaAktivityForm<T> : FormKarta<T> where T : Aktivita
    {
        /// <summary>
        /// Backing store for MenitPredmetPriZmeneVykazu, read and written only through
        /// GetMemberValue and SetMemberValue.
        /// </summary>
        private bool _MenitPredmetPriZmeneVykazu;

        #region Konstruktor, Destruktor



        public KartaAktivityForm(AXFormTask task = null)
            : base(task)
        {
        }
        #endregion

        public override bool ZobrazovatInformativniHlasukONedostatecnychPravech
        {
            get
            {
                // The rights notice shows only while StavEditace differs from the enum's default
                // value.
                return StavEditace != default(TypPraceSDatyEnum);
            }
        }

        private void sablonaclick(object sender, EventArgs e)
        {
            var d = (Aktivita)FocusedDataObject;
            // With no focused record the call is skipped.
            d?.UlozJakoSablonu();
        }

        public override void GenerujMenu()
        {
            base.GenerujMenu();
            AXMenuButton m = (AXMenuButton)PridejTlacitkoAkce("Uložit jako šablonu", sablonaclick, "BringForward");
            m.Enabled = true;
        }

        void AktualizujTalcitkokategorie()
        {
        }

        #region DataChangery a Update tlačítek

        public override void OnFocusedDataChanged()
        {
            base.OnFocusedDataChanged();
        }

        public override void PriAktualizaciMenu()
        {
            base.PriAktualizaciMenu();
        }

        #region Soukromá a Veřejná aktivita

        /// <summary>
        /// Only a checked box whose Data holds a PravaKAktiviteEnum changes Bezpecnost; unchecking
        /// leaves the current value in place.
        /// </summary>
        private void TlacitkoSoukroma_DataChanged(object sender, EventArgs e)
        {
            if (sender is AXMenuCheckBox cb && cb.Checked)
                if (cb.Data is Aktivita.PravaKAktiviteEnum prava)
                    if (FocusedDataObject != null)
                        ((Aktivita)FocusedDataObject).Bezpecnost = prava;
        }
        #endregion

        #endregion

        protected override void Init()
        {
            base.Init();
        }

        protected override void PriZmeneDat(object sender, ObjectChangeEventArgs e)
        {

            base.PriZmeneDat(sender, e);
            // Base handling runs first; the rename needs a property change, the flag on and a
            // focused record.
            if (e.Reason == ObjectChangeReason.PropertyChanged && MenitPredmetPriZmeneVykazu && FocusedDataObject != null)
            {
                var a = (Aktivita)FocusedDataObject;
                if (e.Object is PohybPrace pp && pp.Aktivita == a && pp.Prace != null)
                {
                    // Example: work named A with order B gives "A - B"; with no order the null
                    // adds nothing and the name is just "A".
                    a.Nazev = pp.Prace.Nazev + (pp.Zakazka == null ? null : " - " + pp.Zakazka.Nazev);
                }
            }
        }

        [AXBindableAttribute("MenitPredmetPriZmeneVykazu"), Torravio.Framework.Application.AXSerializable()]
        public bool MenitPredmetPriZmeneVykazu
        {
            get
            {
                return this.GetMemberValue<bool>("MenitPredmetPriZmeneVykazu", ref _MenitPredmetPriZmeneVykazu);
            }
            set
            {
                this.SetMemberValue<bool>("MenitPredmetPriZmeneVykazu", value, ref _MenitPredmetPriZmeneVykazu);
            }
        }

        private void Control_DataChanged(object sender, EventArgs e)
        {
        }
    }
}
