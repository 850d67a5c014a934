/*
 * Describes one order state in a code list: its code, order, name and colour, flags for active,
 * finished and shown on the board, and optional links to a system service state and a system
 * production state. Values go through the base's member accessors. The last two properties keep no
 * field of their own. DejKratkyPopis shows only the name.
 */
using Torravio.Framework;
using DevExpress.Xpo;

namespace Alvilia.Aplikace
{
    /// <summary>
    /// Stav zakázky
    /// </summary>
    [DataInfo("Stav zakázky")]
    [Ciselnik]
    public class StavZakazky : DatovyObjekt
    {
        string _Kod;
        int _Poradi;
        bool _JeUkoncena;
        bool _ZobrazovatNaNastence;
        bool _JeAktivni;
        string _Nazev;
        SystemovyStavServisniZakazkyEnum? _SystemovyStavServisu;
        /// <summary>
        /// The members rise by ten in the order listed, with Stornováno set apart at 90.
        /// </summary>
        public enum SystemovyStavVyrobniZakazkyEnum
        {
            Zaevidováno = 0,    // Zaevidovano
            Přijato = 10,    // Prijato
            Naplánováno = 20,    // Naplanovano
            Ve_výrobě = 30,    // Ve vyrobe
            Vyrobeno = 40,    // Vyrobeno
            Uzavřeno = 50,    // Uzavreno
            Stornováno = 90,    // Stornovano
        } // SystemovyStavVyrobniZakazkyEnum
        int? _Barva;

        public StavZakazky(Session session) : base(session)
        {
            
        }

        /// <summary>
        /// Kód
        /// </summary>
        [AXBindable("Kód")]
        public string Kod
        {
            get => GetMemberValue(ref _Kod);
            set => SetMemberValue(value, ref _Kod);
        }

        /// <summary>
        /// Pořadí
        /// </summary>
        [AXBindable("Pořadí")]
        public int Poradi
        {
            get => GetMemberValue(ref _Poradi);
            set => SetMemberValue(value, ref _Poradi);
        }

        /// <summary>
        /// Název
        /// </summary>
        [AXBindable("Název")]
        public string Nazev
        {
            get => GetMemberValue(ref _Nazev);
            set => SetMemberValue(value, ref _Nazev);
        }

        /// <summary>
        /// Barva
        /// </summary>
        [AXBindable("Barva")]
        public int? Barva
        {
            get => GetMemberValue(ref _Barva);
            set => SetMemberValue(value, ref _Barva);
        }

        /// <summary>
        /// JeAktivni
        /// </summary>
        [AXBindable("Je aktivní")]
        public bool JeAktivni
        {
            get => GetMemberValue(ref _JeAktivni);
            set => SetMemberValue(value, ref _JeAktivni);
        }

        /// <summary>
        /// JeUkoncena
        /// </summary>
        [AXBindable("Je ukončena")]
        public bool JeUkoncena
        {
            get => GetMemberValue(ref _JeUkoncena);
            set => SetMemberValue(value, ref _JeUkoncena);
        }

        /// <summary>
        /// ZobrazovatNaNastence
        /// </summary>
        [AXBindable("Zobrazovat na nástěnce")]
        public bool ZobrazovatNaNastence
        {
            get => GetMemberValue(ref _ZobrazovatNaNastence);
            set => SetMemberValue(value, ref _ZobrazovatNaNastence);
        }

        /// <summary>
        /// Returns Nazev alone, so a state without a name gets a null label.
        /// </summary>
        public override string DejKratkyPopis()
        {
            return Nazev;
        }

        /// <summary>
        /// This property is nullable, so a state need not map to any system service state.
        /// </summary>
        [AXBindable("SystemovyStavServisu")]
        public SystemovyStavServisniZakazkyEnum? SystemovyStavServisu
        {
            get => GetMemberValue(ref _SystemovyStavServisu);
            set => SetMemberValue(value, ref _SystemovyStavServisu);
        }

        /// <summary>
        /// VyrobniZakazka reads this property to derive its production state, and it searches on it
        /// to pick the state for a given value. A null here means that this state maps to no
        /// production state.
        /// </summary>
        [AXBindable("SystemovyVyroby")]
        public Alvilia.Aplikace.SystemovyStavVyrobniZakazkyEnum? SystemovyStavVyroby
        {
            get
            {
                // There is no backing field: the generic call without a ref argument leaves
                // storage to the base.
                return GetMemberValue<Alvilia.Aplikace.SystemovyStavVyrobniZakazkyEnum?>();
            }
            set
            {
                SetMemberValue(value);
            }
        }

        /// <summary>
        /// This property is nullable, so it can hold no value as well as true or false.
        /// </summary>
        [AXBindable("Splněno")]
        public bool? Splneno
        {
            get
            {
                return GetMemberValue<bool?>();
            }
            set
            {
                SetMemberValue(value);
            }
        }

    }
}
