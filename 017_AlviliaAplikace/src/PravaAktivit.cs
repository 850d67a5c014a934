/*
 * Computes access rights for activities: per-object and per-property rights in GetDataRightEnum,
 * and a list filter in GetTypeCriteria. Both are keyed to the logged-in user's Oid. The e-mail and
 * task rights classes override GetDataRightEnum and call back here for cases they do not handle.
 */
using Torravio.Framework;
using DevExpress.Data.Filtering;

namespace Alvilia.Aplikace;

/// <summary>
/// Práva aktivit
/// </summary>
[AXProxy(typeof(Aktivita), typeof(Udalost), typeof(Poznamka), typeof(Schuzka), typeof(TelefonniHovor))]
public class PravaAktivit : PravaKDatum
{
    

    #region Konstruktory
    public PravaAktivit(AXSpace dataSpace) : base(dataSpace)
    {


    }


    #endregion
    #region Metody


    /// <summary>
    /// The first match wins. The Uzivatel property is read-only for any data. A new activity is
    /// fully editable. No owner, the user's own activity, Volná security or an admin user give full
    /// rights. A Uzivatele entry for the user with PravoEditace gives Write without remove, and
    /// anything else is read-only.
    /// </summary>
    protected override RightEnum GetDataRightEnum(string propertyName = null, object data = null)
    {
        if (propertyName == nameof(Aktivita.Uzivatel)) return RightEnum.Read;

        if (data is Aktivita ac)
        {
            if (ac.IsNew)
                return RightEnum.WritePlusRemove;

            if (ac.Uzivatel == null ||
                ac.Uzivatel.Oid == Uzivatel.OidPrihlasenehoUzivatele ||
                ac.Bezpecnost == Aktivita.PravaKAktiviteEnum.Volná ||
                Uzivatel.PrihlasenehyUzivatel.IsAdmin
                )
                return RightEnum.WritePlusRemove;

            if (ac.Uzivatele.Any(x => x.Uzivatel != null && x.Uzivatel.Oid == Uzivatel.OidPrihlasenehoUzivatele && x.PravoEditace == true))
                return RightEnum.Write;

            return RightEnum.Read;
        }

        return base.GetDataRightEnum(propertyName, data);
    }


    public override CriteriaOperator GetTypeCriteria()
    {
        // Only a role holding all three of PravoSpravce, PravoMzdy and PravoCitliveUdaje gets
        // null. Every other user keeps the base criteria narrowed to activities that are not
        // Soukromá or that list them among Uzivatele.
        if (Uzivatel.PrihlasenehyUzivatel.Role.PravoSpravce &&
            Uzivatel.PrihlasenehyUzivatel.Role.PravoMzdy &&
            Uzivatel.PrihlasenehyUzivatel.Role.PravoCitliveUdaje)
        {
            return null;
        }

        return base.GetTypeCriteria() & (!CriteriaOperator.Parse($"{nameof(Aktivita.Bezpecnost)} = ?", Aktivita.PravaKAktiviteEnum.Soukromá) |
                CriteriaOperator.Parse($"{nameof(Aktivita.Uzivatele)}[{nameof(UzivatelAktivity.Uzivatel)}.{nameof(Uzivatel.Oid)} = ?]", Uzivatel.OidPrihlasenehoUzivatele));
    }


    #endregion
}
