/*
 * Serves DS_PohybProduktu records as a queryable data source typed with Ppw, whose property names
 * are the field names the user interface asks for. GetFieldName translates those names to the
 * source's column names. Before a query runs, GetQuerySelectPart checks the current user's view
 * rights and aliases hidden amount members to a constant zero, so hidden amounts come back as 0
 * instead of their values.
 */
using System;
using System.Linq;
using System.ComponentModel.DataAnnotations;
using Torravio.Framework;
using Torravio.Framework.Application;
using DevExpress.Data.Linq;
using DevExpress.Xpo;
using DevExpress.Data.Linq.Helpers;


namespace Alvilia.Aplikace.Forms
{
	public class DSPohybProduktuQueryDs : AXQuerableDataSource<DS_PohybProduktu, Ppw>
	{
		public DSPohybProduktuQueryDs(AXForm form, string name = null) : base(form, name)
		{
		}

		/// <summary>
		/// Keys are matched exactly and case-sensitively; any other name, including Ppw members
		/// like Castka, Firma or Ico, goes to the base mapping.
		/// </summary>
		public override string GetFieldName(string fieldName)
		{
			// Similar keys point to different paths: Kraj gives Pobocka_Firma_Okres_Kraj_Nazev,
			// the company's region, while PobockaKraj gives Pobocka_Okres_Kraj_Nazev, the branch's
			// own region.
			switch(fieldName)
			{
				case "Mesic" : return "Datum_KalendarniMesic_Mesic";
				case "Rok" : return "Datum_KalendarniRok_Rok";
				case "Kategorie" : return "Polozka_Kategorie_Kategorie1_Kategorie0_Nazev";
				case "Datum" : return "Datum_Datum";
				case "Podkategorie" : return "Polozka_Kategorie_Kategorie1_Nazev";
				case "Stroj" : return "Stroj_Kod";
				case "Stredisko" : return "Stredisko_Nazev";
				case "Polozka" : return "Polozka_Polozka";
				case "Produkt" : return "Polozka_Nazev";
				case "Pobocka" : return "Pobocka_Nazev";
				case "Vyrobce" : return "Polozka_Vyrobce_Nazev";
				case "PobockaKraj" : return "Pobocka_Okres_Kraj_Nazev";
				case "PobockaObec" : return "Pobocka_Obec";
				// PobockaOkres resolves to the branch's own district, matching PobockaKraj.
				case "PobockaOkres" : return "Pobocka_Okres_Nazev";
				case "PobockaPSC" : return "Pobocka_psc";
				case "Okres" : return "Pobocka_Firma_Okres_Nazev";
				case "Kraj" : return "Pobocka_Firma_Okres_Kraj_Nazev";
				case "Zeme" : return "Pobocka_Firma_Zeme_Nazev";
				case "Psc" : return "Pobocka_Firma_psc";
				case "OZ" : return "ObchodniZastupce_Nazev";
				case "Dodavatel" : return "Polozka_Dodavatel_Nazev";
				case "MS" : return "Polozka_MaterialovaSkupina_Nazev";
				case "Typ" : return "Polozka_Typ1_Nazev";
				case "Dp" : return "DruhPohybu_Nazev";
				// TypFirmy resolves to the type of the branch's company, like Okres and Kraj.
				case "TypFirmy" : return "Pobocka_Firma_TypFirmy_Nazev";
				case "Cinnost" : return "Cinnost_Nazev";
				case "RokPrubeh" : return "Datum_RokPrubezny";
				case "Podkategorie2" : return "Polozka_Kategorie_Nazev";
				case "Sklad" : return "Sklad_Kod";
				case "SkladNazev" : return "Sklad_Nazev";
			}
			return base.GetFieldName (fieldName);
		}


