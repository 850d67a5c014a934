/*
 * Plain data holder: two integer keys, a Criteria string, a RightEnum Prava value and ClenDat,
 * which starts empty.
 */
using Torravio.Framework;
using DevExpress.Xpo;

namespace Alvilia.Aplikace;

public sealed class AclZaznam
{
    public int OidDataInfa   { get; set; }
    public int OidRady       { get; set; }
    public string Criteria   { get; set; }
    public RightEnum Prava   { get; set; }
    public string ClenDat    { get; set; } = string.Empty;
}
