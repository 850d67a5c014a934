/*
 * Extends SablonaDokladu with settings for servisní zakázka documents. These are four string
 * codes, a variant choice paired with a Sklad value, and two flags. Each goes through
 * GetMemberValue and SetMemberValue on its own backing field. The class has no association or
 * collection of lines.
 */
using Torravio.Framework;
using DevExpress.Xpo;


namespace Alvilia.Aplikace
{
	[DataInfo("Šablona servisní zakázky")]
	public class SablonaServisniZakazka : SablonaDokladu
	{
		/// <summary>
		/// The four KodRady strings default to null and are not checked against any existing series
		/// here.
		/// </summary>
		string _KodRadyVYHodnota;
		[AXBindable(nazev:"Kód řady VY materiál")]
		public string KodRadyVYHodnota
		{
			get { return GetMemberValue(ref _KodRadyVYHodnota); }
			set { SetMemberValue(value, ref _KodRadyVYHodnota); }
		}
        string _KodRadyODHodnota;
		[AXBindable(nazev:"Kód řady OD materiál")]
		public string KodRadyODHodnota
        {
            get { return GetMemberValue(ref _KodRadyODHodnota); }
            set { SetMemberValue(value, ref _KodRadyODHodnota); }
        }
        string _KodRadyPEPujHodnota;
		[AXBindable(nazev:"Kód řady PE na půjčovnu")]
		public string KodRadyPEPujHodnota
        {
            get { return GetMemberValue(ref _KodRadyPEPujHodnota); }
            set { SetMemberValue(value, ref _KodRadyPEPujHodnota); }
        }
        string _KodRadyDLHodnota;
		[AXBindable(nazev:"Kód řady DL vyúčtování")]
		public string KodRadyDLHodnota
        {
            get { return GetMemberValue(ref _KodRadyDLHodnota); }
            set { SetMemberValue(value, ref _KodRadyDLHodnota); }
        }
        /// <summary>
        /// Kept together with SkladPujcovna below; the enum value and the Sklad are stored
        /// separately, and this class does not enforce any link between them.
        /// </summary>
        VariantaDoplneniZSablonyEnum _SkladPujcovnaVarianta;
		[AXBindable(nazev:"Sklad strojů půjčovny ")]
		public VariantaDoplneniZSablonyEnum SkladPujcovnaVarianta
        {
            get { return GetMemberValue(ref _SkladPujcovnaVarianta); }
            set { SetMemberValue(value, ref _SkladPujcovnaVarianta); }
        }
        Sklad _SkladPujcovna;
		[AXBindable(nazev:"Sklad půjčovny hodnota")]
		public Sklad SkladPujcovna
        {
            get { return GetMemberValue(ref _SkladPujcovna); }
            set { SetMemberValue(value, ref _SkladPujcovna); }
        }
        /// <summary>
        /// Both flags start as false on a new object because their backing fields are plain bools.
        /// </summary>
        bool _InterniOprava;
		[AXBindable(nazev:"Je vnitroservis?")]
		public bool InterniOprava
        {
            get { return GetMemberValue(ref _InterniOprava); }
            set { SetMemberValue(value, ref _InterniOprava); }
        }
        bool _PosilatAutomatickeEmaily;
		[AXBindable(nazev:"Posílat automatické emaily")]
		public bool PosilatAutomatickeEmaily
        {
            get { return GetMemberValue(ref _PosilatAutomatickeEmaily); }
            set { SetMemberValue(value, ref _PosilatAutomatickeEmaily); }
        }

		/// <summary>
		/// Only forwards the Session to SablonaDokladu. Its position after the properties has no
		/// effect on initialization order.
		/// </summary>
		public SablonaServisniZakazka(Session session) : base(session) { }

	}
}
