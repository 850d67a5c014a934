/*
 * Supplies the application behaviour for product movement rows (PohybProduktu). It covers where a
 * click on a linked field jumps to, where keyboard focus moves next in document line grids, how
 * lookup pickers are filtered and what extra columns they show, which document types can be
 * created, and which context-menu actions are offered. Every override hands anything it does not
 * handle to ChovaniDatVAplikaci. The only state that outlives a call is built in
 * OtevriProduktAAktualizujCenu: event handlers link an opened product card to the still-open
 * source form, so saving the product reprices the row, and they unhook themselves when either form
 * is disposed.
 */
using Torravio.Framework;
using Torravio.Framework.Application;
using DevExpress.Data.Filtering;
using DevExpress.Xpo;
using Alvilia.Aplikace.Forms;
using System;
using System.Linq;
using System.Collections;
using System.Collections.Generic;

namespace Alvilia.Aplikace
{
  /// <summary>
  /// Behaviour class linked to PohybProduktu through the AXProxy attribute; overrides test the
  /// concrete data they receive and fall back to the base class otherwise.
  /// </summary>
  [AXProxy(typeof(PohybProduktu))]
  public class ChovaniPohybuProduktu : ChovaniDatVAplikaci
  {
    /// <summary>
    /// Checks run in a fixed order: product links from service-order rows, then Konfigurace, then
    /// Text1, then the base. A product link that fails the service-order conditions matches neither
    /// later name, so it reaches the base jump.
    /// </summary>
    public override void OdskocZDat(object data, string jakodClen, IAXDataDescription dat, IAXInteractive zPrvku)
    {
      if (JeOdkazNaProdukt(jakodClen))
      {
        var pohyb = dat as PohybProduktu;
        // dat may describe something other than a live PohybProduktu, such as a view row; pohyb is
        // then null and the special product path is skipped. All three conditions must hold:
        // product set, order is a ServisniZakazka, and an editable source form exists in the row's
        // session.
        if (pohyb?.Produkt != null && pohyb.Zakazka is ServisniZakazka && DejEditovanyZdrojovyForm(zPrvku, pohyb) is FormEditovatelneData zdrojovyForm)
        {
          OtevriProduktAAktualizujCenu(data, jakodClen, dat, zPrvku, pohyb, zdrojovyForm);
          return;
        }
      }

      // With a live row, its configuration object is opened nested in the context of the calling
      // element. Otherwise only the key is read through the "Konfigurace.Oid" path and the record
      // is opened by Oid.
      if (jakodClen == "Konfigurace")
      {
        Konfigurace cfg = null;
        if (dat is PohybProduktu d)
        {
          cfg = d.Konfigurace;
          if (cfg != null)
          {
            ChovaniAplikace.OpravDataNested(typeof(Konfigurace), cfg, zPrvku);
          }
        }
        else
        {
          var koid = dat.GetValue<int>("Konfigurace.Oid");
          // A zero key is treated as meaning no configuration, so nothing is opened.
          if (koid != 0)
          {
            ChovaniAplikace.OpravData(typeof(Konfigurace), koid);
          }
        }
        // Returns even when nothing was opened, so Konfigurace never reaches the base jump.
        return;
      }
      if (jakodClen == "Text1")
      {
        // Exact type comparison, so a description whose DataType is a subclass of PohybProduktu
        // does not open the URL. A null product URL opens nothing.
        if (dat.DataType == typeof(PohybProduktu))
        {
          string url = dat.GetValue<string>("Produkt.Url");
          if (url != null)
            SupervisorCore.OpenUrl(url);
        }
        return;
      }
      base.OdskocZDat(data, jakodClen, dat, zPrvku);
    }

    private static bool JeOdkazNaProdukt(string fieldName)
    {
      // True for "Produkt" itself and for any nested path such as "Produkt.Nazev" (ordinal
      // comparison). A null name gives false, because the null-conditional result compared with
      // true is false.
      return fieldName == "Produkt" || fieldName?.StartsWith("Produkt.", StringComparison.Ordinal) == true;
    }

    private static FormEditovatelneData DejEditovanyZdrojovyForm(IAXInteractive prvek, PohybProduktu pohyb)
    {
      // Walks from the element's form up through ParentForm and returns the first
      // FormEditovatelneData that is being edited or created and shares the row's session. The
      // price written later then lands in the unit of work that this form saves. A null element or
      // no match gives null.
      for (var zdrojovyForm = prvek?.Form; zdrojovyForm != null; zdrojovyForm = zdrojovyForm.ParentForm)
      {
        if (zdrojovyForm is FormEditovatelneData editovatelnyForm
          && (editovatelnyForm.StavEditace == TypPraceSDatyEnum.Oprava
            || editovatelnyForm.StavEditace == TypPraceSDatyEnum.Zalozeni)
          && editovatelnyForm.DataSpace?.Session == pohyb.Session)
        {
          return editovatelnyForm;
        }
      }

      return null;
    }

