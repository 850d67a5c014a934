/*
 * Defines persistent XPO objects: a Kusovnik header identified by code and version, its ordered
 * item rows (PolozkaKusovniku), its Normohodiny rows, and VazbaKusovnikProdukt rows that link it
 * to products. Each of the three collections on Kusovnik is the many end of an association whose
 * other end is the Kusovnik property on the child class, and XPO keeps the two ends in step. Item
 * order is held in Poradi. New rows get the next free number from PolozkaKusovnikuValidace,
 * PrecislujKusovniky rewrites every number in Oid order, and copying reads items in Poradi order.
 * VazbaKusovnikProduktValidace requires both ends of a link and, while a Kusovnik has at most one
 * product link, copies that product's name and code onto it.
 */
using System;
using System.Linq;
using System.Xml.Serialization;
using DevExpress.Xpo;
using DevExpress.Xpo.Metadata;
using Torravio.Framework;
using System.Collections.Generic;
using DevExpress.Xpo.DB;
using System.Data;
using System.Collections;
using System.Collections.ObjectModel;
using System.Linq.Expressions;

namespace Alvilia.Aplikace
{
	/// <summary>
	/// The header row. Its child collections carry PevnaVazba and are filled through the
	/// association named on each child's Kusovnik property.
	/// </summary>
	[DataInfo("Kusovník")]
	public class Kusovnik : DatovyObjekt
	{
		public Kusovnik(Session session)
			: base(session) { }

		string _Kod;

		/// <summary>
		/// The code is indexed on its own, and the Verze index below is unique on (Verze, Kod).
		/// In practice each code may have one row per version.
		/// </summary>
		[Torravio.Framework.AXBindable("Kód")]
		[Indexed]
        [Kopirovat(true, true)]
        [MainDisplay]
		public string Kod
		{
			get
			{
				return GetMemberValue<string>("Kod", ref _Kod);
			}
			set
			{
				SetMemberValue<string>("Kod", value, ref _Kod);
			}
		}

		int _Verze;

		[Torravio.Framework.AXBindable("Verze")]
		[Indexed("Kod", Unique = true)]
		public int Verze
		{
			get
			{
				return GetMemberValue<int>("Verze", ref _Verze);
			}
			set
			{
				SetMemberValue<int>("Verze", value, ref _Verze);
			}
		}

		string _Nazev;

		[Torravio.Framework.AXBindable("Název")]
		[Size(2014)]
		public string Nazev
		{
			get
			{
				return GetMemberValue<string>("Nazev", ref _Nazev);
			}
			set
			{
				SetMemberValue<string>("Nazev", value, ref _Nazev);
			}
		}

		double _Mnozstvi;

		[Torravio.Framework.AXBindable("Množství výrobku", "n4")]
		public double Mnozstvi
		{
			get
			{
				return GetMemberValue<double>("Mnozstvi", ref _Mnozstvi);
			}
			set
			{
				SetMemberValue<double>("Mnozstvi", value, ref _Mnozstvi);
			}
		}

		string _Popis;

		[Torravio.Framework.AXBindable("Popis")]
		[Size(-1)]
		public string Popis
		{
			get
			{
				return GetMemberValue<string>("Popis", ref _Popis);
			}
			set
			{
				SetMemberValue<string>("Popis", value, ref _Popis);
			}
		}

		string _Poznamka;

		[Torravio.Framework.AXBindable("Poznámka")]
		[Size(-1)]
		public string Poznamka
		{
			get
			{
				return GetMemberValue<string>("Poznamka", ref _Poznamka);
			}
			set
			{
				SetMemberValue<string>("Poznamka", value, ref _Poznamka);
			}
		}

		Stredisko _Stredisko;

		[Torravio.Framework.AXBindable("Středisko")]
		public Stredisko Stredisko
		{
			get
			{
				return GetMemberValue<Stredisko>("Stredisko", ref _Stredisko);
			}
			set
			{
				SetMemberValue<Stredisko>("Stredisko", value, ref _Stredisko);
			}
		}

