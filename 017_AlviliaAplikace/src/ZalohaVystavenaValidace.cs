/*
 * Keeps ZalohaVystavena documents consistent while they are edited. OnChanged attaches a new
 * PolozkaSaldokonta when an object is created. On property changes it derives dependent fields
 * such as BankovniUcet, the due date, DUZP, MesicDPH, JeTrzbaEET and the ledger item's numbering.
 * On whole-object validation it copies document data into the ledger item and the RadkyDPH, runs
 * the EET and payment checks, and reports failures through e.Error. When the template asks for it,
 * validation also creates or updates a linked PokladniDoklad that records payment of the ledger
 * item. AfterSaved resets the state of a linked order in a separate DatovyProstor, and
 * NastavHodnotyPodleSablony fills template defaults and then recomputes the due date.
 */
using Torravio.Framework;
using DevExpress.Xpo;
using Alvilia.Komunikace.Core;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using static Torravio.Framework.SupervisorCore;

namespace Alvilia.Aplikace
{
    [AXProxyAttribute(typeof(ZalohaVystavena))]
    public partial class ZalohaVystavenaValidace : DokladValidace<ZalohaVystavena>
    {
        /// <summary>
        /// Attaches dataSpace_SavingExceptionOccured to the data space this validator is created
        /// for, so saving failures in that space reach this class.
        /// </summary>
        public ZalohaVystavenaValidace(AXSpace dataSpace)
            : base(dataSpace)
        {
            dataSpace.SavingExceptionOccured += dataSpace_SavingExceptionOccured;
        }
        /// <summary>
        /// Runs the base handling first and then branches on e.Reason. The three branches are
        /// independent, so each call acts only for the reason it carries.
        /// </summary>
        public override void OnChanged(ZalohaVystavena data, IAXObjectChangedEventArgs e)
        {
            base.OnChanged(data, e);
            if(e.Reason == IAXObjectChangedReasonEnum.NewObject) {
                // A newly created, unsaved advance gets a fresh ledger item of kind
                // Prijatá_záloha. The Rada, validation and due-date paths below all skip their
                // ledger work when PolozkaSalda is null.
                if(data.IsNew) {
                    PolozkaSaldokonta ps = new PolozkaSaldokonta(data.Session) {
                        Druh = DruhPolozkySaldaEnum.Prijatá_záloha
                    };
                    data.PolozkaSalda = ps;
                }
            }
            if(e.Reason == IAXObjectChangedReasonEnum.PropertyChanged) {
                // Property changes on a deleted object are ignored, so no derived values are
                // written to a document that is being removed.
                if(!data.IsDeleted) {
                    if(e.PropertyName == _PopisaneProperties.Subjekt) {
                        // Takes the subject's own BankovniUcetNas, falling back to its
                        // PravniSubjekt's. If both are null, the current BankovniUcet is kept
                        // rather than cleared.
                        BankovniUcet bucu = data.Subjekt?.BankovniUcetNas ?? data.Subjekt?.PravniSubjekt?.BankovniUcetNas;
                        if(bucu != null) {
                            data.BankovniUcet = bucu;
                        }
                    }
                    // The due date depends on the subject, Datum and ZpusobUhrady, so a change to
                    // any one of the three recalculates it.
                    if(e.PropertyName == _PopisaneProperties.Subjekt ||e.PropertyName == _PopisaneProperties.Datum || e.PropertyName == _PopisaneProperties.ZpusobUhrady) {
                        NastavDatumSplatnosti(data);
                    }
                    if(e.PropertyName == _PopisaneProperties.JeDanovyDoklad) {
                        // Finds every OdpocetZalohy that already deducts this advance and lists
                        // each one in a single warning dialog, labelled by whether its DPHDan is
                        // zero. The dialog only informs the user; the flag change still goes
                        // through.
                        var odecteneZalohy = data.Session.Query<OdpocetZalohy>().Where(x => x.ZalohovaFaktura == data).ToList();
                        if(odecteneZalohy.Count > 0) {
                            string message = "";
                            foreach(var z in odecteneZalohy) {
                                string typeDoklad = "";
                                if(z.DPHDan == 0) {
                                    typeDoklad = "jako NEDAŇOVÁ";
                                }
                                else {
                                    typeDoklad = "jako daňová";
                                }
                                message += $"Záloha již odečtena {typeDoklad} na dokladu {z.Doklad.ThisString}{Environment.NewLine}";
                            }
                            SupervisorCore.ShowDialogMessage(message, "", SupervisorCore.AXDialogButtons.AX_OK, SupervisorCore.AXDialogIcons.AX_ikonaVykricnik);
                        }
                        // KurzDPH is reset to KurzMeny and VAT is recomputed before DUZP and
                        // MesicDPH are derived from the new flag.
                        data.KurzDPH = data.KurzMeny;
                        data.PrepoctiDPH();//musime preventivne prepocitat
                        if(data.PolozkaSalda != null) {
                            // DUZP takes the ledger item's DatumUhrady, or DateTime.MinValue when
                            // none is set, and the next check then replaces MinValue with
                            // DatumPorizeni. With no PolozkaSalda, DUZP keeps its previous value
                            // unless that value is MinValue.
                            data.DUZP = (data.PolozkaSalda.DatumUhrady.HasValue) ? data.PolozkaSalda.DatumUhrady.Value : DateTime.MinValue;
                        }
                        if(data.DUZP == DateTime.MinValue) {
                            data.DUZP = data.DatumPorizeni;
                        }
                        // A tax document gets the MesicDPH matching its DUZP, while a non-tax
                        // document gets none.
                        if(data.JeDanovyDoklad) {
                            nastavMesicDPH(data);
                        }
                        else {
                            data.MesicDPH = null;
                        }
                    }
                    // Editing DUZP directly re-derives MesicDPH. nastavMesicDPH runs a query only
                    // when the year or month actually differs.
                    if(e.PropertyName == _PopisaneProperties.DUZP) {
                        nastavMesicDPH(data);
                    }
                    if(e.PropertyName == _PopisaneProperties.ZpusobUhrady) {
                        // JeTrzbaEET is true only when the global DruhEET is not Bez_evidence, the
                        // series has a ProfilEET and the payment method is non-null with
                        // JePlatbaEET set. If any one of these is missing, the flag is false.
                        if(SupervisorKlasikCore.Nastaveni.DruhEET != DruhEETEnum.Bez_evidence &&
                            data.Rada?.ProfilEET != null &&
                        data.ZpusobUhrady != null &&
                        data.ZpusobUhrady.JePlatbaEET) {
                            data.JeTrzbaEET = true;
                        }
                        else {
                            data.JeTrzbaEET = false;
                        }
                        // A payment method with DDPP set fills a missing DatumUhrady from Datum
                        // and forces JeDanovyDoklad to true. A null payment method counts as false
                        // here.
                        if(data.ZpusobUhrady?.DDPP ?? false) {
                            if(data.DatumUhrady == null) {
                                data.DatumUhrady = data.Datum;
                            }
                            data.JeDanovyDoklad = true;
                        }
                        data.PrepoctiDoklad();
                    }
                    if(e.PropertyName == _PopisaneProperties.ZpusobUhrady ||
                       e.PropertyName == _PopisaneProperties.Mena ||
                       e.PropertyName == _PopisaneProperties.JsouCenySDPH) {
                        data.PrepoctiDPH();
                    }
                    if(e.PropertyName == _PopisaneProperties.Rada) {
                        if(data.PolozkaSalda != null) {
                            PolozkaSaldokonta ps = data.PolozkaSalda;
                            ps.Doklad = data;
                            // Relinks the ledger item and renumbers it from the series' accounting
                            // year and the document number. For example, Cislo 15 gives
                            // VariabilniSymbol "15" and Polozka "R<Rok>-15". Rada and its
                            // UcetniRok must be set whenever a PolozkaSalda exists.
                            ps.Polozka = $"R{data.Rada.UcetniRok.Rok}-{data.Cislo}";
                            ps.VariabilniSymbol = data.Cislo.ToString();
                        }
                    }
                    if(e.PropertyName == _PopisaneProperties.Cislo) {
                        // Only unsaved documents derive EvidencniCisloDD as "Z" followed by the
                        // number, so Cislo 15 gives "Z15". Saved documents keep their existing
                        // value.
                        if(data.IsNew) {
                            data.EvidencniCisloDD = $"Z{data.Cislo}";
                        }
                    }
                }
            }
            if(e.Reason == IAXObjectChangedReasonEnum.ObjectValidation) {
                // Whole-object validation (PropertyName null) recomputes the document and mirrors
                // it into the ledger item. It then checks VAT groups, VAT rows, the payment total
                // and EET, and can build a cash document. A failing check sets e.Error.
                if(e.PropertyName == null) {
                    data.PrepoctiDoklad();
                    //Přenesl PolozkuSaldokonta
                    if(data.PolozkaSalda != null) {
                        PolozkaSaldokonta ps = data.PolozkaSalda;
                        ps.Subjekt = data.Subjekt;
                        ps.NazevSubjektu = data.PravniSubjektJmeno;
                        // CastkaPredpis follows the document amount unless the item is both paid
                        // and delivered and already has a non-zero amount, in which case the
                        // settled figure stays.
                        if(ps.CastkaPredpis == 0.0m || !ps.JeUhrazena || !ps.JeDodana) {
                            ps.CastkaPredpis = data.Castka;
                        }
                        ps.Ucet = data.UcetZavazku;
                        ps.Mena = data.Mena;
                        if(ps.CastkaUhrazeno == 0.0m) {
                            // The exchange rate is copied only while CastkaUhrazeno is zero and
                            // the item's KurzMeny is still 0 or 1. Once anything is paid, the rate
                            // is left as it is.
                            if(ps.KurzMeny == 0.0f || ps.KurzMeny == 1) {
                                ps.KurzMeny = data.KurzMeny;
                            }
                        }
                        ps.ZpusobUhrady = data.ZpusobUhrady;
                        ps.Text = data.Popis;
                        ps.DatumZapisu = data.Datum;
                    }
                    // For a tax document, any row with a non-zero Castka and no SkupinaDPH makes
                    // validation fail.
                    if(data.JeDanovyDoklad) {
                        foreach(var r in data.Radky.ToList()) {
                            if(r.Castka != 0.0m && r.SkupinaDPH == null) {
                                e.Error = "Není zadána skupina DPH u všech řádků";
                            }
                        }
                    }
                    // Any error raised so far, including one set by the base handling, stops
                    // validation here, before the order, the VAT rows, EET or the cash document
                    // are touched.
                    if(e.Error != null) {
                        return;
                    }
                    //Objednávka
                    if(data.Objednavka != null) {
                        // Re-validates the linked Objednavka within the same validation pass.
                        data.Objednavka.ForceObjectValidation();
                    }
                    //Přenesl DPH z položek a nastaví další potřebné informace
                    data.PrepoctiDPH();

                    // Iterates over a copy so rows can be deleted during the loop. Rows where both
                    // ZakladCM and CelkemCM are zero are deleted. The rest receive the document's
                    // MesicDPH, DIC, DUZP and EvidencniCisloDD, and have CekaNaSchvaleni cleared.
                    foreach(RadekDPH radek in data.RadkyDPH.ToList()) {
                        if(radek.ZakladCM == 0.0m && radek.CelkemCM == 0.0m) {
                            radek.Delete();
                        }
                        else {
                            radek.MesicDPH = data.MesicDPH;
                            radek.DIC = data.DIC;
                            radek.Datum = data.DUZP;
                            radek.EvidencniCisloDD = data.EvidencniCisloDD;
                            radek.CekaNaSchvaleni = false;
                        }
                    }

                    // A positive tax advance must be fully paid. CastkaUhrazeno minus Castka is
                    // passed through AXMath.Round to two places and must equal zero. For example,
                    // 999.99 paid against 1000.00 leaves -0.01 and fails.
                    if(data.JeDanovyDoklad && data.Castka > 0) {
                        if(AXMath.Round(data.CastkaUhrazeno - data.Castka, 2) != 0.0m) {
                            e.Error = "Nesoulad částky zálohy na částku úhrady";
                        }
                    }

                    //EET
                    data.PrepoctiEET();
                    // With OpravaDokladuEET set, clearing JeTrzbaEET is an error and
                    // PodepisTrzbuEET(true) must succeed. Without it, PodepisTrzbuEET(false) is
                    // called only for EET sales, and a false result is an error. PrepoctiEET runs
                    // first in both cases.
                    if(data.OpravaDokladuEET) {
                        if(data.JeTrzbaEET == false) {
                            e.Error = "Již vytvořena tržba EET, nelze změnit charakter dokladu";
                        }
                        else {
                            if(data.PodepisTrzbuEET(true) == false) {
                                e.Error = "Kontrolní součet neodpovídá již vytvořené tržbě EET";
                            }
                        }
                    }
                    else {
                        if(data.JeTrzbaEET == true && data.PodepisTrzbuEET(false) == false) {
                            e.Error = "Nepodařilo se vytvořit tržbu EET";
                        }
                    }
                    // The cash-document step runs only when no error has been raised and the
                    // template is a SablonaZalohaVystavena with
                    // AutomatickeVystaveniPokladnihoDokladu set.
                    if(e.Error == null && data.Sablona is SablonaZalohaVystavena && ((SablonaZalohaVystavena)data.Sablona).AutomatickeVystaveniPokladnihoDokladu) {
                        bool oznacitPlatbu;
                        // Only the payment-method code "HOT" creates or updates a cash document.
                        // Any other code, or no payment method at all, zeroes the lines of an
                        // already linked one.
                        if(data.ZpusobUhrady?.Kod == "HOT") {
                            oznacitPlatbu = true;
                        }
                        else {
                            oznacitPlatbu = false;
                        }
                        var pokladnyDoklad = data.PokladniDoklad;
                        if((oznacitPlatbu)) {
                            {
                                // The cash series is looked up by the template's code in the same
                                // accounting year as this document's series. A missing series or a
                                // missing DPPokladnyHodnota returns at once with an error.
                                var RadaPokladny = RadaDokladu.DejRadu(typeof(PokladniDoklad), data.Rada.UcetniRok, ((SablonaZalohaVystavena)data.Sablona).KodRadyPokladnyHodnota, data.Session);
                                var DPpokladny = ((SablonaZalohaVystavena)data.Sablona).DPPokladnyHodnota;
                                if(RadaPokladny == null) {
                                    e.Error = "Nezadána řada pro pokladní doklad";
                                    return;
                                }
                                else if(DPpokladny == null) {
                                    e.Error = "Nazadán DP pokladního dokladu";
                                    return;
                                }
                                // A new PokladniDoklad is created through Doklad.Poridit only when
                                // none is linked yet and the series' type is PokladniDoklad. If
                                // creation yields another type, nothing is linked and the error
                                // below is set.
                                if(pokladnyDoklad == null && RadaPokladny != null) {
                                    if(RadaPokladny.TypDokladu?.ObjectDataType == typeof(PokladniDoklad)) {
                                        Doklad doklad = null;
                                        doklad = Doklad.Poridit(RadaPokladny);
                                        if(doklad is PokladniDoklad) {
                                            pokladnyDoklad = (PokladniDoklad)doklad;
                                            data.PokladniDoklad = pokladnyDoklad;
                                        }
                                    }
                                }
                                if(pokladnyDoklad == null) {
                                    e.Error = "Nezdařilo se vytvoření pokladního dokladu";
                                }
                                else {
                                    // The cash document is rewritten on every validation as a
                                    // PŘÍJEM carrying the advance's DatumPorizeni, rate, subject
                                    // and name, so later edits to the advance carry over to it.
                                    pokladnyDoklad.DruhDokladu = DruhPokladnihoDokladuEnum.PŘÍJEM;
                                    pokladnyDoklad.Datum = data.DatumPorizeni;
                                    pokladnyDoklad.KurzMeny = data.KurzMeny;
                                    pokladnyDoklad.Subjekt = data.Subjekt;
                                    pokladnyDoklad.PravniSubjektJmeno = data.PravniSubjektJmeno;
                                    pokladnyDoklad.Popis = $"Platba zálohy č. {data.Cislo}";
                                    // The line whose DruhPohybu matches DPpokladny by Oid is
                                    // reused, and one is added only when none matches. Repeated
                                    // validation therefore updates a single line instead of adding
                                    // more.
                                    var pokla = pokladnyDoklad.Radky.FirstOrDefault(x => x.DruhPohybu.Oid == DPpokladny.Oid);

                                    if(pokla == null) {
                                        pokla = new RadekPokladnihoDokladu(data.Session);
                                        pokladnyDoklad.Radky.Add(pokla);
                                        pokla.DruhPohybu = DPpokladny;
                                    }
                                    if(pokla != null) {
                                        pokla.Text = $"Platba zálohy č. {data.Cislo}";
                                        if(data.PolozkaSalda != null) {
                                            pokla.JeUhradaSalda = true;
                                            pokla.PolozkaSalda = data.PolozkaSalda;
                                        }
                                        else {
                                            pokla.JeUhradaSalda = false;
                                        }
                                        // The line's PohybSaldokonta is created once and then
                                        // overwritten each time. It records the full advance
                                        // amount as Uhrazeno on side Oni against the ledger item,
                                        // with Objekt set to the cash document's GUID.
                                        if(pokla.PohybSaldokonta == null) {
                                            pokla.PohybSaldokonta = new PohybSaldokonta(data.Session);
                                        }
                                        pokla.PohybSaldokonta.PolozkaSalda = data.PolozkaSalda;
                                        pokla.PohybSaldokonta.Druh = DruhPohybuSaldaOperativniEnum.Uhrazeno;
                                        pokla.PohybSaldokonta.Datum = data.DatumPorizeni;
                                        pokla.PohybSaldokonta.Objekt = pokladnyDoklad.GUID;
                                        pokla.PohybSaldokonta.Strana = StranaPohybuSaldokonta.Oni;
                                        pokla.PohybSaldokonta.Castka = (data.Castka);
                                        pokla.Castka = data.Castka;
                                    }
                                }
                                // The cash document is validated after its lines are set. When
                                // creation failed, nothing is validated.
                                pokladnyDoklad?.ForceObjectValidation();
                            }
                        }
                        else {
                            // Switching away from "HOT" does not delete an existing cash document.
                            // Instead, every line amount is set to zero and the document is
                            // re-validated.
                            if(pokladnyDoklad != null) {
                                foreach(var pokla in pokladnyDoklad.Radky) {
                                    pokla.Castka = 0.0m;
                                }
                                pokladnyDoklad.ForceObjectValidation();
                            }
                        }
                    }
                }
            }
        }
        /// <summary>
        /// Extends the base list with the four properties whose changes drive branches of
        /// OnChanged.
        /// </summary>
        public override Collection<string> PropertiesToValidate
        {
            get
            {
                Collection<string> properties = base.PropertiesToValidate;
                properties.Add(_PopisaneProperties.JeDanovyDoklad);
                properties.Add(_PopisaneProperties.DUZP);
                properties.Add(_PopisaneProperties.DatumUhrady);
                properties.Add(_PopisaneProperties.ZpusobUhrady);
                return properties;
            }
        }