    /// <summary>
    /// Opens the row's product and, when the opened form is editable, subscribes so that every save
    /// of that product reprices the row in the source form. The product Oid is captured now, so a
    /// later change of product on the row can be detected when the price is updated.
    /// </summary>
    private void OtevriProduktAAktualizujCenu(object data, string jakodClen, IAXDataDescription dat, IAXInteractive zPrvku, PohybProduktu pohyb, FormEditovatelneData zdrojovyForm)
    {
      var produktOid = pohyb.Produkt.Oid;
      var produktDataType = pohyb.Produkt.DataType;

      // The inherited OdskocitDoOpravy decides whether the product is opened for editing or only
      // displayed.
      IAXInteractive produktForm = OdskocitDoOpravy(data, jakodClen, dat, zPrvku)
        ? ChovaniAplikace.OpravData(zPrvku, produktDataType, produktOid)
        : ChovaniAplikace.ZobrazData(zPrvku, produktDataType, produktOid);

      // If the opened form is not a FormEditovatelneData, the jump is done but no price link is
      // made.
      if (produktForm is not FormEditovatelneData kartaProduktu)
      {
        return;
      }

      // Declared as null first so each lambda can capture the others; odpoj needs all three
      // handlers to remove them.
      EventHandler poUlozeni = null;
      EventHandler poZavreniProduktu = null;
      EventHandler poZavreniZdroje = null;

      Action odpoj = null;
      // Removes all three subscriptions. Either form closing runs it, so neither form keeps the
      // other's handlers after one of them is gone.
      odpoj = () =>
      {
        kartaProduktu.PoUlozeni -= poUlozeni;
        kartaProduktu.Disposed -= poZavreniProduktu;
        zdrojovyForm.Disposed -= poZavreniZdroje;
      };

      poUlozeni = (sender, e) =>
      {
        // An exception during repricing is shown to the user instead of propagating out of the
        // product card's save event.
        try
        {
          AktualizujCenuPohybu(zdrojovyForm, pohyb, produktOid);
        }
        catch (Exception ex)
        {
          SupervisorCore.ShowException(ex);
        }
      };

      poZavreniProduktu = (sender, e) => odpoj();
      poZavreniZdroje = (sender, e) => odpoj();

      kartaProduktu.PoUlozeni += poUlozeni;
      kartaProduktu.Disposed += poZavreniProduktu;
      zdrojovyForm.Disposed += poZavreniZdroje;
    }


    /// <summary>
    /// Runs on each product save. Everything is rechecked because the situation may have changed
    /// since the link was made: the source form may be closed, in another session or out of edit
    /// mode, the row may be deleted, its product may have been replaced, or its order may no longer
    /// be a service order. In any of these cases nothing changes.
    /// </summary>
    private static void AktualizujCenuPohybu(FormEditovatelneData zdrojovyForm, PohybProduktu pohyb, int produktOid)
    {
      if (zdrojovyForm.IsDisposed
        || zdrojovyForm.DataSpace?.Session != pohyb.Session
        || (zdrojovyForm.StavEditace != TypPraceSDatyEnum.Oprava
          && zdrojovyForm.StavEditace != TypPraceSDatyEnum.Zalozeni)
        || pohyb.IsDeleted
        || pohyb.Produkt?.Oid != produktOid
        || pohyb.Zakazka is not ServisniZakazka zakazka)
      {
        return;
      }

      var doklad = pohyb.Doklad;
      // Price inputs come from the document when the row has one; otherwise they come from the
      // service order.
      var cenik = doklad?.Cenik ?? zakazka.Cenik;
      // Example: with no document and a null row date, the order's DatumVzniku is used; with a
      // document, only its Datum counts.
      var datum = doklad == null ? pohyb.Datum ?? zakazka.DatumVzniku : doklad.Datum;
      var subjekt = doklad?.PravniSubjekt ?? zakazka.Odberatel;
      // Without a document, the VAT-inclusive flag comes from the price list, and it is null when
      // there is no price list either.
      var jsouCenySDPH = doklad != null ? doklad.JsouCenySDPH : cenik?.CenySDani;
      // The product is fetched in the row's session and reloaded, so the calculation reads the
      // values the product card just saved rather than a copy cached in that session.
      var produkt = pohyb.Session.GetObjectByKey<Produkt>(produktOid);
      if (produkt == null)
      {
        return;
      }
      produkt.Reload();
      // The starting discount is the document's discount, or 0 without a document. It is passed by
      // ref, so NastavCenuASlevu may replace it.
      var sleva = doklad?.Sleva ?? 0;

      Cenik.NastavCenuASlevu(pohyb.Session, produkt, cenik, datum, subjekt, out var cena, ref sleva, out var staleSleva, jsouCenySDPH, true);

      // Results are written into the row in the source form's session; they are stored only when
      // that form is saved.
      pohyb.CenaVynos = cena;
      pohyb.Sleva = sleva;
      pohyb.PevnaSleva = staleSleva;
    }

