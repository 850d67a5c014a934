/*
 * A stored link from an activity to another object identified by its AXGUID. Subjekt and Zakazka
 * are typed references to the same target when it is a VazbaOsoby or a Zakazka, and Produkt and
 * Doklad are separate references. Aktivita and Objekt take part in the Aktivita-Vazba and
 * GUID-Vazba associations, and VazbaAktivityNaGUIDValidace keeps Objekt, Subjekt and Zakazka in
 * step.
 */
using Torravio.Framework;
using DevExpress.Xpo;

namespace Alvilia.Aplikace
{
    [DataInfo("Vazba aktivity na GUID")]
    public class VazbaAktivityNaGUID : DatovyObjekt
    {
        public VazbaAktivityNaGUID(Session session) : base(session) { }

        private Zakazka _Zakazka;

        private Produkt _Produkt;

        private Doklad _Doklad;

        private VazbaOsoby _Subjekt;

        private AXGUID _Objekt;

        private Aktivita _Aktivita;

        /// <summary>
        /// XPO pairs this reference with the collection on Aktivita that carries the association
        /// name Aktivita-Vazba.
        /// </summary>
        [Torravio.Framework.AXBindable("Aktivita")]
        [Association("Aktivita-Vazba")]
        public Aktivita Aktivita
        {
            get
            {
                return this.GetMemberValue<Aktivita>("Aktivita", ref _Aktivita);
            }
            set
            {
                this.SetMemberValue("Aktivita", value, ref _Aktivita);
            }
        }

        /// <summary>
        /// The generic target. When it changes, the validation rule sets Subjekt and Zakazka from
        /// its type.
        /// </summary>
        [Torravio.Framework.AXBindable("Objekt")]
        [Association("GUID-Vazba")]
        public AXGUID Objekt
        {
            get
            {
                return this.GetMemberValue<AXGUID>("Objekt", ref _Objekt);
            }
            set
            {
                this.SetMemberValue("Objekt", value, ref _Objekt);
            }
        }

        /// <summary>
        /// Typed view of Objekt when the target is a VazbaOsoby. Setting a non-null value here
        /// makes the rule write its GUID back into Objekt.
        /// </summary>
        [Torravio.Framework.AXBindable("Subjekt")]
        public VazbaOsoby Subjekt
        {
            get
            {
                return this.GetMemberValue<VazbaOsoby>("Subjekt", ref _Subjekt);
            }
            set
            {
                this.SetMemberValue("Subjekt", value, ref _Subjekt);
            }
        }

        [AXBindable("Zakázka")]
        public Zakazka Zakazka
        {
            get
            {
                return this.GetMemberValue<Zakazka>("Zakazka", ref _Zakazka);
            }
            set
            {
                this.SetMemberValue("Zakazka", value, ref _Zakazka);
            }
        }

        /// <summary>
        /// Produkt and Doklad are plain references, and the shown rule never derives them from
        /// Objekt.
        /// </summary>
        [AXBindable("Produkt")]
        public Produkt Produkt
        {
            get
            {
                return this.GetMemberValue<Produkt>("Produkt", ref _Produkt);
            }
            set
            {
                this.SetMemberValue("Produkt", value, ref _Produkt);
            }
        }

        [AXBindable("Doklad")]
        public Doklad Doklad
        {
            get
            {
                return this.GetMemberValue<Doklad>("Doklad", ref _Doklad);
            }
            set
            {
                this.SetMemberValue("Doklad", value, ref _Doklad);
            }
        }

        public override bool GenerujeGUID
        {
            get { return false; }
        }
    }
}
