/*
 * Builds a cash-register closing for one Pokladna and a date range and stores a per-group turnover
 * summary with it. nacistData reads PokladniDoklad totals into the opening and closing recorded
 * balances, deletes the old Sumar rows and refills Sumar from document lines grouped by document
 * kind and movement type. SumarUzaverkyPokladny rows hang on a closing through the shared
 * association name "UzaverkaPokladny-Sumar". UzaverkaPokladnyValidace fills both dates with today
 * on new records and keeps VycetkaZustatek in line with the register's DruhVycetky whenever
 * Pokladna changes. nacistData needs Pokladna and both dates set first, and it does nothing while
 * Pokladna is null.
 */
using Torravio.Framework;
using Torravio.Model;
using DevExpress.Xpo;
using System;
using System.Linq;

namespace Alvilia.Aplikace
{
    [DataInfo("Uzávěrka pokladny")]
    public class UzaverkaPokladny : DatovyObjekt
    {
        public UzaverkaPokladny(Session session) : base(session)
        {

        }

        public override string DejKratkyPopis()
        {
            // Gives the register name, or nothing when no register is set, then both dates as
            // eight-digit yyyyMMdd values joined by a hyphen.
            return $"{Pokladna?.Nazev ?? ""} {DatumOd:yyyyMMdd}-{DatumDo:yyyyMMdd}";
        }

        #region AXBindable
        private Pokladna _Pokladna;
        [AXBindable("Pokladna")]
        public Pokladna Pokladna
        {
            get { return GetMemberValue<Pokladna>(nameof(Pokladna), ref _Pokladna); }
            set { SetMemberValue<Pokladna>(nameof(Pokladna), value, ref _Pokladna); }
        }

        private DateTime _DatumOd;
        [AXBindable("Datum od")]
        public DateTime DatumOd
        {
            get { return GetMemberValue<DateTime>(nameof(DatumOd), ref _DatumOd); }
            set { SetMemberValue<DateTime>(nameof(DatumOd), value, ref _DatumOd); }
        }

        private DateTime _DatumDo;
        [AXBindable("Datum do")]
        public DateTime DatumDo
        {
            get { return GetMemberValue<DateTime>(nameof(DatumDo), ref _DatumDo); }
            set { SetMemberValue<DateTime>(nameof(DatumDo), value, ref _DatumDo); }
        }

        private decimal _ZustatekSkutečnost;

        [AXBindable("ZustatekSkutečnost")]
        public decimal ZustatekSkutečnost
        {
            get { return GetMemberValue(nameof(ZustatekSkutečnost), ref _ZustatekSkutečnost); }
            set { SetMemberValue(nameof(ZustatekSkutečnost), value, ref _ZustatekSkutečnost); }
        }

        private decimal _ZustatekEvidence;

        [AXBindable("ZustatekEvidence")]
        public decimal ZustatekEvidence
        {
            get { return GetMemberValue(nameof(ZustatekEvidence), ref _ZustatekEvidence); }
            set { SetMemberValue(nameof(ZustatekEvidence), value, ref _ZustatekEvidence); }
        }

        private decimal _PocatekEvidence;

        [AXBindable("PocatekEvidence")]
        public decimal PocatekEvidence
        {
            get { return GetMemberValue(nameof(PocatekEvidence), ref _PocatekEvidence); }
            set { SetMemberValue(nameof(PocatekEvidence), value, ref _PocatekEvidence); }
        }

        private Vycetka _VycetkaZustatek;
        /// <summary>
        /// The validation rule below creates, deletes or replaces this object when Pokladna
        /// changes, so its DruhVycetky follows the register's.
        /// </summary>
        [AXBindable("Výčetka zůstatek"), PevnaVazba]
        public Vycetka VycetkaZustatek
        {

            get { return GetMemberValue<Vycetka>(nameof(VycetkaZustatek), ref _VycetkaZustatek); }
            set { SetMemberValue<Vycetka>(nameof(VycetkaZustatek), value, ref _VycetkaZustatek); }
        }

        /// <summary>
        /// The association name must match the one on SumarUzaverkyPokladny.Uzaverka so that XPO
        /// pairs the two ends; nacistData clears and rebuilds the rows on each call.
        /// </summary>
        [AXBindable("Sumář"), PevnaVazba, Association("UzaverkaPokladny-Sumar")]
        public XPCollection<SumarUzaverkyPokladny> Sumar
        {
            get { return GetCollection<SumarUzaverkyPokladny>(nameof(Sumar)); }
        }

        private string _Poznamka;
        [AXBindable("Poznámka"), Size(SizeAttribute.Unlimited)]
        public string Poznamka
        {
            get { return GetMemberValue<string>(nameof(Poznamka), ref _Poznamka); }
            set { SetMemberValue<string>(nameof(Poznamka), value, ref _Poznamka); }
        }


