/*
 * Holds the chosen configuration of a product line: its PolozkaKonfigurace rows in Polozky are
 * derived from a Konfigurator's item tree. Moznosti lazily builds an in-memory list of
 * configurator items, flattening nested configurators and marking each item Vybrana and pricing it
 * from any existing chosen row. DefinujPolozky then brings Polozky in line with those flags. The
 * list is rebuilt when the product's configurator, the Serie or the Radek differ from those
 * recorded at the last build. The Serie and Radek markers live on the Konfigurator object itself,
 * and generujiMoznosti blocks re-entry during a build.
 */
using Torravio.Framework;

using DevExpress.Xpo;

using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;

namespace Alvilia.Aplikace
{
	/// <summary>
	/// Může reprezentovat konfiguraci PŘíjmu, spotřeby, pohybu, nabídky nebo objednávky v konkrétním typu dokladu, případně něco jiného. Slouží k výpočtu ceny a toho,
	/// co se má pohybovat (v souladu s konkrétním konfigurátorem).
	/// </summary>
	[DataInfo("Konfigurace")]
	public class Konfigurace : DatovyObjekt
	{
		DruhPrijemVydejEnum _Strana;
		internal XPCollection<PolozkaKonfiguratoru>  _Moznosti;
		/// <summary>
		/// Records Produkt?.Konfigurator, not this object's own Konfigurator, which is what the
		/// staleness test compares against.
		/// </summary>
		Konfigurator moznostiBylyVygenerovanyProKonfigurator;
		/// <summary>
		/// True while NaplnMoznosti is building; it stops nested rebuilds and stops DefinujPolozky
		/// from changing Polozky mid-build.
		/// </summary>
		bool generujiMoznosti;
		string _Poznámka;
		Konfigurator _Konfigurator;
		PohybProduktu _PohybProduktu;

		public Konfigurace(Session session) : base(session)
		{
		}

		/// <summary>
		/// Sum of Cena over the chosen rows, evaluated by the data layer; DefinujPolozky raises its
		/// change notification after syncing.
		/// </summary>
		[AXBindable("CenaKonfigurace"), PersistentAlias(@"Polozky.Sum(Cena)")]
		public decimal CenaKonfigurace { get => AXEvaluateAlias<decimal>(); }

		[AXBindable("Konfigurator"),VynutitSpusteniLogiky]
		public Konfigurator Konfigurator
		{
			get => GetMemberValue(ref _Konfigurator);
			set => SetMemberValue(value, ref _Konfigurator);
		}
		[AXBindable("PohybProduktu"), PersistentAlias(@"[<PohybProduktu>][Konfigurace.Oid = ^.Oid].Single()")]
		public PohybProduktu PohybProduktu
		{
			// A new object is not yet saved, so the alias query cannot find its movement and the
			// field is returned instead. A saved object prefers an explicitly set field, otherwise
			// the single PohybProduktu whose Konfigurace is this one.
			get
			{
				if (IsNew)
					return GetMemberValue(ref _PohybProduktu);
				return _PohybProduktu ?? AXEvaluateAliasCached<PohybProduktu>();
			}
			set => SetMemberValue(value, ref _PohybProduktu);
		}
		[AXBindable("PozadavekNaProdukt"), PersistentAlias(@"[<PozadavekNaProdukt>][Konfigurace.Oid = ^.Oid].Single()")]
		public PozadavekNaProdukt PozadavekNaProdukt
		{ get => AXEvaluateAliasCached<PozadavekNaProdukt>(); }
	   

		/// <summary>
		/// Side 0 takes the document from the product request, any other side takes it from the
		/// product movement.
		/// </summary>
		[AXBindable("Doklad"), PersistentAlias(@"iif(Strana=0,PozadavekNaProdukt.Doklad,PohybProduktu.Doklad)")]
		public Doklad Doklad
		{ get => AXEvaluateAliasCached<Doklad>(); }

		[NonPersistent, AXBindable("Série")]
		public Serie Serie { get; set; }