		Cinnost _Cinnost;

		[Torravio.Framework.AXBindable("Činnost")]
		public Cinnost Cinnost
		{
			get
			{
				return GetMemberValue<Cinnost>("Cinnost", ref _Cinnost);
			}
			set
			{
				SetMemberValue<Cinnost>("Cinnost", value, ref _Cinnost);
			}
		}

		Zakazka _Zakazka;

		[Torravio.Framework.AXBindable("Zakázka")]
		public Zakazka Zakazka
		{
			get
			{
				return GetMemberValue<Zakazka>("Zakazka", ref _Zakazka);
			}
			set
			{
				SetMemberValue<Zakazka>("Zakazka", value, ref _Zakazka);
			}
		}

		[Association("Kusovnik-Produkty"), PevnaVazba]
		[Torravio.Framework.AXBindable("Produkty")]
		public XPCollection<VazbaKusovnikProdukt> Produkty
		{
			get
			{
				return GetCollection<VazbaKusovnikProdukt>("Produkty");
			}
		}

		[Association("Kusovnik-PolozkaKusovniku"), PevnaVazba]
		[Torravio.Framework.AXBindable("Položky v kusovníku")]
		public XPCollection<PolozkaKusovniku> PolozkyKusovniku
		{
			get
			{
				return GetCollection<PolozkaKusovniku>("PolozkyKusovniku");
			}
		}

		/// <summary>
		/// When the object's collections are copied, the rows of PolozkyKusovniku are returned
		/// sorted by Poradi, so the copies are produced in position order rather than in collection
		/// load order. Any other collection goes to the base implementation, as does a coll of
		/// another type. A null info also goes there, because the null-conditional yields null.
		/// </summary>
		protected override IEnumerable GetListToCopy(XPBaseCollection coll, XPMemberInfo info)
		{
			if (info?.Name == "PolozkyKusovniku")
			{
				if (coll is XPCollection<PolozkaKusovniku> vazba)
				{
					return vazba.OrderBy(x => x.Poradi);
				}
			}
			return base.GetListToCopy(coll, info);
		}

		[Association("Kusovnik-Normohodiny"), PevnaVazba]
		[Torravio.Framework.AXBindable("Normohodiny")]
		public XPCollection<NormohodinyKusovniku> Normohodiny
		{
			get
			{
				return GetCollection<NormohodinyKusovniku>("Normohodiny");
			}
		}

		public override string DejKratkyPopis()
		{
			// Example: Kod "K-10", Verze 3 and Nazev "Rám" give "K-10 v.3 Rám". A null Nazev
			// leaves a trailing space after the version.
			return $"{Kod} v.{Verze} {Nazev}";
		}
	}

	/// <summary>
	/// Unlike the other classes here, its properties have no backing fields and use the name-first
	/// GetMemberValue and value-first SetMemberValue overloads.
	/// </summary>
	[DataInfo("Normohodiny kusovníku")]
	public class NormohodinyKusovniku : DatovyObjekt
	{
		public NormohodinyKusovniku(Session session)
			: base(session) { }

		[Torravio.Framework.AXBindable("Práce")]
		public PolozkaPrace Prace
		{
			get
			{
				return GetMemberValue<PolozkaPrace>("Prace");
			}
			set
			{
				SetMemberValue<PolozkaPrace>(value, "Prace");
			}
		}

		[Torravio.Framework.AXBindable("Kusovnik")]
		[Association("Kusovnik-Normohodiny")]
		public Kusovnik Kusovnik
		{
			get
			{
				return GetMemberValue<Kusovnik>("Kusovnik");
			}
			set
			{
				SetMemberValue<Kusovnik>(value, "Kusovnik");
			}
		}

