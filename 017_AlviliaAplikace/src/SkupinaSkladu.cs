/*
 * Code-list entry for a warehouse group, holding a unique code, a name, a value limited to three
 * characters, a JeNeucetni flag and the collection of warehouses in the group. DejKratkyPopis
 * shows the code and name separated by a space. SkladovaKartaSkupiny uses group membership to
 * choose the movements it totals, and SKladValidace refuses to move a warehouse with stock cards
 * to another group.
 */
using Torravio.Framework;
using DevExpress.Xpo;
using System.Linq.Expressions;

namespace Alvilia.Aplikace
{
    /// <summary>
    /// SkupinaSkladu
    /// </summary>
    [DataInfo("Skupina skladu")]
    [Ciselnik]
    public class SkupinaSkladu : DatovyObjekt
    {
        private bool _JeNeucetni;
        private string _Analytika;
        private string _Nazev;
        private string _Kod;

        /// <summary>
        /// SkupinaSkladu
        /// </summary>
        public SkupinaSkladu(DevExpress.Xpo.Session session) : base(session)
        { }

        /// <summary>
        /// Kod
        /// </summary>
        [AXBindable("Skupina")]
        [Indexed(Unique = true)]
        public string Kod
        {
            set
            {
                SetMemberValue(ref _Kod, value);
            }
            get
            {
                return GetMemberValue(ref _Kod);
            }
        }

        /// <summary>
        /// Nazev
        /// </summary>
        [AXBindable("Název")]
        public string Nazev
        {
            set
            {
                SetMemberValue(ref _Nazev, value);
            }
            get
            {
                return GetMemberValue(ref _Nazev);
            }
        }

        /// <summary>
        /// Analytika
        /// </summary>
        [AXBindable("Analytika")]
        [Size(3)]
        public string Analytika
        {
            set
            {
                SetMemberValue(ref _Analytika, value);
            }
            get
            {
                return GetMemberValue(ref _Analytika);
            }
        }

        /// <summary>
        /// JeNeucetni
        /// </summary>
        [AXBindable("JeNeucetni")]
        public bool JeNeucetni
        {
            set
            {
                SetMemberValue(ref _JeNeucetni, value);
            }
            get
            {
                return GetMemberValue(ref _JeNeucetni);
            }
        }

        /// <summary>
        /// Sklady
        /// </summary>
        [AXBindable("Sklady ve skupině")]
        [Association("SkupinaSkladu-Sklady")]
        public XPCollection<Sklad> Sklady => GetCollection<Sklad>();

        /// <summary>
        /// PopisCiselnik
        /// </summary>
        public override string DejKratkyPopis()
        {
            // A null code or name is formatted as an empty string, so the description may start or
            // end with the space.
            return string.Format("{0} {1}", Kod, Nazev);
        }
    }
}
