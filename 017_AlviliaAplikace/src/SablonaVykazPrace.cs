/*
 * Extends SablonaDokladu with a flag and a collection of SablonaRadekVykazuPrace lines. The
 * collection is joined by the association whose other end is SablonaRadekVykazuPrace.Sablona. The
 * object can be constructed either from a Session or from an AXSpace, and both constructors pass
 * their argument straight to the base.
 */
using Torravio.Framework;
using DevExpress.Xpo;

namespace Alvilia.Aplikace
{
    [DataInfo("Šablona výkazu práce příkazu")]
    public class SablonaVykazPrace : SablonaDokladu
    {
        /// <summary>
        /// Plain bool backing field, so a new template starts with JeVnitrofaktura false.
        /// </summary>
        bool _JeVnitrofaktura;
        [AXBindable(nazev: "Vnitrofaktura?")]
        public bool JeVnitrofaktura
        {
            get
            {
                return GetMemberValue(ref _JeVnitrofaktura);
            }
            set
            {
                SetMemberValue(value, ref _JeVnitrofaktura);
            }
        }

        public SablonaVykazPrace(Session session) : base(session) { }

        /// <summary>
        /// Second construction path taking an AXSpace instead of a Session; it does nothing beyond
        /// the base call.
        /// </summary>
        public SablonaVykazPrace(AXSpace dataSpace) : base(dataSpace)
        {
        }
        /// <summary>
        /// The association string matches SablonaRadekVykazuPrace.Sablona, and Radky has no setter.
        /// Lines join this collection through GetCollection and that reference rather than by
        /// replacing the collection.
        /// </summary>
        [Association("SablonaVykazPrace-RadkySablonyVykazPrace"), AXBindable(nazev: "Řádky"), PevnaVazba]
        public XPCollection<SablonaRadekVykazuPrace> Radky
        {
            get
            {
                return GetCollection<SablonaRadekVykazuPrace>();
            }
        }
    }
}