		[Torravio.Framework.AXBindable("Normohodiny")]
		public double Normohodiny
		{
			get
			{
				return GetMemberValue<double>("Normohodiny");
			}
			set
			{
				SetMemberValue<double>(value, "Normohodiny");
			}
		}

		/// <summary>
		/// This Poradi carries no Poradi attribute and is not touched by PrecislujKusovniky or by
		/// any validator shown.
		/// </summary>
		[Torravio.Framework.AXBindable("Pořadí")]
		public int Poradi
		{
			get
			{
				return GetMemberValue<int>("Poradi");
			}
			set
			{
				SetMemberValue<int>(value, "Poradi");
			}
		}
	}

	[DataInfo("Položka kusovníku")]
	public class PolozkaKusovniku : DatovyObjekt
	{
		public PolozkaKusovniku(Session session)
			: base(session) { }

		Kusovnik _Kusovnik;

		/// <summary>
		/// Assigning this on a row that is not yet saved makes PolozkaKusovnikuValidace give the
		/// row the next Poradi in the new owner.
		/// </summary>
		[Torravio.Framework.AXBindable("Kusovnik")]
		[Association("Kusovnik-PolozkaKusovniku")]
		public Kusovnik Kusovnik
		{
			get
			{
				return GetMemberValue<Kusovnik>("Kusovnik", ref _Kusovnik);
			}
			set
			{
				SetMemberValue<Kusovnik>("Kusovnik", value, ref _Kusovnik);
			}
		}

		/// <summary>
		/// Renumbers Poradi of every item of every Kusovnik as 1, 2, 3 and so on, in ascending Oid
		/// order. It works in its own DatovyProstor, which is disposed when the method ends.
		/// </summary>
		[GodFunction]
		public static void PrecislujKusovniky()
		{
			// Before any number is assigned, the razenipozastaveno flag is set on the
			// PoradiAttribute read from the class metadata of PolozkaKusovniku.Poradi. The member
			// must carry that attribute, or the as-cast yields null and the assignment throws.
			using (var datovyProstor = new DatovyProstor())
			{
				(datovyProstor.GetClassInfo<PolozkaKusovniku>().GetMember("Poradi").GetAttributeInfo(typeof(PoradiAttribute)) as PoradiAttribute).razenipozastaveno = true;
				var kusovniky = new XPCollection<Kusovnik>(datovyProstor);
				// Loads the item collections of all Kusovnik objects in bulk, instead of issuing
				// one query per Kusovnik inside the loop.
				kusovniky.PreFetch(nameof(Kusovnik.PolozkyKusovniku));

				foreach (var kusovnik in kusovniky)
				{
					int poradi = 1;
					// Existing Poradi values are ignored, so gaps and duplicates disappear.
					// Example: items with Oid 7, 3 and 12 get Poradi 2, 1 and 3.
					foreach (var polozkaKusovniku in kusovnik.PolozkyKusovniku.OrderBy(x => x.Oid))
					{
						polozkaKusovniku.Poradi = poradi;
						polozkaKusovniku.Save();
						poradi++;
					}
					// Commits after each Kusovnik, so if a later one fails, the ones already
					// processed stay renumbered in the database.
					datovyProstor.CommitChanges();
				}
			}
		}

		int _Poradi;

		[Poradi(nameof(Kusovnik))]
		[Torravio.Framework.AXBindable("Pořadí")]
		public int Poradi
		{
			get
			{
				return GetMemberValue<int>("Poradi", ref _Poradi);
			}
			set
			{
				SetMemberValue<int>("Poradi", value, ref _Poradi);
			}
		}

		Produkt _Komponenta;

		[Torravio.Framework.AXBindable("Komponenta")]
		public Produkt Komponenta
		{
			get
			{
				return GetMemberValue<Produkt>("Komponenta", ref _Komponenta);
			}
			set
			{
				SetMemberValue<Produkt>("Komponenta", value, ref _Komponenta);
			}
		}

