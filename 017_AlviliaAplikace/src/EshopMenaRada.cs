/*
 * Stores, for one Eshop, which Mena pairs with which RadaDokladu, together with an optional
 * numeric range, a text of selection criteria and two flags plus a percentage. Every property
 * keeps a private backing field passed by reference to the base accessors, so reads and writes go
 * through DatovyObjekt rather than touching the field directly. The Eshop reference joins the XPO
 * association named Eshop-Rady.
 */
using Torravio.Framework;
using DevExpress.Xpo;

namespace Alvilia.Aplikace
{
    [DataInfo("Eshop měna řada")]
    public class EshopMenaRada : DatovyObjekt
    {
        public EshopMenaRada(Session session) : base(session) { }

        public override bool GenerujeGUID => false;

        private Eshop _Eshop;
        [AXBindable("Eshop"), Association("Eshop-Rady")]
        public Eshop Eshop
        {
            get => GetMemberValue(ref _Eshop);
            set => SetMemberValue(value, ref _Eshop);
        }

        private Mena _Mena;
        [AXBindable("Mena")]
        public Mena Mena
        {
            get => GetMemberValue(ref _Mena);
            set => SetMemberValue(value, ref _Mena);
        }

        private RadaDokladu _Rada;
        [AXBindable("Rada")]
        public RadaDokladu Rada
        {
            get => GetMemberValue(ref _Rada);
            set => SetMemberValue(value, ref _Rada);
        }

        /// <summary>
        /// Nullable, so an unset bound reads as null rather than 0. RadaOd and RadaDo are
        /// independent values, and this class does not order them.
        /// </summary>
        private long? _RadaOd;
        [AXBindable("Řada od")]
        public long? RadaOd
        {
            get => GetMemberValue(ref _RadaOd);
            set => SetMemberValue(value, ref _RadaOd);
        }

        private long? _RadaDo;
        [AXBindable("Řada do")]
        public long? RadaDo
        {
            get => GetMemberValue(ref _RadaDo);
            set => SetMemberValue(value, ref _RadaDo);
        }

        private string _Kriteria;
        [AXBindable("Kritéria výběru řady")]
        public string Kriteria
        {
            get => GetMemberValue(ref _Kriteria);
            set => SetMemberValue(value, ref _Kriteria);
        }

        private bool _SchvalenaVzdy;
        [AXBindable("Schválená obj vždy")]
        public bool SchvalenaVzdy
        {
            get => GetMemberValue(ref _SchvalenaVzdy);
            set => SetMemberValue(value, ref _SchvalenaVzdy);
        }


        private bool _KontrolaMarze;
        [AXBindable("Kontrolovat marži")]
        public bool KontrolaMarze
        {
            get => GetMemberValue(ref _KontrolaMarze);
            set => SetMemberValue(value, ref _KontrolaMarze);
        }


        /// <summary>
        /// Nullable and separate from KontrolaMarze. A value here is kept even when that flag is
        /// false, because no code in this class links the two.
        /// </summary>
        private double? _ProcentoMarze;
        [AXBindable("Procento minimální marže")]
        public double? ProcentoMarze
        {
            get => GetMemberValue(ref _ProcentoMarze);
            set => SetMemberValue(value, ref _ProcentoMarze);
        }
    }
}
