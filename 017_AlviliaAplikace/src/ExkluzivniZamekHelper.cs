/*
 * Takes and releases named exclusive locks kept as ExkluzivniZamek rows, each call in its own
 * DatovyProstor. TryAcquire deletes an expired row for the key, then either reports the current
 * holder or inserts a row for the current user and machine.
 */
using System;
using DevExpress.Data.Filtering;
using DevExpress.Xpo;
using Torravio.Framework;

namespace Alvilia.Aplikace;

public static class ExkluzivniZamekHelper {
    public static bool TryAcquire(string klic, TimeSpan ttl, out string drzitelZamku) {
        using (var ds = new DatovyProstor()) {
            try {
                var nyni = DateTime.UtcNow;
                var uzivatel = DejAktualnihoUzivateleAplikace();

                // With a ttl of five minutes, a row stored with ExpiraceDo = nyni + 5 min is
                // deleted by the first call after those minutes, freeing the key.
                var expirovany = ds.Session.FindObject<ExkluzivniZamek>(CriteriaOperator.Parse(
                    "Klic = ? AND ExpiraceDo < ?", klic, nyni));
                if (expirovany != null) {
                    ds.Delete(expirovany);
                    if (!ds.Save(true)) throw ds.Exception!;
                }

                var existujici = ds.Session.FindObject<ExkluzivniZamek>(CriteriaOperator.Parse("Klic = ?", klic));
                if (existujici != null) {
                    drzitelZamku = existujici.Uzivatel + " (" + existujici.Stanice + ")";
                    return false;
                }

                var novy = new ExkluzivniZamek(ds) {
                    Klic = klic,
                    Uzivatel = uzivatel,
                    Stanice = Environment.MachineName,
                    ZamcenoDne = nyni,
                    ExpiraceDo = nyni.Add(ttl)
                };
                if (!ds.Save(true)) throw ds.Exception!;
                drzitelZamku = null;
                return true;
            } catch {
                ds.RollbackTransaction();
                var kolize = ds.Session.FindObject<ExkluzivniZamek>(CriteriaOperator.Parse("Klic = ?", klic));
                drzitelZamku = kolize != null
                    ? kolize.Uzivatel + " (" + kolize.Stanice + ")"
                    : "neznamy";
                return false;
            }
        }
    }

    /// <summary>
    /// The row must match this user and this machine, so a lock held by anyone else is left in
    /// place.
    /// </summary>
    public static void Release(string klic) {
        using (var ds = new DatovyProstor()) {
            var uzivatel = DejAktualnihoUzivateleAplikace();
            var zamek = ds.Session.FindObject<ExkluzivniZamek>(CriteriaOperator.Parse(
                "Klic = ? AND Uzivatel = ? AND Stanice = ?",
                klic, uzivatel, Environment.MachineName));
            if (zamek != null) {
                ds.Delete(zamek);
                ds.CommitChanges();
            }
        }
    }

    /// <summary>
    /// Prefers the logged-in user's ThisString, then Name, and falls back to the Windows user name
    /// when both are blank or no one is logged in.
    /// </summary>
    private static string DejAktualnihoUzivateleAplikace() {
        var uzivatel = Uzivatel.PrihlasenehyUzivatel;
        if (uzivatel != null) {
            if (!string.IsNullOrWhiteSpace(uzivatel.ThisString)) return uzivatel.ThisString;
            if (!string.IsNullOrWhiteSpace(uzivatel.Name)) return uzivatel.Name;
        }
        return SupervisorCore.WindowsUserName;
    }
}
