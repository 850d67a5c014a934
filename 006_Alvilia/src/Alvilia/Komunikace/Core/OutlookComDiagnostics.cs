/*
 * Describes how classic Outlook is registered as a COM local server, then turns COM failures into
 * failure kinds, user-facing Czech messages and wrapping exceptions. InspectEnvironment reads both
 * registry views, the Office architecture and the Office version into an immutable
 * OutlookComEnvironment, and GetAvailabilityProblem checks that snapshot before automation is
 * attempted. When automation fails, Classify maps the exception's HRESULT to an
 * OutlookComFailureKind and GetUserMessage picks the text for that kind. CreateTechnicalException
 * packs the HRESULT, the stage and the snapshot's diagnostic string into one exception for
 * logging. Registry and file reads catch their own errors and yield null, so inspection produces a
 * snapshot with null fields rather than throwing.
 */
using System;

using Microsoft.Win32;

using System.Diagnostics;
using System.IO;
using System.Runtime.InteropServices;
using System.Runtime.Versioning;

namespace Alvilia.Komunikace.Core
{
    /// <summary>
    /// Stav prostředí relevantní pro klasickou Outlook COM integraci.
    /// </summary>
    public sealed class OutlookComEnvironment
    {
        /// <summary>
        /// Internal, so code outside the assembly gets snapshots through InspectEnvironment rather
        /// than building them; every property is get-only, so the values set here never change.
        /// </summary>
        internal OutlookComEnvironment(
            Boolean isWindows,
            Boolean is64BitProcess,
            Boolean isRegisteredIn32BitView,
            Boolean isRegisteredIn64BitView,
            String officeArchitecture,
            String officeVersion,
            String outlookExecutablePath)
        {
            this.IsWindows = isWindows;
            this.Is64BitProcess = is64BitProcess;
            this.IsRegisteredIn32BitView = isRegisteredIn32BitView;
            this.IsRegisteredIn64BitView = isRegisteredIn64BitView;
            this.OfficeArchitecture = officeArchitecture;
            this.OfficeVersion = officeVersion;
            this.OutlookExecutablePath = outlookExecutablePath;
        }

        public Boolean IsWindows { get; }

        public Boolean Is64BitProcess { get; }

        public Boolean IsRegisteredIn32BitView { get; }

        public Boolean IsRegisteredIn64BitView { get; }

        /// <summary>
        /// Raw registry text from a Platform or Bitness value, passed through unchanged; null when
        /// no source had it.
        /// </summary>
        public String OfficeArchitecture { get; }

        /// <summary>
        /// Version text from the Click-to-Run configuration or, failing that, the executable's file
        /// version; null when nothing was found.
        /// </summary>
        public String OfficeVersion { get; }

        /// <summary>
        /// Path taken from the LocalServer32 command line; null when no registration was read, or
        /// the whole trimmed command when it contains no .exe.
        /// </summary>
        public String OutlookExecutablePath { get; }

        /// <summary>
        /// Picks the view whose bitness matches this process; for example, a 64-bit process with
        /// only a 32-bit registration gets false here while IsOutOfProcessServerRegistered is still
        /// true.
        /// </summary>
        public Boolean IsRegisteredForCurrentProcess
            => this.Is64BitProcess ? this.IsRegisteredIn64BitView : this.IsRegisteredIn32BitView;

        /// <summary>
        /// A LocalServer32 server runs in its own process, so a registration in either view is
        /// enough; GetAvailabilityProblem relies on this rather than on
        /// IsRegisteredForCurrentProcess.
        /// </summary>
        public Boolean IsOutOfProcessServerRegistered
            => this.IsRegisteredIn32BitView || this.IsRegisteredIn64BitView;

        public String ToDiagnosticString()
        {
            // Null fields print as the Czech placeholder; OSArchitecture is read from the runtime
            // at call time rather than stored in the snapshot.
            return $"ProcessArchitecture={(this.Is64BitProcess ? "x64" : "x86")}; "
                + $"OSArchitecture={RuntimeInformation.OSArchitecture}; "
                + $"OfficeArchitecture={this.OfficeArchitecture ?? "nezjištěna"}; "
                + $"OfficeVersion={this.OfficeVersion ?? "nezjištěna"}; "
                + $"OutlookCom32={(this.IsRegisteredIn32BitView ? "ano" : "ne")}; "
                + $"OutlookCom64={(this.IsRegisteredIn64BitView ? "ano" : "ne")}; "
                + $"OutlookPath={this.OutlookExecutablePath ?? "nezjištěna"}";
        }
    }

