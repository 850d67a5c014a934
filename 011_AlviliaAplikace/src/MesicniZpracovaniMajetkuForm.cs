/*
 * Runs the monthly asset closing on the most recent UzaverkaMajetku record. Init loads that record
 * and closes the form if there is none. It then stamps the start time and user, builds the fields
 * and buttons, counts the period's change documents and sets which buttons are enabled. Each
 * button handler either calls a BLMajetek operation or moves the closing to another accounting
 * month, then updates the record's flags and recounts the documents. Most handlers finish in
 * UlozitZmeny, which puts a new entry at the top of the protocol memo, saves the data space and
 * refreshes the controls. The two counters are shared state: NastavPoctyZuctovanychDokladu must
 * refresh them before NastavControlsUzaverky reads them.
 */
using Torravio.Framework.Application;
using System;
using Torravio.Framework;
using static Torravio.Framework.SupervisorCore;
using Alvilia.Aplikace.Forms;
using System.Linq;

namespace Alvilia.Aplikace
{
    public class MesicniZpracovaniMajetkuForm : FormKlasik
    {

        //Struktura

        private AXTextDataField textBoxRok;
        private AXTextDataField textBoxMesic;
        private AXCaptionDataField captionAktualniObdobi;
        private AXButtonDataField buttonPredchoziMesic;
        private AXButtonDataField buttonVypocistOdpisy;
        private AXButtonDataField buttonStornovatOdpisy;
        private AXButtonDataField buttonZuctujMajetek;
        private AXButtonDataField buttonOductujMajetek;
        private AXButtonDataField buttonDalsiMesic;
        private AXMemoDataField MemoDataFieldProtokol;
        private AXCaptionDataField CaptioContolZuctovanoDokladu;
        private AXTextDataField texBoxZuctovanoDokladu;
        /// <summary>
        /// The closing record every handler works on. Its Mesic decides the date range for all
        /// document counts and queries. Handlers return or do nothing when it is null.
        /// </summary>
        private UzaverkaMajetku uzaverka;
        /// <summary>
        /// Counts every ZmenaMajetku dated in the current month that is already posted
        /// (JeZuctovan), with no JeUcetniDoklad filter.
        /// </summary>
        private int zuctovanychDokladu = 0;
        /// <summary>
        /// Counts only accounting documents (JeUcetniDoklad) in the current month that are not yet
        /// posted. This value alone decides whether posting and month closing are allowed.
        /// </summary>
        private int nezuctovanychDokladu = 0;

        public MesicniZpracovaniMajetkuForm(AXFormTask task = null) : base(task)
        {

        }