		/// <summary>
		/// Computed as Pocet × MnozstviHrube × the highest ZustatekCena among SkladovaKartaSkupiny
		/// rows whose Polozka equals the Oid of this row's Komponenta. Example: Pocet 2,
		/// MnozstviHrube 1.5 and a highest ZustatekCena of 120 give 360.
		/// </summary>
		[PersistentAlias("Pocet*MnozstviHrube*[<SkladovaKartaSkupiny>][Polozka =^.Komponenta.Oid].Max(ZustatekCena)")]
		[Torravio.Framework.AXBindable("Cena", "c2")]
		public decimal Cena
		{
			get
			{
				return AXEvaluateAliasCached<decimal>();
			}
		}

		Kusovnik _VnorenyKusovnik;

		/// <summary>
		/// This is a plain reference with no Association, so the nested Kusovnik has no collection
		/// listing the rows that point at it.
		/// </summary>
		[Torravio.Framework.AXBindable("Vnořený kusovník")]
		public Kusovnik VnorenyKusovnik
		{
			get
			{
				return GetMemberValue<Kusovnik>("VnorenyKusovnik", ref _VnorenyKusovnik);
			}
			set
			{
				SetMemberValue<Kusovnik>("VnorenyKusovnik", value, ref _VnorenyKusovnik);
			}
		}

		int _Pocet;

		[Torravio.Framework.AXBindable("Počet")]
		public int Pocet
		{
			get
			{
				return GetMemberValue<int>("Pocet", ref _Pocet);
			}
			set
			{
				SetMemberValue<int>("Pocet", value, ref _Pocet);
			}
		}

		double _MnozstviHrube;

		[Torravio.Framework.AXBindable("Množství hrubé", "n4")]
		public double MnozstviHrube
		{
			get
			{
				return GetMemberValue<double>("MnozstviHrube", ref _MnozstviHrube);
			}
			set
			{
				SetMemberValue<double>("MnozstviHrube", value, ref _MnozstviHrube);
			}
		}

		double _MnozstviCiste;

		[Torravio.Framework.AXBindable("Množstvi čisté", "n4")]
		public double MnozstviCiste
		{
			get
			{
				return GetMemberValue<double>("MnozstviCiste", ref _MnozstviCiste);
			}
			set
			{
				SetMemberValue<double>("MnozstviCiste", value, ref _MnozstviCiste);
			}
		}

		string _Nazev;

		[Torravio.Framework.AXBindable("Název")]
		public string Nazev
		{
			get
			{
				return GetMemberValue<string>("Nazev", ref _Nazev);
			}
			set
			{
				SetMemberValue<string>("Nazev", value, ref _Nazev);
			}
		}

		string _Popis;

		[Torravio.Framework.AXBindable("Popis")]
		[Size(-1)]
		public string Popis
		{
			get
			{
				return GetMemberValue<string>("Popis", ref _Popis);
			}
			set
			{
				SetMemberValue<string>("Popis", value, ref _Popis);
			}
		}

		public override string DejKratkyPopis()
		{
			return $"{Kusovnik}/{Komponenta}".Trim(128);
		}
	}

	[AXProxy(typeof(PolozkaKusovniku))]
	public class PolozkaKusovnikuValidace : Validace<PolozkaKusovniku>
	{
		public PolozkaKusovnikuValidace(AXSpace dataSpace) : base(dataSpace)
		{
		}

		public override void OnChanged(PolozkaKusovniku data, IAXObjectChangedEventArgs e)
		{
			// Reacts only when Kusovnik changes on a row that is new and now has an owner. A saved
			// row that is moved to another Kusovnik keeps its Poradi.
			if (e.IsPropertyChanged(nameof(PolozkaKusovniku.Kusovnik)) && data.IsNew && data.Kusovnik!=null)
            {
				// The row itself is excluded because setting Kusovnik may already have added it to
				// the collection. DefaultIfEmpty makes an empty collection yield 0, so the first
				// row gets 1. Example: siblings with Poradi 1, 2 and 5 give 6.
				data.Poradi = data.Kusovnik.PolozkyKusovniku.Where(x => x != data).Select(x => x.Poradi).DefaultIfEmpty().Max() + 1;
            }
			base.OnChanged(data, e);
		}

