/*
 * Declares the application's tasks (Uloha subclasses), two search-opening actions and a
 * payment-terminal service. Each task sets a Caption, sets a Name in most cases, and returns a
 * newly built form from GetFormInternal, usually a generic FormKniha over one entity type. The two
 * actions open a search form, preselect quantities in its "vybrano" column, and later copy the
 * nonzero selections back into the issued-order form that created them. The terminal service finds
 * the terminal configured for the current machine and passes the payment or refund to a dialog
 * callback set from outside.
 */
using DevExpress.Data.Filtering;
using DevExpress.Xpo;
using Alvilia.Aplikace.Forms;
using System;
using System.Drawing.Printing;
using System.Linq;
using System.Linq.Expressions;



using Torravio.Framework;
using Torravio.Model;

namespace Alvilia.Aplikace
{
    /// <summary>
    /// Each GetFormInternal call builds a new form instance. Like most books here, the form is
    /// given a null argument rather than the task itself.
    /// </summary>
    public class KnihaPrikazuKUhrade : Uloha
    {
        public KnihaPrikazuKUhrade()
        {
            Name = "KnihaPrikazuKUhrade";
            Caption = "Příkazy k úhradě";

        }

        protected override object GetFormInternal()
        {
            return new FormKniha<PrikazKUhrade>(null);
        }
    }

    public class KnihaRadkuBankovnichDokladu : Uloha
    {
        public KnihaRadkuBankovnichDokladu()
        {
            Name = "KnihaRadkuBankovnichDokladu";
            Caption = "Řádky bankovních dokladů";

        }

        protected override object GetFormInternal()
        {
            return new FormKniha<RadekBankovnihoDokladu>(null);
        }
    }

    /// <summary>
    /// Only Caption is assigned in this constructor, so Name keeps whatever value Uloha gives it.
    /// </summary>
    public class KnihaRadkuFakturDoslych : Uloha
    {
        public KnihaRadkuFakturDoslych()
        {
            Caption = "Řádky došlých faktur";
        }

        protected override object GetFormInternal()
        {
            return new FormKniha<RadekFakturyDosle>(null);

        }
    }

    public class KnihaRadkuFakturVystavenych : Uloha
    {
        public KnihaRadkuFakturVystavenych()
        {
            Name = "KnihaRadkuFakturVystavenych";
            Caption = "Řádky vystavených faktur";

        }

        protected override object GetFormInternal()
        {
            return new FormKniha<RadekFakturyVystavene>(null);
        }

    }

    public class KnihaRadkuNabidek : Uloha
    {
        public KnihaRadkuNabidek()
        {
            Caption = "Řádky nabídek";
        }

        protected override object GetFormInternal()
        {
            return new FormKniha<RadekNabidky>(null);

        }

    }

    public class KnihaRadkuPrikazuKUhrade : Uloha
    {
        public KnihaRadkuPrikazuKUhrade()
        {
            Name = "KnihaRadkuPrikazuKUhrade";
            Caption = "Řádky příkazu k úhradě";

        }

        protected override object GetFormInternal()
        {
            return new FormKniha<RadekPrikazuKUhrade>(null);
        }
    }

    public class KnihaRadkuZalohDoslych : Uloha
    {
        public KnihaRadkuZalohDoslych()
        {
            Caption = "Řádky záloh došlých";

        }

        protected override object GetFormInternal()
        {
            return new FormKniha<RadekZalohyDosle>(null);
        }
    }

    public class KnihaRadkuZalohVystavenych : Uloha
    {
        public KnihaRadkuZalohVystavenych()
        {
            Caption = "Řádky záloh vystavených";
        }

        protected override object GetFormInternal()
        {
            return new FormKniha<RadekZalohyVystavene>(null);
        }

    }

    public class KnihaReklamaci : Uloha
    {
        public KnihaReklamaci()
        {
            Name = "KnihaReklamaci";
            Caption = "Reklamace";
        }

        /// <summary>
        /// Claims use their own FormKnihaReklamaci rather than the generic FormKniha over an entity
        /// type.
        /// </summary>
        protected override object GetFormInternal()
        {
            return new FormKnihaReklamaci(null);
        }

    }

    public class KnihaUzaverkovychDokladu : Uloha
    {
        public KnihaUzaverkovychDokladu()
        {
            Name = "KnihaUzaverkovychDokladu";
            Caption = "Uzávěrkové účetní doklady";
        }

        protected override object GetFormInternal()
        {
            return new FormKniha<UzaverkovyUcetniDoklad>(null);
        }

    }

