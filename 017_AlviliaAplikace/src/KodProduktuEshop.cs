/*
 * Holds what one product carries for one e-shop: name, net price, stock quantity, the e-shop's ID,
 * display and export flags, and the last synchronization time. Produkt is reported as the owning
 * object. The VAT rate is not stored but evaluated through a persistent alias over VAT groups.
 */
using Torravio.Framework;

using DevExpress.Xpo;

using System;

namespace Alvilia.Aplikace
{
	/// <summary>
	/// Kód produktu podle číselníku, který reprezentuje daný Eshop.
	/// </summary>
	[DataInfo("hodnota parametru produktu")]
	public class KodProduktuEshop  : DatovyObjekt
	{
		Produkt _Produkt;
		Eshop _Eshop;
		string _Nazev;
		decimal? _NettoCena;
		double? _MnozstviSkladem;
		string _IDEshop;
		bool _Exportovat;
		bool _Novinka;
		bool _AkcniZbozi;
		bool _DopravaZdarma;
		bool _DoporuceneZbozi;
		bool _Vyprodej;
		bool _Nezobrazovat;
		DateTime _Odeslano;

		public KodProduktuEshop(Session session) : base(session) { }

		public override bool GenerujeGUID => false;
		/// <summary>
		/// Makes the linked product the superior object of this record.
		/// </summary>
		public override DatovyObjekt DejNadrizenyObjekt()
		{ return Produkt; }

		/// <summary>
		/// Produkt.
		/// </summary>
		[AXBindable("Produkt"), Association("Produkt-KodEshop")]
		public Produkt Produkt
		{
			get => GetMemberValue(ref _Produkt);
			set => SetMemberValue(value, ref _Produkt);
		}

		/// <summary>
		/// Eshop, ke kterému se vztahuje daný kód.
		/// </summary>
		[AXBindable("Eshop")]
		public Eshop Eshop
		{get => GetMemberValue(ref _Eshop);
			set => SetMemberValue(value, ref _Eshop);
		}

		/// <summary>
		/// Among SkupinaDPH rows whose DruhSazby matches the product's rate kind, that are offered
		/// for sale, that are valid today (both bounds inclusive) and whose Zeme has the same Oid
		/// as the e-shop's country, takes the highest Sazba. With no matching row the value can be
		/// null. Here ^ refers to this record.
		/// </summary>
		[PersistentAlias(@"[<SkupinaDPH>][DruhSazby = ^.Produkt.DruhSazbyDPH and NabizetProProdej and PlatnaOd <= Today() and PlatnaDo >= Today() and Zeme.Oid = ^.Eshop.Zeme.Oid].Max(Sazba)"), AXBindable("Sazba DPH", ShortDisplayName = "DPH", Mask = "P0")]
		public double? SazbaDPH
		{ get => AXEvaluateAlias<double?>(); }

		[AXBindable("Název")]
		public string Nazev
		{
			get => GetMemberValue(ref _Nazev);
			set => SetMemberValue(value, ref _Nazev);
		}

		[AXBindable("Netto cena")]
		public decimal? NettoCena
		{
			get => GetMemberValue(ref _NettoCena);
			set => SetMemberValue(value, ref _NettoCena);
		}

		[AXBindable("MnozstviSkladem")]
		public double? MnozstviSkladem
		{
			get => GetMemberValue(ref _MnozstviSkladem);
			set => SetMemberValue(value, ref _MnozstviSkladem);
		}

		/// <summary>
		/// Carries NeKopirovat, as DatumPosledniSynchronizace does; the other values here lack it.
		/// </summary>
		[AXBindable("ID Eshop"), NeKopirovat]
		public string IDEshop
		{ get => GetMemberValue(ref _IDEshop); set => SetMemberValue(value, ref _IDEshop); }
		/// <summary>
		/// Povolení exportu včetně odeslání informace o skladových zásobách
		/// </summary>
		[AXBindable("Exportovat")]
		public bool Exportovat
		{ get => GetMemberValue(ref _Exportovat); set => SetMemberValue(value, ref _Exportovat); }

		[AXBindable("Novinka")]
		public bool Novinka
		{ get => GetMemberValue(ref _Novinka); set => SetMemberValue(value, ref _Novinka); }

		[AXBindable("Akční zboží")]
		public bool AkcniZbozi
		{ get => GetMemberValue(ref _AkcniZbozi); set => SetMemberValue(value, ref _AkcniZbozi); }

		[AXBindable("Doprava zdarma")]
		public bool DopravaZdarma
		{ get => GetMemberValue(ref _DopravaZdarma); set => SetMemberValue(value, ref _DopravaZdarma); }

		[AXBindable("Doporučené zboží")]
		public bool DoporuceneZbozi
		{ get => GetMemberValue(ref _DoporuceneZbozi); set => SetMemberValue(value, ref _DoporuceneZbozi); }

		[AXBindable("Vyprodej")]
		public bool Vyprodej
		{ get => GetMemberValue(ref _Vyprodej); set => SetMemberValue(value, ref _Vyprodej); }

		[AXBindable("Nezobrazovat")]
		public bool Nezobrazovat
		{ get => GetMemberValue(ref _Nezobrazovat); set => SetMemberValue(value, ref _Nezobrazovat); }

		/// <summary>
		/// Backed by _Odeslano.
		/// </summary>
		[AXBindable("Naposled synchronizováno"), NeKopirovat]
		public DateTime DatumPosledniSynchronizace
		{ get => GetMemberValue(ref _Odeslano); set => SetMemberValue(value, ref _Odeslano); }


		public override string DejKratkyPopis()
		{
			// With no product or no e-shop set, that part is left empty, leaving a single space
			// around the other value.
			return $"{Produkt?.ThisString} {Eshop?.ThisString}";
		}
	}

}
