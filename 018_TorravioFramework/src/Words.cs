/*
 * Shared static instances of six Czech command words and one adjective given in three forms; the
 * fields are static but not readonly, so they can be reassigned.
 */
namespace Torravio.Framework
{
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
}
