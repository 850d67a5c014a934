/*
 * Extends activity rights for EmailovaZprava by freezing the sender, recipients and dates once the
 * mail has been saved.
 */
using Torravio.Framework;
namespace Alvilia.Aplikace;

/// <summary>
/// Práva emailu
/// </summary>
[AXProxy(typeof(EmailovaZprava))]
public class PravaEmailu : PravaAktivit
{
    

    #region Konstruktory
    public PravaEmailu(AXSpace dataSpace) : base(dataSpace)
    {


    }


    #endregion
    #region Metody


    protected override RightEnum GetDataRightEnum(string propertyName = null, object data = null)
    {
        // On a new mail these fields stay editable. Every other case, including object-level
        // requests, goes through the ownership and sharing rules of PravaAktivit.
        if (data is EmailovaZprava mail && !mail.IsNew && propertyName != null && propertyName.IsAnyOf(nameof(EmailovaZprava.Odesilatel), nameof(EmailovaZprava.Prijemci), nameof(EmailovaZprava.Datum), nameof(EmailovaZprava.DatumOd), nameof(EmailovaZprava.DatumDo)))
            return RightEnum.Read;

        return base.GetDataRightEnum(propertyName, data);
    }


    #endregion
}
