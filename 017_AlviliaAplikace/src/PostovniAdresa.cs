/*
 * Persists a postal address as an XPO object and converts between a single street-and-number
 * string and separate street, descriptive number and orientation number parts. ParseAddress does
 * the splitting. UrciUlici, UrciCisloDomu and UrciUliciACislo prefer the stored
 * CisloPopisne/CisloOrientacni and parse Ulice only when both are blank, with SestavCisloDomu
 * joining the numbers as "popisne/orientacni". NactiStandartizovanouAdresu and NactiAdresuAres
 * copy a looked-up AresAdresa into the fields, switching off validation on PostovniAdresaRules
 * while they assign. ToStringHelper builds a one-line text, CelaAdresa is evaluated from a
 * persistent alias expression, and RychleZaChvilkuTuJsou fills missing coordinates from a postcode
 * table.
 */
using System;
using Torravio.Framework;
using DevExpress.Xpo;
using System.Linq;
using System.Collections.Generic;
using static Alvilia.Komunikace.ARES;
using System.Text.RegularExpressions;

namespace Alvilia.Aplikace
{
	[DataInfo("Poštovní adresa")]
	public class PostovniAdresa : KontakBase
	{
		public PostovniAdresa(Session session) : base(session) { }
		public override void AfterConstruction()
		{
			base.AfterConstruction();
		}
		public override bool GenerujeGUID { get { return false; } }
		/// <summary>
		///  ID externího systému pro označení adresy, pokud existuje.
		/// </summary>
		[AXBindable("Externí ID provozovny")]
		[Torravio.Framework.AuditTrail]public string ExterniIdProvozovny
		{
			get { return GetMemberValue<string>("ExterniIdProvozovny", ref _ExterniIdProvozovny); }
			set { SetMemberValue<string>("ExterniIdProvozovny", value, ref _ExterniIdProvozovny); }
		}
		private string _ExterniIdProvozovny;
		/// <summary>
		/// True when at least one of LocationCode, Ulice, Obec or Adresat1 holds non-whitespace
		/// text; PSC, Adresat2 and the house numbers are not considered, so an address with only a
		/// postcode counts as empty.
		/// </summary>
		[NonPersistent]
		public bool JeNePrazdnaAdresa
		{
			get
			{
				return !string.IsNullOrWhiteSpace(LocationCode) || !string.IsNullOrWhiteSpace(Ulice) || !string.IsNullOrWhiteSpace(Obec) || !string.IsNullOrWhiteSpace(Adresat1);
			}
		}
		/// <summary>
		///  Oslovení - formát např. pro tisk "Vážený pane ..."
		/// </summary>
		[AXBindable("Oslovení")]
		[Torravio.Framework.AuditTrail]public string Osloveni
		{
			get { return GetMemberValue<string>("Osloveni", ref _Osloveni); }
			set { SetMemberValue<string>("Osloveni", value, ref _Osloveni); }
		}
		private string _Osloveni;
		/// <summary>
		/// CelaAdresa is computed rather than stored, so after the base handling a change to any
		/// property whose name is one of the four listed strings raises a change notification for
		/// CelaAdresa to refresh its bindings.
		/// </summary>
		protected override void OnChanged(string propertyName, object oldValue, object newValue)
		{
			base.OnChanged(propertyName, oldValue, newValue);
			if (propertyName != null && propertyName.IsAnyOf("Ulice", "Obec", "Zeme", "Psc"))
				TriggerPropertyChanged("CelaAdresa");
		}
		/// <summary>
		///  Adresát 1
		/// </summary>
		[AXBindable("Adresát 1")]
		[Size(512)]
		[Torravio.Framework.AuditTrail]public string Adresat1
		{
			get { return GetMemberValue<string>("Adresat1", ref _Adresat1); }
			set { SetMemberValue<string>("Adresat1", value, ref _Adresat1); }
		}
		private string _Adresat1;
		/// <summary>
		/// Fills coordinates for stored addresses whose Latitude is exactly 0 and whose PSC is set,
		/// using PostovniAdresaRules.gpsdata keyed by postcode; Item1 goes to Latitude and Item2 to
		/// Longitude, and each matched address is saved on its own, while postcodes missing from
		/// the table leave the address unchanged.
		/// </summary>
		[GodFunction]
		public static void RychleZaChvilkuTuJsou()
		{
			using (var s = SupervisorCore.GetSession())
			{
				var ss = s.Query<PostovniAdresa>().Where(x => x.Latitude == 0 && x.PSC != null);
				foreach (var adr in ss)
				{
					// Normalises the key the same way the PSC setter does, so "110 00" is looked
					// up as "11000".
					string psc = adr.PSC.Replace(" ", "").Trim();
					if (PostovniAdresaRules.gpsdata.TryGetValue(psc, out var sou))
					{
						adr.Latitude = sou.Item1;
						adr.Longitude = sou.Item2;
						adr.Save();
					}
				}
			}
		}
		/// <summary>
		/// A Latitude of exactly 0 is what RychleZaChvilkuTuJsou treats as not yet filled.
		/// </summary>
		[AXBindable("Latitude")]
		[Torravio.Framework.AuditTrail]public double Latitude
		{
			get { return GetMemberValue<double>("Latitude", ref _Latitude); }
			set { SetMemberValue<double>("Latitude", value, ref _Latitude); }
		}
		private double _Latitude;
		[AXBindable("Longitude")]
		[Torravio.Framework.AuditTrail]public double Longitude
		{
			get { return GetMemberValue<double>("Longitude", ref _Longitude); }
			set { SetMemberValue<double>("Longitude", value, ref _Longitude); }
		}
		private double _Longitude;
		/// <summary>
		///  Kod polohy dle NielsenIQ a podobných organizací.
		/// </summary>
		[AXBindable("Poloha kód")]
		[Torravio.Framework.AuditTrail]public string LocationCode
		{
			get { return GetMemberValue<string>("LocationCode", ref _LocationCode); }
			set { SetMemberValue<string>("LocationCode", value, ref _LocationCode); }
		}
		private string _LocationCode;
		/// <summary>
		///  URL na aktuální detail poloha dle NielsenIQ a podobných organizací.
		/// </summary>
		[AXBindable("Poloha Url")]
		[Torravio.Framework.AuditTrail]public string LocationUrl
		{
			get { return GetMemberValue<string>("LocationUrl", ref _LocationUrl); }
			set { SetMemberValue<string>("LocationUrl", value, ref _LocationUrl); }
		}
		private string _LocationUrl;
		/// <summary>
		///  Název polohy dle NielsenIQ a podobných organizací.
		/// </summary>
		[AXBindable("Poloha název")]
		[Torravio.Framework.AuditTrail]public string LocationName
		{
			get { return GetMemberValue<string>("LocationName", ref _LocationName); }
			set { SetMemberValue<string>("LocationName", value, ref _LocationName); }
		}
		private string _LocationName;
		/// <summary>
		///  E-mailová adresa pro účely zasílání dokumentů a podobně.
		/// </summary>
		[AXBindable("E-mail")]
		[Torravio.Framework.AuditTrail]public string Email
		{
			get { return GetMemberValue<string>("Email", ref _Email); }
			set { SetMemberValue<string>("Email", value, ref _Email); }
		}
		private string _Email;
		/// <summary>
		///  Telefonní číslo pro účely zasílání dokumentů a podobně.
		/// </summary>
		[AXBindable("Telefon")]
		[Torravio.Framework.AuditTrail]public string Telefon
		{
			get { return GetMemberValue<string>("Telefon", ref _Telefon); }
			set { SetMemberValue<string>("Telefon", value, ref _Telefon); }
		}
		private string _Telefon;
		/// <summary>
		///  Celý zápis adresy pro tisknutí.
		/// </summary>
		[AXBindable("Celá adresa")]
		[PersistentAlias("Concat(iif(IsNullOrEmpty(Adresat1),'',Concat(Adresat1,', ')), iif(IsNullOrEmpty(Adresat2),'',Concat(Adresat2, ', ')), ThisString, iif(IsNull(Zeme),'',Concat(', ', Zeme.Nazev)))")]
		public string CelaAdresa
		{
			// Evaluated from the PersistentAlias expression: Adresat1 and Adresat2 each followed
			// by ", " when not empty, then ThisString, then ", " and the country name when Zeme is
			// set; e.g. Adresat1 "Firma" with no Adresat2 and no country gives "Firma, " followed
			// by ThisString.
			get { return AXEvaluateAlias<string>("CelaAdresa", true); }
		}
		/// <summary>
		///  Další adresát
		/// </summary>
		[AXBindable("Adresát 2")]
		[Torravio.Framework.AuditTrail]public string Adresat2
		{
			get { return GetMemberValue<string>("Adresat2", ref _Adresat2); }
			set { SetMemberValue<string>("Adresat2", value, ref _Adresat2); }
		}
		private string _Adresat2;
		/// <summary>
		///  Název ulice.
		/// </summary>
		[AXBindable("Ulice")]
		[Torravio.Framework.AuditTrail]public string Ulice
		{
			get { return GetMemberValue<string>("Ulice", ref _Ulice); }
			set { SetMemberValue<string>("Ulice", value, ref _Ulice); }
		}
		private string _Ulice;
		[AXBindable("Číslo popisné")]
		[Torravio.Framework.AuditTrail]public string CisloPopisne
		{
			get { return GetMemberValue<string>("CisloPopisne", ref _CisloPopisne); }
			set { SetMemberValue<string>("CisloPopisne", value, ref _CisloPopisne); }
		}
		private string _CisloPopisne;
		[AXBindable("Číslo orientační")]
		[Torravio.Framework.AuditTrail]public string CisloOrientacni
		{
			get { return GetMemberValue<string>("CisloOrientacni", ref _CisloOrientacni); }
			set { SetMemberValue<string>("CisloOrientacni", value, ref _CisloOrientacni); }
		}
		private string _CisloOrientacni;
		/// <summary>
		/// Splits on spaces, dropping empty pieces, and fills the ref outputs only for one- or
		/// two-word input: "Dlouhá 12" gives ulice "Dlouhá" and cislo "12", "12" sets only cislo,
		/// "Dlouhá" sets only ulice; null, blank or three-word input such as "Náměstí Svobody 138"
		/// leaves both outputs as the caller passed them.
		/// </summary>
		public static void RozdelUliciCislo(string uliceCislo, ref string ulice, ref string cislo)
		{
			var pole = uliceCislo?.Trim().Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);
			if (pole != null && pole.Length == 2)
			{
				ulice = pole[0].ToString();
				cislo = pole[1].ToString();
			}
			else if (pole != null && pole.Length == 1)
			{
				if (char.IsDigit(pole[0], 0))
				{
					cislo = pole[0].ToString();
				}
				else
				{
					ulice = pole[0].ToString();
				}
			}
		}
		/// <summary>
		/// Returns every space-separated word except the last, rejoined with single spaces, e.g.
		/// "Náměstí Svobody 138" gives "Náměstí Svobody"; null or a single word gives an empty
		/// string, and the last word is dropped whether or not it is a number.
		/// </summary>
		public static string UrciUlici(string adresa)
		{
			string urcenaUlice = string.Empty;
			var stary = adresa?.Split(' ');
			if (stary != null && stary.Count() > 1)
			{
				for (int i = 0; i < stary.Count() - 1; i++)
				{
					urcenaUlice += stary[i];
					if (i != stary.Count() - 2)
						urcenaUlice += " ";
				}
			}
			return urcenaUlice;
		}
		