        /// <summary>
        /// Lists Kusovnik, the property whose change OnChanged handles.
        /// </summary>
        public override System.Collections.ObjectModel.Collection<string> PropertiesToValidate => new System.Collections.ObjectModel.Collection<string>()
         {
             nameof(PolozkaKusovniku.Kusovnik)
         };
    }

    [DataInfo("Vazba kusovníku na produkt")]
	public class VazbaKusovnikProdukt : DatovyObjekt
	{
		public VazbaKusovnikProdukt(Session session)
			: base(session) { }

		public override bool GenerujeGUID => false;

		Produkt _Produkt;

		[Torravio.Framework.AXBindable("Produkt")]
		[Association("Produkt-Kusovniky")]
		public Produkt Produkt
		{
			get
			{
				return GetMemberValue<Produkt>("Produkt", ref _Produkt);
			}
			set
			{
				SetMemberValue<Produkt>("Produkt", value, ref _Produkt);
			}
		}

		Kusovnik _Kusovnik;

		[Torravio.Framework.AXBindable("Kusovnik")]
		[Association("Kusovnik-Produkty")]
		public Kusovnik Kusovnik
		{
			get
			{
				return GetMemberValue<Kusovnik>("Kusovnik", ref _Kusovnik);
			}
			set
			{
				SetMemberValue<Kusovnik>("Kusovnik", value, ref _Kusovnik);
			}
		}

		public override string DejKratkyPopis()
		{
			return $"{Produkt} x {Kusovnik}".Trim(128);
		}
	}

	[AXProxy(typeof(VazbaKusovnikProdukt))]
	public class VazbaKusovnikProduktValidace : AXDataRule<VazbaKusovnikProdukt>
	{
		public VazbaKusovnikProduktValidace(AXSpace dataSpace) : base(dataSpace)
		{
		}

		public override void OnChanged(VazbaKusovnikProdukt data, IAXObjectChangedEventArgs e)
		{
			// The base rule runs first, and the checks below add to its outcome.
			base.OnChanged(data, e);
			switch (e.Reason)
			{
				// For a created link that is not deleted, Produkt is checked before Kusovnik, so a
				// link missing both reports only the product error.
				case IAXObjectChangedReasonEnum.Created:
					if (!data.IsDeleted)
					{
						if (data.Produkt == null)
						{
							e.Error = "Nezadán produkt";
						}
						else if (data.Kusovnik == null)
						{
							e.Error = "Nezadán kusovník";
						}
					}
					break;
				case IAXObjectChangedReasonEnum.PropertyChanged:
					if (e.PropertyName == nameof(VazbaKusovnikProdukt.Produkt))
					{
						// The copy happens only while the Kusovnik has at most one product link, a
						// count that includes this link once it is in the collection. With two or
						// more links, the Kusovnik keeps its own Nazev and Kod. Because Kod is
						// part of the unique (Verze, Kod) index, the copied code must not match
						// another Kusovnik with the same version.
						if (!data.IsDeleted && !data.ToBeDeleted && data.Produkt != null && data.Kusovnik != null && data.Kusovnik.Produkty.Count <= 1)
						{
							data.Kusovnik.Nazev = data.Produkt.Nazev;
							data.Kusovnik.Kod = data.Produkt.Kod;
						}
						break;
					}

					break;
			}
		}

		/// <summary>
		/// The second entry is a plain string rather than a nameof, so the compiler does not check
		/// it against any member.
		/// </summary>
		public override Collection<string> PropertiesToValidate => new Collection<string> 
		{ 
			nameof(VazbaKusovnikProdukt.Produkt), 
			"RezimVypoctuCen" 
		};
	}
}
