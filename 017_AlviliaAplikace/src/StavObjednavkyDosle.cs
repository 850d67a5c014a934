/*
 * Code-list record for the states of received orders. Beside a name, a system state from
 * SystemoveStavyObjednavkyEnum and an optional Barva, it adds a sort position (Poradi) and a code.
 * All properties are read and written through GetMemberValue/SetMemberValue keyed by the property
 * name.
 */
using Torravio.Framework;
using DevExpress.Xpo;

namespace Alvilia.Aplikace
{
    [DataInfo("Stav objednávky došlé")]
    [Ciselnik()]
    public class StavObjednavkyDosle : DatovyObjekt
    {
        /// <summary>
        /// A plain int, so a new record starts at 0. Nothing here stops two states from sharing the
        /// same position.
        /// </summary>
        private int _Poradi;
        [AXBindable("Pořadí")]
        public int Poradi
        {
            get => GetMemberValue<int>(nameof(Poradi), ref _Poradi);
            set => SetMemberValue(nameof(Poradi), value, ref _Poradi);
        }

        private int? _Barva;
        private SystemoveStavyObjednavkyEnum _SystemovyStav;

        /// <summary>
        /// Kod has no uniqueness check in this class and is not part of the short description.
        /// </summary>
        private string _Kod;
        private string _Nazev;
        public StavObjednavkyDosle(Session session) : base(session)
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

        [AXBindable("Kód")]
        public string Kod
        {
            get => GetMemberValue<string>(nameof(Kod), ref _Kod);
            set => SetMemberValue(nameof(Kod), value, ref _Kod);
        }

        /// <summary>
        /// Uses only Nazev; Kod and Poradi are left out of the short description.
        /// </summary>
        public override string DejKratkyPopis()
        {
            return Nazev;
        }
    }
}
