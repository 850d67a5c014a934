/*
 * Three named values numbered 0 to 2. An unset field of this type reads as Bez_evidence (0).
 */
namespace Alvilia.Aplikace
{
    public enum DruhEETEnum
    {
        Bez_evidence = 0,
        Zkušební_provoz = 1,
        Ostrý_provoz = 2,
    }
}
