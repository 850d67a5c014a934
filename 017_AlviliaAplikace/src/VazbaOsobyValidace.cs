/*
 * Data rule attached to VazbaOsoby that keeps the Vychozi flag and each Podsubjekt's VychoziVazba
 * in step. After a commit it refreshes descriptions on the link and on the subjects it touches.
 */
using Torravio.Framework;
using DevExpress.Xpo;
using System;
using System.Collections.ObjectModel;

namespace Alvilia.Aplikace
{
    [AXProxy(new Type[] { typeof(VazbaOsoby) })]
    public class VazbaOsobyValidace : AXDataRule<VazbaOsoby>
    {
        public VazbaOsobyValidace(AXSpace dataSpace) : base(dataSpace)
        {

        }

        public override void OnChanged(VazbaOsoby data, IAXObjectChangedEventArgs e)
        {
            base.OnChanged(data, e);
            // When this link is flagged Vychozi, every other link of its Podsubjekt is unflagged
            // and this one becomes the default.
            if (e.IsPropertyChanged(new[] { nameof(VazbaOsoby.Nadsubjekt), nameof(VazbaOsoby.Podsubjekt), nameof(VazbaOsoby.Vychozi) }))
            {
                if (data.Vychozi && data.Podsubjekt != null)
                {
                    foreach (var v in data.Podsubjekt.Vazby)
                        if (v != data) v.Vychozi = false;
                    data.Podsubjekt.VychoziVazba = data;
                }
                // If Podsubjekt moved away from an Osoba whose default was this link, that
                // person's default is cleared.
                if (e.IsPropertyChanged(new[] { nameof(VazbaOsoby.Podsubjekt) }) && e.OldValue is Osoba && ((Osoba)e.OldValue).VychoziVazba == data)
                    ((Osoba)e.OldValue).VychoziVazba = null;
            }

            if (e.Reason == IAXObjectChangedReasonEnum.Committed)
            {
                data.Podsubjekt?.RefreshPopisy(true);
                if (data.Nadsubjekt is Firma)
                    data.Nadsubjekt.RefreshPopisy(true);
                // The Firma the link pointed to before the change is refreshed too, so a firm it
                // was moved away from updates as well.
                var puvodniFirma = data.GetOriginalValue(nameof(VazbaOsoby.Nadsubjekt)) as Firma;
                if (puvodniFirma != null)
                    puvodniFirma.RefreshPopisy(true);
                data.Nadsubjekt?.PoznamenatPosledniZmenu(null, true);
                data.RefreshPopisy(true);
            }
        }

        // Adds the three properties that OnChanged watches to the base list.
        public override Collection<string> PropertiesToValidate
        {
            get
            {
                var properties = base.PropertiesToValidate;
                properties.Add(nameof(VazbaOsoby.Nadsubjekt));
                properties.Add(nameof(VazbaOsoby.Podsubjekt));
                properties.Add(nameof(VazbaOsoby.Vychozi));
                return properties;
            }
        }
    }


}
