using Torravio.Framework;
using System;
using System.Collections.ObjectModel;
using System.Linq;
using DevExpress.Xpo;

using static Alvilia.Aplikace.StavZakazky;

namespace Alvilia.Aplikace
{
    [AXProxy(typeof(VyrobniZakazka))]
    public class VyrobniZakazkaValidace : ZakazkaValidaceBase<VyrobniZakazka>
    {
        /// <summary>
        ///     Default constructor.
        /// </summary>
        /// <param name="dataSpace"></param>
        public VyrobniZakazkaValidace(AXSpace dataSpace) : base(dataSpace)
        {
        }

        public override void OnChanged(VyrobniZakazka data, IAXObjectChangedEventArgs e)
        {
            // On save, the state is recomputed from dates and invoicing before the base handling
            // runs, so the base sees the derived state.
            if (e.Reason == IAXObjectChangedReasonEnum.Save)
            {
                NastavStavVyrobniZakazky(data);
            }

            base.OnChanged(data, e);

            // The base gives a new order a planned start of now. A new production order starts
            // without one, so its first save yields Přijato unless a date is entered meanwhile.
            if (e.Reason == IAXObjectChangedReasonEnum.ContainerBeforeNew && data.IsNew)
            {
                data.DatumZahajeniPlan = null;
            }

            // This runs on every member change while the object is new, but only fills in
            // DatumVzniku and the centre while they are still unset.
            if (e.Reason == IAXObjectChangedReasonEnum.MemberChanged && data.IsNew)
            {
                var stredisko = Role.RolePrihlasenehouzivatele?.Stredisko;
                if (stredisko != null && data.Stredisko == null)
                {
                    // The logged-in role's centre is re-fetched by Oid in this object's own
                    // Session, so the reference belongs to the same session as data.
                    data.Stredisko = data.Session.GetObjectByKey<Stredisko>(stredisko.Oid);
                }

                if (data.DatumVzniku == default)
                {
                    data.DatumVzniku = DateTime.Now;
                }
                // Any planned start entered before the first save is kept, so the state on Save
                // is computed from it.
                

            }
        }

        public override Collection<string> PropertiesToValidate => base.PropertiesToValidate;


        /// <summary>
        /// Nastavuje stav výrobní zakázky dle dat.
        /// </summary>
        /// <param name="data"></param>
        public virtual void NastavStavVyrobniZakazky(VyrobniZakazka data)
        {
            SystemovyStavVyrobniZakazkyEnum stav;
            if (data.DatumUkonceni is not null)
            {
                // Any invoicing record at all makes a finished order Uzavřeno. An order with an
                // end date but no invoicing is Vyrobeno.
                if (data.Fakturace.Count() > 0)
                {
                    stav = SystemovyStavVyrobniZakazkyEnum.Uzavřeno;
                }
                else
                {
                    stav = SystemovyStavVyrobniZakazkyEnum.Vyrobeno;
                }
            }
            else
            {
                // An actual start date outranks a planned one.
                if (data.DatumZahajeni is not null)
                {
                    stav = SystemovyStavVyrobniZakazkyEnum.Ve_výrobě;
                }
                else
                {
                    if (data.DatumZahajeniPlan is not null)
                    {
                        stav = SystemovyStavVyrobniZakazkyEnum.Naplánováno;
                    }
                    else
                    {
                        stav = SystemovyStavVyrobniZakazkyEnum.Přijato;
                    }
                }
            }

            // Goes through the SystemovyStavVZ setter, which maps the enum to a StavZakazky
            // record.
            data.SystemovyStavVZ = stav;
        }
    }
}