    /// <summary>
    /// Chooses the next field to focus in a document's line grid. A null clen asks for the first
    /// field of a row, and a string result converts to a NavigationDecision. Delivery-note and
    /// receipt templates with the jump-after-EAN flag get barcode-driven navigation. Every other
    /// case starts rows at Produkt and leaves later steps to the base.
    /// </summary>
    public override NavigationDecision KamSkocit(DatovyObjekt data, string clen, IAXInteractive vPrvku)
    {
      if (vPrvku.Form is FormDoklad veFormuAXDoklad)
      {
        var doklad = veFormuAXDoklad.Doklad;
        if (doklad?.Sablona is SablonaDodaciList sablona)
        {
          // With the flag on, a delivery-note row starts at CarovyKod. Leaving any field of the
          // last row, once it has a product, moves to the next row's CarovyKod. Rows that are not
          // last fall through to the base.
          if (sablona.SkocitNaDalsiRAdekPoZadaniEANu)
          {
            if (clen == null)
            {
              return "CarovyKod";
            }
            else if (data is PohybProduktu)
            {
              PohybProduktu radek = (PohybProduktu)data;

              if (doklad is DodaciList && radek.Produkt != null)
              {
                if (radek.CisloRadku == radek.Doklad.PohybyProduktu.Max(x => x.CisloRadku))
                  return new NavigationDecision("CarovyKod", moveNext: true);
              }
            }
          }
          else if (clen == null)
          {
            return "Produkt";
          }
        }
        if (doklad?.Sablona is SablonaPrijemka sablonaPrijemka)
        {
          // Receipt chain: CarovyKod → Mnozstvi → CenaVynos, then the next row's CarovyKod once
          // the last row has a product. Any other field goes to the base.
          if (sablonaPrijemka.SkocitNaDalsiRAdekPoZadaniEANu)
          {
            if (clen == null)
            {
              return "CarovyKod";
            }
            else if (data is PohybProduktu)
            {
              PohybProduktu radek = (PohybProduktu)data;

              if (doklad is Prijemka)
              {
                if (clen == "CarovyKod")
                {
                  return "Mnozstvi";
                }
                else if (clen == "Mnozstvi")
                {
                  return "CenaVynos";
                }
                else if (clen == "CenaVynos" && radek.Produkt != null)
                {
                  if (radek.CisloRadku == radek.Doklad.PohybyProduktu.Max(x => x.CisloRadku))
                    return new NavigationDecision("CarovyKod", moveNext: true);
                }
              }
            }
          }
        }
      }

      // Default for every form and template not handled above: new rows start at the product
      // field.
      if (clen == null)
      {
        return "Produkt";
      }
      return base.KamSkocit(data, clen, vPrvku);
    }

