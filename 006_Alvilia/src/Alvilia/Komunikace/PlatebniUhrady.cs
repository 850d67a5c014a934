/*
 * Keeps the card payments made so far and their running total; Pridat records a copy of each
 * authorized response, Najdi and Posledni look up stored ones, and Stornovat removes one and
 * subtracts its amount.
 */
using System;
using System.Collections.Generic;
namespace Alvilia.Komunikace;

public sealed class PlatebniUhrady
{
    private readonly List<PlatebniOdpoved> _platby = [];

    public decimal Celkem { get; private set; }

    public PlatebniOdpoved Posledni => _platby.Count == 0 ? null : _platby[^1];

    public PlatebniOdpoved Najdi(PlatebniOdpoved odpoved)
    {
        if (string.IsNullOrEmpty(odpoved?.ReferenceProStorno))
        {
            return null;
        }

        // The newest payment with the same reference wins; transaction ids must match only when
        // both sides have one.
        return _platby.FindLast(platba => platba.ReferenceProStorno == odpoved.ReferenceProStorno &&
            (string.IsNullOrEmpty(platba.IdTransakce) || string.IsNullOrEmpty(odpoved.IdTransakce) ||
             platba.IdTransakce == odpoved.IdTransakce));
    }

    public PlatebniOdpoved Pridat(PlatebniOdpoved odpoved, decimal pozadovanaCastka)
    {
        if (odpoved == null)
        {
            throw new ArgumentNullException(nameof(odpoved));
        }

        // A missing amount means the full request was authorized: for 500 requested, null gives
        // 500, 300 is a partial payment, and 600 or 0 throws.
        var autorizovanaCastka = odpoved.Castka ?? pozadovanaCastka;
        if (autorizovanaCastka <= 0 || autorizovanaCastka > pozadovanaCastka)
        {
            throw new InvalidOperationException("Neplatná autorizovaná částka úhrady.");
        }
        // Stores a copy; pass this returned object, or one from Najdi or Posledni, to Stornovat.
        var platba = new PlatebniOdpoved
        {
            Castka = autorizovanaCastka,
            AutorizacniKod = odpoved.AutorizacniKod,
            CisloKarty = odpoved.CisloKarty,
            IdTransakce = odpoved.IdTransakce,
            ReferenceProStorno = odpoved.ReferenceProStorno
        };
        _platby.Add(platba);
        Celkem += autorizovanaCastka;
        return platba;
    }

    public void Stornovat(PlatebniOdpoved platba)
    {
        if (platba == null || !_platby.Remove(platba))
        {
            throw new InvalidOperationException("Úhrada nepatří k tomuto dialogu nebo již byla stornována.");
        }
        Celkem -= platba.Castka.Value;
    }
}
