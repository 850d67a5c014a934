/*
 * Code-list record, marked [Ciselnik], for offer states. It pairs a display name with a system
 * state from SystemoveStavNabidkyEnum and an optional Barva value. Every property goes through
 * GetMemberValue/SetMemberValue with its own name.
 */
using Torravio.Framework;
using DevExpress.Xpo;

namespace Alvilia.Aplikace
{
    [DataInfo("Stav nabídky")]
    [Ciselnik()]
    public class StavNabidky : DatovyObjekt
    {
        /// <summary>
        /// Nullable, so a state can be stored with no Barva value at all.
        /// </summary>
        private int? _Barva;

        private SystemoveStavNabidkyEnum _SystemovyStav;

        private string _Nazev;

        public StavNabidky(Session session) : base(session)
        {

        }

        [AXBindable("Název")]
        public string Nazev
        {
            get => GetMemberValue<string>(nameof(Nazev), ref _Nazev);
            set => SetMemberValue(nameof(Nazev), value, ref _Nazev);
        }

        [AXBindable("SystemovyStav")]
        public SystemoveStavNabidkyEnum SystemovyStav
        {
            get => GetMemberValue<SystemoveStavNabidkyEnum>(nameof(SystemovyStav), ref _SystemovyStav);
            set => SetMemberValue(nameof(SystemovyStav), value, ref _SystemovyStav);
        }

        [AXBindable("Barva")]
        public int? Barva
        {
            get => GetMemberValue(nameof(Barva), ref _Barva);
            set => SetMemberValue(nameof(Barva), value, ref _Barva);
        }

        /// <summary>
        /// Returns Nazev unchanged; an unnamed state yields null.
        /// </summary>
        public override string DejKratkyPopis()
        {
            return Nazev;
        }
    }
}
