/*
 * Models an issued order and the rules attached to it. Its lines are built from three sources:
 * stock cards with chosen quantities, confirmed request lines, and open lines of received orders.
 * Each loader links the source line to the new line through ObjednanoRadek so it is not picked up
 * again, and takes Subjekt from a product's supplier while PravniSubjekt is empty. The static
 * status update revalidates open orders either through the remote API or locally.
 * ObjednavkaVystavenaValidace sets defaults on creation, pushes the date to the lines and offers
 * to refill prices when the price basis changes.
 */
using DevExpress.Xpo;
using System;
using System.Collections.Generic;
using System.Linq;

using Torravio.Framework;

using static Alvilia.Komunikace.API;

namespace Alvilia.Aplikace;

[DataInfo("Objednávka vystavená")]
[Zkratka("OV")]
public class ObjednavkaVystavena : Doklad
{
    public ObjednavkaVystavena(DevExpress.Xpo.Session session) : base(session) { }

    private Sklad _defaultSklad;
    /// <summary>
    /// Held only on the in-memory object (NonPersistent), so it is bound to the UI under
    /// "defaultSklad" but not saved with the document.
    /// </summary>
    [AXBindable("defaultSklad")]
    [NonPersistent]
    public Sklad defaultSklad
    {
        get => GetMemberValue(nameof(defaultSklad), ref _defaultSklad);
        set => SetMemberValue(nameof(defaultSklad), value, ref _defaultSklad);
    }

    public override void PrepoctiDoklad()
    {
        CastkaBezDPH = PozadavkyNaProdukt.Sum(p => p.CastkaBezDph);
        CastkaDPH = PozadavkyNaProdukt.Sum(p => p.CastkaSDph - p.CastkaBezDph);
    }


    #region Stav
    private StavObjednavkyVystavene _Stav;

    [AXBindable("Stav")]
    [NeKopirovat]
    public StavObjednavkyVystavene Stav
    {
        get => GetMemberValue(nameof(Stav), ref _Stav);
        set => SetMemberValue(nameof(Stav), value, ref _Stav);
    }


    [AXBindable("Systémový stav")]
    [NonPersistent]
    public SystemoveStavyObjednavkyEnum SystemovyStav
    {
        // Reads the system state of the referenced status, or Neurčeno when no status is set.
        get => Stav?.SystemovyStav ?? SystemoveStavyObjednavkyEnum.Neurčeno;
        set
        {
            // Writing looks up the first status record with the requested system state; if none
            // exists, Stav keeps its current value.
            var r = Session.Query<StavObjednavkyVystavene>().FirstOrDefault(x => x.SystemovyStav == value);
            if (r != null)
            {
                Stav = r;
            }
        }
    }
    #endregion



    /// <summary>
    /// Revisits issued orders in the Vyskladnění, Kompletace or Doplnění state. When connected, the
    /// server does the work through the GET endpoint of the same name; otherwise the orders are
    /// revalidated here and saved with the sync time stamp. Any exception, including a failed save,
    /// is logged in the catch at the end instead of being propagated.
    /// </summary>
    [GodFunction]
    [Api]
    public static async void AktualizujStavyObjenavekVystavenych()
    {
        try
        {
        if (IsConnected)
        {
            await GETAsync("AktualizujStavyObjenavekVystavenych");
        }
        else
        {
            // All changes below are collected in this data space, created with "Workflow", and
            // written by the single Save call; it is disposed when the block ends.
            using var datovyProstor = new DatovyProstor<ObjednavkaDosla>("Workflow");
            // Name of the SchemaSynchronizace record whose DatumPoslSync is stamped after the
            // orders are revalidated.
            var nazev = "pohyby skladů <-> stavy objednávek došlých";

            var synchronizace = datovyProstor.Query<SchemaSynchronizace>().Where(x =>
                x.Nazev == nazev).FirstOrDefault();
            
            var objednavky = datovyProstor.Query<ObjednavkaVystavena>().Where(x =>
                x.Stav.SystemovyStav == SystemoveStavyObjednavkyEnum.Vyskladnění    ||
                x.Stav.SystemovyStav == SystemoveStavyObjednavkyEnum.Kompletace     ||
                x.Stav.SystemovyStav == SystemoveStavyObjednavkyEnum.Doplnění
                );

            var _ = objednavky.Count();
            // Each order is revalidated inside the same data space, so whatever its rules change
            // is included in the save below.
            foreach (var item in objednavky)
            {
                item.ForceObjectValidation();
            }
            synchronizace.DatumPoslSync = DateTime.Now;
            // The time stamp and the revalidated orders are saved together; on failure the
            // exception is logged and rethrown to the handler at the end of this method.
            if (!datovyProstor.Save(true))
            {
                SupervisorCore.LogException(datovyProstor.Exception);
                throw datovyProstor.Exception;
            }
        }
        }
        catch (Exception ex)
        {
            SupervisorCore.LogException(ex);
        }
    }

