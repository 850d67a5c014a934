/*
 * Collects lines of text, translating each format string before filling in its arguments.
 */
using System.Text;
using Torravio.Framework;

namespace Alvilia.Aplikace;

public class StringBuilderWithTranslation
{
	public void AddBlankLine() => _stringBuilder.AppendLine();

	public void AppendLine(string format, params object[] args)
	{
		try
		{
			_stringBuilder.AppendLine(string.Format(format.Translate(), args));
		}
		catch
		{
			// Any failure in translation or formatting falls back to the raw untranslated format,
			// with the arguments left out.
			_stringBuilder.AppendLine(format);
		}
	}

    public override string ToString() => _stringBuilder.ToString();

    private StringBuilder _stringBuilder = new StringBuilder();
}
