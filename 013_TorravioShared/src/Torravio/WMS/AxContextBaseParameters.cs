/*
 * Lets parameter objects carry an optional user context for error logging. Context is left out of
 * System.Text.Json output, and LogError does nothing while Context is unset.
 */
using System;
using Torravio.Framework;
using Torravio.Shared.Model;
using System.Text.Json.Serialization;

namespace Torravio.WMS
{
    public class AxContextBaseParameters
    {
        [JsonIgnore]
        public IAxUserContextHolder? Context { get; set; }

        public void SetContext(IAxUserContextHolder context)
        {
            Context = context;
        }

        public void LogError(Exception ex)
        {
            if (Context == null)
                return;

            Context.LogError(ex);
        }
    }
}