    /// <summary>
    /// Adds or updates one line per stock card whose Oid is a key of the dictionary, taking cards
    /// in order of product name and using the dictionary value as the quantity. Keys with no
    /// matching card are ignored.
    /// </summary>
    public void NactiPohybyZeSkladovychKaret(Dictionary<int, double> KliceSkladovychKaretKNacteni)
    {
        foreach (var radek in Session.Query<SkladovaKarta>().Where(x => KliceSkladovychKaretKNacteni.Keys.Contains(x.Oid)).OrderBy(x => x.Polozka.Nazev))
        {
            // With no PravniSubjekt yet, the card's supplier becomes Subjekt; once PravniSubjekt
            // is set, a card whose product has a different supplier is skipped with a dialog
            // message.
            if (PravniSubjekt == null)
                Subjekt = radek.Polozka.Dodavatel;
            else if (PravniSubjekt != radek.Polozka.Dodavatel)
            {
                SupervisorCore.ShowDialogMessage("Produkt " + radek.Polozka + " nepřevzat, jiný dodavatel", "");
                continue;
            }

            // An existing line for the same product is reused, so loading again overwrites its
            // warehouse and quantity instead of adding a second line.
            var pp = PozadavkyNaProdukt.FirstOrDefault(x => x.Produkt?.Oid == radek.Polozka?.Oid);
            if (pp == null)
            {
                pp = new PozadavekNaProdukt(Session);
                PozadavkyNaProdukt.Add(pp);
            }
            pp.Sklad = radek.Sklad;
            pp.Produkt = radek.Polozka;
            pp.Mnozstvi = KliceSkladovychKaretKNacteni[radek.Oid];
        }
    }

