/*
 * Persistent link between a Stredisko and a Cinnost, optionally limited to a range of order
 * numbers. The link belongs to its Cinnost through a named association, and the type overrides the
 * base GUID flag to false.
 */
using DevExpress.Xpo;
using Torravio.Model;
using Torravio.Framework;

namespace Alvilia.Aplikace
{
    /// <summary>
    /// Vazba na středisko a činnost
    /// </summary>
    [DataInfo("Vazba středisko činnost")]
    [Ciselnik]
    public class VazbaStrediskoCinnost : DatovyObjekt
    {
        public VazbaStrediskoCinnost(Session session)
            : base(session)
        {            
        }

        /// <summary>
        /// Overrides the base flag to false for this type, as the reminder record also does.
        /// </summary>
        public override bool GenerujeGUID { get { return false; } }

        Stredisko _Stredisko;
        [AXBindable("Středisko")]
        public Stredisko Stredisko
        {
            get { return GetMemberValue(nameof(Stredisko), ref _Stredisko); }
            set { SetMemberValue(nameof(Stredisko), value, ref _Stredisko); }
        }

        Cinnost _Cinnost;
        /// <summary>
        /// XPO matches this reference to the collection on Cinnost declared with the same
        /// association name, so both names must stay identical.
        /// </summary>
        [AXBindable("Činnost")]
        [DevExpress.Xpo.Association("Vazby-Cinnost")]
        public Cinnost Cinnost
        {
            get { return GetMemberValue(nameof(Cinnost), ref _Cinnost); }
            set { SetMemberValue(nameof(Cinnost), value, ref _Cinnost); }
        }

        /// <summary>
        /// Both bounds are nullable, so either end of the order-number range may be left unset.
        /// </summary>
        long? _CisloZakazkyOd;
        [AXBindable("Zakazka číslo OD", ShortDisplayName = "Zakázka Od")]
        public long? CisloZakazkyOd
        {
            get { return GetMemberValue(nameof(CisloZakazkyOd), ref _CisloZakazkyOd); }
            set { SetMemberValue(nameof(CisloZakazkyOd), value, ref _CisloZakazkyOd); }
        }

        long? _CisloZakazkyDo;
        [AXBindable("Zakázka číslo DO", ShortDisplayName = "Zakázka Do")]
        public long? CisloZakazkyDo
        {
            get { return GetMemberValue(nameof(CisloZakazkyDo), ref _CisloZakazkyDo); }
            set { SetMemberValue(nameof(CisloZakazkyDo), value, ref _CisloZakazkyDo); }
        }


        public override string DejKratkyPopis()
        {
            // Each reference is formatted by its own ToString, and the two parts are joined by a
            // space. A null reference formats as empty text.
            return string.Format("{0} {1}", Stredisko, Cinnost);
        }


    }
}
