// Stand-in for DevExpress.DataAccess.Json (DevExpress isn't served): where a JSON data source reads from.
using System;

namespace DevExpress.DataAccess.Json
{
    public abstract class JsonSourceBase
    {
    }

    public class UriJsonSource : JsonSourceBase
    {
        public UriJsonSource() { }
        public UriJsonSource(Uri uri) { Uri = uri; }
        public Uri Uri { get; set; }
    }

    public class CustomJsonSource : JsonSourceBase
    {
        public CustomJsonSource() { }
        public CustomJsonSource(string json) { Json = json; }
        public string Json { get; set; }
    }
}