    /// <summary>
    /// Diagnostika a uživatelská hlášení pro klasickou Outlook COM automatizaci.
    /// Knihovna záměrně neobsahuje závislosti na UI ani aplikační obsah.
    /// </summary>
    public static class OutlookComDiagnostics
    {
        /// <summary>
        /// HRESULTs compared by Classify; the unchecked casts are needed because these values
        /// exceed Int32.MaxValue and become negative as signed integers.
        /// </summary>
        public const Int32 RegDbClassNotRegistered = unchecked((Int32)0x80040154);

        public const Int32 CoServerExecutionFailure = unchecked((Int32)0x80080005);

        public const Int32 RpcServerUnavailable = unchecked((Int32)0x800706BA);

        public const Int32 RpcCallRejected = unchecked((Int32)0x80010001);

        public const Int32 UnspecifiedFailure = unchecked((Int32)0x80004005);

        /// <summary>
        /// Relative to HKEY_CLASSES_ROOT; its unnamed default value holds the server command line
        /// read by ReadClassesRootRegistration.
        /// </summary>
        private const String OutlookClsidKey = @"CLSID\{0006F03A-0000-0000-C000-000000000046}\LocalServer32";

        /// <summary>
        /// Relative to HKEY_LOCAL_MACHINE; supplies the Platform and version values that are tried
        /// first.
        /// </summary>
        private const String ClickToRunConfigurationKey = @"SOFTWARE\Microsoft\Office\ClickToRun\Configuration";

        /// <summary>
        /// Prohledá obě registry view: aplikace jako 64bitový proces nemusí v 32bit view
        /// vidět registraci 64bitového Outlooku a naopak. Při selhání čtení registry nikdy
        /// nevyvolává výjimku, aby se neztratila skutečná chyba Outlook COM automatizace.
        /// </summary>
        public static OutlookComEnvironment InspectEnvironment()
        {
            Boolean isWindows = OperatingSystem.IsWindows();
            Boolean is64BitProcess = Environment.Is64BitProcess;

            // Off Windows there is no registry to read, so every other flag stays false and every
            // string null, and GetAvailabilityProblem then reports the platform message.
            if (isWindows == false)
            {
                return new OutlookComEnvironment(
                    false,
                    is64BitProcess,
                    false,
                    false,
                    null,
                    null,
                    null);
            }

            String registration32 = ReadClassesRootRegistration(RegistryView.Registry32);
            // A 32-bit OS has no 64-bit view, so registration64 stays null there.
            String? registration64 = Environment.Is64BitOperatingSystem
                ? ReadClassesRootRegistration(RegistryView.Registry64)
                : null;
            // Prefers the registration matching the process bitness and falls back to the other; a
            // 32-bit process on a machine with only a 64-bit registration still gets a command
            // line to derive the path from.
            String? commandSource = is64BitProcess
                ? registration64 ?? registration32
                : registration32 ?? registration64;
            String outlookExecutablePath = NormalizeExecutablePath(commandSource);

            // Fallback chain: the Click-to-Run Platform value in the 64-bit view, then in the
            // 32-bit view, then the per-version Outlook Bitness values.
            String? officeBitness = ReadLocalMachineValue(
                RegistryView.Registry64,
                ClickToRunConfigurationKey,
                "Platform")
                ?? ReadLocalMachineValue(
                    RegistryView.Registry32,
                    ClickToRunConfigurationKey,
                    "Platform")
                ?? ReadOutlookBitness();

            // Tries ClientVersionToReport before VersionToReport and the 64-bit view before the
            // 32-bit one; only then does it read the file version of the executable resolved
            // above.
            String? officeVersion = ReadLocalMachineValue(
                RegistryView.Registry64,
                ClickToRunConfigurationKey,
                "ClientVersionToReport")
                ?? ReadLocalMachineValue(
                    RegistryView.Registry64,
                    ClickToRunConfigurationKey,
                    "VersionToReport")
                ?? ReadLocalMachineValue(
                    RegistryView.Registry32,
                    ClickToRunConfigurationKey,
                    "ClientVersionToReport")
                ?? ReadLocalMachineValue(
                    RegistryView.Registry32,
                    ClickToRunConfigurationKey,
                    "VersionToReport")
                ?? ReadFileVersion(outlookExecutablePath);

            // Whitespace-only registrations count as absent in both flags.
            return new OutlookComEnvironment(
                true,
                is64BitProcess,
                String.IsNullOrWhiteSpace(registration32) == false,
                String.IsNullOrWhiteSpace(registration64) == false,
                officeBitness,
                officeVersion,
                outlookExecutablePath);
        }

