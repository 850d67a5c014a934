/*
 * Stores one parameter value for either a Produkt or a Serie, each through its own association.
 * The value takes one of three forms: free text, a number, or a PripustnaHodnotaParametruProduktu.
 * Hodnota merges them in a fixed order, selected value first, then text, then number. The same
 * order appears twice, once as C# for loaded objects and once as a PersistentAlias so database
 * queries can use it. DejKratkyPopis builds on Hodnota, and DejNadrizenyObjekt reports the series
 * or product the value hangs under.
 */
using System;
using System.Globalization;
using DevExpress.Xpo;
using Torravio.Framework;

namespace Alvilia.Aplikace
{
    /// <summary>
    /// Hodnota parametru u produktu nebo u série: text, číslo nebo vybraná přípustná hodnota parametru.
    /// </summary>
    [DataInfo("Hodnota parametru produktu")]
    public class HodnotaParametruProduktu : DatovyObjekt
    {
        public HodnotaParametruProduktu(Session session) : base(session)
        {
        }

        /// <summary>
        /// This overload only unwraps the session from the AXSpace and runs the Session
        /// constructor.
        /// </summary>
        public HodnotaParametruProduktu(AXSpace prostor) : this(prostor.Session)
        {
        }

        public override bool GenerujeGUID => false;

        private Produkt _Produkt;
        [AXBindable("Produkt"), Association("Produkt-HodnotaParametru")]
        public Produkt Produkt
        {
            get => GetMemberValue(nameof(Produkt), ref _Produkt);
            set => SetMemberValue(nameof(Produkt), value, ref _Produkt);
        }

        private Serie _Serie;
        [AXBindable("Série"), Association("Serie-HodnotaParametru")]
        public Serie Serie
        {
            get => GetMemberValue(nameof(Serie), ref _Serie);
            set => SetMemberValue(nameof(Serie), value, ref _Serie);
        }

        private ParametrProduktu _Parametr;
        [AXBindable("Parametr")]
        public ParametrProduktu Parametr
        {
            get => GetMemberValue(nameof(Parametr), ref _Parametr);
            set => SetMemberValue(nameof(Parametr), value, ref _Parametr);
        }

        /// <summary>
        /// Poradi is an int defaulting to 0, so rows that never had an order set all share position
        /// 0.
        /// </summary>
        private int _Poradi;
        [AXBindable("Pořadí")]
        public int Poradi
        {
            get => GetMemberValue(nameof(Poradi), ref _Poradi);
            set => SetMemberValue(nameof(Poradi), value, ref _Poradi);
        }

        private string _HodnotaText;
        [AXBindable("Hodnota text")]
        public string HodnotaText
        {
            get => GetMemberValue(nameof(HodnotaText), ref _HodnotaText);
            set => SetMemberValue(nameof(HodnotaText), value, ref _HodnotaText);
        }

        /// <summary>
        /// The number is nullable, so "no number" can be told apart from 0. When HodnotaCislo is
        /// null and the other two forms are null too, Hodnota is null.
        /// </summary>
        private double? _HodnotaCislo;
        [AXBindable("Hodnota číslo")]
        public double? HodnotaCislo
        {
            get => GetMemberValue(nameof(HodnotaCislo), ref _HodnotaCislo);
            set => SetMemberValue(nameof(HodnotaCislo), value, ref _HodnotaCislo);
        }

        private PripustnaHodnotaParametruProduktu _HodnotaVybrana;
        [AXBindable("Vybraná hodnota")]
        public PripustnaHodnotaParametruProduktu HodnotaVybrana
        {
            get => GetMemberValue(nameof(HodnotaVybrana), ref _HodnotaVybrana);
            set => SetMemberValue(nameof(HodnotaVybrana), value, ref _HodnotaVybrana);
        }

        /// <summary>
        /// Zobrazená hodnota: vybraná přípustná hodnota, jinak text, jinak číslo.
        /// </summary>
        [AXBindable("Hodnota")]
        [PersistentAlias("Iif(HodnotaVybrana is not null, HodnotaVybrana.Hodnota, Iif(HodnotaText is not null, HodnotaText, ToStr(HodnotaCislo)))")]
        public string Hodnota => HodnotaVybrana?.Hodnota ?? HodnotaText ?? HodnotaCislo?.ToString(CultureInfo.CurrentCulture);

        public override string DejKratkyPopis()
        {
            // For example, a parameter whose ThisString is "Šířka" with HodnotaCislo 205 and no
            // text or selection gives "Šířka: 205". With no Parametr the result starts with ": ".
            return $"{Parametr?.ThisString}: {Hodnota}";
        }

        public override DatovyObjekt DejNadrizenyObjekt()
        {
            // Serie and Produkt are different types, so Serie is cast to DatovyObjekt for ?? to
            // compile. If both are set, Serie wins. If neither is set, the result is null.
            return (DatovyObjekt)Serie ?? Produkt;
        }
    }
}