		[NonPersistent, AXBindable("Produkt")]
		public Produkt Produkt { get; set; }

		[NonPersistent, AXBindable("Produkt")]
		public Object Radek { get; set; }

		/// <summary>
		/// Má jen zobrazovací význam v dialozích.
		/// </summary>
		[NonPersistent, AXBindable("Popisek")]
		public string Popisek
		{ get => Produkt?.Nazev + (Serie != null ? " - " + Serie.Cislo : null); }

		[AXBindable("Poznámka")]
		public string Poznámka { get => GetMemberValue(ref _Poznámka); set => SetMemberValue(value, ref _Poznámka); }

		[AXBindable("Strana")]
		public DruhPrijemVydejEnum Strana
		{
			get => GetMemberValue(ref _Strana);
			set => SetMemberValue(value, ref _Strana);
		}

		/// <summary>
		/// These read the markers kept on the Konfigurator, so configurations sharing a
		/// configurator share them; with no Konfigurator both are null.
		/// </summary>
		internal Serie moznostiBylyVygenerovanyProSerii => Konfigurator?.moznostiBylyVygenerovanyProSerii;
		internal object moznostiBylyVygenerovanyProRadek => Konfigurator?.moznostiBylyVygenerovanyProRadek;


		[AXBindable("Možnosti"), MemberDesignTimeVisibility(true)]
		public XPCollection<PolozkaKonfiguratoru> Moznosti
		{
			get
			{
				// Rebuilds the options first whenever they are stale, so reading Moznosti can
				// change Vybrana flags and, through NaplnMoznosti, create rows.
				NaplnMoznosti();
				return _Moznosti;
			}
		}

		IEnumerable<PolozkaKonfiguratoru> NaplnMoznosti(bool zvolVychoziVarianty = false)
		{
			// Rebuilds only when no build is running and there is no list yet, or any recorded
			// product configurator, Serie or Radek differs from the current one.
			if (!generujiMoznosti && (_Moznosti == null || moznostiBylyVygenerovanyProKonfigurator != Produkt?.Konfigurator || moznostiBylyVygenerovanyProSerii != Serie || moznostiBylyVygenerovanyProRadek != Radek))
			{
				// LoadingEnabled = false keeps the collection from querying the database; it holds
				// only the items added below. The flag is set before building so any re-entrant
				// access returns the partial list instead of recursing.
				_Moznosti = new XPCollection<PolozkaKonfiguratoru>(Session) { LoadingEnabled = false }; generujiMoznosti = true;
				// Without a Konfigurator the list stays empty and the markers keep their old
				// values.
				if (Konfigurator != null)
				{
					moznostiBylyVygenerovanyProKonfigurator = Produkt?.Konfigurator;
					Konfigurator.moznostiBylyVygenerovanyProSerii = Serie;
					Konfigurator.moznostiBylyVygenerovanyProRadek = Radek;
					_Moznosti.AddRange(DejPolozkyKonfiguratoru(Konfigurator, zvolVychoziVarianty));

				}
				generujiMoznosti = false;
			}
			return _Moznosti;
		}

		[NonPersistent]
		public bool VCiziMene { get; set; } = false;

		/// <summary>
		/// Kód, který vyvolán, když se změní nějaký konfigurátor
		/// </summary>
		public void PriZmeneKonfiguratoru()
		{ Session.Delete(Polozky); _Moznosti = null; }

		public void DefinujPolozkyPodleKonfiguratoru()
		{
			// Defaults are applied only if this call actually rebuilds the options; a list that is
			// still current is returned as it was built.
			DefinujPolozky(NaplnMoznosti(true));
		}


