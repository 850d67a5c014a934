namespace Alvilia.Komunikace;

/// <summary>
/// SQL login of one client database as TorravioAPI resolves it.
/// </summary>
public sealed record TorravioDatabaseCredentials(string Server, string UserName, string Password);