    public class KnihaVydejek : Uloha
    {
        public KnihaVydejek()
        {
            Name = "KnihaVydejek";
            Caption = "Výdejky";
        }

        protected override object GetFormInternal()
        {
            return new FormKniha<Vydejka>(null);
        }

    }

    public class KnihaVykazuPrace : Uloha
    {
        public KnihaVykazuPrace()
        {
            Name = "KnihaVykazuPrace";
            Caption = "Výkazy práce";
        }

        protected override object GetFormInternal()
        {
            return new FormKniha<VykazPrace>(null);
        }

    }

    public class KnihaVzajemnychZapoctu : Uloha
    {
        public KnihaVzajemnychZapoctu()
        {
            Name = "KnihaVzajemnychZapoctu";
            Caption = "Vzájemné zápočty";
        }

        protected override object GetFormInternal()
        {
            return new FormKniha<VzajemnyZapocet>(null);
        }

    }

    public class KnihaZalohDoslych : Uloha
    {
        public KnihaZalohDoslych()
        {
            Name = "KnihaZalohDoslych";
            Caption = "Zálohy došlé";
        }

        protected override object GetFormInternal()
        {
            return new FormKniha<ZalohaDosla>(null);
        }

    }

    public class KnihaZalohVystavenych : Uloha
    {
        public KnihaZalohVystavenych()
        {
            Name = "KnihaZalohVystavenych";
            Caption = "Zálohy vystavené";
        }

        /// <summary>
        /// Issued advances also use a dedicated form class instead of
        /// FormKniha&lt;ZalohaVystavena&gt;.
        /// </summary>
        protected override object GetFormInternal()
        {
            return new FormKnihaZalohVystavenych(null);
        }

    }
    public class KnihaZmenKratkodobehoMajetku : Uloha
    {
        public KnihaZmenKratkodobehoMajetku()
        {
            Name = "KnihaZmenKratkodobehoMajetku";
            Caption = "Změny krátkodobého majetku";
        }

        protected override object GetFormInternal()
        {
            return new FormKniha<ZmenaMajetekKratkodoby>(null);
        }

    }

    public class KnihaZmenMajetku : Uloha
    {
        public KnihaZmenMajetku()
        {
            Name = "KnihaZmenMajetku";
            Caption = "Změny majetku";
        }

        protected override object GetFormInternal()
        {
            return new FormKniha<ZmenaMajetku>(null);
        }

    }

    /// <summary>
    /// Opens a search over SkladovaKarta from a document form. The chosen quantities end up in
    /// FormDokladObjednavkyVystavene.KliceSkladovýchKaretKNacteni.
    /// </summary>
    [AXProxy()]
    public class NacteniProduktyDoOVAkce : AkceOtevreniHledacku
    {
        public NacteniProduktyDoOVAkce()
        {
            TypDat = typeof(SkladovaKarta);
        }

        /// <summary>
        /// The same string is appended below as the "serializace" named parameter, so the two
        /// values must stay equal.
        /// </summary>
        protected override string DejNazevSerializace()
        {
            return "nacteniDoOV";
        }

        protected override IAXInteractive SpuseniAkce(IAXInteractive zPrvku, params object[] sParametry)
        {
            // Extra parameters are added only when the caller's form is a FormDoklad and
            // sParametry is not null. A null array reaches the base unchanged, with no supplier
            // filter.
            if (zPrvku.Form is FormDoklad)
            {
                var formular = (FormDoklad)zPrvku.Form;

                if (sParametry != null)
                {
                    var parametry = sParametry.ToList();
                    parametry.Add(new NamedParameter() { Name = "serializace", Value = "nacteniDoOV" });
                    // The filter keeps only cards whose Polozka.Dodavatel has the document
                    // subject's Oid. It is added only when both the document and its subject are
                    // set.
                    if (formular.Doklad != null && formular.DokladSubjekt != null)
                    {
                        parametry.Add(new NamedParameter() { Name = "criteria", Value = new BinaryOperator("Polozka.Dodavatel.Oid", formular.DokladSubjekt.Oid) });

                    }
                    sParametry = parametry.ToArray();

                }

            }

            // Unlike NacteniSaldoDoPrikazuKUhrade, this override returns null whenever the base
            // result is not a FormData, even if the base returned another form.
            IAXInteractive hledacka = base.SpuseniAkce(zPrvku, sParametry);

            if (hledacka is FormData data)
            {
                // Preselection depends on Creator, not on zPrvku, being an issued-order document
                // form.
                if (Creator is FormDokladObjednavkyVystavene form)
                {
                    // Requests with positive quantity are grouped by the stock card that the
                    // reservation resolves for their product and warehouse, and their quantities
                    // are summed. For example, requests of 3 and 2 on one card and 0 on another
                    // give that card 5, and the zero request is dropped.
                    if (form.Doklad?.PozadavkyNaProdukt?.Any() == true)
                    {
                        // Seeds the unbound "vybrano" column with those sums, keyed by
                        // SkladovaKarta, so the search opens with the quantities already filled
                        // in.
                        data.Tabulka?.FocusedView?.SetInitialUnboundData<SkladovaKarta, decimal>("vybrano",
                            form.Doklad.PozadavkyNaProdukt.Where(x => x.Mnozstvi > 0).GroupBy(x => x.Doklad.Rezervace.DejSkladovouKartu(x.Produkt, x.Sklad, true, false)).ToDictionary(x => x.Key, x => x.Sum(y => (decimal)y.Mnozstvi)));


                    }
                }

                return hledacka;
            }

            return null;
        }

