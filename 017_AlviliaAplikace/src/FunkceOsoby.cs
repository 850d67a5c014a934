/*
 * Persistent code-list entry for a person's function, holding a code and a name. The short
 * description prefers the name and falls back to the code. The long description joins both as
 * "code - name", and uses whichever one is present when the other is blank.
 */
using Torravio.Framework;
using DevExpress.Xpo;

namespace Alvilia.Aplikace
{
    /// <summary>
    /// Funkce osoby v organizaci
    /// </summary>
    [DataInfo("Funkce osoby")]
    [Ciselnik]
    public class FunkceOsoby : DatovyObjekt
    {
        public FunkceOsoby(Session session)
            : base(session)
        { }


        /// <summary>
        /// Kód funkce.
        /// </summary>
        [AXBindable("Kód")]
        public string Kod
        {
            get { return GetMemberValue<string>(nameof(Kod), ref _Kod); }
            set { SetMemberValue(nameof(Kod), value, ref _Kod); }
        }

        string _Kod;


        /// <inheritdoc />
        protected override void OnDeleting()
        {
            base.OnDeleting();
        }

        /// <summary>
        /// Název funkce.
        /// </summary>
        [AXBindable("Název")]
        public string Nazev
        {
            get { return GetMemberValue<string>(nameof(Nazev), ref _Nazev); }
            set { SetMemberValue(nameof(Nazev), value, ref _Nazev); }
        }

        string _Nazev;


        /// <inheritdoc />
        public override string DejKratkyPopis()
        {
            // A blank name falls back to the code, which may itself be null or blank.
            if (string.IsNullOrWhiteSpace(Nazev))
                return Kod;
            return Nazev;
        }

        /// <inheritdoc />
        public override string DejDlouhyPopis()
        {
            // With Kod "RED" and Nazev "Ředitel" the result is "RED - Ředitel". If both are blank,
            // the first inner test returns Nazev as it stands, which may be null or whitespace.
            if (string.IsNullOrWhiteSpace(Kod) || string.IsNullOrWhiteSpace(Nazev))
            {
                if (string.IsNullOrWhiteSpace(Kod))
                    return Nazev;
                if (string.IsNullOrWhiteSpace(Nazev))
                    return Kod;
            }
            return $"{Kod} - {Nazev}";
        }
    }
}
