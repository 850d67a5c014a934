/*
 * Keeps a per-role, time-limited cache of access-control rules read through an XPO session. Dej
 * answers from the cache while an entry is younger than Platnost; otherwise it loads the rules
 * with Nacti and stores them. Zneplatni and ZneplatniVse drop one or all entries, so the next Dej
 * reloads them.
 */
using Torravio.Framework;
using DevExpress.Xpo;
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;

namespace Alvilia.Aplikace;

public static class AclRoleCache
{
    /// <summary>
    /// Platnost is checked at read time, so a change also applies to entries already cached, and a
    /// zero or negative value makes every call reload.
    /// </summary>
    public static TimeSpan Platnost { get; set; } = TimeSpan.FromMinutes(5);

    private static readonly ConcurrentDictionary<int, Polozka> _cache = new();

    private sealed class Polozka
    {
        public DateTime Nacteno;
        public IReadOnlyList<AclZaznam> Zaznamy = null!;
    }

    /// <summary>
    /// Vrací ACL záznamy role. Pokud oidRole ≤ 0 nebo je session null,
    /// vrací null (nemá smysl cachovat). Pokud role nemá žádná pravidla,
    /// vrací prázdný seznam.
    /// </summary>
    public static IReadOnlyList<AclZaznam>? Dej(int oidRole, Session? session)
    {
        if (oidRole <= 0 || session is null) return null;
        
        if (_cache.TryGetValue(oidRole, out var pol) && (DateTime.UtcNow - pol.Nacteno) < Platnost)
            return pol.Zaznamy;

        var zaznamy = Nacti(oidRole, session);
        // A failed load is not cached, so the next call tries again, and an expired entry is no
        // longer returned.
        if (zaznamy is null) return null;

        _cache[oidRole] = new Polozka { Nacteno = DateTime.UtcNow, Zaznamy = zaznamy };
        return zaznamy;
    }

    /// <summary>Explicitní invalidace — volej po uložení role/práv.</summary>
    public static void Zneplatni(int oidRole) => _cache.TryRemove(oidRole, out _);

    /// <summary>Zneplatni vše.</summary>
    public static void ZneplatniVse() => _cache.Clear();

    private static IReadOnlyList<AclZaznam>? Nacti(int oidRole, Session session)
    {
        try
        {
            return session.Query<UzivatelskePravoKDatum>()
                .Where(x => x.Role.Oid == oidRole)
                .Select(x => new AclZaznam
                {
                    OidDataInfa = x.Data == null ? 0 : x.Data.Oid,
                    ClenDat = x.ClenDat ?? string.Empty,
                    OidRady = x.Rada == null ? 0 : x.Rada.Oid,
                    Criteria = x.Criteria,
                    Prava = x.Prava
                })
                .ToList();
        }
        catch (Exception ex)
        {
            SupervisorCore.LogException(ex, LogSeverityEnum.Error);
            return null;
        }
    }
}