        /// <summary>
        /// Adds no filter of its own. The supplier criterion travels as a named parameter instead.
        /// </summary>
        public override CriteriaOperator DejFiltrHledacku()
        {
            return base.DejFiltrHledacku();


        }
        /// <summary>
        /// The hodnota argument is not used. The selection is read from the search form's "vybrano"
        /// column.
        /// </summary>
        public override void PredejVyhledanouHodnotu(object hodnota)
        {
            ObjednavkaVystavena objednavka = null;
            if (this.Creator.Form is FormDoklad)
            {
                var formular = (FormDoklad)this.Creator.Form;
                if (formular.Doklad is ObjednavkaVystavena)
                {
                    objednavka = (ObjednavkaVystavena)formular.Doklad;
                }
            }

            // Nothing is handed back unless the creator's document is an ObjednavkaVystavena.
            if (objednavka != null)
            {
                if (this.InteractingObject is FormData data)
                {
                    if (this.Creator is FormDokladObjednavkyVystavene form)
                    {
                        // Here the keys are read as int card keys.
                        var vybranéProdukty = data.Tabulka?.FocusedView?.GetUnboundData<int, decimal>("vybrano");
                        // Zero quantities are dropped and decimals become doubles, and the result
                        // replaces the form's dictionary. For example, {12: 5, 15: 0} becomes {12:
                        // 5.0}.
                        form.KliceSkladovýchKaretKNacteni = vybranéProdukty.Where(x => x.Value != 0).ToDictionary(x => x.Key, x => Convert.ToDouble(x.Value));
                    }
                }
            }
        }
    }

    /// <summary>
    /// Opens a search over PolozkaSaldokonta under the serialization name "prikazKUhrade".
    /// </summary>
    [AXProxy()]
    public class NacteniSaldoDoPrikazuKUhrade : AkceOtevreniHledacku
    {
        public NacteniSaldoDoPrikazuKUhrade()
        {
            TypDat = typeof(PolozkaSaldokonta);
        }

        /// <summary>
        /// Passes the parameters to the base unchanged, adding no filter. The base result is
        /// returned as it is, whatever its type.
        /// </summary>
        protected override IAXInteractive SpuseniAkce(IAXInteractive zPrvku, params object[] sParametry)
        {
            if (zPrvku.Form is FormDoklad)
            {
                var formular = (FormDoklad)zPrvku.Form;


            }

            return base.SpuseniAkce(zPrvku, sParametry);
        }


        protected override string DejNazevSerializace() { return "prikazKUhrade"; }

        public override CriteriaOperator DejFiltrHledacku()
        {
            return base.DejFiltrHledacku();
        }
        /// <summary>
        /// Follows the same flow as the product action, but it writes into the same
        /// KliceSkladovýchKaretKNacteni dictionary of the issued-order form.
        /// </summary>
        public override void PredejVyhledanouHodnotu(object hodnota)
        {
            ObjednavkaVystavena objednavka = null;
            if (this.Creator.Form is FormDoklad)
            {
                var formular = (FormDoklad)this.Creator.Form;
                if (formular.Doklad is ObjednavkaVystavena)
                {
                    objednavka = (ObjednavkaVystavena)formular.Doklad;
                }
            }

            if (objednavka != null)
            {
                if (this.InteractingObject is FormData data)
                {
                    if (this.Creator is FormDokladObjednavkyVystavene form)
                    {
                        // Keys here are IAXDataDescription objects, not ints.
                        var vybranéProdukty = data.Tabulka?.FocusedView?.GetUnboundData<IAXDataDescription, decimal>("vybrano");
                        // Each description's Key is cast to int. For example, a row whose Key is 7
                        // with 2.5 selected becomes the entry 7: 2.5, and rows with 0 are skipped.
                        form.KliceSkladovýchKaretKNacteni = vybranéProdukty.Where(x => x.Value != 0).ToDictionary(x => (int)x.Key.Key, x => Convert.ToDouble(x.Value));
                    }
                }
            }
        }

    }

