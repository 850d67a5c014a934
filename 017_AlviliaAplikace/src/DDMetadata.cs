/*
 * Metadata for DodaciList that reports DodaciList as the only assignable type, whatever the
 * property.
 */
using Torravio.Framework;

namespace Alvilia.Aplikace;

[AXProxy(typeof(DodaciList))]
public class DDMetadata : DokladMetadataBase<DodaciList>
{
    public override IList<Type> GetAssignableDataTypes(string? propertyName = null)
    {
        return new List<Type> { typeof(DodaciList) };
    }
}
