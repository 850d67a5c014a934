/*
 * Binds a JSON account statement through Newtonsoft.Json: AccountStatementDto wraps
 * AccountStatement, which holds the account Info and a TransactionList. Each transaction arrives
 * as a set of columnN objects carrying a value, name and id, stored untyped in Column. The
 * JsonIgnore properties beside them turn those raw values into typed or string results when read,
 * and the serializer skips them.
 */
using Newtonsoft.Json;

namespace Alvilia.Aplikace.FioSchema
{
	public class AccountStatementDto
	{
		[JsonProperty("accountStatement")]
		public AccountStatement AccountStatement { get; set; }
	}

	public class AccountStatement
	{
		[JsonProperty("info")]
		public Info Info { get; set; }

		[JsonProperty("transactionList")]
		public TransactionList TransactionList { get; set; }
	}

	public class Info
	{
		[JsonProperty("accountId")]
		public string AccountId { get; set; }

		[JsonProperty("bankId")]
		public string BankId { get; set; }

		[JsonProperty("currency")]
		public string Currency { get; set; }

		[JsonProperty("iban")]
		public string Iban { get; set; }

		[JsonProperty("bic")]
		public string Bic { get; set; }

		[JsonProperty("openingBalance")]
		public decimal OpeningBalance { get; set; }

		[JsonProperty("closingBalance")]
		public decimal ClosingBalance { get; set; }

		[JsonProperty("dateStart")]
		public DateTime DateStart { get; set; }

		[JsonProperty("dateEnd")]
		public DateTime DateEnd { get; set; }

		/// <summary>
		/// Nullable, so a null or missing value stays null instead of becoming 0.
		/// </summary>
		[JsonProperty("yearList")]
		public int? YearList { get; set; }

		[JsonProperty("idList")]
		public int? IdList { get; set; }

		[JsonProperty("idFrom")]
		public string IdFrom { get; set; }

		[JsonProperty("idTo")]
		public string IdTo { get; set; }

		[JsonProperty("idLastDownload")]
		public string IdLastDownload { get; set; }

		[JsonProperty("Error")]
		public string Error { get; set; }
	}

	public class TransactionList
	{
		[JsonProperty("transaction")]
		public List<Transaction> Transactions { get; set; }
	}

	/// <summary>
	/// Column.Value keeps whatever Newtonsoft produced for the JSON value: a string, a long for an
	/// integer, a double for a fraction, or null. The accessors below read it on every call. Each
	/// ToString-based one returns null when the column or its value is missing, and the number's
	/// text when the value is numeric.
	/// </summary>
	public class Transaction
	{
		[JsonProperty("column22")]
		public Column? Column22 { get; set; }
		[JsonIgnore]
		public string? IdPohybu => Column22?.Value?.ToString();

		[JsonProperty("column0")]
		public Column? Column0 { get; set; } // Datum provedení
		/// <summary>
		/// Convert.ToDateTime gives DateTime.MinValue when the column is missing. A value
		/// Newtonsoft already read as a date is returned as is. A string is parsed with the current
		/// culture and throws FormatException if it does not parse.
		/// </summary>
		[JsonIgnore]
		public DateTime DatumPohybu => Convert.ToDateTime(Column0?.Value);

		[JsonProperty("column1")]
		public Column? Column1 { get; set; }  // Částka v měně účtu
		/// <summary>
		/// Newtonsoft reads JSON floats into object as double and integers as long, so the value
		/// is converted rather than unboxed; a missing column gives 0.
		/// </summary>
		[JsonIgnore]
		public decimal Objem => Convert.ToDecimal(Column1?.Value ?? 0d);

		[JsonProperty("column14")]
		public Column? Column14 { get; set; } // Měna účtu
		[JsonIgnore]
		public string? Mena => Column14?.Value?.ToString();

		[JsonProperty("column2")]
		public Column? Column2 { get; set; }  // Protiúčet
		[JsonIgnore]
		public string? Protiucet => Column2?.Value?.ToString();

		[JsonProperty("column10")]
		public Column? Column10 { get; set; } // Název protiúčtu
		[JsonIgnore]
		public string? NazevProtiuctu => Column10?.Value?.ToString();

		[JsonProperty("column3")]
		public Column? Column3 { get; set; }  // Kód banky
		[JsonIgnore]
		public string? KodBanky => Column3?.Value?.ToString();

		[JsonProperty("column12")]
		public Column? Column12 { get; set; } // Název banky
		[JsonIgnore]
		public string? NazevBanky => Column12?.Value?.ToString();

		[JsonProperty("column4")]
		public Column? Column4 { get; set; }  // KS (konstantní symbol)
		[JsonIgnore]
		public string? KS => Column4?.Value?.ToString();

		[JsonProperty("column5")]
		public Column? Column5 { get; set; }  // VS (variabilní symbol)
		[JsonIgnore]
		public string? VS => Column5?.Value?.ToString();

		[JsonProperty("column6")]
		public Column? Column6 { get; set; }  // SS (specifický symbol)
		[JsonIgnore]
		public string? SS => Column6?.Value?.ToString();

		[JsonProperty("column7")]
		public Column? Column7 { get; set; }  // UID (unikátní identifikátor)
		[JsonIgnore]
		public string? UID => Column7?.Value?.ToString();

		[JsonProperty("column16")]
		public Column? Column16 { get; set; } // Zpráva pro příjemce
		[JsonIgnore]
		public string? ZpravaProPrijemce => Column16?.Value?.ToString();

		[JsonProperty("column8")]
		public Column? Column8 { get; set; }  // Typ pohybu
		[JsonIgnore]
		public string? TypPohybu => Column8?.Value?.ToString();

		[JsonProperty("column9")]
		public Column? Column9 { get; set; }  // Provedl
		[JsonIgnore]
		public string? Provedl => Column9?.Value?.ToString();

		[JsonProperty("column18")]
		public Column? Column18 { get; set; } // Upřesnění
		[JsonIgnore]
		public string? Upresneni => Column18?.Value?.ToString();

		[JsonProperty("column25")]
		public Column? Column25 { get; set; } // Komentář
		[JsonIgnore]
		public string? Komentar => Column25?.Value?.ToString();

		[JsonProperty("column26")]
		public Column? Column26 { get; set; } // BIC
		[JsonIgnore]
		public string? BIC => Column26?.Value?.ToString();

		[JsonProperty("column17")]
		public Column? Column17 { get; set; } // ID pokynu
		/// <summary>
		/// The cast unboxes, so it succeeds only when Value holds a boxed long, which is what
		/// Newtonsoft makes of a JSON integer. A missing column or null value falls back to 0L.
		/// </summary>
		[JsonIgnore]
		public Int64 IdPokynu => (Int64)(Column17?.Value ?? 0L);

		[JsonProperty("column27")]
		public Column? Column27 { get; set; } // Reference plátce
		[JsonIgnore]
		public string? ReferencePlatce => Column27?.Value?.ToString();
	}

	/// <summary>
	/// One column of a transaction. Name and Id describe the column, and the accessors in
	/// Transaction read only Value.
	/// </summary>
	public class Column
	{
		[JsonProperty("value")]
		public object? Value { get; set; }

		[JsonProperty("name")]
		public string? Name { get; set; }

		[JsonProperty("id")]
		public string? Id { get; set; }
	}
}
