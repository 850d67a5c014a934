/*
 * Handles change notifications on a loan handover protocol. On new records entering edit mode it
 * sets the date and the rental person. When a loan or a customer is chosen on a new protocol it
 * fills the rows from that loan, or from open loan rows of that customer, and then locks each
 * referenced loan. If any lock fails it unlocks the loans, deletes the rows and shows a message.
 * On OnDataSetted it writes row values back to the loan rows, or unlinks and deletes rows that are
 * not included.
 */
using Torravio.Framework;
using DevExpress.Xpo;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
 
namespace Alvilia.Aplikace
{
    [AXProxyAttribute(typeof(ProtokolPredaniZapujcky))]
    public class ProtokolPredaniZapujckyValidace : Validace<ProtokolPredaniZapujcky>
    {
        /// <summary>
        /// Passes the data space to the base Validace; the validator keeps no state of its own.
        /// </summary>
        public ProtokolPredaniZapujckyValidace(AXSpace dataSpace) : base(dataSpace) { }
 
        /// <summary>
        /// Several branches can run in one call because they test e.Reason, e.BecomeEditable and
        /// e.PropertyName separately. Inside the fill branch the order matters: rows are added
        /// first, and the lock step then finds the loans from those rows.
        /// </summary>
        public override void OnChanged(ProtokolPredaniZapujcky data, IAXObjectChangedEventArgs e)
        {
            base.OnChanged(data, e);
 
            // 06 > Email odběratele
            if (ValidaceEmailu.MaOrezat(e, "KontaktniEmail"))
                data.KontaktniEmail = ValidaceEmailu.Orez(data.KontaktniEmail);
 
            // These defaults apply only to new records entering edit mode, so reopening a saved
            // protocol keeps its date and rental person.
            if (e.BecomeEditable && data.IsNew)
            {
                data.Datum = DateTime.Now;
 
                if (data.IsNew)
                {
                    // If no user is logged in, or the user's subject is not an Osoba,
                    // OsobaPujcovny keeps its current value.
                    Uzivatel u = Uzivatel.DejPrihlasenehoUzivatele(data.Session);
                    if (u != null)
                    {
                        if (u.Subjekt is Osoba o)
                        {
                            data.OsobaPujcovny = o;
                        }
                    }
                }
            }
 
            base.OnChanged(data, e);
 
            if (e.Reason == IAXObjectChangedReasonEnum.AfterReadFromDB)
            {
                // protože je to fake objekt. Musíme aspon nějak řešit kontroly a updaty. A to pak z nimi a na SID musí takhle s tim
                data.ValidationGroupIndex = -101;
            }
 
            if (e.BecomeEditable)
            {
                // This registers validation logic for RadekZapujcky. Every existing row is then
                // marked as included, so the OnDataSetted pass deletes only rows that were
                // unticked afterwards.
                DatovyProstor.PridejValidacniLogiku(typeof(RadekZapujcky));
                // #386700
                foreach (RadekProtokoluPredani r in data.Radky)
                {
                    r.ZahrnoutDoProtokoluPredani = true;
                }
            }
 
            // 07 > Tím, že se změní odběratel, se nactou řádky zápůjčky
            if (e.Reason == IAXObjectChangedReasonEnum.ManualChange)
            {
                if (e.PropertyName == "Odberatel" || e.PropertyName == "Zapujcka")
                {
                    // Rows are filled only for new protocols, so choosing a customer or loan on a
                    // saved protocol adds nothing.
                    if (data.IsNew)
                    {
                        // Change events on Radky are held back during the bulk add, and the
                        // finally block resumes them even if an exception escapes.
                        data.Radky.SuspendChangedEvents();
                        try
                        {
                            // Loan path: it runs only when the loan is picked before any customer
                            // and the loan is in the Zapůjčeno state; the customer is then taken
                            // from the loan.
                            if (e.PropertyName == "Zapujcka" && data.Odberatel == null)
                            {
                                if (data.Zapujcka != null && data.Zapujcka.StavZapujcky == StavZapujckyEnum.Zapůjčeno)
                                {
                                    // Takes loan rows that are not yet on a handover protocol and
                                    // are not the unreturned remainder of a partial return, in
                                    // Poradi order. For example, rows 1, 2 and 3, where row 2
                                    // already has a protocol, yield new protocol rows for 1 and 3.
                                    foreach (RadekZapujcky radekZapujcky in data.Zapujcka.Radky.Where(x => x.RadekProtokoluPredani == null && !x.JeNevracenyZbytekCastecneVratky()).OrderBy(x => x.Poradi))
                                    {
                                        RadekProtokoluPredani radek = new RadekProtokoluPredani(data.Session);
                                        data.Radky.Add(radek);
                                        radek.RadekZapujcky = radekZapujcky;
 
                                        // A service carries its quantity in Mnozstvi, other items
                                        // in Zapujceno; OnDataSetted applies the same mapping in
                                        // reverse.
                                        if (radekZapujcky.JeSluzba)
                                        {
                                            radek.Zapujceno = radekZapujcky.Mnozstvi;
                                        }
                                        else
                                        {
                                            radek.Zapujceno = radekZapujcky.Zapujceno;
                                        }
                                        radek.MotohodinyPocatek = radekZapujcky.MotohodinyPocatek;
                                        radek.ZahrnoutDoProtokoluPredani = true;
                                    }
 
                                    data.Odberatel = data.Zapujcka.Odberatel;
                                    // Contact data come from the loan, with empty strings in place
                                    // of missing values.
                                    data.KontaktniEmail = data.Zapujcka?.KontaktniEmail ?? "";
                                    data.KontaktniTelefon = data.Zapujcka?.KontaktniTelefon ?? "";
 
                                    data.AutomatickyOdeslatEmailem = data.Odberatel.AutomatickyOdeslatProtokolyZapujckyEmailem;
                                }
                            }
                            // Customer path: it needs Zapujcka to be null, so it never adds rows
                            // on top of a loan picked earlier.
                            if (e.PropertyName == "Odberatel" && data.Zapujcka == null && data.Odberatel != null)
                            {
                                // Searches open rows across all of the customer's loans. Unlike
                                // the loan path, it excludes PokracovaniCastecneVratky rows and
                                // does not check the loan's state.
                                var query = data.Session.Query<RadekZapujcky>().Where(x => x.RadekProtokoluPredani == null && !x.PokracovaniCastecneVratky && (x.Zapujcka.Odberatel == data.Odberatel));
                                // Rows are ordered by loan number, then by Poradi within each
                                // loan; for example, loan 5 rows 1 and 2 come before loan 7 row 1.
                                foreach (RadekZapujcky radekZapujcky in query.OrderBy(x => x.Zapujcka.Cislo).ThenBy(x => x.Poradi))
                                {
                                    RadekProtokoluPredani radek = new RadekProtokoluPredani(data.Session);
                                    data.Radky.Add(radek);
                                    radek.RadekZapujcky = radekZapujcky;
 
                                    if (radekZapujcky.JeSluzba)
                                    {
                                        radek.Zapujceno = radekZapujcky.Mnozstvi;
                                    }
                                    else
                                    {
                                        radek.Zapujceno = radekZapujcky.Zapujceno;
                                    }
                                    radek.MotohodinyPocatek = radekZapujcky.MotohodinyPocatek;
                                    radek.ZahrnoutDoProtokoluPredani = true;
                                }
 
                                // Contacts fall back to empty strings when the customer has no
                                // default email or phone.
                                data.KontaktniEmail = data.Odberatel.VychoziEmail?.Email ?? "";
                                data.KontaktniTelefon = data.Odberatel.VychoziTelefon?.Cislo ?? "";
 
                                data.AutomatickyOdeslatEmailem = data.Odberatel.AutomatickyOdeslatProtokolyZapujckyEmailem;
                            }
                        }
                        finally
                        {
                            data.Radky.ResumeChangedEvents();
                        }
 
                        // #186227
                        if (data.Zapujcka != null)
                        {
                            // Runs after either path, so a protocol with a loan takes that loan's
                            // customer representative.
                            data.OsobaOdberatele = data.Zapujcka.ZastupceOdberatele;
                        }
 
                        // 09 > Zablokuj každou zápůjčku
                        string chybovaHlaska = "";
 
                        // Grouping on the loan and keeping each key gives the distinct loans, so a
                        // loan with many rows is locked once.
                        List<Zapujcka> zapujcky = data.Radky.Where(x => x.RadekZapujcky != null).GroupBy(x => x.RadekZapujcky.Zapujcka).Select(x => x.Key).ToList();
                        foreach (Zapujcka z in zapujcky)
                        {
                            // The loop stops at the first loan that cannot be locked, and the
                            // message names only that loan.
                            if (!z.ZablokujKOprave())
                            {
                                chybovaHlaska = " Zápůjčka " + z.ThisString + " je otevřena k editaci a nejde zablokovat. Nelze vytvořit protokol předání.";
                                break;
                            }
                        }
 
                        if (!string.IsNullOrEmpty(chybovaHlaska))
                        {
                            // On failure, OdblokujCislo(false) is called for every loan in the
                            // list. After that, every row of the protocol is deleted, not only the
                            // rows added by this change, and the message is shown.
                            foreach (Zapujcka z in zapujcky)
                            {
                                z.OdblokujCislo(false);
                            }
 
                            data.Session.Delete(data.Radky.ToList());
                            SupervisorCore.ShowDialogMessage(chybovaHlaska);
                        }
                    }
                }
 
                if (e.PropertyName == "OsobaOdberatele")
                {
                    if (data.OsobaOdberatele != null)
                    {
                        // The name is stored as text next to the reference. Contacts are then
                        // reloaded unless this is a new protocol whose person was first set to the
                        // loan's representative (OldValue null), which keeps the contacts copied
                        // from the loan. Clearing the person changes nothing.
                        data.JmenoOsobyOdberatele = data.OsobaOdberatele.CeleJmeno;
 
                        // #121104 - 4
                        if ((!data.IsNew) || (data.Zapujcka == null) || !(data.OsobaOdberatele == data.Zapujcka.ZastupceOdberatele) || (e.OldValue != null))
                        {
                            // #380382 - použití stejného kódu jako v OsobaSuggestProvider.SelectItem
                            (string, string) habenka = KontaktniUdajeOsoby.Nacti(data.OsobaOdberatele, data.Odberatel);
                            // Nacti returns the phone as the first tuple item and the email as the
                            // second.
                            data.KontaktniTelefon = habenka.Item1;
                            data.KontaktniEmail = habenka.Item2;
                        }
                    }
                }
            }
 
            // 07 > update zápůjček
            if (e.Reason == IAXObjectChangedReasonEnum.OnDataSetted) // vždy po uložení
            {
                // Iterates a snapshot because r.Delete() removes rows from Radky during the loop.
                foreach (RadekProtokoluPredani r in data.Radky.ToList())
                {
                    // Rows with no loan row, or unticked rows, are deleted. Their loan row is
                    // reloaded and its RadekProtokoluPredani cleared, which makes it match the
                    // fill queries for a later protocol again.
                    if ((r.RadekZapujcky == null) || !r.ZahrnoutDoProtokoluPredani)
                    {
                        if (r.RadekZapujcky != null)
                        {
                            r.RadekZapujcky.Reload();
                            r.RadekZapujcky.RadekProtokoluPredani = null;
                        }
                        r.RadekZapujcky = null;
                        r.Delete();
                    }
                    else
                    {
                        // Included rows link their loan row back to this row and overwrite its
                        // quantity and engine hours with the protocol's values.
                        r.RadekZapujcky.RadekProtokoluPredani = r;
                        if (r.RadekZapujcky.JeSluzba)
                        {
                            r.RadekZapujcky.Mnozstvi = r.Zapujceno;
                        }
                        else
                        {
                            r.RadekZapujcky.Zapujceno = r.Zapujceno;
                        }
                        // #306683 - někde se měnil Zapůjčeno
                        r.RadekZapujcky.MotohodinyPocatek = r.MotohodinyPocatek;
 
                        //#379814 - Update data pujceno
                        if (r.DatumZapujcky != null)
                        {
                            // The date is copied only when the protocol row has one, so an empty
                            // date never clears the loan row's date.
                            r.RadekZapujcky.DatumZapujcky = r.DatumZapujcky;
                        }
                    }
                }
            }
        }
 
        /// <summary>
        /// Builds a new collection on each read, naming the protocol properties this validator
        /// covers.
        /// </summary>
        public override Collection<string> PropertiesToValidate
        {
            get
            {
                return new Collection<string>
                {
                    "Odberatel",
                    "Zapujcka",
                    "JmenoOsobyOdberatele",
                    "Datum",
                    "OsobaOdberatele",
                    "KontaktniEmail",
                    "KontaktniTelefon",
                    "AutomatickyOdeslatEmailem",
                };
            }
        }
 
    }    
}
