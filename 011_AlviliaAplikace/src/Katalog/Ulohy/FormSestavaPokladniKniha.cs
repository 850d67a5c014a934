/*
 * Builds the filter form and the data for a cash book report over PokladniDoklad records, in two
 * variants: one Pokladna or one document series. Init creates the date range, Pokladna, series and
 * year controls. It fills their defaults from the current accounting year and the signed-in user's
 * Stredisko, then applies the selected variant, which enables one of the two lookups and clears
 * the other. Changing the year picks a new series, and the series lookup filter keeps to cash
 * document series the role may read. DejData turns the selection into flat rows carrying opening
 * and closing balances, and DejObjektPopisu supplies the report header values.
 */
using Torravio.Framework;
using Torravio.Framework.Application;
using static Torravio.Framework.Extensions;
using DevExpress.Data.Filtering;
using DevExpress.Xpo;
using Alvilia.Aplikace;
using Alvilia.Aplikace.Dokumenty;
using Alvilia.Aplikace.Forms;
using Alvilia.Aplikace.Katalog;
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Text.Json;
using System.Text.Json.Serialization;
using System.Windows.Forms;

using Alvilia.Aplikace.Sestavy;
using Supervisor = Torravio.Framework.SupervisorCore;
namespace Alvilia.Aplikace.Katalog.Ulohy
{
    public class FormSestavaPokladniKniha : Alvilia.Aplikace.Forms.FormSestavaTyp2<PokladniDoklad>
    {
        /// <summary>
        /// Start of the reported range; DejData and DejObjektPopisu unbox its Data as DateTime, so
        /// it is expected to hold a date.
        /// </summary>
        private AXDateTimeDataField datetimeEditControlOd;
        private AXDateTimeDataField datetimeEditControlDo;
        /// <summary>
        /// Series lookup, enabled only in the series variant and cleared in the Pokladna variant.
        /// </summary>
        private AXLookUpControl LookupControlRada;
        private AXLookUpControl LookupControlRok;
        /// <summary>
        /// Pokladna lookup, enabled only in the Pokladna variant and cleared in the series variant.
        /// </summary>
        private AXLookUpControl LookupControlPokladna;
        /// <summary>
        /// Pokladna chosen in Init from the user's Stredisko, put back each time the Pokladna
        /// variant is selected.
        /// </summary>
        Pokladna pokladnaDefault;
        UcetniRok aktualniRok;
        /// <summary>
        /// Series chosen in Init for the current year, put back each time the series variant is
        /// selected; null when there is no current year or no readable cash series in it.
        /// </summary>
        RadaDokladu defaultRada;

        public FormSestavaPokladniKniha() : base(null)
        {
        }

