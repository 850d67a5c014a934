/*
 * Persistent code-list entry for a priority, with a number, two names and an optional colour
 * value. Its short description is the number followed by the first name.
 */
using Torravio.Framework;
using DevExpress.Xpo;

namespace Alvilia.Aplikace
{
    [DataInfo("Priorita")]
    [Ciselnik]
    public class Priorita : DatovyObjekt
    {
        public Priorita(Session session) : base(session)
        {
        }

        int _Cislo;
        [AXBindable("Číslo")]
        public int Cislo
        {
            get { return GetMemberValue<int>(nameof(Cislo), ref _Cislo); }
            set { SetMemberValue(nameof(Cislo), value, ref _Cislo); }
        }


        string _Nazev;
        [AXBindable("Název")]
        public string Nazev
        {
            get { return GetMemberValue<string>(nameof(Nazev), ref _Nazev); }
            set { SetMemberValue(nameof(Nazev), value, ref _Nazev); }
        }


        string _Nazev2;
        [AXBindable("Název 2")]
        public string Nazev2
        {
            get { return GetMemberValue<string>(nameof(Nazev2), ref _Nazev2); }
            set { SetMemberValue(nameof(Nazev2), value, ref _Nazev2); }
        }


        /// <summary>
        /// Barva is nullable, so a priority can exist with no colour at all.
        /// </summary>
        int? _Barva;
        [AXBindable("Barva")]
        public int? Barva
        {
            get { return GetMemberValue<int?>(nameof(Barva), ref _Barva); }
            set { SetMemberValue(nameof(Barva), value, ref _Barva); }
        }


        /// <summary>
        /// Cislo 2 with Nazev "High" gives "2 High". A null Nazev leaves "2 " with a trailing
        /// space.
        /// </summary>
        public override string DejKratkyPopis() { 
            return $"{Cislo} {Nazev}"; 
        } 
    } 
}
