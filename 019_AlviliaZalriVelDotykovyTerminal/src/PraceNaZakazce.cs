/*
 * Keeps one work or material line of an order: a price per price list, at most one selected price
 * list, fixed-price flags, a quantity and the resulting amount. NastavCeny must run before a price
 * list is selected, because it creates the arrays that selection and pricing read. Setting
 * Mnozstvi or choosing a price list through NastavCenik or the Cenik0–Cenik4 properties recomputes
 * Castka. Cena and Castka both read as zero while Balicek has a value.
 */
using Alvilia.Aplikace;
using System;
using System.Linq;

namespace Alvilia.ZalriVel.DotykovyTerminal
{
    public class PraceNaZakazce
    {
        private double mnozstvi;
        private int? balicek;
        private decimal? castka;

        public PraceNaZakazce()
        {
        }

        public bool JinaPrace { get; set; }

        public PraceNaZakazceStranaEnum Strana { get; set; }

        public bool JePrace => Produkt?.MS?.SystemovyDruhProduktu == DruhProduktuEnum.Prace && Produkt?.MS?.Kod != ServisniZakazkaSolrozoValidace.KodMSProMAterialZL;

        public bool JeSkupinaSlevPrace => Produkt?.SkupinaSlevy?.Kod == Pneumatiky.KodSkupinyPrace;

        /// <summary>
        /// A null Produkt or MS gives a null code, which is not in the array, so the result is
        /// false.
        /// </summary>
        public bool JeMaterial => new[] { "3", "5", ServisniZakazkaSolrozoValidace.KodMSProMAterialZL }.Contains(Produkt?.MS?.Kod);

        public string Jednotka { get; set; }

        public Produkt Produkt { get; set; }

        public string Nazev { get; set; }

        public double Mnozstvi
        {
            get => mnozstvi;
            set
            {
                mnozstvi = value;
                // Each quantity change reprices the line at once, using the currently selected
                // price list.
                UpdateCastka();
            }
        }

        /// <summary>
        /// Replaces all prices and clears every selection with a fresh all-false array, so
        /// VybranyCenik becomes null; Castka keeps its old value until the next recompute.
        /// </summary>
        public void NastavCeny(Tuple<decimal, bool>[] ceny)
        {
            this.ceny = ceny.Select(x => x.Item1).ToArray();
            this.ceniky = new bool[ceny.Length];
            this.pevneceny = ceny.Select(x => x.Item2).ToArray();
        }
        public void NastavCeny(decimal[] ceny)
        {
            this.ceny = ceny.ToArray();
            this.ceniky = new bool[ceny.Length];
            this.pevneceny = new bool[ceny.Length];
        }

        public decimal Cena
        {
            get
            {
                // Without a package, this is the price of the selected list, or zero if no list is
                // selected.
                return Balicek == null ? (VybranyCenik == null ? Decimal.Zero : ceny[VybranyCenik.Value]) : Decimal.Zero;
            }
            set
            {
                ceny[0] = value;
            }
        }
        /// <summary>
        /// True when no price list is selected.
        /// </summary>
        public bool PevnaCena => VybranyCenik == null || pevneceny[VybranyCenik.Value];
        public int? Balicek
        {
            get => balicek;
            set
            {
                balicek = value;
            }
        }
        public float Sleva { get; set; }
        public void UpdateCastka()
        {
            if (!JinaPrace)
            {
                decimal cena = 0;
                // When ceniky is null the bound is -1, so the loop is skipped, cena stays 0 and
                // Castka becomes null.
                for (int i = 0; i < (ceniky?.Length ?? -1); i++)
                {
                    if (ceniky[i])
                    {
                        cena = ceny[i];
                        break;
                    }
                }
                // For example, price 120 and quantity 2.5 give 300; a result of zero or less
                // stores null instead.
                double castka = Convert.ToDouble(cena) * Mnozstvi;
                if (castka > 0)
                {
                    this.Castka = Convert.ToDecimal(castka);
                }
                else
                {
                    this.Castka = null;
                }
            }
        }

        public bool Cenik0 { get => JeNastavenCenik(0); set => NastavCenik(0); }
        private decimal[] ceny { get; set; }
        private bool[] ceniky { get; set; }
        /// <summary>
        /// Works as a toggle: selecting the current list clears it, and any other index becomes the
        /// only selected one.
        /// </summary>
        public void NastavCenik(int x)
        {
            bool nova = !JeNastavenCenik(x);
            if (ceniky != null)
            {
                for (int i = 0; i < ceniky.Length; i++)
                {
                    ceniky[i] = i == x ? nova : false;
                }
                UpdateCastka();
            }
        }

        private bool JeNastavenCenik(int x)
        {
            return ceniky != null && x < ceniky.Length && ceniky[x];
        }
        public int? VybranyCenik
        {
            get
            {
                // Only indices 0 to 4 are checked, matching Cenik0 to Cenik4.
                for (int i = 0; i < 5; i++)
                {
                    if (JeNastavenCenik(i))
                    {
                        return i;
                    }
                }
                return null;
            }
        }

        public bool Cenik1 { get => JeNastavenCenik(1); set => NastavCenik(1); }
        public bool Cenik2 { get => JeNastavenCenik(2); set => NastavCenik(2); }
        public bool Cenik3 { get => JeNastavenCenik(3); set => NastavCenik(3); }
        public bool Cenik4 { get => JeNastavenCenik(4); set => NastavCenik(4); }
        public decimal? Castka
        {
            get
            {
                // Any package makes the amount read as 0, while the stored value is kept.
                return Balicek != null ? 0 : castka;
            }
            set
            {
                castka = value;
            }
        }
        public bool[] pevneceny { get; set; }

        public int Oid { get; internal set; }
    }
}
