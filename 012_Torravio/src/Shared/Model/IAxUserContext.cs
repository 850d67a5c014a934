using Microsoft.Extensions.Logging;

namespace Torravio.Shared.Model
{
    /// <summary>
    /// Kontext přihlášeného uživatele.
    /// </summary>
    public interface IAxUserContext
    {
        IAxUser User { get; }
    }

    /// <summary>
    /// Nese kontext, ve kterém se volání provádí: databázi, uživatele a logger.
    /// </summary>
    public interface IAxUserContextHolder
    {
        IAxDatabaseContext DatabaseContext { get; }
        IAxUserContext UserContext { get; }
        ILogger Logger { get; }
    }

    /// <summary>
    /// Kontext role přihlášeného uživatele.
    /// </summary>
    public interface IAxRoleContext
    {
    }

    /// <summary>
    /// Nastavení SMTP serveru aplikace.
    /// </summary>
    public interface IAxSMTPSetting
    {
    }
}