        #endregion

        /// <summary>
        /// Recomputes PocatekEvidence, ZustatekEvidence and Sumar from stored documents,
        /// overwriting earlier values; the results are assigned through the bindable setters, so
        /// they are not saved until the session is committed.
        /// </summary>
        public void nacistData()
        {
            if (Pokladna == null)
                return;

            // The fiscal year is chosen as the one whose span contains DatumOd. DatumDo plays no
            // part, so a range crossing into the next year still reads documents of the first year
            // only. Without such a year no document matches, so the balances and the summary
            // come out empty.
            int ucetniRokOid = new XPQuery<UcetniRok>(Session).Where(x => x.DatumOd <= DatumOd && x.DatumDo >= DatumOd).FirstOrDefault()?.Oid ?? 0;

            // Grouping by the register's Oid gives at most one group. pocstav sums turnover of
            // documents dated before DatumOd, and konstav sums every document up to DatumDo. Times
            // are cut off by .Date, so whole days count. Example: documents of 100 before DatumOd
            // and 50 inside the range give an opening of 100 and a closing of 150.
            var evidence = new XPQuery<PokladniDoklad>(Session)
                .Where(p => p.Pokladna.Oid == Pokladna.Oid && p.Rada.UcetniRok.Oid == ucetniRokOid && p.Datum.Date <= DatumDo.Date)
                .GroupBy(p => new { Doklad = p.Pokladna.Oid })
                .Select(g => new
                {
                    pocstav = g.Sum(x => x.Datum.Date < DatumOd.Date ? x.Obrat : (decimal)0),
                    konstav = g.Sum(x => x.Obrat)
                });


            // With no matching document there is no group, so both balances are reset to zero
            // rather than keeping values from an earlier call.
            if (evidence.Count() > 0)
            {
                PocatekEvidence = evidence.FirstOrDefault().pocstav;
                ZustatekEvidence = evidence.FirstOrDefault().konstav;
            }
            else
            {
                PocatekEvidence = 0;
                ZustatekEvidence = 0;
            }

            // Existing summary rows are deleted first, so calling the method again does not stack
            // a second set of rows onto the first.
            Session.Delete(Sumar);

            // Only lines whose document date falls inside DatumOd..DatumDo, both ends included,
            // are counted. Lines without a movement type form their own group per document kind.
            var sumar = (from p in new XPQuery<RadekPokladnihoDokladu>(Session).Where(p => p.Doklad.Pokladna.Oid == Pokladna.Oid &&
                                                                                        p.Doklad.Rada.UcetniRok.Oid == ucetniRokOid &&
                                                                                        p.Doklad.Datum.Date >= DatumOd.Date &&
                                                                                        p.Doklad.Datum.Date <= DatumDo.Date)
                        group p by new { Strana = p.Doklad.DruhDokladu, DP = p.DruhPohybu } into g
                        select new
                        {
                            g.Key.Strana,
                            g.Key.DP,
                            strana = g.Max(x => x.Doklad.DruhDokladu),
                            razeni = g.Max(x => x.Doklad.DruhDokladu == DruhPokladnihoDokladuEnum.PŘÍJEM ? 0 : 1),
                            razeni2 = g.Max(x => x.DruhPohybu == null ? "" : x.DruhPohybu.Kod),
                            obrat = g.Sum(x => x.Castka)
                        }).ToList().OrderBy(x => x.razeni).ThenBy(x => x.razeni2);
            foreach (var r in sumar)
            {
                // Adding the row to Sumar links it to this closing through the association.
                // CastkaProdejky, PrijemJistiny and VratkaJistiny are not set here and stay zero.
                Sumar.Add(new SumarUzaverkyPokladny(Session) { DP = r.DP, Obrat = r.obrat, Strana = r.strana });
            }
        }

    }

    [DataInfo("Sumar uzávěrky pokladny")]
    public class SumarUzaverkyPokladny : DatovyObjekt
    {
        public SumarUzaverkyPokladny(Session session) : base(session)
        {

        }

        public override string DejKratkyPopis()
        {
            // Uses the string form of DP, which is empty when no movement type is set.
            return $"{DP}";
        }

        public override bool GenerujeGUID => false;
        private UzaverkaPokladny _Uzaverka;
        /// <summary>
        /// This is the other end of the association that UzaverkaPokladny.Sumar declares; the two
        /// names must stay identical.
        /// </summary>
        [AXBindable("Uzávěrka"), Association("UzaverkaPokladny-Sumar")]
        public UzaverkaPokladny Uzaverka
        {
            get { return GetMemberValue<UzaverkaPokladny>(nameof(Uzaverka), ref _Uzaverka); }
            set { SetMemberValue<UzaverkaPokladny>(nameof(Uzaverka), value, ref _Uzaverka); }
        }

