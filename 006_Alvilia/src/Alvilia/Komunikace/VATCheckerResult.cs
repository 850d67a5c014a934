namespace Alvilia.Komunikace
{
   /// <summary>
   /// The answer of a VAT number check (VIES): the number checked, whether it is valid, and the
   /// registered name and address.
   /// </summary>
   public class VATCheckerResult
   {
      public string CountryCode { get; set; }
      public string VatNumber { get; set; }
      public bool Valid { get; set; }
      public string Name { get; set; }
      public string Address { get; set; }
   }
}
