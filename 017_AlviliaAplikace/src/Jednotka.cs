using System;
using DevExpress.Xpo;
using Torravio.Framework;

namespace Alvilia.Aplikace
{
    /// <summary>
    /// Měrná jednotka (číselník): kód, název, druh veličiny a koeficient přepočtu na základní jednotku
    /// téhož druhu (např. g = 0,001 při základní kg).
    /// </summary>
    [DataInfo("Jednotka")]
    [Ciselnik]
    public class Jednotka : DatovyObjekt
    {
        /// <summary>
        /// Druh veličiny jednotky. Kus/Kusy, Čas/Doba a Váha/Hmotnost jsou tatáž hodnota pod dvěma názvy.
        /// </summary>
        public enum TypJednotkyEnum
        {
            Kusy = 0,
            Kus = Kusy,
            Čas = 1,
            Doba = Čas,
            Váha = 2,
            Hmotnost = Váha,
            Dĺžka = 3,
            Plocha = 4,
            Objem = 5,
            Procenta = 6
        }

        public Jednotka(Session session) : base(session)
        {
        }

        public Jednotka(AXSpace prostor) : this(prostor.Session)
        {
        }

        public override bool GenerujeGUID => false;

        private string _Kod;
        [AXBindable("Kód")]
        [Size(10)]
        [MainDisplay]
        [Indexed]
        public string Kod
        {
            get => GetMemberValue(nameof(Kod), ref _Kod);
            set => SetMemberValue(nameof(Kod), value, ref _Kod);
        }

        private string _Nazev;
        [AXBindable("Název")]
        public string Nazev
        {
            get => GetMemberValue(nameof(Nazev), ref _Nazev);
            set => SetMemberValue(nameof(Nazev), value, ref _Nazev);
        }

        private string _ISOKod;
        [AXBindable("Mezinárodní kód")]
        public string ISOKod
        {
            get => GetMemberValue(nameof(ISOKod), ref _ISOKod);
            set => SetMemberValue(nameof(ISOKod), value, ref _ISOKod);
        }

        private TypJednotkyEnum _Typ;
        [AXBindable("Typ")]
        public TypJednotkyEnum Typ
        {
            get => GetMemberValue(nameof(Typ), ref _Typ);
            set => SetMemberValue(nameof(Typ), value, ref _Typ);
        }

        private bool _ZakladniJednotka;
        /// <summary>
        /// Základní jednotka svého druhu (koeficient 1).
        /// </summary>
        [AXBindable("Základní jednotka")]
        public bool ZakladniJednotka
        {
            get => GetMemberValue(nameof(ZakladniJednotka), ref _ZakladniJednotka);
            set => SetMemberValue(nameof(ZakladniJednotka), value, ref _ZakladniJednotka);
        }

        private decimal _KoeficientPrepoctu = 1;
        /// <summary>
        /// Kolik základních jednotek druhu je jedna tato jednotka.
        /// </summary>
        [AXBindable("Koeficient přepočtu", "n6")]
        public decimal KoeficientPrepoctu
        {
            get => GetMemberValue(nameof(KoeficientPrepoctu), ref _KoeficientPrepoctu);
            set => SetMemberValue(nameof(KoeficientPrepoctu), value, ref _KoeficientPrepoctu);
        }

        public override string DejKratkyPopis()
        {
            return Kod;
        }

        /// <summary>
        /// Přepočte množství z jednotky <paramref name="z"/> na jednotku <paramref name="na"/> přes koeficienty
        /// přepočtu, zaokrouhlené na <paramref name="desetinnychMist"/> míst. Bez jednotky, mezi jednotkami
        /// různého druhu nebo bez koeficientu zůstává množství beze změny.
        /// </summary>
        public static double PrepoctiJednotky(Jednotka z, Jednotka na, double mnozstvi, int desetinnychMist = 6)
        {
            if (z == null || na == null || z.Oid == na.Oid && z.Oid != 0 || z.Typ != na.Typ || z.KoeficientPrepoctu == 0 || na.KoeficientPrepoctu == 0)
                return Math.Round(mnozstvi, desetinnychMist);
            return Math.Round(mnozstvi * (double)z.KoeficientPrepoctu / (double)na.KoeficientPrepoctu, desetinnychMist);
        }
    }
}
