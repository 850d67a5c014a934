/*
 * Extends the base entity contract with a code and a name.
 */
namespace Torravio.WMS
{
    public interface IwmsCodeNameBaseClass : IwmsBaseClass
    {
        string Code { get; set; }

        string Name { get; set; }

    }
}
