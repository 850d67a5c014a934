/*
 * Holds one rental discount row: an optional subject, an optional discount group, a day threshold
 * and a percentage, all read and written through the base's GetMemberValue/SetMemberValue calls.
 * DejKratkyPopis turns these values into a one-line label. An empty validation class is bound to
 * the type through its proxy attribute.
 */
using Torravio.Framework;
using DevExpress.Xpo;

namespace Alvilia.Aplikace
{
    /// <summary>
    /// Sleva na půjčovném
    /// </summary>
    [DataInfo(@"Sleva na půjčovně")]
    public class SlevaNaPujcovne : DatovyObjekt
    {
        /// <summary>
        /// This field backs the Subjekt property, whose association name pairs it with the matching
        /// collection in Subjekt, so both sides must use the same string.
        /// </summary>
        Subjekt _Subjekt;
        SkupinaSlevy _SlevovaSkupina;
        decimal _OdDnu;
        float _Sleva;

        public SlevaNaPujcovne(Session session) : base(session)
        {

        }

        /// <summary>
        /// Returns false, which switches off the base's GUID generation for this type.
        /// </summary>
        public override bool GenerujeGUID => false;

        /// <summary>
        /// Subjekt
        /// </summary>
        [AXBindable("Subjekt")]
        [Association("Subjekt-SlevaNaPujcovne")]
        public Subjekt Subjekt
        {
            get => GetMemberValue(ref _Subjekt);
            set => SetMemberValue(value, ref _Subjekt);
        }

        /// <summary>
        /// Slevová skupina
        /// </summary>
        [AXBindable("Slevová skupina")]
        public SkupinaSlevy SlevovaSkupina
        {
            get => GetMemberValue(ref _SlevovaSkupina);
            set => SetMemberValue(value, ref _SlevovaSkupina);
        }

        /// <summary>
        /// Od dnů
        /// </summary>
        [AXBindable("Od dnů")]
        public decimal OdDnu
        {
            get => GetMemberValue(ref _OdDnu);
            set => SetMemberValue(value, ref _OdDnu);
        }

        /// <summary>
        /// Sleva
        /// </summary>
        [AXBindable("Sleva")]
        public float Sleva
        {
            get => GetMemberValue(ref _Sleva);
            set => SetMemberValue(value, ref _Sleva);
        }

        /// <summary>
        /// Example: no subject, group code A, OdDnu 7 and Sleva 15 give "Obecně Skupina A od 7 dnů
        /// - 15%". Without a group the middle part is empty and two spaces remain. Sleva is printed
        /// as stored and rounded to a whole number, not multiplied by 100.
        /// </summary>
        public override string DejKratkyPopis()
        {
            return string.Format("{0} {1} od {2} dnů - {3:F0}%",
                Subjekt == null ? "Obecně" : Subjekt.ThisString,
                SlevovaSkupina == null ? "" : string.Format("Skupina {0}", SlevovaSkupina.Kod),
                OdDnu,
                Sleva);
        }
    }

    [AXProxy(typeof(SlevaNaPujcovne))]
    public class SlevaNaPujcovneValidace : Validace<SlevaNaPujcovne>
    {
        /// <summary>
        ///     Default constructor.
        /// </summary>
        /// <param name="dataSpace"></param>
        public SlevaNaPujcovneValidace(AXSpace dataSpace)
            : base(dataSpace)
        {
        }
    }
}
