/*
 * Defines a persistent SablonaDokladu subclass that stores a string code, a bool flag and an int
 * day count, plus a Radky collection of SablonaRadekNabidky lines. Each value passes a nameof key
 * and a private field by ref to the base accessors. It offers constructors for both Session and
 * AXSpace.
 */
using Torravio.Framework;
using Torravio.Model;
using DevExpress.Xpo;

namespace Alvilia.Aplikace
{
    [DataInfoAttribute("Šablona nabídky")]
    public class SablonaNabidka : SablonaDokladu
    {
        public SablonaNabidka(Session session) : base(session) { }

        /// <summary>
        /// This constructor only forwards the AXSpace to the base class.
        /// </summary>
        public SablonaNabidka(AXSpace dataSpace) : base(dataSpace)
        {
        }

        #region Method Members
        #endregion
        #region Properties Kód řady nabídky
        /// <summary>
        /// This string starts null, and nothing here checks it against an existing code.
        /// </summary>
        private string _KodRadyODHodnota;
        [AXBindable("Kód řady OD")]
        public string KodRadyODHodnota
        {
            get
            {
                return GetMemberValue<string>(nameof(KodRadyODHodnota), ref _KodRadyODHodnota);
            }
            set
            {
                SetMemberValue<string>(nameof(KodRadyODHodnota), value, ref _KodRadyODHodnota);
            }
        }

        #endregion

        #region Properties SchvalenoHodnota
        private bool _SchvalenoHodnota;
        [AXBindable("Schváleno hodnota")]
        public bool SchvalenoHodnota
        {
            get
            {
                return GetMemberValue<bool>(nameof(SchvalenoHodnota), ref _SchvalenoHodnota);
            }
            set
            {
                SetMemberValue<bool>(nameof(SchvalenoHodnota), value, ref _SchvalenoHodnota);
            }
        }

        #endregion

        #region Properties PlatnostDnu
        /// <summary>
        /// This int starts at 0. No bounds are checked, so a negative day count is passed through
        /// unchanged.
        /// </summary>
        private int _PlatnostDnu;
        [AXBindable("Platnost dnů")]
        public int PlatnostDnu
        {
            get
            {
                return GetMemberValue<int>(nameof(PlatnostDnu), ref _PlatnostDnu);
            }
            set
            {
                SetMemberValue<int>(nameof(PlatnostDnu), value, ref _PlatnostDnu);
            }
        }

        #endregion

        #region Properties  Řádky

        /// <summary>
        /// This collection is read-only. XPO links it to SablonaRadekNabidky objects that carry the
        /// matching association name, and lines change through the returned collection.
        /// </summary>
        [PevnaVazba]
        [AXBindable("Řádky")]
        [Association("SablonaNabidka-RadekNabidky")]
        public XPCollection<SablonaRadekNabidky> Radky
        {
            get
            {
                return GetCollection<SablonaRadekNabidky>(nameof(Radky));
            }
        }

        #endregion
    }
}