    /// <summary>
    /// Only looks up the terminal. Showing and driving the payment dialog is left to whatever code
    /// assigns the two callbacks.
    /// </summary>
    public static class PlatebniTerminalSluzba
    {
        /// <summary>
        /// The payment callback. When it is not assigned, the invoke call does nothing and there is
        /// no message.
        /// </summary>
        public static Action<PlatebniTerminal, decimal, string, Doklad> ZobrazitDialog { get; set; }
        /// <summary>
        /// The refund callback, chosen when vratka is true.
        /// </summary>
        public static Action<PlatebniTerminal, decimal, string, Doklad> ZobrazitDialogVratky { get; set; }

        /// <summary>
        /// The default overload shows a message if no terminal is configured.
        /// </summary>
        public static void OdesliDoTerminalu(decimal castka, string variabilniSymbol, Doklad doklad = null)
        {
            OdesliDoTerminalu(castka, variabilniSymbol, doklad, false);
        }

        public static void OdesliDoTerminalu(decimal castka, string variabilniSymbol, Doklad doklad, bool tiseBezTerminalu)
        {
            OtevriTerminal(castka, variabilniSymbol, doklad, tiseBezTerminalu, false);
        }

        /// <summary>
        /// A refund is never tied to a document; doklad is passed as null.
        /// </summary>
        public static void VratDoTerminalu(decimal castka, string variabilniSymbol, bool tiseBezTerminalu = false)
        {
            OtevriTerminal(castka, variabilniSymbol, null, tiseBezTerminalu, true);
        }

        /// <summary>
        /// Chooses between the payment and refund callbacks. All failures are logged here and never
        /// rethrown.
        /// </summary>
        private static void OtevriTerminal(decimal castka, string variabilniSymbol, Doklad doklad, bool tiseBezTerminalu, bool vratka)
        {
            // The using declaration keeps prostor open until the try block ends, so the callback
            // runs while the terminal's data space is still alive.
            try
            {
                using DatovyProstor prostor = new DatovyProstor();

                // The workstation is matched by the local machine name. If several records match,
                // the first one is used.
                var stanice = prostor.Query<WorkStation>().FirstOrDefault(x => x.MachineName == Environment.MachineName);
                var terminal = stanice?.Terminal;

                // This also covers the case where no workstation record exists. The message is
                // suppressed when tiseBezTerminalu is true, and nothing is sent either way.
                if (terminal == null)
                {
                    if (!tiseBezTerminalu)
                    {
                        SupervisorCore.ShowDialogMessage(SupervisorCore.Translate("Není nastaven terminál."));
                    }
                    return;
                }

                (vratka ? ZobrazitDialogVratky : ZobrazitDialog)?.Invoke(terminal, castka, variabilniSymbol, doklad);
            }
            catch (Exception ex)
            {
                // Exceptions are only logged at Error severity, so the caller cannot tell that
                // sending failed.
                SupervisorCore.LogException(ex, LogSeverityEnum.Error);
            }
        }
    }

    /// <summary>
    /// Unlike the book tasks, this task passes itself to the form, which queries PozadavekNaProdukt
    /// through DSPodpodaNakupu.
    /// </summary>
    public class PodpodaNakupu : Uloha
    {
        public PodpodaNakupu()
        {
            Caption = "Podpora pro nákup";
        }

        protected override object GetFormInternal()
        {
            return new FormQuery<PozadavekNaProdukt, DSPodpodaNakupu>(this);
        }
    }

    /// <summary>
    /// Bulk invoicing of delivery notes runs in its own FormHromadnaFakturaceDL, which is created
    /// with a null argument.
    /// </summary>
    public class UlohaHromadnaFakturaceDL : Uloha
    {
        public UlohaHromadnaFakturaceDL()
        {
            Caption = "Hromadná fakturace DL";
        }

        protected override object GetFormInternal()
        {
            return new FormHromadnaFakturaceDL(null);
        }
    }
}
