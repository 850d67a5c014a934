/*
 * Stores amounts reported by another payer (income, insurance, advances, bonuses), attached to a
 * ZamestnanecRok. The rules class reacts to property updates: if the linked year requires an
 * annual settlement that has not been settled yet, it asks BLMzdyZalnovio to recompute that year's
 * tax settlement. The rules class also names three amount properties for validation.
 */
using DevExpress.Xpo;
using Torravio.Framework;
using Torravio.Model;

namespace Alvilia.Aplikace
{
    [DataInfo("Zaměstnanec jiné příjmy"), Ciselnik, Mzdy]
    public class ZamestnanecJinePrijmy : DatovyObjekt
    {
        /// <summary>
        /// Returns false for every instance of this type. The base class decides what this switches
        /// off.
        /// </summary>
        public override bool GenerujeGUID
        {
            get { return false; }
        }
        private ZamestnanecRok _ZamestnanecRok;

        /// <summary>
        /// The association name must match the collection on ZamestnanecRok for XPO to pair both
        /// ends.
        /// </summary>
        [Association("RocniUdaje-JinePrijmy"), AXBindable("ZamestnanecRok")]
        public ZamestnanecRok ZamestnanecRok
        {
            get
            {
                return this.GetMemberValue<ZamestnanecRok>("ZamestnanecRok", ref _ZamestnanecRok);
            }
            set
            {
                this.SetMemberValue<ZamestnanecRok>("ZamestnanecRok", value, ref _ZamestnanecRok);
            }
        }

        private string _NazevPlatce;

        [AXBindable("Název plátce")]
        public string NazevPlatce
        {
            get
            {
                return this.GetMemberValue<string>("NazevPlatce", ref _NazevPlatce);
            }
            set
            {
                this.SetMemberValue<string>("NazevPlatce", value, ref _NazevPlatce);
            }
        }

        private decimal _RZD_prijmy;

        [AXBindable("Úhrn příjmů")]
        public decimal RZD_prijmy
        {
            get
            {
                return this.GetMemberValue<decimal>("RZD_prijmy", ref _RZD_prijmy);
            }
            set
            {
                this.SetMemberValue<decimal>("RZD_prijmy", value, ref _RZD_prijmy);
            }
        }

        private decimal _RZD_pojistne;

        [AXBindable("Pojistné")]
        public decimal RZD_pojistne
        {
            get
            {
                return this.GetMemberValue<decimal>("RZD_pojistne", ref _RZD_pojistne);
            }
            set
            {
                this.SetMemberValue<decimal>("RZD_pojistne", value, ref _RZD_pojistne);
            }
        }

        private decimal _RZD_zalohy;

        [AXBindable("Úhrn záloh")]
        public decimal RZD_zalohy
        {
            get
            {
                return this.GetMemberValue<decimal>("RZD_zalohy", ref _RZD_zalohy);
            }
            set
            {
                this.SetMemberValue<decimal>("RZD_zalohy", value, ref _RZD_zalohy);
            }
        }

        private decimal _RZD_bonusy;

        [AXBindable("Úhrn bonusů")]
        public decimal RZD_bonusy
        {
            get
            {
                return this.GetMemberValue<decimal>("RZD_bonusy", ref _RZD_bonusy);
            }
            set
            {
                this.SetMemberValue<decimal>("RZD_bonusy", value, ref _RZD_bonusy);
            }
        }

        public ZamestnanecJinePrijmy(Session session) : base(session)
        {

        }
    }

    [AXProxy(typeof(ZamestnanecJinePrijmy))]
    public class ZamestnanecJinePrijmyPravidla : AXDataRule<ZamestnanecJinePrijmy>
    {
        public ZamestnanecJinePrijmyPravidla(AXSpace dataSpace) : base(dataSpace)
        {
        }

        /// <summary>
        /// Only PropertyUpdated is handled. Every other change reason just runs the base handler.
        /// </summary>
        public override void OnChanged(ZamestnanecJinePrijmy data, IAXObjectChangedEventArgs e)
        {
            base.OnChanged(data, e);
            switch (e.Reason)
            {
                case IAXObjectChangedReasonEnum.PropertyUpdated:
                    // Any property update triggers this, including NazevPlatce, because the switch
                    // does not look at which property changed. Editing four amounts in a row
                    // therefore recomputes four times. A missing ZamestnanecRok, a year that does
                    // not require settlement, or a year where RZD_zuctovano_kedni already has a
                    // value stops the recompute.
                    if (data.ZamestnanecRok != null && data.ZamestnanecRok.PozadujeRocniZuctovani)
                    {
                        if (!data.ZamestnanecRok.RZD_zuctovano_kedni.HasValue)
                        {
                            // The second argument is passed as null.
                            BLMzdyZalnovio.VypoctiRocniZuctovaniDaneZamestnance(data.ZamestnanecRok, null);                           
                        }
                    }
                    break;
                default:
                    break;
            }
        }

        /// <summary>
        /// Builds a new collection on every read. nameof keeps the entries in step with property
        /// renames. RZD_pojistne and NazevPlatce are not in the list.
        /// </summary>
        public override System.Collections.ObjectModel.Collection<string> PropertiesToValidate
        {
            get
            {
                return new System.Collections.ObjectModel.Collection<string>() { nameof(ZamestnanecJinePrijmy.RZD_prijmy), nameof(ZamestnanecJinePrijmy.RZD_bonusy), nameof(ZamestnanecJinePrijmy.RZD_zalohy) };
            }
        }
    }
}
