/*
 * Holds a data value, the member name and a data description.
 */
using Torravio.Framework;

namespace Alvilia.Aplikace;

public struct DataStruct
{
    public object Data;
    public string JakoClen;
    public IAXDataDescription Objektu;
}
