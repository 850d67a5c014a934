namespace Torravio.Framework;

/// <summary>
/// An adjective in its three gender forms (masculine, feminine, neuter), so a caption can agree with the
/// noun it qualifies; as a word it reads in the masculine form.
/// </summary>
public class Adjective : Word
{
    private readonly string[] forms;

    public Adjective(string muzsky, string zensky, string stredni) : base(muzsky)
    {
        forms = new[] { muzsky, zensky, stredni };
    }
}
