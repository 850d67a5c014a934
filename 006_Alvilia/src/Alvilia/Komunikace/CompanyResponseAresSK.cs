namespace Alvilia.Komunikace
{
  /// <summary>
  /// The Slovak register's answer for one company (only the parts ARESSK reads).
  /// </summary>
  public class CompanyResponseAresSK
  {
    public BasicInformationSK basicInformation { get; set; }

    public class BasicInformationSK
    {
      public string name { get; set; }
      public IdentifierSK businessId { get; set; }
      public IdentifierSK taxNumber { get; set; }
      public AddressSK address { get; set; }
    }

    public class IdentifierSK
    {
      public string identifier { get; set; }
    }

    public class AddressSK
    {
      public LinesSK lines { get; set; }
      public ComponentsSK components { get; set; }
    }

    public class LinesSK
    {
      public string n0 { get; set; }
    }

    public class ComponentsSK
    {
      public string streetName { get; set; }
      public string buildingIdentificationNumber { get; set; }
      public string streetNumber { get; set; }
      public CountrySK country { get; set; }
    }

    public class CountrySK
    {
      public string alpha2Code { get; set; }
      public RegionSK region { get; set; }
    }

    public class RegionSK
    {
      public string district { get; set; }
    }
  }
}
