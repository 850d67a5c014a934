/*
 * Persisted link between two product movements. Prijem and Vydej each sit on a separate
 * PohybProduktu association, so one movement can list its links from either side. Both references
 * are read and written through GetMemberValue/SetMemberValue. VazbyPrevodekValidace reacts when
 * either reference is replaced or cleared.
 */
using Torravio.Framework;
using DevExpress.Data.Linq.Helpers;
using DevExpress.Xpo;

namespace Alvilia.Aplikace
{
    [DataInfo("Vazba řádků převodky")]
    public class VazbaRadkuPrevodky: DatovyObjekt
    {
        private PohybProduktu _Vydej;
        private PohybProduktu _Prijem;
        /// <summary>
        /// Only Prijem carries [NegenerujGUID]; Vydej does not.
        /// </summary>
        [NegenerujGUID]
        [DevExpress.Xpo.Association("PohybProduktu-VazbyPrijmuNaVydeje")]
        [AXBindable("Prijem")]
        public PohybProduktu Prijem
        {
            get
            {
                return GetMemberValue<PohybProduktu>(nameof(Prijem), ref _Prijem);
            }
            set
            {
                SetMemberValue<PohybProduktu>(nameof(Prijem), value, ref _Prijem);
            }
        }
        [DevExpress.Xpo.Association("PohybProduktu-VazbyVydejeNaPrijmy")]
        [AXBindable("Vydej")]
        public PohybProduktu Vydej
        {
            get
            {
                return GetMemberValue<PohybProduktu>(nameof(Vydej), ref _Vydej);
            }
            set
            {
                SetMemberValue<PohybProduktu>(nameof(Vydej), value, ref _Vydej);
            }
        }

        public VazbaRadkuPrevodky(Session session) : base(session) { }
    }

}
