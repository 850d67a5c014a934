/*
 * Defines a persistent SablonaDokladu subclass with one bool flag and a Radky collection of
 * SablonaUcetniZapis entries linked through an XPO association. It has only the Session
 * constructor.
 */
using Torravio.Framework;
using Torravio.Model;
using DevExpress.Xpo;

namespace Alvilia.Aplikace
{
    [DataInfoAttribute("Šablona obecného účetního dokladu")]
    public class SablonaObecnyUcetniDoklad : SablonaDokladu
    {
        public SablonaObecnyUcetniDoklad(Session session) : base(session) { }

        #region Method Members
        #endregion
        #region Properties  DPH podle účetních zápisů

        private bool _DPHdleUcetnichZapisu;
        [AXBindable("DPH podle účetních zápisů")]
        public bool DPHdleUcetnichZapisu
        {
            get
            {
                return GetMemberValue<bool>(nameof(DPHdleUcetnichZapisu), ref _DPHdleUcetnichZapisu);
            }
            set
            {
                SetMemberValue<bool>(nameof(DPHdleUcetnichZapisu), value, ref _DPHdleUcetnichZapisu);
            }
        }
        #endregion


        #region Properties  Řádky

        /// <summary>
        /// This collection is read-only and filled by XPO from SablonaUcetniZapis objects that use
        /// the association name "SablonaUD-RadkySablonyUZ". That string must match on both sides.
        /// </summary>
        [PevnaVazba]
        [AXBindable("Řádky")]
        [Association("SablonaUD-RadkySablonyUZ")]
        public XPCollection<SablonaUcetniZapis> Radky
        {
            get
            {
                return GetCollection<SablonaUcetniZapis>(nameof(Radky));
            }
        }
        #endregion
    }
}
