/*
 * Codebook entry keyed by a unique Kod, with Jmeno, an optional Subjekt and a note; its short text
 * is Kod followed by Jmeno.
 */
using Torravio.Framework;
using DevExpress.Xpo;

namespace Alvilia.Aplikace
{
    [DataInfo("Řidič")]
    [Ciselnik()]
    public class Ridic : DatovyObjekt
    {
        public Ridic(Session session) : base(session) { }

        /// <summary>
        /// Because the index is unique, the database rejects a second Ridic with the same Kod.
        /// </summary>
        [AXBindable("Kód")]
        [MainDisplay()]
        [Indexed(Unique = true)]
        public string Kod { get => GetMemberValue(() => Kod); set => SetMemberValue(value); }

        [AXBindable("Jméno")]
        public string Jmeno { get => GetMemberValue(() => Jmeno); set => SetMemberValue(value); }

        [AXBindable("Subjekt")]
        public Subjekt Subjekt { get => GetMemberValue(() => Subjekt); set => SetMemberValue(value); }

        [AXBindable("Poznámka")]
        public string Poznamka { get => GetMemberValue(() => Poznamka); set => SetMemberValue(value); }

        public override string DejKratkyPopis()
        {
            return $"{Kod} {Jmeno}";
        }

    }
}
