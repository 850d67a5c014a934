/*
 * A unit entry that adds no members to its Axb2bCodeName base.
 */
namespace Torravio.Model
{
    public class Axb2bUnit : Axb2bCodeName
    {
    }
}
