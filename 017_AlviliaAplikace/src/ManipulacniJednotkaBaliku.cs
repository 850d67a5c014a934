/*
 * Defines a stored code-list entry for a package handling unit. It holds a code and name, the
 * carrier it belongs to, a default weight and dimensions, a flag for returning europallets and a
 * billing product. Each property reads and writes through the base GetMemberValue and
 * SetMemberValue accessors, keyed by the property name. The short description joins code and name.
 */
using Torravio.Framework;
using DevExpress.Xpo;
using System;

namespace Alvilia.Aplikace
{
    [DataInfo("Manipulační jednotka balíků")]
    [Ciselnik]
    public class ManipulacniJednotkaBaliku : DatovyObjekt
    {
        public ManipulacniJednotkaBaliku(Session session) : base(session)
        { }

        #region Atributy

        /// <summary>
        /// Kod is indexed and marked as the main display member, but nothing here makes it unique.
        /// </summary>
        String _Kod;
        /// <summary> Kód </summary>
        [AXBindable("Kód")]
        [Indexed]
        [MainDisplay]
        public String Kod
        {
            get => GetMemberValue(nameof(Kod), ref _Kod);
            set => SetMemberValue(nameof(Kod), value, ref _Kod);
        }

        String _Nazev;
        /// <summary> Název </summary>
        [AXBindable("Název")]
        public String Nazev
        {
            get => GetMemberValue(nameof(Nazev), ref _Nazev);
            set => SetMemberValue(nameof(Nazev), value, ref _Nazev);
        }

        TypPrepravceEnum _Prepravce;
        /// <summary> Přepravce </summary>
        [AXBindable("Přepravce")]
        public TypPrepravceEnum Prepravce
        {
            get => GetMemberValue(nameof(Prepravce), ref _Prepravce);
            set => SetMemberValue(nameof(Prepravce), value, ref _Prepravce);
        }

        /// <summary>
        /// The four default values are plain doubles with no unit or range check here, and an unset
        /// one stays 0.
        /// </summary>
        double _VychoziVaha;
        /// <summary> Výchozí  váha </summary>
        [AXBindable("Výchozí  váha")]
        public double VychoziVaha
        {
            get => GetMemberValue(nameof(VychoziVaha), ref _VychoziVaha);
            set => SetMemberValue(nameof(VychoziVaha), value, ref _VychoziVaha);
        }

        double _VychoziDelka;
        /// <summary> Výchozí  délka </summary>
        [AXBindable("Výchozí  délka")]
        public double VychoziDelka
        {
            get => GetMemberValue(nameof(VychoziDelka), ref _VychoziDelka);
            set => SetMemberValue(nameof(VychoziDelka), value, ref _VychoziDelka);
        }

        double _VychoziSirka;
        /// <summary> Výchozí šířka </summary>
        [AXBindable("Výchozí šířka")]
        public double VychoziSirka
        {
            get => GetMemberValue(nameof(VychoziSirka), ref _VychoziSirka);
            set => SetMemberValue(nameof(VychoziSirka), value, ref _VychoziSirka);
        }

        double _VychoziVyska;
        /// <summary> Výchozí výška </summary>
        [AXBindable("Výchozí výška")]
        public double VychoziVyska
        {
            get => GetMemberValue(nameof(VychoziVyska), ref _VychoziVyska);
            set => SetMemberValue(nameof(VychoziVyska), value, ref _VychoziVyska);
        }

        [AXBindable("Vrátit europalety")]
        public bool VratitEuropalety { get => GetMemberValue<bool>(nameof(VratitEuropalety)); set => SetMemberValue(value, nameof(VratitEuropalety)); }

        public override string DejKratkyPopis()
        {
            // Joins with " - ", e.g. Kod "EUR" and Nazev "Europaleta" give "EUR - Europaleta". A
            // null part becomes empty in the concatenation.
            return Kod + " - " + Nazev;
        }

        Produkt _FakturacniProdukt;
        /// <summary> FakturacniProdukt </summary>
        [AXBindable(nameof(FakturacniProdukt))]
        public Produkt FakturacniProdukt
        {
            // Reference to a Produkt entry, which stays null until a billing product is set.
            get => GetMemberValue(nameof(FakturacniProdukt), ref _FakturacniProdukt);
            set => SetMemberValue(nameof(FakturacniProdukt), value, ref _FakturacniProdukt);
        }

        #endregion
    }
}
