/*
 * Defines Sklad, a persisted XPO object bound to a Session. It stores a unique code, a name,
 * references to other records, and a set of flags and defaults. Every stored property reads and
 * writes a private backing field through GetMemberValue and SetMemberValue, passing its own name,
 * so values are never assigned to the fields directly. Two computed members have no backing field:
 * JeSkladStrediska compares the record with the logged-in user's role, and ZustatekMnozstvi sums
 * the balances of the SkladovaKarta records that point at this one.
 */
using System;

using DevExpress.Xpo;

using Torravio.Framework;



namespace Alvilia.Aplikace
{
	[DataInfo("Sklad")]
	[Ciselnik]
	public class Sklad : DatovyObjekt
	{
		/// <summary>
		/// XPO objects need this Session constructor, which hands the session that loads and saves
		/// the instance to the base class.
		/// </summary>
		public Sklad (Session session) : base (session) { }
		/// <summary>
		/// Joins Kod and Nazev with one space, so Kod "S01" and Nazev "Hlavní" give "S01 Hlavní". A
		/// null part is interpolated as empty text, which leaves a stray space.
		/// </summary>
		public override string DejKratkyPopis ()
		{
            return $"{this.Kod} {this.Nazev}";
		}

		string _Kod;
		/// <summary>
		/// The unique index makes the database reject a second record with the same Kod, so a
		/// duplicate code fails when the change is saved, not when the property is set.
		/// </summary>
		[AXBindable("Sklad"), Indexed (Unique = true), MainDisplay]
		public string Kod
		{
			get { return GetMemberValue (nameof (Kod), ref _Kod); }
			set { SetMemberValue (nameof (Kod), value, ref _Kod); }
		}

		string _Nazev;
		[AXBindable("Název")]
		public string Nazev
		{
			get { return GetMemberValue (nameof (Nazev), ref _Nazev); }
			set { SetMemberValue (nameof (Nazev), value, ref _Nazev); }
		}

		SkupinaSkladu _Skupina;
		/// <summary>
		/// The association name must match the name on the SkupinaSkladu side, because XPO uses it
		/// to pair this reference with the group's collection.
		/// </summary>
		[AXBindable("Skupina"), Association("SkupinaSkladu-Sklady")]
        public SkupinaSkladu Skupina
		{
			get { return GetMemberValue (nameof (Skupina), ref _Skupina); }
			set { SetMemberValue (nameof (Skupina), value, ref _Skupina); }
		}

		bool _ZahrnoutDoZustatkuPolozky;
		[AXBindable("Zůstatek položky?")]
        public bool ZahrnoutDoZustatkuPolozky
		{
			get { return GetMemberValue (nameof (ZahrnoutDoZustatkuPolozky), ref _ZahrnoutDoZustatkuPolozky); }
			set { SetMemberValue (nameof (ZahrnoutDoZustatkuPolozky), value, ref _ZahrnoutDoZustatkuPolozky); }
		}

		Subjekt _Subjekt;
		[AXBindable("Subjekt")]
		public Subjekt Subjekt
		{
			get { return GetMemberValue (nameof (Subjekt), ref _Subjekt); }
			set { SetMemberValue (nameof (Subjekt), value, ref _Subjekt); }
		}

		Sklad _SkladAvizo;
		[AXBindable("SkladAvizo")]
		public Sklad SkladAvizo
		{
			get { return GetMemberValue (nameof (SkladAvizo), ref _SkladAvizo); }
			set { SetMemberValue (nameof (SkladAvizo), value, ref _SkladAvizo); }
		}

		VydejniMisto _VydejniMisto;
		[AXBindable("Vydejní místo")]
		public VydejniMisto VydejniMisto
		{
			get { return GetMemberValue (nameof (VydejniMisto), ref _VydejniMisto); }
			set { SetMemberValue (nameof (VydejniMisto), value, ref _VydejniMisto); }
		}

