/*
 * Plain data carrier: integer Oid and DataInfoOid, plus Guid, DataInfoName and two more strings.
 */
namespace Torravio.Framework;

public class ZmenaUDat
{
    public int Oid { get; set; }
    public string Guid { get; set; }
    public int DataInfoOid { get; set; }
    public string DataInfoName { get; set; }
    public string KratkyPopis { get; set; }
    public string DlouhyPopis { get; set; }
}
