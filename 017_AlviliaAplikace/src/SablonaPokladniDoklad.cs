/*
 * Cash document template derived from SablonaDokladu. For DP pokladny, the description and the
 * document kind, it stores a fixed value next to a VariantaDoplneniZSablonyEnum setting. It also
 * holds cash desk and account references and an owned collection of SablonaRadekPokladny lines.
 */
using Torravio.Framework;
using Torravio.Model;
using DevExpress.Xpo;
using Alvilia.Aplikace.Core;

namespace Alvilia.Aplikace
{
    [DataInfo("Šablona pokladního dokladu")]
    public class SablonaPokladniDoklad : SablonaDokladu
    {
        public SablonaPokladniDoklad(Session session) : base(session) { }

        /// <summary>
        /// Each ...Hodnota field has a ...Varianta companion with the same prefix. The two are
        /// stored independently, and nothing here keeps them consistent with each other.
        /// </summary>
        DruhPohybuPokladny _DPPokladnyHodnota;
        [AXBindable("DP pokladny hodnota")]
        public DruhPohybuPokladny DPPokladnyHodnota
        {
            get => GetMemberValue(nameof(DPPokladnyHodnota), ref _DPPokladnyHodnota);
            set => SetMemberValue(nameof(DPPokladnyHodnota), value, ref _DPPokladnyHodnota);
        }

        VariantaDoplneniZSablonyEnum _DPPokladnyVarianta;
        [AXBindable("DP pokladny Varianta")]
        public VariantaDoplneniZSablonyEnum DPPokladnyVarianta
        {
            get => GetMemberValue(nameof(DPPokladnyVarianta), ref _DPPokladnyVarianta);
            set => SetMemberValue(nameof(DPPokladnyVarianta), value, ref _DPPokladnyVarianta);
        }

        string _PopisHodnota;
        [AXBindable("PopisHodnota")]
        public string PopisHodnota
        {
            get => GetMemberValue(nameof(PopisHodnota), ref _PopisHodnota);
            set => SetMemberValue(nameof(PopisHodnota), value, ref _PopisHodnota);
        }

        VariantaDoplneniZSablonyEnum _PopisVarianta;
        [AXBindable("PopisVarianta")]
        public VariantaDoplneniZSablonyEnum PopisVarianta
        {
            get => GetMemberValue(nameof(PopisVarianta), ref _PopisVarianta);
            set => SetMemberValue(nameof(PopisVarianta), value, ref _PopisVarianta);
        }

        /// <summary>
        /// An enum field reads as the underlying value 0 of DruhPokladnihoDokladuEnum until set,
        /// whether or not 0 is a named member.
        /// </summary>
        DruhPokladnihoDokladuEnum _DruhDokladuHodnota;
        [AXBindable("DruhDokladuHodnota")]
        public DruhPokladnihoDokladuEnum DruhDokladuHodnota
        {
            get => GetMemberValue(nameof(DruhDokladuHodnota), ref _DruhDokladuHodnota);
            set => SetMemberValue(nameof(DruhDokladuHodnota), value, ref _DruhDokladuHodnota);
        }

        VariantaDoplneniZSablonyEnum _DruhDokladuVarianta;
        [AXBindable("DruhDokladuVarianta")]
        public VariantaDoplneniZSablonyEnum DruhDokladuVarianta
        {
            get => GetMemberValue(nameof(DruhDokladuVarianta), ref _DruhDokladuVarianta);
            set => SetMemberValue(nameof(DruhDokladuVarianta), value, ref _DruhDokladuVarianta);
        }

        Pokladna _Pokladna;
        [AXBindable("Účet pokladny")]
        public Ucet UcetPokladny
        {
            get => GetMemberValue(nameof(UcetPokladny), ref _UcetPokladny);
            set => SetMemberValue(nameof(UcetPokladny), value, ref _UcetPokladny);
        }

        Ucet _UcetPokladny;
        [AXBindable("Pokladna")]
        public Pokladna Pokladna
        {
            get => GetMemberValue(nameof(Pokladna), ref _Pokladna);
            set => SetMemberValue(nameof(Pokladna), value, ref _Pokladna);
        }

        /// <summary>
        /// This is the many side of the SablonaPO-RadkySablonyPO association, and
        /// SablonaRadekPokladny must declare a reference with the same name. The property has no
        /// setter, and GetCollection looks the collection up by nameof(Radky), so the name must
        /// match the property.
        /// </summary>
        [Association("SablonaPO-RadkySablonyPO")]
        [AXBindable("Řádky")]
        [PevnaVazba]
        public XPCollection<SablonaRadekPokladny> Radky { get => GetCollection<SablonaRadekPokladny>(nameof(Radky)); }
    }
}
