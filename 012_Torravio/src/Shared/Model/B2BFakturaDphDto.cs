/*
 * Immutable record grouping Zaklad and Dan under Skupina; Celkem is computed as their sum on each
 * read.
 */
namespace Torravio.Shared.Model;
public sealed record B2BFakturaDphDto(string Skupina, decimal Zaklad, decimal Dan)
{
    public decimal Celkem
    {
        get
        {
            return Zaklad + Dan;
        }
    }
}