        private DruhPokladnihoDokladuEnum _Strana;
        [AXBindable("Strana")]
        public DruhPokladnihoDokladuEnum Strana
        {
            get { return GetMemberValue<DruhPokladnihoDokladuEnum>(nameof(Strana), ref _Strana); }
            set { SetMemberValue<DruhPokladnihoDokladuEnum>(nameof(Strana), value, ref _Strana); }
        }

        private DruhPohybuPokladny _DP;
        [AXBindable("DP")]
        public DruhPohybuPokladny DP
        {
            get { return GetMemberValue<DruhPohybuPokladny>(nameof(DP), ref _DP); }
            set { SetMemberValue<DruhPohybuPokladny>(nameof(DP), value, ref _DP); }
        }

        private decimal _Obrat;
        [AXBindable("Obrat")]
        public decimal Obrat
        {
            get { return GetMemberValue<decimal>(nameof(Obrat), ref _Obrat); }
            set { SetMemberValue<decimal>(nameof(Obrat), value, ref _Obrat); }
        }

        private decimal _CastkaProdejky;
        [AXBindable("Částka prodejky")]
        public decimal CastkaProdejky
        {
            get { return GetMemberValue<decimal>(nameof(CastkaProdejky), ref _CastkaProdejky); }
            set { SetMemberValue<decimal>(nameof(CastkaProdejky), value, ref _CastkaProdejky); }
        }

        private decimal _PrijemJistiny;
        [AXBindable("Příjem jistiny")]
        public decimal PrijemJistiny
        {
            get { return GetMemberValue<decimal>(nameof(PrijemJistiny), ref _PrijemJistiny); }
            set { SetMemberValue<decimal>(nameof(PrijemJistiny), value, ref _PrijemJistiny); }
        }

        private decimal _VratkaJistiny;
        [AXBindable("Vratka jistiny")]
        public decimal VratkaJistiny
        {
            get { return GetMemberValue<decimal>(nameof(VratkaJistiny), ref _VratkaJistiny); }
            set { SetMemberValue<decimal>(nameof(VratkaJistiny), value, ref _VratkaJistiny); }
        }
    }

    [AXProxy(typeof(UzaverkaPokladny))]
    public class UzaverkaPokladnyValidace : AXDataRule<UzaverkaPokladny>
    {
        public UzaverkaPokladnyValidace(AXSpace dataSpace) : base(dataSpace)
        {
        }

        /// <summary>
        /// Responds to framework change notifications for a closing: it sets default dates on new
        /// records and reacts when the register is changed.
        /// </summary>
        public override void OnChanged(UzaverkaPokladny data, IAXObjectChangedEventArgs e)
        {
            base.OnChanged(data, e);
            // Only new records get the dates, so opening an existing closing for editing keeps its
            // stored range.
            if (e.BecomeEditable && data.IsNew)
            {
                data.DatumOd = DateTime.Today;
                data.DatumDo = DateTime.Today;
            }
            // Runs only when Pokladna itself was changed to a non-null register; clearing the
            // register leaves the existing count sheet untouched.
            if (e.Reason == IAXObjectChangedReasonEnum.MemberChanged && e.PropertyName == nameof(data.Pokladna) && data.Pokladna != null)
            {
                if (data.VycetkaZustatek != null)
                {
                    // The existing sheet is deleted and detached only when its DruhVycetky differs
                    // from the new register's; a null on both sides counts as equal and keeps the
                    // sheet.
                    if (data.Pokladna.DruhVycetky?.Oid != data.VycetkaZustatek.DruhVycetky?.Oid)
                    {
                        data.VycetkaZustatek.Delete();
                        data.VycetkaZustatek = null;
                    }
                }
                // When the register has a DruhVycetky, a new Vycetka of that kind is assigned.
                // When it has none, VycetkaZustatek stays as left by the check above.
                if (data.Pokladna.DruhVycetky != null)
                {
                    data.VycetkaZustatek = new Vycetka(data.Session);
                    data.VycetkaZustatek.DruhVycetky = data.Pokladna.DruhVycetky;
                }
            }


        }

        /// <summary>
        /// Only Pokladna is listed for validation, and a new collection is built on every read.
        /// </summary>
        public override System.Collections.ObjectModel.Collection<string> PropertiesToValidate => new System.Collections.ObjectModel.Collection<string>(new string[] { nameof(UzaverkaPokladny.Pokladna) });
    }
}