    /// <summary>
    /// The loading logic lives in ObjednavkaVystavenaValidace; this passes the keys and the error
    /// text by reference.
    /// </summary>
    public void NactiZObjednavekDoslych(IEnumerable<int> KliceObjenavekKNacteni, ref string textChyby)
    {
        DejValidace<ObjednavkaVystavenaValidace>().NactiZObjednavekDoslych(this, KliceObjenavekKNacteni, ref textChyby);
    }
    /// <summary>
    /// Builds lines from request lines whose own Oid is among the keys and that are still
    /// unordered, not Vybaveno, not Uzavreno, have a product and a positive confirmed quantity,
    /// taken by CisloRadku. With JeGarneTec, each source line gets its own new line; otherwise only
    /// stock items are taken and lines with the same product and cost price are merged.
    /// </summary>
    public void NactiZPozadavku(IEnumerable<int> KliceObjenavekKNacteni, ref string textChyby)
    {
        if (SupervisorKlasikCore.JeGarneTec)
        {
            var rps = Session.Query<PozadavekNaProdukt>()
                .Where(x => KliceObjenavekKNacteni.Contains(x.Oid) && x.ObjednanoRadek == null && !x.Vybaveno && !x.Uzavreno && x.Produkt != null && x.PotvrzeneMnozstvi > 0)
                .OrderBy(x => x.CisloRadku)
                .ToArray();

            // The order adopts the Zakazka only when all selected lines share one. Several
            // different values, or no lines, leave it unchanged, while lines that all lack a
            // Zakazka set it to null.
            var zakazky = rps.Select(r => r.Zakazka).Distinct().ToList();
            if (zakazky.Count == 1)
            {
                Zakazka = zakazky.FirstOrDefault();
            }

            foreach (var p in rps)
            {
                var rpObjednavky = p;
                var potvrzeneMnozstvi = p.PotvrzeneMnozstvi;
                var ppo = new PozadavekNaProdukt(Session);
                PozadavkyNaProdukt.Add(ppo);
                // Uses the warehouse's SkladAvizo when it has one, otherwise the source line's own
                // warehouse.
                ppo.Sklad = rpObjednavky.Sklad?.SkladAvizo ?? rpObjednavky.Sklad;
                ppo.Produkt = rpObjednavky.Produkt;
                // The confirmed quantity serves as the requested, ordered and confirmed quantity
                // alike.
                ppo.Pozadovano = potvrzeneMnozstvi;
                ppo.Mnozstvi = potvrzeneMnozstvi;
                ppo.Text1 = p.Text1;
                ppo.Text2 = p.Text2;
                ppo.DatumDo = rpObjednavky.DatumDo;
                ppo.PotvrzeneMnozstvi = potvrzeneMnozstvi;
                // The source line's cost price becomes this line's CenaVynos.
                ppo.CenaVynos = rpObjednavky.CenaNaklad;
                ppo.Zakazka = rpObjednavky.Zakazka;
                // Setting ObjednanoRadek marks the source as ordered, which keeps it out of the
                // query filter on later calls.
                p.ObjednanoRadek = ppo;
                // Subjekt is taken from the product's supplier only while PravniSubjekt is still
                // empty.
                if (PravniSubjekt == null)
                {
                    if (ppo.Produkt?.Dodavatel != null)
                    {
                        Subjekt = ppo.Produkt.Dodavatel;
                    }
                }
            }
        }
        else
        {
            var rps = Session.Query<PozadavekNaProdukt>()
            .Where(x => KliceObjenavekKNacteni.Contains(x.Oid) && x.ObjednanoRadek == null && !x.Vybaveno && !x.Uzavreno && x.Produkt != null && x.Produkt.JeSkladovaPolozka && x.PotvrzeneMnozstvi > 0)
            .OrderBy(x => x.CisloRadku)
            .ToArray();

            var zakazky = rps.Select(r => r.Zakazka).Distinct().ToList();
            if (zakazky.Count == 1)
            {
                Zakazka = zakazky.FirstOrDefault();
            }

            // Groups by product Oid and cost price. For example, three lines of one product at
            // cost 10 with confirmed 2, 3 and 4, plus one at cost 12 with 1, give two lines: 9 at
            // 10 and 1 at 12.
            foreach (var dostupneProdukty in rps.GroupBy(x => new { x.Produkt.Oid, x.CenaNaklad }))
            {
                // Warehouse, product, cost and Zakazka come from the group's first line, which is
                // the lowest CisloRadku because grouping keeps the sorted order. The quantity is
                // the group sum and DatumDo is the group's earliest date.
                var rpObjednavky = dostupneProdukty.FirstOrDefault();
                var potvrzeneMnozstvi = dostupneProdukty.Sum(x => x.PotvrzeneMnozstvi);
                var ppo = new PozadavekNaProdukt(Session);
                PozadavkyNaProdukt.Add(ppo);
                ppo.Sklad = rpObjednavky.Sklad?.SkladAvizo ?? rpObjednavky.Sklad;
                ppo.Produkt = rpObjednavky.Produkt;
                ppo.Pozadovano = potvrzeneMnozstvi;
                ppo.Mnozstvi = potvrzeneMnozstvi;
                ppo.PotvrzeneMnozstvi = potvrzeneMnozstvi;
                ppo.CenaVynos = rpObjednavky.CenaNaklad;
                ppo.DatumDo = dostupneProdukty.Min(x => x.DatumDo);
                ppo.Zakazka = rpObjednavky.Zakazka;
                // Every merged source line points to the same new line, so all of them count as
                // ordered.
                foreach (var p in dostupneProdukty)
                {
                    p.ObjednanoRadek = ppo;
                }
                if (PravniSubjekt == null)
                {
                    if (ppo.Produkt?.Dodavatel != null)
                    {
                        var objednavkaDosla = rpObjednavky.Doklad as ObjednavkaDosla;
                        Subjekt = ppo.Produkt.Dodavatel;
                    }
                }
            }
        }
    }

