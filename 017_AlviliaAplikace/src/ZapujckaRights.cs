/*
 * Loan-specific access rules layered on the order rights from PravaKZakazkam. HasDataRight blocks
 * adding rows to a finally invoiced loan. GetDataRightEnum decides per property whether it is
 * editable, read-only or hidden, based on the loan's reservation state, loan state and rows.
 * JeKonecneVyuctovana is the shared test for final invoicing and is also reachable from other code
 * in the assembly.
 */
namespace Alvilia.Aplikace;

using Alvilia.Aplikace;
using Torravio.Framework;
using System.Linq;

#nullable enable

/// <summary>
/// Implementace práv pro zakázku zápůjčky (Zapujcka)
/// Dědí od PravaKZakazkam a rozšiřuje o specifické kontroly pro zápůjčky
/// </summary>
[AXProxy(typeof(Zapujcka))]
public class ZapujckaRights : PravaKZakazkam
{
    #region Konstruktor

    public ZapujckaRights(AXSpace dataSpace)
        : base(dataSpace)
    {
    }
    #endregion Konstruktor


    #region Override metody pro práva

    /// <summary>
    /// Kontroluje práva k modifikaci zápůjčky s dodatečnými omezeními
    /// </summary>
    public override ActionResult HasDataRight(RightEnum rightType, string? propertyName = null, object? data = null)
    {
        // The base check runs first and any denial is returned unchanged, so these rules can only
        // narrow rights.
        ActionResult result = base.HasDataRight(rightType, propertyName, data);
        if (!result.Result)
            return result;
        // Dodatečné kontroly pro zápůjčky
        if (rightType == RightEnum.Insert)
        {
            if (propertyName == "Radky")
            {
                if (data is Zapujcka zapujcka)
                {
                    // Adding a row to a finally invoiced loan fails unless RadekZapujckyRights
                    // allows correcting such loans.
                    if (JeKonecneVyuctovana(zapujcka))
                        if (!RadekZapujckyRights.MaPravoOpravitKonecneVyuctovaneZapujcky())
                            return new ActionResult(false, "Do konečně vyúčtované zápůjčky nelze přidat řádek");
                }
            }
        }

        return result;
    }

    /// <summary>
    /// Určuje typ práva potřebného pro modifikaci
    /// </summary>
    protected override RightEnum GetDataRightEnum(string? propertyName = null, object? data = null)
    {
        // Later checks either overwrite this value or return early, so their order matters. For
        // example, StavRezervace returns Read at once when any row has a RadekVydeje.
        RightEnum result = base.GetDataRightEnum(propertyName, data);

        // Specifická pravidla pro zápůjčky
        if (data is Zapujcka zapujcka)
        {
            // This property is hidden before any other rule is applied.
            if (propertyName == "PovolenaEditaceVyuctovanych")
            {
                return RightEnum.None;
            }
            if ((propertyName == "StavZapujcky") ||
                (propertyName == "PrubezneDLpoDen") ||
                (propertyName == "KonecneDLpoDen") ||
                (propertyName == "PrubezneDLProdejpoDen"))
            {
                result = RightEnum.Read;
            }

            if (propertyName == "DatumUkonceni")
            {
                // DatumUkonceni stays editable only when the reservation state is Zápůjčka and the
                // loan state is Vráceno or Zapůjčeno.
                if ((zapujcka.StavRezervace != Zapujcka.StavRezervaceEnum.Zápůjčka) || (zapujcka.StavZapujcky != StavZapujckyEnum.Vráceno && zapujcka.StavZapujcky != StavZapujckyEnum.Zapůjčeno))
                {
                    result = RightEnum.Read;
                }
            }
            if (propertyName == "PeriodaPrubeznehoVyuctovani")
            {
                // The period is hidden unless the variant is Dle_periody.
                if (zapujcka.PrubezneVyuctovat != VariantaPrubeznehoVyuctovaniEnum.Dle_periody)
                {
                    result = RightEnum.None;
                }
            }
            if (propertyName == "StavRezervace")
            {
                if (zapujcka.Radky.Any(x => x.RadekVydeje != null))
                {
                    return RightEnum.Read;
                }
            }
            // This relies on enum order, so every state declared after Zapůjčeno locks the start
            // date and the planned end date.
            if (zapujcka.StavZapujcky > StavZapujckyEnum.Zapůjčeno)
            {
                if (propertyName == "DatumUkonceniPlan" || propertyName == "DatumZahajeni")
                    return RightEnum.Read;

            }
            // A reservation that is not yet a loan locks the loan dates, while an actual loan
            // locks its reservation dates instead.
            if (zapujcka.StavRezervace != Zapujcka.StavRezervaceEnum.Zápůjčka)
            {
                if (propertyName == "DatumUkonceniPlan" || propertyName == "DatumZahajeni" || propertyName == "DatumUkonceni")
                {
                    return RightEnum.Read;
                }
            }
            else
            {
                if (propertyName == "DatumRezervaceOd" || propertyName == "DatumRezervaceDo")
                    return RightEnum.Read;
            }

        }

        return result;
    }

    /// <summary>
    /// The loan counts as finally invoiced when KonecneDLpoDen is set or any row invoice link of
    /// kind DL_konečný exists. A null loan yields false.
    /// </summary>
    internal static bool JeKonecneVyuctovana(Zapujcka? zapujcka)
        => zapujcka?.KonecneDLpoDen != null || (zapujcka?.DejVazbyVyuctovaniRadkuZapujcky([DruhDokladuZapujckyEnum.DL_konečný])?.Any() ?? false);


    /// <summary>
    /// Kontroluje dodatečná práva specifická pro zápůjčky
    /// </summary>
    protected override ActionResult HasCustomDataRight(RightEnum rightType, object data)
    {
        ActionResult result = base.HasCustomDataRight(rightType, data);

        // Kontroly specifické pro zápůjčky
        if (data is Zapujcka zapujcka && result.Result && rightType == RightEnum.Write)
        {
            // For Write on a loan in state Vyúčtováno_DL, this returns a successful result with a
            // message instead of the base result.
            if (zapujcka.StavZapujcky == StavZapujckyEnum.Vyúčtováno_DL)
            {
                return new ActionResult(true, "Zápůjčka je již vyúčtována DL");
            }

        }

        return result;
    }
    #endregion Override metody pro práva
}
