/*
 * Turns an order PDF into product requests on an order, and converts spreadsheet cells to typed
 * values. NactiRadkyObjednavky joins the text of all pages and finds order lines with one regular
 * expression. It keeps the lines numbered in tens, takes each unit price through
 * ExtractJednotkovaCena, then adds one PozadavekNaProdukt per line to the order. Each request is
 * linked to a product found by code in the order's session. GetCellValue stands apart and reads a
 * DevExpress spreadsheet cell as the requested type.
 */
using DevExpress.Spreadsheet;
using DevExpress.Xpo;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Text.RegularExpressions;
using UglyToad.PdfPig;

namespace Alvilia.Aplikace
{
	public class BLSpolecne
	{
		public class ObjednavkaRadek
		{
			public int CisloRadku;
			public string KodMaterialu;
			public decimal Mnozstvi;
			public decimal JednotkovaCena;
			/// <summary>
			/// Computed on every read, e.g. quantity 3 at unit price 12.50 gives 37.50.
			/// </summary>
			public decimal Castka => Mnozstvi * JednotkovaCena;
		}

		public static void NactiRadkyObjednavky(ObjednavkaDosla obj, string pdfSoubor)
		{
			string cesta = pdfSoubor;
			// The fields must follow each other with no separators: a 2–4 digit line number, five
			// digits plus a hyphen and more digits, a dd.mm.yyyy date, a 1–3 digit quantity,
			// letters for the unit, then at least ten digits, dots and commas.
			Regex regex = new Regex("(?<cislo>\\d{2,4})(?<kod>\\d{5}-\\d{1,})(?<datum>\\d{2}\\.\\d{2}\\.\\d{4})(?<mnozstvi>\\d{1,3})(?<jednotka>[a-zA-Z]+)(?<slepenec>[\\d\\.,]{10,})", RegexOptions.Compiled);
			string pdfText = "";
			using (PdfDocument pdf = PdfDocument.Open(cesta))
			{
				foreach (UglyToad.PdfPig.Content.Page page in pdf.GetPages())
				{
					pdfText += page.Text;
					pdfText += "\n";
				}
			}
			List<ObjednavkaRadek> list = new List<ObjednavkaRadek>();
			foreach (Match item in regex.Matches(pdfText))
			{
				// Only line numbers divisible by ten are kept: 10 and 150 pass, 15 is dropped.
				if (int.TryParse(item.Groups["cislo"].Value, out var result) && result % 10 == 0)
				{
					decimal jednotkovaCena = ExtractJednotkovaCena(item.Groups["slepenec"].Value);
					ObjednavkaRadek objednavkaRadek = new ObjednavkaRadek
					{
						CisloRadku = result,
						KodMaterialu = item.Groups["kod"].Value,
						Mnozstvi = decimal.Parse(item.Groups["mnozstvi"].Value, CultureInfo.InvariantCulture),
						JednotkovaCena = jednotkovaCena
					};
					Console.WriteLine($"{objednavkaRadek.CisloRadku} | {objednavkaRadek.KodMaterialu} | {objednavkaRadek.Mnozstvi} | {objednavkaRadek.JednotkovaCena} | {objednavkaRadek.Castka}");
					list.Add(objednavkaRadek);
				}
			}
			foreach (ObjednavkaRadek item2 in list)
			{
				// Every kept line is added to the order even when no product matches; in that case
				// Poznamka names the missing code. Nothing is saved here.
				PozadavekNaProdukt ent = new PozadavekNaProdukt(obj.Session);
				obj.PozadavkyNaProdukt.Add(ent);
				Produkt produkt = new XPQuery<Produkt>(obj.Session).Where((Produkt x) => x.Kod == item2.KodMaterialu).FirstOrDefault();
				if (produkt != null)
				{
					ent.Produkt = produkt;
				}
				else
				{
					ent.Poznamka = $"Požadováný produkt {item2.KodMaterialu} nenalezen";
				}
				ent.Mnozstvi = Convert.ToDouble(item2.Mnozstvi);
			}
		}

		private static decimal ExtractJednotkovaCena(string slepenec)
		{
			slepenec = slepenec.Replace(".", "");
			// Dots are removed first, so only a comma can separate decimals: "1.234,5012,00"
			// becomes "1234,5012,00", whose first match "1234,50" parses as 1234.50.
			Match match = Regex.Match(slepenec, "\\d{1,5}[.,]\\d{2}");
			if (!match.Success)
			{
				return 0m;
			}
			if (decimal.TryParse(match.Value.Replace(".", "").Replace(",", "."), NumberStyles.Any, CultureInfo.InvariantCulture, out decimal result))
			{
				return Math.Round(result, 2);
			}
			return 0m;
		}

		/// <summary>
		/// The cell's value as T. An empty cell gives default(T); text is taken as it stands and, for
		/// dates and numbers, parsed with the current culture; date and number cells give their value.
		/// </summary>
		public static T GetCellValue<T>(CellValue value)
		{
			if (value == null || value.IsEmpty)
			{
				return default(T);
			}
			// Unwrapping Nullable lets int? be handled the same way as int.
			Type typ = Nullable.GetUnderlyingType(typeof(T)) ?? typeof(T);
			if (typ == typeof(string))
			{
				return (T)(object)value.ToString();
			}
			if (value.IsText)
			{
				if (typ == typeof(DateTime))
				{
					return (T)(object)DateTime.Parse(value.TextValue, CultureInfo.CurrentCulture);
				}
				return (T)Convert.ChangeType(value.TextValue, typ, CultureInfo.CurrentCulture);
			}
			if (typ == typeof(DateTime))
			{
				return (T)(object)value.DateTimeValue;
			}
			// Boolean cells pass BooleanValue and other cells pass NumericValue, converted with
			// the invariant culture.
			return (T)Convert.ChangeType(value.IsBoolean ? (object)value.BooleanValue : value.NumericValue, typ, CultureInfo.InvariantCulture);
		}

		private static string FormatCZ(decimal number)
		{
			return number.ToString("0.00").Replace(".", ",");
		}
	}
}
