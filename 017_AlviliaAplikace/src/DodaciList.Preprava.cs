/*
 * Extends the delivery note (DodaciList) with three jobs: looking up shipment data at Balikobot,
 * sending the shipping notice, and recalculating VAT totals. Both Balikobot methods build a
 * BalikobotFactory from the note's VydejniMisto and pick one carrier client by
 * ZpusobDodani.TypPrepravce. They then query packages whose PackageID is positive, show failures
 * in dialogs instead of throwing, and return null when nothing is found. PrepoctiDoklad drives the
 * totals: for a tax document it first calls PrepoctiDPH, which rebuilds the RadkyDPH rows from
 * product movements and advance deductions, then sums those rows. OdesliOznameniOPreprave passes
 * DejPredmetEmailuOPreprave as the subject callback.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Torravio.Framework;
using BalikoBot;
using DevExpress.Xpo;

namespace Alvilia.Aplikace
{
    public partial class DodaciList : Doklad
    {
        /// <summary>
        /// Returns the "vs" entry from Balikobot's package details for the note's first package
        /// with a positive PackageID. It returns null when there is no pickup place, no such
        /// package, no matching carrier, no "vs" key, or when an exception is caught.
        /// </summary>
        public static async Task<string> DejBalikobotVS(DodaciList dodak)
        {
            try
            {
                // The Any guard also makes the FirstOrDefault lookup below safe, because at least
                // one package with a positive PackageID is known to exist.
                if (dodak.VydejniMisto != null && dodak.Balikobot.Any(x => x.PackageID > 0))
                {
                    // The factory is disposed when the block ends, so the client taken from it is
                    // used only inside this block.
                    using (BalikobotFactory factory = new BalikobotFactory(dodak.VydejniMisto))
                    {
                        BalikoBotClient client = null;
                        // Each carrier type is compared on its own line, and only one can match. A
                        // carrier type not listed here leaves client null, and the method falls
                        // through to return null.
                        if (dodak.ZpusobDodani.TypPrepravce == TypPrepravceEnum.GLS) client = factory.GlsClient;
                        if (dodak.ZpusobDodani.TypPrepravce == TypPrepravceEnum.Zásilkovna) client = factory.ZasilkovnaClient;
                        if (dodak.ZpusobDodani.TypPrepravce == TypPrepravceEnum.DPD) client = factory.DpdClient;
                        if (dodak.ZpusobDodani.TypPrepravce == TypPrepravceEnum.Česká_Pošta) client = factory.CpClient;
                        if (dodak.ZpusobDodani.TypPrepravce == TypPrepravceEnum.Geis) client = factory.GeisClient;
                        if (dodak.ZpusobDodani.TypPrepravce == TypPrepravceEnum.PPL) client = factory.PplClient;
                        if (dodak.ZpusobDodani.TypPrepravce == TypPrepravceEnum.Kurier123) client = factory.Kurier123Client;
                        if (dodak.ZpusobDodani.TypPrepravce == TypPrepravceEnum.FOFR) client = factory.FOFRClient;
                        if (dodak.ZpusobDodani.TypPrepravce == TypPrepravceEnum.Schenker) client = factory.SchenkerClient;
                        if (dodak.ZpusobDodani.TypPrepravce == TypPrepravceEnum.SDS) client = factory.SDSClient;
                        if (dodak.ZpusobDodani.TypPrepravce == TypPrepravceEnum.QDL) client = factory.QDLClient;
                        if (dodak.ZpusobDodani.TypPrepravce == TypPrepravceEnum.SPS) client = factory.SPSClient;
                        if (client != null)
                        {
                            // Only one package is queried, the first in collection order with
                            // PackageID > 0, even when the note has several.
                            Dictionary<string, object> result = await client.Package(dodak.Balikobot.FirstOrDefault(x => x.PackageID > 0).PackageID);
                            if (result.TryGetValue("vs", out object res))
                            {
                                // A "vs" key holding null yields null, the same result as a
                                // missing key.
                                return res?.ToString();
                            }
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                // A BalikoBotAddException carries a list of errors, and their messages are shown
                // one per line and then logged with MessageBox severity. Any other exception goes
                // to ShowException. Nothing is rethrown, so callers only ever see null.
                if (ex is BalikoBotAddException bex)
                {
                    SupervisorCore.ShowDialogMessage(string.Join(Environment.NewLine, bex.Errors.Select(x => x.Message)));
                    SupervisorCore.LogException(ex, LogSeverityEnum.MessageBox);
                }
                else
                {
                    SupervisorCore.ShowException(ex);
                }
            }
            return null;
        }

        /// <summary>
        /// Loads the note by dl.Key in its own session and returns the first non-empty Balikobot
        /// tracking result. Packages are tried newest first, and the method returns null when none
        /// yields tracking or an error is caught.
        /// </summary>
        public static async Task<BalikoBotTrack> DejTrackAsync(IAXDataDescription dl)
        {
            try
            {
                // The session is disposed before the method returns. The returned BalikoBotTrack
                // comes from the Balikobot client, not from this session.
                using (DatovyProstor session = new DatovyProstor<DodaciList>("balikobotdrop"))
                {
                    DodaciList dodak = session.Session.GetObjectByKey<DodaciList>(dl.Key);
                    // Tracking is attempted only when the note declares at least one package and
                    // the pickup place has Balikobot credentials.
                    if (dodak.PocetBaliku > 0)
                    {
                        // The test and production user names are concatenated, so the check passes
                        // if either one is non-blank. For example, a null test name with a
                        // production name of "abc" gives "abc", which passes. A null pickup place
                        // gives an empty string, which fails.
                        if (!string.IsNullOrWhiteSpace(dodak.VydejniMisto?.BalikobotAPIUserNameTEST + dodak.VydejniMisto?.BalikobotAPIUserName))
                        {
                            if (dodak.Balikobot.Any(x => x.PackageID > 0))
                            {
                                using (BalikobotFactory factory = new BalikobotFactory(dodak.VydejniMisto))
                                {
                                    BalikoBotClient client = null;
                                    if (dodak.ZpusobDodani.TypPrepravce == TypPrepravceEnum.GLS) client = factory.GlsClient;
                                    if (dodak.ZpusobDodani.TypPrepravce == TypPrepravceEnum.Zásilkovna) client = factory.ZasilkovnaClient;
                                    if (dodak.ZpusobDodani.TypPrepravce == TypPrepravceEnum.DPD) client = factory.DpdClient;
                                    if (dodak.ZpusobDodani.TypPrepravce == TypPrepravceEnum.Česká_Pošta) client = factory.CpClient;
                                    if (dodak.ZpusobDodani.TypPrepravce == TypPrepravceEnum.Geis) client = factory.GeisClient;
                                    if (dodak.ZpusobDodani.TypPrepravce == TypPrepravceEnum.PPL) client = factory.PplClient;
                                    if (dodak.ZpusobDodani.TypPrepravce == TypPrepravceEnum.Kurier123) client = factory.Kurier123Client;
                                    if (dodak.ZpusobDodani.TypPrepravce == TypPrepravceEnum.FOFR) client = factory.FOFRClient;
                                    if (dodak.ZpusobDodani.TypPrepravce == TypPrepravceEnum.Schenker) client = factory.SchenkerClient;
                                    if (dodak.ZpusobDodani.TypPrepravce == TypPrepravceEnum.SDS) client = factory.SDSClient;
                                    if (dodak.ZpusobDodani.TypPrepravce == TypPrepravceEnum.QDL) client = factory.QDLClient;
                                    if (dodak.ZpusobDodani.TypPrepravce == TypPrepravceEnum.SPS) client = factory.SPSClient;

                                    if (client != null)
                                    {
                                        // Packages are ordered by descending Oid, so the newest is
                                        // tried first. Each is tracked by its CarrierID, and the
                                        // loop stops at the first one that returns any result.
                                        foreach (BalikobotPackage pack in dodak.Balikobot.OrderByDescending(x => x.Oid).Where(x => x.PackageID > 0))
                                        {
                                            IEnumerable<BalikoBotTrack> results = await client.Track(new string[] { pack.CarrierID });
                                            BalikoBotTrack track = results.FirstOrDefault();
                                            // The status is derived only from whether the result
                                            // set is empty: 200 when it has at least one entry,
                                            // 404 otherwise.
                                            int code = results.Any() ? 200 : 404;
                                            switch (code)
                                            {
                                                case 200:
                                                    // Only the first entry of the result set is
                                                    // returned.
                                                    return track;
                                                case 404:
                                                    {
                                                            string error = "Balík s daným ID buďto neexistuje.";
                                                            // An empty result shows a dialog naming the
                                                            // PackageID, and the loop moves on to the next older
                                                            // package.
                                                            SupervisorCore.ShowDialogMessage($"{error} (packageid = {pack.PackageID})");
                                                    }
                                                    break;
                                                case 406:
                                                    {
                                                            string error = "Balík s daným ID je vešpatném formátu nebo tam chybějí data.";
                                                            SupervisorCore.ShowDialogMessage($"{error} (packageid = {pack.PackageID})");
                                                    }
                                                    break;
                                                default:
                                                    {
                                                            string error = "Chyba balíkobot načtení trackingu";
                                                            SupervisorCore.ShowDialogMessage($"{error} (packageid = {pack.PackageID})");
                                                    }
                                                    break;
                                            }
                                        }
                                    }
                                }
                            }
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                // Exceptions are handled the same way as in DejBalikobotVS, so the caller gets
                // null instead of an exception.
                if (ex is BalikoBotAddException bex)
                {
                    SupervisorCore.ShowDialogMessage(string.Join(Environment.NewLine, bex.Errors.Select(x => x.Message)));
                    SupervisorCore.LogException(ex, LogSeverityEnum.MessageBox);
                }
                else
                {
                    SupervisorCore.ShowException(ex);
                }
            }
            return null;
        }


        /// <summary>
        /// Builds the notice subject in Slovak when the document series name ends with "SK",
        /// otherwise in Czech. The order number is HS_Obj if it is non-blank, otherwise the number
        /// of the document behind the first product movement's request.
        /// </summary>
        string DejPredmetEmailuOPreprave()
        {
            if (this.Rada?.Rada?.EndsWith("SK") == true)
            {
                return ($"Vaša objednávka č. {(!string.IsNullOrWhiteSpace(HS_Obj) ? HS_Obj : PohybyProduktu.FirstOrDefault()?.Pozadavek?.Doklad.Cislo.ToString())} bola vybavená (faktúra v prílohe)");
            }
            else
            {
                return ($"Vaše objednávka č. {(!string.IsNullOrWhiteSpace(HS_Obj) ? HS_Obj : PohybyProduktu.FirstOrDefault()?.Pozadavek?.Doklad.Cislo.ToString())} byla vyřízena (faktura v příloze)");
            }
        }

        public void OdesliOznameniOPreprave(bool sendsms = true)
        {
            // Template names fall back to fixed serialization names when Sablona or its setting is
            // null. The subject is computed through the callback, and Faktura is passed along with
            // the email.
            DatovyObjekt.OdesliEmail(this, Sablona?.SerializaceEmailOznameniOPreprave ?? "emailOznameniOPreprave", null, x => x.DejPredmetEmailuOPreprave(), null, Faktura);
            // Passing sendsms = false sends only the email.
            if (sendsms)
                DatovyObjekt.OdesliSms(this, Sablona?.SerializaceSMSOznameniOPreprave ?? "smsOznameniOPreprave");
        }

        /// <summary>
        /// Sets CastkaBezDPH and CastkaDPH by one of three paths: from rebuilt VAT rows for a tax
        /// document, from gross and net movement amounts when prices include VAT, or by rate groups
        /// otherwise.
        /// </summary>
        public override void PrepoctiDoklad()
        {
            if (JeDanovyDoklad)
            {
                PrepoctiDPH();
                // The sums include advance-deduction rows, whose negative amounts lower both
                // totals.
                CastkaBezDPH = this.RadkyDPH.Sum(x => x.ZakladCM);
                CastkaDPH = this.RadkyDPH.Sum(x => x.DanPovinnostCM);
            }
            else
            {
                if (JsouCenySDPH)
                {
                    // With VAT-inclusive prices, each movement's VAT is its gross amount minus its
                    // net amount, with no further rounding here.
                    CastkaBezDPH = this.PohybyProduktu.Sum(PohybProduktu => PohybProduktu.CastkaBezDph);
                    CastkaDPH = this.PohybyProduktu.Sum(PohybProduktu => PohybProduktu.CastkaSDph - PohybProduktu.CastkaBezDph);
                }
                else
                {
                    CastkaBezDPH = this.PohybyProduktu.Sum(PohybProduktu => PohybProduktu.CastkaVynos);

                    decimal castkaDPH = 0;
                    // VAT is rounded once per rate group, not per line, and a missing SkupinaDPH
                    // counts as rate 0. For example, two lines of 0.12 at 21% give 0.24 × 21 / 100
                    // = 0.0504, which rounds to 0.05. Per-line rounding would give 0.03 + 0.03 =
                    // 0.06.
                    foreach (var v in PohybyProduktu.GroupBy(x => x.SkupinaDPH?.Sazba ?? 0).Select(g => new { sazba = g.Key, zaklad = g.Sum(y => y.CastkaVynos) }))
                    {
                        castkaDPH += AXMath.Round(v.zaklad * Convert.ToDecimal(v.sazba) / 100, 2);
                    }
                    CastkaDPH = castkaDPH;
                }
            }
        }
        /// <summary>
        /// The tracking link is built in the database expression from the carrier's base link,
        /// CisloPrepravy and an optional postfix. IsNull makes a missing postfix contribute an
        /// empty string.
        /// </summary>
        [PersistentAlias("ZpusobDodani.OdkazNaSledovaniZasilky+CisloPrepravy+IsNull(ZpusobDodani.OdkazNaSledovaniZasilkyPostfix,'')")]
        public string OdkazNaPrepravu
        {
            get { return this.AXEvaluateAlias<string>("OdkazNaPrepravu", true, false); }
        }
        /// <summary>
        /// A stored value backed by _TrackURL, read and written through the persistence layer's
        /// member accessors.
        /// </summary>
        [AXBindable("TrackURL")]
        public string TrackURL
        {
            get
            {
                return GetMemberValue<string>(nameof(TrackURL), ref _TrackURL);
            }
            set
            {
                SetMemberValue(nameof(TrackURL), value, ref _TrackURL);
            }
        }


        /// <summary>
        /// Resolves the receipt (Prijemka) whose DLprevod points back to this note, evaluated from
        /// the alias expression.
        /// </summary>
        [AXBindable("PR převod")]
        [PersistentAlias("[<Prijemka>][DLprevod=^.Oid].Single()")]
        public Prijemka PrijemZPrevodu
        {
            get
            {
                return this.AXEvaluateAlias<Prijemka>(nameof(PrijemZPrevodu), true, false);
            }

        }



        /// <summary>
        /// Rebuilds the RadkyDPH rows. In manual mode, existing rows are only cleaned up and
        /// converted. Otherwise every row is reset, rows are accumulated from product movements and
        /// advance deductions, and tax is then computed on each non-advance row.
        /// </summary>
        public void PrepoctiDPH()
        {
            if (this.ManualniKorekceDPH)
            {
                // ToList takes a snapshot, so deleting rows inside the loop does not modify the
                // collection being enumerated. Advance-deduction rows are left untouched in manual
                // mode.
                foreach (RadekDPH radekDPH in this.RadkyDPH.ToList().Where(x => x.DokladZaloha == null))
                {
                    //Pokud je radek nulový, není důvod jej nechávat na dokladu
                    if (radekDPH.ZakladCM == 0 && radekDPH.DanPovinnostCM == 0 && radekDPH.DanOdpocetCM == 0)
                    {
                        radekDPH.Delete();
                    }
                    else
                    {
                        //Manuální výpočet, stačí jen dopočítat do národní měny
                        radekDPH.prepoctiNaNarodniMenu();
                    }
                }
            }
            else
            {
                //Nulování a jejich successivní přepočítání
                foreach (RadekDPH radekDPH in this.RadkyDPH)
                {
                    // Every row is zeroed, advance rows included, so repeated recalculation does
                    // not add amounts twice.
                    radekDPH.ZakladCM = 0;
                    radekDPH.DanPovinnostCM = 0;
                    radekDPH.DanOdpocetCM = 0;
                }

                // For a non-tax document nothing is accumulated, so the final pass deletes every
                // zeroed non-advance row.
                if (this.JeDanovyDoklad)
                {
                    #region Příjem
                    foreach (var radek in PohybyProduktu)
                    {
                        if (radek.SkupinaDPH != null)
                        {
                            // A reverse-charge movement is used only when it has a
                            // PredmetPlneniDPH, and its row is matched by both VAT group and that
                            // subject. Other movements match by VAT group alone. Advance rows are
                            // excluded from matching in both cases.
                            if (!radek.SkupinaDPH.JePrenesenaDanovaPovinnost || radek.PredmetPlneniDPH != null)
                            {
                                RadekDPH radekDPH = null;
                                if (radek.SkupinaDPH.JePrenesenaDanovaPovinnost)
                                    radekDPH = this.RadkyDPH.FirstOrDefault(x => x.SkupinaDPH.Oid == radek.SkupinaDPH.Oid && x.PredmetPlneni != null && x.PredmetPlneni.Oid == radek.PredmetPlneniDPH.Oid && x.DokladZaloha == null);
                                else
                                    radekDPH = this.RadkyDPH.FirstOrDefault(x => x.SkupinaDPH.Oid == radek.SkupinaDPH.Oid && x.DokladZaloha == null);
                                if (radekDPH == null)
                                {
                                    // A missing row is created on the note's session and added, so
                                    // later movements with the same key accumulate into it.
                                    radekDPH = new RadekDPH(this.Session);
                                    radekDPH.SkupinaDPH = radek.SkupinaDPH;

                                    if (radekDPH.SkupinaDPH.JePrenesenaDanovaPovinnost)
                                    {
                                        radekDPH.PredmetPlneni = radek.PredmetPlneniDPH;
                                    }

                                    this.RadkyDPH.Add(radekDPH);
                                }
                                // When prices include VAT, ZakladCM holds a gross amount at this
                                // point; the final pass splits it into base and tax.
                                radekDPH.ZakladCM += radek.CastkaVynos;
                            }
                        }
                    }
                    #endregion

                    #region Odpočet zálohy
                    foreach (var zaloha in OdpoctyZaloh)
                    {
                        if (zaloha.ZalohovaFaktura != null)
                        {
                            foreach (var odpocet in zaloha.OdpocetDPH)
                            {
                                if (odpocet.SkupinaDPH != null)
                                {
                                    // Advance rows are keyed by VAT group plus the advance
                                    // invoice. The deducted base and tax are subtracted and
                                    // converted right away, because the final pass skips rows that
                                    // have a DokladZaloha.
                                    var radekDPH = this.RadkyDPH.FirstOrDefault(x => x.SkupinaDPH.Oid == odpocet.SkupinaDPH.Oid && x.DokladZaloha != null && x.DokladZaloha.Oid == zaloha.ZalohovaFaktura.Oid);
                                    if (radekDPH == null)
                                    {
                                        radekDPH = new RadekDPH(this.Session);
                                        radekDPH.SkupinaDPH = odpocet.SkupinaDPH;
                                        radekDPH.DokladZaloha = zaloha.ZalohovaFaktura;
                                        this.RadkyDPH.Add(radekDPH);
                                    }
                                    radekDPH.ZakladCM -= odpocet.Zaklad;
                                    radekDPH.DanPovinnostCM -= odpocet.Dan;
                                    radekDPH.prepoctiNaNarodniMenu();
                                }
                            }
                        }
                    }
                    #endregion
                }

                #region Výpočet čísel v kartě DPH
                // Only non-advance rows are finalized. A row whose accumulated base is zero is
                // deleted, and ToList again protects the enumeration from those deletions.
                foreach (RadekDPH radekDPH in this.RadkyDPH.ToList().Where(x => x.DokladZaloha == null))
                {
                    //Pokud je radek nulový, není důvod jej nechávat na dokladu
                    if (radekDPH.ZakladCM == 0)
                    {
                        radekDPH.Delete();
                    }
                    else
                    {
                        if (this.JsouCenySDPH)
                        {
                            decimal dani = 0;
                            // In coefficient mode, tax is gross × rate/(100 + rate), with the
                            // coefficient first rounded to 4 places. For example, 121 at 21% uses
                            // 0.1736, giving 21.0056, which rounds to 21.01. The exact ratio gives
                            // 21.00, and the base then becomes 121 − tax.
                            if (this.RegistracekDPH != null && RegistracekDPH.VypocetShora == VypocetDPHShoraEnum.Koeficient)
                                dani = AXMath.Round(radekDPH.ZakladCM * Convert.ToDecimal(AXMath.Round(radekDPH.SkupinaDPH.Sazba / (100 + radekDPH.SkupinaDPH.Sazba), 4)), 2);
                            else
                                dani = AXMath.Round(radekDPH.ZakladCM * Convert.ToDecimal(radekDPH.SkupinaDPH.Sazba / (100 + radekDPH.SkupinaDPH.Sazba)), 2);
                            radekDPH.DanPovinnostCM = dani;
                            radekDPH.ZakladCM -= dani;
                        }
                        else
                        {
                            // With net prices, tax is the base × rate / 100 rounded to 2 places;
                            // for example, 100 at 21% gives 21.00.
                            radekDPH.DanPovinnostCM = AXMath.Round(radekDPH.ZakladCM * ((Convert.ToDecimal(radekDPH.SkupinaDPH.Sazba)) / 100), 2);
                        }
                        // Conversion to national currency runs only after both ZakladCM and
                        // DanPovinnostCM are final.
                        radekDPH.prepoctiNaNarodniMenu();
                    }
                }
                #endregion
            }
        }
    }
}
