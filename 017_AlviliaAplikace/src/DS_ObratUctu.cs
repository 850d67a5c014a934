/*
 * Stores account turnover facts. For one accounting period and account, each row holds debit (MD)
 * and credit (Dal) totals and a quantity, tagged with cost centre, activity and company
 * dimensions. The balance Vysledek is not stored as its own column. XPO evaluates it from the two
 * totals, so it follows them whenever they change.
 */
using DevExpress.Data.Filtering;
using DevExpress.Xpo;
using System;
using Torravio.Framework;

namespace Alvilia.Aplikace
{
    [DataInfo("DS obrat účtu")]
    public class DS_ObratUctu : DatovyObjekt
    {
        public override bool GenerujeGUID { get { return false; } }

        private DS_UcetniDatum _Obdobi;
        [AXBindable("Obdobi")]
        public DS_UcetniDatum Obdobi { get { return GetMemberValue<DS_UcetniDatum>("Obdobi", ref _Obdobi); } set { SetMemberValue<DS_UcetniDatum>("Obdobi", value, ref _Obdobi); } }
        
        private DS_Ucet _Ucet;
        [AXBindable("Úcet")]
        public DS_Ucet Ucet { get { return GetMemberValue<DS_Ucet>("Ucet", ref _Ucet); } set { SetMemberValue<DS_Ucet>("Ucet", value, ref _Ucet); } }

        private decimal _ObratMD;
        [AXBindable("Obraty MD")]
        public decimal ObratMD { get { return GetMemberValue<decimal>("ObratMD", ref _ObratMD); } set { SetMemberValue<decimal>("ObratMD", value, ref _ObratMD); } }

        private decimal _ObratDal;
        [AXBindable("Obraty Dal")]
        public decimal ObratDal { get { return GetMemberValue<decimal>("ObratDal", ref _ObratDal); } set { SetMemberValue<decimal>("ObratDal", value, ref _ObratDal); } }

        /// <summary>
        /// Result is credit minus debit, so ObratDal 1500 and ObratMD 400 give 1100, and a row with
        /// more debit than credit comes out negative. Because it is declared as a PersistentAlias,
        /// XPO criteria and sorting can also use it on the database side.
        /// </summary>
        [PersistentAlias("ObratDal-ObratMD")]
        [AXBindable("Výsledek")]
        public decimal Vysledek { get { return Convert.ToDecimal(EvaluateAlias("Vysledek")); } }

        private DS_Stredisko _Stredisko;
        [AXBindable("Středisko")]
        public DS_Stredisko Stredisko { get => GetMemberValue<DS_Stredisko>("Stredisko", ref _Stredisko); set => SetMemberValue<DS_Stredisko>("Stredisko", value, ref _Stredisko); }

        private DS_Cinnost _Cinnost;
        [AXBindable("Činnost")]
        public DS_Cinnost Cinnost { get => GetMemberValue<DS_Cinnost>("Cinnost", ref _Cinnost); set => SetMemberValue<DS_Cinnost>("Cinnost", value, ref _Cinnost); }

        private DS_Firma _Firma;
        [AXBindable("Firma")]
        public DS_Firma Firma { get => GetMemberValue<DS_Firma>("Firma", ref _Firma); set => SetMemberValue<DS_Firma>("Firma", value, ref _Firma); }

        /// <summary>
        /// Quantity is a double while the amounts are decimal, so summing it can pick up binary
        /// rounding that the amounts do not.
        /// </summary>
        private double _Mnozstvi;
        [AXBindable("Množstvi")]
        public double Mnozstvi { get => GetMemberValue<double>("Mnozstvi", ref _Mnozstvi); set => SetMemberValue<double>("Mnozstvi", value, ref _Mnozstvi); }

        public DS_ObratUctu(Session session) : base(session) { }
    }
}
