/*
 * Stores three values (Barva, Nazev, SPZ) for a codebook record through the framework's
 * member-value accessors, and combines Nazev and SPZ into the short display text.
 */
using System;
using Torravio.Framework;
using DevExpress.Xpo;

namespace Alvilia.Aplikace
{
    [DataInfo("Firemní automobil")]
    [Ciselnik()]
    public class FiremniAutomobil : DatovyObjekt
    {
        public FiremniAutomobil(Session session) : base(session) { }

        [AXBindable("Barva")]
        public int? Barva { get => GetMemberValue(() => Barva); set => SetMemberValue(value); }

        [AXBindable("Nazev")]
        public string Nazev { get => GetMemberValue(() => Nazev); set => SetMemberValue(value); }

        [AXBindable("SPZ")]
        public string SPZ { get => GetMemberValue(() => SPZ); set => SetMemberValue(value); }

        /// <summary>
        /// Adds a space and SPZ only when SPZ isn't blank, so Nazev "Octavia" with SPZ "1AB 2345"
        /// gives "Octavia 1AB 2345", and with a blank SPZ gives just "Octavia".
        /// </summary>
        public override string DejKratkyPopis() => $"{Nazev}{(String.IsNullOrWhiteSpace(SPZ) ? null : $" {SPZ}")}";
    }
}
