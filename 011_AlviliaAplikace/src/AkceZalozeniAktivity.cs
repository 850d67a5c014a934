/*
 * Declares an action type that adds no members to what AkceKarty provides.
 */
namespace Alvilia.Aplikace
{
    public class AkceZalozeniAktivity : AkceKarty
    {
    }
}
