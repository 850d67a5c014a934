/*
 * Persists a GUID together with a key type from TypKliceEnum; both are stored by member name
 * through the base object's typed member-value methods, and GenerujeGUID is overridden to true.
 */
using System;
using Torravio.Framework;
using DevExpress.Xpo;

namespace Alvilia.Aplikace;

[DataInfo("Security key")]
public class SecurityKey : DatovyObjekt
{
    public enum TypKliceEnum
    {
        KBClientRegistrationKey,
        KBOauthKey,
        KBAccountDirectAccessKey
    }

    public override bool GenerujeGUID => true;

    public SecurityKey(Session session) : base(session)
    {

    }

    [AXBindable("GUID objektu")]
    public Guid ObjectGuid { get => GetMemberValue<Guid>(nameof(ObjectGuid)); set => SetMemberValue<Guid>(value, nameof(ObjectGuid)); }

    [AXBindable("Typ")]
    public TypKliceEnum Typ { get => GetMemberValue<TypKliceEnum>(nameof(Typ)); set => SetMemberValue<TypKliceEnum>(value, nameof(Typ)); }
}
