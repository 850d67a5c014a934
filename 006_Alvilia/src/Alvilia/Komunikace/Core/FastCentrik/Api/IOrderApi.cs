using System;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;
using Alvilia.Komunikace.Core.Client;
using Alvilia.Komunikace.Core.FastCentrik.Model;

namespace Alvilia.Komunikace.Core.FastCentrik.Api
{
    /// <summary>
    /// The calls of OrderApi, synchronous and asynchronous.
    /// </summary>
    public interface IOrderApi : IOrderApiSync, IOrderApiAsync
    {
    }
}
