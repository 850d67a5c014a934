/*
 * Gives a form provider a set of named filters.
 */
namespace Torravio.Framework.Application
{
    public interface IAXNamedFiltersProvider : IAXFormProvider
    {
        AXNamedFilters Filters { get; }
    }
}
