/*
 * Applies shared rules to every Subjekt subtype when it changes. When an object becomes editable,
 * a new one gets default customer and supplier flags chosen by its runtime type. When a child
 * object is committed, the GUID is refreshed and related objects are revalidated. Both branches
 * run before the base handler, which is called last. PropertiesToValidate extends the base list
 * with the Firma property.
 */
using System.Collections.ObjectModel;
using Torravio.Framework;
using Alvilia.Komunikace.Core;

namespace Alvilia.Aplikace
{
    /// <summary>
    ///   Vzhledem k tomu, že Subjekt je předek Firmy i Pobocky, je třeba validaci
    /// u každého z těchto typů povinně sjednotit do DataRules tohoto objektu.
    /// 
    /// </summary>
    ///
    public class SubjektDataRules<T> : Validace<T>
        where T : Subjekt
    {
        public SubjektDataRules(AXSpace dataSpace)
            : base(dataSpace)
        {
        }
		#region DevRide - nasledujici kod do formy dodat nelze

        public override void OnChanged(T data, IAXObjectChangedEventArgs e)
        {
            if (e.Reason == IAXObjectChangedReasonEnum.BecomeEditable)
            {
                // Defaults are set only for unsaved objects, so existing records keep their stored
                // flags when reopened.
                if (data.IsNew)
                {
                    // Type checks run in this order: a Firma is both customer and supplier, a
                    // Pobocka only a customer, and any other Subjekt subtype neither.
                    if (data is Firma)
                    {
                        data.JeOdberatel = true;
                        data.JeDodavatel = true;
                        if (SupervisorKlasikCore.JeYpsilon)
                        {
                            data.Popis = AplikaceHelperCore.AddTextToHTMLText(data.Popis, AplikaceHelperCore.Implementace.tabulkakolek); // pouze tyto Implementace využívají zákl. popis subjektu 
                        }
                    }
                    else if (data is Pobocka)
                    {
                        data.JeOdberatel = true;
                        data.JeDodavatel = false;
                    }
                    else
                    {
                        data.JeOdberatel = false;
                        data.JeDodavatel = false;
                    }
                }
                // This is not limited to new objects: NactiFakeSlevy runs for any object whose
                // event reports BecomeEditable.
                if (e.BecomeEditable)
                    data.NactiFakeSlevy();
            }
            // Only a committed child with no property name triggers this block. Setting
            // PotlacitNacteniGUID on the object skips the GUID refresh and the revalidation of
            // both Vazby and Podsubjekty.
            if (string.IsNullOrWhiteSpace(e.PropertyName) && e.Reason == IAXObjectChangedReasonEnum.CommitedChildObject)
            {
                if (!data.PotlacitNacteniGUID)
                {
                    data.RefreshAXGUID();
                    foreach (var d in data.Vazby)
                    {
                        d.ForceObjectValidation();
                    }
                    foreach (var sub in data.Podsubjekty)
                    {
                        sub.ForceObjectValidation();
                    }
                }
            }

            base.OnChanged(data, e);
        }


        public override Collection<string> PropertiesToValidate
        {
            get
            {
                var props = base.PropertiesToValidate;
                props.Add(nameof(Firma)); // při skrytí není rules aktivní?
                return props;
            }
        }

		#endregion
	}
}
