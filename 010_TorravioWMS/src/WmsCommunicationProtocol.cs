/*
 * Wire protocols a transport can offer; JSON, valued 1, is the only one.
 */
namespace Torravio.WMS
{
    public enum WmsCommunicationProtocol
    {
        Json = 1
    }
}
