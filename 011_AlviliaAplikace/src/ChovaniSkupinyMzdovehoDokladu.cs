/*
 * Adjusts lookups and the context menu for payroll document groups (SkupinaMzdovehoDokladu).
 * NastavHledacek narrows two lookups before handing off to the base class: employees are limited
 * to those still employed on the document date, and Nemocenska is limited to the group's own
 * employee. DejMenuAkci adds an F9 "Rozepsat" button when the focused row of a column view on a
 * FormDoklad is a group. Clicking it tells the form which row and member to focus, based on the
 * first row of the group's Formular.
 */
using DevExpress.Data.Filtering;
using DevExpress.Xpo;
using Torravio.Framework;
using System.Collections.Generic;
using Torravio.Framework.Application;
using System.Linq;
using Alvilia.Aplikace.Forms;

namespace Alvilia.Aplikace
{
    [AXProxy(typeof(SkupinaMzdovehoDokladu))]
    public class ChovaniSkupinyMzdovehoDokladu : ChovaniDatVAplikaci
    {
        public override void NastavHledacek(HledacekInfo info, IAXInteractive zPrvku, string jakoClen, IAXDataDescription data)
        {
            if (jakoClen == "Zamestnanec")
            {
                if (data is SkupinaMzdovehoDokladu sml && sml.Doklad != null)
                {
                    var den = sml.Doklad.Datum;
                    // Keeps employees with no DatumUkonceni or one strictly after the document
                    // date; an employee ending on the document date itself is excluded.
                    info.Criteria = new NullOperator("DatumUkonceni") | new BinaryOperator("DatumUkonceni", den, BinaryOperatorType.Greater);
                    info.NazevZobrazovanehoSloupce = "ThisString";
                    info.KdeRadit = "OsobniCislo";
                }
            }

            if (jakoClen == "Nemocenska")
            {
                // Without both Doklad and Zamestnanec, any incoming criteria stay as they were.
                if (data is SkupinaMzdovehoDokladu sml && sml.Doklad != null && sml.Zamestnanec != null)
                {
                    info.Criteria = new BinaryOperator("Zamestnanec.Oid", sml.Zamestnanec.Oid);
                }
            }

            // The base call comes after both branches, so it sees the criteria set above.
            base.NastavHledacek(info, zPrvku, jakoClen, data);
        }

        public override List<AXMenuItem> DejMenuAkci(IAXInteractive proPrvek)
        {
            var vysledek = base.DejMenuAkci(proPrvek);

            var form = proPrvek?.Form as FormDoklad;
            if (form != null && proPrvek is AXColumnsView view && view.FocusedDataObject is SkupinaMzdovehoDokladu)
            {
                var btn = new AXMenuButton(proPrvek.Form, null)
                {
                    Caption = "Rozepsat F9",
                    ImageName = "Pen",
                    ShortCut = "F9",
                    ForControl = proPrvek
                };

                btn.Clicked += ButtonRozepsat_Clicked;
                // The button is still added outside Oprava or Zalozeni, only disabled.
                btn.Enabled = form.StavEditace == TypPraceSDatyEnum.Oprava || form.StavEditace == TypPraceSDatyEnum.Zalozeni;
                vysledek.Add(btn);
            }
            return vysledek;
        }

        private void ButtonRozepsat_Clicked(object sender, System.EventArgs e)
        {
            if (sender is not AXMenuItem aXMenu)
                return;

            if (aXMenu.Form is not FormData form)
                return;

            if (aXMenu.ForControl is not AXColumnsView radky)
                return;

            if (radky.FocusedDataObject is not SkupinaMzdovehoDokladu sml)
                return;

            // Takes the form row with the lowest Radek number; an empty Formular ends the handler.
            var radek = sml.Formular.Radky.OrderBy(x => x.Radek).FirstOrDefault();
            if (radek == null) return;

            string field = null;
            // Checks flags in a fixed priority, Dny, Hodiny, Mnozstvi, Sazba, Castka, and picks
            // the first enabled; with none enabled, nothing is focused.
            if (radek.ZpristupnitDny) field = "Dny";
            else if (radek.ZpristupnitHodiny) field = "Hodiny";
            else if (radek.ZpristupnitMnozstvi) field = "Mnozstvi";
            else if (radek.ZpristupnitSazbu) field = "Sazba";
            else if (radek.ZpristupnitCastku) field = "Castka";

            if (field != null)
            {
                form.ObjectMemberToBeFocused = field;
                // Matches the group's own row by its RadekFormulare key; if the group has no such
                // row, the object to focus is null while the member name is still set.
                form.ObjectToBeFocused = sml.Radky.Where(x => x.RadekFormulare.Oid == radek.Oid).FirstOrDefault();
            }
        }
    }
}
