/*
 * Builds the operative report form that filters saldokonto items (PolozkaSaldokonta) and tracks
 * receivables, payables and the balance between them. Init creates the controls: an as-of date, a
 * set of filter conditions on item fields, a combo for payment state and three checkboxes. The
 * subject condition replaces its own criteria through the CustomCriteria handler, so an item
 * matches on its own subject or on that subject's PravniSubjekt. DejPrijemceEmailu reads the same
 * subject condition to pick the email recipient. DejVarianty lists the six report variants.
 */
using Torravio.Framework;
using Torravio.Framework.Application;
using Torravio.Model;
using DevExpress.Data.Filtering;
using DevExpress.Xpo;
using Alvilia.Aplikace.Forms;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Alvilia.Aplikace
{
    /// <summary>
    /// Sestava pro operativní sledování pohledávek, závazků a saldokonta.
    /// </summary>
    public partial class FormSestavaSaldoOperativni : FormSestavaTyp2<PolozkaSaldokonta>
    {
        /// <summary>
        /// As-of date control, which Init sets to DateTime.Today.
        /// </summary>
        private AXDateTimeDataField dateControlKeDni;
        /// <summary>
        /// Payment-state selector, which Init fills with three fixed strings and sets to
        /// "Neuhrazené".
        /// </summary>
        private AXComboEdit comboVariantaUhrazene;
        private AXCheckBoxControl checkHotove;
        private AXCheckBoxControl checkMzdoveZavazky;
        private AXCheckBoxControl checkZalohy;
        /// <summary>
        /// Keeps the subject condition created in Init, where the CustomCriteria handler is
        /// attached to it.
        /// </summary>
        private PodminkaSestavy<Subjekt> podminkaNaSubjekt;

        /// <summary>
        /// Inicializuje novou instanci formuláře FormSestavaSaldoOperativni.
        /// </summary>
        /// <param name="task">AXFormTask</param>
        public FormSestavaSaldoOperativni(AXFormTask task = null) : base(task)
        {
        }

        /// <summary>
        /// Inicializuje formulář FormSestavaSaldoOperativni a vytvoří jeho controly..
        /// </summary>
        protected override void Init()
        {
            base.Init();

            // The control is built with this form as owner and is added to the form on the next
            // line.
            this.dateControlKeDni = new AXDateTimeDataField(this, "dateControlKeDni")
            {
                Caption = "Stav ke dni",
                Data = DateTime.Today,
                Enabled = true
            };                     

            this.Add(this.dateControlKeDni);

            // Each condition takes a key, a property path on the item, a caption and the Where
            // variant. JePodminkaVybrana and DejHotnotuPodminy look conditions up by the key, as
            // with "DluznikSubjekt" below.
            this.Podminky.PridejPodminku<string>("KodPolozky", "Polozka", "Položka", VariantaPodminkySestavyEnum.Where);

            podminkaNaSubjekt = this.Podminky.PridejPodminku<Subjekt>("DluznikSubjekt", "Subjekt", "Subjekt", VariantaPodminkySestavyEnum.Where);
            // The handler can replace the criteria this condition produces, so a subject is
            // matched on two paths instead of one.
            podminkaNaSubjekt.CustomCriteria += FormSestavaSaldoOperativni_CustomCriteria;

            this.Podminky.PridejPodminku<string>("DluznikNazev", "NazevSubjektu", "Obchodní název", VariantaPodminkySestavyEnum.Where);
            this.Podminky.PridejPodminku<string>("DluznikIco", "Subjekt.Firma.Ico", "Ičo", VariantaPodminkySestavyEnum.Where);
            this.Podminky.PridejPodminku<DateTime>("DatumZapisu", "DatumZapisu", "Ze dne", VariantaPodminkySestavyEnum.Where);
            this.Podminky.PridejPodminku<DateTime>("DatumSplatnosti", "DatumSplatnosti", "Datum splatnosti", VariantaPodminkySestavyEnum.Where);
            this.Podminky.PridejPodminku<Ucet>("Ucet", "Ucet", "Účet", VariantaPodminkySestavyEnum.Where);
            this.Podminky.PridejPodminku<Mena>("Mena", "Mena", "Měna položky", VariantaPodminkySestavyEnum.Where);

            this.comboVariantaUhrazene = new AXComboEdit(this, "comboVariantaUhrazene")
            {
                Caption = "Podle úhrady",
                Enabled = true
            };
            this.comboVariantaUhrazene.Items.Add("Neuhrazené");
            this.comboVariantaUhrazene.Items.Add("Uhrazené");
            this.comboVariantaUhrazene.Items.Add("Všechny");
            this.Add(this.comboVariantaUhrazene);
            // Data is set only after the items exist, and the string must match one of them
            // exactly.
            this.comboVariantaUhrazene.Data = "Neuhrazené";

            this.checkHotove = new AXCheckBoxControl(this, "checkHotove")
            {
                Caption = "Zahrnout hotovostni platby",
                Enabled = true,
                Checked = false
            };

            this.Add(this.checkHotove);

            this.checkMzdoveZavazky = new AXCheckBoxControl(this, "checkMzdoveZavazky")
            {
                Caption = "Zahrnout mzdové závazky",
                Enabled = true,
                Checked = false
            };

            this.Add(this.checkMzdoveZavazky);

            this.checkZalohy = new AXCheckBoxControl(this, "checkZalohy")
            {
                Caption = "Doplnit o vystavené zálohy",
                Enabled = true,
                Checked = false
            };

            this.Add(this.checkZalohy);
        }

        /// <summary>
        /// Changes e.Criteria only when the subject condition is selected and holds a non-null
        /// subject. In every other case the criteria the condition supplied stay unchanged.
        /// </summary>
        private void FormSestavaSaldoOperativni_CustomCriteria(object sender, CustomCriteriaEventArgs e)
        {
            if (this.Podminky.JePodminkaVybrana("DluznikSubjekt"))
            {
                var subjekt = this.Podminky.DejHotnotuPodminy<Subjekt>("DluznikSubjekt");

                if (subjekt != null)
                {
                    // If subject S is chosen, items match when their Subjekt is S or when their
                    // Subjekt's PravniSubjekt is S.
                    e.Criteria = new BinaryOperator("Subjekt", subjekt) | new BinaryOperator("Subjekt.PravniSubjekt", subjekt);

                    // A negating operator is applied only when the sender implements
                    // IPodminkaSestavy. Any other sender keeps the positive criteria.
                    if (sender is IPodminkaSestavy && ((IPodminkaSestavy)sender).TypOperatoru == OperatorPodminkyEnum.NeRovnaSe)
                    {
                        // Not wraps the whole OR, so NeRovnaSe excludes items that match on either
                        // path, not just one of them.
                        e.Criteria = e.Criteria.Not();
                    }
                }
            }
        }

        /// <summary>
        /// Vrací primarní email příjemce sestavy podle podminek..
        /// </summary>
        /// <returns>Metoda vrací email.</returns>
        public override string DejPrijemceEmailu()
        {
            var subjekt = this.Podminky.DejHotnotuPodminy<Subjekt>("DluznikSubjekt");
           
            // The null-conditional chain returns null when no subject is set or the subject has no
            // VychoziEmail.
            return subjekt?.VychoziEmail?.Email;
        }

        /// <summary>
        /// Vrací možné varianty daného typu sestavy..
        /// </summary>
        /// <returns>Metoda vrací List<string> všech možných variant.</returns>
        public override List<string> DejVarianty()
        {
            // A new list is built on each call, so callers can change it without affecting later
            // results.
            return new List<string>()
            {
                "Pohledávky položkově",
                "Pohledávky za dlužníka",
                "Závazky položkově",
                "Závazky za věřitele",
                "Saldo položkově",
                "Saldo za subjekt"                
            };
        }
    }
}
