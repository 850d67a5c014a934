/*
 * Persisted status record shown under the caption "Stav DL/prodejky". It holds a name, a system
 * state from SystemoveStavyDLEnum and an optional Barva value. Each property is read and written
 * through the framework's GetMemberValue/SetMemberValue calls, keyed by the property name, not
 * through the backing field directly. Unlike its sibling status classes, it carries no [Ciselnik]
 * attribute.
 */
using Torravio.Framework;
using DevExpress.Xpo;

namespace Alvilia.Aplikace
{
    [DataInfo("Stav DL/prodejky")]
    public class StavDodacihoListu : DatovyObjekt
    {
        private SystemoveStavyDLEnum _SystemovyStav;
        private string _Nazev;
        [AXBindable("Název")]
        public string Nazev
        {
            get => GetMemberValue<string>(nameof(Nazev), ref _Nazev);
            set => SetMemberValue(nameof(Nazev), value, ref _Nazev);
        }

        [AXBindable("SystemovyStav")]
        public SystemoveStavyDLEnum SystemovyStav
        {
            get => GetMemberValue<SystemoveStavyDLEnum>(nameof(SystemovyStav), ref _SystemovyStav);
            set => SetMemberValue(nameof(SystemovyStav), value, ref _SystemovyStav);
        }

        private int? _Barva;
        [AXBindable("Barva")]
        public int? Barva
        {
            get => GetMemberValue(nameof(Barva), ref _Barva);
            set => SetMemberValue(nameof(Barva), value, ref _Barva);
        }

        public StavDodacihoListu(Session session) : base(session)
        {
        }

        /// <summary>
        /// The short description is the name alone, so a record with no name yields null.
        /// </summary>
        public override string DejKratkyPopis()
        {
            return Nazev;
        }
    }
}