        /// <summary>
        /// Returns null when automation may be attempted and a Czech message otherwise; the
        /// missing-registration text points the user to the settings, unlike the NotRegistered text
        /// of GetUserMessage.
        /// </summary>
        public static String? GetAvailabilityProblem(OutlookComEnvironment? environment)
        {
            if (environment == null)
            {
                throw new ArgumentNullException(nameof(environment));
            }

            if (environment.IsWindows == false)
            {
                return "Integrace s Microsoft Outlookem je dostupná pouze ve Windows klientu.";
            }

            if (environment.IsOutOfProcessServerRegistered)
            {
                return null;
            }

            return "Klasický Microsoft Outlook není nainstalovaný nebo jeho COM registrace chybí. "
                + "Opravte instalaci Outlooku nebo v nastavení zvolte jiného e-mailového klienta.";
        }

        /// <summary>
        /// Použije HRESULT první COMException v řetězci vnitřních výjimek,
        /// jinak HRESULT samotné výjimky.
        /// </summary>
        public static OutlookComFailureKind Classify(Exception? exception, Boolean duringDisplay)
        {
            if (exception == null)
            {
                return OutlookComFailureKind.Unexpected;
            }

            // The first COMException found along InnerException wins; an InvalidOperationException
            // wrapping a COMException with 0x80040154 yields NotRegistered. Without any
            // COMException, the outer exception's own HResult is used.
            Int32? hResult = FindComException(exception)?.HResult ?? exception.HResult;
            if (hResult == RegDbClassNotRegistered)
            {
                return OutlookComFailureKind.NotRegistered;
            }

            if (hResult == CoServerExecutionFailure)
            {
                return OutlookComFailureKind.ServerStartFailed;
            }

            if (hResult == RpcServerUnavailable)
            {
                return OutlookComFailureKind.ServerUnavailable;
            }

            if (hResult == RpcCallRejected)
            {
                return OutlookComFailureKind.CallRejected;
            }

            // UnspecifiedFailure counts as DialogOpen only when duringDisplay is true; the same
            // HRESULT at any other stage falls through to Unexpected.
            if (duringDisplay && hResult == UnspecifiedFailure)
            {
                return OutlookComFailureKind.DialogOpen;
            }

            return OutlookComFailureKind.Unexpected;
        }

        /// <summary>
        /// ServerStartFailed and ServerUnavailable share one message, as do CallRejected and
        /// DialogOpen; Unexpected and any other value get the generic fallback.
        /// </summary>
        public static String GetUserMessage(OutlookComFailureKind failureKind)
        {
            switch (failureKind)
            {
                case OutlookComFailureKind.NotRegistered:
                    return "Klasický Microsoft Outlook není nainstalovaný nebo jeho COM registrace chybí. "
                        + "Opravte instalaci Outlooku nebo zvolte jiného e-mailového klienta.";
                case OutlookComFailureKind.ServerStartFailed:
                case OutlookComFailureKind.ServerUnavailable:
                    return "Microsoft Outlook se nepodařilo spustit nebo přestal odpovídat. Ukončete Outlook, "
                        + "spusťte jej znovu a opakujte akci.";
                case OutlookComFailureKind.CallRejected:
                case OutlookComFailureKind.DialogOpen:
                    return "Microsoft Outlook má otevřené dialogové okno nebo právě zpracovává jiný požadavek. "
                        + "Zavřete dialog v Outlooku a opakujte akci.";
                default:
                    return "E-mail se nepodařilo otevřít v Microsoft Outlooku. Zkontrolujte Outlook a opakujte akci.";
            }
        }

        /// <summary>
        /// Builds but does not throw the exception; the original stays as InnerException, so its
        /// own stack trace and HRESULT remain available.
        /// </summary>
        public static Exception CreateTechnicalException(Exception? exception, String stage, OutlookComEnvironment environment)
        {
            if (environment == null)
            {
                throw new ArgumentNullException(nameof(environment));
            }

            // A null exception prints a placeholder; otherwise the HRESULT is shown as eight
            // uppercase hex digits, for example 0x80040154.
            String hResult = exception == null ? "nezjištěn" : $"0x{exception.HResult:X8}";
            return new InvalidOperationException(
                $"Outlook COM selhal ve fázi „{stage ?? "nezjištěna"}“. HRESULT={hResult}; "
                + environment.ToDiagnosticString(),
                exception);
        }

