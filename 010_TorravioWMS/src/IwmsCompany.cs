/*
 * Company subject contract adding an identification number and a VAT number.
 */
namespace Torravio.WMS
{
    public interface IwmsCompany : IwmsSubjekt
    {
        string IdentificationId { get; set; }  //ičo
        string VATId { get; set; }  //dič
    }
}
