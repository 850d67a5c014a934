using System;
using System.Collections.Generic;
using System.Linq;

using Torravio.Framework;


using DevExpress.Xpo;
using System.ComponentModel;
using System.Collections.ObjectModel;

namespace Alvilia.Aplikace
{
    [AXProxy(typeof(Prijemka))]
    public class PrijemkaValidace : DokladValidace<Prijemka>
    {
        #region Constructors
        public PrijemkaValidace(AXSpace dataSpace) : base(dataSpace) {
            
        }
        #endregion
        public override void OnChanged(Prijemka data, IAXObjectChangedEventArgs e)
        {
            base.OnChanged(data, e);
            // Template defaults are applied when the receipt becomes editable, not only when the
            // template changes.
            if ((e.BecomeEditable)&&(data.Sablona is SablonaPrijemka sablonaEdit))
            {
                if (data.IsNew && sablonaEdit.PredPrijem)
                    data.NeskladovyDoklad = true;
                    if(sablonaEdit.ProdejniCenik != null)
                        data.CenikKAktualizaci = data.Session.Query<CenikNaObdobi>().Where(x => x.Cenik == sablonaEdit.ProdejniCenik).OrderByDescending(x=>x.PlatnyOd).FirstOrDefault();
            }
            // On a rights change, defaults apply only when the data space is driven by Prijemka
            // itself, and here the selling price list is also gated by the global setting.
            if(e.Reason == IAXObjectChangedReasonEnum.RightsChanged)
            {
                var sablona = (SablonaPrijemka)data.Sablona; 
                if (data.DatovyProstor?.UrcujiciTypDatLogiky == typeof(Prijemka))
                {
                    if (data.IsNew)
                    {
                        if(sablona?.PredPrijem ?? false)
                            data.NeskladovyDoklad = true; 
                    }
                    if(sablona?.ProdejniCenik != null && SupervisorKlasikCore.Nastaveni.NacitatProdejniCenyNaPrijemce)
                        data.CenikKAktualizaci = data.Session.Query<CenikNaObdobi>().Where(x => x.Cenik == sablona.ProdejniCenik).OrderByDescending(x=>x.PlatnyOd).FirstOrDefault();
                }
                
            }
            //aktualizace pohybu
            if (e.Reason == IAXObjectChangedReasonEnum.Validating)
            {
                if (!data.IsDeleted)
                {
                    if (e.PropertyName == "Sablona" && data.Sablona is SablonaPrijemka sablona)
                    {
                        if (data.IsNew && sablona.PredPrijem)
                            data.NeskladovyDoklad = true;
                        if(sablona.ProdejniCenik != null)
                            data.CenikKAktualizaci = data.Session.Query<CenikNaObdobi>().Where(x => x.Cenik == sablona.ProdejniCenik).OrderByDescending(x=>x.PlatnyOd).FirstOrDefault();
                    }
                    if (e.PropertyName == "Datum")
                    {
                        // A date on or before the stock closing date is rejected and line dates
                        // stay unchanged; otherwise every movement line follows the header date.
                        if(data.Datum <= UzaverkaZasob.BlokacePoDatum)
                        {
                            // Appends to an existing error rather than replacing it.
                            e.Error = string.IsNullOrWhiteSpace(e.Error) ? "" : e.Error + Environment.NewLine;
                            e.Error += $"Sklad je uzavřen k editaci po datum {UzaverkaZasob.BlokacePoDatum.ToShortDateString()}";
                        }
                        else
                        {
                            foreach (PohybProduktu item in data.PohybyProduktu)
                            {
                                item.Datum = data.Datum;
                            }
                        }
                        
                        
                    }
                    if (e.PropertyName == "Lokace")
                    {
                        // Changing location releases the old storage place and binds the new one
                        // to this receipt.
                        if (e.OldValue is UlozneMisto uloznemistoOld)
                            uloznemistoOld.Reset();
                        if (e.NewValue is UlozneMisto uloznemistoNew)
                            uloznemistoNew.Doklad = data;
                    }
                    if (e.PropertyName == "KurzMeny")
                    {
                        data.PrepoctiDoklad();
                    }
                    if (e.PropertyName == "FakturaDosla" && data.FakturaDosla != null)
                    {
                        // Lines already linked to another invoice keep their link; supplier and
                        // description are filled only when empty.
                        foreach (var item in data.PohybyProduktu.Where(i => i.FakturaDosla == null))
                        {
                            item.FakturaDosla = data.FakturaDosla;
                        }
                        if (data.Subjekt == null)
                            data.Subjekt = data.FakturaDosla.Subjekt;
                        if (String.IsNullOrWhiteSpace(data.Popis))
                        {
                            data.Popis = data.FakturaDosla.Popis;
                        }

                    }

                    // Відвʼязка фактури: при очищенні FakturaDosla — знімаємо FakturaDosla і зв'язки в рядках
                    if (e.PropertyName == "FakturaDosla" && data.FakturaDosla == null)
                    {
                        var staraFaktura = e.OldValue as FakturaDosla;
                        if (staraFaktura == null)
                        {
                            // Clearing an already empty invoice field has nothing to unlink.
                            return;
                        }

                        // Counts lines linked to something other than the invoice being removed;
                        // unlinking only proceeds when every line pointed at that invoice, so a
                        // 3-line receipt with one line on another invoice keeps all links.
                        int zbyvajiciRadky = data.PohybyProduktu
                            .Where(x => x.FakturaDosla != staraFaktura)
                            .Count();

                        if (zbyvajiciRadky == 0)
                        {
                            // Очищуємо фактуру й зв'язки у всіх рядках документа.
                            foreach (var it in data.PohybyProduktu)
                            {
                                it.FakturaDosla = null;
                                if (it.VyfakturovanoRadek != null)
                                    it.VyfakturovanoRadek = null;
                                if(it.ParovaciKlic != null)
                                    it.ParovaciKlic = null;
                            }
                            
                            // Copied to a list so the invoice's line collection is not enumerated
                            // while each line's receipt link is being cleared.
                            List <RadekFakturyDosle> radky = staraFaktura.Radky.ToList();
                            if(radky.Any())
                            {
                                // Any exception while clearing the invoice lines is reported as a
                                // validation error instead of propagating.
                                try
                                {
                                    foreach (var it in radky)
                                    {
                                        
                                        it.Prijemka = null;
                                        it.PrijatoRadek = null;
                                        it.ParovaciKlic = null;
                            
                                    }
                                }
                                catch (Exception)
                                {
                                    e.Error = "Neni zablokována faktura";
                                }
                            }
                        }
                    }
                    
                    if (e.PropertyName == "DLprevod" && data.DLprevod != null)
                    {
                        string chyba = "";
                        // A failed load shows its message only when one was given.
                        if (!data.NactiPohybyZDL(new int[] { data.DLprevod.Oid }, ref chyba))
                        {
                            if (!String.IsNullOrWhiteSpace(chyba))
                                SupervisorCore.ShowDialogMessage(chyba);
                        }
                    }
                }
            }
            if (e.Reason == IAXObjectChangedReasonEnum.BeforeCommit)
            {
                // Header checks run once per commit, not per property, and are skipped for
                // documents opened only for posting.
                if (e.PropertyName == null && !data.IsDeleted)
                {
                    if(!data.OtevrenJenKZuctovani)
                    {
                        if (data.Mena == null)
                        {
                            e.Error =  "Nezadána měna";
                            return;
                        }
                        else if (data.KurzMeny == 0)
                        {
                            e.Error = "Nazadán kurz měny";
                            return;
                        }
                        else if ( !data.Mena.JeNarodniMena && data.KurzMeny == 1)
                        {
                            e.Error = "Nazadán kurz cizí měny";
                            return;
                        }
                        // Recalculated before price list updates so the lines hold current values.
                        data.PrepoctiDoklad();
                        if ((data.Sablona is SablonaPrijemka s) && s.AktualizovatProdejniCenik && data.CenikKAktualizaci != null)
                        {
                            foreach (var item in data.PohybyProduktu)
                            {
                                // Only lines with a positive new selling price update the price
                                // list; an existing price record is reused so repeated saves do
                                // not create duplicates.
                                if(item.NovaProdejniCena > 0)
                                {
                                    if(item.CenaKAktualizaci == null)
                                    {
                                        item.CenaKAktualizaci = new CenaProduktu(data.Session);
                                        item.CenaKAktualizaci.Produkt = item.Produkt;
                                        item.CenaKAktualizaci.CenikNaObdobi = data.CenikKAktualizaci;           
                                    }
                                    item.CenaKAktualizaci.Cena = item.NovaProdejniCena;
                                }
                            }
                        }
                            
                    }
                }
            }
        }