        /// <summary>
        /// Order matters here: aktualniRok is read first because the default series query and the
        /// year lookup need it, and nastavControlsProVariantu runs last because it reads
        /// pokladnaDefault and defaultRada set above.
        /// </summary>
        protected override void Init()
        {
            base.Init();
            aktualniRok = UcetniRok.DejAktualniRok(DatovyProstor.Session);
            // Both dates start at today's date with no time part, so a fresh form covers a single
            // day.
            this.datetimeEditControlOd = new AXDateTimeDataField((Torravio.Framework.AXForm)this,"datetimeEditControlOdeDne") { Caption = "Ode dne", Data = DateTime.Now.Date, Enabled = true };
            this.Add((System.ComponentModel.IComponent)this.datetimeEditControlOd);
            datetimeEditControlOd.DataChanged += DatetimeEditControlOd_DataChanged;

            this.datetimeEditControlDo = new AXDateTimeDataField((Torravio.Framework.AXForm)this, "datetimeEditControlPoDen") { Caption = "Po den", Data = DateTime.Now.Date, Enabled = true };
            this.Add((System.ComponentModel.IComponent)this.datetimeEditControlDo);

         
            this.LookupControlPokladna = new AXLookUpControl((Torravio.Framework.AXForm)this,"LookupControlPokladna") { Caption = "Pokladna", Enabled = true };
            this.LookupControlPokladna.LookupClassinfo = this.DatovyProstor.Session.GetClassInfo<Alvilia.Aplikace.Pokladna>();
            // The handler narrows the Pokladna choices to the user's Stredisko when the role has
            // one.
            this.LookupControlPokladna.CustomCriteria += LookupControlPokladna_CustomCriteria;
            this.Add((System.ComponentModel.IComponent)this.LookupControlPokladna);

            defaultRada = null;
            // Without a current year defaultRada stays null, so the series variant starts with an
            // empty series lookup.
            if(aktualniRok != null)
            {
                // Takes the first series of the current year whose document type key is that of
                // PokladniDoklad, among series the signed-in role may read in that year; which one
                // is first depends on query order.
                defaultRada = DatovyProstor.Query<RadaDokladu>().AddWherePart(Role.RolePrihlasenehouzivatele.DejCriteriaProCteniRad(typeof(PokladniDoklad), aktualniRok.Oid)
                    ).FirstOrDefault(x => x.UcetniRok == aktualniRok && x.TypDokladu.Oid == SupervisorKlasikCore.DejKlicDataInfa(typeof(PokladniDoklad)));
            }

            this.LookupControlRada = new AXLookUpControl((Torravio.Framework.AXForm)this, "LookupControlRada") { Caption = "Pokladní řada", Enabled = true };
            this.LookupControlRada.LookupClassinfo = this.DatovyProstor.Session.GetClassInfo<RadaDokladu>();
            this.LookupControlRada.Data = defaultRada;
            this.LookupControlRada.CustomCriteria += LookupControlRada_CustomCriteria; 
            this.Add((System.ComponentModel.IComponent)this.LookupControlRada);


            this.LookupControlRok = new AXLookUpControl((Torravio.Framework.AXForm)this, "LookupControlRok") { Caption = "Účetní rok", Enabled = true };
            this.LookupControlRok.LookupClassinfo = this.DatovyProstor.Session.GetClassInfo<UcetniRok>();
            this.LookupControlRok.Data = aktualniRok;
            // The handler is attached only after the initial year is assigned, so that assignment
            // cannot run it and replace the default series chosen above.
            this.LookupControlRok.DataChanged += LookupControlRok_DataChanged;

            this.Add((System.ComponentModel.IComponent)this.LookupControlRok);

            

            // Registers an extra report condition on PokladniDoklad.Cislo, shown as the document
            // number, of the Where kind.
            Podminky.PridejPodminku<short>("Cislo", nameof(PokladniDoklad.Cislo), "Číslo dokladu", VariantaPodminkySestavyEnum.Where);
            Stredisko stredisko = Uzivatel.PrihlasenehyUzivatel?.Role?.Stredisko;
            // A role with a Stredisko gets the first Pokladna of that Stredisko, or null when it
            // has none; a user without one gets the first Pokladna found.
            if (stredisko != null)
            {
                pokladnaDefault = DatovyProstor.Query<Pokladna>().FirstOrDefault(x => x.Stredisko != null && x.Stredisko.Oid == stredisko.Oid);
            }
            else
            {
                pokladnaDefault = DatovyProstor.Query<Pokladna>().FirstOrDefault();
            }
            // Each change of variant in the combo runs the same enable and clear logic as the end
            // of Init.
            ComboVarianty.DataChanged += ComboVarianty_DataChanged;

            nastavControlsProVariantu(ZvolenaVarianta);
        }

        private void LookupControlPokladna_CustomCriteria(object sender, CustomCriteriaEventArgs e)
        {
            Stredisko stredisko = Uzivatel.PrihlasenehyUzivatel?.Role?.Stredisko;
            // With no Stredisko on the role, e.Criteria is left as it came, so the lookup offers
            // every Pokladna.
            if (stredisko != null)
            {
                e.Criteria = new DevExpress.Data.Filtering.BinaryOperator("Stredisko.Oid", stredisko.Oid);

            }
        }

        private void LookupControlRok_DataChanged(object sender, EventArgs e)
        {
            // Only a non-null year changes anything; clearing the year keeps whatever series is
            // selected.
            UcetniRok rok = LookupControlRok.Data as UcetniRok;
            if (rok != null)
            {
                var defaultRada = DatovyProstor.Query<RadaDokladu>().AddWherePart(Role.RolePrihlasenehouzivatele.DejCriteriaProCteniRad(typeof(PokladniDoklad), rok.Oid)
                    ).FirstOrDefault(x => x.UcetniRok == rok && x.TypDokladu.Oid == SupervisorKlasikCore.DejKlicDataInfa(typeof(PokladniDoklad)));

                // Only the lookup receives the new series; the defaultRada field keeps its Init
                // value, and nastavControlsProVariantu puts that value back when the series
                // variant is chosen again.
                LookupControlRada.Data = defaultRada;
            }
        }

