/*
 * Business subject with a name and a single-text address.
 */
namespace Torravio.WMS
{
    public interface IwmsSubjekt : IwmsBaseClass
    {
        string Name { get; set; }
        string Address { get; set; }
    }
}