		/// <summary>
		/// Uses Ulice as the pure street name when either separate number field is filled;
		/// otherwise Ulice is taken to contain the number too and the street part from ParseAddress
		/// is returned, e.g. "Dlouhá 2338/1" gives "Dlouhá".
		/// </summary>
		public static string UrciUlici(PostovniAdresa adresa)
		{
			if (adresa == null)
				return string.Empty;

			if (!string.IsNullOrWhiteSpace(adresa.CisloPopisne) || !string.IsNullOrWhiteSpace(adresa.CisloOrientacni))
				return adresa.Ulice?.Trim() ?? string.Empty;
			
			var parsed = ParseAddress(adresa.Ulice);
			if (parsed != null)
				return parsed[0] ?? string.Empty;

			return adresa.Ulice?.Trim() ?? string.Empty;
		}
		
		/// <summary>
		/// Makes the same branch choice as UrciUlici(PostovniAdresa): stored numbers win, otherwise
		/// the numbers parsed from Ulice are combined, e.g. Ulice "Dlouhá 2338/1" with no stored
		/// numbers gives "2338/1"; an empty string when nothing is found.
		/// </summary>
		public static string UrciCisloDomu(PostovniAdresa adresa)
		{
			if (adresa == null)
				return string.Empty;

			if (!string.IsNullOrWhiteSpace(adresa.CisloPopisne) || !string.IsNullOrWhiteSpace(adresa.CisloOrientacni))
				return SestavCisloDomu(adresa.CisloPopisne, adresa.CisloOrientacni);
			
			var parsed = ParseAddress(adresa.Ulice);
			if (parsed == null)
				return string.Empty;

			return SestavCisloDomu(parsed[1], parsed[2]);
		}
		
