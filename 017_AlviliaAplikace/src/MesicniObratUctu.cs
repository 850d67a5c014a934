/*
 * Turnover of one account in one accounting month, where only Ucet and UcetniMesic are stored and
 * every figure is a persistent alias evaluated through AXEvaluateAlias. Each sum filters
 * UcetniZapis entries by this account. The monthly sums take entries of this month only, and the
 * cumulative ones take every month of the same year up to this one. The two balance properties
 * then put the cumulative MD-minus-Dal figure on the side that the account's StranaZustatku
 * selects.
 */
using DevExpress.Xpo;
using Torravio.Framework;

namespace Alvilia.Aplikace
{
    [DataInfo("Účetní obrat")]
    public class MesicniObratUctu : DatovyObjekt
    {
        public MesicniObratUctu(Session session)
            : base(session)
        {
        }

        public override bool GenerujeGUID
        {
            get { return false; }
        }

        private Ucet _Ucet;
        [AXBindable("Účet")]
        [DevExpress.Xpo.Association("Ucet-MesicniObrat")]
        [DoNotAutoGenerate]
        public Ucet Ucet
        {
            get { return GetMemberValue("Ucet", ref _Ucet); }
            set { SetMemberValue("Ucet", value, ref _Ucet); }
        }

        private UcetniMesic _UcetniMesic;
        [DevExpress.Xpo.Association("UcetniMesic-Obraty")]
        [DoNotAutoGenerate]
        [AXBindable("Měsíc")]
        public UcetniMesic UcetniMesic { get { return GetMemberValue("UcetniMesic", ref _UcetniMesic); } set { SetMemberValue("UcetniMesic", value, ref _UcetniMesic); } }

        /// <summary>
        /// The year is reached through the month, so it is null whenever UcetniMesic is null.
        /// </summary>
        [PersistentAlias("UcetniMesic.UcetniRok")]
        [AXBindable("Rok")]
        public UcetniRok UcetniRok
        {
            get
            {
                return AXEvaluateAlias<UcetniRok>("UcetniRok");
            }
        }

        /// <summary>
        /// Sums CastkaKC of this month's entries with Strana 1, and IsNull turns the null sum of an
        /// empty set into 0.
        /// </summary>
        [PersistentAlias("IsNull([<UcetniZapis>][Ucet.Oid = ^.Ucet and UcetniMesic.Oid = ^.UcetniMesic and Strana=1].sum(CastkaKC),0)")]
        [AXBindable("MD v měsíci", "n2")]
        public decimal ZuctovanoMD
        {
            get
            {
                return AXEvaluateAlias<decimal>("ZuctovanoMD");
            }
        }

        [PersistentAlias("IsNull([<UcetniZapis>][Ucet.Oid = ^.Ucet and UcetniMesic.Oid = ^.UcetniMesic and Strana=-1].sum(CastkaKC),0)")]
        [AXBindable("Dal v měsíci", "n2")]
        public decimal ZuctovanoDal
        {
            get
            {
                return AXEvaluateAlias<decimal>("ZuctovanoDal");
            }
        }

        /// <summary>
        /// Takes months of the same year whose Cislo is at most this month's Cislo, so for month 3
        /// the entries of months 1, 2 and 3 are added.
        /// </summary>
        [PersistentAlias("IsNull([<UcetniZapis>][Ucet.Oid = ^.Ucet and UcetniMesic.UcetniRok= ^.UcetniRok and UcetniMesic.Cislo<=^.UcetniMesic.Cislo and Strana=1].sum(CastkaKC),0)")]
        [AXBindable("MD od poč.roku", "n2")]
        public decimal CelkemMD
        {
            get
            {
                return AXEvaluateAlias<decimal>("CelkemMD");
            }
        }

        [PersistentAlias("IsNull([<UcetniZapis>][Ucet.Oid = ^.Ucet and UcetniMesic.UcetniRok= ^.UcetniRok and UcetniMesic.Cislo<=^.UcetniMesic.Cislo  and Strana=-1].sum(CastkaKC),0)")]
        [AXBindable("Dal od poč.roku", "n2")]
        public decimal CelkemDal
        {
            get
            {
                return AXEvaluateAlias<decimal>("CelkemDal");
            }
        }

        /// <summary>
        /// Uses the same cumulative filter without a Strana condition and sums ObratMDminusDALKc.
        /// Both balance properties below are built on this value.
        /// </summary>
        [PersistentAlias("IsNull([<UcetniZapis>][Ucet.Oid = ^.Ucet and UcetniMesic.UcetniRok= ^.UcetniRok and UcetniMesic.Cislo<=^.UcetniMesic.Cislo].sum(ObratMDminusDALKc),0)")]
        [AXBindable("MD-Dal od poč.roku", "n2")]
        [DoNotAutoGenerate]
        public decimal CelkemMDminusDAl
        {
            get
            {
                return AXEvaluateAlias<decimal>("CelkemMDminusDAl");
            }
        }

        /// <summary>
        /// Nonzero only when the account's StranaZustatku is 1. For example, a CelkemMDminusDAl of
        /// 300 shows 300 here and 0 in ZustatekDal.
        /// </summary>
        [PersistentAlias("Iif(Ucet.StranaZustatku=1,CelkemMDminusDAl,0)")]
        [AXBindable("MD zůstatek", "n2")]
        public decimal ZustatekMD
        {
            get
            {
                return AXEvaluateAlias<decimal>("ZustatekMD");
            }
        }

        /// <summary>
        /// Negates the value for accounts with StranaZustatku -1, so a CelkemMDminusDAl of -300
        /// shows as 300. Any other StranaZustatku gives 0 in both balances.
        /// </summary>
        [PersistentAlias("Iif(Ucet.StranaZustatku=-1,-CelkemMDminusDAl,0)")]
        [AXBindable("Dal zůstatek", "n2")]
        public decimal ZustatekDal
        {
            get
            {
                return AXEvaluateAlias<decimal>("ZustatekDal");
            }
        }

    }
}
