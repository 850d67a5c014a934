/*
 * Asks the version API for the latest terminal release and, when it is newer than the running
 * assembly, downloads the installer and its ".sha256" file, checks the hash and the installer's
 * product version, and hands over to a PowerShell script. The script is copied next to the
 * installer and gets the current process id, installer path, executable path, expected version and
 * hash. TryStartAsync returns true only once the script creates "<script>.ready" within about ten
 * seconds; a 404, an older or unparsable version or a failed process start return false directly,
 * and every thrown error is written by Log to update.log and also returns false.
 */
using System.Diagnostics;
using System.Net;
using System.Net.Http.Json;

namespace Alvilia.ZalriVel.DotykovyTerminal;

internal static class TerminalUpdater
{
    internal const string InstanceMutexName = @"Local\Torravio.DotykovyTerminal";
    internal static string InstanceLockPath => Path.Combine(
        Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData),
        "Torravio", "DotykovyTerminal", "instance.lock");

    public static async Task<bool> TryStartAsync()
    {
        try
        {
            using var client = new HttpClient();
            // Eight seconds cover both the version request and reading its body.
            using var checkTimeout = new CancellationTokenSource(TimeSpan.FromSeconds(8));
            var baseUrl = Environment.GetEnvironmentVariable("TORRAVIO_API_URL");
            if (string.IsNullOrWhiteSpace(baseUrl))
            {
                baseUrl = "https://aplexapi.azurewebsites.net";
            }

            using var response = await client.PostAsJsonAsync(
                baseUrl.TrimEnd('/') + "/api/CheckVersion/LastVersion",
                new
                {
                    Aplikace = Alvilia.Aplikace.KomponetaAplikaceEnum.DotykovyTerminal,
                    Platforma = Alvilia.Aplikace.PlatformaEnum.DesktopWindows
                }, checkTimeout.Token);
            // A 404 means no published release and is returned without logging.
            if (response.StatusCode == HttpStatusCode.NotFound)
            {
                return false;
            }

            response.EnsureSuccessStatusCode();
            var release = await response.Content.ReadFromJsonAsync<ReleaseInfo>(checkTimeout.Token);
            // A missing response, a version that fails TryParseVersion or one not above the local
            // version all stop here, so release and its Version are usable below.
            if (!TerminalRelease.IsNewer(release?.Version, TerminalRelease.CurrentVersion))
            {
                return false;
            }

            Version expectedFileVersion;
            // The result can be ignored because IsNewer has already parsed the same string
            // successfully.
            TerminalRelease.TryParseVersion(release.Version, out expectedFileVersion);

            // The five minutes are shared by the hash download, the installer download and writing
            // the file.
            using var downloadTimeout = new CancellationTokenSource(TimeSpan.FromMinutes(5));
            var installerUrl = TerminalRelease.GetInstallerUrl(release.Version);
            // The hash file's whole body, trimmed, must be the 64-character hex digest or
            // VerifyHash fails.
            var hash = await client.GetStringAsync(installerUrl + ".sha256", downloadTimeout.Token);
            var bytes = await client.GetByteArrayAsync(installerUrl, downloadTimeout.Token);
            if (!TerminalRelease.VerifyHash(bytes, hash))
            {
                throw new InvalidDataException("Kontrolní součet instalátoru nesouhlasí.");
            }

            // A fresh GUID folder per attempt keeps an earlier download from colliding; this
            // method does not delete the folder.
            var folder = Path.Combine(Path.GetTempPath(), "TorravioTerminalUpdate", Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(folder);
            var installer = Path.Combine(folder, "TorravioDotykovyTerminal.exe");
            await File.WriteAllBytesAsync(installer, bytes, downloadTimeout.Token);
            var fileVersion = FileVersionInfo.GetVersionInfo(installer);
            // The written file's product version must equal the published one, e.g. "25.3.14.1530"
            // needs product parts 25, 3, 14 and 1530.
            if (new Version(fileVersion.ProductMajorPart, fileVersion.ProductMinorPart,
                fileVersion.ProductBuildPart, fileVersion.ProductPrivatePart) != expectedFileVersion)
            {
                throw new InvalidDataException("Verze instalátoru neodpovídá licenci.");
            }

            var script = Path.Combine(folder, "Apply-TerminalUpdate.ps1");
            // The script must ship in the application directory; if it is absent, File.Copy throws
            // and the update is logged and skipped.
            File.Copy(Path.Combine(AppContext.BaseDirectory, "Apply-TerminalUpdate.ps1"), script);
            var start = new ProcessStartInfo(Path.Combine(
                Environment.GetFolderPath(Environment.SpecialFolder.System),
                "WindowsPowerShell", "v1.0", "powershell.exe"))
            {
                UseShellExecute = false, CreateNoWindow = true, WindowStyle = ProcessWindowStyle.Hidden
            };
            // Each item is added to ArgumentList separately, so paths containing spaces reach
            // PowerShell as single arguments.
            foreach (var argument in new[]
            {
                "-NoProfile", "-ExecutionPolicy", "Bypass", "-File", script,
                "-ParentId", Environment.ProcessId.ToString(), "-Installer", installer, "-Executable",
                Environment.ProcessPath!, "-ExpectedVersion", expectedFileVersion.ToString(), "-ExpectedHash",
                hash.Trim()
            })
            {
                start.ArgumentList.Add(argument);
            }

            using var process = Process.Start(start);
            if (process is null)
            {
                return false;
            }

            // Krátká kontrola potvrzuje, že druhý proces skutečně převzal aktualizaci.
            for (var attempt = 0; attempt < 100; attempt++)
            {
                // 100 polls 100 ms apart give the helper about ten seconds to create the marker
                // file next to the copied script.
                if (File.Exists(script + ".ready"))
                {
                    return true;
                }
                if (process.HasExited)
                {
                    // The helper exiting before the marker appears is treated as a failed
                    // hand-over.
                    throw new InvalidOperationException("Pomocník aktualizace se nespustil.");
                }
                await Task.Delay(100);
            }

            if (!process.HasExited)
            {
                // Killing the whole process tree stops the helper and anything it started from
                // carrying on after this method reports failure.
                process.Kill(true);
            }

            throw new TimeoutException("Pomocník aktualizace nepotvrdil spuštění.");
        }
        catch (Exception ex)
        {
            // Hash or version mismatches, timeouts and network errors all end here, so the caller
            // just continues without updating.
            Log(ex.ToString());
            return false;
        }
    }

    internal static void Log(string message)
    {
        try
        {
            var folder = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData),
                "Torravio", "DotykovyTerminal", "Logs");
            Directory.CreateDirectory(folder);
            // Each entry is one line starting with the local time and its offset.
            File.AppendAllText(Path.Combine(folder, "update.log"),
                DateTimeOffset.Now + " " + message + Environment.NewLine);
        }
        catch
        {
            // Logování nesmí způsobit selhání startu terminálu nebo updateru.
        }
    }

    /// <summary>
    /// Only Version is read from the response; other JSON properties are ignored.
    /// </summary>
    private sealed class ReleaseInfo
    {
        public string? Version { get; set; }
    }
}