    /// <summary>
    /// Prefills a new serie from a request line. Nothing happens when either argument is null or
    /// the serie is not new. The product is fetched by Oid in the serie's own session so the
    /// reference belongs there. For a line of an issued order, the number and note take the text of
    /// the order and of its subject.
    /// </summary>
    public static void NastavSeriePodlePozadavkuNaProdukt(Serie s, PozadavekNaProdukt pp)
    {
        if (s != null && s.IsNew && pp != null)
        {
            if (pp.Produkt != null)
                s.Produkt = s.Session.GetObjectByKey<Produkt>(pp.Produkt.Oid);
            if (pp.Doklad is ObjednavkaVystavena)
            {
                s.Cislo = pp.Doklad.ThisString;
                s.Poznamka = pp.Doklad?.Subjekt?.ThisString;
            }
        }
    }
}

/// <summary>
/// Rule class for issued orders; the document delegates loading from received orders to it through
/// DejValidace.
/// </summary>
[AXProxy(typeof(ObjednavkaVystavena))]
public class ObjednavkaVystavenaValidace : DokladValidace<ObjednavkaVystavena>
{
    public ObjednavkaVystavenaValidace(AXSpace dataSpace) : base(dataSpace)
    {
    }

    /// <summary>
    /// Every issued order uses the single workflow definition "OV1".
    /// </summary>
    public override IList<string> GetWorkflowDefinitions(Torravio.Framework.AXDataObject data)
    {
        return new List<string>() { "OV1" };
    }
    public override void OnChanged(ObjednavkaVystavena data, IAXObjectChangedEventArgs e)
    {
        base.OnChanged(data, e);

        // A newly created object gets the payment method with code "PRE".
        if (e.Reason == IAXObjectChangedReasonEnum.Created)
        {
            if (data.IsNew)
                data.ZpusobUhrady = ZpusobUhrady.DejZpusobUhradyProKod(data.Session, "PRE");
        }

        if (e.Reason == IAXObjectChangedReasonEnum.ValueChanged && !data.IsDeleted)
        {
            // Changing Datum copies the new date onto every line.
            if (e.PropertyName == "Datum")
            {
                foreach (var item in data.PozadavkyNaProdukt)
                {
                    item.Datum = data.Datum;
                }
            }

            // Triggers on a change to a non-null Cenik or on any change to JsouCenySDPH, since &&
            // binds tighter than ||. The user is asked only when lines exist, and prices are
            // refilled only on Yes.
            if (e.PropertyName == nameof(data.Cenik) && data.Cenik != null || e.PropertyName == nameof(data.JsouCenySDPH))
            {
                if (!data.IsDeleted &&
                    data.PozadavkyNaProdukt.Count > 0 &&
                    SupervisorCore.ShowDialogMessage($"Změnily se podklady ke stanovení ceny.{Environment.NewLine}Doplnit znovu ceny v řádcích?", "Změna ceníku", SupervisorCore.AXDialogButtons.YesNo, SupervisorCore.AXDialogIcons.Question) == SupervisorCore.AXDialogResultEnum.Yes)
                {
                    // When only the VAT flag changed and there is no price list, the previous flag
                    // value is passed on, e.g. switching from true to false calls
                    // DoplnProdejniCeny(true).
                    if (e.PropertyName == nameof(data.JsouCenySDPH) && data.Cenik == null && e.OldValue is bool v1)
                    {
                        data.DoplnProdejniCeny(v1);
                    }
                    else
                    {
                        data.DoplnProdejniCeny();
                    }
                }
            }
        }
    }

    /// <summary>
    /// After the base template values, copies SchvalenoHodnota into Schvaleno only when the
    /// template is a SablonaObjednavkaVystavena. Other templates add nothing.
    /// </summary>
    public override void NastavHodnotyPodleSablony(ObjednavkaVystavena data)
    {
        base.NastavHodnotyPodleSablony(data);
        if (!(data.Sablona is SablonaObjednavkaVystavena)) return;
        SablonaObjednavkaVystavena sablona = (SablonaObjednavkaVystavena)data.Sablona;
        if (sablona != null)
        {
            data.Schvaleno = sablona.SchvalenoHodnota;
        }
    }

