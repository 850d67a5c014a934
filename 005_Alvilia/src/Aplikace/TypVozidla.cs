/*
 * Persistent vehicle type with a code, a name and a Cenik reference. Each property is marked
 * bindable under its own name and reads and writes its private backing field through the base
 * GetMemberValue and SetMemberValue, keyed by nameof.
 */
using Torravio.Framework;
using DevExpress.Xpo;

namespace Alvilia.Aplikace
{
    public class TypVozidla : DatovyObjekt
    {
        [AXBindable("Kod")]
        public string Kod
        {
            get => GetMemberValue<string>(nameof(Kod), ref _Kod);
            set => SetMemberValue(nameof(Kod), value, ref _Kod);
        }
        private string _Kod;

        [AXBindable("Nazev")]
        public string Nazev
        {
            get => GetMemberValue<string>(nameof(Nazev), ref _Nazev);
            set => SetMemberValue(nameof(Nazev), value, ref _Nazev);
        }
        private string _Nazev;

        [AXBindable("Cenik")]
        public Cenik Cenik
        {
            get => GetMemberValue<Cenik>(nameof(Cenik), ref _Cenik);
            set => SetMemberValue(nameof(Cenik), value, ref _Cenik);
        }
        private Cenik _Cenik;

        /// <summary>
        /// The session constructor is what XPO uses to create and load instances.
        /// </summary>
        public TypVozidla(Session session)
            : base(session)
        { }
    }
}
