/*
 * Read-only view of one product element from a Tordevel catalog XML. The constructor indexes every
 * descendant element by local name, and every "parameter" element by its child "name". The
 * properties then read either plain elements or parameter values. Values that cannot be parsed are
 * written to the log under "import katalogu" and replaced by a default, so reading a property
 * never throws on bad data. Namespaces are ignored because matching uses local names only.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Xml.Linq;
using Torravio.Framework;

#nullable enable

namespace Alvilia.Aplikace
{
	internal sealed class TordevelProdukt
	{
		private const string LogZdroj = "import katalogu";

		private readonly ILookup<string, XElement> elementy;
		private readonly Dictionary<string, XElement> parametry;

		public TordevelProdukt(XElement xml)
		{
			this.Xml = xml ?? throw new ArgumentNullException(nameof(xml));
			// Descendants at any depth are indexed. Text therefore returns the first matching
			// element in document order, wherever it is nested.
			var vsechny = xml.Descendants().ToArray();
			this.elementy = vsechny.ToLookup(x => x.Name.LocalName, StringComparer.Ordinal);
			// Parameters without a "name" child are dropped. When a name repeats, the first
			// element wins, so duplicates never make the dictionary throw.
			this.parametry = vsechny
				.Where(x => x.Name.LocalName == "parameter")
				.Select(x => new { Klic = x.Elements().FirstOrDefault(y => y.Name.LocalName == "name")?.Value, Element = x })
				.Where(x => x.Klic != null)
				.GroupBy(x => x.Klic!, StringComparer.Ordinal)
				.ToDictionary(g => g.Key, g => g.First().Element, StringComparer.Ordinal);
		}

		public XElement Xml { get; }
		/// <summary>
		/// Read from the "id" attribute matched by local name, and null when the attribute is
		/// absent. It is used to identify the product in log messages.
		/// </summary>
		public string? Id => this.Xml.Attributes().FirstOrDefault(x => x.Name.LocalName == "id")?.Value;

		public string? Nazev => this.Text("name");
		public string? Ean => this.Text("EAN");
		public string? Popis => this.Text("description");
		public string? Popis2 => this.Text("description2");
		public string? Kod => this.Text("code");
		public string? Vyrobce => this.Text("producer");
		public string? SazbaDph => this.Text("sellingRateVAT");
		public decimal Cena
		{
			get
			{
				// A missing sellingPrice is logged and gives 0, the same result as an unparsable
				// one.
				string? raw = this.Text("sellingPrice");
				if (raw == null)
				{
					SupervisorCore.LogEvent(TordevelProdukt.LogZdroj, $"Produkt {this.Id}: chybí sellingPrice.");
					return 0m;
				}
				return this.NaDecimal(raw, "sellingPrice");
			}
		}

		public decimal CenaPoRegistraci => this.ParamDecimal("priceAfterRegistration", 0);
		public string? Url => this.ParamText("url");
		public string? IcDodavatele => this.ParamText("supplierIc");
		public string? NazevDodavatele => this.ParamText("supplier");
		public int DostupnostVeDnech => this.ParamInt("timeOfDelivery");
		public int MnozstviDodavatele => this.ParamInt("supplierCount");
		public bool Nedostupny => this.ParamBool("disableAfterSellout", false);
		public bool JePlatny => this.ParamBool("state", true);
		public string? SazbaDphPL => this.ParamText("sellingRateVatLanguagePL");
		public string? NazevPL => this.ParamText("titleShortLanguagePL");
		public string? SazbaDphSK => this.ParamText("sellingRateVatLanguageSVK");
		public string? NazevSK => this.ParamText("titleShortLanguageSVK");
		/// <summary>
		/// Holds every idCategory value found anywhere in the product, or an empty array when there
		/// are none.
		/// </summary>
		public string[] KodyKategorii => this.elementy["idCategory"].Select(x => x.Value).ToArray();

		/// <summary>
		/// Adresy obrázků označených atributem <c>default="true"</c>.
		/// </summary>
		public string[] VychoziObrazky => this.elementy["picture"]
			.Where(x => x.Attributes().Any(y => y.Name.LocalName == "default" && y.Value == "true"))
			.Select(x => x.Elements().FirstOrDefault(y => y.Name.LocalName == "filepath")?.Value)
			.Where(x => x != null)
			.ToArray()!;

		private string? Text(string jmeno)
		{
			return this.elementy[jmeno].FirstOrDefault()?.Value;
		}

		/// <summary>
		/// The preferred typed child is read first, then "textValue". For example, a parameter that
		/// holds only textValue "5" still yields "5" to ParamInt. An unknown parameter gives null.
		/// </summary>
		private string? ParamRaw(string par, string? preferovanyElement = null)
		{
			if (!this.parametry.TryGetValue(par, out var parametr))
			{
				return null;
			}
			string? hodnota = preferovanyElement != null
				? parametr.Elements().FirstOrDefault(x => x.Name.LocalName == preferovanyElement)?.Value
				: null;
			return hodnota ?? parametr.Elements().FirstOrDefault(x => x.Name.LocalName == "textValue")?.Value;
		}

		private string? ParamText(string par)
		{
			return this.ParamRaw(par, null);
		}

		private int ParamInt(string par, int defvalue = 0)
		{
			string? raw = this.ParamRaw(par, "integerValue");
			if (raw == null)
			{
				return defvalue;
			}
			// Integers are parsed with the current culture, unlike decimals, which use the
			// invariant culture.
			if (int.TryParse(raw, NumberStyles.Integer, CultureInfo.CurrentCulture, out var vysledek))
			{
				return vysledek;
			}
			SupervisorCore.LogEvent(TordevelProdukt.LogZdroj, $"Produkt {this.Id}: parametr {par} = {raw} není celé číslo.");
			return defvalue;
		}

		private decimal ParamDecimal(string par, decimal defvalue = 0)
		{
			string? raw = this.ParamRaw(par, null);
			return raw != null ? this.NaDecimal(raw, par, defvalue) : defvalue;
		}

		private bool ParamBool(string par, bool defvalue)
		{
			string? raw = this.ParamRaw(par, "booleanValue");
			if (raw == null)
			{
				return defvalue;
			}
			// Checks run in order, and a later match overrides an earlier one. The lower-cased
			// prefixes "enabled" and "disabled" are checked first, then a trimmed "0" or "1", then
			// bool.TryParse. So "Enabled" and " 1 " give true, and "False" gives false.
			var normalizovany = raw.ToLower();
			bool? hodnota = null;
			if (normalizovany.StartsWith("enabled"))
			{
				hodnota = true;
			}
			if (normalizovany.StartsWith("disabled"))
			{
				hodnota = false;
			}
			if (raw.Trim() == "0")
			{
				hodnota = false;
			}
			if (raw.Trim() == "1")
			{
				hodnota = true;
			}
			if (hodnota != null)
			{
				return (bool)hodnota;
			}
			if (bool.TryParse(raw, out var vysledek))
			{
				return vysledek;
			}
			SupervisorCore.LogEvent(TordevelProdukt.LogZdroj, $"Produkt {this.Id}: parametr {par} = {raw} není logická hodnota.");
			return defvalue;
		}

		private decimal NaDecimal(string raw, string jmeno, decimal defvalue = 0)
		{
			// NumberStyles.Any with the invariant culture accepts "." as the decimal point and ","
			// as a group separator, so "1,234.50" becomes 1234.50.
			if (decimal.TryParse(raw, NumberStyles.Any, CultureInfo.InvariantCulture, out var cislo))
			{
				return cislo;
			}
			SupervisorCore.LogEvent(TordevelProdukt.LogZdroj, $"Produkt {this.Id}: {jmeno} = {raw} není číslo.");
			return defvalue;
		}
	}
}
