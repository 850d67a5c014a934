/*
 * Runs a database schema update in a separate runner process and turns its outcome into one
 * string: null on success, Nepodporovano when the runner exits with code 3, otherwise an error
 * message. Aktualizuj prepares the versioned assemblies, finds the runner and builds the process.
 * Odbav then starts it, sends the SQL connection details as one JSON line on stdin, and reads
 * stdout and stderr at the same time. A shared timeout covers both the reading and the wait for
 * exit. VyhodnotKonec combines the exit code, the error reported on stdout and the collected
 * stderr into the result.
 */
namespace Alvilia.Aplikace;

using System;
using System.Diagnostics;
using System.Runtime.CompilerServices;
using System.Text;
using System.Text.Json;
using System.Threading;
using System.Threading.Tasks;
using Torravio.Framework;

/// <summary>
/// Aktualizace schematu v samostatnem procesu Torravio.Automat.Runner.
///
/// Navratovy kod Runneru <c>0</c> znamena uspech, <c>3</c> licence nepodporuje schema.
/// </summary>
public static class SchemaVProcesu
{
    /// <summary>
    /// Navratova hodnota pro pripad, kdy licence aktualizaci schematu nepodporuje.
    /// </summary>
    public const string Nepodporovano = "TORRAVIO_SCHEMA_NEPODPOROVANO";

    /// <summary>
    /// Prepinac z promenne prostredi <c>TORRAVIO_SCHEMA_VPROCESU</c>; hodnota <c>0</c> jej vypne.
    /// </summary>
    public static bool VProcesu { get; set; } =
        Environment.GetEnvironmentVariable("TORRAVIO_SCHEMA_VPROCESU") != "0";

    public static async Task<string> Aktualizuj(
        string database,
        string version,
        string userLibraryName,
        string sqlServer,
        string sqlUser,
        string sqlPassword,
        int fazeUroven = 4,
        Action<string> protokol = null)
    {
        string runnerDistribution;
        string runnerExe;

        // If preparation fails, the exception is logged and returned as a message, so the caller
        // gets text instead of an exception.
        try { runnerDistribution = await AutomatVProcesu.PripravAssembly(version, userLibraryName); }
        catch (Exception e)
        {
            SupervisorCore.LogException(e, LogSeverityEnum.Error);
            return $"Verzovane assembly {version} se nepodarilo pripravit: {e.Message}";
        }

        // A null path means no runner was found, and no process is created.
        runnerExe = AutomatVProcesu.NajdiRunner();
        if (runnerExe == null)
        {
            return "Torravio.Automat.Runner nebyl nalezen vedle hostitele. " +
                   "Bez nej nelze aktualizaci schematu spustit v samostatnem procesu.";
        }

        using Process proces = AutomatVProcesu.VytvorProces(runnerExe, runnerDistribution,
            version, database, AutomatVProcesu.DejNazevKnihovnyCore(userLibraryName),
            funkce: null, rezim: "schema", faze: fazeUroven);
        return await Odbav(proces, database, version, sqlServer, sqlUser, sqlPassword, protokol);
    }

    private static async Task<string> Odbav(
        Process proces, string database, string version, string sqlServer, string sqlUser,
        string sqlPassword, Action<string> protokol)
    {
        StringBuilder chyby = new();
        string chyba = null;

        proces.Start();

        // Pripojeni do Runneru jde pres stdin — heslo nesmi na jeho
        // prikazovou radku.
        await proces.StandardInput.WriteLineAsync(JsonSerializer.Serialize(
            new { sqlServer, sqlUser, sqlPassword }));
        await proces.StandardInput.FlushAsync();
        // Closing stdin after the single JSON line signals end of input to the runner.
        proces.StandardInput.Close();

        // The callback writes to the local chyba, so a later "vysledek" error overwrites an
        // earlier one. It is read only after both readers have finished.
        Task precti = CtiProtokol(proces, database, version, protokol, popis => chyba = popis);
        // Draining stderr alongside stdout keeps either pipe from filling up and stalling the
        // child.
        Task precteChyby = CtiChyby(proces, chyby);

        using CancellationTokenSource zruseni = new(AutomatVProcesu.Timeout);
        try
        {
            // A single token bounds both the stream reading and the exit wait, so Timeout limits
            // the whole run and not each step.
            await Task.WhenAll(precti, precteChyby).WaitAsync(zruseni.Token);
            await proces.WaitForExitAsync(zruseni.Token);
        }
        catch (OperationCanceledException)
        {
            Ukonci(proces, database);
            return $"Aktualizace schematu {database} prekrocila limit {AutomatVProcesu.Timeout.TotalHours:0.#} h a byla ukoncena.";
        }

        return VyhodnotKonec(proces.ExitCode, chyba, chyby.ToString(), database);
    }

