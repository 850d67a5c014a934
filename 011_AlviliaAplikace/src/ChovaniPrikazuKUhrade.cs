/*
 * Adjusts how payment-order rows behave in the application. It narrows the bank-account lookup to
 * the row's partner. It also adds two actions to a column view's menu when that view sits on a
 * document form holding a PrikazKUhrade. Each menu item carries the order in its Tag, and the
 * click handlers read it back to set every row's Castka either to the amount owed or to zero.
 */
using Torravio.Framework;
using Torravio.Framework.Application;
using DevExpress.Data.Filtering;
using System;
using System.Collections.Generic;

namespace Alvilia.Aplikace
{
  [AXProxy(typeof(RadekPrikazuKUhrade))]
  public class ChovaniPrikazuKUhrade : ChovaniDatVAplikaci
  {
    #region Třída ChovaniPrikazuKUhrade
    #region Metoda NastavHledacek
    public override void NastavHledacek(HledacekInfo info, IAXInteractive zPrvku, string jakoClen, IAXDataDescription data)
    {
      // The base settings are applied first, so the criteria set below replace whatever the base
      // put on info.
      base.NastavHledacek(info, zPrvku, jakoClen, data);

      // Only the "BU" member gets the partner restriction; lookups for other members keep the base
      // settings.
      if (jakoClen == "BU")
      {
        if (data is RadekPrikazuKUhrade radek)
        {
          // Limits the bank-account lookup to accounts whose Subjekt matches this row's partner;
          // when the row has no Subjekt yet, the base settings are kept.
          if (radek.Subjekt != null)
            info.Criteria = new BinaryOperator("Subjekt.Oid", radek.Subjekt.Oid);
        }
      }
    }
    #endregion Metoda NastavHledacek

    public override List<AXMenuItem> DejMenuAkci(IAXInteractive proPrvek)
    {
      List<AXMenuItem> menu = base.DejMenuAkci(proPrvek);
      
      // The items are added only for a column view on a FormDoklad whose Doklad is a
      // PrikazKUhrade; in any other case the base menu is returned unchanged.
      if (proPrvek is AXColumnsView sloupce)
      {
        if (sloupce.Form is Forms.FormDoklad formular)
        {
          if (formular.Doklad is PrikazKUhrade prikaz)
          {
            AXMenuItem menuOznacitVse = new AXMenuItem(sloupce.Form, "tlacitkoOznacitVse");
            menuOznacitVse.Clicked += tlacitkoOznacitVse_Clicked;
            menuOznacitVse.ImageName = "Apply";
            // The order is stored in Tag so the handler can reach it from the sender alone.
            menuOznacitVse.Tag = prikaz;
            menuOznacitVse.ImageVisibility = AXControl.AXImageVisibilityEnum.Any;
            menuOznacitVse.Caption = "Označit vše";
            menuOznacitVse.Enabled = true;

            AXMenuItem menuOdoznacitVse = new AXMenuItem(sloupce.Form, "tlacitkoOznacitVse");
            menuOdoznacitVse.Clicked += tlacitkoOdznacitVse_Clicked;
            menuOdoznacitVse.ImageName = "Cancel";
            menuOdoznacitVse.ImageVisibility = AXControl.AXImageVisibilityEnum.Any;
            menuOdoznacitVse.Caption = "Zrušit všechna označení";
            menuOdoznacitVse.Enabled = true;
            menuOdoznacitVse.Tag = prikaz;

            menu.Add(menuOznacitVse);
            menu.Add(menuOdoznacitVse);
          }
        }
      }

      return menu;
    }

    private void tlacitkoOznacitVse_Clicked(object sender, EventArgs e)
    {
      if (sender is AXMenuItem item)
      {
        if (item.Tag is PrikazKUhrade prikaz)
        {
          foreach (RadekPrikazuKUhrade radek in prikaz.Radky)
          {
            // Rows whose balance item is in another currency keep their amount. For example, an
            // order in EUR skips a CZK item. Because of the null-conditionals, an order and an
            // item that both lack a currency compare equal and are filled.
            if (prikaz.Mena?.Oid == radek.PolozkaSalda.Mena?.Oid)
              radek.Castka = radek.PolozkaSalda.MameZaplatit;
          }
        }
      }
    }

    private void tlacitkoOdznacitVse_Clicked(object sender, EventArgs e)
    {
      if (sender is AXMenuItem item)
      {
        if (item.Tag is PrikazKUhrade prikaz)
        {
          foreach (RadekPrikazuKUhrade radek in prikaz.Radky)
          {
            // Unlike marking, clearing ignores currency and zeroes every row.
            radek.Castka = 0;
          }
        }
      }
    }
    #endregion Třída ChovaniPrikazuKUhrade
  }
}
