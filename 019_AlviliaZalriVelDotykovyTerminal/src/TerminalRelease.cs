using System.Security.Cryptography;

namespace Alvilia.ZalriVel.DotykovyTerminal;

internal static class TerminalRelease
{
    public static Version CurrentVersion => typeof(TerminalRelease).Assembly.GetName().Version!;

    /// <summary>
    /// The address uses the parsed Version's text, so "25.03.14.1530" becomes the folder
    /// 25.3.14.1530. TORRAVIO_INSTALL_URL overrides the base address.
    /// </summary>
    public static string GetInstallerUrl(string publishedVersion)
    {
        if (!TryParseVersion(publishedVersion, out var version))
        {
            throw new ArgumentException("Neplatná verze terminálu.", nameof(publishedVersion));
        }

        var baseUrl = Environment.GetEnvironmentVariable("TORRAVIO_INSTALL_URL");
        if (string.IsNullOrWhiteSpace(baseUrl)) baseUrl = "https://torravio.blob.core.windows.net/install";
        return $"{baseUrl.TrimEnd('/')}/DotykovyTerminal/{version}/TorravioDotykovyTerminal.exe";
    }

    public static bool TryParseVersion(string? value, out Version? version)
    {
        version = null;
        // A three-part version has Revision -1 and is rejected here.
        if (!Version.TryParse(value, out var parsed) ||
            parsed.Revision < 0 ||
            parsed.Major < 1 || parsed.Major > 99 ||
            parsed.Minor < 1)
        {
            return false;
        }

        // Minor above 12 is rejected before DaysInMonth is called, since DaysInMonth throws for an
        // invalid month.
        if (parsed.Minor > 12 ||
            parsed.Build < 1 ||
            parsed.Build > DateTime.DaysInMonth(2000 + parsed.Major, parsed.Minor) ||
            parsed.Revision < 0 ||
            parsed.Revision / 100 > 23 ||
            parsed.Revision % 100 > 59)
        {
            return false;
        }

        version = parsed;
        return true;
    }

    public static bool IsNewer(string? publishedVersion, Version localVersion) =>
        TryParseVersion(publishedVersion, out var parsed) && parsed! > localVersion;

    public static bool VerifyHash(byte[] content, string? expectedHash)
    {
        var actual = Convert.ToHexString(SHA256.HashData(content));
        // A null hash or one that is not 64 characters after trimming gives false; the comparison
        // ignores case because ToHexString returns uppercase.
        return expectedHash?.Trim().Length == 64 &&
               string.Equals(actual, expectedHash.Trim(), StringComparison.OrdinalIgnoreCase);
    }
}