    /// <summary>
    /// Configures the lookup for one field of the row. Each block tests a different field name, so
    /// at most one applies, and the base is always called afterwards. Criteria are combined with
    /// &amp;=; a DevExpress And with a null operand keeps only the other side, so a condition
    /// missing earlier does not block later ones.
    /// </summary>
    public override void NastavHledacek(HledacekInfo info, IAXInteractive zPrvku, string jakoClen, IAXDataDescription data)
    {
      // Locations are limited to the row's warehouse. On the Příjem side with a product, only
      // locations whose summed remaining quantity is positive are offered. That sum is for the
      // product without a series, or for the row's series when one is set. ^.Oid refers to the
      // location being listed.
      if (jakoClen == "Lokace" && data is PohybProduktu pohyb)
      {
        if (pohyb.Sklad != null)
          info.Criteria = new BinaryOperator("Sklad.Oid", pohyb.Sklad.Oid);

        if (pohyb.Strana == DruhPrijemVydejEnum.Příjem && pohyb.Produkt != null)
        {
          if (pohyb.Serie == null)
          {
            info.Criteria &= CriteriaOperator.Parse($"[<{nameof(SkladovaKartaSerieLokace)}>][{nameof(SkladovaKartaSerieLokace.Produkt)}.Oid = {pohyb.Produkt.Oid} and {nameof(SkladovaKartaSerieLokace.Serie)} is null and {nameof(SkladovaKartaSerieLokace.Lokace)}.Oid = ^.Oid].Sum({nameof(SkladovaKartaSerieLokace.ZustatekMnozstvi)}) > 0");
            // The displayed number is the same sum rounded to 3 decimals, or 0 when there are no
            // entries, followed by the product's unit code.
            info.SloupecSCislem = $"isnull(Round([<{nameof(SkladovaKartaSerieLokace)}>][{nameof(SkladovaKartaSerieLokace.Produkt)}.Oid = {pohyb.Produkt.Oid} and {nameof(SkladovaKartaSerieLokace.Serie)} is null and {nameof(SkladovaKartaSerieLokace.Lokace)}.Oid = ^.Oid].Sum({nameof(SkladovaKartaSerieLokace.ZustatekMnozstvi)}), 3),0)";
            // The unit code is wrapped in quotes to form a string literal in the expression; a
            // null code gives ''.
            info.SloupecSPostfixemCisla = "'" + pohyb.Produkt.Jednotka?.Kod + "'";
          }
          else
          {
            info.Criteria &= CriteriaOperator.Parse($"[<{nameof(SkladovaKartaSerieLokace)}>][{nameof(SkladovaKartaSerieLokace.Serie)}.Oid = {pohyb.Serie.Oid} and {nameof(SkladovaKartaSerieLokace.Lokace)}.Oid = ^.Oid].Sum({nameof(SkladovaKartaSerieLokace.ZustatekMnozstvi)}) > 0");
            info.SloupecSCislem = $"isnull(Round([<{nameof(SkladovaKartaSerieLokace)}>][{nameof(SkladovaKartaSerieLokace.Serie)}.Oid = {pohyb.Serie.Oid} and {nameof(SkladovaKartaSerieLokace.Lokace)}.Oid = ^.Oid].Sum({nameof(SkladovaKartaSerieLokace.ZustatekMnozstvi)}), 3),0)";
            info.SloupecSPostfixemCisla = "'" + pohyb.Produkt.Jednotka?.Kod + "'";
          }
        }

      }

      if (jakoClen == nameof(PohybProduktu.NaLokaci) && data is PohybProduktu pohybNaLokaci)
      {
        if (pohybNaLokaci.NaSklad != null)
          info.Criteria = new BinaryOperator("Sklad.Oid", pohybNaLokaci.NaSklad.Oid);

      }
      // Series lookup. On the Příjem side, a delivery note with JeFendevan set offers the
      // product's series that are unsold or have an expiry date. Otherwise the offer is series in
      // stock, further narrowed by warehouse, product and the series already used in the document.
      // On the other side only the product filter applies.
      if (jakoClen == "Serie" && data is PohybProduktu pohyb1)
      {
        if (pohyb1.Strana == DruhPrijemVydejEnum.Příjem)
        {
          if (pohyb1.Doklad is DodaciList && SupervisorKlasikCore.JeFendevan)
          {
            info.Criteria = new BinaryOperator(nameof(Serie.Produkt) + ".Oid", pohyb1.Produkt?.Oid, BinaryOperatorType.Equal)
              & (new BinaryOperator(nameof(Serie.Prodano), true).Not()
              | new NullOperator(nameof(Serie.Trvanlivost)).Not());
          }
          else
          {
            info.Criteria = new BinaryOperator(nameof(Serie.Skladem), true, BinaryOperatorType.Equal);
            if (pohyb1.Sklad != null)
            {
              // The warehouse condition is added only when the product is unknown or is split into
              // lots per customer.
              if (pohyb1.Produkt == null || pohyb1.Produkt.DalsiCleneni == DalsiCleneniProduktu.LotVSeriiProOdberatele)
              {
                info.Criteria &=
                 new BinaryOperator(nameof(Serie.OidSkladu), pohyb1.Sklad?.Oid, BinaryOperatorType.Equal);
              }
            }
            if (pohyb1.Produkt != null)
            {
              info.Criteria &= new BinaryOperator(nameof(Serie.Produkt) + ".Oid", pohyb1.Produkt?.Oid);
            }

            if (pohyb1.Doklad != null && pohyb1.Produkt != null && pohyb1.Produkt.DalsiCleneni == DalsiCleneniProduktu.LotVSeriiProOdberatele)
            {
              // Series already on the document's Příjem rows are excluded, so a series cannot be
              // picked twice. When the current row already holds a series and is among those rows,
              // that series is excluded as well.
              var oidy = pohyb1.Doklad.PohybyProduktu.Where(x => x.Serie != null && x.Strana == DruhPrijemVydejEnum.Příjem).Select(x => x.Serie.Oid).ToArray();
              if (oidy.Any())
              {
                info.Criteria &= new InOperator("Oid", oidy).Not();
              }
            }
            else if (pohyb1.Doklad != null && pohyb1.Produkt != null && pohyb1.Produkt.DalsiCleneni == DalsiCleneniProduktu.Šarže)
            {
              var oidy = pohyb1.Doklad.PohybyProduktu.Where(x => x.Serie != null && x.Strana == DruhPrijemVydejEnum.Příjem).Select(x => x.Serie.Oid).ToArray();
              if (oidy.Any())
              {
                info.Criteria &= new InOperator("Oid", oidy).Not();
              }
            }
          }
        }
        else
        {
          info.Criteria = new BinaryOperator(nameof(Serie.Produkt) + ".Oid", pohyb1.Produkt?.Oid, BinaryOperatorType.Equal);
        }
      }

      // Product lookup: only valid products, sorted by name, under a named filter. When the row
      // has a warehouse, its stock is shown, and for delivery notes and issue slips the set is
      // narrowed further. A receipt takes its price list from CenikKAktualizaci rather than from
      // the document.
      if (jakoClen == "Produkt" && data is PohybProduktu pohybProd)
      {
        info.Criteria = new BinaryOperator(nameof(Produkt.JePlatny), true, BinaryOperatorType.Equal);
        info.NazevFiltruHledacku = "Pouze platné produkty";
        info.KdeRadit = nameof(Produkt.Nazev);
        if (pohybProd.Sklad != null)
        {
          Cenik cenik = pohybProd.Doklad?.Cenik;
          if (pohybProd.Doklad is Prijemka)
          {
            cenik = ((Prijemka)pohybProd.Doklad).CenikKAktualizaci?.Cenik;
          }
          if (pohybProd.Doklad is DodaciList || pohybProd.Doklad is Vydejka)
          {
            SablonaDodaciList seznamceny = pohybProd.Doklad.Sablona as SablonaDodaciList;
            // && binds tighter than ||, so every Vydejka gets the stock rule, and a delivery note
            // gets it when its template demands stock-only products. The rule still admits
            // non-stock items.
            if (seznamceny != null && seznamceny.PouzeProduktySkladem || pohybProd.Doklad is Vydejka)
            {
              info.Criteria &= new BinaryOperator(nameof(Produkt.JeSkladovaPolozka), true, BinaryOperatorType.Equal).Not() |
                CriteriaOperator.Parse(string.Concat(nameof(Produkt.SkladoveZustatky), "[Sklad.Oid = ", pohybProd.Sklad.Oid,
                  " and ", nameof(SkladovaKarta.ZustatekMnozstvi), " is not null].Max(ZustatekMnozstvi) > 0"));
            }
            else if (pohybProd.Sklad.JeSkladPujcovny)
            {
              info.Criteria &= new BinaryOperator($"{nameof(Produkt.MS)}.{nameof(MaterialovaSkupina.JsouProduktyPujcovny)}", true, BinaryOperatorType.Equal);
            }
            else
            {
              info.Criteria &= (new BinaryOperator($"{nameof(Produkt.MS)}.{nameof(MaterialovaSkupina.JsouProduktyPujcovny)}", true, BinaryOperatorType.Equal)).Not();
            }
          }
          if (cenik != null)
          {
            // The number column shows the highest remaining quantity in this warehouse, rounded to
            // 3 decimals, and 0 when there is none. The suffix is the unit code or ''.
            info.SloupecSCislem = "isnull(Round(SkladoveZustatky[Sklad.Oid = " + pohybProd.Sklad.Oid + " and ZustatekMnozstvi is not null].Max(ZustatekMnozstvi), 3),0)";
            info.SloupecSPostfixemCisla = "isnull(" + nameof(MaterialovaSkupina.Jednotka) + "." + nameof(Jednotka.Kod) + ",'')";
            // The extra info shows the product's highest price among valid period entries of the
            // chosen price list, rounded to 2 decimals and followed by the document currency code.
            info.SloupecDalsiInfo = string.Format("ToStr({2}) + ' {3}'",
              nameof(Produkt.DlouhyPopis),
              string.Concat("Round(SkladoveZustatky[Sklad.Oid=", pohybProd.Sklad.Oid, " and ZustatekMnozstvi is not null].Max(ZustatekMnozstvi),3)"),
              string.Concat("Round(IsNull(Ceny[CenikNaObdobi.Cenik.Oid =", cenik.Oid, " and CenikNaObdobi.JePlatny].Max(Cena),0),2)"),
              pohybProd.Doklad.Mena?.Kod);
          }
          else
          {
            info.SloupecSCislem = "isnull(Round(SkladoveZustatky[Sklad.Oid = " + pohybProd.Sklad.Oid + " and ZustatekMnozstvi is not null].Max(ZustatekMnozstvi), 3),0)";
            info.SloupecSPostfixemCisla = "isnull(" + nameof(MaterialovaSkupina.Jednotka) + "." + nameof(Jednotka.Kod) + ",'')";
          }
        }
        else
        {

          // Without a warehouse: the price is shown when the document has a price list; otherwise
          // the long description is the displayed column.
          Cenik cenik2 = pohybProd.Doklad?.Cenik;
          if (cenik2 != null)
          {
            info.SloupecDalsiInfo = string.Format("ToStr({0}) + ' {1}'",
              string.Concat("Round(IsNull(Ceny[CenikNaObdobi.Cenik.Oid =", cenik2.Oid, " and CenikNaObdobi.JePlatny].Max(Cena),0),2)"),
              pohybProd.Doklad.Mena?.Kod);
          }
          else
          {
            info.NazevZobrazovanehoSloupce = nameof(Produkt.DlouhyPopis);
          }
        }
      }
      // VAT groups for delivery notes: offered for sale and valid on the document date. Groups for
      // the document's place of supply or for Tuzemsko are allowed. With EU registration and a
      // registration set, the group must belong to that registration's country. Results are
      // ordered by Poradi.
      if (jakoClen == nameof(PohybProduktu.SkupinaDPH) && data is PohybProduktu pohybSkupinyDPH)
      {
        if (pohybSkupinyDPH.Doklad is DodaciList dodaciList)
        {
          DateTime datum = pohybSkupinyDPH.Doklad.Datum;
          // A date before year 2000, such as an unset DateTime at year 1, is replaced by today for
          // the validity test.
          if (datum.Year < 2000)
          {
            datum = DateTime.Today;
          }

          info.Criteria =
            (new BinaryOperator(nameof(SkupinaDPH.NabizetProProdej), true, BinaryOperatorType.Equal) &
            new BinaryOperator(nameof(SkupinaDPH.PlatnaOd), datum, BinaryOperatorType.LessOrEqual) &
            new BinaryOperator(nameof(SkupinaDPH.PlatnaDo), datum, BinaryOperatorType.GreaterOrEqual));

          if (pohybSkupinyDPH.Doklad != null)
          {
            info.Criteria &=
              (new BinaryOperator(nameof(SkupinaDPH.MistoPlneni), dodaciList.MistoPlneni) | new BinaryOperator(nameof(SkupinaDPH.MistoPlneni), MistoPlneniDPHEnum.Tuzemsko));

            if (dodaciList.MistoPlneni == MistoPlneniDPHEnum.Registrace_v_EU && dodaciList.RegistracekDPH != null)
            {
              info.Criteria &= new BinaryOperator(nameof(SkupinaDPH.Zeme) + ".Oid", pohybSkupinyDPH.Doklad.RegistracekDPH?.Zeme?.Oid, BinaryOperatorType.Equal);
            }

            info.Razeni = new Tuple<string, AXLookupInfoBase.LookupInfoSortingTypeEnum>[]
            {
              new Tuple<string, AXLookupInfoBase.LookupInfoSortingTypeEnum>(nameof(SkupinaDPH.Poradi), AXLookupInfoBase.LookupInfoSortingTypeEnum.Ascending)
            };
          }
        }
      }
      if (jakoClen == nameof(PohybProduktu.Cinnost))
      {
        // Activities are filtered only when the setting makes them mandatory and the row has a
        // cost centre. Only activities whose PripustnaStrediska contains that centre are offered,
        // added to any existing criteria.
        if (SupervisorKlasikCore.Nastaveni.PovinnaCinnost && data is PohybProduktu pohybCinnosti)
        {
          var stredisko = pohybCinnosti.Stredisko;
          if (stredisko != null)
          {
            CriteriaOperator kriterium = CriteriaOperator.Parse(nameof(VazbaStrediskoCinnost.Stredisko) + ".Oid = ?", stredisko.Oid);
            info.Criteria = info.Criteria & CriteriaOperator.Parse(
              $"{nameof(Cinnost.PripustnaStrediska)}[{kriterium}].Exists()"
            );
          }
        }
      }
      base.NastavHledacek(info, zPrvku, jakoClen, data);
    }

