/*
 * Sends one POST with a JSON filter and returns the parsed list of matches through an ApiClient
 * built from a configuration merged over the global one. The client only reports failures. The
 * ExceptionFactory turns them into exceptions after the call returns.
 */
using System;
using Alvilia.Komunikace.Core.Client;
using Alvilia.Komunikace.Core.Model;

namespace Alvilia.Komunikace.Core.Api
{
    /// <summary>
    /// ARES address standardization: a free-text address to the matching standardized addresses.
    /// </summary>
    public class StandardizovaneAdresyApi : IApiAccessor
    {
        public StandardizovaneAdresyApi(string basePath)
        {
            this.Configuration = Alvilia.Komunikace.Core.Client.Configuration.MergeConfigurations(
                GlobalConfiguration.Instance,
                new Alvilia.Komunikace.Core.Client.Configuration { BasePath = basePath });
            this.Client = new ApiClient(this.Configuration.BasePath);
            this.ExceptionFactory = Alvilia.Komunikace.Core.Client.Configuration.DefaultExceptionFactory;
        }

        public ISynchronousClient Client { get; set; }
        public IReadableConfiguration Configuration { get; set; }
        public ExceptionFactory ExceptionFactory { get; set; }

        public string GetBasePath() => this.Configuration.BasePath;

        public StandardizovaneAdresySeznam VyhledejStandardizovaneAdresy(StandardizovanaAdresaFiltr? standardizovanaAdresaFiltr = null, int operationIndex = 0)
        {
            var options = new RequestOptions { Operation = "StandardizovaneAdresyApi.VyhledejStandardizovaneAdresy", OperationIndex = operationIndex, Data = standardizovanaAdresaFiltr };
            options.HeaderParameters.Add("Content-Type", "application/json");
            options.HeaderParameters.Add("Accept", "application/json");

            // Passing this.Configuration makes the URL, the headers and the timeout come from the
            // merged settings.
            var response = this.Client.Post<StandardizovaneAdresySeznam>("/standardizovane-adresy/vyhledat", options, this.Configuration);
            // If ExceptionFactory is set to null, nothing is thrown and a failed call returns a
            // default Data.
            Exception exception = ExceptionFactory?.Invoke("VyhledejStandardizovaneAdresy", response);
            if (exception != null) throw exception;
            return response.Data;
        }
    }
}
