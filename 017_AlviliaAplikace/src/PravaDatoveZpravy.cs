/*
 * Makes message identity and delivery fields of a DatovaZprava read-only; every other decision
 * comes from PravaKDatum.
 */
using Alvilia.Aplikace;
using Torravio.Framework;

namespace Alvilia.Aplikace;

/// <summary>
/// Práva datové zprávy
/// </summary>
[AXProxy(typeof(DatovaZprava))]
public class PravaDatoveZpravy : PravaKDatum
{

    #region Konstruktory
    public PravaDatoveZpravy(AXSpace dataSpace) : base(dataSpace)
    {
    }
    #endregion

    /// <summary>
    /// A new message locks ID, SmerPosty, Dodano, Doruceno and StavZpravy. A saved message also
    /// locks the sender and recipient name and ID, and Poznamka. Object-level requests with a null
    /// property name, and unlisted properties, go to the base rights.
    /// </summary>
    protected override RightEnum GetDataRightEnum(string propertyName = null, object data = null)
    {
        if (data is DatovaZprava zpr)
        {
            if (zpr.IsNew)
            {
                if (propertyName is not null && propertyName.IsAnyOf(nameof(DatovaZprava.ID), nameof(DatovaZprava.SmerPosty), nameof(DatovaZprava.Dodano), nameof(DatovaZprava.Doruceno), nameof(DatovaZprava.StavZpravy)))
                {
                    return RightEnum.Read;
                }
            }
            else
            {
                if (propertyName is not null && propertyName.IsAnyOf(nameof(DatovaZprava.ID), nameof(DatovaZprava.SmerPosty), nameof(DatovaZprava.Dodano), nameof(DatovaZprava.Doruceno), nameof(DatovaZprava.StavZpravy), nameof(DatovaZprava.OdesilatelNazev), nameof(DatovaZprava.OdesilatelID), nameof(DatovaZprava.PrijemceNazev), nameof(DatovaZprava.PrijemceID), nameof(DatovaZprava.Poznamka)))
                    return RightEnum.Read;
            }
        }
        return base.GetDataRightEnum(propertyName, data);
    }

}
