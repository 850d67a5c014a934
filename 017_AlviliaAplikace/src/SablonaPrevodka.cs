/*
 * Transfer document template derived from SablonaDokladu. It stores the transfer kind and, for the
 * receiving side, three value and VariantaDoplneniZSablonyEnum pairs: movement kind, cost centre
 * and activity. Every property goes through GetMemberValue or SetMemberValue under its own name,
 * and the class contains no logic.
 */
using Torravio.Framework;
using Torravio.Model;
using DevExpress.Xpo;
using Alvilia.Aplikace.Core;

namespace Alvilia.Aplikace
{
    [DataInfo("Šablona převodky")]
    public class SablonaPrevodka : SablonaDokladu
    {
        public SablonaPrevodka(Session session) : base(session) { }

        /// <summary>
        /// DruhPrevodky is an enum with no initializer, so until set it reads as the underlying
        /// value 0 of DruhPrevodkyEnum.
        /// </summary>
        DruhPrevodkyEnum _DruhPrevodky;
        [AXBindable("Druh převodky")]
        public DruhPrevodkyEnum DruhPrevodky
        {
            get => GetMemberValue(nameof(DruhPrevodky), ref _DruhPrevodky);
            set => SetMemberValue(nameof(DruhPrevodky), value, ref _DruhPrevodky);
        }

        /// <summary>
        /// The Varianta and Hodnota properties of each pair are independent fields. Setting one
        /// never changes the other, and the Hodnota reference may stay null whatever variant is
        /// chosen.
        /// </summary>
        VariantaDoplneniZSablonyEnum _DPPrijemVarianta;
        [AXBindable("DP příjem")]
        public VariantaDoplneniZSablonyEnum DPPrijemVarianta
        {
            get => GetMemberValue(nameof(DPPrijemVarianta), ref _DPPrijemVarianta);
            set => SetMemberValue(nameof(DPPrijemVarianta), value, ref _DPPrijemVarianta);
        }

        DruhPohybuMaterialu _DPPrijemHodnota;
        [AXBindable("DP příjem hodnota")]
        public DruhPohybuMaterialu DPPrijemHodnota
        {
            get => GetMemberValue(nameof(DPPrijemHodnota), ref _DPPrijemHodnota);
            set => SetMemberValue(nameof(DPPrijemHodnota), value, ref _DPPrijemHodnota);
        }

        /// <summary>
        /// This follows the same pairing as DP příjem, with Stredisko as the value type.
        /// </summary>
        VariantaDoplneniZSablonyEnum _StrediskoPrijemVarianta;
        [AXBindable("Středisko příjem")]
        public VariantaDoplneniZSablonyEnum StrediskoPrijemVarianta
        {
            get => GetMemberValue(nameof(StrediskoPrijemVarianta), ref _StrediskoPrijemVarianta);
            set => SetMemberValue(nameof(StrediskoPrijemVarianta), value, ref _StrediskoPrijemVarianta);
        }

        Stredisko _StrediskoPrijemHodnota;
        [AXBindable("Středisko příjem hodnota")]
        public Stredisko StrediskoPrijemHodnota
        {
            get => GetMemberValue(nameof(StrediskoPrijemHodnota), ref _StrediskoPrijemHodnota);
            set => SetMemberValue(nameof(StrediskoPrijemHodnota), value, ref _StrediskoPrijemHodnota);
        }

        /// <summary>
        /// This follows the same pairing, with Cinnost as the value type. The caption of the value
        /// property repeats its property name instead of a spaced label.
        /// </summary>
        VariantaDoplneniZSablonyEnum _CinnostPrijemVarianta;
        [AXBindable("Cinnost příjem")]
        public VariantaDoplneniZSablonyEnum CinnostPrijemVarianta
        {
            get => GetMemberValue(nameof(CinnostPrijemVarianta), ref _CinnostPrijemVarianta);
            set => SetMemberValue(nameof(CinnostPrijemVarianta), value, ref _CinnostPrijemVarianta);
        }

        Cinnost _CinnostPrijemHodnota;
        [AXBindable("CinnostPrijemHodnota")]
        public Cinnost CinnostPrijemHodnota
        {
            get => GetMemberValue(nameof(CinnostPrijemHodnota), ref _CinnostPrijemHodnota);
            set => SetMemberValue(nameof(CinnostPrijemHodnota), value, ref _CinnostPrijemHodnota);
        }
    }
}