    private static async Task CtiProtokol(
        Process proces, string database, string version, Action<string> protokol,
        Action<string> nastavChybu)
    {
        string radek;
        while ((radek = await proces.StandardOutput.ReadLineAsync()) != null)
        {
            // Blank lines are skipped before parsing, so they are neither logged nor forwarded.
            if (string.IsNullOrWhiteSpace(radek)) { continue; }

            try
            {
                using JsonDocument doc = JsonDocument.Parse(radek);
                string druh = doc.RootElement.GetProperty("druh").GetString();
                JsonElement obsah = doc.RootElement.GetProperty("obsah");

                // Only a "vysledek" record that contains a "chyba" property sets the error. Other
                // kinds are just logged.
                if (druh == "vysledek" &&
                    obsah.TryGetProperty("chyba", out JsonElement e)) { nastavChybu(e.GetString()); }

                // Concatenating the JsonElement inserts its raw JSON text, so the forwarded note
                // looks like kind, a colon, then the obsah JSON.
                string poznamka = druh + ": " + obsah;
                protokol?.Invoke(poznamka);
                SupervisorCore.LogEvent($"UpdateSchema {database} ({version})", poznamka, LogSeverityEnum.Info);
            }
            catch (JsonException)
            {
                // A line that is not valid JSON is traced and forwarded unchanged.
                Trace.TraceInformation($"UpdateSchema {database}: {radek}");
                protokol?.Invoke(radek);
            }
        }
    }

    private static async Task CtiChyby(Process proces, StringBuilder chyby)
    {
        string radek;
        while ((radek = await proces.StandardError.ReadLineAsync()) != null) { chyby.AppendLine(radek); }
    }

    private static string VyhodnotKonec(int navratovyKod, string chyba, string chyby, string database)
    {
        // Stderr output is logged as Info on exit code 0 and as Error otherwise.
        if (!string.IsNullOrWhiteSpace(chyby)) { SupervisorCore.LogEvent("UpdateSchema " + database, chyby, navratovyKod == 0 ? LogSeverityEnum.Info : LogSeverityEnum.Error); }

        // Code 3 is checked first, so it maps to Nepodporovano whatever stdout or stderr reported.
        if (navratovyKod == 3) { return Nepodporovano; }

        if (navratovyKod == 0)
        {
            // Even with exit code 0, an error reported by the runner is returned and counts as a
            // failure.
            return chyba;   // null = OK
        }

        if (!string.IsNullOrWhiteSpace(chyba)) { return chyba; }

        // For example, exit code 2 with no runner error and empty stderr yields the message ending
        // in "kodem 2 bez dalsiho vysvetleni.".
        return $"Aktualizace schematu {database} skoncila s navratovym kodem {navratovyKod}" +
               (string.IsNullOrWhiteSpace(chyby) ? " bez dalsiho vysvetleni." : ": " + chyby);
    }

    private static void Ukonci(Process proces, string database)
    {
        // Killing the whole tree also stops child processes. If the process exits or the kill
        // fails, the failure is logged rather than thrown.
        try { if (!proces.HasExited) { proces.Kill(entireProcessTree: true); } }
        catch (Exception e)
        {
            SupervisorCore.LogEvent("UpdateSchema " + database, "Proces se nepodarilo ukoncit: " + e.Message, LogSeverityEnum.Error);
        }
    }
}
