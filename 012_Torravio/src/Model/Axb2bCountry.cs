/*
 * Country entity that adds nothing to the inherited Oid, Code and Name.
 */
namespace Torravio.Model
{
    public class Axb2bCountry : Axb2bCodeName
    {
    }
}
