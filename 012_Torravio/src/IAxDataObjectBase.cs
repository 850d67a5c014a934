//800-8330-50
/// <summary>
/// Vlastnosti společné pro všechny datové objekty v rámci celého systému.
/// </summary>
public interface IAxDataObjectBase
{
    /// <summary>
    /// Jednoznačný identifikátor objektu v databázi.
    /// </summary>
    int Oid { get; set; }

}
