/*
 * Defines a card task for JMHZHlaseni records and its form. The form adds three buttons that open
 * the focused record in the JMHZ_MH task, or open a follow-up submission of type O_Opravné or
 * S_Storno. PriAktualizaciMenu enables each button from the focused record's TypPodani prefix (R_
 * or O_) and from whether its Stav is Stornováno. Both follow-up buttons first require
 * DatumOdeslani to be set. For a correction started from an R_ record, the latest sent O_ record
 * linked to it by submission identifier becomes the source instead. OtevriHlaseniVJmhz passes
 * everything to JMHZ_MH as named parameters and closes this card once the new form opens.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Security.Cryptography;
using System.Threading.Tasks;
using Torravio.Framework;
using Torravio.Framework.Application;
using DevExpress.Spreadsheet;
using DevExpress.Xpo;
using Alvilia.Aplikace;
using Alvilia.Aplikace.Forms;
using Alvilia.Aplikace.Mzdy.Ulohy.JMHZ;

namespace Alvilia.Aplikace
{
    public class KartaJMHZHlaseni : Uloha
    {
        public KartaJMHZHlaseni()
        {
            // The name comes from AutomatickaUloha for TypUlohyEnum.Karta and the JMHZHlaseni type
            // rather than from a fixed string.
            this.Name = AutomatickaUloha.DejJmenoAutomatickeUlohy(TypUlohyEnum.Karta, typeof(JMHZHlaseni));
            this.Caption = "JMHZ hlášení";
        }

        protected override object GetFormInternal()
        {
            return new KartaJMHZHlaseniForm(this);
        }
    }

    public class KartaJMHZHlaseniForm : FormKarta<JMHZHlaseni>
    {
        public AXButtonDataField tlacitkoOtevritXmlVJmhz;
        public AXButtonDataField tlacitkoVytvoritOpravneHlaseni;
        public AXButtonDataField tlacitkoStornovatHlaseni;

        public KartaJMHZHlaseniForm(AXFormTask task = null) : base(task) { }

        /// <summary>
        /// Buttons are created and added once per form here; PriAktualizaciMenu later switches
        /// their Enabled state for the focused record.
        /// </summary>
        protected override void Init()
        {
            base.Init();

            // TLAČÍTKA - čistě tady
            this.tlacitkoOtevritXmlVJmhz = new AXButtonDataField(this);
            this.tlacitkoOtevritXmlVJmhz.Name = "tlacitkoOtevritXmlVJmhz";
            this.tlacitkoOtevritXmlVJmhz.Caption = "Otevřít/Opravit hlášení";
            this.tlacitkoOtevritXmlVJmhz.Clicked += TlacitkoOtevritXmlVJmhz_Clicked;
            this.Add(this.tlacitkoOtevritXmlVJmhz);


            this.tlacitkoVytvoritOpravneHlaseni = new AXButtonDataField(this);
            this.tlacitkoVytvoritOpravneHlaseni.Name = "tlacitkoVytvoritOpravneHlaseni";
            this.tlacitkoVytvoritOpravneHlaseni.Caption = "Vytvořit opravné hlášení";
            this.tlacitkoVytvoritOpravneHlaseni.Clicked += this.TlacitkoVytvoritOpravneHlaseni_Clicked;
            this.Add(this.tlacitkoVytvoritOpravneHlaseni);

            this.tlacitkoStornovatHlaseni = new AXButtonDataField(this);
            this.tlacitkoStornovatHlaseni.Name = "tlacitkoStornovatHlaseni";
            this.tlacitkoStornovatHlaseni.Caption = "Stornovat hlášení";
            this.tlacitkoStornovatHlaseni.Clicked += TlacitkoStornovatHlaseni_Clicked;
            this.Add(this.tlacitkoStornovatHlaseni);
        }

        /// <summary>
        /// Opening needs any focused record. A correction needs an R_ or O_ type whose Stav is not
        /// Stornováno. A cancellation needs an R_ type whose Stav is not Stornováno. For example,
        /// an O_ record in any other state enables open and correction but not cancel.
        /// </summary>
        public override void PriAktualizaciMenu()
        {
            base.PriAktualizaciMenu();

            bool mameHlaseni = this.FocusedDataObject != null;
            bool jeStornoTyp = mameHlaseni &&
                               JeTypPodaniRadne(this.FocusedDataObject.TypPodani) &&
                               this.FocusedDataObject.Stav != JMHZStavHlaseniEnum.Stornováno;

            bool mozeVytvoritOpravneHlaseni = mameHlaseni &&
                                              (JeTypPodaniRadne(this.FocusedDataObject.TypPodani) ||
                                               JeTypPodaniOpravne(this.FocusedDataObject.TypPodani)) &&
                                              this.FocusedDataObject.Stav != JMHZStavHlaseniEnum.Stornováno;

            // The null checks let this run even when a button field has not been assigned.
            if (this.tlacitkoOtevritXmlVJmhz != null)
            {
                this.tlacitkoOtevritXmlVJmhz.Enabled = mameHlaseni;
            }
            if (this.tlacitkoVytvoritOpravneHlaseni != null)
            {
                this.tlacitkoVytvoritOpravneHlaseni.Enabled = mozeVytvoritOpravneHlaseni;
            }
            if (this.tlacitkoStornovatHlaseni != null)
            {
                this.tlacitkoStornovatHlaseni.Enabled = jeStornoTyp;
            }

        }

        /// <summary>
        /// Reopens the focused record with its own TypPodani, leaving jenHlavicka and
        /// vyberNutnyPredOdeslanim false and giving no separate source record.
        /// </summary>
        private async void TlacitkoOtevritXmlVJmhz_Clicked(object sender, EventArgs e)
        {
            if (this.FocusedDataObject == null) return;

            await this.OtevriHlaseniVJmhz(this.FocusedDataObject.TypPodani);
        }

        /// <summary>
        /// Only R_ and O_ records may be corrected, and the record must have a DatumOdeslani. For
        /// an R_ record, the latest sent correction linked to it is passed as the source. Setting
        /// vyberNutnyPredOdeslanim to true makes OtevriHlaseniVJmhz look up unaccepted form IDs
        /// first.
        /// </summary>
        private async void TlacitkoVytvoritOpravneHlaseni_Clicked(object sender, EventArgs e)
        {
            if (this.FocusedDataObject == null) return;

            if (!JeTypPodaniRadne(this.FocusedDataObject.TypPodani) &&
                !JeTypPodaniOpravne(this.FocusedDataObject.TypPodani))
            {
                return;
            }

            if (!this.JeHlaseniOdeslaneProNavazujiciPodani()) return;

            var zdrojoveHlaseni = this.NajdiZdrojoveHlaseniProOpravnePodani();

            await this.OtevriHlaseniVJmhz(JMHZTypPodaniEnum.O_Opravné, false, true, zdrojoveHlaseni);
        }

        /// <summary>
        /// Cancellation starts only from an R_Řádné record that has a DatumOdeslani. It opens the
        /// focused record as S_Storno with jenHlavicka set to true.
        /// </summary>
        private async void TlacitkoStornovatHlaseni_Clicked(object sender, EventArgs e)
        {
            if (this.FocusedDataObject == null) return;

            if (this.FocusedDataObject.TypPodani != JMHZTypPodaniEnum.R_Řádné) return;

            if (!this.JeHlaseniOdeslaneProNavazujiciPodani()) return;


            await this.OtevriHlaseniVJmhz(JMHZTypPodaniEnum.S_Storno, true);

        }

        /// <summary>
        /// Returns true when the focused record has a DatumOdeslani. Otherwise it shows a message
        /// and returns false, which stops the calling handler; a null focused record also ends up
        /// here.
        /// </summary>
        private bool JeHlaseniOdeslaneProNavazujiciPodani()
        {
            if (this.FocusedDataObject?.DatumOdeslani != null)
            {
                return true;
            }

            SupervisorCore.ShowDialogMessage(
                "Pokud chcete vytvořit navazující hlášení, zadejte datum odeslání hlášení, ze kterého navazujete."
            );

            return false;
        }
      

        /// <summary>
        /// Classifies by the enum member's name prefix rather than by value, so any member whose
        /// name starts with R_ counts; null gives false.
        /// </summary>
        private static bool JeTypPodaniRadne(JMHZTypPodaniEnum? typPodani)
        {
            if (!typPodani.HasValue)
            {
                return false;
            }

            return typPodani.Value.ToString().StartsWith("R_", StringComparison.OrdinalIgnoreCase);
        }

        /// <summary>
        /// Same rule as JeTypPodaniRadne, applied to the O_ prefix.
        /// </summary>
        private static bool JeTypPodaniOpravne(JMHZTypPodaniEnum? typPodani)
        {
            if (!typPodani.HasValue)
            {
                return false;
            }

            return typPodani.Value.ToString().StartsWith("O_", StringComparison.OrdinalIgnoreCase);
        }


        /// <summary>
        /// A null or non-R_ record is its own source. For an R_ record, the newest sent correction
        /// is used, falling back to the R_ record itself when none is found.
        /// </summary>
        private JMHZHlaseni NajdiZdrojoveHlaseniProOpravnePodani()
        {
            var hlaseni = this.FocusedDataObject;
            if (hlaseni == null || !JeTypPodaniRadne(hlaseni.TypPodani))
            {
                return hlaseni;
            }

            return this.NajdiPosledniOdeslaneOpravneHlaseni(hlaseni) ?? hlaseni;
        }

        /// <summary>
        /// Returns null when there is no session or the R_ record has no usable IdPodani, since
        /// nothing could then be matched.
        /// </summary>
        private JMHZHlaseni NajdiPosledniOdeslaneOpravneHlaseni(JMHZHlaseni radneHlaseni)
        {
            if (radneHlaseni?.Session == null)
            {
                return null;
            }

            var idRadnehoPodani = NormalizujIdentifikator(radneHlaseni.IdPodani);
            if (string.IsNullOrWhiteSpace(idRadnehoPodani))
            {
                return null;
            }

            // The database query keeps only sent records with the same Rok and Mesic. It narrows
            // by VariabilniSymbol only when the R_ record has one.
            var kandidati = radneHlaseni.Session.Query<JMHZHlaseni>()
                .Where(x => x.Rok == radneHlaseni.Rok && x.Mesic == radneHlaseni.Mesic)
                .Where(x => x.DatumOdeslani.HasValue);

            if (!string.IsNullOrWhiteSpace(radneHlaseni.VariabilniSymbol))
            {
                kandidati = kandidati.Where(x => x.VariabilniSymbol == radneHlaseni.VariabilniSymbol);
            }

            // Type and link checks run in memory after ToList because they call helper methods.
            // Ties on DatumOdeslani go to the higher PoradiOpravy, then the higher Oid; two
            // corrections with equal DatumOdeslani and PoradiOpravy 1 and 2 yield the one with 2.
            return kandidati
                .ToList()
                .Where(x => JeTypPodaniOpravne(x.TypPodani))
                .Where(x => JeNavazujiciHlaseniKRadnemu(x, idRadnehoPodani))
                .OrderByDescending(x => x.DatumOdeslani ?? DateTime.MinValue)
                .ThenByDescending(x => x.PoradiOpravy)
                .ThenByDescending(x => x.Oid)
                .FirstOrDefault();
        }

        /// <summary>
        /// A record is linked when its normalized IdRadnehoPodani equals the R_ identifier,
        /// ignoring case. A record without IdRadnehoPodani is compared on its own IdPodani instead.
        /// </summary>
        private static bool JeNavazujiciHlaseniKRadnemu(JMHZHlaseni hlaseni, string idRadnehoPodani)
        {
            if (hlaseni == null || string.IsNullOrWhiteSpace(idRadnehoPodani))
            {
                return false;
            }

            var idRadnehoPodaniOpravneho = NormalizujIdentifikator(hlaseni.IdRadnehoPodani);
            var idPodaniOpravneho = NormalizujIdentifikator(hlaseni.IdPodani);

            return string.Equals(idRadnehoPodaniOpravneho, idRadnehoPodani, StringComparison.OrdinalIgnoreCase) ||
                   (string.IsNullOrWhiteSpace(idRadnehoPodaniOpravneho) &&
                    string.Equals(idPodaniOpravneho, idRadnehoPodani, StringComparison.OrdinalIgnoreCase)); // starší záznamy
        }

        /// <summary>
        /// Blank input becomes null; otherwise outer whitespace and then outer braces are stripped,
        /// so " {AB12} " becomes "AB12".
        /// </summary>
        private static string NormalizujIdentifikator(string hodnota)
        {
            return string.IsNullOrWhiteSpace(hodnota) ? null : hodnota.Trim().Trim('{', '}');
        }

        /// <summary>
        /// Asks Yes/No with a warning icon and returns true only for Yes. It is reached when the
        /// unaccepted-form lookup returned null.
        /// </summary>
        private bool PotvrdVytvoreniOpravnehoBezProtokoluKompletnosti()
        {
            return SupervisorCore.ShowDialogMessage(
                "K řádnému hlášení se nepodařilo dohledat výsledek dotazu DZMH ani protokol o kompletnosti. " +
                "Bez nich nelze bezpečně určit, které formuláře mají být v opravném hlášení jako R a které jako O." +
                Environment.NewLine + Environment.NewLine +
                "Chcete přesto pokračovat?",
                "",
                SupervisorCore.AXDialogButtons.YesNo,
                SupervisorCore.AXDialogIcons.Warning) == SupervisorCore.AXDialogResultEnum.Yes;
        }


        /// <summary>
        /// When given, zdrojoveHlaseni replaces the focused record as the one whose Oid is passed.
        /// jenHlavicka and vyberNutnyPredOdeslanim go to JMHZ_MH unchanged.
        /// </summary>
        private async Task OtevriHlaseniVJmhz(JMHZTypPodaniEnum typPodani, bool jenHlavicka = false, bool vyberNutnyPredOdeslanim = false, JMHZHlaseni zdrojoveHlaseni = null)
        {
            var hlaseniProOtevreni = zdrojoveHlaseni ?? this.FocusedDataObject;
            if (hlaseniProOtevreni == null) return;

            List<string> neprijateIdFormulare = null;
            // Only an O_ request with vyberNutnyPredOdeslanim looks up unaccepted form IDs. The
            // finally block hides the wait window even when the lookup throws.
            if (vyberNutnyPredOdeslanim && JeTypPodaniOpravne(typPodani))
            {
                SupervisorCore.ShowWaitWindow("Hledám výsledek JMHZ podání...", string.Empty);
                try
                {
                    neprijateIdFormulare = await ChovaniJMHZHlaseni.NajdiNeprijateIdFormulareZVysledkuKonkretnihoHlaseni(hlaseniProOtevreni);
                }
                finally
                {
                    SupervisorCore.HideWaitForm();
                }

                // A null list means no result was found, and the user must confirm before going
                // on; an empty list passes without asking.
                if (neprijateIdFormulare == null && !this.PotvrdVytvoreniOpravnehoBezProtokoluKompletnosti())
                {
                    return;
                }
            }

            var task = new Alvilia.Aplikace.Mzdy.Ulohy.JMHZ.JMHZ_MH();

            // IDs go over as one semicolon-joined string with blank entries dropped, so ["A", "",
            // "B"] becomes "A;B". When no lookup ran, an empty string is passed.
            var f = await task.RunEx(
                new NamedParameter { Name = "JMHZHlaseniOid", Value = hlaseniProOtevreni.Oid },
                new NamedParameter { Name = "JMHZTypPodani", Value = (int)typPodani },
                new NamedParameter { Name = "JMHZJenHlavicka", Value = jenHlavicka },
                new NamedParameter { Name = "JMHZVyberNutnyPredOdeslanim", Value = vyberNutnyPredOdeslanim },
                new NamedParameter { Name = "JMHZNeprijateIdFormulare", Value = neprijateIdFormulare == null ? string.Empty : string.Join(";", neprijateIdFormulare.Where(x => !string.IsNullOrWhiteSpace(x))) }
            );

            f?.Show();

            // Pokud se podařilo uloha spustit a formulář otevřít zavřu kartu. Pokud se něco pokazilo, karta se nezavře.
            // Musím ji zavřít programově.
            if (f != null)
                this.Close(true, false);
        }

    }
}
