/*
 * Applies the bank-document rules for `BankovniDoklad`, to which `AXProxy` binds it.
 * `OnPrefetchAsync` loads the rows, the accounting entries and the linked saldo movements in
 * batches. `OnChanged` then handles four cases of one notification: a load, a document becoming
 * editable, a property change and validation. On load it fills turnover and balances and the split
 * totals of the rows. On property changes it keeps balances, `DUZP`, the VAT month, the VAT and
 * the currency check in step. Validation removes empty VAT rows and copies header values into the
 * rest. `NastavHodnotyPodleSablony` fills the header and transactions from a bank template.
 */
using System;
using System.Linq;
using System.Collections.ObjectModel;
using System.Threading.Tasks;
using DevExpress.Xpo;
using Torravio.Framework;

namespace Alvilia.Aplikace
{
    [AXProxy(typeof(BankovniDoklad))]
    public class BankovniDokladValidace : DokladValidace<BankovniDoklad>
    {
        public BankovniDokladValidace(AXSpace dataSpace) : base(dataSpace)
        {
        }

        /// <summary>
        /// Prefetches in two batched steps: first `Radky` and `UcetniZapisy` of this one document,
        /// then `PohybSaldokonta` of all those rows. The loop then reads `CastkaUhrazeno` of each
        /// linked saldo item only for its side effect, so the value is evaluated here and not later
        /// on first display.
        /// </summary>
        public override async Task OnPrefetchAsync(BankovniDoklad data)
        {
            await data.Session.PreFetchAsync(data.ClassInfo, new BankovniDoklad[] { data }, default, nameof(data.Radky), nameof(data.UcetniZapisy));
            await data.Session.PreFetchAsync(data.Session.GetClassInfo<RadekBankovnihoDokladu>(), data.Radky, default, nameof(RadekBankovnihoDokladu.PohybSaldokonta));
            var saldo = from r in data.Radky where r.PohybSaldokonta != null select r.PohybSaldokonta;
            foreach (var pohybSaldokonta in saldo)
            {
                _ = pohybSaldokonta.PolozkaSalda.CastkaUhrazeno;
            }
        }

        public override void OnChanged(BankovniDoklad data, IAXObjectChangedEventArgs e)
        {
            base.OnChanged(data, e);
            // Runs the load-time fill-ins only when the data space's determining type is
            // `BankovniDoklad` itself.
            if (e.Reason == IAXObjectChangedReasonEnum.Loaded)
            {
                if (data?.DatovyProstor?.UrcujiciTypDatLogiky == typeof(BankovniDoklad))
                {
                    data.DoplnObratOperativy();
                    data.DoplnZustatky();
                    data.DoplnKonecneZustatky();

                    if (data.DatovyProstor.UrcujiciTypDatLogiky == typeof(BankovniDoklad))
                    {
                        foreach (var radek in data.Radky.ToList())
                        {
                            if (radek.MaRozpis)
                            {
                                // Sums the child rows whose `RozpisParent` is this row, counting
                                // `Příjem` as positive and `Výdej` as negative. A `Výdej` parent
                                // then flips the sign so the total matches the parent's direction.
                                // Example: `Výdej` children of 300 and 200 give -500, which is
                                // stored as 500.
                                decimal? castkaRozpis = data.Radky.Where(x => x.RozpisParent != null && x.RozpisParent.Oid == radek.Oid).Sum(x => x.Strana == StranaBankovniTransakceEnum.Příjem ? x.Castka : -x.Castka);
                                if (castkaRozpis.HasValue)
                                {
                                    if (radek.Strana == StranaBankovniTransakceEnum.Výdej)
                                    {
                                        castkaRozpis *= -1;
                                    }
                                }
                                radek.CastkaRozpis = castkaRozpis;
                            }
                        }
                    }
                }
            }
            // When an existing document becomes editable, it regenerates `DoplnModreUcetniZapisy`
            // entries and resets `MistoPlneni` to `Tuzemsko`.
            if (e.BecomeEditable && !data.IsNew)
            {
                data.DoplnModreUcetniZapisy();
                data.MistoPlneni = MistoPlneniDPHEnum.Tuzemsko;
            }

            if (e.Reason == IAXObjectChangedReasonEnum.PropertyChanged && !data.IsDeleted)
            {
                // Balances depend on the series, the bank account and the date, so a change to any
                // of the three refreshes them.
                if (e.PropertyName == nameof(data.Rada) ||
                    e.PropertyName == nameof(data.Ucet) ||
                    e.PropertyName == nameof(data.Datum))
                    data.DoplnZustatky();

                if (e.PropertyName == nameof(data.Datum))
                    data.DUZP = data.Datum;
                if (e.PropertyName == nameof(data.DUZP))
                    nastavMesicDPH(data);

                if (e.PropertyName == nameof(data.KurzMeny))
                    data.PrepoctiDPH();

                // A selected bank account without a currency sets `e.Error` and also shows it in a
                // dialog with only a Continue button.
                if (e.PropertyName == nameof(data.BankovniUcet))
                {
                    var BU = data.BankovniUcet;

                    if (BU is not null)
                    {
                        if (BU.Mena is null)
                        {
                            e.Error = "Chybí měna u bankovního účtu";
                            SupervisorCore.ShowDialogMessage(e.Error, "", SupervisorCore.AXDialogButtons.Continue);
                        }
                    }
                }
            }

            if (e.Reason == IAXObjectChangedReasonEnum.Validation && !data.IsDeleted)
            {
                // A missing `Ucet` only sets the error. When an account is set and entries exist,
                // duplicate saldo turnovers are corrected first. The VAT is recalculated in either
                // case.
                if (data.Ucet is null)
                {
                    e.Error = "Nezadán účet banky";
                }
                else if (data.UcetniZapisy.Count > 0)
                {
                    data.opravDuplicitniObratySalda();
                }
                data.PrepoctiDPH();

                // Iterates a copy so that deleting rows cannot disturb the enumeration. A row with
                // zero base and zero total is deleted. Every other row takes the header's VAT
                // month, DIC, `DUZP` and register number and is cleared of `CekaNaSchvaleni`.
                foreach (var r in data.RadkyDPH.ToList())
                {
                    if (r.ZakladCM == 0 && r.CelkemCM == 0)
                    {
                        r.Delete();
                    }
                    else
                    {
                        r.MesicDPH = data.MesicDPH;
                        r.DIC = data.DIC;
                        r.Datum = data.DUZP;
                        r.EvidencniCisloDD = data.EvidencniCisloDD;
                        r.CekaNaSchvaleni = false;
                    }
                }
            }
        }

