/*
 * Links one product to one category by their oids.
 */
namespace Torravio.Model
{
    public class Axb2bProductInCategory : Axb2bBase
    {
        public int ProductOid { get; set; }
        public int CategoryOid { get; set; }
    }
}
