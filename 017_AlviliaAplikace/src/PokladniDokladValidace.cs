/*
 * Reacts to change events of a cash document: it keeps dates, the VAT month, the opening balance
 * and the VAT rate in step, and it runs the final check. The final check fixes the VAT rows and
 * recalculates the document and its EET sale. It reports the first failure through e.Error. The
 * check runs in order: exchange rate, VAT rows, the tax-document flag, document totals, then EET
 * signing. Each step depends on values set by the step before. A separate method fills a new
 * document from a cash-document template, and the property getter adds DUZP and DruhDokladu to the
 * fields to validate.
 */
using System;
using System.Linq;
using Torravio.Framework;
using DevExpress.Xpo;

namespace Alvilia.Aplikace
{
    [AXProxy(typeof(PokladniDoklad))]
    public class PokladniDokladValidace : DokladValidace<PokladniDoklad>
    {
        public PokladniDokladValidace(AXSpace dataSpace) : base(dataSpace) { }

        public override void OnChanged(PokladniDoklad data, IAXObjectChangedEventArgs e)
        {
            base.OnChanged(data, e);
            // A new document gets its capture date and document date set to the current time when
            // its transaction commits.
            if (e.Reason == IAXObjectChangedReasonEnum.TransactionCommitted && data.IsNew)
            {
                data.DatumPorizeni = DateTime.Now;
                data.Datum = DateTime.Now;
            }

            if (e.Reason == IAXObjectChangedReasonEnum.TransactionCommitted)
            {
                // The opening balance is filled in only when the data space's governing logic type
                // is PokladniDoklad itself.
                if (data?.DatovyProstor?.UrcujiciTypDatLogiky == typeof(PokladniDoklad)) data.DoplnPocatecniZustatek();
            }

            if (e.Reason == IAXObjectChangedReasonEnum.PropertyChanged && !data.IsDeleted)
            {
                if (e.PropertyName == nameof(data.Datum))
                {
                    // DUZP takes only the date part of Datum, so the time of day is dropped.
                    data.DUZP = data.Datum.Date;                    
                    data.DoplnPocatecniZustatek();
                }
                if (e.PropertyName == nameof(data.DUZP))
                {
                    nastavMesicDPH(data);
                }
                // Changing the exchange rate recalculates the VAT amounts straight away.
                if (e.PropertyName == nameof(data.KurzMeny)) data.PrepoctiDPH();
            }
            if(e.BecomeEditable && data.IsNew)
            {
                // Only new documents that become editable default to domestic place of supply.
                data.MistoPlneni = MistoPlneniDPHEnum.Tuzemsko;
            }

            // The check runs only for the whole object (no property name), for documents that are
            // not deleted, and for documents not opened only for settlement.
            if (e.Reason == IAXObjectChangedReasonEnum.FinalValidation && e.PropertyName == null && !data.IsDeleted && !data.OtevrenJenKZuctovani)
            {
                // Starts with an empty error, so a check that passes leaves "" and any later
                // failure replaces it.
                e.Error = "";

                // A zero exchange rate stops the check before any VAT or EET work.
                if (data.KurzMeny == 0) { e.Error = "Nazadán kurz měny"; return; }

                data.PrepoctiDPH();
                // The loop iterates a copy of the rows, so deleting a row does not modify the
                // collection being enumerated.
                foreach (RadekDPH radek in data.RadkyDPH.ToList())
                {
                    // A VAT row whose base and total are both zero is deleted. Every other row
                    // gets the header's VAT month, tax ID, tax point date and record number, and
                    // is marked as not awaiting approval.
                    if (radek.ZakladCM == 0 && radek.CelkemCM == 0) radek.Delete();
                    else
                    {
                        radek.MesicDPH = data.MesicDPH;
                        radek.DIC = data.DIC;
                        radek.Datum = data.DUZP;
                        radek.EvidencniCisloDD = data.EvidencniCisloDD;
                        radek.CekaNaSchvaleni = false;
                    }
                }

                // The tax-document flag follows whether any VAT rows survived. Without rows, the
                // VAT month is also cleared.
                if (data.RadkyDPH.Count > 0)
                {
                    data.JeDanovyDoklad = true;
                }
                else
                {
                    data.JeDanovyDoklad = false;
                    data.MesicDPH = null;
                }

                // The document is recalculated only after the VAT rows are settled, and EET is
                // recalculated after that from the new totals.
                data.PrepoctiDoklad();

                data.PrepoctiEET();

                // When an already-issued EET sale is being corrected, the document must still be
                // an EET sale, and signing in check mode must match the existing checksum.
                if (data.OpravaDokladuEET)
                {
                    if (!data.JeTrzbaEET)
                    {
                        e.Error = "Již vytvořena tržba EET, nelze změnit charakter dokladu";
                        return;
                    }

                    if (!data.PodepisTrzbuEET(true))
                    {
                        e.Error = "Kontrolní součet neodpovídá již vytvořené tržbě EET";
                        return;
                    }
                }
                else if (data.JeTrzbaEET)
                {
                    // A plain EET sale is signed fresh. A failed signing is reported but does not
                    // return early, since it is the last step.
                    if (!data.PodepisTrzbuEET(false))
                    {
                        e.Error = "Nepodařilo se vytvořit tržbu EET";
                    }
                }
            }
        }

