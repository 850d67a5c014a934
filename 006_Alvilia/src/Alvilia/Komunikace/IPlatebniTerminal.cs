/*
 * Abstracts a payment terminal through six async operations: Prodej, Storno, Vraceni, Uzaverka,
 * OpakovatPosledni and Abort. Each takes an ecrIdentifier and an optional CancellationToken and
 * returns a PlatebniOdpoved, and only Prodej, Storno and Vraceni take a decimal castka. The
 * interface extends IDisposable, so whoever holds an instance has to dispose it.
 */
using System;
using System.Threading;
using System.Threading.Tasks;
namespace Alvilia.Komunikace
{
   public interface IPlatebniTerminal : IDisposable
   {
      bool PodporujeVraceniPenez { get; }
      Task<PlatebniOdpoved> Prodej(decimal castka, string variabilniSymbol, string ecrIdentifier, CancellationToken cancellationToken = default);
      Task<PlatebniOdpoved> Storno(decimal castka, string ecrIdentifier, string referenceStorna, CancellationToken cancellationToken = default);
      Task<PlatebniOdpoved> Vraceni(decimal castka, string ecrIdentifier, CancellationToken cancellationToken = default);
      Task<PlatebniOdpoved> Uzaverka(string ecrIdentifier, CancellationToken cancellationToken = default);
      Task<PlatebniOdpoved> OpakovatPosledni(string ecrIdentifier, CancellationToken cancellationToken = default);
      Task<PlatebniOdpoved> Abort(string ecrIdentifier, CancellationToken cancellationToken = default);
   }
}
