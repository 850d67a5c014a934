using System;
using System.Collections.Generic;

namespace Alvilia.Komunikace.Core.Client
{
    /// <summary>
    /// The parts of one request an API method fills in before the client sends it.
    /// </summary>
    public class RequestOptions
    {
        public Dictionary<string, string> PathParameters { get; set; } = new Dictionary<string, string>();
        public Multimap<string, string> QueryParameters { get; set; } = new Multimap<string, string>();
        public Multimap<string, string> HeaderParameters { get; set; } = new Multimap<string, string>(StringComparer.OrdinalIgnoreCase);
        public object Data { get; set; }
        public string Operation { get; set; }
        public int OperationIndex { get; set; }
    }
}
