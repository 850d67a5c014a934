/*
 * Supplies UI metadata for Subjekt and its subtypes: the concrete types a Subjekt value may take,
 * and a traffic-light image for Firma and Pobocka records based on their credit check.
 * SubjektMetaData closes the generic base over Subjekt itself, and the base can be closed over any
 * Subjekt subtype through its type parameter.
 */
using System.Collections.Generic;
using Torravio.Framework;

namespace Alvilia.Aplikace
{
    [AXProxy(typeof(Subjekt))]
    public class SubjektMetaData : SubjektMetaDataBase<Subjekt>
    {
        /// <summary>
        /// Delegates unchanged to the base lookup.
        /// </summary>
        public override string IsFulltext(string propertyName)
        {
            return base.IsFulltext(propertyName);
        }
    }
    public class SubjektMetaDataBase<T> : Metadata<T>
        where T : Subjekt
    {
        /// <summary>
        /// With a property name the base decides. With none, the answer is the three concrete types
        /// Firma, Pobocka and Osoba.
        /// </summary>
        public override IList<System.Type> GetAssignableDataTypes(string propertyName = null)
        {
            if (propertyName != null)
                return base.GetAssignableDataTypes(propertyName);

            return new List<System.Type> { typeof(Firma), typeof(Pobocka), typeof(Osoba) };
        }

		#region DevRide - nasledujici kod do formy dodat nelze

        public override string GetImageName(string propertyName = null, IAXDataDescription data = null)
        {
            if (data != null)
            {
                // Only the object's own image is replaced, that is, with no property name or one
                // containing DataInfo. Any other property falls through to the base.
                if (propertyName == null || propertyName.Contains("DataInfo"))
                {
                    int saturace = 0;
                    if (data is Firma || data is Pobocka)
                    {
                        saturace = data.GetValue<int>(nameof(Firma.CreditCheck), 0);
                    }
                    // For a Pobocka, the value read above is overwritten by the CreditCheck read
                    // through the Firma path, so a branch shows its firm's rating.
                    if (data is Pobocka)
                    {
                        saturace = data.GetValue<int>("Firma.CreditCheck", 0);
                    }
                    // Values 1, 2 and 3 map to good, warning and bad. A 0, which is the default
                    // when no value is found, or any other number falls through to the base image.
                    switch (saturace)
                    {
                        case 1:
                            {
                                return "semaforGood";
                            }
                        case 2:
                            {
                                return "semaforWarning";
                            }
                        case 3:
                            {
                                return "semaforBad";
                            }
                    }
                }
            }

            return base.GetImageName(propertyName, data);
        }
		#endregion
	}
}
