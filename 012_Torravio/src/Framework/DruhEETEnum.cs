/*
 * Three members, numbered 0 to 2 in declaration order, with Bez_evidence as 0.
 */
namespace Torravio.Framework
{
    public enum DruhEETEnum
    {
        Bez_evidence,
        Zkušební_provoz,
        Ostrý_provoz
    }
}
