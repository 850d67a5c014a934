/*
 * Drives a loan return protocol while it is edited and committed. When a new protocol gets a loan
 * or a customer, it fills the protocol with return lines built from that loan's or customer's open
 * loan lines. It then locks the affected loans and rolls the lines back if any loan can't be
 * locked. Changes of the customer's person, the date and the email keep dependent fields in step.
 * At commit it checks every linked loan's state and billing limit, and only if all pass does it
 * write each included line back onto its loan line, delete excluded lines and have
 * ZapujckaValidace recompute the loan state.
 */
using Torravio.Framework;
using DevExpress.Xpo;
using System;
using System.Linq;

namespace Alvilia.Aplikace
{
    [AXProxy(typeof(ProtokolVraceniZapujcky))]
    public class ProtokolVraceniZapujckyValidace : Validace<ProtokolVraceniZapujcky>
    {
        public ProtokolVraceniZapujckyValidace(AXSpace dataSpace) : base(dataSpace)
        {
        }

        /// <summary>
        /// The blocks below are independent ifs, so one event can run more than one of them, in
        /// source order.
        /// </summary>
        public override void OnChanged(ProtokolVraceniZapujcky data, IAXObjectChangedEventArgs e)
        {
            base.OnChanged(data, e);

            // The email is replaced by the result of ValidaceEmailu.Orez only when
            // ValidaceEmailu.MaOrezat says this event and property need it.
            if(ValidaceEmailu.MaOrezat(e, "KontaktniEmail"))
            {
                data.KontaktniEmail = ValidaceEmailu.Orez(data.KontaktniEmail);
            }

            // On first becoming editable, a new protocol is dated now. If the logged-in user's
            // Subjekt is an Osoba, that person becomes OsobaPujcovny; otherwise OsobaPujcovny
            // keeps its value.
            if (e.BecomeEditable && data.IsNew)
            {
                data.Datum = DateTime.Now;
                if (data.IsNew)
                {
                    var prihlasenyUzivatel = Uzivatel.DejPrihlasenehoUzivatele(data.Session);
                    if(prihlasenyUzivatel?.Subjekt is Osoba osoba)
                        data.OsobaPujcovny = osoba;
                }
            }

            if (e.Reason == IAXObjectChangedReasonEnum.LoadCompleted)
            {
                // This runs on every completed load, so the value is applied again each time the
                // protocol is loaded.
                data.ValidationGroupIndex = -102;
            }

            if (e.BecomeEditable)
            {
                // Registers validation logic for RadekZapujcky in the data space before loan lines
                // are touched. Each line already on the protocol is then marked as included, while
                // lines created below start unticked, so at commit only saved lines and lines the
                // user ticks are written back.
                DatovyProstor.PridejValidacniLogiku(typeof(RadekZapujcky));
                foreach (var radek in data.Radky)
                {
                    radek.ZahrnoutDoProtokoluVrácení = true;
                }
            }

            if (e.Reason == IAXObjectChangedReasonEnum.CollectionChanged)
            {
                if (e.PropertyName == "Odberatel" || e.PropertyName == "Zapujcka")
                {
                    if (data.IsNew)
                    {
                        // Line-collection change events are held back while lines are added in
                        // bulk; the finally block resumes them even if building the lines throws.
                        data.Radky.SuspendChangedEvents();
                        try
                        {
                            // Loan chosen first, with no customer yet: each line of that loan that
                            // is not cancelled, not already on a return protocol and not returned
                            // becomes a new, unticked return line.
                            if ((e.PropertyName == "Zapujcka") && (data.Odberatel == null) && data.Zapujcka != null)
                            {
                                foreach (RadekZapujcky radek in data.Zapujcka.Radky.Where(x => x.Stav != StavZapujckyStrojeEnum.Stornováno &&
                                x.RadekProtokoluVraceni == null &&
                                !x.JeVraceno))
                                {
                                    var novyRadek = new RadekProtokoluVraceni(data.Session);
                                    data.Radky.Add(novyRadek);
                                    novyRadek.RadekZapujcky = radek;
                                    // The returned amount depends on the kind of line: a service
                                    // copies its Mnozstvi, a day rental proposes the whole lent
                                    // amount, and anything else keeps the loan line's current
                                    // Vraceno. For example, a day-rental line lent 3 proposes
                                    // Vraceno 3.
                                    if (radek.JeSluzba)
                                    {
                                        novyRadek.Mnozstvi = radek.Mnozstvi;
                                    }
                                    else if (radek.JeZapujckaNaDny)
                                    {
                                        novyRadek.Vraceno = radek.Zapujceno;
                                    }
                                    else
                                    {
                                        novyRadek.Vraceno = radek.Vraceno;
                                    }
                                    novyRadek.MotohodinyKonec = radek.MotohodinyKonec;
                                    novyRadek.DatumVratky = data.Datum;
                                    novyRadek.ZahrnoutDoProtokoluVrácení = false;
                                }
                                // The customer is taken from the loan only after the lines exist.
                                // Because Zapujcka is now set, a change of Odberatel can't enter
                                // the customer branch below and add lines a second time.
                                data.Odberatel = data.Zapujcka.Odberatel;
                                data.KontaktniEmail = data.Zapujcka?.KontaktniEmail ?? "";
                                data.KontaktniTelefon = data.Zapujcka.KontaktniTelefon ?? "";
                                data.AutomatickyOdeslatEmailem = data.Odberatel.AutomatickyOdeslatProtokolyZapujckyEmailem;
                            }
                            else if ((e.PropertyName == "Odberatel") && (data.Zapujcka == null) && data.Odberatel != null)
                            {
                                var radky = data.Session.Query<RadekZapujcky>()
                                        .Where(x => x.Stav != StavZapujckyStrojeEnum.Stornováno && x.RadekProtokoluVraceni == null && x.DatumVratky == null && x.Zapujcka.Odberatel == data.Odberatel);
                                foreach (RadekZapujcky radek in radky)
                                {
                                    var novyRadek = new RadekProtokoluVraceni(data.Session);
                                    data.Radky.Add(novyRadek);
                                    novyRadek.RadekZapujcky = radek;
                                    if (radek.JeSluzba)
                                    {
                                        novyRadek.Mnozstvi = radek.Mnozstvi;
                                    }
                                    else if (radek.JeZapujckaNaDny)
                                    {
                                        novyRadek.Vraceno = radek.Zapujceno;
                                    }
                                    else
                                    {
                                        novyRadek.Vraceno = radek.Vraceno;
                                    }
                                    novyRadek.MotohodinyKonec = radek.MotohodinyKonec;
                                    novyRadek.ZahrnoutDoProtokoluVrácení = false;
                                    novyRadek.DatumVratky = data.Datum;
                                }

                                // Contacts come from the customer's default email and phone, or
                                // become empty strings when those are missing.
                                data.KontaktniEmail = data.Odberatel.VychoziEmail?.Email ?? "";
                                data.KontaktniTelefon = data.Odberatel.VychoziTelefon?.Cislo ?? "";
                                data.AutomatickyOdeslatEmailem = data.Odberatel.AutomatickyOdeslatProtokolyZapujckyEmailem;
                            }
                        }
                        finally
                        {
                            data.Radky.ResumeChangedEvents();
                        }

                        if (data.Zapujcka != null)
                        {
                            // With a loan set, the customer's person is taken from the loan's
                            // representative; the OsobaOdberatele handling below keeps the
                            // contacts already copied in that case.
                            data.OsobaOdberatele = data.Zapujcka.ZastupceOdberatele;
                        }
                        string chyba = "";
                        // Grouping by loan and keeping the keys yields each distinct loan
                        // referenced by a line. Each loan is locked in turn, and the loop stops at
                        // the first one that can't be locked.
                        var zapujcky = data.Radky.Where(x => x.RadekZapujcky != null).GroupBy(x => x.RadekZapujcky.Zapujcka).Select(x => x.Key).ToList();
                        foreach (var zapujcka in zapujcky)
                        {
                            var zamceno = zapujcka.ZablokujKOprave();
                            if (!zamceno)
                            {
                                chyba = $" Zápůjčka {zapujcka.ThisString} je otevřena k editaci a nejde zablokovat. Nelze vytvořit protokol vrácení.";
                                break;
                            }
                        }
                        // On a lock failure, every loan in the list is unblocked, including loans
                        // after the failing one that were never locked. All return lines are then
                        // deleted and the message is shown, so the protocol keeps its loan or
                        // customer but has no lines.
                        if (!string.IsNullOrEmpty(chyba))
                        {
                            foreach (var zapujcka in zapujcky)
                            {
                                zapujcka.OdblokujCislo(false);
                            }
                            data.Session.Delete(data.Radky.ToList());
                            SupervisorCore.ShowDialogMessage(chyba);
                        }
                    }
                }

                if (e.PropertyName == "OsobaOdberatele" && data.OsobaOdberatele != null)
                {
                    data.JmenoOsobyOdberatele = data.OsobaOdberatele.CeleJmeno;

                    // Contacts are reloaded for the chosen person except in one case: a new
                    // protocol whose person is its loan's representative and had no previous
                    // person. That is the case produced by taking the representative from the loan
                    // above, so the email and phone copied from the loan stay.
                    if (!data.IsNew || data.Zapujcka == null || data.OsobaOdberatele != data.Zapujcka.ZastupceOdberatele || e.OldValue != null)
                    {
                        var kontaktniUdaje = KontaktniUdajeOsoby.Nacti(data.OsobaOdberatele, data.Odberatel);
                        data.KontaktniTelefon = kontaktniUdaje.Telefon;
                        data.KontaktniEmail = kontaktniUdaje.Email;
                    }
                }

                // A changed protocol date overwrites DatumVratky on every line, including dates
                // the user set on a single line.
                if (e.PropertyName == "Datum")
                {
                    foreach(var radek in data.Radky.ToList())
                    {
                        radek.DatumVratky = data.Datum;
                    }
                }
            }

            // The first failing line sets the error, stops the loop and returns before any loan
            // line is changed, so a commit writes back either all lines or none.
            if (e.Reason == IAXObjectChangedReasonEnum.BindingCommitBegin)
            {
                string chyba = "";
                foreach (var radek in data.Radky.ToList())
                {
                    var zapo = radek.RadekZapujcky?.Zapujcka;
                    if (zapo != null)
                    {
                        // A linked loan must be in the Zapůjčeno state; any other state rejects
                        // the commit with the state named in the message.
                        if (zapo.StavZapujcky != StavZapujckyEnum.Zapůjčeno && zapo.StavZapujcky != StavZapujckyEnum.Zapůjčeno)
                        {
                            chyba = $"Zápůjčka ve stavu {zapo.StavZapujcky} - nelze zapsat vrácení";
                        }
                        else if (!RadekZapujckyRights.MaPravoOpravitPrubezneVyuctovaneZapujcky())
                        {
                            var vyuctovanoDo = radek.RadekZapujcky.DejVyuctovanoPoDen(DruhDokladuZapujckyEnum.DL_průběžný);
                            if (vyuctovanoDo != null)
                            {
                                // The loan line's stored return date is checked first and the
                                // protocol line's date second; both checks need the protocol line
                                // to have a date.
                                if (radek.DatumVratky != null && radek.RadekZapujcky.DatumVratky != null && radek.RadekZapujcky.DatumVratky.Value.Date < vyuctovanoDo.Value.Date)
                                    chyba = $"Zápůjčka již vyúčtována ke dni {vyuctovanoDo} - nelze zapsat vrácení ke dni {radek.RadekZapujcky.DatumVratky}";
                                else if (radek.DatumVratky != null && radek.DatumVratky.Value.Date < vyuctovanoDo.Value.Date)
                                    chyba = $"Zápůjčka již vrácena {radek.DatumVratky} a vyúčtována ke dni {vyuctovanoDo} - protokol nelze zapsat";
                            }
                        }
                    }

                    if (!string.IsNullOrWhiteSpace(chyba))
                        break;
                }
                if (!string.IsNullOrWhiteSpace(chyba))
                {
                    e.Error = chyba;
                    return;
                }
                else
                {
                    // An unlinked or unticked line is deleted. Its loan line, if any, is reloaded
                    // and cleared of its return date and protocol link, which makes it selectable
                    // again by the queries that fill new protocols.
                    foreach (var radek in data.Radky.ToList())
                    {
                        if (radek.RadekZapujcky == null || !radek.ZahrnoutDoProtokoluVrácení)
                        {
                            if (radek.RadekZapujcky != null)
                            {
                                radek.RadekZapujcky.Reload();
                                radek.RadekZapujcky.DatumVratky = null;
                                radek.RadekZapujcky.RadekProtokoluVraceni = null;
                            }
                            radek.RadekZapujcky = null;
                            radek.Delete();
                            continue;
                        }
                        else
                        {
                            // A ticked line links itself to its loan line and copies back the date
                            // and motor hours, plus Mnozstvi for a service or Vraceno otherwise.
                            radek.RadekZapujcky.RadekProtokoluVraceni = radek;
                            radek.RadekZapujcky.DatumVratky = radek.DatumVratky;
                            if (radek.RadekZapujcky.JeSluzba)
                            {
                                radek.RadekZapujcky.Mnozstvi = radek.Mnozstvi;
                            }
                            else
                            {
                                radek.RadekZapujcky.Vraceno = radek.Vraceno;
                            }
                            radek.RadekZapujcky.MotohodinyKonec = radek.MotohodinyKonec;
                        }

                        if (radek.RadekZapujcky?.Zapujcka != null)
                        {
                            // The loan's state is recomputed through its ZapujckaValidace once per
                            // written line, so a loan with several lines is recalculated several
                            // times.
                            var validaceZapujcky = radek.RadekZapujcky.Zapujcka.DejValidace<Alvilia.Aplikace.ZapujckaValidace>();
                            validaceZapujcky?.NastavStavZapujcky(radek.RadekZapujcky.Zapujcka);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Names the eight protocol properties this validator declares; Radky is not among them.
        /// </summary>
        public override System.Collections.ObjectModel.Collection<string> PropertiesToValidate
        {
            get
            {
                return new System.Collections.ObjectModel.Collection<string>() { "Odberatel", "Zapujcka", "OsobaOdberatele", "JmenoOsobyOdberatele", "Datum", "KontaktniEmail", "KontaktniTelefon", "AutomatickyOdeslatEmailem" };
            }
        }
    }
}
