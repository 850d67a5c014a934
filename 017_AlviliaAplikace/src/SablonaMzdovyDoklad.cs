/*
 * Defines a persistent SablonaDokladu subclass whose settings are two Varianta/Hodnota pairs, one
 * for MzdovyFormular and one for Zamestnanec. Each value passes a nameof key and a private field
 * by ref to the base accessors. Nothing here validates a value or relates one property to another.
 * Unlike SablonaFakturaDosla, it also offers an AXSpace constructor, so instances can be built
 * from either a Session or an AXSpace.
 */
using Torravio.Framework;
using Torravio.Model;
using DevExpress.Xpo;


namespace Alvilia.Aplikace
{
    [DataInfoAttribute("Šablona mzdového dokladu")]
    public class SablonaMzdovyDoklad : SablonaDokladu
    {
        /// <summary>
        /// This is the standard XPO constructor that binds the object to a Session.
        /// </summary>
        public SablonaMzdovyDoklad(Session session) : base(session) { }

        /// <summary>
        /// This alternative constructor only forwards the AXSpace to the base and adds no setup of
        /// its own.
        /// </summary>
        public SablonaMzdovyDoklad(AXSpace dataSpace) : base(dataSpace)
        {

        }

        #region Method Members
        #endregion
        #region Properties  Formulář
        /// <summary>
        /// This is the Varianta half of the formulář pair. On a new instance it holds the enum's
        /// zero value until it is set.
        /// </summary>
        private VariantaDoplneniZSablonyEnum _FormularVarianta;
        [AXBindable("Formulář varianta")]
        public VariantaDoplneniZSablonyEnum FormularVarianta
        {
            get
            {
                return GetMemberValue<VariantaDoplneniZSablonyEnum>(nameof(FormularVarianta), ref _FormularVarianta);
            }
            set
            {
                SetMemberValue<VariantaDoplneniZSablonyEnum>(nameof(FormularVarianta), value, ref _FormularVarianta);
            }

        }
        #endregion

        #region Properties FormularHodnota
        /// <summary>
        /// This field refers to a MzdovyFormular object, and null means none is chosen. It is
        /// stored apart from FormularVarianta.
        /// </summary>
        private MzdovyFormular _FormularHodnota;
        [AXBindable("Formulář hodnota")]
        public MzdovyFormular FormularHodnota
        {
            get
            {
                return GetMemberValue<MzdovyFormular>(nameof(FormularHodnota), ref _FormularHodnota);
            }
            set
            {
                SetMemberValue<MzdovyFormular>(nameof(FormularHodnota), value, ref _FormularHodnota);
            }
        }

        #endregion

        #region Properties  Zaměstnanec
        /// <summary>
        /// This is the Varianta half of the zaměstnanec pair, with no effect on ZamestnanecHodnota
        /// here.
        /// </summary>
        private VariantaDoplneniZSablonyEnum _ZamestnanecVarianta;
        [AXBindable("Zaměstnanec varianta")]
        public VariantaDoplneniZSablonyEnum ZamestnanecVarianta
        {
            get
            {
                return GetMemberValue<VariantaDoplneniZSablonyEnum>(nameof(ZamestnanecVarianta), ref _ZamestnanecVarianta);
            }
            set
            {
                SetMemberValue<VariantaDoplneniZSablonyEnum>(nameof(ZamestnanecVarianta), value, ref _ZamestnanecVarianta);
            }

        }

        #endregion
        #region Properties ZamestnanecHodnota
        /// <summary>
        /// This field refers to a Zamestnanec object, and null means none is set. No check ties it
        /// to the chosen formulář.
        /// </summary>
        private Zamestnanec _ZamestnanecHodnota;
        [AXBindable("Zaměstnanec hodnota")]
        public Zamestnanec ZamestnanecHodnota
        {
            get
            {
                return GetMemberValue<Zamestnanec>(nameof(ZamestnanecHodnota), ref _ZamestnanecHodnota);
            }
            set
            {
                SetMemberValue<Zamestnanec>(nameof(ZamestnanecHodnota), value, ref _ZamestnanecHodnota);
            }
        }

        #endregion
    }
}
