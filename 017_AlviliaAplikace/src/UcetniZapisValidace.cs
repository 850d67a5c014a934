/*
 * Keeps the accounting rows (UcetniZapis) of a document consistent as they are edited, and checks
 * them before saving. Rows sharing a Zapis number form a group: the Radek 0 row drives the others.
 * Its date, month, currency, rate and side are pushed to the Radek > 0 rows, which copy them when
 * attached and take the opposite side. Both kinds of row keep an owned PohybSaldokonta in step
 * with their PolozkaSalda, and most edits end in PrepoctiModryUcetniZapis or PrepoctiDoklad on the
 * document. OnChanged also sets e.Error on a whole-object ValidationCheck and deletes the owned
 * movement when the row is deleted. ZacniHromadneUctovani and UkonciHromadneOdUctovani bracket a
 * batch with one instance flag.
 */
namespace Alvilia.Aplikace
{
    using System;
    using System.Linq;
    using Torravio.Framework;
    using DevExpress.Xpo;

    [AXProxyAttribute(typeof(UcetniZapis))]
    public class UcetniZapisValidace : AXDataRule<UcetniZapis>
    {
        /// <summary>
        /// True from a ZacniHromadneUctovani call until the next UkonciHromadneOdUctovani call. It
        /// is a single flag on the rule instance, so batches opened for two documents at once share
        /// it.
        /// </summary>
        private bool JeHormadneOductovani { get; set; }
        
        /// <summary>
        /// Opens a batch by raising the instance flag; the document argument does not change what
        /// this does.
        /// </summary>
        public void ZacniHromadneUctovani(Doklad doklad)
        {
            this.JeHormadneOductovani = true;
        }

        /// <summary>
        /// Closes a batch by lowering the flag. For a bank document it then runs
        /// DoplnKonecneZustatky once, the same balance update OnChanged runs after amount changes
        /// on a bank document's rows.
        /// </summary>
        public void UkonciHromadneOdUctovani(Doklad doklad)
        {
            this.JeHormadneOductovani = false;
            // Other document types get only the flag reset.
            if (doklad is BankovniDoklad bankDok)
            {
                bankDok.DoplnKonecneZustatky();
            }
        }

        /// <summary>
        /// The space is handed to the base, whose DataSpace.Session serves the
        /// VazbaStrediskoCinnost query in the validation branch.
        /// </summary>
        public UcetniZapisValidace(AXSpace dataSpace) : base(dataSpace)
        {

        }

