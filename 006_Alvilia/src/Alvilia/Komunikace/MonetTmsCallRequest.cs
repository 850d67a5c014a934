/*
 * Requests a type 90 call with protocol N1 in maintenance mode, otherwise B1.
 */
namespace Alvilia.Komunikace;

public class MonetTmsCallRequest : MonetMessage
{
    public MonetTmsCallRequest(bool maintenance = false)
    {
        MessageType = "90";
        Header.ProtocolType = maintenance ? "N1" : "B1";
    }
}