        private void nastavMesicDPH(Doklad doklad)
        {
            int mesic = 0;
            int rok = 0;

            mesic = doklad.DUZP.Month;
            rok = doklad.DUZP.Year;

            // The lookup runs only when there is no VAT month yet or it differs from the DUZP
            // month and year. FirstOrDefault sets null when no matching MesicDPH exists.
            if (doklad.MesicDPH == null || doklad.MesicDPH.Mesic != mesic || doklad.MesicDPH.Rok != rok)
            {
                doklad.MesicDPH = doklad.Session.Query<MesicDPH>().Where(x => x.Rok == rok && x.Mesic == mesic).FirstOrDefault();
            }
        }

        public override void NastavHodnotyPodleSablony(PokladniDoklad data)
        {
            base.NastavHodnotyPodleSablony(data);

            // A missing template or a template of another kind ends the method after the base
            // filling.
            if (!(data.Sablona is SablonaPokladniDoklad)) return;

            SablonaPokladniDoklad Sablona = (SablonaPokladniDoklad)data.Sablona;
            if (Sablona != null)
            {
                PokladniDoklad PredchozVydejka = (PokladniDoklad)data.PredchazejiciDoklad;

                // For both description and document kind, Zadaná_hodnota copies the template's
                // value. Opakovat copies the value from the preceding document, but only if there
                // is one.
                if (Sablona.PopisVarianta == VariantaDoplneniZSablonyEnum.Zadaná_hodnota) data.Popis = Sablona.PopisHodnota;
                else if (Sablona.PopisVarianta == VariantaDoplneniZSablonyEnum.Opakovat && PredchozVydejka != null)
                    data.Popis = PredchozVydejka.Popis;

                if (Sablona.DruhDokladuVarianta == VariantaDoplneniZSablonyEnum.Zadaná_hodnota) data.DruhDokladu = Sablona.DruhDokladuHodnota;
                else if (Sablona.DruhDokladuVarianta == VariantaDoplneniZSablonyEnum.Opakovat && PredchozVydejka != null)
                    data.DruhDokladu = PredchozVydejka.DruhDokladu;

                // A cash register on the template also sets the account from that register. The
                // template's own register account is used only when no account was set that way.
                if (Sablona.Pokladna != null)
                {
                    data.Pokladna = Sablona.Pokladna;
                    data.Ucet = data.Pokladna.Ucet;
                }
                if (data.Ucet == null && Sablona.UcetPokladny != null)
                {
                    data.Ucet = Sablona.UcetPokladny;
                }

                if (Sablona.MenaHodnota != null) data.Mena = Sablona.MenaHodnota;

                if (Sablona.Radky.Count > 0)
                {
                    foreach (SablonaRadekPokladny RadekSablony in Sablona.Radky)
                    {
                        // Each template row becomes one new line. The line is added to the
                        // document before its movement type and amount are set. A zero amount on
                        // the template leaves the line's default amount unchanged.
                        RadekPokladnihoDokladu NovyRadek = new RadekPokladnihoDokladu(data.Session);
                        data.Radky.Add(NovyRadek);

                        if (RadekSablony.DruhPohybuHodnota != null) NovyRadek.DruhPohybu = RadekSablony.DruhPohybuHodnota;
                        if (RadekSablony.Castka != 0) NovyRadek.Castka = RadekSablony.Castka;
                    }
                }

            }
        }

        public override System.Collections.ObjectModel.Collection<string> PropertiesToValidate
        {
            get
            {
                // Extends the base list with DUZP and DruhDokladu, so changes to these fields are
                // also validated.
                var core = base.PropertiesToValidate;
                core.Add(nameof(Doklad.DUZP));
                core.Add(nameof(PokladniDoklad.DruhDokladu));
                return core;
            }
        }
    }
}
