/*
 * Persistent code-list entry describing a type of link between products, made of a code, a name, a
 * DruhVazbyEnum kind and a SystemovyTypVazbyProduktu system type; VazbaMeziProdukty.Typ points to
 * it.
 */
using DevExpress.Xpo;
using DevExpress.Data.Filtering;
using Torravio.Framework;

namespace Alvilia.Aplikace
{
	[DataInfo("Typ vazby mezi produkty")]
	[Ciselnik]
	public class TypVazbyMeziProdukty : DatovyObjekt
    {


		/// <summary>
		/// _Nazev backs the Nazev property declared further down.
		/// </summary>
		private string _Nazev;
		private string _Kod;
		[AXBindable("Kód")]
		public string Kod
		{
			get { return GetMemberValue(nameof(Kod), ref _Kod); }
			set { SetMemberValue(nameof(Kod), value, ref _Kod); }
		}


		
		[AXBindable("Název")]
		public string Nazev
		{
			get { return GetMemberValue(nameof(Nazev), ref _Nazev); }
			set { SetMemberValue(nameof(Nazev), value, ref _Nazev); }
		}


		private DruhVazbyEnum _Druh;
		[AXBindable("Druh")]
        public DruhVazbyEnum Druh
        {
			get { return GetMemberValue(nameof(Druh), ref _Druh); }
			set { SetMemberValue(nameof(Druh), value, ref _Druh); }
		}


		private SystemovyTypVazbyProduktu _SystemovyTypVazby;
        [AXBindable("Systémový typ")]
        public SystemovyTypVazbyProduktu SystemovyTypVazby
        {
            get { return GetMemberValue(nameof(SystemovyTypVazby), ref _SystemovyTypVazby); }
            set { SetMemberValue(nameof(SystemovyTypVazby), value, ref _SystemovyTypVazby); }
        }


        /// <summary>
        /// The name alone serves as the short description, so an entry without Nazev describes
        /// itself as null.
        /// </summary>
        public override string DejKratkyPopis()
        {
            return this.Nazev;
        }

        public TypVazbyMeziProdukty(Session session) : base(session) { }

    }
}
