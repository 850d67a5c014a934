/*
 * Builds the product movements of a delivery note from the open lines of one incoming order. The
 * extension method loads the order's unfinished lines and sorts them so that each set header comes
 * before its components. It then walks them in that order, copying the customer, address and terms
 * from the order onto the note, sharing out quantities against the picking data in
 * VybaveniObjednavky, and creating or reusing one PohybProduktu per line.
 * PripravRadekSadyPredNavazanim links each movement to its set header's movement, which is why
 * that ordering matters. For a Prodejka note, the order's advance invoices are then added as
 * advance deductions.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Linq.Expressions;
using System.Collections;
using Torravio.Model;
using Torravio.Framework;
using DevExpress.Xpo;
using DevExpress.Data.Filtering;
using System.Threading.Tasks;
using Torravio.WMS;

namespace Alvilia.Aplikace
{
    public static class BLDodaciList
    {
        internal static (int Objednavka, int RodicRadek, int VlastniRadek) DejKlicPoradiRadkuSady(int cisloRadku, int? cisloHlavnihoRadku, bool jeRozpisSady) => (cisloHlavnihoRadku ?? cisloRadku, jeRozpisSady ? 1 : 0, cisloRadku);

        /// <summary>
        /// Orders first by document number, then by the set key, so lines from several documents
        /// never interleave.
        /// </summary>
        internal static IOrderedEnumerable<PozadavekNaProdukt> SeradRadkyObjednavkyProNacteni(IEnumerable<PozadavekNaProdukt> radky) => radky.OrderBy(x => x.Doklad.Cislo).ThenBy(x => DejKlicPoradiRadkuSady(x.CisloRadku, x.RadekSady?.CisloRadku, x.RadekSady is not null && x.RadekSady != x));

        /// <summary>
        /// Sets the movement's set link from the request's set link. A request with no set clears
        /// the link, and a header that references itself makes the movement reference itself. A
        /// component points at the movement already bound to its header and takes over the header's
        /// coefficient.
        /// </summary>
        internal static void PripravRadekSadyPredNavazanim(PohybProduktu pohyb, PozadavekNaProdukt pozadavek)
        {
            if (pozadavek.RadekSady is null)
            {
                pohyb.RadekSady = null;
                return;
            }
            if (pozadavek.RadekSady == pozadavek)
            {
                pohyb.RadekSady = pohyb;
                return;
            }
            // DodanoRadek is null if the header's movement has not been bound yet, hence the
            // null-conditional below.
            var hlavniPohyb = pozadavek.RadekSady.DodanoRadek;
            pohyb.RadekSady = hlavniPohyb;
            pohyb.KoeficientPolozkySady = pozadavek.KoeficientPolozkySady;
            hlavniPohyb?.TriggerPropertyChanged(nameof(PohybProduktu.Mnozstvi));
        }

        /// <summary>
        /// Returns at once for a null note. All change events of PohybyProduktu are suspended for
        /// the whole load.
        /// </summary>
        public static async Task NactiPohybyZObjednavekDoslychAsync2(this DodaciList dodak, VybaveniObjednavky vybaveni)
        {
            if (dodak is null)
                return;

            // Change events stay suspended for the whole load and are resumed at the end, also
            // when an exception is thrown inside (a lock failure or a different customer).
            dodak.PohybyProduktu.SuspendChangedEvents();
            try
            {

            // Remaining picked quantity per product oid; each matched line reduces it.
            // ToDictionary throws if two rows share a product oid. A null Radky means no limit:
            // every line takes its confirmed quantity.
            Dictionary<int, VybaveniRadkuObjednavky> radky = vybaveni.Radky?.ToDictionary(x => x.produktOid);

            bool prvniRadek = true;
            // Only lines of this order that are neither fulfilled nor closed and that have a
            // product.
            var query = dodak.Session.Query<PozadavekNaProdukt>().Where(x => x.Doklad.Oid == vybaveni.oid
                && !x.Vybaveno
                && !x.Uzavreno
                && x.Produkt != null);
            var radkyObjednavky = await query.ToArrayAsync();
            // Holds the location oid of the last matched picking row and is not reset between
            // lines, so a later line can inherit it.
            int skladChybi = 0;

            IOrderedEnumerable<PozadavekNaProdukt> radkyProNacteni = SeradRadkyObjednavkyProNacteni(radkyObjednavky);

            var blRez = BLRezervace.DejBLRezervaci(dodak.Space);

            // Uses the document of the first sorted line, or null when the query returned no
            // lines.
            blRez.NactiSkladoveKartyProDoklad(radkyProNacteni.FirstOrDefault()?.Doklad);

            // A null VyskladnitMnozstvi fails the comparison, so such lines are skipped.
            foreach (var radek in radkyProNacteni.Where(x => x.VyskladnitMnozstvi > 0))
            {
                if(radek.Doklad is ObjednavkaDosla objednavkaDosla)
                {
                    // An order that is not yet locked is locked for editing; a failed lock aborts
                    // the whole load.
                    if (objednavkaDosla.BlokovaneCislo is null)
                        if(!objednavkaDosla.ZablokujKOprave())
                            throw new Exception($"Nepodařilo se zablokovat objednávku {objednavkaDosla.ThisString} k opravě!");
                }
                
                double mnozstvi = radek.PotvrzeneMnozstvi;

                if (radky != null)
                {
                    if (radky.TryGetValue(radek.Produkt.Oid, out VybaveniRadkuObjednavky vybRadek))
                    {
                        double disponuju = Math.Min(mnozstvi, vybRadek.mnozstvi);

                        radky[radek.Produkt.Oid].mnozstvi = vybRadek.mnozstvi - disponuju;

                        mnozstvi = disponuju;
                        skladChybi = vybRadek.lokace;
                        if (mnozstvi == 0)
                            continue;
                    }
                    else if(radek.Produkt.JeSkladovaPolozka)
                        continue;
                }

                // The order's header data is copied while the note has no legal subject, or for
                // the first loaded line. Any later line whose document has a different legal
                // subject throws.
                if (dodak.PravniSubjekt is null || prvniRadek)
                {
                    if (radek.Doklad is ObjednavkaDosla)
                    {
                        var objednavka = (ObjednavkaDosla)radek.Doklad;
                        // NacitaniObjednavky is true only while the fields below are being copied,
                        // and is reset after the last one.
                        var dodakValidace = dodak.DejValidace<DodaciListValidace>();
                        if (dodakValidace != null)
                            dodakValidace.NacitaniObjednavky = true;
                        objednavka.Rozdelit = false;
                        dodak.Subjekt = objednavka.Subjekt;
                        dodak.PravniSubjektJmeno = objednavka.PravniSubjektJmeno;
                        dodak.PravniSubjektJmeno2 = objednavka.PravniSubjektJmeno2;
                        dodak.ProvozovnaJmeno = objednavka.ProvozovnaJmeno;
                        if (objednavka.SubjektSidlo != null)
                        {
                            dodak.SubjektSidlo.Adresat1 = objednavka.SubjektSidlo.Adresat1;
                            dodak.SubjektSidlo.Adresat2 = objednavka.SubjektSidlo.Adresat2;
                            dodak.SubjektSidlo.Ulice = objednavka.SubjektSidlo.Ulice;
                            dodak.SubjektSidlo.PSC = objednavka.SubjektSidlo.PSC;
                            dodak.SubjektSidlo.Obec = objednavka.SubjektSidlo.Obec;
                            dodak.SubjektSidlo.Zeme = objednavka.SubjektSidlo.Zeme;
                        }
                        dodak.CastkaDobirky = objednavka.CastkaDobirky;
                        dodak.PoznamkaPrepravci = objednavka.PoznamkaPrepravci;
                        dodak.Rozvoz = objednavka.Rozvoz;
                        dodak.RozvozPoradi = objednavka.RozvozPoradi;

                        var dodakSablona = dodak.Sablona as SablonaDodaciList;

                        if(dodakSablona != null)
                        {
                            if (dodakSablona.PrebiratZapatiZOD)
                                dodak.Zapati = objednavka.Zapati;
                            if (dodakSablona.PrebiratZahlaviZOD)
                                dodak.Zahlavi = objednavka.Zahlavi;
                        }


                        // Separate delivery-address fields are copied only when the order says its
                        // delivery address differs.
                        if (objednavka.DodaciAdresaShodna)
                            dodak.DodaciAdresaShodna = true;
                        else
                        {
                            dodak.DodaciAdresaShodna = false;
                            dodak.ProvozovnaAdresa.Adresat1 = objednavka.ProvozovnaAdresa.Adresat1;
                            dodak.ProvozovnaAdresa.Adresat2 = objednavka.ProvozovnaAdresa.Adresat2;
                            dodak.ProvozovnaAdresa.Ulice = objednavka.ProvozovnaAdresa.Ulice;
                            dodak.ProvozovnaAdresa.PSC = objednavka.ProvozovnaAdresa.PSC;
                            dodak.ProvozovnaAdresa.Obec = objednavka.ProvozovnaAdresa.Obec;
                            dodak.ProvozovnaAdresa.Zeme = objednavka.ProvozovnaAdresa.Zeme;
                            dodak.ProvozovnaAdresa.ExterniIdProvozovny = objednavka.ProvozovnaAdresa.ExterniIdProvozovny; 
                        }
                        dodak.Cenik = objednavka.Cenik;
                        dodak.ZpusobDodani = objednavka.ZpusobDodani;
                        dodak.ZpusobUhrady = objednavka.ZpusobUhrady;
                        dodak.ProvozovnaKontaktniOsoba = objednavka.ProvozovnaKontaktniOsoba;
                        dodak.ProvozovnaKontaktniEmail = objednavka.ProvozovnaKontaktniEmail;
                        dodak.ProvozovnaKontaktniJmeno = objednavka.ProvozovnaKontaktniJmeno;
                        dodak.ProvozovnaKontaktniTelefon = objednavka.ProvozovnaKontaktniTelefon;
                        dodak.ObchodniZastupce = objednavka.ObchodniZastupce;
                        dodak.HS_Obj = objednavka.HS_Obj;
                        dodak.Mena = objednavka.Mena;
                        dodak.FakturaceAzPoDoruceni = objednavka.FakturaceAzPoDoruceni;
                        if (objednavka.Zakazka != null)
                            dodak.Zakazka = objednavka.Zakazka;
                        if (objednavka.VydejniMisto != null)
                            dodak.VydejniMisto = objednavka.VydejniMisto;
                        dodak.PocetBaliku = objednavka.PocetBaliku;
                        if(dodakValidace != null)
                            dodakValidace.NacitaniObjednavky = false;

                    }
                }
                else if (dodak.PravniSubjekt != radek.Doklad.PravniSubjekt)
                    throw new Exception("U objednávky je jiný odběratel než na DL.");

                // The VAT-inclusive price mode is taken from the first line only. A later line
                // with a different mode leaves the note unchanged.
                if (dodak.JsouCenySDPH != radek.Doklad.JsouCenySDPH)
                {
                    if (prvniRadek)
                        dodak.JsouCenySDPH = radek.Doklad.JsouCenySDPH;
                }

                prvniRadek = false;

                // If the picking warehouse oid finds no object, the line's own warehouse is used
                // for new movements.
                Sklad sklad = dodak.Session.GetObjectByKey<Sklad>(vybaveni.skladOid);
                // A movement that has no request yet and has the same product is reused instead of
                // adding a new one. Its quantity, warehouse and texts are left unchanged.
                var stejnyPohyb = dodak.PohybyProduktu.FirstOrDefault(x => x.Pozadavek == null && x.Produkt?.Oid == radek.Produkt?.Oid);
                if (stejnyPohyb == null)
                {
                    stejnyPohyb = new PohybProduktu(dodak.Session);
                    dodak.PohybyProduktu.Add(stejnyPohyb);
                    stejnyPohyb.Sklad = sklad ?? radek.Sklad;
                    stejnyPohyb.Produkt = null;
                    stejnyPohyb.Produkt = radek.Produkt;
                    stejnyPohyb.Text1 = radek.Text1;
                    stejnyPohyb.Text2 = radek.Text2;
                    stejnyPohyb.Poznamka = radek.Poznamka;
                    if (radek.Serie != null)
                        stejnyPohyb.Serie = radek.Serie;
                    // A stock item takes the allocated quantity; any other product takes its full
                    // quantity to dispatch.
                    if (radek.Produkt?.JeSkladovaPolozka ?? false)
                        stejnyPohyb.Mnozstvi = mnozstvi;
                    else
                        stejnyPohyb.Mnozstvi = radek.VyskladnitMnozstvi.Value;
                    if (skladChybi > 0)
                        stejnyPohyb.Lokace = dodak.Session.GetObjectByKey<UlozneMisto>(skladChybi);
                    stejnyPohyb.SkupinaDPH = radek.SkupinaDPH;
                }
                // The set link is prepared before the request is assigned, and before the sort
                // order brings in the set's components.
                PripravRadekSadyPredNavazanim(stejnyPohyb, radek);
                stejnyPohyb.Pozadavek = radek;
                stejnyPohyb.CenaVynos = radek.CenaVynos;
                stejnyPohyb.Sleva = radek.Sleva;
                stejnyPohyb.Sleva2 = radek.Sleva2;
                // Zero-quantity movements and set lines copy the order's amount. Otherwise the
                // amount uses the allocated mnozstvi: 3 × 100 with discounts of 10 and 5 gives 3 ×
                // 100 × 0.9 × 0.95 = 256.5, rounded to 2 places.
                if (stejnyPohyb.Mnozstvi == 0 || radek.JeSada)
                    stejnyPohyb.CastkaVynos = radek.CastkaVynos;
                else if (radek.VyskladnitMnozstvi.HasValue)
                    stejnyPohyb.CastkaVynos = AXMath.Round((decimal)(mnozstvi * (double)stejnyPohyb.CenaVynos * (100 - stejnyPohyb.Sleva) / 100.0 * (100 - stejnyPohyb.Sleva2) / 100.0), 2);
                else
                    stejnyPohyb.CastkaVynos = radek.CastkaVynos;
                if (radek.Stredisko != null)
                    stejnyPohyb.Stredisko = radek.Stredisko;
                if (radek.Zakazka != null)
                    stejnyPohyb.Zakazka = radek.Zakazka;
            }

            // Once all components are attached, each set header raises a quantity change.
            foreach(var x in dodak.PohybyProduktu.Where(x => x.RadekSady == x))
            {
                x.TriggerPropertyChanged(nameof(PohybProduktu.Mnozstvi));
            }

            if(dodak.Typ == TypDodacihoListuEnum.Prodejka)
            {
                // Each advance invoice of this order that has a ledger item gets a deduction on
                // the note. An existing deduction for the same ledger item is reused, so a
                // repeated load adds no duplicates.
                var zalohy = await dodak.Session.Query<ZalohaVystavena>().Where(x => x.Objednavka.Oid == vybaveni.oid).ToArrayAsync();
                foreach(var zaloha in zalohy)
                {
                    if(zaloha.PolozkaSalda != null)
                    {
                        var odpocetZalohy = dodak.OdpoctyZaloh.FirstOrDefault(x => x.PolozkaSaldaZalohy?.Oid == zaloha.PolozkaSalda?.Oid);
                        if(odpocetZalohy == null)
                        {
                            odpocetZalohy = new OdpocetZalohy(dodak.Session);
                            dodak.OdpoctyZaloh.Add(odpocetZalohy);
                            odpocetZalohy.PolozkaSaldaZalohy = zaloha.PolozkaSalda;
                        }
                    }
                }

            }

            }
            finally
            {
                // Runs also when a lock failure or a different customer throws, so the collection
                // is never left suspended.
                dodak.PohybyProduktu.ResumeChangedEvents();
            }

        }
    }
}
