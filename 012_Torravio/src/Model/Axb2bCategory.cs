/*
 * A category that can nest under a parent through a nullable parent oid.
 */
namespace Torravio.Model
{
    public class Axb2bCategory : Axb2bCodeName
    {
        public int? ParentCategoryOid { get; set; }
        public string ImageUrl { get; set; }
        public string IconCode { get; set; }

    }
}
