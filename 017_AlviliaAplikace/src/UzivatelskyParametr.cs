/*
 * Persistent lookup of user-defined parameters, each identified by an indexed code and a name and
 * able to hold a text, a number and a date value side by side.
 */
using System;
using DevExpress.Data.Filtering;
using DevExpress.Xpo;
using Torravio.Framework;

namespace Alvilia.Aplikace
{
    [DataInfo("Uživatelský parametr")]
    [Ciselnik]
    public class UzivatelskyParametr : DatovyObjekt
    {
        public UzivatelskyParametr(Session session) : base(session)
        {
        }

        string _Kod;
        [AXBindable("Kód")]
        [Indexed]
        public string Kod
        {
            get { return GetMemberValue(nameof(Kod), ref _Kod); }
            set { SetMemberValue(nameof(Kod), value, ref _Kod); }
        }

        string _Nazev;
        [AXBindable("Název")]
        public string Nazev
        {
            get { return GetMemberValue(nameof(Nazev), ref _Nazev); }
            set { SetMemberValue(nameof(Nazev), value, ref _Nazev); }
        }

        string _HodnotaText;
        [AXBindable("Hodnota text")]
        public string HodnotaText
        {
            get { return GetMemberValue(nameof(HodnotaText), ref _HodnotaText); }
            set { SetMemberValue(nameof(HodnotaText), value, ref _HodnotaText); }
        }


        /// <summary>
        /// The number and date values are non-nullable, so an unset value starts as 0 and
        /// DateTime.MinValue rather than null.
        /// </summary>
        decimal _HodnotaCislo;

        [AXBindable("Hodnota číslo")]
        public decimal HodnotaCislo
        {
            get { return GetMemberValue(nameof(HodnotaCislo), ref _HodnotaCislo); }
            set { SetMemberValue(nameof(HodnotaCislo), value, ref _HodnotaCislo); }
        }

        DateTime _HodnotaDatum;

        [AXBindable("Hodnota datum")]
        public DateTime HodnotaDatum
        {
            get { return GetMemberValue(nameof(HodnotaDatum), ref _HodnotaDatum); }
            set { SetMemberValue(nameof(HodnotaDatum), value, ref _HodnotaDatum); }
        }

        public override string DejKratkyPopis()
        {
            // Joins code and name with a space, and a null part becomes empty, so code X with no
            // name gives "X ".
            return String.Format("{0} {1}", Kod, Nazev);
        }
    }
}
