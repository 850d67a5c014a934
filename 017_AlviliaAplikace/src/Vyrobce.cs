/*
 * Defines a persistent DatovyObjekt record that holds a code, a name, a free-text description,
 * references to a Subjekt, a Zeme and an UlozneMisto, three optional day counts, four optional
 * Ležák values and a maximum discount. Every property reads and writes through the base class's
 * GetMemberValue and SetMemberValue, passing its own name and backing field, so change handling
 * stays in the base class. DejKratkyPopis builds its short text from Kod and Nazev alone.
 */
using Torravio.Framework;
using Torravio.Model;
using DevExpress.Xpo;
using System;


namespace Alvilia.Aplikace
{
    [DataInfo("Výrobce")]
    [Ciselnik]
    public class Vyrobce : DatovyObjekt
    {
        /// <summary>
        /// The backing fields are only passed by reference to GetMemberValue and SetMemberValue;
        /// assigning one directly skips the base setter.
        /// </summary>
        private string _Popis;
        private Subjekt _Subjekt;
        private Zeme _ZemePuvodu;
        private UlozneMisto _VychoziLokace;
        /// <summary>
        /// The three day counts are nullable, so null (nothing stored) stays distinct from an
        /// explicit 0.
        /// </summary>
        private int? _PocetDnuZasobyMin;
        private int? _PocetDnuHajeniZasoby;
        private int? _PocetDnuZasobyMax;
        /// <summary>
        /// Each Ležák value is nullable, and no code here ties them together, so any of them can be
        /// null while the others are set.
        /// </summary>
        private DateTime? _LezakSlevaOd;
        private double? _LezakSleva;
        private double? _LezakSlevaCelkem;
        private double? _LezakPocetDnuSlevy;
        private float _MaximalniSleva;
        private string _Nazev;
        private string _Kod;

        public Vyrobce(Session session)
            : base(session)
        { }

        /// <summary>
        /// Kod and Nazev both carry MainDisplay and are the two parts of the text that
        /// DejKratkyPopis returns.
        /// </summary>
        [AXBindable("Kód")]
        [MainDisplay]
        public string Kod
        {
            get => GetMemberValue<string>(nameof(Kod), ref _Kod);
            set => SetMemberValue(nameof(Kod), value, ref _Kod);
        }

        [AXBindable("Název")]
        [MainDisplay]
        public string Nazev
        {
            get => GetMemberValue<string>(nameof(Nazev), ref _Nazev);
            set => SetMemberValue(nameof(Nazev), value, ref _Nazev);
        }

        /// <summary>
        /// Size(-1) is the XPO unlimited size, so the description maps to a column without a length
        /// cap instead of the default 100-character string column.
        /// </summary>
        [AXBindable("Popis")]
        [SizeAttribute(-1)]
        public string Popis
        {
            get => GetMemberValue<string>(nameof(Popis), ref _Popis);
            set => SetMemberValue(nameof(Popis), value, ref _Popis);
        }

        [AXBindable("Subjekt")]
        public Subjekt Subjekt
        {
            get => GetMemberValue<Subjekt>(nameof(Subjekt), ref _Subjekt);
            set => SetMemberValue(nameof(Subjekt), value, ref _Subjekt);
        }

        [AXBindable("Země původu")]
        public Zeme ZemePuvodu
        {
            get => GetMemberValue<Zeme>(nameof(ZemePuvodu), ref _ZemePuvodu);
            set => SetMemberValue(nameof(ZemePuvodu), value, ref _ZemePuvodu);
        }

        [AXBindable("Vychozí lokace")]
        public UlozneMisto VychoziLokace
        {
            get => GetMemberValue<UlozneMisto>(nameof(VychoziLokace), ref _VychoziLokace);
            set => SetMemberValue(nameof(VychoziLokace), value, ref _VychoziLokace);
        }

        [AXBindable("PocetDnuZasobyMin")]
        public int? PocetDnuZasobyMin
        {
            get => GetMemberValue<int?>(nameof(PocetDnuZasobyMin), ref _PocetDnuZasobyMin);
            set => SetMemberValue(nameof(PocetDnuZasobyMin), value, ref _PocetDnuZasobyMin);
        }

        [AXBindable("PocetDnuHajeniZasoby")]
        public int? PocetDnuHajeniZasoby
        {
            get => GetMemberValue<int?>(nameof(PocetDnuHajeniZasoby), ref _PocetDnuHajeniZasoby);
            set => SetMemberValue(nameof(PocetDnuHajeniZasoby), value, ref _PocetDnuHajeniZasoby);
        }

        [AXBindable("PocetDnuZasobyMax")]
        public int? PocetDnuZasobyMax
        {
            get => GetMemberValue<int?>(nameof(PocetDnuZasobyMax), ref _PocetDnuZasobyMax);
            set => SetMemberValue(nameof(PocetDnuZasobyMax), value, ref _PocetDnuZasobyMax);
        }

        [AXBindable("Ležák Sleva Od")]
        public DateTime? LezakSlevaOd
        {
            get => GetMemberValue<DateTime?>(nameof(LezakSlevaOd), ref _LezakSlevaOd);
            set => SetMemberValue(nameof(LezakSlevaOd), value, ref _LezakSlevaOd);
        }

        [AXBindable("Ležák Sleva")]
        public double? LezakSleva
        {
            get => GetMemberValue<double?>(nameof(LezakSleva), ref _LezakSleva);
            set => SetMemberValue(nameof(LezakSleva), value, ref _LezakSleva);
        }

        [AXBindable("Ležák Sleva Celkem")]
        public double? LezakSlevaCelkem
        {
            get => GetMemberValue<double?>(nameof(LezakSlevaCelkem), ref _LezakSlevaCelkem);
            set => SetMemberValue(nameof(LezakSlevaCelkem), value, ref _LezakSlevaCelkem);
        }

        [AXBindable("Ležák Počet dnů slevy")]
        public double? LezakPocetDnuSlevy
        {
            get => GetMemberValue<double?>(nameof(LezakPocetDnuSlevy), ref _LezakPocetDnuSlevy);
            set => SetMemberValue(nameof(LezakPocetDnuSlevy), value, ref _LezakPocetDnuSlevy);
        }


        /// <summary>
        /// decimal(5,2) keeps five digits with two after the point, so the stored value goes up to
        /// 999.99 and is held to hundredths, although the property itself is a float.
        /// </summary>
        [DbType("decimal(5,2)")]
        [AXBindable("Max.sleva", Mask = "P2")]
        public float MaximalniSleva
        {
            get => GetMemberValue<float>(nameof(MaximalniSleva), ref _MaximalniSleva);
            set => SetMemberValue(nameof(MaximalniSleva), value, ref _MaximalniSleva);
        }

        /// <summary>
        /// string.Format turns a null argument into an empty string, so Kod "V01" with Nazev "Alfa"
        /// gives "V01 Alfa", and a null Nazev gives "V01 " with a trailing space rather than
        /// throwing.
        /// </summary>
        public override string DejKratkyPopis()
        {
            return string.Format("{0} {1}", Kod, Nazev);
        }
    }
}
