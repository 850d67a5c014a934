/*
 * Reads authorization code, card number, card brand and sequence id from fields F, P, J and i of a
 * received message; any field that is absent leaves its property null.
 */
namespace Alvilia.Komunikace;

public class MonetCashbackResponse : MonetMessage
{
    public string AuthorizationCode { get; set; }

    public string CardNumber { get; set; }

    public string CardBrand { get; set; }

    public string SequenceId { get; set; }

    public MonetCashbackResponse(MonetMessage message) : base(message)
    {
        if (Fields.TryGetValue("F", out var value))
        {
            AuthorizationCode = value;
        }

        if (Fields.TryGetValue("P", out var value2))
        {
            CardNumber = value2;
        }

        if (Fields.TryGetValue("J", out var value3))
        {
            CardBrand = value3;
        }

        if (Fields.TryGetValue("i", out var value4))
        {
            SequenceId = value4;
        }
    }
}
