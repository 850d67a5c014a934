/*
 * Keeps the terminal's login configuration in one file, as JSON encrypted with Windows DPAPI for
 * the current Windows user. Load returns null when the file is missing, unreadable or incomplete,
 * so callers treat all of these as having no saved login. Save validates first, encrypts, writes a
 * temporary file in the target directory and then moves it over the target. The pending variants
 * use a second store at the same path plus ".pending", so they get the same encryption and
 * validation.
 */
namespace Alvilia.ZalriVel.DotykovyTerminal;

using System.Runtime.Versioning;
using System.Security.Cryptography;
using System.Text;
using System.Text.Json;
using System.Text.Json.Serialization;
using Alvilia.Win;

[SupportedOSPlatform("windows")]
internal sealed class TerminalLoginStore
{
    /// <summary>
    /// The same entropy goes to both Protect and Unprotect, so changing this string makes every
    /// existing file fail to decrypt and Load returns null for it.
    /// </summary>
    private static readonly byte[] Entropy = Encoding.UTF8.GetBytes("TORRAVIO.ZalriVel.DotykovyTerminal.Login.v1");
    private readonly string path;

    public TerminalLoginStore(string? path = null)
    {
        // With no path given, the file is login.dat in a folder under the user's local application
        // data.
        this.path = path ?? Path.Combine(
            Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData),
            "Torravio", "ZalriVel.DotykovyTerminal", "login.dat");
    }

    public TorravioStartupArguments? Load()
    {
        if (!File.Exists(this.path))
        {
            return null;
        }

        try
        {
            byte[] protectedUtf8 = File.ReadAllBytes(this.path);
            // CurrentUser scope means only the same Windows user account can decrypt what Save
            // wrote.
            byte[] utf8 = ProtectedData.Unprotect(protectedUtf8, Entropy, DataProtectionScope.CurrentUser);
            try
            {
                TorravioStartupArguments? configuration = JsonSerializer.Deserialize<TorravioStartupArguments>(utf8);
                // Validate throws InvalidOperationException, which the filter below catches, so an
                // incomplete configuration is reported as null just like a missing file.
                Validate(configuration);
                return configuration;
            }
            finally
            {
                // The decrypted JSON is zeroed even when deserialization or validation throws.
                CryptographicOperations.ZeroMemory(utf8);
            }
        }
        catch (Exception ex) when (ex is IOException or UnauthorizedAccessException or CryptographicException or JsonException or InvalidOperationException)
        {
            // Starý, zkrácený nebo otevřený soubor nesmí zablokovat opravu ani aktualizaci.
            return null;
        }
    }

    public TorravioStartupArguments? LoadPending() =>
        new TerminalLoginStore(this.path + ".pending").Load();

    public void SavePending(TorravioStartupArguments configuration) =>
        new TerminalLoginStore(this.path + ".pending").Save(configuration);

    /// <summary>
    /// Deleting a pending file that does not exist does nothing.
    /// </summary>
    public void DeletePending()
    {
        var pendingPath = this.path + ".pending";
        if (File.Exists(pendingPath))
        {
            File.Delete(pendingPath);
        }
    }

    public void Save(TorravioStartupArguments configuration)
    {
        Validate(configuration);
        byte[] utf8 = JsonSerializer.SerializeToUtf8Bytes(configuration);
        byte[] protectedUtf8;
        try
        {
            protectedUtf8 = ProtectedData.Protect(utf8, Entropy, DataProtectionScope.CurrentUser);
        }
        finally
        {
            // The plaintext is cleared before anything reaches the disk, whether or not Protect
            // succeeded.
            CryptographicOperations.ZeroMemory(utf8);
        }

        var directory = Path.GetDirectoryName(Path.GetFullPath(this.path));
        Directory.CreateDirectory(directory!);
        // The temporary file sits in the target's own directory and is then moved over it, so the
        // target is replaced in one move rather than written in place.
        var temporaryPath = Path.Combine(directory!, Guid.NewGuid().ToString("N") + ".tmp");
        try
        {
            File.WriteAllBytes(temporaryPath, protectedUtf8);
            File.Move(temporaryPath, this.path, true);
        }
        finally
        {
            // After a successful move the temporary file no longer exists; this only removes it
            // when the write or the move failed.
            if (File.Exists(temporaryPath))
            {
                File.Delete(temporaryPath);
            }
        }
    }

    /// <summary>
    /// Every text field must be non-blank, and DatabaseType must equal one of the two strings
    /// exactly, including case.
    /// </summary>
    internal static void Validate(TorravioStartupArguments? configuration)
    {
        if (configuration is null ||
            string.IsNullOrWhiteSpace(configuration.Server) ||
            string.IsNullOrWhiteSpace(configuration.Database) ||
            string.IsNullOrWhiteSpace(configuration.ApplicationUserName) ||
            string.IsNullOrWhiteSpace(configuration.DatabaseUserName) ||
            string.IsNullOrWhiteSpace(configuration.DatabasePassword) ||
            configuration.DatabaseType is not ("MS SQL" or "MS AZURE"))
        {
            throw new InvalidOperationException(
                "Přihlašovací konfigurace neobsahuje úplné údaje pro přístup k databázi.");
        }
    }
}