        /// <summary>
        /// Walks from the given exception through the InnerException links and returns the
        /// outermost COMException, or null when the chain has none.
        /// </summary>
        private static COMException? FindComException(Exception exception)
        {
            for (Exception? current = exception; current != null; current = current.InnerException)
            {
                if (current is COMException comException)
                {
                    return comException;
                }
            }

            return null;
        }

        /// <summary>
        /// Reads the unnamed default value of the LocalServer32 key in the requested view; a
        /// missing key, a non-string value or any exception gives null.
        /// </summary>
        [SupportedOSPlatform("windows")]
        private static String? ReadClassesRootRegistration(RegistryView view)
        {
            try
            {
                using RegistryKey baseKey = RegistryKey.OpenBaseKey(RegistryHive.ClassesRoot, view);
                using RegistryKey? key = baseKey.OpenSubKey(OutlookClsidKey);
                return key?.GetValue(null) as String;
            }
            catch
            {
                return null;
            }
        }

        /// <summary>
        /// A missing key, a non-string value or any failure becomes null, which lets callers chain
        /// lookups with ??.
        /// </summary>
        [SupportedOSPlatform("windows")]
        private static String? ReadLocalMachineValue(RegistryView view, String keyPath, String valueName)
        {
            try
            {
                using RegistryKey baseKey = RegistryKey.OpenBaseKey(RegistryHive.LocalMachine, view);
                using RegistryKey? key = baseKey.OpenSubKey(keyPath);
                return key?.GetValue(valueName) as String;
            }
            catch
            {
                return null;
            }
        }

        /// <summary>
        /// Scans versions 16, 15 and 14 in that order, checking the 64-bit view before the 32-bit
        /// one, and returns the first non-blank Bitness value.
        /// </summary>
        [SupportedOSPlatform("windows")]
        private static String? ReadOutlookBitness()
        {
            for (Int32 version = 16; version >= 14; version--)
            {
                String keyPath = $@"SOFTWARE\Microsoft\Office\{version}.0\Outlook";
                String? bitness = ReadLocalMachineValue(RegistryView.Registry64, keyPath, "Bitness")
                    ?? ReadLocalMachineValue(RegistryView.Registry32, keyPath, "Bitness");

                if (String.IsNullOrWhiteSpace(bitness) == false)
                {
                    return bitness;
                }
            }

            return null;
        }

        /// <summary>
        /// A leading quoted section returns its contents, so "C:\A\B.exe" /x gives C:\A\B.exe.
        /// Otherwise the text up to the first .exe, in any case, is kept, so C:\A\B.exe /x gives
        /// the same path.
        /// </summary>
        private static String? NormalizeExecutablePath(String? command)
        {
            if (String.IsNullOrWhiteSpace(command))
            {
                return null;
            }

            String trimmed = command.Trim();
            if (trimmed.StartsWith("\"", StringComparison.Ordinal))
            {
                // An unterminated quote or an empty pair "" falls through to the .exe search with
                // the leading quote still in the text.
                Int32 closingQuote = trimmed.IndexOf('"', 1);
                if (closingQuote > 1)
                {
                    return trimmed.Substring(1, closingQuote - 1);
                }
            }

            Int32 exeSuffix = trimmed.IndexOf(".exe", StringComparison.OrdinalIgnoreCase);
            // Without .exe, the whole trimmed command is returned as the path.
            if (exeSuffix < 0)
            {
                return trimmed;
            }

            return trimmed.Substring(0, exeSuffix + ".exe".Length).Trim();
        }

        /// <summary>
        /// Returns null for a blank or non-existent path and for any read failure; FileVersion
        /// itself may also be null.
        /// </summary>
        private static String? ReadFileVersion(String? executablePath)
        {
            try
            {
                return String.IsNullOrWhiteSpace(executablePath) == false && File.Exists(executablePath)
                    ? FileVersionInfo.GetVersionInfo(executablePath).FileVersion
                    : null;
            }
            catch
            {
                return null;
            }
        }
    }
}
