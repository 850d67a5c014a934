/*
 * Code-list entry for sales representatives, holding an indexed code, a name and a link to an
 * Osoba. The short description joins the code and the name with a space.
 */
using Torravio.Framework;
using DevExpress.Xpo;

namespace Alvilia.Aplikace
{
    /// <summary>
    /// Slouží pro evidenci obchodních zástupců.
    /// </summary>
    [DataInfo("Obchodní zástupce")]
    [Ciselnik()]
    public class ObchodniZastupce : DatovyObjekt
    {
        public ObchodniZastupce(Session session)
            : base(session)
        { }

        #region Členske property

        private string _Nazev;
        private Osoba _Osoba;
        private string _Kod;

        /// <summary>
        /// Kód zástupce.
        /// </summary>
        [AXBindable("Kód")]
        [Indexed]
        public string Kod
        {
            get { return GetMemberValue<string>(nameof(Kod), ref _Kod); }
            set { SetMemberValue(nameof(Kod), value, ref _Kod); }
        }
        /// <summary>
        /// Název.
        /// </summary>
        [AXBindable("Název")]
        public string Nazev
        {
            get { return GetMemberValue<string>(nameof(Nazev), ref _Nazev); }
            set { SetMemberValue(nameof(Nazev), value, ref _Nazev); }
        }

        /// <summary>
        /// Osoba zástupce.
        /// </summary>
        [AXBindable("Osoba")]
        public Osoba Osoba
        {
            get { return GetMemberValue<Osoba>(nameof(Osoba), ref _Osoba); }
            set { SetMemberValue(nameof(Osoba), value, ref _Osoba); }
        }
        #endregion

        /// <inheritdoc />
        public override string DejKratkyPopis()
        {
            // A null part becomes empty text. A code "OZ1" with no name gives "OZ1 " with a
            // trailing space, and a name alone gives a leading space.
            return $"{Kod} {Nazev}";
        }
    }
}
