/*
 * Builds a receivables/payables balance report over accounting entries (UcetniZapis), summed up to
 * a chosen accounting month. Init registers the filter conditions, the month and year lookups and
 * two combo boxes, then wires their change handlers. Changing the year re-scopes and preselects
 * the month. Changing the item kind refreshes which saved report layouts are offered. DejData,
 * DejSestavy, DejVychoziSestavu and DejObjektPopisu all read these controls, so Init must run
 * before any of them.
 */
using Torravio.Framework;
using Torravio.Framework.Application;
using DevExpress.Data.Filtering;
using DevExpress.Xpo;
using Alvilia.Aplikace.Forms;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace Alvilia.Aplikace.Katalog.Ulohy {
    public class FormSestavaSaldoUcetni : FormSestavaTyp2<UcetniZapis> {
        /// <summary>
        /// Holds the month the report is summed up to; DejData and DejObjektPopisu read its Data,
        /// and its Criteria limits the offered months to one accounting year.
        /// </summary>
        AXLookUpControl lookUpUcetniMesic;
        AXLookUpControl lookUpUcetniRok;
        /// <summary>
        /// Picks which items are kept by comparing summed debit and credit: "Nevyrovnané" keeps
        /// unequal sums, "Vyrovnané" keeps equal sums, and "Všechny" keeps every item.
        /// </summary>
        AXComboEdit comboVariantaUhrazene;
        /// <summary>
        /// Picks receivables, payables or other ledger items; its value also becomes the one-letter
        /// code that selects report layouts.
        /// </summary>
        AXComboEdit comboVariantaDruhSalda;

        public FormSestavaSaldoUcetni(AXFormTask task = null) : base(task) {

        }

        protected override void Init() {
            // The base initialisation runs first, before any condition or control is added.
            base.Init();

            Podminky.PridejPodminku<Ucet>("ucet", "ucet", "Účet");
            // Each condition gets a key, a property path and a caption; this one also has a
            // CustomCriteria handler, so its default criteria can be replaced.
            Podminky.PridejPodminku<Subjekt>("DluznikSubjekt", "PolozkaSalda.Subjekt", "Subjekt").CustomCriteria += FormSestavaSaldoUcetni_CustomCriteria;
            Podminky.PridejPodminku<string>("DluznikNazev", "PolozkaSalda.NazevSubjektu", "Obchodní název");
            Podminky.PridejPodminku<string>("DluznikIco", "PolozkaSalda.Subjekt.Firma.Ico", "Ičo");
            Podminky.PridejPodminku<Mena>("Mena", "PolozkaSalda.Mena", "Měna");


            lookUpUcetniMesic = new AXLookUpControl(this, "lookUpUcetniMesic");
            lookUpUcetniMesic.Caption = "měsící";
            lookUpUcetniMesic.Enabled = true;

            lookUpUcetniMesic.LookupClassinfo = DatovyProstor.Session.GetClassInfo<UcetniMesic>();
            UcetniMesic um;
            // The default month is the one with the latest DatumDo that is already past and whose
            // type is MěsíčníObrat, and the lookup is limited to that month's year. If no such
            // month exists, um is null and the criteria compare the year Oid with null.
            lookUpUcetniMesic.Criteria = new BinaryOperator("UcetniRok.Oid", (um = DatovyProstor.Query<UcetniMesic>().Where(x => x.DatumDo < DateTime.Now && x.Typ == TypUcetnihoMesiceEnum.MěsíčníObrat).OrderByDescending(x => x.DatumDo).FirstOrDefault())?.UcetniRok?.Oid);
            lookUpUcetniMesic.Data = um;
            this.Add(lookUpUcetniMesic);


            lookUpUcetniRok = new AXLookUpControl(this, "lookUpUcetniRok");
            lookUpUcetniRok.Caption = "Stav k účetnímu roku";
            lookUpUcetniRok.Enabled = true;

            lookUpUcetniRok.LookupClassinfo = DatovyProstor.Session.GetClassInfo<UcetniRok>();

            // The year default comes from the same month, so the two lookups start out consistent;
            // the handler is subscribed only afterwards, so this assignment does not re-select the
            // month.
            lookUpUcetniRok.Data = (um)?.UcetniRok;

            lookUpUcetniRok.DataChanged += LookUpUcetniRok_DataChanged;
            this.Add(lookUpUcetniRok);


            comboVariantaUhrazene = new AXComboEdit(this, "comboVariantaUhrazene");
            comboVariantaUhrazene.Caption = "Varianta";
            comboVariantaUhrazene.Enabled = true;

            comboVariantaUhrazene.Items.Add("Nevyrovnané");
            comboVariantaUhrazene.Items.Add("Vyrovnané");
            comboVariantaUhrazene.Items.Add("Všechny");


            this.Add(comboVariantaUhrazene);
            // DejData calls Data.ToString() on this combo, so it needs a non-null default.
            comboVariantaUhrazene.Data = "Nevyrovnané";


            comboVariantaDruhSalda = new AXComboEdit(this, "comboVariantaDruhSalda");
            comboVariantaDruhSalda.Caption = "Druh položky";
            comboVariantaDruhSalda.Enabled = true;

            comboVariantaDruhSalda.Items.Add("Pohledávky");
            comboVariantaDruhSalda.Items.Add("Závazky");
            comboVariantaDruhSalda.Items.Add("Jiné saldokonto");

            // Here the handler is subscribed before the default is assigned below, unlike the year
            // lookup, so the initial value can also go through ComboVariantaDruhSalda_DataChanged.
            comboVariantaDruhSalda.DataChanged += ComboVariantaDruhSalda_DataChanged;

            this.Add(comboVariantaDruhSalda);
            comboVariantaDruhSalda.Data = "Pohledávky";

        }

        /// <summary>
        /// The offered layouts depend on the P/Z/J code built from this combo in DejSestavy, so
        /// they are recomputed whenever the kind changes.
        /// </summary>
        void ComboVariantaDruhSalda_DataChanged(object sender, EventArgs e) {
            NastavPripustneSestavy();
            VynutitVyber = true;
        }

        /// <summary>
        /// Replaces the subject condition so that an item matches when the chosen subject is either
        /// its direct Subjekt or that subject's PravniSubjekt. If the condition is not chosen or
        /// its value is null, e.Criteria is left as it was.
        /// </summary>
        void FormSestavaSaldoUcetni_CustomCriteria(object sender, CustomCriteriaEventArgs e) {
            if (Podminky.JePodminkaVybrana("DluznikSubjekt")) {
                var subjekt = Podminky.DejHotnotuPodminy<Subjekt>("DluznikSubjekt");
                if (subjekt != null) {
                    e.Criteria = new BinaryOperator("PolozkaSalda.Subjekt", subjekt) | new BinaryOperator("PolozkaSalda.Subjekt.PravniSubjekt", subjekt);
                    // For the "not equal" operator the whole OR is negated, so an item is excluded
                    // when either of the two links points to the subject.
                    if (sender is IPodminkaSestavy iPodm && iPodm.TypOperatoru == OperatorPodminkyEnum.NeRovnaSe) {
                        e.Criteria = e.Criteria.Not();
                    }
                }
            }
        }

        /// <summary>
        /// A new year limits the month lookup to that year and preselects its MěsíčníObrat month
        /// with the highest Cislo. This differs from Init, which picks the latest month that has
        /// already ended.
        /// </summary>
        private void LookUpUcetniRok_DataChanged(object sender, EventArgs e) {
            if ((lookUpUcetniRok.Data) is UcetniRok) {//změna
                UcetniRok rok = (UcetniRok)lookUpUcetniRok.Data;
                lookUpUcetniMesic.Criteria = new BinaryOperator("UcetniRok.Oid", rok.Oid);
                UcetniMesic mesic = DatovyProstor.Query<UcetniMesic>().Where(x => x.UcetniRok == rok && x.Typ == TypUcetnihoMesiceEnum.MěsíčníObrat).OrderByDescending(x => x.Cislo).FirstOrDefault();

                lookUpUcetniMesic.Data = mesic;
                lookUpUcetniMesic.Update();
            } else {
                // With no year, the month lookup is unrestricted and its current value is kept.
                lookUpUcetniMesic.Criteria = null;
            }

        }



        /// <summary>
        /// DejData and DejVychoziSestavu compare ZvolenaVarianta with these exact strings, so any
        /// rename must be made in both places.
        /// </summary>
        public override List<string> DejVarianty() {
            return new List<string>() { "Položka", "Účet, položka", "Účet, položka, účetní zápis" };
        }


        public override IList DejData() {
            // With no month chosen there is no data to return.
            var mesicDo = (UcetniMesic)lookUpUcetniMesic.Data;
            if (mesicDo == null) return null;
            // keDni is copied into every row of the first variant as the report's as-of date.
            var keDni = mesicDo.DatumDo;

            IList seznamPrekopirovan = null;

            if (ZvolenaVarianta == "Položka") {
                var rawData = DejQuery().Select(p => p);

                // Any value other than the three listed leaves the query unfiltered by kind; a
                // null Data would throw here.
                switch (comboVariantaDruhSalda.Data.ToString()) {
                    case "Pohledávky":
                        rawData = rawData.Where(x => x.PolozkaSalda.JePohledavka);
                        break;
                    case "Závazky":
                        rawData = rawData.Where(x => x.PolozkaSalda.JeZavazek);
                        break;
                    case "Jiné saldokonto":
                        rawData = rawData.Where(x => x.PolozkaSalda.JeJineSaldo);
                        break;
                }
                // An entry is kept if it sits on a ledger (saldo) account, has an item, and either
                // falls in the chosen year with month Cislo up to the chosen one, or belongs to
                // any year starting earlier. With month 3 chosen, months 1–3 of that year plus all
                // of every earlier year are summed.
                var data = rawData.Where(z => z.Ucet.JeSaldokontni && z.PolozkaSalda != null && (z.UcetniMesic.Cislo <= mesicDo.Cislo && z.UcetniMesic.UcetniRok.Oid == mesicDo.UcetniRok.Oid || z.UcetniMesic.UcetniRok.DatumOd < mesicDo.UcetniRok.DatumOd));
                // Grouped by item only, so an item posted to several accounts gives one row. Each
                // Max is taken separately, so account fields can then come from different
                // accounts. Flags are mapped to 1/0 because Max works on numbers, and a flag is
                // true when any entry in the group has it set.
                var data2 = (from z in data
                             group z by new {
                                 PolozkaOid = z.PolozkaSalda.Oid,
                             } into g
                             select new {
                                 PolozkaOid = g.Key.PolozkaOid,
                                 UcetKod = g.Max(x => x.Ucet.Kod),
                                 typUctu = g.Max(x => x.Ucet.Typ),
                                 stranaZustatku = g.Max(x => x.Ucet.StranaZustatku),
                                 UcetNazev = g.Max(x => x.Ucet.Nazev),
                                 PolozkaKod = g.Max(x => x.PolozkaSalda.Polozka),
                                 PolozkaVS = g.Max(x => x.PolozkaSalda.VariabilniSymbol),
                                 PolozkaNazev = g.Max(x => x.PolozkaSalda.Text),
                                 PolozkaMena = g.Max(x => x.PolozkaSalda.Mena.Kod),
                                 PolozkaKurs = g.Max(x => x.PolozkaSalda.KurzMeny),
                                 PolozkaDatumVzniku = g.Max(x => (DateTime?)x.PolozkaSalda.DatumVzniku),
                                 PolozkaDatumSplatnosti = g.Max(x => (DateTime?)x.PolozkaSalda.DatumSplatnosti),
                                 SubjektNazev = g.Max(x => x.PolozkaSalda.NazevSubjektu),
                                 Ico = g.Max(x => x.PolozkaSalda.Subjekt.Firma.Ico),
                                 castkaMD = g.Sum(x => x.CastkaMD),
                                 castkaDal = g.Sum(x => x.CastkaDAL),
                                 kedni = keDni,
                                 JePohledavka = g.Max(x => x.PolozkaSalda.JePohledavka == true ? 1 : 0) == 1,
                                 JeZavazek = g.Max(x => x.PolozkaSalda.JeZavazek == true ? 1 : 0) == 1,
                                 JeJineSaldo = g.Max(x => x.PolozkaSalda.JeJineSaldo == true ? 1 : 0) == 1
                             });
                // Balance filter, for example MD 1000 and Dal 400 counts as unsettled; "Všechny"
                // matches no case and so keeps every row.
                switch (comboVariantaUhrazene.Data.ToString()) {
                    case "Nevyrovnané":
                        data2 = data2.Where(x => x.castkaMD != x.castkaDal); break;
                    case "Vyrovnané":
                        data2 = data2.Where(x => x.castkaMD == x.castkaDal); break;
                }
                // ToList runs the query, so the returned list holds anonymous-type rows, not
                // UcetniZapis objects.
                seznamPrekopirovan = data2.ToList();
            } else if (ZvolenaVarianta == "Účet, položka") {
                var rawData = DejQuery().Select(p => p);
                switch (comboVariantaDruhSalda.Data.ToString()) {
                    case "Pohledávky":
                        rawData = rawData.Where(x => x.PolozkaSalda.JePohledavka);
                        break;
                    case "Závazky":
                        rawData = rawData.Where(x => x.PolozkaSalda.JeZavazek);
                        break;
                    case "Jiné saldokonto":
                        rawData = rawData.Where(x => x.PolozkaSalda.JeJineSaldo);
                        break;
                }
                var data = rawData.Where(z => z.Ucet.JeSaldokontni && z.PolozkaSalda != null && (z.UcetniMesic.Cislo <= mesicDo.Cislo && z.UcetniMesic.UcetniRok.Oid == mesicDo.UcetniRok.Oid || z.UcetniMesic.UcetniRok.DatumOd < mesicDo.UcetniRok.DatumOd));
                // Grouping by item and account gives one row per pair, so an item split over two
                // accounts gives two rows, each with its own balance.
                var data2 = (from z in data
                             group z by new {
                                 PolozkaOid = z.PolozkaSalda.Oid,
                                 UcetOid = z.Ucet.Oid,
                             } into g
                             select new {
                                 PolozkaOid = g.Key.PolozkaOid,
                                 UcetOid = g.Key.UcetOid,
                                 UcetKod = g.Max(x => x.Ucet.Kod),
                                 typUctu = g.Max(x => x.Ucet.Typ),
                                 stranaZustatku = g.Max(x => x.Ucet.StranaZustatku),
                                 UcetNazev = g.Max(x => x.Ucet.Nazev),
                                 PolozkaKod = g.Max(x => x.PolozkaSalda.Polozka),
                                 PolozkaVS = g.Max(x => x.PolozkaSalda.VariabilniSymbol),
                                 PolozkaNazev = g.Max(x => x.PolozkaSalda.Text),
                                 PolozkaMena = g.Max(x => x.PolozkaSalda.Mena.Kod),
                                 PolozkaKurs = g.Max(x => x.PolozkaSalda.KurzMeny),
                                 PolozkaDatumVzniku = g.Max(x => x.PolozkaSalda.DatumVzniku),
                                 PolozkaDatumSplatnosti = g.Max(x => x.PolozkaSalda.DatumSplatnosti),
                                 SubjektNazev = g.Max(x => x.PolozkaSalda.NazevSubjektu),
                                 Ico = g.Max(x => x.PolozkaSalda.Subjekt.Firma.Ico),
                                 castkaMD = g.Sum(x => x.CastkaMD),
                                 castkaDal = g.Sum(x => x.CastkaDAL),
                             });
                switch (comboVariantaUhrazene.Data.ToString()) {
                    case "Nevyrovnané":
                        data2 = data2.Where(x => x.castkaMD != x.castkaDal); break;
                    case "Vyrovnané":
                        data2 = data2.Where(x => x.castkaMD == x.castkaDal); break;
                }
                seznamPrekopirovan = data2.ToList();

            } else if (ZvolenaVarianta == "Účet, položka, účetní zápis") {
                var rawData = DejQuery().Select(p => p);
                switch (comboVariantaDruhSalda.Data.ToString()) {
                    case "Pohledávky":
                        rawData = rawData.Where(x => x.PolozkaSalda.JePohledavka);
                        break;
                    case "Závazky":
                        rawData = rawData.Where(x => x.PolozkaSalda.JeZavazek);
                        break;
                    case "Jiné saldokonto":
                        rawData = rawData.Where(x => x.PolozkaSalda.JeJineSaldo);
                        break;
                }

                // "Všechny" lists every matching entry without grouping. Here earlier periods are
                // those whose month ended before the chosen year's start, not the year's DatumOd
                // comparison used in the first two variants.
                if (comboVariantaUhrazene.Data.ToString() == "Všechny") {
                    seznamPrekopirovan = (from zapis in rawData
                                          where zapis.Ucet.JeSaldokontni && zapis.PolozkaSalda != null && (zapis.UcetniMesic.Cislo <= mesicDo.Cislo && zapis.UcetniMesic.UcetniRok.Oid == mesicDo.UcetniRok.Oid || zapis.UcetniMesic.DatumDo < mesicDo.UcetniRok.DatumOd)
                                          select new {
                                              Doklad = zapis.Doklad.ThisString,
                                              Datum = zapis.Doklad.Datum,
                                              PolozkaOid = zapis.PolozkaSalda.Oid,
                                              UcetOid = zapis.Ucet.Oid,
                                              UcetKod = zapis.Ucet.Kod,
                                              typUctu = zapis.Ucet.Typ,
                                              stranaZustatku = zapis.Ucet.StranaZustatku,
                                              UcetNazev = zapis.Ucet.Nazev,
                                              PolozkaKod = zapis.PolozkaSalda.Polozka,
                                              PolozkaVS = zapis.PolozkaSalda.VariabilniSymbol,
                                              PolozkaNazev = zapis.PolozkaSalda.Text,
                                              PolozkaMena = zapis.PolozkaSalda.Mena.Kod,
                                              PolozkaKurs = zapis.PolozkaSalda.KurzMeny,
                                              PolozkaDatumVzniku = zapis.PolozkaSalda.DatumVzniku,
                                              PolozkaDatumSplatnosti = zapis.PolozkaSalda.DatumSplatnosti,
                                              SubjektNazev = zapis.PolozkaSalda.NazevSubjektu,
                                              Ico = zapis.PolozkaSalda.Subjekt.Firma.Ico,
                                              castkaMD = zapis.CastkaMD,
                                              castkaDal = zapis.CastkaDAL
                                          }).ToList();
                } else {
                    // For the balance filters, debit and credit are first summed per
                    // item-and-account pair, so the filter decides per pair rather than per single
                    // entry.
                    var souhrn = (from uz in rawData
                                  where uz.Ucet.JeSaldokontni && uz.PolozkaSalda != null && (uz.UcetniMesic.Cislo <= mesicDo.Cislo && uz.UcetniMesic.UcetniRok.Oid == mesicDo.UcetniRok.Oid || uz.UcetniMesic.DatumDo < mesicDo.UcetniRok.DatumOd)
                                  group uz by new {
                                      PolozkaOid = uz.PolozkaSalda.Oid,
                                      UcetOid = uz.Ucet.Oid,
                                  } into g
                                  select new {
                                      PolozkaOid = g.Key.PolozkaOid,
                                      UcetOid = g.Key.UcetOid,
                                      castkaMD = g.Sum(x => x.CastkaMD),
                                      castkaDal = g.Sum(x => x.CastkaDAL),
                                  });
                    switch (comboVariantaUhrazene.Data.ToString()) {
                        case "Nevyrovnané":
                            souhrn = souhrn.Where(x => x.castkaMD != x.castkaDal); break;
                        case "Vyrovnané":
                            souhrn = souhrn.Where(x => x.castkaMD == x.castkaDal); break;
                    }

                    // Same conditions as souhrn, but one row per entry, so the join below can
                    // bring back the detail rows of each kept pair.
                    var zapisy = (from zapis in rawData
                                  where zapis.Ucet.JeSaldokontni && zapis.PolozkaSalda != null && (zapis.UcetniMesic.Cislo <= mesicDo.Cislo && zapis.UcetniMesic.UcetniRok.Oid == mesicDo.UcetniRok.Oid || zapis.UcetniMesic.DatumDo < mesicDo.UcetniRok.DatumOd)
                                  select new {
                                      Doklad = zapis.Doklad.ThisString,
                                      Datum = zapis.Doklad.Datum,
                                      PolozkaOid = zapis.PolozkaSalda.Oid,
                                      UcetOid = zapis.Ucet.Oid,
                                      UcetKod = zapis.Ucet.Kod,
                                      typUctu = zapis.Ucet.Typ,
                                      stranaZustatku = zapis.Ucet.StranaZustatku,
                                      UcetNazev = zapis.Ucet.Nazev,
                                      PolozkaKod = zapis.PolozkaSalda.Polozka,
                                      PolozkaVS = zapis.PolozkaSalda.VariabilniSymbol,
                                      PolozkaNazev = zapis.PolozkaSalda.Text,
                                      PolozkaMena = zapis.PolozkaSalda.Mena.Kod,
                                      PolozkaKurs = zapis.PolozkaSalda.KurzMeny,
                                      PolozkaDatumVzniku = zapis.PolozkaSalda.DatumVzniku,
                                      PolozkaDatumSplatnosti = zapis.PolozkaSalda.DatumSplatnosti,
                                      SubjektNazev = zapis.PolozkaSalda.NazevSubjektu,
                                      Ico = zapis.PolozkaSalda.Ico,
                                      castkaMD = zapis.CastkaMD,
                                      castkaDal = zapis.CastkaDAL
                                  });

                    // Both sides are loaded into memory and joined on the pair key, keeping only
                    // the entry row b. Entries of pairs removed by the balance filter drop out,
                    // and since souhrn has one row per pair, each entry appears at most once.
                    seznamPrekopirovan = souhrn.ToList()
                        .Join(zapisy.ToList(),
                            a => new { a.PolozkaOid, a.UcetOid },
                            b => new { b.PolozkaOid, b.UcetOid },
                            (a, b) => b)
                        .ToList();
                }
            }

            // Null when ZvolenaVarianta matches none of the three variant names.
            return seznamPrekopirovan;
        }



        /// <summary>
        /// Layouts are chosen by name prefix: the variant's report name, "#", then P, Z or J for
        /// the item kind. A missing combo or value gives an empty code, so the prefix then matches
        /// every layout of the variant.
        /// </summary>
        public override List<Serializace> DejSestavy() {
            string kodPodvarianty = "";
            switch (comboVariantaDruhSalda?.Data?.ToString()) {
                case "Pohledávky": kodPodvarianty = "P"; break;
                case "Závazky": kodPodvarianty = "Z"; break;
                case "Jiné saldokonto": kodPodvarianty = "J"; break;
            }
            // Layouts are ordered by Poradi before filtering, and a null ZvolenaVarianta returns
            // them all.
            var ses = Serializace.Query(tridaReportu, DejVariantuSerializaceReportu()).OrderBy(x => x.Poradi).AsQueryable();

            if (ZvolenaVarianta != null) {
                ses = ses.Where(x => x.Nazev.StartsWith(DejNazevReportuvarianty(ZvolenaVarianta) + "#" + kodPodvarianty));
            }
            return ses.ToList();
        }


        /// <summary>
        /// With no name and a chosen variant, returns the first visible layout by Poradi whose name
        /// starts with the variant text, "#" and the kind code, or null if none matches. This
        /// prefix uses ZvolenaVarianta itself, whereas DejSestavy uses DejNazevReportuvarianty.
        /// Without a variant it falls back to the default serialization; a given name is looked up
        /// directly.
        /// </summary>
        public override Serializace DejVychoziSestavu(string nazev = null) {
            if (nazev == null) {
                if (ZvolenaVarianta != null) {
                    string kodPodvarianty = "";
                    switch (comboVariantaDruhSalda?.Data?.ToString()) {
                        case "Pohledávky": kodPodvarianty = "P"; break;
                        case "Závazky": kodPodvarianty = "Z"; break;
                        case "Jiné saldokonto": kodPodvarianty = "J"; break;
                    }
                    return Serializace.DejSerializace(tridaReportu, DejVariantuSerializaceReportu()).OrderBy(x => x.Poradi)
                        .FirstOrDefault(x => x.Nazev != null && x.Nazev.StartsWith(ZvolenaVarianta + "#" + kodPodvarianty) && x.Viditelna);
                }
                return Serializace.DejSerializaci(tridaReportu, DejVariantuSerializaceReportu());
            }
            return Serializace.DejSerializaci(tridaReportu, DejVariantuSerializaceReportu(), nazev);
        }

        /// <summary>
        /// Builds the report header data from the filter description, both combo values and the
        /// chosen month. A month must be selected, because um is dereferenced for its text and
        /// DatumDo.
        /// </summary>
        public override object DejObjektPopisu() {
            UcetniMesic um = (UcetniMesic)lookUpUcetniMesic.Data;

            return new {
                criteria = DejPopisCriteria(),
                druhPolozky = comboVariantaDruhSalda.Data,
                hacek = comboVariantaUhrazene.Data,
                mesic = um.ToString(),
                datum = um.DatumDo,
            };
        }
    }
}
