using Alvilia.Aplikace;

namespace Alvilia.Win;

/// <summary>
/// Represents launch arguments for the Torravio.exe application.
/// </summary>
public sealed class TorravioStartupArguments
{
    /// <summary>
    /// Database server name or address in the format server\instance.
    /// </summary>
    public string Server { get; init; }

    /// <summary>
    /// Database name.
    /// </summary>
    public string Database { get; init; }

    /// <summary>
    /// Database type. Currently supported value is MSSQL.
    /// </summary>
    public string DatabaseType { get; init; }

    /// <summary>
    /// Torravio application user name.
    /// </summary>
    public string ApplicationUserName { get; init; }

    /// <summary>
    /// Torravio application user password.
    /// </summary>
    public string ApplicationPassword { get; init; }

    /// <summary>
    /// Name of the database user used to connect to the database.
    /// </summary>
    public string DatabaseUserName { get; init; }

    /// <summary>
    /// Database user password.
    /// </summary>
    public string DatabasePassword { get; init; }

    /// <summary>
    /// Name of the application library to use at startup.
    /// </summary>
    public string UserLibraryName { get; init; }

    /// <summary>
    /// Runs Torravio in Skype mode.
    /// </summary>
    public bool RunAsSkype { get; init; }
}