        protected override void Init()
        {
            base.Init();

            // The record with the highest Oid is taken as the latest closing. FirstOrDefault
            // yields null when no closing record exists.
            uzaverka = DatovyProstor.Query<UzaverkaMajetku>().OrderByDescending(x => x.Oid).FirstOrDefault();
            if (uzaverka == null)
            {
                SupervisorCore.ShowDialogMessage("Nenalezen zápis o poslední uzávěrce majetku", "", AXDialogButtons.OK);
                // The return after Close is required because the rest of Init dereferences
                // uzaverka.Mesic.
                Close(true);
                return;
            }
            // The start time and user are set on the entity only. They are persisted later, when
            // UlozitZmeny saves the data space.
            uzaverka.ProbihaOd = DateTime.Now;
            uzaverka.SpustilUzivatel = Uzivatel.DejPrihlasenehoUzivatele(DatovyProstor.Session);


            textBoxRok = new AXTextDataField(this, "textBoxRok")
            {
                Caption = "Rok"
            }; this.Add(textBoxRok);
            // Year and month are set again by NastavControlsUzaverky after every successful save,
            // so they follow month changes.
            textBoxRok.Data = uzaverka.Mesic.UcetniRok.Rok;

            textBoxMesic = new AXTextDataField(this, "textBoxMesic")
            {
                Caption = "Měsíc"
            }; this.Add(textBoxMesic);
            textBoxMesic.Data = uzaverka.Mesic.Cislo;



            captionAktualniObdobi = new AXCaptionDataField(this, "captionAktualniObdobi")
            {
                Caption = "Aktuální období zpracování"
            }; this.Add(captionAktualniObdobi);
            captionAktualniObdobi.Data = uzaverka.Mesic.ThisString;
            
            CaptioContolZuctovanoDokladu = new AXCaptionDataField(this, "CaptioContolZuctovanoDokladu")
            {
                Caption = "Stav zúčtování změn"
            }; this.Add(CaptioContolZuctovanoDokladu);
            // For this field, NastavControlsUzaverky fills the Caption with the document counts
            // rather than the Data.
            CaptioContolZuctovanoDokladu.Data = "";

            buttonPredchoziMesic = new AXButtonDataField(this, "buttonPredchoziMesic")
            {
                Caption = "Návrat"
            }; this.Add(buttonPredchoziMesic);
            buttonPredchoziMesic.Clicked += ButtonPredchoziMesic_Clicked;

            buttonVypocistOdpisy = new AXButtonDataField(this, "buttonVypocistOdpisy")
            {
                Caption = "Vytvořit odpisy"
            }; this.Add(buttonVypocistOdpisy);
            buttonVypocistOdpisy.Clicked += ButtonVypocistOdpisy_Clicked;

            buttonStornovatOdpisy = new AXButtonDataField(this, "buttonStornovatOdpisy")
            {
                Caption = "Stornovat odpisy"
            }; this.Add(buttonStornovatOdpisy);
            buttonStornovatOdpisy.Clicked += ButtonStornovatOdpisy_Clicked;

            buttonZuctujMajetek = new AXButtonDataField(this, "buttonZuctujMajetek")
            {
                Caption = "Zúčtovat změny"
            }; this.Add(buttonZuctujMajetek);
            buttonZuctujMajetek.Clicked += ButtonZuctujMajetek_Clicked;

            buttonOductujMajetek = new AXButtonDataField(this, "buttonOductujMajetek")
            {
                Caption = "Stornovat zúčtování"
            }; this.Add(buttonOductujMajetek);
            buttonOductujMajetek.Clicked += ButtonOductujMajetek_Clicked;

            buttonDalsiMesic = new AXButtonDataField(this, "buttonDalsiMesic")
            {
                Caption = "Uzavřít"
            }; this.Add(buttonDalsiMesic);
            buttonDalsiMesic.Clicked += ButtonDalsiMesic_Clicked;

            texBoxZuctovanoDokladu = new AXTextDataField(this, "texBoxZuctovanoDokladu")
            {
                Caption = "Zúčtováno"
            }; this.Add(texBoxZuctovanoDokladu);
            texBoxZuctovanoDokladu.Data = "";

            MemoDataFieldProtokol = new AXMemoDataField(this, "MemoDataFieldProtokol")
            {
                Caption = "Protokol"
            }; this.Add(MemoDataFieldProtokol);

            // The counts must be loaded before NastavControlsUzaverky, because the enabled states
            // and the Zuctovano flag are derived from them.
            NastavPoctyZuctovanychDokladu();
            NastavControlsUzaverky();

        }

        /// <summary>
        /// Moves the closing forward to the next month once depreciation is done and nothing is
        /// left unposted. The button is enabled only in that state.
        /// </summary>
        private void ButtonDalsiMesic_Clicked(object sender, EventArgs e)
        {
            string zprava = "";
            if (uzaverka != null)
            {
                var aktUcetniMesis = uzaverka.Mesic;
                if (aktUcetniMesis != null)
                {
                    // The next month is the earliest DatumOd strictly after the current month's
                    // DatumOd; when none is found, the closing stays on the current month.
                    var dalsiMesic = DatovyProstor.Query<UcetniMesic>()
                        .Where(x => x.DatumOd > aktUcetniMesis.DatumOd && x.Typ == TypUcetnihoMesiceEnum.MěsíčníObrat)
                        .OrderBy(x =>  x.DatumOd)
                        .FirstOrDefault();
                    if (dalsiMesic == null)
                    {
                        SupervisorCore.ShowDialogMessage("Nenalezen další účetní měsíc", "", AXDialogButtons.OK, AXDialogIcons.Warning);
                        return;
                    }

                    // The new month starts fresh: state Otevřeno, with depreciation, posting and
                    // completion all cleared. This re-enables the create-depreciation and return
                    // buttons.
                    uzaverka.Mesic = dalsiMesic;
                    uzaverka.Stav = StavUzaverkyMajetkuEnum.Otevřeno;
                    uzaverka.VypoctenyOdpisy = false;
                    uzaverka.Zuctovano = false;
                    uzaverka.UzaverkaDokoncena = false;
                    // Recounting here means the Zuctovano flag and the buttons reflect the new
                    // month's documents after the save.
                    NastavPoctyZuctovanychDokladu();

                    zprava += $"Přechod do období zpracování majetku {uzaverka.Mesic.UcetniRok}/{uzaverka.Mesic.Cislo}";

                    UlozitZmeny("Měsíční uzavření evidence majetku", zprava);
                }
            }


            SupervisorCore.HideWaitForm();

        }