		/// <summary>
		/// Joins the two results with one space and leaves out blank parts, so no stray space
		/// appears when either is missing.
		/// </summary>
		public static string UrciUliciACislo(PostovniAdresa adresa)
		{
			var ulice = UrciUlici(adresa);
			var cisloUlice = UrciCisloDomu(adresa);

			return string.Join(" ", new[] { ulice, cisloUlice }.Where(x => !string.IsNullOrWhiteSpace(x)));
		}
		
		/// <summary>
		/// Same rules as the PostovniAdresa overload but on raw values: "Dlouhá", "138", "12" gives
		/// "Dlouhá 138/12"; with both numbers blank, "Dlouhá 138" is parsed and rebuilt, and null
		/// or blank input comes back as an empty string.
		/// </summary>
		public static string UrciUliciACislo(string ulice, string cisloPopisne, string cisloOrientacni)
		{
			if (!string.IsNullOrWhiteSpace(cisloPopisne) || !string.IsNullOrWhiteSpace(cisloOrientacni))
				return string.Join(" ", new[] { ulice?.Trim(), SestavCisloDomu(cisloPopisne, cisloOrientacni) }.Where(x => !string.IsNullOrWhiteSpace(x)));
			
			var parsed = ParseAddress(ulice);
			if (parsed == null)
				return ulice?.Trim() ?? string.Empty;
			
			return string.Join(" ", new[] { parsed[0], SestavCisloDomu(parsed[1], parsed[2]) }.Where(x => !string.IsNullOrWhiteSpace(x)));
		}
		