        /// <summary>
        /// The series lookup always shows only series for cash documents. Year and read-permission
        /// filters are added while a year is selected; otherwise the read permission of each year applies.
        /// </summary>
        private void LookupControlRada_CustomCriteria(object sender, CustomCriteriaEventArgs e)
        {
            DataInfo dataInfo = SupervisorKlasikCore.DejDataInfo(typeof(PokladniDoklad));
            e.Criteria = new DevExpress.Data.Filtering.BinaryOperator("TypDokladu.Oid", dataInfo.Oid);
            UcetniRok rok = LookupControlRok.Data as UcetniRok;
            if (rok != null)
            {
                e.Criteria &= new DevExpress.Data.Filtering.BinaryOperator("UcetniRok.Oid", rok.Oid);
                e.Criteria &= Role.RolePrihlasenehouzivatele.DejCriteriaProCteniRad(typeof(PokladniDoklad), rok.Oid);
            }
            else
            {
                CriteriaOperator povoleno = null;
                // Builds an OR with one term per year, each pairing the year with that year's read
                // criteria. With years A and B the result is (UcetniRok.Oid = A and read rules for
                // A) or (UcetniRok.Oid = B and read rules for B).
                foreach (UcetniRok r in DatovyProstor.Query<UcetniRok>().ToList())
                {
                    povoleno |= new BinaryOperator("UcetniRok.Oid", r.Oid) & Role.RolePrihlasenehouzivatele.DejCriteriaProCteniRad(typeof(PokladniDoklad), r.Oid);
                }
                e.Criteria &= povoleno;
            }
           
        }

        private void DatetimeEditControlOd_DataChanged(object sender, EventArgs e)
        {
            if(datetimeEditControlOd.Data is DateTime)
            {
                DateTime datum = (DateTime)datetimeEditControlOd.Data;
            }
        }

        #region Metody
        /// <summary>
        /// Offers the Pokladna variant only while at least one Pokladna exists; these texts must
        /// match the ones compared in nastavControlsProVariantu, DejData and DejObjektPopisu.
        /// </summary>
        public override List<string> DejVarianty()
        {
            List<string> varianty;
            if (DatovyProstor.Query<Pokladna>().Any())
            {
                varianty = new List<string> { "Pokladní kniha za pokladnu", "Pokladní kniha za řadu" };

            }
            else
            {
                varianty = new List<string> { "Pokladní kniha za řadu" };
            }
            return varianty;
        }

        private void ComboVarianty_DataChanged(object sender, EventArgs e)
        {
            // The combo value is turned into the variant text with ToString before it is compared.
            nastavControlsProVariantu(ComboVarianty.Data.ToString());
        }

        /// <summary>
        /// Any text other than the series variant is handled as the Pokladna variant here. Choosing
        /// the series variant discards a series picked earlier and restores defaultRada.
        /// </summary>
        private void nastavControlsProVariantu(string varianta)
        {
            if (varianta == "Pokladní kniha za řadu")
            {
                LookupControlRada.Data = defaultRada;
                LookupControlRada.Enabled = true;
                LookupControlPokladna.Enabled = false;
                LookupControlPokladna.Data = null;
            }
            else
            {
                LookupControlPokladna.Data = pokladnaDefault;
                LookupControlPokladna.Enabled = true;


                LookupControlRada.Enabled = false;
                LookupControlRada.Data = null;
            }
        }