        /// <summary>
        /// Reverses the posting of change documents. A failure only shows a warning, and the
        /// recount and save still run, so any partial result and its message are logged.
        /// </summary>
        private void ButtonOductujMajetek_Clicked(object sender, EventArgs e)
        {
            string zprava = "";
            if (uzaverka == null) return;

            if (!BLMajetek.OductujZmenoveDOklady(uzaverka, ref zprava))
            {
                SupervisorCore.ShowDialogMessage("Nepodařilo se odúčtovát změnové doklady", "", AXDialogButtons.OK, AXDialogIcons.Warning);
            }
            NastavPoctyZuctovanychDokladu();
            // Zuctovano follows the unposted count: for example, 2 unposted leaves it false and 0
            // makes it true. NastavControlsUzaverky applies the same rule again after the save.
            if (nezuctovanychDokladu > 0)
                uzaverka.Zuctovano = false;
            else
                uzaverka.Zuctovano = true;
            UlozitZmeny("Odúčtování změnových dokladů", zprava);
            SupervisorCore.HideWaitForm();
        }

        /// <summary>
        /// Posts the period's change documents. As with reversal, a failed call still leads to a
        /// recount, a Zuctovano update and a protocol entry.
        /// </summary>
        private void ButtonZuctujMajetek_Clicked(object sender, EventArgs e)
        {
            string zprava = "";
            if (uzaverka == null) return;

            if (!BLMajetek.ZuctujZmenoveDOklady(uzaverka, ref zprava))
            {
                SupervisorCore.ShowDialogMessage("Nepodařilo se zúčtovát změnové doklady", "", AXDialogButtons.OK, AXDialogIcons.Warning);
            }
            NastavPoctyZuctovanychDokladu();
            if (nezuctovanychDokladu > 0)
                uzaverka.Zuctovano = false;
            else
                uzaverka.Zuctovano = true;

            UlozitZmeny("Zúčtování změnových dokladů", zprava);

        }

        /// <summary>
        /// Cancels the depreciation document. On success the closing returns to Otevřeno and
        /// VypoctenyOdpisy is cleared, which re-enables creating depreciation and the return to the
        /// previous month.
        /// </summary>
        private void ButtonStornovatOdpisy_Clicked(object sender, EventArgs e)
        {
            string zprava = "";
            if (uzaverka == null) return;

            if (BLMajetek.StornujDokladUcetniOdpisy(uzaverka, ref zprava))
            {
                uzaverka.Stav = StavUzaverkyMajetkuEnum.Otevřeno;
                uzaverka.VypoctenyOdpisy = false;
            }
            else
            {
                SupervisorCore.ShowDialogMessage("Nezdařilo se storno odpisů", "", AXDialogButtons.OK, AXDialogIcons.Warning);
            }
            NastavPoctyZuctovanychDokladu();
            UlozitZmeny("Storno odpisů", zprava);

        }

