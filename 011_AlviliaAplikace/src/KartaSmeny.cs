/*
 * Card form for PracovniSmena records. Before saving, it runs the base pre-save step and then
 * forces validation of the first object in the form's collection.
 */
using Torravio.Framework;
using Alvilia.Aplikace.Forms;

namespace Alvilia.Aplikace;

/// <summary>
/// Formulář pracovní směny.
/// </summary>
public class KartaSmeny : FormKarta<PracovniSmena>
{
    /// <summary>
    /// Konstruktor formuláře.
    /// </summary>
    /// <param name="task">Úloha formuláře.</param>
    public KartaSmeny(AXFormTask task) : base(task) {}

	/// <inheritdoc />
	protected override void PredUlozit()
	{
		base.PredUlozit();
		// Validation is skipped when the collection is empty or its first item is not an
		// IAXObject; later items are not forced here.
		if (Collection.Count > 0 && Collection.Collection[0] is IAXObject)
		{
			//nejdrive zvalidujeme
			DataSpace.ForceObjectValidation((IAXObject)Collection.Collection[0]);
        }

        if (FocusedDataObject != null)
        {
            foreach(PohybPrace pohyb in FocusedDataObject.PohybyPrace)
            {
                PozadavekNaPraci pozadavek = pohyb.Pozadavek;
            }
        }
    }
}
