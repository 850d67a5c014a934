/*
 * Keeps a link's typed references and its GUID target consistent, and fills in the linked activity
 * from the target. A new Objekt chooses, by its DataInfo key, whether Subjekt or Zakazka is loaded
 * and clears the other. A new Subjekt writes its GUID back to Objekt. When the activity or target
 * changes, an unnamed activity takes the target's short description, and a postal message takes
 * the street, town and postcode of a Subjekt's seat.
 */
using Torravio.Framework;
using System.Collections.ObjectModel;

namespace Alvilia.Aplikace
{
    [AXProxy(typeof(VazbaAktivityNaGUID))]
    public class VazbaAktivityNaGUIDValidace : AXDataRule<VazbaAktivityNaGUID>
    {
        public VazbaAktivityNaGUIDValidace(AXSpace dataSpace) : base(dataSpace)
        {
        }

        public override void OnChanged(VazbaAktivityNaGUID data, IAXObjectChangedEventArgs e)
        {
            if (e.IsPropertyChanged(nameof(VazbaAktivityNaGUID.Objekt)) && data.Objekt != null)
            {
                if (data.Objekt.DataInfo.Oid == SupervisorKlasikCore.DejKlicDataInfa(typeof(VazbaOsoby)))
                {

                    // GUIDs are compared first, so a Subjekt that already points at this target is
                    // not assigned again.
                    if (data.Subjekt?.GUID?.GUID != data.Objekt.GUID)
                        data.Subjekt = data.Objekt.DejDatovyObjekt() as VazbaOsoby;
                }
                else
                    data.Subjekt = null;

                // Zakazka is handled the same way. A target of any other type leaves both Subjekt
                // and Zakazka null.
                if (data.Objekt.DataInfo.Oid == SupervisorKlasikCore.DejKlicDataInfa(typeof(Zakazka)))
                {

                    if (data?.Zakazka?.GUID?.GUID != data.Objekt.GUID)
                        data.Zakazka = data.Objekt.DejDatovyObjekt() as Zakazka;
                }
                else
                    data.Zakazka = null;
            }

            if (e.IsPropertyChanged(nameof(VazbaAktivityNaGUID.Subjekt)))
            {
                // Only a non-null Subjekt is copied back, so clearing Subjekt leaves Objekt
                // unchanged.
                if (data.Subjekt != null)
                    data.Objekt = data.Subjekt.GUID;
            }

            if (e.IsPropertyChanged(nameof(Aktivita)) || e.IsPropertyChanged(nameof(VazbaAktivityNaGUID.Objekt)))
            {
                if (data.Aktivita != null && data.Objekt != null)
                {
                    // An existing name is never overwritten; only a null Nazev is filled.
                    if (data.Aktivita.Nazev == null)
                        data.Aktivita.Nazev = data.Objekt.KratkyPopis;

                    if (data.Aktivita is PostovniZprava postovniZprava)
                    {
                        var objekt = data.Objekt.DejDatovyObjekt();
                        if (objekt is Subjekt subjekt)
                        {
                            // The address is copied only when both the seat and the message's
                            // address exist. No new address object is created.
                            if (subjekt.Sidlo != null && postovniZprava.Adresa != null)
                            {
                                postovniZprava.Adresa.Ulice = subjekt.Sidlo.Ulice;
                                postovniZprava.Adresa.Obec = subjekt.Sidlo.Obec;
                                postovniZprava.Adresa.PSC = subjekt.Sidlo.PSC;
                            }
                        }


                    }
                }
            }

            // The base rules run after these adjustments.
            base.OnChanged(data, e);
        }

        /// <summary>
        /// Gets properties to validate for changes
        /// </summary>
        /// <value>The properties to validate.</value>
        public override Collection<string> PropertiesToValidate
        {

            get
            {
                var properties = base.PropertiesToValidate;

                properties.Add(nameof(VazbaAktivityNaGUID.Objekt));
                properties.Add(nameof(VazbaAktivityNaGUID.Aktivita));
                properties.Add(nameof(VazbaAktivityNaGUID.Subjekt));
                return properties;
            }
        }
    }
}