        /// <summary>
        /// Creates the accounting depreciation document for the month. It first checks that assets
        /// retired in the month have no remaining accounting balance.
        /// </summary>
        private void ButtonVypocistOdpisy_Clicked(object sender, EventArgs e)
        {
            string zprava = "";
            if (uzaverka == null) return;

            var space = uzaverka.DatovyProstor;

            var kontrolaVyrazeni = "";


            // Selects rows of accounting documents dated within the month (both bounds inclusive)
            // whose change type is retirement at input price.
            var vsechnaVyrazeni = space.Query<RadekZmenaMajetku>().Where(
                x => x.Doklad.JeUcetniDoklad
                && x.DruhZmeny.DruhZmenyUcetni == CastkaZmenyMajetkuEnum.Vyřazení_vstupní_cena
                && x.Doklad.Datum >= uzaverka.Mesic.DatumOd
                && x.Doklad.Datum <= uzaverka.Mesic.DatumDo
                );

            foreach (var vyrazeni in vsechnaVyrazeni)
            {
                // A retired asset whose accounting balance is still non-zero is added to the check
                // list, together with its document and balance.
                if (vyrazeni.Majetek.ZustatekUcetni != 0)
                {
                    kontrolaVyrazeni += $"Doklad {vyrazeni.Doklad.ThisString} majetek {vyrazeni.Majetek.ThisString}{Environment.NewLine} - po vyřazení účetní zůstatek {vyrazeni.Majetek.ZustatekUcetni}{Environment.NewLine}";
                    zprava = kontrolaVyrazeni + Environment.NewLine + MemoDataFieldProtokol.Data?.ToString() + zprava;
                }
            }
            bool pokracovat = true;
            // When anything was listed, the user must confirm with Yes. Answering No skips
            // creating the depreciation, but the protocol entry and the save still happen.
            if (!string.IsNullOrWhiteSpace(kontrolaVyrazeni))
            {
                kontrolaVyrazeni = $"Kontrola dokladů vyřazení{Environment.NewLine}{kontrolaVyrazeni}";
                zprava = kontrolaVyrazeni + Environment.NewLine + MemoDataFieldProtokol.Data?.ToString() + zprava;
                pokracovat = SupervisorCore.ShowDialogMessage($"{kontrolaVyrazeni}{Environment.NewLine}{Environment.NewLine}Zúčtovat?", "Kontrola vyřazení", AXDialogButtons.YesNo, AXDialogIcons.Question) ==  AXDialogResultEnum.Yes;

            }
            if (pokracovat)
            {
                // On success the state becomes Probíhá_uzávěrka and VypoctenyOdpisy becomes true.
                // This disables creation and the return, and enables cancellation while no
                // document is posted.
                if (BLMajetek.VytvorDokladUcetniOdpisy(uzaverka, ref zprava))
                {
                    NastavPoctyZuctovanychDokladu();
                    uzaverka.Stav = StavUzaverkyMajetkuEnum.Probíhá_uzávěrka;
                    uzaverka.VypoctenyOdpisy = true;
                }
                else
                {
                    SupervisorCore.ShowDialogMessage("Nezdařilo se vytvoření odpisů", "", AXDialogButtons.OK, AXDialogIcons.Warning);
                }
            }


            UlozitZmeny("Vypočteny účetní odpisy", zprava);

        }

        /// <summary>
        /// Steps back to the previous month. The button is enabled only while the current month has
        /// no depreciation calculated.
        /// </summary>
        private void ButtonPredchoziMesic_Clicked(object sender, EventArgs e)
        {
            string zprava = "";
            if (uzaverka != null)
            {
                var aktUcetniMesis = uzaverka.Mesic;
                if (aktUcetniMesis != null)
                {
                    // The previous month is the one with the latest DatumDo among months starting
                    // before the current one; when none is found, the closing stays on the current
                    // month.
                    var predchoziMesic = DatovyProstor.Query<UcetniMesic>()
                        .Where(x => x.DatumOd < aktUcetniMesis.DatumOd && x.Typ == TypUcetnihoMesiceEnum.MěsíčníObrat)
                        .OrderByDescending(x => x.DatumDo)
                        .FirstOrDefault();
                    if (predchoziMesic == null)
                    {
                        SupervisorCore.ShowDialogMessage("Nenalezen předchozí účetní měsíc", "", AXDialogButtons.OK, AXDialogIcons.Warning);
                        return;
                    }

                    uzaverka.Mesic = predchoziMesic;
                    // The earlier month is reopened as already processed: depreciation calculated
                    // and posted. The posted flag is then re-derived from the counts when the
                    // controls refresh.
                    uzaverka.Stav = StavUzaverkyMajetkuEnum.Probíhá_uzávěrka;
                    uzaverka.VypoctenyOdpisy = true;
                    uzaverka.Zuctovano = true;
                    NastavPoctyZuctovanychDokladu();

                    zprava += $"Návrat na období zpracování majetku {uzaverka.Mesic.UcetniRok}/{uzaverka.Mesic.Cislo}";

                    UlozitZmeny("Storno uzávěrky", zprava);

                }
            }
        }

