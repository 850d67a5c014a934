/*
 * Carries four nullable import settings; each stays null until a caller assigns it.
 */
namespace Alvilia.Aplikace;

public class FakturaImportConfigGardeRix
{
   public string? DokladovaRada { get; set; }
   public string? UcetVynosu { get; set; }
   public bool? JsouCenySDPH { get; set; }
   public MistoPlneniDPHEnum? MistoPlneni { get; set; }
}
