/*
 * Wraps a parsed reversal reply and copies its receipt from field "t" when that field is present.
 */
namespace Alvilia.Komunikace
{
    public class GpeReversalResponse : GpeMessage
    {
        public string Receipt { get; set; }

        public GpeReversalResponse(GpeMessage message) : base(message)
        {
            // Initialize reversal-specific fields
            if (Fields.TryGetValue("t", out var receipt))
                Receipt = receipt;
        }
    }
}