    public override string DejNazevProNovaData(IAXInteractive zPrvku)
    {
      return "Nový doklad";
    }

    public override Type DejTypDatDosazitelnych(IAXInteractive zPrvku)
    {
      // When the element exposes a focused row, the concrete type of that row's document is
      // resolved from the document's DataInfo key. A zero key falls back to the general Doklad
      // type.
      if (zPrvku is IAXFocusedDataProvider provider)
      {
        var data = provider.FocusedDataObject;
        if (data != null)
        {
          var doid = data.GetValue<int>("Doklad.DataInfo.Oid");
          if (doid != 0)
          {
            return SupervisorKlasikCore.DejTypDat(doid);
          }
        }
        return typeof(Doklad);
      }
      return base.DejTypDatDosazitelnych(zPrvku);
    }

    public override void PoNacteniDat(DatovyObjekt data, AXForm doFormu, IAXDataDescription zDat, AXForm veFormu, AXInteraction vInterakci)
    {
      // A document loaded from an element whose focused object is an order gets that order
      // assigned. The order is first fetched into the document's session, because XPO objects from
      // different sessions cannot be linked.
      if (veFormu?.Interaction?.Creator is IAXFocusedDataProvider provider
        && provider.FocusedDataObject is Zakazka zakazka
        && data is Doklad doklad)
      {
        doklad.Zakazka = zakazka.GetDataObject(doklad.Session) as Zakazka;
      }

      base.PoNacteniDat(data, doFormu, zDat, veFormu, vInterakci);
    }

