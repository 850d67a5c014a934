/*
 * Takes delivery notes, chosen by key, over into an issued invoice. Every note is first locked for
 * correction, and if any lock fails, all of them are unlocked and nothing is copied. Otherwise the
 * notes are walked in order of transport disposition. Each accepted note copies customer, address,
 * header, footer and date data into the invoice and gets its own invoice group. On an update the
 * group is reused and cleared first. The note's product movements become invoice lines, and
 * advance deductions are attached for any linked received orders. Messages accumulate in the ref
 * error string, and the result is false once any note is rejected.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Alvilia.Aplikace;
using Torravio.Framework;
using DevExpress.Xpo;
using Alvilia.Komunikace;

namespace Alvilia.ZalriVel.Data
{
    [AXProxy(typeof(FakturaVystavena))]
    public class ValidaceFakturSolrozo : FakturaVystavenaValidace
    {
        public ValidaceFakturSolrozo(AXSpace dataSpace) : base(dataSpace)
        {
        }

        public override bool NactiPohybyZDodacichListu(FakturaVystavena faktura, IEnumerable<int> kliceDodacichListuKNacteni, ref string chyba)
        {
            // A read-only data space rejects the call before any note is locked or loaded.
            if (faktura.DatovyProstor.ReadOnly)
            {
                chyba = "Faktura není ve stavu editace";
                return false;
            }

            // Keys with no matching note are dropped silently. Duplicate keys still yield a single
            // note, because the query filters notes rather than iterating the keys.
            var radky = faktura.Session.Query<DodaciList>().Where(x => kliceDodacichListuKNacteni.Contains(x.Oid)).ToList();
            var zablokovat = true;
            var res = true;
            foreach (var item in radky)
            {
                // The loop stops at the first note that cannot be locked, so the notes after it
                // are never attempted.
                if (!item.ZablokujKOprave())
                {
                    chyba += string.Format("Nejde zablokovat DL {0}\n", item.ThisString);
                    zablokovat = false;
                    break;
                }
            }
            if (!zablokovat)
            {
                // Every loaded note is unlocked here, including notes after the failing one that
                // were never locked.
                foreach (var item in radky)
                {
                    item.OdblokujCislo(false);
                }
                res = false;
            }
            else
            {
                var prvni = true;
                // This ordering decides which note counts as first. It also decides which note is
                // processed last, and the last note's values remain in the many fields overwritten
                // on every pass.
                foreach (var dodaciList in radky.OrderBy(x => x.DopravniDispozice))
                {
                    // Only the regular delivery-note type can be invoiced. Any other type is
                    // reported and skipped, and the invoice is left untouched for it.
                    if (dodaciList.Typ != TypDodacihoListuEnum.Dodací_list)
                    {
                        chyba += string.Format("Dodací list {0} nepřevzán, není doklad k fakturaci\n", dodaciList.ThisString);
                        res = false;
                        continue;
                    }

                    // A note already grouped under this same invoice passes, which is what allows
                    // a repeated call to refresh earlier lines.
                    if (dodaciList.SkupinaFaktury != null && dodaciList.SkupinaFaktury.Faktura.Oid != faktura.Oid)
                    {
                        chyba += string.Format("Dodací list {0} nepřevzán, již vyfakturován dokladem {1}\n", dodaciList.ThisString, dodaciList.SkupinaFaktury.Faktura.ThisString);
                        res = false;
                        continue;
                    }

                    // These customer and contact fields are overwritten by every accepted note, so
                    // the last note in the ordering determines the final values.
                    faktura.Subjekt = dodaciList.Subjekt;
                    faktura.PravniSubjektJmeno = dodaciList.PravniSubjektJmeno;
                    faktura.PravniSubjektJmeno2 = dodaciList.PravniSubjektJmeno2;
                    faktura.ProvozovnaJmeno = dodaciList.ProvozovnaJmeno;
                    faktura.ZkopirujSidloZ(dodaciList);
                    faktura.ProvozovnaKontaktniEmail = dodaciList.ProvozovnaKontaktniEmail;
                    faktura.ProvozovnaKontaktniTelefon = dodaciList.ProvozovnaKontaktniTelefon;

                    if (dodaciList.DodaciAdresaShodna)
                    {
                        faktura.DodaciAdresaShodna = true;
                    }
                    else
                    {
                        faktura.DodaciAdresaShodna = false;
                        faktura.ProvozovnaAdresa.Adresat1 = dodaciList.ProvozovnaAdresa.Adresat1;
                        faktura.ProvozovnaAdresa.Adresat2 = dodaciList.ProvozovnaAdresa.Adresat2;
                        faktura.ProvozovnaAdresa.Ulice = dodaciList.ProvozovnaAdresa.Ulice;
                        faktura.ProvozovnaAdresa.PSC = dodaciList.ProvozovnaAdresa.PSC;
                        faktura.ProvozovnaAdresa.Obec = dodaciList.ProvozovnaAdresa.Obec;
                        faktura.ProvozovnaAdresa.Zeme = dodaciList.ProvozovnaAdresa.Zeme;
                    }
                    // If the template is not a SablonaFakturaVystavena or is null, the
                    // null-coalesce yields false and the header is kept.
                    if ((faktura.Sablona as SablonaFakturaVystavena)?.PrebiratZahlaviZDL ?? false)
                    {
                        faktura.Zahlavi = dodaciList.Zahlavi;
                    }

                    if ((faktura.Sablona as SablonaFakturaVystavena)?.PrebiratZapatiZDL ?? false)
                    {
                        faktura.Zapati = dodaciList.Zapati;
                    }

                    faktura.Mena = dodaciList.Mena;

                    // The first accepted note decides whether prices include VAT. A later mismatch
                    // only adds a message, and it neither changes the setting nor makes the result
                    // false.
                    if (faktura.JsouCenySDPH != dodaciList.JsouCenySDPH)
                    {
                        if (prvni)
                        {
                            faktura.JsouCenySDPH = dodaciList.JsouCenySDPH;
                        }
                        else
                        {
                            chyba += "Rozdílné způsoby výpočtu DPH\n";
                        }
                    }

                    // The invoice date ends up as the latest note date. Notes dated day 3, day 10
                    // and day 5 set the date to day 3, then day 10, and the third note leaves day
                    // 10 in place because 10 < 5 is false.
                    if (prvni || faktura.Datum == DateTime.MinValue || faktura.Datum < dodaciList.Datum)
                    {
                        faktura.DUZP = dodaciList.Datum;
                        faktura.Datum = faktura.DUZP;
                    }
                    // These fields come only from the first accepted note. The currency, which is
                    // also assigned above, is overwritten again by every later note.
                    if (prvni)
                    {
                        faktura.ZpusobDodani = dodaciList.ZpusobDodani;
                        faktura.ZpusobUhrady = dodaciList.ZpusobUhrady;
                        faktura.HS_Obj = dodaciList.HS_Obj;
                        faktura.Mena = dodaciList.Mena;
                        faktura.ObchodniZastupce = dodaciList.ObchodniZastupce;
                    }
                    // Cleared after the first accepted note not invoiced elsewhere has been
                    // taken over.
                    prvni = false;

                    SkupinaFakturyVystavene skupina = null;

                    if (dodaciList.SkupinaFaktury != null)
                    {
                        if (dodaciList.SkupinaFaktury.Faktura.Oid != faktura.Oid)
                        {
                            chyba += string.Format("Dodací list {0} nepřevzán, již vyfakturován dokladem {1}\n", dodaciList.ThisString, dodaciList.SkupinaFaktury.Faktura.ThisString);
                            res = false;
                            continue;
                        }
                        // The note's existing group is looked up among this invoice's groups. Its
                        // lines are deleted so that re-importing the note replaces its quantities
                        // and amounts instead of adding to them.
                        skupina = faktura.Skupiny.FirstOrDefault(x => x.Oid == dodaciList.SkupinaFaktury.Oid);
                        //pokud je to aktualizace, prvně smaž obsah
                        if (skupina!=null)
                        {
                            foreach (var radekFaktury in faktura.Radky.Where(x=> x.Skupina?.Oid == skupina.Oid).ToList())
                            {
                                radekFaktury.Delete();
                            }
                        }
                    }
                    // A note without product movements creates no group and no lines.
                    if (dodaciList.PohybyProduktu.Count > 0)
                    {
                        // A new group is created when the note had none, or when its group was not
                        // found on this invoice or has been deleted.
                        if (skupina == null || skupina.IsDeleted)
                        {
                            skupina = new SkupinaFakturyVystavene(faktura.Session);
                            faktura.Skupiny.Add(skupina);
                            skupina.Text = "Dodávka dle DL";
                            skupina.Podklad = dodaciList;
                        }
                        // Linking the note to the group is what the earlier ownership checks see
                        // when the note is offered to another invoice.
                        dodaciList.SkupinaFaktury = skupina;

                        List<int> kliceObj = new List<int>();
                        
                        // Sorting by product kind code and then line number fixes the order in
                        // which new invoice lines are created.
                        foreach (var radek in dodaciList.PohybyProduktu.OrderBy(x => x.Produkt.MS.Kod).ThenBy(x => x.CisloRadku))
                        {
                            // Service notes collapse their movements into at most one line per
                            // item code and discount within the group: "11" for material, "12" for
                            // tyre storage and "10" for work.
                            if (dodaciList.DopravniDispozice == "Servis")
                            {
                                RadekFakturyVystavene radekFaktury = null;
                                var text = "";
                                string text2 = null;

                                if (radek.Zakazka is ServisniZakazka)
                                {
                                    text2 = (radek.Zakazka as ServisniZakazka).SPZ;

                                }

                                var lcKodPolozky = "";
                                // A movement counts as material when its product is a stock item
                                // or carries the service order's material kind code. All other
                                // movements are split into storage or work below.
                                if (radek.Produkt.MS.SystemovyDruhProduktu == DruhProduktuEnum.SkladováPoložka
                                    || radek.Produkt.MS.Kod == ServisniZakazkaSolrozoValidace.KodMSProMAterialZL)
                                {
                                    text = string.Format("Materiál dle ZL č.{0}", radek.Zakazka?.Kod);
                                    lcKodPolozky = "11";
                                }
                                else
                                {

                                    if (radek.Produkt?.Kod == "ZL0019" || radek.Produkt?.Kod == "12")
                                    {
                                        text = string.Format("ZL č.{0} - úschova pneu", radek.Zakazka?.Kod);
                                        lcKodPolozky = "12";
                                    }
                                    else
                                    {
                                        //Práce
                                        text = string.Format("Práce dle ZL č.{0}", radek.Zakazka?.Kod);
                                        lcKodPolozky = "10";
                                    }
                                    
                                }

                                // An existing line is reused when it is in the same group and has
                                // the same item code and discount. Its amounts are then summed
                                // into that one line.
                                radekFaktury = faktura.Radky.Where(x => x.Skupina == skupina && x.Produkt.Kod == lcKodPolozky && x.Sleva == radek.Sleva).FirstOrDefault();

                                if ((radekFaktury == null))
                                {
                                    radekFaktury = new RadekFakturyVystavene(faktura.Session);
                                    faktura.Radky.Add(radekFaktury);
                                    radekFaktury.Skupina = skupina;
                                    radekFaktury.Produkt = faktura.Session.Query<Produkt>().FirstOrDefault(x => x.Kod == lcKodPolozky);
                                    radekFaktury.Text = text;
                                    radekFaktury.Text2 = text2;
                                    radekFaktury.Stredisko = radek.Stredisko;
                                    radekFaktury.Cinnost = radek.Cinnost;
                                    radekFaktury.Zakazka = radek.Zakazka;
                                    // Aggregated service lines always have quantity 1, with the
                                    // price derived from the summed amount below.
                                    radekFaktury.Mnozstvi = 1;
                                    radekFaktury.Cena = decimal.Zero;
                                    radekFaktury.Sleva = radek.Sleva;
                                }

                                radekFaktury.Castka += radek.CastkaVynos;
                                var cena = radekFaktury.Castka;
                                // The price is worked back from the discounted amount. For
                                // example, a summed amount of 900 with a 10 percent discount gives
                                // 900 / 90 × 100 = 1000.000. With a discount of 0 or 100 the price
                                // equals the amount, and excluding 100 avoids dividing by zero.
                                if (radek.Sleva > 0 && radek.Sleva != 100)
                                {
                                    radekFaktury.Cena = AXMath.Round(cena / Convert.ToDecimal(100 - radek.Sleva) * 100, 3);
                                }
                                else
                                {
                                    radekFaktury.Cena = cena;
                                }

                                radekFaktury.Castka = cena;
                            }
                            else
                            {
                                RadekFakturyVystavene radekFaktury = null;
                                // Without a product, no match is attempted and a new line is
                                // always created. With a product, the line must also match on
                                // price, discount, centre, activity and order, so a difference in
                                // any of these starts a separate line.
                                if (radek.Produkt != null) radekFaktury = faktura.Radky.Where(x => x.Skupina == skupina && x.Produkt.Kod == radek.Produkt.Kod && x.Sleva == radek.Sleva && x.Cena == radek.CenaVynos &&
                                    x.Stredisko == radek.Stredisko && x.Cinnost == radek.Cinnost && x.Zakazka == radek.Zakazka).FirstOrDefault();
                                if (radekFaktury == null)
                                {
                                    radekFaktury = new RadekFakturyVystavene(faktura.Session);
                                    faktura.Radky.Add(radekFaktury);
                                    radekFaktury.Skupina = skupina;
                                    radekFaktury.Produkt = radek.Produkt;
                                    radekFaktury.SkupinaDPH = radek.SkupinaDPH;
                                    radekFaktury.Text = radek.Text1;
                                    radekFaktury.Text2 = radek.Text2;
                                    radekFaktury.Cena = radek.CenaVynos;
                                    radekFaktury.Sleva = radek.Sleva;
                                    radekFaktury.Stredisko = radek.Stredisko;
                                    radekFaktury.Cinnost = radek.Cinnost;
                                    radekFaktury.Zakazka = radek.Zakazka;
                                    // The quantity starts at zero so that the addition below gives
                                    // a new line exactly the movement's quantity and sums into a
                                    // reused one.
                                    radekFaktury.Mnozstvi = 0;
                                }

                                radekFaktury.Mnozstvi += radek.Mnozstvi;
                            }
                            // The keys of received orders behind the movements are collected
                            // without duplicates for the advance lookup.
                            if (radek?.Pozadavek?.Doklad is ObjednavkaDosla)
                            {
                                var key = ((ObjednavkaDosla)radek.Pozadavek.Doklad).Oid;
                                if (!kliceObj.Contains(key))
                                {
                                    kliceObj.Add(key);
                                }
                            }
                        }

                        if(kliceObj.Any())
                        {
                            // Advances are found for every collected order. Each advance with a
                            // balance item gets one deduction on the invoice, and an existing
                            // deduction for the same balance item is reused instead of added
                            // again.
                            IQueryable<ZalohaVystavena> zalohy = faktura.Session.Query<ZalohaVystavena>().Where(x => kliceObj.Contains(x.Objednavka.Oid));
                            var cat = faktura.CastkaPoOdpoctuZalohy;
                            foreach (var zaloha in zalohy)
                            {
                                if(zaloha != null)
                                {
                                    if (zaloha.PolozkaSalda != null)
                                    {
                                        var odpoct = faktura.OdpoctyZaloh.FirstOrDefault(x => x.PolozkaSaldaZalohy.Oid == zaloha.PolozkaSalda.Oid);
                                        if (odpoct == null)
                                        {
                                            odpoct = new OdpocetZalohy(faktura.Session);
                                            faktura.OdpoctyZaloh.Add(odpoct);
                                            odpoct.PolozkaSaldaZalohy = zaloha.PolozkaSalda;
                                        }
                                        odpoct.PolozkaSaldaZalohy = zaloha.PolozkaSalda;
                                    }
                                }
                            }
                        }

                    }
                    else if (!radky.Any(x => x.PohybyProduktu.Count > 0))
                    {
                        //vynulovat/vyčistit předchozí odpočty * na výstupu nejsou -> exceptiony
                        faktura.Session.Delete(faktura.OdpoctyZaloh);
                    }
                }

            }

            // The result is false when locking failed, or when a note had the wrong type or
            // belonged to another invoice. The reasons are given in the error string.
            return res;
        }
    }
}
