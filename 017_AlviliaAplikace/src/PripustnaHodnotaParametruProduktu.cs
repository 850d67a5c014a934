/*
 * Stores one permitted value of a ParametrProduktu, with its order, codes and an optional color,
 * optionally limited to a Vyrobce or a TypProduktu. Every stored property reads and writes through
 * GetMemberValue and SetMemberValue. The short and long descriptions are built from Hodnota and
 * Kod.
 */
using System.Collections.Generic;
using AX = Torravio.Framework;

namespace Alvilia.Aplikace
{
    [DataInfo("hodnota parametru produktu")]
    public class PripustnaHodnotaParametruProduktu : DatovyObjekt
    {
        /// <summary>
        /// The association name links this reference to the matching collection on
        /// ParametrProduktu, so both sides must use the same string.
        /// </summary>
        [DevExpress.Xpo.Association("ParametrProduktu-PripustneHodnoty"), AX.AXBindable("Parametr")]
        public ParametrProduktu Parametr
        {
            get => GetMemberValue(nameof(Parametr), ref _Parametr);
            set => SetMemberValue(nameof(Parametr), value, ref _Parametr);
        }
        private ParametrProduktu _Parametr;

        [AX.AXBindable("Pořadí")]
        public int Poradi
        {
            get => GetMemberValue(nameof(Poradi), ref _Poradi);
            set => SetMemberValue(nameof(Poradi), value, ref _Poradi);
        }
        private int _Poradi;

        [AX.AXBindable("Jen výrobce")]
        public Vyrobce Vyrobce
        {
            get => GetMemberValue(nameof(Vyrobce), ref _Vyrobce);
            set => SetMemberValue(nameof(Vyrobce), value, ref _Vyrobce);
        }
        private Vyrobce _Vyrobce;

        [AX.AXBindable("Jen typ produktu")]
        public TypProduktu TypProduktu
        {
            get => GetMemberValue(nameof(TypProduktu), ref _TypProduktu);
            set => SetMemberValue(nameof(TypProduktu), value, ref _TypProduktu);
        }
        private TypProduktu _TypProduktu;

        /// <summary>
        /// Hodnota is the main display value and is indexed, and it alone forms the short
        /// description.
        /// </summary>
        [AX.AXBindable("Hodnota"), AX.MainDisplay, DevExpress.Xpo.Indexed]
        public string Hodnota
        {
            get => GetMemberValue(nameof(Hodnota), ref _Hodnota);
            set => SetMemberValue(nameof(Hodnota), value, ref _Hodnota);
        }
        private string _Hodnota;

        [AX.AXBindable("Kod")]
        public string Kod
        {
            get => GetMemberValue(nameof(Kod), ref _Kod);
            set => SetMemberValue(nameof(Kod), value, ref _Kod);
        }
        private string _Kod;

        [AX.AXBindable("KodProGenerovaniKodu")]
        public string KodProGenerovaniKodu
        {
            get => GetMemberValue(nameof(KodProGenerovaniKodu), ref _KodProGenerovaniKodu);
            set => SetMemberValue(nameof(KodProGenerovaniKodu), value, ref _KodProGenerovaniKodu);
        }
        private string _KodProGenerovaniKodu;

        /// <summary>
        /// Barva holds a packed ARGB integer; null means no color is set.
        /// </summary>
        [AX.AXBindable("Barva")]
        public int? Barva
        {
            get => GetMemberValue(nameof(Barva), ref _Barva);
            set => SetMemberValue(nameof(Barva), value, ref _Barva);
        }
        private int? _Barva;

        /// <summary>
        /// Builds a new image of size 32 on every read. A null Barva gives null; otherwise FromArgb
        /// unpacks the integer, so -65536 (0xFFFF0000) becomes opaque red.
        /// </summary>
        public System.Drawing.Image ColorImage
        {
            get
            {
                if (Barva == null)
                {
                    return null;
                }
                else
                {
                    return Torravio.Framework.AXExtensionsCore.GetColorImage(System.Drawing.Color.FromArgb(Barva.GetValueOrDefault()), 32);
                }
            }
        }

        public PripustnaHodnotaParametruProduktu(DevExpress.Xpo.Session session):base(session)
        {

        }



        public override string DejKratkyPopis()
        {
            return Hodnota;
        }
        /// <summary>
        /// Joins Hodnota and Kod with " | ", so Hodnota "XL" and Kod "42" give "XL | 42". A null
        /// Kod gives "XL | ", because concatenation treats null as empty.
        /// </summary>
        public override string DejDlouhyPopis()
        {
            return Hodnota + " | " + Kod;
        }
    }
}