    public override IList<Type> DejTypyDatZalozitelnych(IAXInteractive zPrvku)
    {
      // A new list is built on each call with the same three types, whatever the element is.
      var typy = new List<Type>
      {
          typeof(Prijemka),
          typeof(DodaciList),
          typeof(Vydejka),
      };

      return typy;
    }

    /// <summary>
    /// Extends the base menu with buttons built for the current focus. A book grid gets quick
    /// editing of the note. A document grid with a focused row gets the configurator, series split
    /// and claim actions, chosen by document kind and the product's settings. Each button's
    /// ForControl or Form lets its Clicked handler find the row again.
    /// </summary>
    public override List<AXMenuItem> DejMenuAkci(IAXInteractive proPrvek)
    {
      var list = base.DejMenuAkci(proPrvek);
      if (proPrvek?.Form is FormKniha)
      {
        if (proPrvek is AXColumnsView)
        {
          var button = new AXMenuButton(proPrvek.Form)
          {
            Caption = "Rychlá editace",
            ImageName = "Edit",
            ForControl = proPrvek,
            Enabled = true,
          };
          button.Clicked += Button_Clicked;
          list.Add(button);
        }
      }

      if (proPrvek?.Form is FormDoklad)
      {
        if (proPrvek is AXColumnsView {FocusedDataObject: PohybProduktu pohyb})
        {
          var doklad = pohyb.Doklad;

          if (doklad is Prevodka { DruhPrevodky: DruhPrevodkyEnum.SpolecenaZakazka })
          {
            var buttonrozepsat2 = new AXMenuButton(proPrvek.Form)
            {
              Caption = "Montaž/demontáž podle konfigurátoru",
              ImageName = "Wizard",
            };
            buttonrozepsat2.Clicked += ButtonMontazDemontaz_Clicked;
            // Enabled is fixed when the menu is built: only a configurable focused product enables
            // assembly.
            buttonrozepsat2.Enabled = (proPrvek as AXColumnsView)?.FocusedDataObject is PohybProduktu op && op.Produkt?.Konfigurovat == true;
            list.Add(buttonrozepsat2);
          }
          else
          {
            // The configuration action needs a configurable product on a receipt, issue slip or
            // delivery note, or on the Příjem side of a transfer. It takes precedence over the
            // series split.
            if (pohyb.Produkt?.Konfigurovat == true && (doklad is Prijemka || doklad is Vydejka || doklad is DodaciList
              || (doklad is Prevodka && pohyb.Strana == DruhPrijemVydejEnum.Příjem)))
            {
              var pohybProduktu = (proPrvek as AXColumnsView)?.FocusedDataObject as PohybProduktu;
              AXMenuButton buttonrozepsat3 = new AXMenuButton(proPrvek.Form)
              {
                Caption = $"Nastav konfiguraci pro {pohybProduktu.Produkt.Nazev}" + (pohybProduktu.Serie == null ? null : "/" + pohybProduktu.Serie.Cislo),
                ImageName = "Wizard",
                Enabled = true,
                ForControl = proPrvek,
              };
              buttonrozepsat3.Clicked += ButtonKonfigurovat_Clicked;
              list.Add(buttonrozepsat3);
            }
            else if (doklad is DodaciList && pohyb.Produkt != null && pohyb.Produkt.DalsiCleneni != DalsiCleneniProduktu.Žádné)
            {
              AXMenuButton buttonrozepsat = new AXMenuButton(proPrvek.Form)
              {
                Caption = "Rozepsat dle šarží",
                ImageName = "Wizard",
                Enabled = (proPrvek as AXColumnsView)?.FocusedDataObject is PohybProduktu pohybProduktu
                  && (pohybProduktu.Produkt?.DalsiCleneni == DalsiCleneniProduktu.LotVSeriiProOdberatele
                  || pohybProduktu.Produkt?.DalsiCleneni == DalsiCleneniProduktu.Šarže),
                ForControl = proPrvek,
              };
              buttonrozepsat.Clicked += ButtonRozepsatNaSarze_Clicked;
              list.Add(buttonrozepsat);
            }
            else if (doklad is Prijemka && pohyb.Produkt != null && pohyb.Produkt.DalsiCleneni != DalsiCleneniProduktu.Žádné)
            {
              AXMenuButton buttonrozepsat = new AXMenuButton(proPrvek.Form)
              {
                Caption = "Rozepsat dle šarží",
                ImageName = "Wizard",
                Enabled = (proPrvek as AXColumnsView)?.FocusedDataObject is PohybProduktu pohybProduktu
                  && (pohybProduktu.Produkt?.DalsiCleneni == DalsiCleneniProduktu.LotVSeriiProOdberatele
                  || pohybProduktu.Produkt?.DalsiCleneni == DalsiCleneniProduktu.Šarže),
                ForControl = proPrvek,
              };
              buttonrozepsat.Clicked += ButtonRozepsatNaSarzePrijem_Clicked;
              list.Add(buttonrozepsat);
            }

            // Added for every delivery-note row outside the transfer branch, independent of the
            // buttons chosen above, and enabled only when the row has a product.
            if (doklad is DodaciList)
            {
              var buttonReklamace = new AXMenuButton(proPrvek.Form)
              {
                Caption = "Reklamace",
                ImageName = "DeleteList",
                Enabled = (proPrvek as AXColumnsView)?.FocusedDataObject is PohybProduktu pohybp && pohybp.Produkt != null,
                ForControl = proPrvek,
              };
              buttonReklamace.Clicked += ButtonReklamace_Clicked;
              list.Add(buttonReklamace);
            }
          }
        }
      }
      return list;
    }

