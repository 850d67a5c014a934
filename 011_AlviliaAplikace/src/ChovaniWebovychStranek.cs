/*
 * Defines the behaviour for WebovaStranka: a jump from a string value opens it as a URL, and other
 * values go to the contact base behaviour.
 */
using Torravio.Framework;
namespace Alvilia.Aplikace;

[AXProxy(typeof(WebovaStranka))]
public class ChovaniWebovychStranek : ChovaniKontaktu
{
    public override void OdskocZDat(object data, string jakodClen, IAXDataDescription dat, IAXInteractive zPrvku)
    {
        if (data is string s)
        {
            SupervisorCore.OpenUrl(s);
        }
        else
            base.OdskocZDat(data, jakodClen, dat, zPrvku);
    }
}
