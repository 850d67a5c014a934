/*
 * Access rules for Ukol tasks, layered over the activity rights. New tasks and administrators get
 * full rights. Otherwise the answer depends on whether the logged-in user is the task owner
 * (Uzivatel) or one of its solvers, and on which property is asked about. Properties not covered
 * here fall through to PravaAktivit. GetTypeCriteria filters task lists for non-administrators.
 */
using DevExpress.Data.Filtering;
using Torravio.Framework;
namespace Alvilia.Aplikace;

[AXProxy(typeof(Ukol))]
public class PravaUkolu : PravaAktivit
{
    #region Konstruktory
    public PravaUkolu(AXSpace dataSpace) : base(dataSpace)
    {
    }
    #endregion

    protected override RightEnum GetDataRightEnum(string propertyName = null, object data = null)
    {
        if (data is Ukol uk)
        {
            if (uk.IsNew)
                return RightEnum.WritePlusRemove;

            if (Role.RolePrihlasenehouzivatele?.JeAdministrator == true)
                return RightEnum.WritePlusRemove;

            // A null or blank property name asks about the whole object. The owner or a solver
            // gets full rights there; anyone else falls through every property check below to the
            // base rules.
            if (string.IsNullOrWhiteSpace(propertyName))
            {
                if (uk.Uzivatel.Oid == Uzivatel.OidPrihlasenehoUzivatele || uk.JePrihlasenyUzivatelresitel)
                    return RightEnum.WritePlusRemove;
            }

            if (propertyName == nameof(Ukol.Uzivatel))
                return RightEnum.Read;

            if (propertyName == nameof(Ukol.Telo))
            {
                if (uk.Uzivatel.Oid == Uzivatel.OidPrihlasenehoUzivatele || uk.JePrihlasenyUzivatelresitel)
                    return RightEnum.WritePlusRemove;

                return RightEnum.Read;
            }


            // The planning fields DatumOd, DatumDo, Nazev, Vaha, Resitele, Kategorie and Priorita
            // are editable only by the owner; a solver who is not the owner only reads them.
            if (propertyName == nameof(Aktivita.DatumOd) || propertyName == nameof(Aktivita.DatumDo) || propertyName == nameof(Aktivita.Nazev) || propertyName == nameof(Ukol.Vaha) || propertyName == nameof(Ukol.Resitele) || propertyName == nameof(Aktivita.Kategorie) || propertyName == nameof(Ukol.Priorita))
            {
                if (uk.Uzivatel.Oid == Uzivatel.OidPrihlasenehoUzivatele)
                    return RightEnum.WritePlusRemove;

                return RightEnum.Read;
            }

            // Matched by lower-cased substring, so every property whose name contains splneno in
            // any casing is editable by the owner only.
            if (propertyName?.ToLower().Contains("splneno") == true)
            {
                if (uk.Uzivatel.Oid == Uzivatel.OidPrihlasenehoUzivatele)
                    return RightEnum.WritePlusRemove;

                return RightEnum.Read;
            }

            // The progress fields Prubeh, Reseni and Stav are the reverse: only a solver edits
            // them, and an owner who is not a solver only reads them.
            if (propertyName == nameof(Ukol.Prubeh) || propertyName == nameof(Ukol.Reseni) || propertyName == nameof(Ukol.Stav))
            {
                if (uk.JePrihlasenyUzivatelresitel)
                    return RightEnum.WritePlusRemove;

                return RightEnum.Read;
            }


        }

        return base.GetDataRightEnum(propertyName, data);
    }


    public override CriteriaOperator GetTypeCriteria()
    {
        // Non-administrators see tasks that are not Soukromá, or where they are a solver or the
        // owner. Unlike PravaAktivit, this filter replaces the base criteria instead of being
        // combined with them. Administrators get null.
        if (!Role.RolePrihlasenehouzivatele.JeAdministrator)
        {
            return !CriteriaOperator.Parse($"{nameof(Ukol.Bezpecnost)} = ?", PravaKAktiviteEnum.Soukromá) |
                CriteriaOperator.Parse($"{nameof(Ukol.Resitele)}[{nameof(ResitelUkolu.Resitel)}.{nameof(Uzivatel.Oid)} == ?]", Uzivatel.OidPrihlasenehoUzivatele) |
                CriteriaOperator.Parse($"{nameof(Ukol.Uzivatel)}.{nameof(Uzivatel.Oid)} == ?", Uzivatel.OidPrihlasenehoUzivatele);
        }

        return null;

    }

}
