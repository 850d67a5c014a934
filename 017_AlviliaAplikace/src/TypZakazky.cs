/*
 * Describes one order type in a code list: its code, name and colour, and flags for whether orders
 * of the type have sub-orders and whether they are invoiced. Each property goes through the base's
 * member accessors on a private field, and DejKratkyPopis shows just the name.
 */
using Torravio.Framework;
using DevExpress.Xpo;
using System.Collections.Frozen;

namespace Alvilia.Aplikace
{
    /// <summary>
    /// Typ zakázky
    /// </summary>
    [DataInfo("Typ zakázky")]
    [Ciselnik]
    public class TypZakazky : DatovyObjekt
    {
        bool _Fakturovat;
        bool _MaPodzakazky;
        string _Nazev;
        string _Kod;
        int? _Barva;


        public TypZakazky(Session session) : base(session)
        {
        }

        /// <summary>
        /// Kod
        /// </summary>
        [AXBindable("Kod")]
        public string Kod
        {
            get => GetMemberValue(ref _Kod);
            set => SetMemberValue(value, ref _Kod);
        }

        /// <summary>
        /// Barva
        /// </summary>
        [AXBindable("Barva")]
        public int? Barva
        {
            // This property is nullable, so a type may carry no colour.
            get => GetMemberValue(ref _Barva);
            set => SetMemberValue(value, ref _Barva);
        }

        /// <summary>
        /// Nazev
        /// </summary>
        [AXBindable("Nazev")]
        public string Nazev
        {
            get => GetMemberValue(ref _Nazev);
            set => SetMemberValue(value, ref _Nazev);
        }


        /// <summary>
        /// Má Podzakázky
        /// </summary>
        [AXBindable("Má Podzakázky")]
        public bool MaPodzakazky
        {
            get => GetMemberValue(ref _MaPodzakazky);
            set => SetMemberValue(value, ref _MaPodzakazky);
        }

        /// <summary>
        /// Fakturovat?
        /// </summary>
        [AXBindable("Fakturovat?")]
        public bool Fakturovat
        {
            get => GetMemberValue(ref _Fakturovat);
            set => SetMemberValue(value, ref _Fakturovat);
        }

        /// <summary>
        /// The label is Nazev alone; a type with no name gets a null label, and Kod is not part of
        /// it.
        /// </summary>
        public override string DejKratkyPopis()
        {
            return Nazev;
        }

    }
}
