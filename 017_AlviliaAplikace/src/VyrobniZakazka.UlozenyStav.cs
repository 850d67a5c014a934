/*
 * Defines the production order entity with a stored system state, plus a validation class for it.
 * On construction of a new order, the validation class fills in defaults; on save, it recomputes
 * the state from the order's dates and invoices. Metadata classes for service and sales orders
 * each report exactly one assignable data type.
 */
using System;
using System.Linq;
using System.Collections.Generic;

using System.Collections.ObjectModel;
using DevExpress.Xpo; 

using Torravio.Framework;

 namespace Alvilia.Aplikace {
    [DataInfo("Výrobní zakázka")]
    public class VyrobniZakazka : Zakazka
    {
        public VyrobniZakazka(Session session) : base(session) { }

        [AXBindable("Stav výrobní zakázky", ShortDisplayName = "Stav")]
        public SystemovyStavVyrobniZakazkyEnum SystemovyStavVZ
        {
            // The state is stored under the property's own name. Whenever OnChanged gets the Save
            // reason it is recomputed, so a value set by hand is overwritten on save.
            get => GetMemberValue<SystemovyStavVyrobniZakazkyEnum>(nameof(SystemovyStavVZ));
            set => SetMemberValue(value, nameof(SystemovyStavVZ));
        }
    }


    /// <summary>
    /// Validace a kontroly před uložením pro Výrobní zakázku
    /// </summary>
    public class VyrobniZakazkaValidace : ZakazkaValidaceBase<VyrobniZakazka>
    {
        public VyrobniZakazkaValidace(AXSpace dataSpace) : base(dataSpace) { }

        public override void OnChanged(VyrobniZakazka data, IAXObjectChangedEventArgs e)
        {
            base.OnChanged(data, e);

            // Defaults are applied only to objects that are both new and being constructed.
            if (e.Reason == IAXObjectChangedReasonEnum.Construct && data.IsNew)
            {
                Stredisko stredisko = Role.RolePrihlasenehouzivatele?.Stredisko;
                // The role's centre is fetched again by Oid through the order's own Session, so
                // the reference belongs to that session. It is skipped when there is no logged-in
                // role or no centre.
                if (stredisko != null)
                    data.Stredisko = data.Session.GetObjectByKey<Stredisko>(stredisko.Oid);

                data.DatumVzniku = DateTime.Now;
                // Clearing the planned start means a fresh order saves as Přijato unless dates are
                // filled in first.
                data.DatumZahajeniPlan = null;
            }

            if (e.Reason == IAXObjectChangedReasonEnum.Save)
            {
                NastavStavVyrobniZakazky(data);
            }
        }

        public override Collection<string> PropertiesToValidate
        {
            get => base.PropertiesToValidate;
        }

        /// <summary>
        /// Nastavuje stav výrobní zakázky na základě termínů a fakturace
        /// </summary>
        public virtual void NastavStavVyrobniZakazky(VyrobniZakazka data)
        {
            // End date outranks start date, which outranks planned start. For example, with start
            // and end dates set and no invoices the state is Vyrobeno; one invoice makes it
            // Uzavřeno at the next save.
            SystemovyStavVyrobniZakazkyEnum stav;
            if (data.DatumUkonceni != null)
                if (data.Fakturace.Count() > 0)
                    stav = SystemovyStavVyrobniZakazkyEnum.Uzavřeno;
                else
                    stav = SystemovyStavVyrobniZakazkyEnum.Vyrobeno;
            else if (data.DatumZahajeni != null)
                stav = SystemovyStavVyrobniZakazkyEnum.Ve_výrobě;
            else if (data.DatumZahajeniPlan != null)
                stav = SystemovyStavVyrobniZakazkyEnum.Naplánováno;
            else
                stav = SystemovyStavVyrobniZakazkyEnum.Přijato;
            data.SystemovyStavVZ = stav;
        }
    }

    /// <summary>
    /// Metadata pro Servisní zakázku
    /// </summary>
    public class ServisniZakazkaMetadata : ZakazkaMetadataBase<ServisniZakazka>
    {
        #region Type identifitication and guards

        public override IList<Type> GetAssignableDataTypes(string propertyName = null)
        {
            // The result is the same whatever propertyName is passed.
            return new List<Type>() { typeof(ServisniZakazka) };
        }

        #endregion
    }

    /// <summary>
    /// Metadata pro Obchodní zakázku
    /// </summary>
    public class ObchodniZakazkaMetadata : ZakazkaMetadataBase<ObchodniZakazka>
    {
        #region Type identifitication and guards

        public override IList<Type> GetAssignableDataTypes(string propertyName = null)
        {
            // As with service orders, propertyName is ignored.
            return new List<Type>() { typeof(ObchodniZakazka) };
        }

        #endregion
    }
}
