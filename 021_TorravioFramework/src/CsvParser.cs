using System.Collections.Generic;
using System.Linq;
using System.Text;

namespace Torravio.Framework;

/// <summary>
/// Splits CSV text into records of fields. Fields may be quoted; inside quotes a doubled quote is
/// one quote and delimiters and line breaks belong to the field. Records end at CRLF, LF or CR
/// outside quotes; an empty line gives no record. Written from its callers (bank statement and
/// breakdown imports).
/// </summary>
public class CsvParser
{
    public CsvParser(char delimiter, char quote = '"')
    {
        Delimiter = delimiter;
        Quote = quote;
    }

    public char Delimiter { get; }

    public char Quote { get; }

    /// <summary>
    /// The delimiter is the one of ';', ',', tab and '|' that occurs most often outside quotes in
    /// the first line; ';' when none occurs.
    /// </summary>
    public static CsvParser AutoDetect(string text)
    {
        var candidates = new[] { ';', ',', '\t', '|' };
        var counts = candidates.ToDictionary(x => x, x => 0);
        bool inQuotes = false;
        foreach (char c in text ?? "")
        {
            if (c == '"') inQuotes = !inQuotes;
            else if (!inQuotes && (c == '\r' || c == '\n')) break;
            else if (!inQuotes && counts.ContainsKey(c)) counts[c]++;
        }
        var best = counts.OrderByDescending(x => x.Value).First();
        return new CsvParser(best.Value > 0 ? best.Key : ';');
    }

    public IEnumerable<IReadOnlyList<string>> Parse(string text)
    {
        var record = new List<string>();
        var field = new StringBuilder();
        bool inQuotes = false;
        bool anything = false;
        text ??= "";
        for (int i = 0; i < text.Length; i++)
        {
            char c = text[i];
            if (inQuotes)
            {
                if (c == Quote)
                {
                    if (i + 1 < text.Length && text[i + 1] == Quote)
                    {
                        field.Append(Quote);
                        i++;
                    }
                    else
                    {
                        inQuotes = false;
                    }
                }
                else
                {
                    field.Append(c);
                }
                continue;
            }

            if (c == Quote)
            {
                inQuotes = true;
                anything = true;
            }
            else if (c == Delimiter)
            {
                record.Add(field.ToString());
                field.Clear();
                anything = true;
            }
            else if (c == '\r' || c == '\n')
            {
                if (c == '\r' && i + 1 < text.Length && text[i + 1] == '\n') i++;
                if (anything || field.Length > 0)
                {
                    record.Add(field.ToString());
                    yield return record;
                }
                record = new List<string>();
                field.Clear();
                anything = false;
            }
            else
            {
                field.Append(c);
                anything = true;
            }
        }
        if (anything || field.Length > 0)
        {
            record.Add(field.ToString());
            yield return record;
        }
    }
}