        /// <summary>
        /// Returns null when the variant matches neither case or when an exception was shown.
        /// Otherwise it returns anonymous rows whose property names are the same in both variants,
        /// so one report layout serves both.
        /// </summary>
        public override IList DejData()
        {
            IList dataProTiskoveSestavy = null;

            try
            {
                // Both date fields are unboxed without a check. An empty date field throws here,
                // inside the try block, so the exception is shown through
                // Supervisor.ShowException.
                DateTime datumOd = (DateTime)datetimeEditControlOd.Data;
                DateTime datumDo = (DateTime)datetimeEditControlDo.Data;
                // ZvolenaVarianta must hold one of the texts from DejVarianty; any other value
                // goes to default and leaves the result null.
                switch (ZvolenaVarianta)
                {
                    case "Pokladní kniha za řadu":
                        // At most one group exists, because the filter fixes one series. Receipts
                        // count as plus and other kinds as minus: PocatekCastka sums documents
                        // before datumOd, ZustatekCastka sums all up to datumDo. Example: receipt
                        // 100 on the 1st, expense 30 on the 5th and receipt 50 on the 10th, with
                        // range 5th to 8th, give PocatekCastka 100 and ZustatekCastka 70.
                        var pocatekCastkaList = DejQuery().Where(p => p.Datum.Date <= datumDo.Date && p.Rada.Oid == ((RadaDokladu)LookupControlRada.Data).Oid).GroupBy(p => p.Rada.Oid).Select(g => new
                        {
                            RadaOid = g.Key,
                            PocatekCastka = g.Sum(x => x.Datum < datumOd ? ((x.DruhDokladu == DruhPokladnihoDokladuEnum.PŘÍJEM) ? x.Castka : -x.Castka) : 0),
                            ZustatekCastka = g.Sum(x => (x.DruhDokladu == DruhPokladnihoDokladuEnum.PŘÍJEM) ? x.Castka : -x.Castka)
                        });

                        // Documents inside the range, both ends included by calendar date; this
                        // needs a series selected in LookupControlRada.
                        var pokladniDokladyList = DejQuery().Where(d => d.Rada.Oid == ((RadaDokladu)LookupControlRada.Data).Oid && d.Datum.Date >= datumOd && d.Datum.Date <= datumDo
                                                                        ).Select(d => new
                                                                        {
                                                                            RadaOid = d.Rada.Oid,
                                                                            Cislo = d.Cislo,
                                                                            Doklad = d.ThisString,
                                                                            Datum = d.Datum,
                                                                            DatumPorizeni = d.DatumPorizeni,
                                                                            Strana = d.DruhDokladu,
                                                                            SubjektNazev = d.PravniSubjektJmeno,
                                                                            Castka = d.Castka,
                                                                            Text = d.Popis

                                                                        }).ToList();

                        // The join by series always finds its group when documents exist, since
                        // every listed document also passes the balance query's filter.
                        if (pokladniDokladyList.Count > 0)
                        {
                            dataProTiskoveSestavy = pokladniDokladyList.Join(pocatekCastkaList, x => x.RadaOid, s => s.RadaOid,
                                                                             (d, s) => new
                                                                             {
                                                                                 RadaOid = s.RadaOid,
                                                                                 Doklad = d.Doklad,
                                                                                 Cislo = d.Cislo,
                                                                                 SubjektNazev = d.SubjektNazev,
                                                                                 Datum = d.Datum,
                                                                                 DatumPorizeni = d.DatumPorizeni,
                                                                                 Strana = d.Strana,
                                                                                 Castka = d.Castka,
                                                                                 Text = d.Text,
                                                                                 PocatecniCastka = s.PocatekCastka,
                                                                                 KonecnaCastka = s.ZustatekCastka
                                                                             }).ToList();
                        }
                        else
                        {
                            // With no documents in range, one placeholder row dated datumOd with
                            // zero amount still carries both balances so they can be printed. If
                            // no document exists up to datumDo at all, the result is an empty
                            // list.
                            dataProTiskoveSestavy = pocatekCastkaList.Select(s => new
                            {
                                RadaOid = s.RadaOid,
                                Doklad = "",
                                Cislo = 0,
                                SubjektNazev = "",
                                Datum = datumOd,
                                DatumPorizeni = datumOd,
                                Strana = DruhPokladnihoDokladuEnum.PŘÍJEM,
                                Castka = 0,
                                Text = "",
                                PocatecniCastka = s.PocatekCastka,
                                KonecnaCastka = s.ZustatekCastka
                            }).ToList();
                        }

                        break;
                    case "Pokladní kniha za pokladnu":

                        // Same balance calculation as the series variant, filtered and grouped by
                        // the selected Pokladna instead.
                        var pocatekCastkaListP = DejQuery().Where(p => p.Datum.Date <= datumDo.Date && p.Pokladna.Oid == ((Pokladna)LookupControlPokladna.Data).Oid).GroupBy(p => p.Pokladna.Oid).Select(g => new
                        {
                            PokladnaOid = g.Key,
                            PocatekCastka = g.Sum(x => x.Datum < datumOd ? ((x.DruhDokladu == DruhPokladnihoDokladuEnum.PŘÍJEM) ? x.Castka : -x.Castka) : 0),
                            ZustatekCastka = g.Sum(x => (x.DruhDokladu == DruhPokladnihoDokladuEnum.PŘÍJEM) ? x.Castka : -x.Castka)
                        });

                        // Documents of the selected Pokladna in the range; a Pokladna must be
                        // selected in LookupControlPokladna.
                        var pokladniDokladyListP = DejQuery().Where(d => d.Pokladna.Oid == ((Pokladna)LookupControlPokladna.Data).Oid && d.Datum.Date >= datumOd && d.Datum.Date <= datumDo
                                                                        ).Select(d => new
                                                                        {
                                                                            PokladnaOid = d.Pokladna.Oid,
                                                                            Cislo = d.Cislo,
                                                                            Doklad = d.ThisString,
                                                                            Datum = d.Datum,
                                                                            DatumPorizeni = d.DatumPorizeni,
                                                                            Strana = d.DruhDokladu,
                                                                            SubjektNazev = d.PravniSubjektJmeno,
                                                                            Castka = d.Castka,
                                                                            Text = d.Popis

                                                                        }).ToList();

                        if(pokladniDokladyListP.Count >0)
                        {
                            // The Pokladna Oid goes into RadaOid, so these rows have the same
                            // shape as those of the series variant.
                            dataProTiskoveSestavy = pokladniDokladyListP.Join(pocatekCastkaListP, x => x.PokladnaOid, s => s.PokladnaOid,
                                                                             (d, s) => new
                                                                             {
                                                                                 RadaOid = s.PokladnaOid,
                                                                                 Doklad = d.Doklad,
                                                                                 Cislo = d.Cislo,
                                                                                 SubjektNazev = d.SubjektNazev,
                                                                                 Datum = d.Datum,
                                                                                 DatumPorizeni = d.DatumPorizeni,
                                                                                 Strana = d.Strana,
                                                                                 Castka = d.Castka,
                                                                                 Text = d.Text,
                                                                                 PocatecniCastka = s.PocatekCastka,
                                                                                 KonecnaCastka = s.ZustatekCastka
                                                                             }).ToList();
                        }
                        else
                        {
                            // Placeholder row for an empty range, built the same way as in the
                            // series variant.
                            dataProTiskoveSestavy = pocatekCastkaListP.Select(s => new
                            {
                                RadaOid = s.PokladnaOid,
                                Doklad = "",
                                Cislo = 0,
                                SubjektNazev = "",
                                Datum = datumOd,
                                DatumPorizeni = datumOd,
                                Strana = DruhPokladnihoDokladuEnum.PŘÍJEM,
                                Castka = 0,
                                Text = "",
                                PocatecniCastka = s.PocatekCastka,
                                KonecnaCastka = s.ZustatekCastka
                            }).ToList();
                        }

                        break;
                    default: break;

                }
                
            }

            catch (Exception exception)
            {
                // The error is shown and not rethrown; the result is assigned only by the final
                // ToList calls, so a failure leaves the caller with null.
                Supervisor.ShowException(exception);
            }
            
            return dataProTiskoveSestavy;            
        }

        /// <summary>
        /// Builds the report header values. The series variant passes the series text and the other
        /// variant passes the Pokladna Nazev; either is null when its lookup is empty.
        /// </summary>
        public override object DejObjektPopisu()
        {
            if (ZvolenaVarianta == "Pokladní kniha za řadu")
            {

                return new
                {
                    Podminky = DejPopisCriteria(),
                    DatumOd = (DateTime)datetimeEditControlOd.Data,
                    DatumDo = (DateTime)datetimeEditControlDo.Data,
                    Rada = ((RadaDokladu)LookupControlRada.Data)?.ThisString
                };
            }
            else
            {
                return new
                {
                    Podminky = DejPopisCriteria(),
                    DatumOd = (DateTime)datetimeEditControlOd.Data,
                    DatumDo = (DateTime)datetimeEditControlDo.Data,
                    Pokladna = ((Pokladna)LookupControlPokladna.Data)?.Nazev
                };
            }
        }
        #endregion
    }
}
