/*
 * Holds two public string fields, Kod and Mesto, with no behavior.
 */
namespace Alvilia.Aplikace
{
    public class MVP
    {
        public string Kod;
        public string Mesto;
    }
}
