/*
 * Customizes the production-order data item: it narrows the lookup lists for the customer and
 * customer-representative fields and adds two billing buttons to the action menu of list and card
 * forms. Each lookup rule starts from the base settings and then overwrites info.Criteria for the
 * member being filled.
 */
using Torravio.Framework;
using DevExpress.Data.Filtering;
using System;
using System.Collections.Generic;

namespace Alvilia.Aplikace
{
    [AXProxy(typeof(VyrobniZakazka))]
    public class ChovaniVyrobniZakazky : ChovaniDatVAplikaci
    {
        public override void NastavHledacek(HledacekInfo info, IAXInteractive zPrvku, string jakoClen, IAXDataDescription data)
        {
            base.NastavHledacek(info, zPrvku, jakoClen, data);

            // The customer lookup offers only subjects flagged JeOdberatel.
            if (jakoClen == nameof(VyrobniZakazka.Odberatel))
            {
                info.Criteria = new BinaryOperator(nameof(Subjekt.JeOdberatel), true);
            }

            if (jakoClen == nameof(VyrobniZakazka.ZastupceOdberatele))
            {
                // When data is not a Zakazka or no customer is chosen yet, the criteria set by
                // base stay unchanged.
                if (data is Zakazka zakazka && zakazka.Odberatel != null)
                {
                    var odberatel = zakazka.Odberatel;
                    // A representative qualifies when the parent subject of its default link is
                    // either the chosen customer or that customer's legal entity, the two joined
                    // by OR.
                    info.Criteria = new BinaryOperator($"VychoziVazba.Nadsubjekt.{nameof(DatovyObjekt.Oid)}", odberatel.Oid)
                        | new BinaryOperator($"VychoziVazba.Nadsubjekt.{nameof(DatovyObjekt.Oid)}", odberatel.PravniSubjekt.Oid);
                }
            }
        }

        public override List<Torravio.Framework.Application.AXMenuItem> DejMenuAkci(IAXInteractive proPrvek)
        {
            var items = base.DejMenuAkci(proPrvek);

            // Buttons appear on a list form only when it is not opened as a lookup, and on any
            // card form.
            if ((proPrvek.Form is Forms.FormKniha f && f.FormJakoHledacek == false) || proPrvek.Form is Forms.FormKarta)
            {
                {
                    var btn = new Torravio.Framework.Application.AXMenuButton(proPrvek.Form, @"vystavDL") { Caption = @"Vyúčtovat Prodejka/DL", Enabled = true, ImageName = @"Summary" };
                    btn.Clicked += VystavDL_Clicked;
                    items.Add(btn);
                }
                {
                    var btn = new Torravio.Framework.Application.AXMenuButton(proPrvek.Form, @"vystavFV") { Caption = @"Fakturovat", Enabled = true, ImageName = @"Currency" };
                    btn.Clicked += VystavFV_Clicked;
                    items.Add(btn);
                }
            }

            return items;
        }

        private void VystavFV_Clicked(object sender, EventArgs e)
        {
            SupervisorCore.ShowDialogMessage(@"Fakturace", "");
        }

        private void VystavDL_Clicked(object sender, EventArgs e)
        {
            SupervisorCore.ShowDialogMessage(@"DL - brzy", "");
        }
    }
}
