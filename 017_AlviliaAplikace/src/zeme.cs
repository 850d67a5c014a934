/*
 * A persisted country code-list record holding a code, name, home-country flag, price list and a
 * Typ of MistoPlneniDPHEnum. JeTuzemsko is the flag PSC.AfterConstruction uses to pick its default
 * country. The record's description is its name, and both code and name serve as its search
 * keywords.
 */
using Torravio.Framework;
using DevExpress.Xpo;
using System;
using System.Collections.Generic;

namespace Alvilia.Aplikace
{
    [DataInfo("Země")]
    [Ciselnik]
    public class Zeme : DatovyObjekt
    {
        public Zeme(Session session)
            : base(session)
        {
           
        }


        private string _Kod;
        /// <summary>
        /// Stored with at most 3 characters. PostovniAdresa exposes this as adresa.Zeme.Kod, which
        /// the invoice factory passes on as the supplier's country code.
        /// </summary>
        [AXBindable("Kód")]
        [Size(3)]
        public string Kod
        {
            get { return GetMemberValue(nameof(Kod), ref _Kod); }
            set { SetMemberValue(nameof(Kod), value, ref _Kod); }
        }

        private string _Nazev;
        [AXBindable("Název")]
        public string Nazev
        {
            get { return GetMemberValue(nameof(Nazev), ref _Nazev); }
            set { SetMemberValue(nameof(Nazev), value, ref _Nazev); }
        }

        private bool _JeTuzemsko;
        [AXBindable("Je tuzemsko")]
        public bool JeTuzemsko
        {
            get { return GetMemberValue(nameof(JeTuzemsko), ref _JeTuzemsko); }
            set { SetMemberValue(nameof(JeTuzemsko), value, ref _JeTuzemsko); }
        }

        private Cenik _Cenik;    
        [AXBindable("Ceník")]
        public Cenik Cenik
        {
            get { return GetMemberValue(nameof(Cenik), ref _Cenik); }
            set { SetMemberValue(nameof(Cenik), value, ref _Cenik); }
        }

        /// <summary>
        /// Typed as MistoPlneniDPHEnum, not the TypZemeEnum nested below.
        /// </summary>
        private MistoPlneniDPHEnum _Typ;
        [AXBindable("Typ")]
        public MistoPlneniDPHEnum Typ
        {
            get { return GetMemberValue(nameof(Typ), ref _Typ); }
            set { SetMemberValue(nameof(Typ), value, ref _Typ); }
        }

		public enum TypZemeEnum
		{
			Tuzemsko = 0,
			EvropskáUnie = 1,
			TřetíZemě = 2
		}

		public override string DejKratkyPopis()
        {
            return Nazev;
        }
        
        /// <summary>
        /// Returns both code and name, so a search can match either.
        /// </summary>
        public override List<Object> DejObjektyKlicovychSlov(bool detailni = true)
        {
            return new List<object>() { Kod, Nazev };
        }
    }
}