    private void Buttonprepocti_Clicked(object sender, EventArgs e)
    {
      if (sender is AXMenuItem menuItem)
      {
        if (menuItem.Form is FormDoklad formDoklad && formDoklad.FocusedDataObject is Doklad doklad)
        {
          // Raises a Mnozstvi change on every row so that values depending on quantity are
          // recalculated. It acts only when the rows are already loaded, so a click does not force
          // loading them.
          if (doklad.PohybyProduktu.IsLoaded)
          {
            foreach (var pohyb in doklad.PohybyProduktu)
            {
              pohyb.TriggerPropertyChanged(nameof(PohybProduktu.Mnozstvi));
            }
          }
        }
      }
    }


    private void Button_Clicked(object sender, EventArgs e)
    {
      if (sender is AXMenuItem menuItem)
      {
        if (menuItem != null && menuItem.ForControl is IAXFocusedDataProvider provider && provider.FocusedDataObject != null)
        {
          // Opens quick editing of the focused row's Poznamka.
          SupervisorCore.FastEdit(provider.FocusedDataObject, nameof(PohybProduktu.Poznamka));
        }
      }
    }


    private void ButtonRozepsatNaSarze_Clicked(object sender, EventArgs e)
    {
      if (sender is AXMenuItem sndr)
      {
        if (sndr.ForControl is AXColumnsView columnsView && columnsView.FocusedDataObject != null
          && columnsView.FocusedDataObject is PohybProduktu pohyb)
        {
          if (pohyb.Doklad != null)
          {
            // Change events of the document's rows are suspended while the split dialog runs and
            // resumed after it is disposed. Rows the dialog adds or edits then do not raise
            // notifications one by one.
            pohyb.Doklad.PohybyProduktu.SuspendChangedEvents();
            using (DialogRozpisPohybuProduktuNaSerieForm form = new())
            {
              form.IsNested = true;
              form.ShowOKButton = false;
              form.proRadekDokladu = pohyb;
              form.Nastavit();
              form.ShowDialog();
            }
            pohyb.Doklad.PohybyProduktu.ResumeChangedEvents();
          }
        }
      }
    }

    private void ButtonRozepsatNaSarzePrijem_Clicked(object sender, EventArgs e)
    {
      if (sender is AXMenuItem sndr)
      {
        if (sndr.ForControl is AXColumnsView columnsView && columnsView.FocusedDataObject != null
          && columnsView.FocusedDataObject is PohybProduktu pohyb)
        {
          if (pohyb.Doklad != null)
          {
            pohyb.Doklad.PohybyProduktu.SuspendChangedEvents();
            using (DialogRozpisPohybuProduktuNaSerieForm form = new())
            {
              form.IsNested = true;
              form.ShowOKButton = false;
              form.proRadekDokladu = pohyb;
              // Same as the delivery-note split, except that the dialog uses the serialization
              // stored under "prijem".
              form.Serialization = Serializace.DejSerializaci(form.SerializationType, null, "prijem");
              form.Nastavit();
              form.ShowDialog();
            }
            pohyb.Doklad.PohybyProduktu.ResumeChangedEvents();
          }
        }
      }
    }

