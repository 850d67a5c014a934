/*
 * Code-list record for the states of issued orders. It uses the same SystemoveStavyObjednavkyEnum
 * as StavObjednavkyDosle, so both kinds of order share one set of system states. Each record
 * stores its own name and optional Barva, and has no code or sort position.
 */
using Torravio.Framework;
using DevExpress.Xpo;

namespace Alvilia.Aplikace
{
    [DataInfo("Stav objednávky vystavené")]
    [Ciselnik()]
    public class StavObjednavkyVystavene : DatovyObjekt
    {
        /// <summary>
        /// Nullable, so a state may have no Barva value.
        /// </summary>
        private int? _Barva;

        private SystemoveStavyObjednavkyEnum _SystemovyStav;

        private string _Nazev;

        public StavObjednavkyVystavene(Session session) : base(session)
        {

        }

        [AXBindable("Název")]
        public string Nazev
        {
            get => GetMemberValue<string>(nameof(Nazev), ref _Nazev);
            set => SetMemberValue(nameof(Nazev), value, ref _Nazev);
        }

        [AXBindable("SystemovyStav")]
        public SystemoveStavyObjednavkyEnum SystemovyStav
        {
            get => GetMemberValue<SystemoveStavyObjednavkyEnum>(nameof(SystemovyStav), ref _SystemovyStav);
            set => SetMemberValue(nameof(SystemovyStav), value, ref _SystemovyStav);
        }

        [AXBindable("Barva")]
        public int? Barva
        {
            get => GetMemberValue(nameof(Barva), ref _Barva);
            set => SetMemberValue(nameof(Barva), value, ref _Barva);
        }

        /// <summary>
        /// Returns Nazev, which is null when no name is set.
        /// </summary>
        public override string DejKratkyPopis()
        {
            return Nazev;
        }
    }
}