		protected override System.Linq.IQueryable GetQuerySelectPart(System.Linq.IQueryable<DS_PohybProduktu> query)
		{
			// Each flag below is true only when View is granted on that single member.
			AXDataRight dr = DataSpace.GetIAXObjectRights (typeof(DS_PohybProduktu));
			Boolean ukazatCastkaSklad = (dr.HasDataRight (RightEnum.View, nameof (DS_PohybProduktu.CastkaSklad), null));
			Boolean ukazatMarzeCastka = (dr.HasDataRight (RightEnum.View, nameof (DS_PohybProduktu.MarzeCastka), null));

			if (!ukazatCastkaSklad)
			{
				// The alias is added to the class metadata held by the session, not to this query,
				// so it applies to every later query that uses that metadata.
				Form.DataSpace.Session.GetClassInfo<DS_PohybProduktu> ().GetMember (nameof (DS_PohybProduktu.CastkaSklad)).AddAttribute (new PersistentAliasAttribute ("0.0m"));
			}
			if (!ukazatMarzeCastka)
			{
				// One right, the one on MarzeCastka, also hides PrirazkaProcenta and
				// MarzeProcenta.
				Form.DataSpace.Session.GetClassInfo<DS_PohybProduktu> ().GetMember (nameof (DS_PohybProduktu.MarzeCastka)).AddAttribute (new PersistentAliasAttribute ("0.0m"));
				Form.DataSpace.Session.GetClassInfo<DS_PohybProduktu> ().GetMember (nameof (DS_PohybProduktu.PrirazkaProcenta)).AddAttribute (new PersistentAliasAttribute ("0.0m"));
				Form.DataSpace.Session.GetClassInfo<DS_PohybProduktu> ().GetMember (nameof (DS_PohybProduktu.MarzeProcenta)).AddAttribute (new PersistentAliasAttribute ("0.0m"));
			}

			// The query passes through unchanged; hiding is done only through the aliases above.
			return query;
		}
	}

	/// <summary>
	/// Row shape for the data source; its property names are the keys that GetFieldName translates.
	/// </summary>
	public class Ppw
	{
		public Ppw()
		{
		}


		public int	Oid	{	get; set;	}
		public string	Firma	{	get; set;	}
		public string	Pobocka	{	get; set;	}
		public int	PobockaFirmaOid	{	get; set;	}
		public string	Ico	{	get; set;	}
		public string	OZ	{	get; set;	}
		public string	Produkt	{	get; set;	}
		public string	Polozka	{	get; set;	}
		public string	Dodavatel	{	get; set;	}
		public string	MS	{	get; set;	}
		public string	Typ	{	get; set;	}
		public string	Dp	{	get; set;	}
		/// <summary>
		/// Castka is never zeroed; only CastkaSklad and the three margin fields depend on a right.
		/// </summary>
		public decimal	Castka	{	get; set;	}
		public decimal	CastkaSklad	{	get; set;	}
		public decimal	MarzeCastka	{	get; set;	}
		public decimal	PrirazkaProcenta	{	get; set;	}
		public decimal	MarzeProcenta	{	get; set;	}
		public string	Sklad	{	get; set;	}
		public string	SkladNazev	{	get; set;	}
		public int	Rok	{	get; set;	}
		public int	Mesic	{	get; set;	}
		/// <summary>
		/// Datum is nullable, while Rok and Mesic are plain ints.
		/// </summary>
		public DateTime?	Datum	{	get; set;	}
		public string	Kraj	{	get; set;	}
		public string	Okres	{	get; set;	}
		public string	Zeme	{	get; set;	}
		public string	Psc	{	get; set;	}
		public string	PobockaObec	{	get; set;	}
		public string	PobockaOkres	{	get; set;	}
		public string	PobockaPSC	{	get; set;	}
		public string	PobockaKraj	{	get; set;	}
		public string	Stredisko	{	get; set;	}
		public string	Cinnost	{	get; set;	}
		public int	RokPrubeh	{	get; set;	}
		public double	Mnozstvi	{	get; set;	}
		public string	TypFirmy	{	get; set;	}
		public string	Vyrobce	{	get; set;	}
		public string	Podkategorie2	{	get; set;	}
		public string	Podkategorie	{	get; set;	}
		public string	Kategorie	{	get; set;	}
		public string	Stroj	{	get; set;	}

	}


}