        public override void NastavHodnotyPodleSablony(BankovniDoklad data)
        {
            base.NastavHodnotyPodleSablony(data);
            // Templates of any type other than `SablonaBankovniDoklad` get only the base fill-in.
            if (!(data.Sablona is SablonaBankovniDoklad))
            {
                return;
            }
            var sablona = (SablonaBankovniDoklad)data.Sablona;
            if (sablona is not null)
            {
                var predchDoklad = (BankovniDoklad)data.PredchazejiciDoklad;

                // `Popis` is taken from the template's fixed value, or repeated from the previous
                // document when one exists; otherwise it is left as is.
                if (sablona.PopisVarianta == VariantaDoplneniZSablonyEnum.Zadaná_hodnota)
                    data.Popis = sablona.PopisHodnota;
                else if (sablona.PopisVarianta == VariantaDoplneniZSablonyEnum.Opakovat && predchDoklad is not null)
                    data.Popis = predchDoklad.Popis;

                if (sablona.BankovniUcet is not null)
                {
                    data.BankovniUcet = sablona.BankovniUcet;
                    // The currency always follows the template's bank account, so the two cannot
                    // disagree.
                    data.Mena = sablona.BankovniUcet.Mena;
                }

                if (sablona.Ucet is not null)
                {
                    data.Ucet = sablona.Ucet;
                }

                if (sablona.Radky.Count > 0)
                {
                    // Each template row adds one new transaction to this document. `DP` is copied
                    // only when set and `Castka` only when nonzero, so the transaction's own
                    // defaults remain otherwise.
                    foreach (var radek in sablona.Radky)
                    {
                        BankovniTransakce transakce = new(data.Session);
                        data.Transakce.Add(transakce);

                        if (radek.DruhPohybuHodnota is not null)
                            transakce.DP = radek.DruhPohybuHodnota;

                        if (radek.Castka != 0)
                            transakce.Castka = radek.Castka;

                    }
                }
            }
        }

        public override Collection<string> PropertiesToValidate
        {
            get
            {
                // Extends the base list with `DUZP`, `Ucet` and `BankovniUcet`.
                var u = base.PropertiesToValidate;
                u.Add(nameof(BankovniDoklad.DUZP));
                u.Add(nameof(BankovniDoklad.Ucet));
                u.Add(nameof(BankovniDoklad.BankovniUcet));
                return u;
            }
        }

        /// <summary>
        /// Takes the month and year from `DUZP` and queries `MesicDPH` only when none is set or the
        /// set one belongs to another month or year. Example: with `DUZP` in March and a March
        /// period of the same year already assigned, no query runs. With no matching record,
        /// `FirstOrDefault` leaves `MesicDPH` null.
        /// </summary>
        private void nastavMesicDPH(Doklad doklad)
        {
            int mesic = 0;
            int rok = 0;
            mesic = doklad.DUZP.Month;
            rok = doklad.DUZP.Year;


            if (doklad.MesicDPH is null || doklad.MesicDPH.Mesic != mesic || doklad.MesicDPH.Rok != rok)
            {
                doklad.MesicDPH = doklad.Session.Query<MesicDPH>().FirstOrDefault(x => x.Rok == rok && x.Mesic == mesic);
            }
        }

    }
}
