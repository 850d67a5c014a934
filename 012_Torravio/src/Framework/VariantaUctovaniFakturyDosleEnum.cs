/*
 * Which date a received invoice is posted by: the delivery date or the VAT claim date.
 */
namespace Torravio.Framework
{
    public enum VariantaUctovaniFakturyDosleEnum
    {
        Datum_dodání,
        Datum_uplatnění_DPH
    }
}