        /// <summary>
        /// For each saved advance with a linked Objednavka, the order is reloaded by Oid in a fresh
        /// DatovyProstor, which is disposed per document. Its SystemovyStav is reset to Neurčeno,
        /// and it is validated and saved. A failed save is logged and its exception rethrown, so
        /// the remaining documents are not processed.
        /// </summary>
        public override void AfterSaved(IEnumerable<ZalohaVystavena> data, IEnumerable<IAXObject> allObjectsInTransaction)
        {
            base.AfterSaved(data, allObjectsInTransaction);
            foreach(var doklad in data) {
                if(doklad.Objednavka != null) {
                    using DatovyProstor dp = new DatovyProstor();
                    var or = dp.Session.GetObjectByKey<ObjednavkaDosla>(doklad.Objednavka.Oid);
                    or.SystemovyStav = SystemoveStavyObjednavkyEnum.Neurčeno;
                    or.ForceObjectValidation();
                    if(!dp.Save()) {
                        SupervisorKlasikCore.LogException(dp.Exception);
                        throw dp.Exception;
                    }
                }
            }
        }
        #region Help methods
        #region Automatic default values
        /// <summary>
        /// Sets the ledger item's due date to Datum plus a number of days, chosen by the first rule
        /// that matches. The rules are 0 for a JeUhradaHotoveKartou payment method, then the
        /// subject's Splatnost, then for a Pobocka its Firma's Splatnost, then the template's
        /// SplatnostDnu, and finally the global DnySplatnostiFaktury. For example, a Pobocka with
        /// Splatnost 0 whose Firma has 14 gives Datum plus 14 days. Without PolozkaSalda nothing is
        /// set.
        /// </summary>
        public void NastavDatumSplatnosti(ZalohaVystavena data)
        {
            if(data.PolozkaSalda != null) {
                int pocetDnu;
                if(data.ZpusobUhrady != null && data.ZpusobUhrady.JeUhradaHotoveKartou) {
                    pocetDnu = 0;
                }
                else if(data.Subjekt != null && data.Subjekt.Splatnost > 0) {
                    pocetDnu = data.Subjekt.Splatnost;
                }
                else if(data.Subjekt is Pobocka && data.Subjekt.Firma != null && data.Subjekt.Firma.Splatnost > 0) {
                    pocetDnu = data.Subjekt.Firma.Splatnost;
                }
                else {
                    var sZF = data.Sablona as SablonaZalohaVystavena;
                    if(sZF != null && sZF.SplatnostDnu > 0) {
                        pocetDnu = sZF.SplatnostDnu;
                    }
                    else {
                        pocetDnu = SupervisorKlasikCore.Nastaveni.DnySplatnostiFaktury;
                    }
                }
                data.PolozkaSalda.DatumSplatnosti = data.Datum.AddDays(Convert.ToDouble(pocetDnu));
            }
        }
        /// <summary>
        /// After the base defaults, applies template values only for a SablonaZalohaVystavena; any
        /// other template returns before the due date is recomputed.
        /// </summary>
        public override void NastavHodnotyPodleSablony(ZalohaVystavena data)
        {
            base.NastavHodnotyPodleSablony(data);

            if(data.Sablona is not SablonaZalohaVystavena) {
                return;
            }

            var sablona = (SablonaZalohaVystavena)data.Sablona;

            if(sablona != null) {
                // PredchazejiciDoklad must be a ZalohaVystavena or null for this cast to succeed.
                ZalohaVystavena predchazejici = (ZalohaVystavena)data.PredchazejiciDoklad;
                // For Popis and BankovniUcet, Zadaná_hodnota copies the template value and
                // Opakovat copies from the previous document when one exists. Any other variant
                // leaves the field as it is.
                if(sablona.PopisVarianta == VariantaDoplneniZSablonyEnum.Zadaná_hodnota) {
                    data.Popis = sablona.PopisHodnota;
                }
                else {
                    if(sablona.PopisVarianta == VariantaDoplneniZSablonyEnum.Opakovat && predchazejici != null) {
                        data.Popis = predchazejici.Popis;
                    }
                }
                if(sablona.BankovniUcetVarianta == VariantaDoplneniZSablonyEnum.Zadaná_hodnota) {
                    data.BankovniUcet = sablona.BankovniUcetHodnota;
                }
                else {
                    if(sablona.BankovniUcetVarianta == VariantaDoplneniZSablonyEnum.Opakovat && predchazejici != null) {
                        data.BankovniUcet = predchazejici.BankovniUcet;
                    }
                }
                // UcetZavazku is overwritten only when the template names an account, while the
                // rounding precision is always taken from the template.
                if(sablona.UcetHodnota != null) {
                    data.UcetZavazku = sablona.UcetHodnota;
                }
                data.DesetinnychMistZaokrohleni = sablona.ZaokrouhleniDesMist;
                if(sablona.Radky.Count > 0) {
                    // Each template row is appended as a new RadekZalohyVystavene, so applying a
                    // template twice adds its rows twice. Produkt, Mnozstvi and Cena are copied
                    // only when non-null or non-zero; otherwise the new row's own values stay.
                    foreach(var radek in sablona.Radky) {
                        var z = new RadekZalohyVystavene(data.Session);
                        data.Radky.Add(z);
                        if(radek.Produkt != null) {
                            z.Produkt = radek.Produkt;
                        }
                        if(radek.Mnozstvi != 0.0f) {
                            z.Mnozstvi = radek.Mnozstvi;
                        }
                        if(radek.Cena != 0.0m) {
                            z.Cena = radek.Cena;
                        }
                    }
                }
            }
            // Runs after the template values are in place, so the SplatnostDnu fallback uses this
            // template.
            NastavDatumSplatnosti(data);
        }
        #endregion
        #endregion
        #region Private methods
        /// <summary>
        /// Pokud se shoduje rok a měsíc s DUZP, pak se nemení
        /// </summary>
        private void nastavMesicDPH(ZalohaVystavena fv)
        {
            int DUZPMesic = 0;
            int DUZPRok = 0;
            DUZPMesic = fv.DUZP.Month;
            DUZPRok = fv.DUZP.Year;
            // Queries the MesicDPH for DUZP's year and month only when the current one is missing
            // or differs. If no such record exists, FirstOrDefault yields null and MesicDPH is
            // cleared.
            if(fv.MesicDPH == null || fv.MesicDPH.Mesic != DUZPMesic || fv.MesicDPH.Rok != DUZPRok) {
                fv.MesicDPH = fv.Session.Query<MesicDPH>().Where(x => x.Rok == DUZPRok && x.Mesic == DUZPMesic).FirstOrDefault();
            }
        }
        #endregion
    }
}