		/// <summary>
		/// Trims both parts and joins them as "popisne/orientacni" when both are present, e.g.
		/// "138" and " 12" give "138/12"; otherwise it returns whichever one is present, or an
		/// empty string.
		/// </summary>
		private static string SestavCisloDomu(string cisloPopisne, string cisloOrientacni)
		{
			cisloPopisne = cisloPopisne?.Trim();
			cisloOrientacni = cisloOrientacni?.Trim();

			if (!string.IsNullOrWhiteSpace(cisloPopisne) && !string.IsNullOrWhiteSpace(cisloOrientacni))
				return $"{cisloPopisne}/{cisloOrientacni}";
			
			if (!string.IsNullOrWhiteSpace(cisloPopisne))
				return cisloPopisne;
			
			if (!string.IsNullOrWhiteSpace(cisloOrientacni))
				return cisloOrientacni;

			return string.Empty;
		}


		/// <summary>
		/// Parses a Czech address string into Street, HouseNumber, and OrientationNumber.
		/// </summary>
		/// <param name="address">Full address string, e.g. "Náměstí Svobody 138"</param>
		/// <returns>Array with (street, houseNumber, orientationNumber). Returns null on invalid input.</returns>
		public static string[] ParseAddress(string address)
		{
			// Null, and input with no words after splitting, both give null; any other input gives
			// a three-element array whose number slots may be null.
			if (address == null) return null;

			// divné adresy tady ne, aby se nemusely řešit v ostatních metodách
			address = address.Replace(",", " ");
			// Spaces around the slash are removed so that "2338 / 1" becomes the single token
			// "2338/1" before splitting.
			address = address.Replace(" /", "/");
			address = address.Replace("/ ", "/");

			var parts = address.Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries).ToList();
			if (parts == null || parts.Count == 0) return null;

