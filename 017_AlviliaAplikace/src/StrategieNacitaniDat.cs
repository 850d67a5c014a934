/*
 * Stores a named strategy text of unlimited length attached to a DataInfo record.
 */
using Torravio.Framework;
using DevExpress.Xpo;

namespace Alvilia.Aplikace;

[DataInfo("Strategie načítání dat")]
public class StrategieNacitaniDat : DatovyObjekt
{
    public StrategieNacitaniDat(Session session) : base(session)
    {
    }

    public override bool GenerujeGUID => false;

    private DataInfo _Info;
    /// <summary>
    /// The association name must match the one on the DataInfo side for XPO to pair both ends;
    /// Indexed adds Nazev to the index on Info, so lookups by both columns use one index.
    /// </summary>
    [AXBindable("Info")]
    [Association("DataInfo-StrategieNacitaniDat")]
    [Indexed(nameof(Nazev))]
    public DataInfo Info { get => GetMemberValue(ref _Info); set => SetMemberValue(ref _Info, value); }

    private string _Nazev;
    [AXBindable("Nazev")]
    public string Nazev { get => GetMemberValue(ref _Nazev); set => SetMemberValue(ref _Nazev, value); }

    private string _Strategie;
    [AXBindable("Strategie")]
    [Size(SizeAttribute.Unlimited)]
    public string Strategie { get => GetMemberValue(ref _Strategie); set => SetMemberValue(ref _Strategie, value); }
}