    /// <summary>
    /// Here the keys are document Oids, not line Oids. A line is taken when it is unordered, not
    /// Vybaveno, and either has no product, is a non-stock product or has a positive confirmed
    /// quantity. Lines are processed in CisloRadku order.
    /// </summary>
    public virtual void NactiZObjednavekDoslych(ObjednavkaVystavena objednavka, IEnumerable<int> kliceObjenavekKNacteni, ref string textChyby)
    {
        objednavka.DUZP = DateTime.MinValue;
        var rps = objednavka.Session
            .Query<PozadavekNaProdukt>()
            .Where(x => kliceObjenavekKNacteni.Contains(x.Doklad.Oid) && x.ObjednanoRadek == null && !x.Vybaveno && (x.Produkt == null || !x.Produkt.JeSkladovaPolozka || x.PotvrzeneMnozstvi > 0))
            .OrderBy(x => x.CisloRadku);
        
        // Same single-Zakazka rule as in NactiZPozadavku.
        var zakazky = rps.Select(r => r.Zakazka).Distinct().ToList();
        if (zakazky.Count == 1)
        {
            objednavka.Zakazka = zakazky.FirstOrDefault();
        }

        foreach (var rp in rps)
        {
            // Lines whose document is not an ObjednavkaDosla are skipped.
            if(rp.Doklad is ObjednavkaDosla)
            {
                var pp = new PozadavekNaProdukt(objednavka.Session);
                objednavka.PozadavkyNaProdukt.Add(pp);
                pp.Sklad = rp.Sklad;
                pp.Produkt = rp.Produkt;
                pp.Text1 = rp.Text1;
                pp.Text2 = rp.Text2;
                // The requested quantity is the source's Mnozstvi. Mnozstvi and PotvrzeneMnozstvi
                // take the source's confirmed quantity unless IcoMajiteleLicence equals the fixed
                // literal, in which case they keep the new line's defaults.
                pp.Pozadovano = rp.Mnozstvi;
                rp.ObjednanoRadek = pp;
                pp.Poznamka = rp.Poznamka;
                pp.DatumDo = rp.DatumDo;
                pp.Zakazka = rp.Zakazka;
                if ("25860968" != SupervisorKlasikCore.IcoMajiteleLicence)
                {
                    pp.Mnozstvi = rp.PotvrzeneMnozstvi;
                    pp.PotvrzeneMnozstvi = rp.PotvrzeneMnozstvi;
                }
                // A serie on the source replaces any serie the new line already has, and the old
                // one is deleted first.
                if (rp.Serie != null)
                {
                    if (pp.Serie != null)
                        pp.Serie.Delete();
                    pp.Serie = rp.Serie;
                }

                // Configurable products get a Konfigurace bound to the product's Konfigurator.
                // When the source also has one, it is copied in, and the order currency and the
                // line price are taken from the configurator and from the copied configuration's
                // price.
                if (pp.Produkt != null && pp.Produkt.Konfigurovat)
                {
                    if (pp.Konfigurace == null)
                        pp.Konfigurace = new Konfigurace(objednavka.Session);
                    pp.Konfigurace.Konfigurator = pp.Produkt.Konfigurator;
                }
                if (pp.Konfigurace != null && rp.Konfigurace != null)
                {
                    PolozkaKonfigurace.ZkopirujKonfiguraci(rp.Konfigurace, pp.Konfigurace, true);
                    objednavka.Mena = pp.Produkt.Konfigurator.Mena;
                    pp.CenaVynos = pp.Konfigurace.CenaKonfigurace;
                }
                // The received order is linked back to this issued order only in the branch where
                // Subjekt is taken from the product's supplier.
                if (objednavka.PravniSubjekt == null)
                {
                    if (pp.Produkt?.Dodavatel != null)
                    {
                        var objednavkaDosla = (ObjednavkaDosla)rp.Doklad;
                        objednavka.Subjekt = pp.Produkt.Dodavatel;

                        objednavkaDosla.ObjednavkaVystavena = objednavka;
                    }
                }

            }
        }
    }
}
