/*
 * Keeps a bank transaction line consistent with the ledger (saldo) item it pays, as a data rule
 * that reacts to change notifications on DetailBankovniTransakce. OnChanged branches on the change
 * reason. When an existing line is loaded, it restores the linked item from the stored movement.
 * On property changes it numbers new lines, applies a payment type, looks up ledger items by
 * variable symbol, and builds or removes the PohybSaldokonta movement. When the line is deleted,
 * it removes that movement. Several branches set properties the rule itself handles, such as
 * PolozkaSalda and Castka, and PropertiesToValidate names the properties it covers.
 */
using Torravio.Framework;
using DevExpress.Xpo;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;

namespace Alvilia.Aplikace
{
    [AXProxy(typeof(DetailBankovniTransakce))]
    public class DetailBankovniTransakceValidace : AXDataRule<DetailBankovniTransakce>
    {
        public DetailBankovniTransakceValidace(AXSpace dataSpace) : base(dataSpace)
        {
        }

        /// <summary>
        /// Runs for each change notification. The Reason selects a block, and the NewProperty
        /// blocks then select by PropertyName, so at most one property block applies per call.
        /// </summary>
        public override void OnChanged(DetailBankovniTransakce data, IAXObjectChangedEventArgs e)
        {
            base.OnChanged(data, e);

            //je nová/uložená?
            if (e.Reason == IAXObjectChangedReasonEnum.New && !data.IsNew)
            {
                // On a loaded line (reason New but not IsNew), the item is copied back from the
                // existing movement with validations suspended around the assignment. Lines
                // without a movement keep PolozkaSalda as it is.
                if (data.PohybSaldokonta != null)
                {
                    SuspendValidations();
                    data.PolozkaSalda = data.PohybSaldokonta.PolozkaSalda;
                    ResumeValidations();
                }
            }
            //hodnocení vlastností
            if (e.Reason == IAXObjectChangedReasonEnum.NewProperty)
            {
                // Every property block except Castka needs the parent transaction. With Transakce
                // null they are skipped, while a Castka change is still handled further down.
                if (data.Transakce != null)
                {
                    //nový -> Pořadí transakce
                    if (e.PropertyName == nameof(DetailBankovniTransakce.Transakce) && data.IsNew && !data.IsDeleted && data.Transakce != null)
                    {
                        int radek = 0;

                        if (data.Transakce.Radky.Count > 0)
                        {
                            radek = data.Transakce.Radky.Max(x => x.CisloRadku);
                        }

                        data.CisloRadku = radek + 1;
                    }

                    //Nové DP
                    if (e.PropertyName == nameof(DetailBankovniTransakce.DP) && !data.IsDeleted && data.DP != null)
                    {
                        // A payment type is accepted only if its Strana matches the transaction's.
                        // Otherwise e.Error is set and nothing is copied from the type.
                        if (data.Transakce.Strana != data.DP.Strana)
                        {
                            e.Error = string.Format("DP {0} je nepřípusný pro {1}", data.DP.Nazev, data.Transakce.Strana.ToString());
                        }
                        else
                        {
                            // On a match the type supplies the text and the payment flag. The
                            // account is overwritten only when the type has one, so an account
                            // already on the line survives a type without an account.
                            data.Text = data.DP.Nazev;
                            data.JeUhradaSalda = data.DP.JeUhradaSalda;

                            if (data.DP.Ucet != null)
                            {
                                data.Ucet = data.DP.Ucet;
                            }
                        }
                    }

                    //Nová je Úhrada
                    if (e.PropertyName == nameof(DetailBankovniTransakce.JeUhradaSalda))
                    {
                        // Turning the payment flag off deletes the movement and clears the item;
                        // turning it on changes nothing here.
                        if (!data.JeUhradaSalda)
                        {
                            if (data.PohybSaldokonta != null)
                            {
                                data.PohybSaldokonta.Delete();
                                data.PohybSaldokonta = null;
                            }

                            data.PolozkaSalda = null;
                        }
                    }

                    //Nová Variabilní symbol
                    if (e.PropertyName == nameof(DetailBankovniTransakce.VariabilniSymbol) && !data.IsDeleted && !string.IsNullOrWhiteSpace(data.VariabilniSymbol))
                    {
                        // A non-blank variable symbol marks the line as a payment, then searches
                        // the line's session for ledger items with that symbol and a positive open
                        // amount for the transaction's side.
                        data.JeUhradaSalda = true;
                        List<PolozkaSaldokonta> polozkySaldas = null;

                        //naplň PolozkaSalda podle VariabilnihoSymbolu
                        if (data.Transakce.Strana == StranaBankovniTransakceEnum.Příjem)
                        {
                            polozkySaldas = new XPQuery<PolozkaSaldokonta>(data.Session)
                                .Where(x => x.MajiZaplatit > 0 && x.VariabilniSymbol == data.VariabilniSymbol)
                                .ToList();

                            // A single hit is taken directly. With several hits, the first whose
                            // MajiZaplatit equals Castka wins: hits of 500 and 800 with Castka 800
                            // pick the 800 item. With no hit, or no equal amount, PolozkaSalda
                            // keeps its previous value.
                            if (polozkySaldas.Count == 1)
                            {
                                data.PolozkaSalda = polozkySaldas.FirstOrDefault();
                            }
                            else if (polozkySaldas.Count > 1)
                            {
                                // pokud je variabilní symbol vyplněn, ale více položek salda - najdeme podle castky
                                foreach (var item in polozkySaldas)
                                {
                                    if (item.MajiZaplatit == data.Castka)
                                    {
                                        data.PolozkaSalda = item;
                                        break;
                                    }
                                }
                            }
                        }

                        // Same lookup for expense transactions, filtering and matching on
                        // MameZaplatit instead of MajiZaplatit.
                        if (data.Transakce.Strana == StranaBankovniTransakceEnum.Výdej)
                        {
                            polozkySaldas = new XPQuery<PolozkaSaldokonta>(data.Session)
                                .Where(x => x.MameZaplatit > 0 && x.VariabilniSymbol == data.VariabilniSymbol)
                                .ToList();

                            if (polozkySaldas.Count == 1)
                            {
                                data.PolozkaSalda = polozkySaldas.FirstOrDefault();
                            }
                            else if (polozkySaldas.Count > 1)
                            {
                                // pokud je variabilní symbol vyplněn, ale více položek salda - najdeme podle castky
                                foreach (var item in polozkySaldas)
                                {
                                    if (item.MameZaplatit == data.Castka)
                                    {
                                        data.PolozkaSalda = item;
                                        break;
                                    }
                                }
                            }
                        }
                    }

                    //Nová PolozkaSalda
                    if (e.PropertyName == nameof(DetailBankovniTransakce.PolozkaSalda))
                    {
                        // A cleared item removes the movement. A set item reuses the existing
                        // movement or creates one in the line's session, then points it at the
                        // item.
                        if (data.PolozkaSalda == null)
                        {
                            //odstraníme vše 
                            if (data.PohybSaldokonta != null)
                            {
                                // The movement is deleted and its reference is cleared on the line.
                                data.PohybSaldokonta.Delete();
                                data.PohybSaldokonta = null;
                            }
                        }
                        else //je PolozkaSalda
                        {
                            if (data.PohybSaldokonta == null)
                            {
                                data.PohybSaldokonta = new PohybSaldokonta(data.Session);
                            }

                            data.PohybSaldokonta.PolozkaSalda = data.PolozkaSalda;

                            //nastavení pohybu salda
                            if (data.Transakce.Strana == StranaBankovniTransakceEnum.Příjem)
                            {
                                // Because && binds tighter than ||, this reads as either a
                                // non-credit-note item of one of the five listed kinds or a
                                // credit-note item of one of the two liability kinds. Only then is
                                // the movement filled as paid on the Oni side, dated by the
                                // transaction and tied to its document's GUID.
                                if (!data.PolozkaSalda.JeDobropis &&
                                (data.PolozkaSalda.Druh == DruhPolozkySaldaEnum.Pohledávka_z_fakturace ||
                                 data.PolozkaSalda.Druh == DruhPolozkySaldaEnum.Pohledávka_z_prodejek ||
                                 data.PolozkaSalda.Druh == DruhPolozkySaldaEnum.Jiná_pohledávka ||
                                 data.PolozkaSalda.Druh == DruhPolozkySaldaEnum.Prijatá_záloha ||
                                 data.PolozkaSalda.Druh == DruhPolozkySaldaEnum.Pohledávka_z_mezd) ||
                                data.PolozkaSalda.JeDobropis &&
                                (data.PolozkaSalda.Druh == DruhPolozkySaldaEnum.Závazek_z_fakturace ||
                                 data.PolozkaSalda.Druh == DruhPolozkySaldaEnum.Jiný_závazek))
                                {
                                    data.PohybSaldokonta.Druh = DruhPohybuSaldaOperativniEnum.Uhrazeno;
                                    data.PohybSaldokonta.Datum = data.Transakce.Datum;
                                    data.PohybSaldokonta.Objekt = data.Transakce?.Doklad?.GUID;
                                    data.PohybSaldokonta.Strana = StranaPohybuSaldokonta.Oni;
                                    //kurz, castka
                                    if (data.Transakce?.Doklad?.Mena == data.PolozkaSalda.Mena)
                                    {
                                       // The amount defaults to the item's full MajiZaplatit only
                                       // when the document currency equals the item's currency;
                                       // otherwise Castka stays as entered.
                                       data.Castka = data.PolozkaSalda.MajiZaplatit;
                                    }
                                }
                            }

                            if (data.Transakce.Strana == StranaBankovniTransakceEnum.Výdej)
                            {
                                // Mirrors the income test for expenses: a non-credit-note item of
                                // the four listed kinds, or a credit-note item of the three
                                // receivable kinds. The movement is additionally flagged
                                // UhradaBankou and booked on the My side.
                                if (!data.PolozkaSalda.JeDobropis &&
                                (data.PolozkaSalda.Druh == DruhPolozkySaldaEnum.Závazek_z_fakturace ||
                                 data.PolozkaSalda.Druh == DruhPolozkySaldaEnum.Jiný_závazek ||
                                 data.PolozkaSalda.Druh == DruhPolozkySaldaEnum.Poskytnuta_záloha ||
                                 data.PolozkaSalda.Druh == DruhPolozkySaldaEnum.Závazek_z_mezd) ||
                                data.PolozkaSalda.JeDobropis &&
                                (data.PolozkaSalda.Druh == DruhPolozkySaldaEnum.Pohledávka_z_fakturace ||
                                 data.PolozkaSalda.Druh == DruhPolozkySaldaEnum.Pohledávka_z_prodejek ||
                                 data.PolozkaSalda.Druh == DruhPolozkySaldaEnum.Jiná_pohledávka))
                                {
                                    data.PohybSaldokonta.Druh = DruhPohybuSaldaOperativniEnum.Uhrazeno;
                                    data.PohybSaldokonta.UhradaBankou = true;
                                    data.PohybSaldokonta.Datum = data.Transakce.Datum;
                                    data.PohybSaldokonta.Objekt = data.Transakce?.Doklad?.GUID;
                                    data.PohybSaldokonta.Strana = StranaPohybuSaldokonta.My;
                                    if (data.Transakce?.Doklad?.Mena == data.PolozkaSalda.Mena)
                                    {
                                        // Same currency rule as for income, defaulting the amount
                                        // to MameZaplatit.
                                        data.Castka = data.PolozkaSalda.MameZaplatit;
                                    }
                                }
                            }

                            // The account always follows the item, replacing any account taken
                            // from the payment type.
                            data.Ucet = data.PolozkaSalda.Ucet;
                        }

                        if (data.Transakce != null)
                        {
                            // The transaction header mirrors the line's item, including null when
                            // the item is cleared.
                            data.Transakce.PolozkaSalda = data.PolozkaSalda;
                        }
                    }
                }

                // An amount change is pushed into the movement if one exists. This reads
                // PolozkaSalda.KurzMeny, so it expects an item to be set whenever a movement
                // exists, as the blocks above keep the two paired.
                if (e.PropertyName == nameof(DetailBankovniTransakce.Castka))
                {
                    if (data.PohybSaldokonta != null)
                    {
                        data.PohybSaldokonta.Castka = data.Castka;
                        data.PohybSaldokonta.KurzMeny = data.PolozkaSalda.KurzMeny;
                        data.PohybSaldokonta.CastkaNaDokladu = data.Castka;

                        // Document currency and rate are copied only when the transaction has a
                        // document; otherwise the movement keeps its earlier values.
                        if (data.Transakce?.Doklad != null)
                        {
                            data.PohybSaldokonta.MenaDokladu = data.Transakce.Doklad.Mena;
                            data.PohybSaldokonta.KurzDokladu = data.Transakce.Doklad.KurzMeny;
                        }

                        // The signed amount replaces the one set above. Credit notes book it
                        // negated, so Castka 500 gives a movement Castka of -500 while
                        // CastkaNaDokladu stays 500.
                        if (data.PolozkaSalda.JeDobropis)
                        {
                            data.PohybSaldokonta.Castka = -data.Castka;
                        }
                        else
                        {
                            data.PohybSaldokonta.Castka = data.Castka;
                        }
                    }
                }
            }

            //odstraněn objekt
            if (e.Reason == IAXObjectChangedReasonEnum.DeletedObject)
            {
                // Deleting the line deletes its movement too. The reference itself is left on the
                // deleted line.
                if (data.PohybSaldokonta != null)
                {
                    data.PohybSaldokonta.Delete();
                }
            }
        }

        /// <summary>
        /// Builds a new collection on each read, naming five properties that match the NewProperty
        /// blocks for JeUhradaSalda, DP, PolozkaSalda, Castka and VariabilniSymbol.
        /// </summary>
        public override Collection<string> PropertiesToValidate
        {
            get
            {

                return new Collection<string>() { nameof(DetailBankovniTransakce.JeUhradaSalda),nameof(DetailBankovniTransakce.DP),
                    nameof(DetailBankovniTransakce.PolozkaSalda),nameof(DetailBankovniTransakce.Castka),nameof(DetailBankovniTransakce.VariabilniSymbol)};
            }
        }
    }

}