        /// <summary>
        /// Writes one protocol entry and saves. The new text is a timestamp in the universal
        /// sortable "u" format plus the step name, then the description if there is one, then a
        /// blank line and the previous protocol, so the newest entry is on top.
        /// </summary>
        private bool UlozitZmeny(string krok, string popis)
        {
            SupervisorCore.ShowWaitWindow($"Ukládají se změny");
            var navratoyProtokol = MemoDataFieldProtokol.Data as string;

            MemoDataFieldProtokol.Data = $"{DateTime.Now.ToString("u")} {krok}";

            MemoDataFieldProtokol.Data += Environment.NewLine;

            if (!string.IsNullOrWhiteSpace(popis))
            {
                MemoDataFieldProtokol.Data += $"{popis}";
                MemoDataFieldProtokol.Data += Environment.NewLine;

            }


            if (!string.IsNullOrWhiteSpace(navratoyProtokol))
            {
                MemoDataFieldProtokol.Data += Environment.NewLine;
                MemoDataFieldProtokol.Data += $"{navratoyProtokol}";
            }

            // On a successful save the controls are refreshed. On failure the exception message is
            // shown and the form is closed, so no further steps run on the unsaved state.
            var ok = DatovyProstor.Ulozit();
            if (ok)
                NastavControlsUzaverky();
            else
            {
                SupervisorCore.ShowDialogMessage($"Neočekávaná chyba při dončení akce:{Environment.NewLine}{DatovyProstor.Exception?.Message}", "", AXDialogButtons.OK);
                Close(true);
            }
            SupervisorCore.HideWaitForm();
            return ok;
        }



        /// <summary>
        /// Derives every button's enabled state and the count displays from the record's flags and
        /// the two counters. It also writes Zuctovano back onto the record.
        /// </summary>
        private void NastavControlsUzaverky()
        {
            textBoxRok.Data = uzaverka.Mesic.UcetniRok.Rok;
            textBoxMesic.Data = uzaverka.Mesic.Cislo;
         

            if (!uzaverka.VypoctenyOdpisy)
                buttonVypocistOdpisy.Enabled = true;
            else
                buttonVypocistOdpisy.Enabled = false;

            // Cancelling depreciation requires calculated depreciation and no posted change
            // documents in the month. Any posted document blocks it.
            if ((uzaverka.VypoctenyOdpisy) && (zuctovanychDokladu == 0))
                buttonStornovatOdpisy.Enabled = true;
            else
                buttonStornovatOdpisy.Enabled = false;

            texBoxZuctovanoDokladu.Data = $"nezúčtováno {nezuctovanychDokladu} / zúčtováno {zuctovanychDokladu}";
            CaptioContolZuctovanoDokladu.Caption = $"Změnové doklady - nezúčtováno {nezuctovanychDokladu} / zúčtováno {zuctovanychDokladu}";


            // Posting is offered only while unposted accounting documents remain. The record's
            // Zuctovano flag is overwritten to match, and that change is persisted by the next
            // save.
            if (nezuctovanychDokladu > 0)
            {
                buttonZuctujMajetek.Enabled = true;
                uzaverka.Zuctovano = false;

            }
            else
            {
                buttonZuctujMajetek.Enabled = false;
                uzaverka.Zuctovano = true;

            }

            if (zuctovanychDokladu > 0)
                buttonOductujMajetek.Enabled = true;
            else
                buttonOductujMajetek.Enabled = false;


            // Closing the month requires calculated depreciation and zero unposted documents. For
            // example, with 3 unposted and 2 posted, Zúčtovat and Stornovat zúčtování are enabled
            // and Uzavřít is not.
            if (nezuctovanychDokladu == 0 && uzaverka.VypoctenyOdpisy)
                buttonDalsiMesic.Enabled = true;
            else
                buttonDalsiMesic.Enabled = false;

            // Returning to the previous month is possible only before depreciation is calculated.
            if (!uzaverka.VypoctenyOdpisy)

                buttonPredchoziMesic.Enabled = true;
            else
                buttonPredchoziMesic.Enabled = false;
        }

        /// <summary>
        /// Both counts use the current month's DatumOd and DatumDo as inclusive bounds on the
        /// document date. Only the unposted count is limited to accounting documents.
        /// </summary>
        private void NastavPoctyZuctovanychDokladu()
        {
            zuctovanychDokladu = DatovyProstor.Query<ZmenaMajetku>().Where(x => x.JeZuctovan && x.Datum >= uzaverka.Mesic.DatumOd
                                                            && x.Datum <= uzaverka.Mesic.DatumDo).Count();
            
            nezuctovanychDokladu = DatovyProstor.Query<ZmenaMajetku>().Where(x => x.JeUcetniDoklad && !x.JeZuctovan && x.Datum >= uzaverka.Mesic.DatumOd
                                                            && x.Datum <= uzaverka.Mesic.DatumDo).Count();
        }


    }
}
