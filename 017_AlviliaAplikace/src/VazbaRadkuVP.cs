/*
 * Persisted link between two product requests (PozadavekNaProdukt). It uses the same receipt/issue
 * pair as VazbaRadkuPrevodky, with two separate associations. VazbyVPValidace deletes the old
 * issue-side request when Vydej is cleared.
 */
using Torravio.Framework;
using DevExpress.Xpo;

namespace Alvilia.Aplikace
{
    [DataInfo("Vazba řádků VP")]
    public class VazbaRadkuVP: DatovyObjekt
    {
        private PozadavekNaProdukt _Vydej;
        private PozadavekNaProdukt _Prijem;
        /// <summary>
        /// Only Prijem is marked [NegenerujGUID]; the Vydej reference has no such attribute.
        /// </summary>
        [NegenerujGUID]
        [DevExpress.Xpo.Association("Pozadavek-VazbyPrijmuNaVydeje")]
        [AXBindable("Prijem")]
        public PozadavekNaProdukt Prijem
        {
            get
            {
                return GetMemberValue<PozadavekNaProdukt>(nameof(Prijem), ref _Prijem);
            }
            set
            {
                SetMemberValue<PozadavekNaProdukt>(nameof(Prijem), value, ref _Prijem);
            }
        }
        [DevExpress.Xpo.Association("Pozadavek-VazbyVydejeNaPrijmy")]
        [AXBindable("Vydej")]
        public PozadavekNaProdukt Vydej
        {
            get
            {
                return GetMemberValue<PozadavekNaProdukt>(nameof(Vydej), ref _Vydej);
            }
            set
            {
                SetMemberValue<PozadavekNaProdukt>(nameof(Vydej), value, ref _Vydej);
            }
        }

        public VazbaRadkuVP(Session session) : base(session) { }
    }
} 
