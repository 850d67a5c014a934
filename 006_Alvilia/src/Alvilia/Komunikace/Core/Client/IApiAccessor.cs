using System;

namespace Alvilia.Komunikace.Core.Client
{
    /// <summary>
    /// What every API class exposes: its configuration, base path and exception factory.
    /// </summary>
    public interface IApiAccessor
    {
        IReadableConfiguration Configuration { get; set; }
        string GetBasePath();
        ExceptionFactory ExceptionFactory { get; set; }
    }
}
