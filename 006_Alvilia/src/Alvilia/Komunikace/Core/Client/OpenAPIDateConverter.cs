using Newtonsoft.Json.Converters;

namespace Alvilia.Komunikace.Core.Client
{
    /// <summary>
    /// Reads and writes a date-only value ("yyyy-MM-dd").
    /// </summary>
    public class OpenAPIDateConverter : IsoDateTimeConverter
    {
        public OpenAPIDateConverter()
        {
            DateTimeFormat = "yyyy-MM-dd";
        }
    }
}