		Stredisko _Stredisko;
		[AXBindable("Středisko")]
		public Stredisko Stredisko
		{
			get { return GetMemberValue (nameof (Stredisko), ref _Stredisko); }
			set { SetMemberValue (nameof (Stredisko), value, ref _Stredisko); }
        }

		bool _MaLokace;
		[AXBindable("Lokace?")]
		public bool MaLokace
		{
			get { return GetMemberValue (nameof (MaLokace), ref _MaLokace); }
			set { SetMemberValue (nameof (MaLokace), value, ref _MaLokace); }
		}

		UlozneMisto _VychoziUlozneMisto;
		[AXBindable("Výchozí lokace")]
		public UlozneMisto VychoziUlozneMisto
		{
			get { return GetMemberValue (nameof (VychoziUlozneMisto), ref _VychoziUlozneMisto); }
			set { SetMemberValue <UlozneMisto>(nameof (VychoziUlozneMisto), value, ref _VychoziUlozneMisto); }
		}

        ManipulacniJednotkaBaliku _VychoziMJBaliku;
		[AXBindable("Výchozí MJ balíku")]
		public ManipulacniJednotkaBaliku VychoziMJBaliku
		{
			get { return GetMemberValue (nameof (VychoziMJBaliku), ref _VychoziMJBaliku); }
			set { SetMemberValue (nameof (VychoziMJBaliku), value, ref _VychoziMJBaliku); }
		}

		/// <summary>
		/// This is the collection side of the Sklad-UloznaMista association. XPO fills it with the
		/// UlozneMisto objects whose reference points at this record. It has no setter because
		/// items are added to or removed from the collection itself.
		/// </summary>
		[AXBindable("Úložná místa"), Association("Sklad-UloznaMista")]
		public
		XPCollection<UlozneMisto> UloznaMista
		{
			get { return GetCollection<UlozneMisto> (nameof (UloznaMista)); }
		}

		/// <summary>
		/// The PersistentAlias is used when XPO evaluates criteria in queries. When
		/// StrediskoRoleOid() is 0 it returns JeSkladPujcovny; otherwise it is true when Stredisko
		/// is null and JeSkladPujcovny is set, or when Stredisko.Oid equals StrediskoRoleOid(). The
		/// C# getter ORs JeSkladPujcovny with a comparison of Stredisko's Oid against the Oid of
		/// the logged-in role's Stredisko, and when both sides are null the lifted comparison
		/// yields true.
		/// </summary>
		[AXBindable("Je sklad střediska")]
		[PersistentAlias("Iif(StrediskoRoleOid() = 0, JeSkladPujcovny, (Stredisko is null and JeSkladPujcovny) or Stredisko.Oid = StrediskoRoleOid())")]
		public bool JeSkladStrediska => JeSkladPujcovny || Stredisko?.Oid == Role.RolePrihlasenehouzivatele.Stredisko?.Oid;

		bool _VadyNedodelky;
		/// <summary>
		/// Nullable(false) with ColumnDefaultValue(false) makes the column non-null, so existing
		/// rows read false when the column is added.
		/// </summary>
		[AXBindable("Vady a nedodělky"), Nullable (false), ColumnDefaultValue (false)]
		public bool VadyNedodelky
		{
			get { return GetMemberValue (nameof (VadyNedodelky), ref _VadyNedodelky); }
			set { SetMemberValue (nameof (VadyNedodelky), value, ref _VadyNedodelky); }
		}

		bool _NevstupujeDoZustatku;
		/// <summary>
		/// This is the same non-null setup with default true. The backing field
		/// _NevstupujeDoZustatku stores VstupujeDoZustatku's value directly, with no inversion.
		/// </summary>
		[AXBindable("Vstupuje do zůstatku"), Nullable (false), ColumnDefaultValue (true)]
		public bool VstupujeDoZustatku
		{
			get { return GetMemberValue (nameof (VstupujeDoZustatku), ref _NevstupujeDoZustatku); }
			set { SetMemberValue (nameof (VstupujeDoZustatku), value, ref _NevstupujeDoZustatku); }
		}

