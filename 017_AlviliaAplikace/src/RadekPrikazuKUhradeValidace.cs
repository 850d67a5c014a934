/*
 * Keeps a RadekPrikazuKUhrade line and the data around it consistent as properties change.
 * OnChanged branches on the changed property. A ledger item creates or removes the line's ledger
 * movement and fills the bank details. Attaching to an order sets the line number and due date,
 * and an amount change updates the movement and recalculates the order. A subject picks a bank
 * account, and a bank account copies its details. When a line is deleted asynchronously, its
 * movement is deleted too.
 */
using System;
using System.Collections.ObjectModel;
using System.Linq;
using Torravio.Framework;
using Alvilia.Aplikace;

namespace Alvilia.Aplikace
{
    [AXProxy(typeof(RadekPrikazuKUhrade))]
    public class RadekPrikazuKUhradeValidace : AXDataRule<RadekPrikazuKUhrade>
    {
        public RadekPrikazuKUhradeValidace(AXSpace dataSpace) : base(dataSpace)
        {
        }

        public override void OnChanged(RadekPrikazuKUhrade data, IAXObjectChangedEventArgs e)
        {
            base.OnChanged(data, e);
            if (e.Reason == IAXObjectChangedReasonEnum.PropertyChanged)
            {
                if (e.PropertyName == nameof(RadekPrikazuKUhrade.PolozkaSalda))
                {
                    // Clearing the ledger item deletes the movement and drops the reference, so
                    // the line keeps no movement for an item it no longer pays.
                    if (data.PolozkaSalda == null)
                    {
                        if (data.PohybSaldokonta != null)
                        {
                            data.PohybSaldokonta.Delete();
                            data.PohybSaldokonta = null;
                        }
                    }
                    else
                    {
                        // An existing movement is reused when the item is swapped and then
                        // retargeted. Its date comes from the order, or is DateTime.MinValue when
                        // there is no order.
                        if (data.PohybSaldokonta == null)
                        {
                            data.PohybSaldokonta = new PohybSaldokonta(data.Session);
                        }
                        data.PohybSaldokonta.PolozkaSalda = data.PolozkaSalda;
                        data.PohybSaldokonta.Druh = DruhPohybuSaldaOperativniEnum.Předáno_k_úhradě;
                        data.PohybSaldokonta.Datum = data.Doklad?.Datum ?? DateTime.MinValue;
                        data.PohybSaldokonta.Objekt = data.Doklad?.GUID;
                        data.PohybSaldokonta.Strana = StranaPohybuSaldokonta.My;
                        data.CisloBU = data.PolozkaSalda.CisloBU;
                        // The bank fields become trimmed copies of the item's bank account, or
                        // null when the item has no bank account.
                        data.CisloBU = data.PolozkaSalda.BankovniUcet?.Cislo?.Trim();
                        data.KodBanky = data.PolozkaSalda.BankovniUcet?.KodBanky?.Trim();
                        data.IBAN = data.PolozkaSalda.BankovniUcet?.IBAN?.Trim();
                        data.BIC = data.PolozkaSalda.BankovniUcet?.BIC?.Trim();
                        data.VariabilniSymbol = data.PolozkaSalda.VariabilniSymbol;
                        data.KonstantniSymbol = data.PolozkaSalda.KonstantniSymbol;
                        data.SpecifickySymbol = data.PolozkaSalda.SpecifickySymbol;
                        // The amount is copied only when the order and item currency Oids are
                        // equal, which includes both being null. Otherwise the amount already on
                        // the line stays.
                        if (data.Doklad?.Mena?.Oid == data.PolozkaSalda.Mena?.Oid)
                        {
                            data.Castka = data.PolozkaSalda.MameZaplatit;
                        }
                        data.Poznamka = data.PolozkaSalda.NazevSubjektu;
                        data.Text = data.PolozkaSalda.Text;
                    }
                }
                if (e.PropertyName == nameof(RadekPrikazuKUhrade.Doklad))
                {
                    if (data.Doklad != null)
                    {
                        // Numbering happens only for new, undeleted lines that have no positive
                        // number, so renumbering never touches saved lines.
                        if (data.IsNew)
                        {
                            if (data.IsDeleted == false)
                            {
                                if (data.CisloRadku <= 0)
                                {
                                    // With other undeleted lines numbered 1, 2 and 5, the result
                                    // is 6. With none, DefaultIfEmpty(0) makes it 1. The line
                                    // itself is excluded because it may already sit in Radky.
                                    var cislo = data.Doklad.Radky.Where(x => x != data && x.IsDeleted == false).Select(x => x.CisloRadku).DefaultIfEmpty(0).Max();
                                    data.CisloRadku = cislo + 1;
                                }
                            }
                        }
                        // The due date follows the order's date every time the line is attached,
                        // replacing any earlier value.
                        data.DatumSplatnosti = data.Doklad.Datum;
                    }
                    if (data.Doklad == null)
                    {
                        // A detached line no longer belongs to its former order, so that order,
                        // taken from OldValue, is recalculated.
                        if (e.OldValue is PrikazKUhrade prikaz)
                        {
                            prikaz.PrepoctiDoklad();
                        }
                    }
                }
                if (e.PropertyName == nameof(RadekPrikazuKUhrade.Castka))
                {
                    // The movement carries the line's amount, and then the order is asked to
                    // recalculate.
                    if (data.PohybSaldokonta != null)
                    {
                        data.PohybSaldokonta.Castka = data.Castka;
                    }
                    data.Doklad?.PrepoctiDoklad();
                }
                if (e.PropertyName == nameof(RadekPrikazuKUhrade.Subjekt))
                {
                    if (data.Subjekt != null)
                    {
                        data.Poznamka = data.Subjekt.ThisString;
                        // Only accounts not marked Nenabizet are considered. The one with the
                        // lowest Poradi becomes BU, and with none BU keeps its earlier value. A
                        // message follows when more than one qualified.
                        var bu = data.Subjekt.BankovniUcty.Where(x => x.Nenabizet == false);
                        if (bu.Count() >= 1)
                        {
                            data.BU = bu.OrderBy(x => x.Poradi).FirstOrDefault();
                        }
                        if (bu.Count() > 1)
                        {
                            SupervisorCore.ShowDialogMessage("Více BU subjektu");
                        }
                    }
                    // This check is separate from the null test above. A subject whose company is
                    // flagged NespolehlivyPlatceDPH always raises this warning.
                    if (data.Subjekt?.Firma?.NespolehlivyPlatceDPH is true)
                    {
                        SupervisorCore.ShowDialogMessage("Nespolehlivý plátce");
                    }
                }
                if (e.PropertyName == nameof(RadekPrikazuKUhrade.BU))
                {
                    var bu = data.BU;
                    // A cleared BU leaves the copied bank fields as they were.
                    if (bu != null)
                    {
                        data.CisloBU = bu.Cislo?.Trim();
                        data.KodBanky = bu.KodBanky?.Trim();
                        data.IBAN = bu.IBAN?.Trim();
                        data.BIC = bu.BIC?.Trim();
                    }
                }
            }
            // On asynchronous deletion the movement is deleted, but the reference to it is not
            // cleared here.
            if (e.Reason == IAXObjectChangedReasonEnum.AsyncDeleted)
            {
                if (data.PohybSaldokonta != null)
                {
                    data.PohybSaldokonta.Delete();
                }
            }
        }
        /// <summary>
        /// Lists exactly the five property names that OnChanged branches on under PropertyChanged.
        /// </summary>
        public override Collection<string> PropertiesToValidate { get { return new Collection<string>() { nameof(RadekPrikazuKUhrade.PolozkaSalda), nameof(RadekPrikazuKUhrade.Doklad), nameof(RadekPrikazuKUhrade.Castka), nameof(RadekPrikazuKUhrade.Subjekt), nameof(RadekPrikazuKUhrade.BU) }; } }
    }
}
