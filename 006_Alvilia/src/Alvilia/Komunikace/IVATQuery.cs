/*
 * Checks a VAT number for a given country asynchronously and returns a VATCheckerResult.
 */
using System.Threading;
using System.Threading.Tasks;
namespace Alvilia.Komunikace
{
   public interface IVATQuery
   {
      Task<VATCheckerResult> CheckVATNumberAsync(string country, string vatNumber, CancellationToken cancellationToken = default);
   }
}
