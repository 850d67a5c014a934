/*
 * Holds fixed UI word texts as shared static Word instances whose ToString returns the stored
 * text. Novy is an Adjective built from three forms.
 */
namespace Torravio.Framework;

public class Word
{
    protected string _Word;

    public Word(string word)
    {
        _Word = word;
    }

    public override string ToString()
    {
        return _Word;
    }
}

public static class Words
{



    public static Word Otevrit = new Word("Otevřít");

    public static Word Opravit = new Word("Opravit");

    public static Word Zobrazit = new Word("Zobrazit");

    public static Adjective Novy = new Adjective("Nový", "Nová", "Nové");

    public static Word Vymazat = new Word("Vymazat");

    public static Word Tisknout = new Word("Tisknout");  

    public static Word Vyhledat = new Word("Vyhledat");

}