        /// <summary>
        /// Handles every reason in one method. PropertyValueChanged runs the syncing branches,
        /// ValidationCheck with no property name runs the checks, and OnDeleting cleans up. Several
        /// branches assign properties or call TriggerPropertyChanged, and the branches for those
        /// property names below are written to pick up such changes.
        /// </summary>
        public override void OnChanged(UcetniZapis data, IAXObjectChangedEventArgs e)
        {
            // Base handling runs before any of the rules below.
            base.OnChanged(data, e);

            /// ZMĚNA NA NĚČEM
            if (e.Reason == IAXObjectChangedReasonEnum.PropertyValueChanged)
            {

                // Any property change on an attached row makes its current document revalidate,
                // before any property-specific branch runs.
                if (data.Doklad != null)
                {
                    data.Doklad.ForceObjectValidation();
                }

                // The row has just been detached: Doklad went from a document to null. The old
                // document, taken from e.OldValue, is then repaired because it no longer contains
                // this row.
                if (e.PropertyName == "Doklad" && data.Doklad == null && e.OldValue is Doklad)
                {
                    // Exchange-difference rows of the old document that point at this row through
                    // KurzovyRozdilK would be left orphaned, so they are deleted with it.
                    if (data.PolozkaSalda != null)
                    {                        
                        Doklad staryDoklad = (Doklad)e.OldValue;
                        // ToList takes a snapshot first, so the Delete calls cannot disturb the
                        // sequence being enumerated.
                        foreach (UcetniZapis uz in staryDoklad.UcetniZapisy.Where(x => x.KurzovyRozdilK == data).ToList())
                        {
                            uz.Delete();
                        }
                    }

                    // Unless the old document suppresses completion, its Zapis group is
                    // recalculated without this row, and a bank document also refreshes its end
                    // balances. The old document is revalidated in either case.
                    if (!((Doklad)e.OldValue).PotlacitDoplneniUcetnichZapisu)
                    {
                        ((Doklad)e.OldValue).PrepoctiModryUcetniZapis(data.Zapis);

                        if (e.OldValue is BankovniDoklad)
                        {
                            ((BankovniDoklad)e.OldValue).DoplnKonecneZustatky();
                        }
                    }

                    ((Doklad)e.OldValue).ForceObjectValidation();
                }

                // Gives an immediate dialog warning when the row's date falls outside the
                // Zakazka's active months. The ValidationCheck branch repeats the same test but
                // sets e.Error instead, so the warning here does not block anything.
                if (e.IsPropertyChanged("Zakazka", "Doklad") && data.Doklad != null && !data.Doklad.PotlacitDoplneniUcetnichZapisu)
                {
                    Zakazka zakazka = data.Zakazka;
                    if (zakazka != null)
                    {
                        // A DatumOd equal to DateTime.MinValue counts as no lower bound. Comparing
                        // .Date values ignores the time of day, so a row dated on the DatumOd day
                        // passes.
                        if (zakazka.AktivniOdMesice != null
                            && zakazka.AktivniOdMesice.DatumOd > DateTime.MinValue)
                        {
                            if (data.Datum.Date < zakazka.AktivniOdMesice.DatumOd.Date)
                            {
                                SupervisorCore.ShowDialogMessage(
                                    $"Zakázka {zakazka.Cislo} je aktivní až od {zakazka.AktivniOdMesice?.DatumOd.ToString("MMMM yyyy")}");
                            }
                        }
                        // The upper bound works the same way: an unset DatumDo gives no limit, and
                        // a row dated on the DatumDo day passes.
                        if (zakazka.AktivniPoMesic != null
                            && zakazka.AktivniPoMesic.DatumDo.Date > DateTime.MinValue)
                        {
                            if (zakazka.AktivniPoMesic.DatumDo.Date < data.Datum.Date)
                            {
                                SupervisorCore.ShowDialogMessage(
                                    $"Zakázka {zakazka.Cislo} je aktivní jen do {zakazka.AktivniPoMesic?.DatumDo.ToString("MMMM yyyy")}");
                            }
                        }
                    }
                }

                // All following syncing applies only to rows attached to a document that does not
                // set PotlacitDoplneniUcetnichZapisu. Rows of such documents are left as edited.
                if (data.Doklad != null && !data.Doklad.PotlacitDoplneniUcetnichZapisu)
                {                    
                    // Runs when the row has just been attached to a document.
                    if (e.PropertyName == "Doklad")
                    {
                        // Traced through, Zapis changes only from 0 to 1, when the document's
                        // UcetniZapisy is empty. With Zapis > 0 the second test can hold, but the
                        // inner test then fails.
                        if (data.Doklad.UcetniZapisy.Count == 0
                            || data.Zapis > 0 && data.Radek == 0)
                        {

                            if (data.Zapis == 0)
                            {
                                data.Zapis = 1;
                            }
                        }
                        // Raises a UcetniZapisy change on the document whenever Doklad was the
                        // changed property, whether or not Zapis was touched.
                        data.Doklad.TriggerPropertyChanged("UcetniZapisy");
                    }

                    // A Radek > 0 row of an ObecnyUcetniDoklad with no Poznamka inherits the note
                    // of the Radek 0 row of its group. It stays null when there is no such row.
                    if (e.IsPropertyChanged("Doklad") && data.Doklad is ObecnyUcetniDoklad && data.Radek > 0 && data.Poznamka == null)
                    {
                        data.Poznamka = data.Doklad?.UcetniZapisy.Where(x => x.Zapis == data.Zapis).FirstOrDefault(x => x.Radek == 0)?.Poznamka;
                    }

                    // Radek 0 is the group's head row. Changes to its date, month, currency, rate
                    // and side are pushed to every sibling with the same Zapis and Radek > 0, and
                    // most of these branches end by recalculating the group.
                    if (data.Radek == 0)
                    {
                        if (e.PropertyName == "Doklad")
                        {
                            // On attach the head row takes the document's currency and rate.
                            // Without a document currency it falls back to the national currency,
                            // loaded by Mena.OidNarodniMeny, at rate 1.
                            if (data.Doklad.Mena != null)
                            {
                                data.Mena = data.Doklad.Mena;
                                data.KurzMeny = data.Doklad.KurzMeny;
                            }
                            else
                            {
                                data.Mena = data.Session.GetObjectByKey<Mena>(Mena.OidNarodniMeny);
                                data.KurzMeny = 1;
                            }

                            // The head row also takes the document's date on attach.
                            data.Datum = data.Doklad.Datum;
                        }

                        // Date changes are not propagated for deleted rows or for
                        // UzaverkovyUcetniDoklad documents.
                        if (e.PropertyName == "Datum" && !data.IsDeleted && data.Doklad != null && !(data.Doklad is UzaverkovyUcetniDoklad))
                        {
                            // The month is looked up again only when missing or when its
                            // DatumOd..DatumDo range no longer covers the date. The lookup takes
                            // the first MěsíčníObrat month containing the date, or null if none
                            // does; a null month is then reported by validation.
                            if (data.UcetniMesic == null || (data.UcetniMesic.DatumOd.Date > data.Datum.Date
                                || data.UcetniMesic.DatumDo.Date < data.Datum.Date))
                            {
                                data.UcetniMesic = data.Session.Query<UcetniMesic>()
                                    .Where(x => x.DatumOd <= data.Datum && x.DatumDo >= data.Datum
                                        && x.Typ == TypUcetnihoMesiceEnum.MěsíčníObrat).FirstOrDefault();
                            }

                            // Siblings get the same date and month, so a whole group always posts
                            // into one period.
                            foreach (UcetniZapis uz in data.Doklad.UcetniZapisy
                                .Where(x => x.Zapis == data.Zapis && x.Radek > 0).ToList())
                            {
                                uz.Datum = data.Datum;
                                uz.UcetniMesic = data.UcetniMesic;
                            }

                            // For a foreign currency, raising a Mena change sends control into the
                            // Mena branch below, which fetches the rate for the new date and
                            // pushes it to the siblings.
                            if (data.Mena != null && data.Mena.Oid != Mena.OidNarodniMeny)
                            {
                                data.TriggerPropertyChanged("Mena");
                            }

                            data.Doklad.PrepoctiModryUcetniZapis(data.Zapis);
                        }

                        // A month chosen by hand is copied to the siblings without checking it
                        // against the date. The date-range check lives only in the validation
                        // branch.
                        if (e.PropertyName == "UcetniMesic" && !data.IsDeleted)
                        {
                            foreach (UcetniZapis uz in data.Doklad.UcetniZapisy
                                .Where(x => x.Zapis == data.Zapis && x.Radek > 0).ToList())
                            {
                                uz.UcetniMesic = data.UcetniMesic;
                            }
                        }

                        // Picking an MD account fixes the head row's side to MD and makes it the
                        // posting account Ucet. A null UcetMD leaves both untouched.
                        if (e.PropertyName == "UcetMD" && !data.IsDeleted && data.UcetMD != null)
                        {
                            data.Strana = StranaObratuUctuEnum.MD;
                            data.Ucet = data.UcetMD;
                            data.Doklad.PrepoctiModryUcetniZapis(data.Zapis);
                        }

                        // The Dal account is handled the same way, with the side set to Dal.
                        if (e.PropertyName == "UcetDal" && !data.IsDeleted && data.UcetDal != null)
                        {
                            data.Strana = StranaObratuUctuEnum.Dal;
                            data.Ucet = data.UcetDal;
                            data.Doklad.PrepoctiModryUcetniZapis(data.Zapis);
                        }

                        // Flipping the head side flips every sibling, but only on
                        // ObecnyUcetniDoklad and BankovniDoklad documents.
                        if (e.PropertyName == "Strana")
                        {
                            if (data.Doklad is ObecnyUcetniDoklad || data.Doklad is BankovniDoklad)
                            {
                                // Siblings take the opposite side: if the head is MD they become
                                // Dal; if the head is Dal, or any other value, they become MD.
                                StranaObratuUctuEnum stranaObratu = StranaObratuUctuEnum.MD;
                                if (data.Strana == StranaObratuUctuEnum.MD)
                                {
                                    stranaObratu = StranaObratuUctuEnum.Dal;
                                }
                                // Re-raising PolozkaSalda makes the PolozkaSalda branches below
                                // reclassify the saldo movement for the new side.
                                data.TriggerPropertyChanged("PolozkaSalda");

                                // The group is recalculated only if at least one sibling was
                                // changed; a lone head row skips it.
                                bool zmeneno = false;

                                foreach (UcetniZapis uz in data.Doklad.UcetniZapisy
                                    .Where(x => x.Zapis == data.Zapis && x.Radek > 0).ToList())
                                {
                                    zmeneno = true;
                                    uz.Strana = stranaObratu;
                                }

                                if (zmeneno)
                                {
                                    data.Doklad.PrepoctiModryUcetniZapis(data.Zapis);
                                }
                            }
                        }

                        // A currency or rate change on the head row is copied to the siblings and
                        // then recalculated.
                        if ((e.PropertyName == "Mena" || e.PropertyName == "KurzMeny"))
                        {
                            // For a new foreign currency on a general or bank document, the rate
                            // comes from BLKurzy.DejKurz for the row's date.
                            if (e.PropertyName == "Mena")
                            {
                                if (data.Doklad is ObecnyUcetniDoklad || data.Doklad is BankovniDoklad)
                                {
                                    if (data.Mena != null)
                                    {
                                        if (data.Mena.Oid != Mena.OidNarodniMeny)
                                        {
                                            float kurz = BLKurzy.DejKurz(data.Mena, data.Datum);
                                            // A non-positive result counts as "no rate found" and
                                            // keeps the current KurzMeny instead of writing 0.
                                            if (kurz > 0)
                                            {
                                                data.KurzMeny = kurz;
                                            }
                                        }
                                    }
                                }
                            }

                            foreach (UcetniZapis uz in data.Doklad.UcetniZapisy
                                .Where(x => x.Zapis == data.Zapis && x.Radek > 0).ToList())
                            {
                                uz.Mena = data.Mena;
                                uz.KurzMeny = data.KurzMeny;
                            }

                            data.Doklad.PrepoctiModryUcetniZapis(data.Zapis);
                        }

                        // Keeps the head row's saldo movement in line with its PolozkaSalda.
                        if (e.PropertyName == "PolozkaSalda")
                        {
                            // With no item, or a JeJineSaldo item, no movement is kept. It is
                            // deleted only if VlastniPohybSalda shows this row created it, so a
                            // movement shared from elsewhere survives.
                            if (data.PolozkaSalda == null || data.PolozkaSalda.JeJineSaldo)
                            {
                                if (data.PohybSalda != null && data.VlastniPohybSalda)
                                {
                                    data.PohybSalda.Delete();
                                    data.PohybSalda = null;
                                }
                            }
                            else
                            {
                                // A missing movement is created in the row's session and marked as
                                // owned, so later deletes may remove it.
                                if (data.PohybSalda == null)
                                {
                                    var ps = new PohybSaldokonta(data.Session);
                                    ps.PolozkaSalda = data.PolozkaSalda;
                                    data.PohybSalda = ps;
                                    data.VlastniPohybSalda = true;
                                }

                                // Receivable-type items (a Prijatá_záloha, or any JePohledavka
                                // item other than a Poskytnuta_záloha) treat a Dal row as payment
                                // by the other party (Uhrazeno, Oni) and an MD row as delivery by
                                // us (Dodáno, My).
                                if (data.PolozkaSalda.Druh == DruhPolozkySaldaEnum.Prijatá_záloha ||
                                    ((data.PolozkaSalda.JePohledavka) && data.PolozkaSalda.Druh != DruhPolozkySaldaEnum.Poskytnuta_záloha))
                                {
                                    // An item of neither type keeps the movement's existing Druh
                                    // and Strana.
                                    if (data.Strana == StranaObratuUctuEnum.Dal)
                                    {
                                        data.PohybSalda.Druh = DruhPohybuSaldaOperativniEnum.Uhrazeno;
                                        data.PohybSalda.Strana = StranaPohybuSaldokonta.Oni;
                                    }
                                    else
                                    {
                                        data.PohybSalda.Druh = DruhPohybuSaldaOperativniEnum.Dodáno;
                                        data.PohybSalda.Strana = StranaPohybuSaldokonta.My;
                                    }
                                }
                                else if (data.PolozkaSalda.Druh == DruhPolozkySaldaEnum.Poskytnuta_záloha ||
                                    ((data.PolozkaSalda.JeZavazek) && data.PolozkaSalda.Druh != DruhPolozkySaldaEnum.Prijatá_záloha))
                                {
                                    // Liability-type items mirror this: an MD row is our payment
                                    // (Uhrazeno, My) and a Dal row is their delivery (Dodáno,
                                    // Oni).
                                    if (data.Strana == StranaObratuUctuEnum.MD)
                                    {
                                        data.PohybSalda.Druh = DruhPohybuSaldaOperativniEnum.Uhrazeno;
                                        data.PohybSalda.Strana = StranaPohybuSaldokonta.My;
                                    }
                                    else
                                    {
                                        data.PohybSalda.Druh = DruhPohybuSaldaOperativniEnum.Dodáno;
                                        data.PohybSalda.Strana = StranaPohybuSaldokonta.Oni;
                                    }
                                }

                                data.PohybSalda.PolozkaSalda = data.PolozkaSalda;                                

                                // The movement carries both rates. The document currency and rate
                                // come from the row, and KurzMeny comes from the item, so
                                // settlements in another currency can be compared.
                                data.PohybSalda.MenaDokladu = data.Mena;
                                data.PohybSalda.KurzDokladu = data.KurzMeny;

                                data.PohybSalda.KurzMeny = data.PolozkaSalda.KurzMeny;


                                data.PohybSalda.Datum = data.Datum;
                                // Objekt links the movement back to its document by the document's
                                // GUID.
                                data.PohybSalda.Objekt = data.Doklad.GUID;

                            }
                        }

                        // The saldo amount follows Castka only while the item and the row share
                        // one currency. Otherwise the two amounts stay separate.
                        if (e.PropertyName == "Castka")
                        {
                            if (data.PohybSalda != null && data.PolozkaSalda != null && data.PolozkaSalda.Mena == data.Mena)
                            {
                                data.PohybSalda_castka = data.Castka;
                            }
                        }
                    }
                    else
                    {
                        // Non-head rows: on attach they copy date, month, currency and rate from
                        // the group's head row and take its opposite side. With no head row yet,
                        // nothing is copied.
                        if (e.PropertyName == "Doklad")
                        {
                            UcetniZapis uz = data.Doklad.UcetniZapisy.Where(x => x.Zapis == data.Zapis && x.Radek == 0).FirstOrDefault();
                            if (uz != null)
                            {
                                // pokud je master zapis MD, pak tento je Dal
                                if (uz.Strana == StranaObratuUctuEnum.MD)
                                {
                                    data.Strana = StranaObratuUctuEnum.Dal;
                                }
                                else if (uz.Strana == StranaObratuUctuEnum.Dal)
                                {
                                    data.Strana = StranaObratuUctuEnum.MD;
                                }
                                data.Mena = uz.Mena;
                                data.KurzMeny = uz.KurzMeny;
                                data.UcetniMesic = uz.UcetniMesic;
                                data.Datum = uz.Datum;
                            }
                        }

                        // Unlike the head row, a non-head row does not change its side here. With
                        // no null check, clearing UcetMD also clears Ucet.
                        if (e.PropertyName == "UcetMD" && !data.IsDeleted)
                        {
                            data.Ucet = data.UcetMD;
                        }

                        // The Dal account is handled the same way.
                        if (e.PropertyName == "UcetDal" && !data.IsDeleted)
                        {
                            data.Ucet = data.UcetDal;
                        }

                        // Here the movement's own Castka is set, in addition to the
                        // PohybSalda_castka update that runs for all rows further down.
                        if (e.PropertyName == "Castka")
                        {
                            if (data.PohybSalda != null && data.PolozkaSalda != null && data.PolozkaSalda.Mena == data.Mena)
                            {
                                data.PohybSalda.Castka = data.Castka;
                            }
                        }
                        // Recomputes the national-currency amount whenever amount, saldo amount,
                        // rate or currency changes on a live row.
                        if (e.PropertyName == "Castka" || e.PropertyName == "PohybSalda_castka" || e.PropertyName == "KurzMeny" || e.PropertyName == "Mena")
                        {
                            if (!data.IsDeleted)
                            {
                                // kurzove rozdily
                                if (data.PolozkaSalda != null
                                    && data.PohybSalda != null && data.PohybSalda.DruhUcetni == DruhPohybuSaldaUcetniEnum.Vyrovnani
                                    && !(data.Mena.Oid == Mena.OidNarodniMeny && data.PolozkaSalda.Mena?.Oid == Mena.OidNarodniMeny))
                                {
                                    BLUcetnictvi.RozepisUhraduSalda(data);
                                }
                                else if (e.PropertyName == "Castka" || e.PropertyName == "KurzMeny")
                                {
                                    // Rows that are themselves exchange differences
                                    // (KurzovyRozdilK set) keep their CastkaKC. Other rows convert
                                    // Castka by KurzMeny and round to 2 places.
                                    if (data.KurzovyRozdilK == null)
                                    {
                                        // With NeprimaKotace the rate is divided, otherwise
                                        // multiplied. For example, Castka 100 at KurzMeny 25 gives
                                        // 4.00 in the first case and 2500.00 in the second.
                                        if (SupervisorKlasikCore.Nastaveni.NeprimaKotace)
                                        {
                                            data.CastkaKC = ((decimal)Convert.ToDouble((double)data.Castka / (double)data.KurzMeny).Round(2));
                                        }
                                        else
                                        {
                                            data.CastkaKC = ((decimal)Convert.ToDouble((double)data.Castka * (double)data.KurzMeny).Round(2));
                                        }
                                    }
                                }
                                
                                // An advance paid (Poskytnuta_záloha on MD) or received
                                // (Prijatá_záloha on Dal) in the row's own currency takes the
                                // row's rate onto the item, which is then saved. The advance thus
                                // records the rate of its payment.
                                if (data.PolozkaSalda != null && ((data.PolozkaSalda.Druh == DruhPolozkySaldaEnum.Poskytnuta_záloha && data.Strana == StranaObratuUctuEnum.MD) || (data.PolozkaSalda.Druh == DruhPolozkySaldaEnum.Prijatá_záloha && data.Strana == StranaObratuUctuEnum.Dal)))
                                {
                                    if (data.PolozkaSalda.Mena != null && data.PolozkaSalda.Mena.Oid == data.Mena.Oid)
                                    {
                                        data.PolozkaSalda.KurzMeny = data.KurzMeny;
                                        data.PolozkaSalda.ForceObjectSaving();
                                    }
                                }
                            }
                        }                
                        // Any amount change recalculates the group, and on a bank document it also
                        // refreshes the end balances.
                        if (e.PropertyName == "Castka" || e.PropertyName == "CastkaKC")
                        {
                            if (!data.IsDeleted)
                            {
                                data.Doklad.PrepoctiModryUcetniZapis(data.Zapis);

                                if (data.Doklad is BankovniDoklad bankovni)
                                {
                                    bankovni.DoplnKonecneZustatky();
                                }
                            }
                        }
                        // VAT rows of an ObecnyUcetniDoklad with DPHpocitat set are derived from
                        // their tax base.
                        if (e.PropertyName == "SkupinaDPH" || e.PropertyName == "ZakladDane" || e.PropertyName == "Castka")
                        {
                            ObecnyUcetniDoklad ucetniDoklad = data.Doklad as ObecnyUcetniDoklad;
                            if (ucetniDoklad != null)
                            {
                                if (ucetniDoklad.DPHpocitat && !data.IsDeleted)
                                {
                                    if (e.PropertyName == "SkupinaDPH" || e.PropertyName == "ZakladDane")
                                    {
                                        // Castka becomes ZakladDane times Sazba/100, rounded to 2
                                        // places; for example, base 1000 at Sazba 21 gives 210.00.
                                        // A zero base or a missing group keeps the current Castka.
                                        if (data.ZakladDane != 0 && data.SkupinaDPH != null)
                                        {
                                            data.Castka = (data.ZakladDane * (Convert.ToDecimal(data.SkupinaDPH.Sazba) / 100)).Round(2);
                                        }
                                        // The account is filled from the VAT group only when still
                                        // empty: UcetPovinnost for Dal rows, UcetOdpocet
                                        // otherwise.
                                        if (e.PropertyName == "SkupinaDPH" && data.Ucet == null && data.SkupinaDPH != null)
                                        {
                                            if (data.Strana == StranaObratuUctuEnum.Dal)
                                            {
                                                data.Ucet = data.SkupinaDPH.UcetPovinnost;
                                            }
                                            else
                                            {
                                                data.Ucet = data.SkupinaDPH.UcetOdpocet;
                                            }
                                        }
                                    }
                                    
                                    // Any of the three changes, including Castka itself,
                                    // recalculates the whole document.
                                    data.Doklad.PrepoctiDoklad();
                                }
                            }
                        }        
                    }
                    
                    // Runs for head and non-head rows alike. For a head row it comes after the
                    // head-row PolozkaSalda branch above, so the movement already exists and is
                    // only reclassified and refilled here.
                    if (e.PropertyName == "PolozkaSalda")
                    {
                        if (data.PolozkaSalda == null || data.PolozkaSalda.JeJineSaldo)
                        {
                            // A non-head row that loses its item also loses the
                            // exchange-difference rows pointing at it, since they refer to that
                            // item's settlement.
                            if (data.Radek != 0)
                            {
                                foreach (UcetniZapis master in data.Doklad.UcetniZapisy.Where(x => x.KurzovyRozdilK == data).ToList())
                                {
                                    master.Delete();
                                }
                            }
                            if (data.PohybSalda != null && data.VlastniPohybSalda)
                            {
                                data.PohybSalda.Delete();
                                data.PohybSalda = null;
                            }

                            // For a non-head row on a JeJineSaldo item, the account comes from the
                            // item. An empty Castka is filled with the item's open balance on the
                            // opposite side; for example, on a Dal row with ZuctovanoMD 500 and
                            // ZuctovanoDal 200 it gets 300.
                            if (data.Radek != 0 && data.PolozkaSalda != null && data.PolozkaSalda.JeJineSaldo)
                            {
                                if (data.PolozkaSalda.Ucet != null)
                                {
                                    data.Ucet = data.PolozkaSalda.Ucet;
                                }
                                if (data.Castka == 0)
                                {
                                    if (data.Strana == StranaObratuUctuEnum.Dal)
                                    {
                                        data.Castka = data.PolozkaSalda.ZuctovanoMD - data.PolozkaSalda.ZuctovanoDal;
                                    }
                                    else
                                    {
                                        data.Castka = data.PolozkaSalda.ZuctovanoDal - data.PolozkaSalda.ZuctovanoMD;
                                    }
                                }
                            }
                        }
                        else
                        {
                            // As in the head-row branch, a missing movement is created and marked
                            // as owned.
                            if (data.PohybSalda == null)
                            {
                                var ps = new PohybSaldokonta(data.Session);
                                ps.PolozkaSalda = data.PolozkaSalda;
                                data.PohybSalda = ps;
                                data.VlastniPohybSalda = true;
                            }

                            // Same receivable and liability classification as above, so both row
                            // kinds treat a given side the same way.
                            if (data.PolozkaSalda.Druh == DruhPolozkySaldaEnum.Prijatá_záloha ||
                                ((data.PolozkaSalda.JePohledavka) && data.PolozkaSalda.Druh != DruhPolozkySaldaEnum.Poskytnuta_záloha))
                            {
                                if (data.Strana == StranaObratuUctuEnum.Dal)
                                {
                                    data.PohybSalda.Druh = DruhPohybuSaldaOperativniEnum.Uhrazeno;
                                    data.PohybSalda.Strana = StranaPohybuSaldokonta.Oni;
                                }
                                else
                                {
                                    data.PohybSalda.Druh = DruhPohybuSaldaOperativniEnum.Dodáno;
                                    data.PohybSalda.Strana = StranaPohybuSaldokonta.My;
                                }
                            }
                            else if (data.PolozkaSalda.Druh == DruhPolozkySaldaEnum.Poskytnuta_záloha ||
                                ((data.PolozkaSalda.JeZavazek) && data.PolozkaSalda.Druh != DruhPolozkySaldaEnum.Prijatá_záloha))
                            {
                                if (data.Strana == StranaObratuUctuEnum.MD)
                                {
                                    data.PohybSalda.Druh = DruhPohybuSaldaOperativniEnum.Uhrazeno;
                                    data.PohybSalda.Strana = StranaPohybuSaldokonta.My;
                                }
                                else
                                {
                                    data.PohybSalda.Druh = DruhPohybuSaldaOperativniEnum.Dodáno;
                                    data.PohybSalda.Strana = StranaPohybuSaldokonta.Oni;
                                }
                            }

                            data.PohybSalda.PolozkaSalda = data.PolozkaSalda;

                            data.PohybSalda.MenaDokladu = data.Mena;
                            data.PohybSalda.KurzDokladu = data.KurzMeny;

                            data.PohybSalda.KurzMeny = data.PolozkaSalda.KurzMeny;

                            data.PohybSalda.Datum = data.Datum;
                            data.PohybSalda.Objekt = data.Doklad.GUID;

                            // Pre-fills the amount from the item's remaining balance and then
                            // pulls account and subject from the item.
                            if (data.PolozkaSalda != null)
                            {
                                decimal castka = 0;
                                // On Dal rows for the receivable kinds listed, the remaining
                                // amount is CastkaPredpis minus CastkaUhrazeno. In the same
                                // currency it overwrites Castka even when Castka is already set.
                                if (data.Radek != 0 && data.Strana == StranaObratuUctuEnum.Dal)
                                {
                                    if (data.PolozkaSalda.Druh == DruhPolozkySaldaEnum.Pohledávka_z_fakturace
                                        || data.PolozkaSalda.Druh == DruhPolozkySaldaEnum.Pohledávka_z_prodejek
                                        || data.PolozkaSalda.Druh == DruhPolozkySaldaEnum.Jiná_pohledávka
                                        || data.PolozkaSalda.Druh == DruhPolozkySaldaEnum.Prijatá_záloha
                                        || data.PolozkaSalda.Druh == DruhPolozkySaldaEnum.Pohledávka_z_mezd)
                                    {
                                        castka = data.PolozkaSalda.CastkaPredpis - data.PolozkaSalda.CastkaUhrazeno;

                                        if (data.Mena == data.PolozkaSalda.Mena)
                                        {
                                            data.Castka = castka;
                                        }
                                        else if (data.Mena.JeNarodniMena)
                                        {
                                            data.Castka = ((castka * Convert.ToDecimal(data.PolozkaSalda.KurzMeny)).Round(2));
                                            data.PohybSalda_castka = castka;
                                        }
                                    }
                                    else
                                    {
                                        // Other items on the Dal side use CastkaPredpis minus
                                        // CastkaDodano and fill only when the currencies match.
                                        castka = data.PolozkaSalda.CastkaPredpis - data.PolozkaSalda.CastkaDodano;

                                        if (data.Mena == data.PolozkaSalda.Mena)
                                        {
                                            data.Castka = castka;
                                        }
                                    }
                                }
                                // MD rows for the liability kinds listed mirror the Dal logic, but
                                // fill a same-currency Castka only while it is still 0, so an
                                // amount typed by the user is kept.
                                if (data.Radek != 0 && data.Strana == StranaObratuUctuEnum.MD)
                                {
                                    if (data.PolozkaSalda.Druh == DruhPolozkySaldaEnum.Závazek_z_fakturace
                                        || data.PolozkaSalda.Druh == DruhPolozkySaldaEnum.Jiný_závazek
                                        || data.PolozkaSalda.Druh == DruhPolozkySaldaEnum.Poskytnuta_záloha
                                        || data.PolozkaSalda.Druh == DruhPolozkySaldaEnum.Závazek_z_mezd)
                                    {
                                        castka = data.PolozkaSalda.CastkaPredpis - data.PolozkaSalda.CastkaUhrazeno;

                                        if (data.Mena == data.PolozkaSalda.Mena && data.Castka == 0)
                                        {
                                            data.Castka = castka;
                                        }
                                        else if (data.Mena != data.PolozkaSalda.Mena && data.Mena.JeNarodniMena)
                                        {
                                            data.Castka = ((castka * Convert.ToDecimal(data.PolozkaSalda.KurzMeny)).Round(2));
                                            data.PohybSalda_castka = castka;
                                        }
                                    }
                                    else
                                    {
                                        castka = data.PolozkaSalda.CastkaPredpis - data.PolozkaSalda.CastkaDodano;

                                        if (data.Mena == data.PolozkaSalda.Mena && data.Castka == 0)
                                        {
                                            data.Castka = castka;
                                        }
                                    }
                                }

                                // The item's account replaces the row's account. The subject is
                                // taken only when the row has none.
                                if (data.PolozkaSalda.Ucet != null)
                                {
                                    data.Ucet = data.PolozkaSalda.Ucet;
                                }
                                if (data.PolozkaSalda.Subjekt != null && data.Subjekt == null)
                                {
                                    data.Subjekt = data.PolozkaSalda.Subjekt;
                                }

                                // Raising Castka runs the Castka branches for this row even when
                                // the value did not change, so the saldo amount and group totals
                                // follow the new item.
                                data.TriggerPropertyChanged("Castka");
                            }
                        }
                    }

                    // While item and row share a currency, the saldo amount mirrors Castka for
                    // both row kinds.
                    if (e.PropertyName == "Castka")
                    {
                        if (data.PohybSalda != null && data.PolozkaSalda != null && data.PolozkaSalda.Mena == data.Mena)
                        {
                            data.PohybSalda_castka = data.Castka;
                        }
                    }

                    // Only an owned movement follows the row's date; one shared from elsewhere
                    // keeps its own.
                    if (e.PropertyName == "Datum")
                    {
                        if (data.PohybSalda != null && data.VlastniPohybSalda)
                        {
                            data.PohybSalda.Datum = data.Datum;
                        }
                    }
                }
            }

            // Checks run only for the whole-object ValidationCheck (no property name) on a live
            // row. e.Error is assigned, not appended, up to the Cinnost checks, so a later failing
            // check here replaces the Zakazka message.
            if (e.Reason == IAXObjectChangedReasonEnum.ValidationCheck && e.PropertyName == null && !data.IsDeleted)
            {
                Zakazka zakazka = data.Zakazka;
                if (zakazka != null && data.Doklad != null && !data.Doklad.PotlacitDoplneniUcetnichZapisu)
                {
                    // Same active-month tests as the dialog warning above, but they set e.Error.
                    if (zakazka.AktivniOdMesice != null)
                    {
                        if (zakazka.AktivniOdMesice.DatumOd.Date > DateTime.MinValue)
                        {
                            if (data.Datum.Date < zakazka.AktivniOdMesice.DatumOd.Date)
                            {
                                e.Error = $"Zakázka {zakazka.Cislo} je aktivní až od {zakazka.AktivniOdMesice?.DatumOd.ToString("MMMM yyyy")}";
                            }
                        }
                    }
                    if (zakazka.AktivniPoMesic != null)
                    {
                        if (zakazka.AktivniPoMesic.DatumDo.Date > DateTime.MinValue)
                        {
                            if (zakazka.AktivniPoMesic.DatumDo.Date < data.Datum.Date)
                            {
                                e.Error = $"Zakázka {zakazka.Cislo} je aktivní jen do {zakazka.AktivniPoMesic?.DatumDo.ToString("MMMM yyyy")}";
                            }
                        }
                    }
                }                
                // An else-if chain, so only the first failing check reports. The order is: side,
                // month present, month open, account, saldo item required or forbidden, then
                // Stredisko.
                if (data.Strana != StranaObratuUctuEnum.MD && data.Strana != StranaObratuUctuEnum.Dal)
                {
                    e.Error = "Nezadána strana účtu";
                }
                else if (data.UcetniMesic == null)
                {
                    e.Error = "Nezadán účetní měsíc";
                }
                else if (data.UcetniMesic.Uzavren)
                {
                    e.Error = string.Format("Účetní měsíc {0} již uzavřen", data.UcetniMesic);
                }
                else if (data.Ucet == null)
                {
                    e.Error = "Nezadán účet";
                }
                else if (data.Ucet.JeSaldokontni && data.PolozkaSalda == null && !(data.Doklad is UzaverkovyUcetniDoklad) && !data.PovolitImportBezPolozkySalda)
                {
                    e.Error = string.Format("Nezadána saldokontní položka k účtu {0}", data.Ucet);
                }
                else if (!data.Ucet.JeSaldokontni && data.PolozkaSalda != null)
                {
                    e.Error = string.Format("Saldokontní položka u nesaldokontního účtu {0}", data.Ucet);
                }
                else if (data.Ucet.JeVysledkovy && SupervisorKlasikCore.Nastaveni.PovinneStredisko && data.Stredisko == null && !(data.Doklad is UzaverkovyUcetniDoklad))
                {
                    e.Error = string.Format("Nezadáno středisko k účtu {0}", data.Ucet);
                }
                else if (data.Radek == 0 && data.Doklad != null && data.Doklad.UcetniZapisy.Where(x => x.Zapis == data.Zapis && x.Radek > 0).Count() == 0)
                {
                    if (data.Doklad is BankovniDoklad)
                    {
                        data.Delete();
                    }
                    else
                    {
                        e.Error = "Chybí protiúčty";
                    }
                }

                // Checks Cinnost on result accounts. These messages are appended on a new line, so
                // several can be reported together with the one above.
                if ((data.Ucet?.JeVysledkovy ?? false))
                {
                    if (SupervisorKlasikCore.Nastaveni.PovinnaCinnost && !(data.Doklad is UzaverkovyUcetniDoklad))
                    {
                        if (data.Cinnost == null)
                        {
                            e.Error = e.Error + (e.Error != null ? Environment.NewLine : "") + string.Format("Nezadána činnost k účtu {0}", data.Ucet);
                        }
                        else if (data.Stredisko != null)
                        {
                            // The Stredisko and Cinnost pair must exist as a VazbaStrediskoCinnost
                            // in the rule's own session, matched by Oid.
                            var vazba = base.DataSpace.Session.Query<VazbaStrediskoCinnost>().Where(x => x.Stredisko.Oid == data.Stredisko.Oid && x.Cinnost.Oid == data.Cinnost.Oid).FirstOrDefault();
                            if (vazba == null)
                            {
                                e.Error = e.Error + (e.Error != null ? Environment.NewLine : "") + string.Format(
                                    "Nepřípustná vazba středisko={0} činnost={1}", data.Stredisko.Kod, data.Cinnost.Kod);
                            }
                            else
                            {
                                // A pair with both CisloZakazkyOd and CisloZakazkyDo set limits
                                // which Zakazka numbers may be used. With either one unset, any
                                // Zakazka passes.
                                if (vazba.CisloZakazkyOd != null && vazba.CisloZakazkyDo != null)
                                {
                                    // kontrola zakázek
                                    var cisloOd = vazba.CisloZakazkyOd.GetValueOrDefault();
                                    var cisloDo = vazba.CisloZakazkyDo.GetValueOrDefault();
                                    // A missing Zakazka and a Zakazka numbered 0 are treated
                                    // alike, as missing.
                                    var cisloZ = data.Zakazka?.Cislo ?? 0;
                                    if (cisloZ == 0)
                                    {
                                        e.Error = e.Error + (e.Error != null ? Environment.NewLine : "") + string.Format(
                                            "Chybí zakázka pro středisko={0} činnost={1}", data.Stredisko.Kod, data.Cinnost.Kod
                                        );
                                    }
                                    else
                                    {
                                        // The range is inclusive: with limits 100 and 199, Zakazka
                                        // 150 or 199 passes and 200 fails.
                                        if (cisloOd > cisloZ || cisloDo < cisloZ)
                                        {
                                            e.Error = e.Error + (e.Error != null ? Environment.NewLine : "") + string.Format(
                                            "Nepřípustná zakázka pro středisko={0} činnost={1}", data.Stredisko.Kod, data.Cinnost.Kod
                                        );
                                        }
                                    }                    
                                }        
                            }
                        }
                    }
                    

                }

            }

            // SMAZANI ZAZNAMU
            if (e.Reason == IAXObjectChangedReasonEnum.OnDeleting)
            {
                // Only a movement this row created is deleted with it; a linked movement it does
                // not own is kept.
                if (data.PohybSalda != null && data.VlastniPohybSalda)
                {
                    data.PohybSalda.Delete();
                }
            }
        }

        /// <summary>
        /// Builds a new collection on every read. It holds each property name that OnChanged tests
        /// in its change branches, plus PohybSalda.
        /// </summary>
        public override System.Collections.ObjectModel.Collection<string> PropertiesToValidate => new System.Collections.ObjectModel.Collection<string>(
            new string[] { "Doklad", "Datum", "UcetniMesic", "Castka", "CastkaKC", "UcetMD", "UcetDal", "Mena", "KurzMeny", "PohybSalda", "PolozkaSalda", "PohybSalda_castka", "Strana", "SkupinaDPH", "ZakladDane", "Zakazka" });

        /// <summary>
        /// Returns false whatever document and movement are passed.
        /// </summary>
        public bool jePohybSaldaVRadcich(Doklad doklad, PohybSaldokonta pohyb)
        {
            return false;
        }
    }
}
