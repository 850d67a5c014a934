/*
 * Holds one reported work item of a shift with its order and duration.
 */
namespace Alvilia.Win;

public class VykazSmenyNast
{
    public int Oid { get; set; }
    public string Zakazka
    {
        get
        {
            // Without a positive order number only the work text is shown. Otherwise n0 formats
            // the number with culture group separators before the name and work, for example
            // "12,345 Name | Work" under an English culture.
            if (ZakazkaCislo <= 0)
                return Prace;

            return $"{ZakazkaCislo:n0} {ZakazkaNazev} | {Prace}";
        }
    }
    public long ZakazkaCislo { get; set; }
    public int ZakazkaOid { get; set; }
    public string ZakazkaNazev { get; set; }
    public string Prace { get; set; }
    public TimeSpan Doba { get; set; }
    public double Hodin { get; set; }
    public string Poznamka { get; set; }
}