			// Detect combined form like "2338/1"
			string combined = parts.LastOrDefault(x => x.Contains("/"));
			// The last token with a slash supplies both numbers: "Dlouhá 2338/1" gives ["Dlouhá",
			// "2338", "1"], and a token like "2338/" leaves the orientation number null; all other
			// tokens, digits included, become the street.
			if (combined != null)
			{
				var numberParts = combined.Split(new[] { '/' }, StringSplitOptions.RemoveEmptyEntries);
				string houseNumber = numberParts.Length > 0 ? numberParts[0] : null;
				string orientationNumber = numberParts.Length > 1 ? numberParts[1] : null;

				parts.Remove(combined);
				string street = string.Join(" ", parts);
				return new[] { street?.Trim(), houseNumber?.Trim(), orientationNumber?.Trim() };
			}

			// Extract individual numbers
			string number = parts.LastOrDefault(x => System.Text.RegularExpressions.Regex.IsMatch(x, @"\d"));
			// Without a slash, the last token containing any digit becomes the house number and
			// the rest becomes the street: "Náměstí Svobody 138" gives ["Náměstí Svobody", "138",
			// null], and "12a" counts as a number because one digit is enough.
			if (number != null)
			{
				string houseNumber = number;
				parts.Remove(number);
				string street = string.Join(" ", parts);
				return new[] { street?.Trim(), houseNumber?.Trim(), null };
			}

