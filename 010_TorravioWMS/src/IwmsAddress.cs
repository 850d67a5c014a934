/*
 * Address record contract: postal fields plus a contact name, phone and code, on top of the base
 * identity fields.
 */
namespace Torravio.WMS
{
    public interface IwmsAddress : IwmsBaseClass
    {
        string Street { get; set; }
        string City { get; set; }
        string ZipCode { get; set; }
        string Country { get; set; }
        string Name { get; set; }
        string Phone { get; set; }
        string Code { get; set; }

    }
}