    private void ButtonKonfigurovat_Clicked(object sender, EventArgs e)
    {
      if (sender is AXMenuItem sndr)
      {
        if (sndr.ForControl is AXColumnsView columnsView && columnsView.FocusedDataObject != null
          && columnsView.FocusedDataObject is PohybProduktu pohybProduktu)
        {
          // Requires a configurator on the product. The series is checked before the
          // configuration, so only the first missing item is reported.
          if (pohybProduktu.Produkt?.Konfigurator != null)
          {
            string errorText = "";
            if (pohybProduktu.Serie == null)
              errorText = "Nezadána série";
            else if (pohybProduktu.Konfigurace == null)
              errorText = "Nevytvořená konfigurace";

            if (!string.IsNullOrWhiteSpace(errorText))
            {
              SupervisorCore.ShowDialogMessage(errorText, "");
              return;
            }

            Konfigurace konf = pohybProduktu.Konfigurace;

            // Before the dialog opens, the configuration is bound to the row's current series,
            // product and the row itself.
            pohybProduktu.Konfigurace.Serie = pohybProduktu.Serie;
            pohybProduktu.Konfigurace.Produkt = pohybProduktu.Produkt;

            pohybProduktu.Konfigurace.Radek = pohybProduktu;

            if (pohybProduktu.Doklad is Prijemka)
            {
              konf.VCiziMene = true;
            }

            // In an editable form the configuration is edited in a nested dialog, and its price is
            // copied into the row's CenaVynos afterwards. Otherwise it is only displayed and the
            // row is left unchanged. Receipts use the "Prijemka" variant.
            if (sndr.Form is FormEditovatelneData formEditovatelneData && (formEditovatelneData.StavEditace == TypPraceSDatyEnum.Oprava ||
              formEditovatelneData.StavEditace == TypPraceSDatyEnum.Zalozeni))
            {
              if (pohybProduktu.Doklad is Prijemka)
              {
                ChovaniAplikace.OpravDataNestedAsDialog(typeof(Konfigurace), konf, sndr, "Prijemka");
                pohybProduktu.CenaVynos = konf.CenaKonfigurace;
              }
              else
              {
                ChovaniAplikace.OpravDataNestedAsDialog(typeof(Konfigurace), konf, sndr);
                pohybProduktu.CenaVynos = konf.CenaKonfigurace;
              }
            }
            else
            {
              if (pohybProduktu.Doklad is Prijemka)
              {
                ChovaniAplikace.ZobrazDataNestedAsDialog(typeof(Konfigurace), konf, sndr, "Prijemka");
              }
              else
              {
                ChovaniAplikace.ZobrazDataNestedAsDialog(typeof(Konfigurace), konf, sndr);
              }
            }
          }
        }
      }
    }

    private void ButtonMontazDemontaz_Clicked(object sender, EventArgs e)
    {
      if (sender is AXMenuItem sndr)
      {
        FormDoklad formDoklad = sndr.Form as FormDoklad;
        if (formDoklad.Doklad is Prevodka prevodka)
        {
          // Works from the transfer's first receipt row; nothing happens unless it exists and has
          // a configuration.
          var prijem = prevodka.Prijmy.FirstOrDefault();

          if (prijem != null && prijem.Konfigurace != null)
          {
            if (prevodka.Serie == null)
            {
              SupervisorCore.ShowDialogMessage("Nezadána série", "");
              return;
            }

            using FormKonfiguratorKonfigurace form = new FormKonfiguratorKonfigurace();
            // The configurator form runs on the document's DataSpace, so its changes belong to the
            // same edit, with the "prevodka" serialization. Edit or view mode follows the document
            // form's state.
            form.Run(sndr.Form.DataSpace, new NamedParameter() { Name = "serializace", Value = "prevodka" });
            form.ShowDeleteButton = false;
            if (formDoklad.StavEditace == TypPraceSDatyEnum.Oprava ||
              formDoklad.StavEditace == TypPraceSDatyEnum.Zalozeni)
            {
              form.OpravitNested(prevodka.Produkt.Konfigurator);
            }
            else
            {
              form.ZobrazitNested(prevodka.Produkt.Konfigurator);
            }

            // Current quantities for the transfer's series and the receipt row are loaded after
            // the configurator is handed to the form and before the dialog is shown. The
            // configuration is recomputed after the dialog closes.
            prevodka.Produkt.Konfigurator.NactiAktualniMnozstvi(prevodka.Serie.Oid, prijem);
            form.ShowDialog();
            prevodka.PrepoctiKonfiguraci();
          }
        }
      }
    }

    private void ButtonReklamace_Clicked(object sender, EventArgs e)
    {
      if (sender is AXMenuItem sndr)
      {
        if (sndr.ForControl is AXColumnsView columnsView && columnsView.FocusedDataObject != null
          && columnsView.FocusedDataObject is PohybProduktu pohyb)
        {
          // Opens a new claim detail seeded with the focused delivery-note row's Oid. Poridit is
          // called before the non-modal Show.
          FormDokladReklamace detail = ChovaniAplikace.DejFormDetailu((AXMenuItem)sender, typeof(Reklamace)) as FormDokladReklamace;
          if (detail != null)
          {
            detail.OidRadkuDLkReklamaci = pohyb.Oid;
            detail.Poridit();
            detail.Show();
          }
        }
      }
    }
  }
}
