/*
 * A currency entry that adds no members to its Axb2bCodeName base.
 */
namespace Torravio.Model
{
    public class Axb2bCurrency : Axb2bCodeName
    {
        
    }
}
