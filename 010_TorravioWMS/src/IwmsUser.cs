/*
 * User entity carrying only a name beyond the base fields.
 */
namespace Torravio.WMS
{
    public interface IwmsUser : IwmsBaseClass
    {
        string Name { get; set; }
    }
}