			// If nothing found, return whole as street
			return new[] { address.Trim(), null, null };
		}

		/// <summary>
		/// Diagnostic dump: for every stored address it writes one console line with Ulice (or
		/// "null"), then the ParseAddress parts, the RozdelUliciCislo outputs and the
		/// UrciUlici(string) result, separated by semicolons, so the splitting approaches can be
		/// compared.
		/// </summary>
		public static void TestAdresy()
		{
			using (var s = SupervisorCore.GetSession())
			{
				var ss = s.Query<PostovniAdresa>();
				foreach (var adr in ss)
				{
					var defaultParse = ParseAddress(adr.Ulice);

					string rozdelenaUlice = null;
					string rozdeleneCislo = null;
					RozdelUliciCislo(adr.Ulice, ref rozdelenaUlice, ref rozdeleneCislo);

					Console.WriteLine($"{(adr.Ulice ?? "null")} ; Tomik -> {(defaultParse?[0] ?? " ")} ; {(defaultParse?[1] ?? " ")} ; {(defaultParse?[2] ?? " ")} ; Pavel -> {rozdelenaUlice} ; {rozdeleneCislo} ; karel -> {UrciUlici(adr.Ulice)}");
				}
			}
		}
		
		/// <summary>
		/// Poštovní směrovací <a href="https://cs.wikipedia.org/wiki/Po%C5%A1tovn%C3%AD_sm%C4%9Brovac%C3%AD_%C4%8D%C3%ADslo">číslo</a>
		/// </summary>
		[AXBindable("Psč")]
		[Torravio.Framework.AuditTrail]public string PSC
		{
			get { return GetMemberValue<string>("PSC", ref _PSC); }
			// Spaces are stripped before storing, so "110 00" is saved as "11000"; null is stored
			// as null.
			set
			{
				if (value != null)
					value = value.Replace(" ", "");
				SetMemberValue<string>("PSC", value, ref _PSC);
			}
		}
		private string _PSC;
		/// <summary>
		///  Název města / obce
		/// </summary>
		[AXBindable("Obec")]
		[Torravio.Framework.AuditTrail]public string Obec
		{
			get { return GetMemberValue<string>("Obec", ref _Obec); }
			set { SetMemberValue<string>("Obec", value, ref _Obec); }
		}
		private string _Obec;
		[AXBindable("Kraj")]
		[Torravio.Framework.AuditTrail]public Kraj Kraj
		{
			get { return GetMemberValue<Kraj>("Kraj", ref _Kraj); }
			set { SetMemberValue<Kraj>("Kraj", value, ref _Kraj); }
		}
		private Kraj _Kraj;
		[AXBindable("Okres")]
		[Torravio.Framework.AuditTrail]public Okres Okres
		{
			get { return GetMemberValue<Okres>("Okres", ref _Okres); }
			set { SetMemberValue<Okres>("Okres", value, ref _Okres); }
		}
		private Okres _Okres;
		[AXBindable("Země")]
		[Torravio.Framework.AuditTrail]public Zeme Zeme
		{
			get { return GetMemberValue<Zeme>("Zeme", ref _Zeme); }
			set { SetMemberValue<Zeme>("Zeme", value, ref _Zeme); }
		}
		private Zeme _Zeme;
		/// <summary>
		///  Název pošty
		/// </summary>
		[AXBindable("Pošta")]
		[Torravio.Framework.AuditTrail]public PSC Posta
		{
			get { return GetMemberValue<PSC>("Posta", ref _Posta); }
			set { SetMemberValue<PSC>("Posta", value, ref _Posta); }
		}
		private PSC _Posta;
		/// <summary>
		///  Kód Základní územní jednotky místa (identifikátor místa u tak zvaný kód ZÚJ)
		/// </summary>
		[AXBindable("ZÚJ")]
		[Torravio.Framework.AuditTrail]public string ZUJ
		{
			get { return GetMemberValue<string>("ZUJ", ref _ZUJ); }
			set { SetMemberValue<string>("ZUJ", value, ref _ZUJ); }
		}
		private string _ZUJ;

		/// <summary>
		/// Formats "Ulice, PSC Obec": Ulice "Dlouhá 12", PSC "11000" and Obec "Praha" give "Dlouhá
		/// 12, 11000 Praha". The comma is left out when Ulice is blank or when both PSC and Obec
		/// are blank, and with zobrazitZemi the country's Kod is appended after ", " when Zeme is
		/// set.
		/// </summary>
		public string ToStringHelper(bool zobrazitZemi = true)
		{
			string toRet = string.Format("{0}{3}{1} {2}", Ulice, PSC, Obec, string.IsNullOrWhiteSpace(Ulice) || (string.IsNullOrWhiteSpace(PSC) && string.IsNullOrWhiteSpace(Obec)) ? "" : ", ");
			if (zobrazitZemi && Zeme != null)
			{
				toRet = string.Format("{0}, {1}", toRet, Zeme.Kod);
			}
			return toRet;
		}
		/// <summary>
		/// The short description leaves the country out.
		/// </summary>
		public override string DejKratkyPopis()
		{
			return ToStringHelper(false);
		}
		/// <summary>
		/// Not persisted: holds the free text that NactiStandartizovanouAdresu sends for lookup,
		/// and NactiAdresuAres overwrites it with ToStringHelper(false) after filling the fields.
		/// </summary>
		[AXBindable("Adresa textem")]
		[NonPersistent]
		public string Adresa_textem
		{
			get { return GetMemberValue<string>("Adresa_textem", ref _Adresa_textem); }
			set { SetMemberValue<string>("Adresa_textem", value, ref _Adresa_textem); }
		}
		private string _Adresa_textem;
		/// <summary>
		/// Looks up Adresa_textem with NactiAdresy and applies only the first result through
		/// NactiAdresuAres; when nothing comes back, the fields stay unchanged.
		/// </summary>
		public void NactiStandartizovanouAdresu()
		{
			var adr = NactiAdresy(Adresa_textem).FirstOrDefault();
			if (adr != null)
			{
				NactiAdresuAres(adr);
			}
		}
		/// <summary>
		/// Copies a looked-up address into this record, with NedelejValidace set on
		/// PostovniAdresaRules around the field assignments and cleared at the end; a null argument
		/// changes nothing but that flag.
		/// </summary>
		public void NactiAdresuAres(AresAdresa aa)
		{
			if (DataRules is PostovniAdresaRules r)
				r.NedelejValidace = true;
			// Aktualizce adresy pokud existuje.
			if (aa != null)
			{
				string cislo = null;
				// House number is "CP/CO" when both are filled and neither is "0"; otherwise it is
				// the one that is filled and not "0", with CO taking precedence, e.g. CP "138" and
				// CO "0" give "138", and it stays null when neither qualifies.
				if (string.IsNullOrWhiteSpace(aa.CP) || string.IsNullOrWhiteSpace(aa.CO) || aa.CP == "0" || aa.CO == "0")
				{
					if (!string.IsNullOrWhiteSpace(aa.CP) && aa.CP != "0") cislo = aa.CP;
					if (!string.IsNullOrWhiteSpace(aa.CO) && aa.CO != "0") cislo = aa.CO;
				}
				else
				{
					cislo = $"{aa.CP}/{aa.CO}";
				}

				// Street falls back to the part of the municipality when the record has no street
				// name, and the number is appended after a space; if both are blank, Ulice gets
				// that blank value.
				string ulice = aa.Ulice;
				if (string.IsNullOrWhiteSpace(ulice))
					ulice = aa.CastObce;
				if (!string.IsNullOrWhiteSpace(ulice))
					ulice = $"{ulice} {cislo}";
				this.Ulice = ulice;
				string obec = aa.Obec;
				// The part of the municipality is appended only when the name does not already
				// contain it: Obec "Praha" with CastObce "Smíchov" becomes "Praha - Smíchov".
				if (!string.IsNullOrWhiteSpace(obec) && !string.IsNullOrWhiteSpace(aa.CastObce) && !obec.Contains(aa.CastObce))
				{
					obec += " - " + aa.CastObce;
				}
				this.Obec = obec;
				// PSC goes through its setter, which strips spaces, before the Posta query reads
				// this.PSC; that query matches on the unmodified aa.Obec, not on the combined name
				// stored above.
				this.PSC = aa.Psc;
				// Defaults the country to the first Zeme flagged JeTuzemsko; it is replaced below
				// when the record carries a country code.
				this.Zeme = Session.Query<Zeme>().FirstOrDefault(x => x.JeTuzemsko);
				this.Posta = Session.Query<PSC>().FirstOrDefault(x => x.Psc == this.PSC && x.Obec == aa.Obec);
				// ZUJ is copied only when a matching PSC record exists; otherwise the previous
				// value stays.
				if (Posta != null)
					this.ZUJ = Posta.ZUJ;
				Adresa_textem = ToStringHelper(false);

				// When aa.Zeme is set but no Zeme has that Kod, Zeme ends up null.
				if (aa.Zeme != null)
				{
					Zeme = Session.Query<Zeme>().FirstOrDefault(x => x.Kod == aa.Zeme);
				}
			}
			if (DataRules is PostovniAdresaRules r1)
				r1.NedelejValidace = false;
		}
		/// <summary>
		/// True when Obec and Ulice are both null, empty or whitespace; concatenating them lets one
		/// check cover both, since a null string concatenates as empty.
		/// </summary>
		internal bool JePrazdna()
		{
			return string.IsNullOrWhiteSpace(Obec + Ulice);
		}
	}
	
	/// <summary>
	/// Adds ThisString to the full-text properties by returning its name from IsFulltext, and
	/// passes every other property name to the base implementation.
	/// </summary>
	[Torravio.Framework.AXProxy(typeof(PostovniAdresa))]
	public class PostovniAdresaMetaData : KontaktBaseMetaData<PostovniAdresa>
	{
		public override string IsFulltext(string propertyName)
		{
			if (propertyName == nameof(PostovniAdresa.ThisString))
				return propertyName;
			return base.IsFulltext(propertyName);
		}
	}
}
