/*
 * Codebook entry that ties a Stredisko, Cinnost, Zakazka and Stroj to the accounts UcetNaklad and
 * UcetVynos, plus one ZatizeneVykony reference and the Zaloha flag. All values are plain
 * references or flags stored through GetMemberValue/SetMemberValue, none required here.
 * DejKratkyPopis labels an entry by Stredisko and Cinnost only.
 */
using Torravio.Framework;
using DevExpress.Xpo;
using System;

namespace Alvilia.Aplikace
{
    [DataInfo("Režijní výkony")]
    [Ciselnik]
    public class RezijniVykony : DatovyObjekt
    {
        private Stredisko _Stredisko;
        private Cinnost _Cinnost;
        private Zakazka _Zakazka;
        private Stroj _Stroj;
        private Ucet _UcetNaklad;
        private Ucet _UcetVynos;
        private ZatizeneVykony _ZatizeneVykony;
        /// <summary>
        /// Zaloha stays false until set.
        /// </summary>
        private bool _Zaloha;        

        public RezijniVykony(Session session) : base(session) { }

		[AXBindable("Stredisko")]
		public Stredisko Stredisko
        {
            get { return GetMemberValue<Stredisko>("Stredisko", ref _Stredisko); }
            set { SetMemberValue("Stredisko", value, ref _Stredisko); }
        }

		[AXBindable("Činnost")]
		public Cinnost Cinnost
        {
            get { return GetMemberValue<Cinnost>("Cinnost", ref _Cinnost); }
            set { SetMemberValue("Cinnost", value, ref _Cinnost); }
        }

		[AXBindable("Zakázka")]
		public Zakazka Zakazka
        {
            get { return GetMemberValue<Zakazka>("Zakazka", ref _Zakazka); }
            set { SetMemberValue("Zakazka", value, ref _Zakazka); }
        }

		[AXBindable("Stroj")]
		public Stroj Stroj
        {
            get { return GetMemberValue<Stroj>("Stroj", ref _Stroj); }
            set { SetMemberValue("Stroj", value, ref _Stroj); }
        }

		[AXBindable("Účet náklad")]
		public Ucet UcetNaklad
        {
            get { return GetMemberValue<Ucet>("UcetNaklad", ref _UcetNaklad); }
            set { SetMemberValue("UcetNaklad", value, ref _UcetNaklad); }
        }

		[AXBindable("Účet výnos")]
		public Ucet UcetVynos
        {
            get { return GetMemberValue<Ucet>("UcetVynos", ref _UcetVynos); }
            set { SetMemberValue("UcetVynos", value, ref _UcetVynos); }
        }

		/// <summary>
		/// A single reference, not a collection, so each entry points at one ZatizeneVykony record.
		/// </summary>
		[AXBindable("Zatížené střediska, činnosti a zakázky", ShortDisplayName = "Zatížené výkony")]
		public ZatizeneVykony ZatizeneVykony
        {
            get { return GetMemberValue<ZatizeneVykony>("ZatizeneVykony", ref _ZatizeneVykony); }
            set { SetMemberValue("ZatizeneVykony", value, ref _ZatizeneVykony); }
        }

		[AXBindable("Vytvářet zálohu")]
		public bool Zaloha
        {
            get { return GetMemberValue<bool>("Zaloha", ref _Zaloha);  }
            set { SetMemberValue("Zaloha", value, ref _Zaloha); }
        }    
	
		/// <summary>
		/// Joins the two references with a space through their ToString. A null one becomes empty,
		/// so an entry with only a Cinnost yields a leading space.
		/// </summary>
		public override string DejKratkyPopis()
        {
            return String.Format("{0} {1}", this.Stredisko, this.Cinnost);
        }
    }
}