        public override void NastavHodnotyPodleSablony(Prijemka data)
        {
            base.NastavHodnotyPodleSablony(data);
            SablonaPrijemka sablona = data.Sablona as SablonaPrijemka;

            if (sablona != null)
            {
                if(sablona.ProdejniCenik != null)
                    data.CenikKAktualizaci = data.Session.Query<CenikNaObdobi>().Where(x => x.Cenik == sablona.ProdejniCenik).OrderByDescending(x=>x.PlatnyOd).FirstOrDefault();
            }

        }
        /// <summary>
        /// Adds the invoice, transfer document and location so changes to them reach the Validating
        /// branch.
        /// </summary>
        public override System.Collections.ObjectModel.Collection<String> PropertiesToValidate
        {

            get
            {
                var result = base.PropertiesToValidate;
                result.Add("FakturaDosla");
                result.Add("DLprevod");
                result.Add("Lokace");
                return result;
            }
        }

        public virtual bool NactiPohybyZVydejek(Prijemka prijemka, IEnumerable<int> kliceVydejek, ref String chyba)
        {
            SupervisorCore.ShowWaitWindow("Načítám výdejky", null);
            // A read-only data space cannot receive lines; the wait window is closed before
            // returning.
            if (prijemka.DatovyProstor.ReadOnly)
            {
                chyba = "Příjemka není ve stavu editace";
                SupervisorCore.HideWaitForm();
                return false;
            }
            List<Doklad> vydejky = new List<Doklad>();
            foreach (var item in kliceVydejek)
            {
                Vydejka vy = prijemka.Session.GetLoadedObjectByKey<Vydejka>(item);
                if (vy != null)
                {
                    vydejky.Add(vy);
                }
            }
            // Only keys not found among already loaded objects go to the database query, so each
            // issue document is loaded once.
            IEnumerable<int> klice = kliceVydejek.Except(vydejky.Select(v => v.Oid).ToArray());
            vydejky.AddRange(prijemka.Session.Query<Doklad>().Where(x => klice.Contains(x.Oid)).ToList());
            return NactiPohybyZVydejek(prijemka, vydejky, ref chyba);
        }
        public virtual bool NactiPohybyZVydejek(Prijemka prijemka, IEnumerable<Doklad> vydejky, ref String chyba)
        {
            if (prijemka.DatovyProstor.ReadOnly)
            {
                chyba = "Přájemka není ve stavu editace";
                return false;
            }
            bool vse_ok = true; bool vratit = true;
            // New lines get the movement type with code "40"; if none exists, lines are created
            // with a null type.
            var dp = prijemka.Session.Query<DruhPohybuMaterialu>().Where(x => x.Kod == "40").FirstOrDefault();
            prijemka.defaultDP = dp;
            bool _hasPrevod = false;
            foreach (var item in vydejky)
            {

                // Every issue must be locked before any line is copied; on the first failure the
                // loop stops and all issues are unlocked again.
                if (!item.ZablokujKOprave())
                {
                    chyba = "Nejde zablokovat výdejka " + item.ThisString;
                    vse_ok = false;
                    break;
                }
            }
            if (!vse_ok)
            {
                foreach (var item in vydejky)
                {
                    item.OdblokujCislo(false);
                }
                vratit = false;
            }
            else
            {
                foreach (var item in vydejky)
                {
                    prijemka.Popis = item.Popis;
                    bool prvni = true;
                    // Only transfer issue lines with no link to a receipt yet are copied, so
                    // loading the same issue twice adds no duplicates.
                    foreach (PohybProduktu pp in item.PohybyProduktu.Where(x => x.DP != null && x.DP.Strana == DruhPrijemVydejEnum.Výdej && x.DP.JePrevod && !x.VazbyVydejeNaPrijmy.Any()))
                    {
                        _hasPrevod = true;
                        // Supplier and description come from the first copied line's document;
                        // later issues still overwrite the description above.
                        if (prvni)
                        {
                            prvni = false;
                            if (pp?.Doklad?.Subjekt != null)
                            {
                                prijemka.Subjekt = pp.Doklad.Subjekt;
                            }
                            if (pp?.Doklad != null)
                            {
                                prijemka.Popis = pp.Doklad.Popis;
                            }
                        }
                        PohybProduktu nova_polozka = new PohybProduktu(prijemka.Session);
                        prijemka.PohybyProduktu.Add(nova_polozka);
                        nova_polozka.DP = dp;

                        nova_polozka.Sklad = pp.NaSklad;
                        nova_polozka.Produkt = pp.Produkt;
                        if (pp.Serie != null)
                            nova_polozka.Serie = pp.Serie;
                        nova_polozka.Text1 = pp.Text1;
                        nova_polozka.Mnozstvi = pp.Mnozstvi;
                        nova_polozka.Pozadovano = pp.Pozadovano;
                        // The cost price becomes the receipt's price, so the goods enter
                        // at the value they left with.
                        nova_polozka.CenaVynos = pp.CenaNaklad;
                        nova_polozka.Poznamka = pp.Poznamka;
                        nova_polozka.Zakazka = pp.Zakazka;
                        // The link ties the new receipt line to its issue line, which also
                        // excludes that issue line from later loads.
                        VazbaRadkuPrevodky vazba = new VazbaRadkuPrevodky(prijemka.Session);
                        vazba.Prijem = nova_polozka;
                        vazba.Vydej = pp;
                    }
                }
                // Succeeding locks but finding no transfer lines still counts as a failure with a
                // message.
                if (!_hasPrevod)
                {
                    vratit = false;
                    chyba = $"Žádný výdej z převodu{Environment.NewLine}k načtení.";
                }
                    
            }
            SupervisorCore.HideWaitForm();
            return vratit;
        }
    }
}
