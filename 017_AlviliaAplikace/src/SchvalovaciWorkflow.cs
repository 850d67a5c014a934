/*
 * Code-list record for an approval workflow that stores a schema string and a description, asks
 * for a generated GUID, and uses the schema as its short description.
 */
using Torravio.Framework;
using DevExpress.Xpo;

namespace Alvilia.Aplikace;

[DataInfo("Schvalovací workflow")]
[Ciselnik()]
public class SchvalovaciWorkflow : DatovyObjekt
{
    public SchvalovaciWorkflow(Session session) : base(session) { }

    string _Schema;
    [AXBindable("Schema")]
    public string Schema
    {
        get { return GetMemberValue(nameof(Schema), ref _Schema); }
        set { SetMemberValue(nameof(Schema), value, ref _Schema); }
    }

    string _Popis;
    [AXBindable("Popis")]
    public string Popis
    {
        get { return GetMemberValue(nameof(Popis), ref _Popis); }
        set { SetMemberValue(nameof(Popis), value, ref _Popis); }
    }

    public override bool GenerujeGUID => true;

    public override string DejKratkyPopis()
    {
        // Null when no schema has been set.
        return this.Schema;
    }
}
