/*
 * Code-list record for production-order (VP) states. It holds a code, a name, a system state from
 * SystemovyStavVPEnum and an optional Barva value. All of them are stored through
 * GetMemberValue/SetMemberValue keyed by the property name.
 */
using Torravio.Framework;
using DevExpress.Xpo;

namespace Alvilia.Aplikace
{
    [DataInfo("Stav VP")]
    [Ciselnik()]
    public class StavVyrobnihoPrikazu : DatovyObjekt
    {
        /// <summary>
        /// The code is kept alongside the name but is not used in the short description below.
        /// </summary>
        private string _Kod;
        [AXBindable("Kód")]
        public string Kod
        {
            get => GetMemberValue<string>(nameof(Kod), ref _Kod);
            set => SetMemberValue(nameof(Kod), value, ref _Kod);
        }

        private SystemovyStavVPEnum _SystemovyStav;

        private string _Nazev;

        private int? _Barva;
        [AXBindable("Název")]
        public string Nazev
        {
            get => GetMemberValue<string>(nameof(Nazev), ref _Nazev);
            set => SetMemberValue(nameof(Nazev), value, ref _Nazev);
        }

        [AXBindable("SystemovyStav")]
        public SystemovyStavVPEnum SystemovyStav
        {
            get => GetMemberValue<SystemovyStavVPEnum>(nameof(SystemovyStav), ref _SystemovyStav);
            set => SetMemberValue(nameof(SystemovyStav), value, ref _SystemovyStav);
        }

        [AXBindable("Barva")]
        public int? Barva
        {
            get => GetMemberValue(nameof(Barva), ref _Barva);
            set => SetMemberValue(nameof(Barva), value, ref _Barva);
        }

        public StavVyrobnihoPrikazu(Session session) : base(session)
        {

        }

        /// <summary>
        /// Returns only Nazev, so two states with different codes but the same name look identical
        /// in short descriptions.
        /// </summary>
        public override string DejKratkyPopis()
        {
            return Nazev;
        }
    }
}