		void DefinujPolozky(IEnumerable<PolozkaKonfiguratoru> zPolozek)
		{
			// Does nothing while options are being built.
			if (!generujiMoznosti)
			{
				foreach (var p in zPolozek)
				{
					// Matches an existing chosen row by reference to the configurator item.
					var pc = Polozky.FirstOrDefault(x => x.Polozka == p);
					if (p.Vybrana)
					{
						if (pc == null)
							pc = new PolozkaKonfigurace(Session) { Konfigurace = this, Polozka = p };
						// Every selected item must have CenaProKonfiguraci set, otherwise .Value
						// throws InvalidOperationException.
						pc.Cena = p.CenaProKonfiguraci.Value;
						pc.Mnozstvi = 1;
					}
					else
						if (pc != null) pc.Delete();
				}
				TriggerPropertyChanged(nameof(CenaKonfigurace));
			}
		}
		/// <summary>
		/// Zvolí všechny bězné varianty a pro otevřené možnosti s možností volit více doplní konfigurací s množstvím 1... vhodné jen pro vytvoření navazujících dokumentů, mající stejný strukturu (PR <-> nabídka <-> objednávka)
		/// </summary>
		public void PredefinujPolozky()
		{
			// Re-syncs Polozky from the current options without requesting default selection.
			if (!generujiMoznosti)
				DefinujPolozky(Moznosti);
		}

		void _Moznosti_ListChanged(object sender, ListChangedEventArgs e)
		{
		}

		/// <summary>
		/// Default items come first, and the stable OrderBy keeps the others in their original
		/// order. Each item gets this configuration assigned as it is visited. Nested configurators
		/// are flattened recursively, and their items take the nesting row's CisloRadku as
		/// PoradiProKonfiguraci.
		/// </summary>
		IEnumerable<PolozkaKonfiguratoru> DejPolozkyKonfiguratoru(Konfigurator k, bool zvolVychoziVarianty = false)
		{
			var retval = new List<PolozkaKonfiguratoru>();
			if (k != null)
				foreach (var p in k.Polozky.OrderBy(x => x.Vychozi ? 0 : 1))
				{
					p.Konfigurace = this;
					if (p.Typ == PolozkaKonfiguratoru.TypPolozkyKonfiguratoruEnum.Vnořený_konfigurátor)
					{
						var polozky = DejPolozkyKonfiguratoru(p.VnorenyKonfigurator, zvolVychoziVarianty);
						bool vybraneASNoPickko = false;
						foreach (var x in polozky)
						{
							x.PoradiProKonfiguraci = p.CisloRadku;
							if(x.Vybrana)
								vybraneASNoPickko = true;
						}
						// When defaults are requested and nothing nested is selected, only the
						// first default item is flagged; no row is created for it here.
						if(zvolVychoziVarianty && !vybraneASNoPickko)
						{
							var trefa = polozky.FirstOrDefault(x => x.Vychozi);
							if (trefa != null)
								trefa.Vybrana = true;
						}
						retval.AddRange(polozky);
					}
					else
					{
						// An item counts as chosen when a row in Polozky points to an item with
						// the same Oid.
						var oldP = Polozky.FirstOrDefault(x => x.Polozka.Oid == p.Oid);
						// Invalid items are dropped unless already chosen.
						if (p.Neplatna && oldP == null)
							continue;
						// In an editable data space, a default item with no row gets one with
						// quantity 1, priced Cena2 when KonfiguraceVCiziMene is set and Cena
						// otherwise.
						if (zvolVychoziVarianty && DatovyProstor.Editable && oldP == null && p.Vychozi)
							oldP = new Aplikace.PolozkaKonfigurace(Session) { Konfigurace = this, Polozka = p, Cena = p.KonfiguraceVCiziMene ? p.Cena2 : p.Cena, Mnozstvi = 1 }; ;
						if (oldP != null)
						{
							p.Vybrana = true;
							p.CenaProKonfiguraci = oldP.Cena;
						}
						else
							p.Vybrana = false;
 
						retval.Add(p);
					}
				}
			return retval;
		}

		[Association("Konfigurace-Polozka"), AXBindable("Položky")]
		[PevnaVazba]
		public XPCollection<PolozkaKonfigurace> Polozky => GetCollection<PolozkaKonfigurace>(nameof(Polozky));

		public override string DejKratkyPopis()
		{
			return $"{Konfigurator?.ThisString}";
		}
	}

}