		double _VychoziDostupnostProduktuVeDnech;
		[AXBindable ("VychoziDostupnostProduktuVeDnech")]
		public double VychoziDostupnostProduktuVeDnech
		{
			get => GetMemberValue (nameof (VychoziDostupnostProduktuVeDnech), ref _VychoziDostupnostProduktuVeDnech);
			set => SetMemberValue (nameof (VychoziDostupnostProduktuVeDnech), value, ref _VychoziDostupnostProduktuVeDnech);
		}

		bool _JeSkladPujcovny;
		[AXBindable ("Sklad půjčovny?"), Nullable (false), ColumnDefaultValue (false)]
		public bool JeSkladPujcovny
		{
			get => GetMemberValue (nameof (JeSkladPujcovny), ref _JeSkladPujcovny);
			set => SetMemberValue (nameof (JeSkladPujcovny), value, ref _JeSkladPujcovny);
		}

		string _SkupinaPujcovny;
		[AXBindable ("Skupina půjčovny")]
		public string SkupinaPujcovny
		{
			get => GetMemberValue (nameof (SkupinaPujcovny), ref _SkupinaPujcovny);
			set => SetMemberValue (nameof (SkupinaPujcovny), value, ref _SkupinaPujcovny);
		}

		bool _JeSkladServis;
		[AXBindable ("Sklad servisu?"), Nullable (false), ColumnDefaultValue (false)]
		public bool JeSkladServis
		{
			get => GetMemberValue (nameof (JeSkladServis), ref _JeSkladServis);
			set => SetMemberValue (nameof (JeSkladServis), value, ref _JeSkladServis);
		}

		bool _AnoNe1;
		[AXBindable ("AnoNe 1"), NeKopirovat]
		public bool AnoNe1
		{
			get => GetMemberValue (nameof (AnoNe1), ref _AnoNe1);
			set => SetMemberValue (nameof (AnoNe1), value, ref _AnoNe1);
		}

		bool _AnoNe2;
		[AXBindable ("AnoNe 2"), NeKopirovat]
		public bool AnoNe2
		{
			get => GetMemberValue (nameof (AnoNe2), ref _AnoNe2);
			set => SetMemberValue (nameof (AnoNe2), value, ref _AnoNe2);
		}

		bool _PovolitMinus;
		[AXBindable("Povolit mínus?")]
		public bool PovolitMinus
		{
			get { return GetMemberValue (nameof (PovolitMinus), ref _PovolitMinus); }
			set { SetMemberValue (nameof (PovolitMinus), value, ref _PovolitMinus); }
		}

		bool _ZalozitPrazdnouSkladovouKartu;
		[AXBindable("Založit skladovou kartu?")]
		public bool ZalozitPrazdnouSkladovouKartu
		{
			get { return GetMemberValue (nameof (ZalozitPrazdnouSkladovouKartu), ref _ZalozitPrazdnouSkladovouKartu); }
			set { SetMemberValue (nameof (ZalozitPrazdnouSkladovouKartu), value, ref _ZalozitPrazdnouSkladovouKartu); }
		}

		/// <summary>
		/// Sums ZustatekMnozstvi over each SkladovaKarta whose Sklad.Oid equals this record's Oid,
		/// where ^ refers to the outer object, and rounds the result to three decimals. For
		/// example, balances 1.2345 and 2.0001 give 3.235. AXEvaluateAlias evaluates the expression
		/// for this instance.
		/// </summary>
		[PersistentAlias("Round([<SkladovaKarta>][Sklad.Oid=^.Oid].Sum(ZustatekMnozstvi),3)")]
		public double ZustatekMnozstvi => AXEvaluateAlias<double>();

		bool _JeDanovySklad;
        [AXBindable("Daňový sklad?")]
        public bool JeDanovySklad
		{
			get => GetMemberValue (nameof (JeDanovySklad), ref _JeDanovySklad);
			set => SetMemberValue (nameof (JeDanovySklad), value, ref _JeDanovySklad);
		}
    }
}
