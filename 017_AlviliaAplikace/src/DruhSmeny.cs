/*
 * Defines an XPO persistent record with a code, name, unlimited-length description, two TimeSpan
 * values, several decimal lengths, a bool flag and an optional integer colour. All stored
 * properties use the base class's member accessors. DelkaPredPulnoci is not stored but derived
 * from Delka and DelkaPoPulnoci. DejKratkyPopis returns Kod and Nazev joined by a space.
 */
#nullable disable
using Torravio.Framework;
using DevExpress.Xpo;
using System;

namespace Alvilia.Aplikace
{
    [DataInfo("Druh směny"), Ciselnik]
    public class DruhSmeny : DatovyObjekt
    {
        public DruhSmeny(Session session) : base(session) { }

        string _Kod;
        [DisplayName("Kód směny"), AXBindable("Kód")]
        public string Kod
        {
            get { return GetMemberValue(ref _Kod, nameof(Kod)); }
            set { SetMemberValue(value, ref _Kod, nameof(Kod)); }
        }

        string _Nazev;
        [DisplayName("Název směny"), AXBindable("Název")]
        public string Nazev
        {
            get { return GetMemberValue(ref _Nazev, nameof(Nazev)); }
            set { SetMemberValue(value, ref _Nazev, nameof(Nazev)); }
        }

        string _Popis;
        [AXBindable("Popis")]
        [Size(SizeAttribute.Unlimited)]
        public string Popis
        {
            get { return GetMemberValue(ref _Popis, nameof(Popis)); }
            set { SetMemberValue(value, ref _Popis, nameof(Popis)); }
        }

        TimeSpan _Zacatek2;
        /// <summary>
        /// Zacatek2 and Konec2 are TimeSpan values that start as TimeSpan.Zero on a new object.
        /// </summary>
        [AXBindable("Začátek")]
        public TimeSpan Zacatek2
        {
            get { return GetMemberValue(ref _Zacatek2, nameof(Zacatek2)); }
            set { SetMemberValue(value, ref _Zacatek2, nameof(Zacatek2)); }
        }

        TimeSpan _Konec2;
        [AXBindable("Konec")]
        public TimeSpan Konec2
        {
            get { return GetMemberValue(ref _Konec2, nameof(Konec2)); }
            set { SetMemberValue(value, ref _Konec2, nameof(Konec2)); }
        }

        decimal _Delka;
        /// <summary>
        /// Delka is stored directly, and DelkaPoPulnoci is stored separately below; the value
        /// before midnight is not stored but derived from these two.
        /// </summary>
        [AXBindable("Délka směny hodin")]
        public decimal Delka
        {
            get { return GetMemberValue(ref _Delka, nameof(Delka)); }
            set { SetMemberValue(value, ref _Delka, nameof(Delka)); }
        }

        /// <summary>
        /// The persistent alias subtracts DelkaPoPulnoci from Delka, e.g. 8 minus 2 gives 6; the
        /// AXCalculated list names the same two members the expression reads, so the two should
        /// change together. Nothing here stops the result from going negative when DelkaPoPulnoci
        /// exceeds Delka.
        /// </summary>
        [PersistentAlias("Delka - DelkaPoPulnoci"), AXCalculated(nameof(Delka), nameof(DelkaPoPulnoci))]
        [AXBindable("Délka směny před půlnocí")]
        public decimal DelkaPredPulnoci
        {
            // There is no backing field; the getter returns the evaluated alias, so the property
            // cannot be set.
            get { return AXEvaluateAlias<decimal>(); }
        }

        decimal _DelkaPoPulnoci;
        [AXBindable("Delka směny po pulnoci")]
        public decimal DelkaPoPulnoci
        {
            get { return GetMemberValue(ref _DelkaPoPulnoci, nameof(DelkaPoPulnoci)); }
            set { SetMemberValue(value, ref _DelkaPoPulnoci, nameof(DelkaPoPulnoci)); }
        }

        decimal _DelkaNocni;
        [AXBindable("Delka noční směny")]
        public decimal DelkaNocni
        {
            get { return GetMemberValue(ref _DelkaNocni, nameof(DelkaNocni)); }
            set { SetMemberValue(value, ref _DelkaNocni, nameof(DelkaNocni)); }
        }

        bool _JePracovni;
        [AXBindable("Je pracovní směna?")]
        public bool JePracovni
        {
            get { return GetMemberValue(ref _JePracovni, nameof(JePracovni)); }
            set { SetMemberValue(value, ref _JePracovni, nameof(JePracovni)); }
        }

        int? _Barva;
        /// <summary>
        /// A nullable int, so null can mean no colour, separately from the value 0.
        /// </summary>
        [AXBindable("Barva")]
        public int? Barva
        {
            get { return GetMemberValue(ref _Barva, nameof(Barva)); }
            set { SetMemberValue(value, ref _Barva, nameof(Barva)); }
        }

        /// <summary>
        /// Joins Kod and Nazev with one space; a null value becomes empty in string.Format.
        /// </summary>
        public override string DejKratkyPopis() { return string.Format("{0} {1}", this.Kod, this.Nazev); }
    }
}
