/*
 * Decides who may change the user entries attached to an activity, depending on whether the
 * logged-in user owns that activity.
 */
using Torravio.Framework;
namespace Alvilia.Aplikace;

/// <summary>
/// Práva uživatele aktivit
/// </summary>
[AXProxy(typeof(UzivatelAktivity))]
public class PravaUzivateluAktivit : PravaKDatum
{
    

    public PravaUzivateluAktivit(AXSpace dataSpace) : base(dataSpace)
    {


    }


    /// <summary>
    /// The order matters. An object-level request is fully allowed for an unattached entry or for
    /// the activity owner. SynchronizovatOutlook is editable on any entry that has a user. The
    /// owner's own entry (JeMajitel) is otherwise read-only, and other entries are editable only by
    /// the activity owner. An entry without a user, like every unmatched case, ends in full rights
    /// instead of going to the base rules.
    /// </summary>
    protected override RightEnum GetDataRightEnum(string propertyName = null, object data = null)
    {
        if (data is UzivatelAktivity user)
        {
            if (propertyName == null)
            {
                if (user.Aktivita == null || user.Aktivita.Uzivatel.Oid == Uzivatel.OidPrihlasenehoUzivatele)
                    return RightEnum.WritePlusRemove;
            }

            if (user.Uzivatel != null)
            {
                if (propertyName == nameof(UzivatelAktivity.SynchronizovatOutlook))
                    return RightEnum.WritePlusRemove;

                if (user.JeMajitel == true)
                    return RightEnum.Read;


                if (user.Aktivita == null || user.Aktivita.Uzivatel.Oid == Uzivatel.OidPrihlasenehoUzivatele)
                    return RightEnum.WritePlusRemove;

                return RightEnum.Read;
            }
            else
            {
                if (user.Aktivita != null && user.Aktivita.Uzivatel != null)
                    return RightEnum.WritePlusRemove;
            }



        }

        return RightEnum.WritePlusRemove;
    }


}
