/*
 * Lists received orders and adds order imports, bulk dispatch actions and an HS_Obj number check
 * to the list's action menu. GenerujMenu builds an Import menu and adds action buttons according
 * to flags in SupervisorKlasikCore.Nastaveni. Each click handler runs an import, a batch job or a
 * follow-up form, reports any exception through SupervisorCore.ShowException and hides the wait
 * window in finally. The HS_Obj check reads the keys of the selected rows and loads their HS_Obj
 * values in batches. Static helpers then parse those values, find the gaps between the numbers and
 * build a text report.
 */
using Alvilia.Komunikace.Core;
using Torravio.Framework;
using Torravio.Framework.Application;
using Torravio.Framework.Core;
using Alvilia.Aplikace.Forms;
using Octokit;
using SkiaSharp;


using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Windows.Forms;
using static Torravio.Framework.Application.AXControl;
using static Alvilia.Aplikace.SupervisorKlasikCore;
using static Torravio.Framework.SupervisorCore;

namespace Alvilia.Aplikace
{
    public class FormKnihaObjednavekDoslych : FormKniha<ObjednavkaDosla>
    {
        /// <summary>
        /// Bulk-action buttons stay null when their Nastaveni flag is off, because GenerujMenu
        /// creates them only inside those checks.
        /// </summary>
        AXMenuButton TlacitkoHromadnéVybaveniDL;
        AXMenuButton TlacitkoHromadnaRezervace;
        AXMenuButton TlacitkoHromadnéWorkflow;
        AXMenuButton TlacitkoKontrolaCiselHsObj;
        public FormKnihaObjednavekDoslych(AXFormTask task = null) : base(task)
        {
        }

        public override void GenerujMenu()
        {
            base.GenerujMenu();
            var menuImport = new AXMenu(this, "import") { Enabled = true, Caption = "Import", ImageName = "MoveDown" };
            var tlacitkoImportEshop = new AXMenuButton(this, "shoptet") { Enabled = true, Caption = "Import z eshopu" };
            tlacitkoImportEshop.Clicked += ImportEshop_Clicked;
            menuImport.Items.Add(tlacitkoImportEshop);
            var tlacitkoEDI = new AXMenuButton(this, "edi") { Enabled = true, Caption = "Import z EDI" };
            tlacitkoEDI.Clicked += ImportEDI_Clicked;
            menuImport.Items.Add(tlacitkoEDI);

            // The Import menu, holding the eshop and EDI buttons, is appended to AkceGroup after
            // the inherited menu items.
            AkceGroup.Items.Add(menuImport);

            // The three dispatch buttons appear only when Akce_OD_VychystaniProduktu is set. The
            // Vlastní přeprava button is wired to the same handler as Vyskladnit a odeslat.
            if (SupervisorKlasikCore.Nastaveni.Akce_OD_VychystaniProduktu)
            {
                TlacitkoHromadnaRezervace = PridejTlacitkoAkce("Vyzvat k odběru", TlacitkoHromadnaRezervace_Clicked, "Announcement");
                TlacitkoHromadnaRezervace.ImageVisibility = AXImageVisibilityEnum.Any;
                TlacitkoHromadnaRezervace.Enabled = true;

                TlacitkoHromadnéVybaveniDL = PridejTlacitkoAkce("Vyskladnit a odeslat", TlacitkoHromadnéVybaveniDL_Clicked, "DrillDown");
                TlacitkoHromadnéVybaveniDL.ImageVisibility = AXImageVisibilityEnum.Any;
                TlacitkoHromadnéVybaveniDL.Enabled = true;

                var tlacitkoVlastniPreprava = PridejTlacitkoAkce("Vlastní přeprava", TlacitkoHromadnéVybaveniDL_Clicked,"Map");
                tlacitkoVlastniPreprava.ImageVisibility = AXImageVisibilityEnum.Any;
                tlacitkoVlastniPreprava.Enabled = true;
            }
            if (SupervisorKlasikCore.Nastaveni.Akce_OD_KontrolaStavuNevybavenychObjednavek)
            {
                TlacitkoHromadnéWorkflow = PridejTlacitkoAkce("Zkontrolovat stavy nevybavených objednávek", TlacitkoHromadnéWorkflow_Clicked, "Convert");
                TlacitkoHromadnéWorkflow.ImageVisibility = AXImageVisibilityEnum.Any;
                TlacitkoHromadnéWorkflow.Enabled = true;
            } 
            // The HS_Obj check is also left out whenever FormJakoHledacek is true.
            if (SupervisorKlasikCore.Nastaveni.Akce_OD_KontrolaCiselHsObj && !FormJakoHledacek)
            {
                TlacitkoKontrolaCiselHsObj = PridejTlacitkoAkce("Zkontrolovat čísla HS_Obj", TlacitkoKontrolaCiselHsObj_Clicked, "outlook%20inspired/spellcheck");
                TlacitkoKontrolaCiselHsObj.ImageVisibility = AXImageVisibilityEnum.Any;
                TlacitkoKontrolaCiselHsObj.Enabled = true;
            }
        }

        private void TlacitkoKontrolaCiselHsObj_Clicked(object sender, EventArgs e)
        {
            try
            {
                // Keys of the loaded selected rows are cast to int and de-duplicated. An empty
                // selection ends with an information message before any wait window is shown.
                var oidy = Tabulka.SelectedDataObjectsLoaded.Select(x => (int)x.Key).Distinct().ToArray();

                if (oidy.Length == 0)
                {
                    SupervisorCore.ShowDialogMessage("Nejsou označeny žádné objednávky.", "Kontrola čísel HS_Obj", AXDialogButtons.OK, AXDialogIcons.Information);
                    return;
                }

                SupervisorCore.ShowWaitWindow("Kontroluji čísla HS_Obj ...");

                var hodnoty = new List<HsObjHodnota>();

                // Keys are queried in chunks, so each Contains filter holds at most 1000 keys.
                // Each chunk projects only Oid and HS_Obj.
                foreach (var davkaKlicu in oidy.EnumerateInBatches(1000))
                {
                    var davka = DataSpace.Query<ObjednavkaDosla>()
                        .Where(x => davkaKlicu.Contains(x.Oid))
                        .Select(x => new
                        {
                            x.Oid,
                            x.HS_Obj
                        })
                        .ToArray();

                    // The raw, untrimmed HS_Obj text is kept, so the report can show invalid
                    // values exactly as stored.
                    hodnoty.AddRange(davka.Select(x => new HsObjHodnota()
                    {
                        Klic = x.Oid,
                        Hodnota = x.HS_Obj,
                    }));
                }

                // The wait window closes before the report dialog opens. The finally block calls
                // HideWaitForm again on every path.
                SupervisorCore.HideWaitForm();
                SupervisorCore.ShowDialogMessageAdv(SestavVysledekKontrolyHsObj(hodnoty), "Kontrola čísel HS_Obj");
            }
            catch (Exception ex)
            {
                SupervisorCore.ShowException(ex);
            }
            finally
            {
                SupervisorCore.HideWaitForm();
            }
        }

        /// <summary>
        /// Pairs a record key with its raw HS_Obj text, so invalid values can be reported by OID.
        /// </summary>
        private sealed class HsObjHodnota
        {
            public object Klic { get; set; }
            public string Hodnota { get; set; }
        }

        /// <summary>
        /// Valid numbers go into a SortedSet, which drops duplicates and keeps them in ascending
        /// order for the gap search. Blank or unparsable values are collected with their key. The
        /// report gives the checked min–max range, then the missing numbers or a line saying none
        /// are missing, then the invalid values. With no valid number, only the "none found" line
        /// and any invalid values appear. Trailing line breaks are trimmed.
        /// </summary>
        private static string SestavVysledekKontrolyHsObj(IEnumerable<HsObjHodnota> hodnoty)
        {
            var cisla = new SortedSet<long>();
            var nevalidni = new List<HsObjHodnota>();

            foreach (var hodnota in hodnoty)
            {
                var hs = hodnota.Hodnota?.Trim();

                // NumberStyles.Integer accepts surrounding whitespace and an optional sign, so
                // "-5" counts as valid. Values beyond the long range fail TryParse and are listed
                // as invalid.
                if (string.IsNullOrWhiteSpace(hs) || !long.TryParse(
                    hs,
                    System.Globalization.NumberStyles.Integer,
                    System.Globalization.CultureInfo.InvariantCulture,
                    out var cislo))
                {
                    nevalidni.Add(hodnota);
                    continue;
                }

                cisla.Add(cislo);
            }

            var sb = new StringBuilder();

            if (cisla.Count == 0)
            {
                sb.AppendLine("V označených objednávkách nebylo nalezeno žádné platné číselné HS_Obj.");
            }
            else
            {
                var min = cisla.Min;
                var max = cisla.Max;
                // For the numbers {3, 4, 7, 10}, min is 3, max is 10 and the missing intervals are
                // 5–6 and 8–9.
                var chybejici = DejChybejiciRozsahy(cisla);

                sb.AppendLine($"Kontrolovaný rozsah HS_Obj: {min.ToString(System.Globalization.CultureInfo.InvariantCulture)} až {max.ToString(System.Globalization.CultureInfo.InvariantCulture)}");

                if (chybejici.Count == 0)
                {
                    sb.AppendLine("V rozsahu nechybí žádné číslo HS_Obj.");
                }
                else
                {
                    sb.AppendLine();
                    sb.AppendLine("Chybějící čísla HS_Obj:");

                    foreach (var rozsah in chybejici)
                    {
                        sb.AppendLine($"- {FormatRozsah(rozsah.Od, rozsah.Do)}");
                    }
                }
            }

            if (nevalidni.Count > 0)
            {
                sb.AppendLine();
                sb.AppendLine("Prázdné, nečíselné nebo číselně neplatné hodnoty HS_Obj:");

                foreach (var nevalidniHodnota in nevalidni)
                {
                    sb.AppendLine($"- OID {nevalidniHodnota.Klic}: {FormatNeplatnaHodnota(nevalidniHodnota.Hodnota)}");
                }
            }

            return sb.ToString().TrimEnd();
        }

        private sealed class HsObjRozsah
        {
            public long Od { get; set; }
            public long Do { get; set; }
        }

        /// <summary>
        /// Walks the ascending set and records each step larger than one between neighbours as a
        /// missing interval. For example, 4 followed by 7 gives Od 5 and Do 6, while 4 followed by
        /// 5 adds nothing. A set with zero or one number yields an empty list.
        /// </summary>
        private static List<HsObjRozsah> DejChybejiciRozsahy(SortedSet<long> cisla)
        {
            var chybejici = new List<HsObjRozsah>();
            long? predchozi = null;

            foreach (var aktualni in cisla)
            {
                if (predchozi.HasValue && aktualni > predchozi.Value + 1)
                {
                    chybejici.Add(new HsObjRozsah()
                    {
                        Od = predchozi.Value + 1,
                        Do = aktualni - 1
                    });
                }

                predchozi = aktualni;
            }

            return chybejici;
        }

        /// <summary>
        /// An interval with one member prints as a single number, so Od 8 and Do 8 give "8".
        /// Otherwise the output is "Od až Do".
        /// </summary>
        private static string FormatRozsah(long od, long @do)
        {
            var odText = od.ToString(System.Globalization.CultureInfo.InvariantCulture);

            if (od == @do)
            {
                return odText;
            }

            return odText + " až " + @do.ToString(System.Globalization.CultureInfo.InvariantCulture);
        }

        /// <summary>
        /// Blank values become a placeholder. Other values are quoted, with CR and LF written as \r
        /// and \n so each invalid entry stays on one report line.
        /// </summary>
        private static string FormatNeplatnaHodnota(string hodnota)
        {
            if (string.IsNullOrWhiteSpace(hodnota))
            {
                return "<prázdná hodnota>";
            }

            return "\"" + hodnota.Replace("\r", "\\r").Replace("\n", "\\n") + "\"";
        }

        /// <summary>
        /// The handler is async void, so errors from the EDI import are caught and shown here
        /// instead of propagating. The list reloads only after a successful import.
        /// </summary>
        private async void ImportEDI_Clicked(object  sender, EventArgs e)
        {
            try
            {
                SupervisorCore.ShowWaitWindow("Probíhá import objednávek z EDI");

                await Komunikace.Core.KomunikaceOrionEdi.ImportObjednavekZOrionEdi();

                ReloadData(false);
            }
            catch (Exception ex)
            {
                SupervisorCore.ShowException(ex);
            }
            finally
            {
                SupervisorCore.HideWaitForm();
            }
        }

        /// <summary>
        /// Same flow as the EDI import, but it awaits BLObjednavky.ImportZEshopu before reloading
        /// the list.
        /// </summary>
        private async void ImportEshop_Clicked(object sender, EventArgs e)
        {
            try
            {
                SupervisorCore.ShowWaitWindow("Probíhá import objednávek z eshopu");

                await BLObjednavky.ImportZEshopu();

                ReloadData(false);
            }
            catch (Exception ex)
            {
                SupervisorCore.ShowException(ex);
            }
            finally
            {
                SupervisorCore.HideWaitForm();
            }
        }

        /// <summary>
        /// Awaits RunEx on a new VychystaniPreprava and shows the form it returns, while the wait
        /// window stays up until finally.
        /// </summary>
        private async void TlacitkoHromadnéVybaveniDL_Clicked(object sender, EventArgs e)
        {
            try
            {
                SupervisorCore.ShowWaitWindow("Vybírám objednávky, které lze vybavit DL.");

                (await new VychystaniPreprava().RunEx()).Show();
            }
            catch (Exception ex)
            {
                SupervisorCore.ShowException(ex);
            }
            finally
            {
                SupervisorCore.HideWaitForm();
            }
        }

        private async void TlacitkoHromadnéWorkflow_Clicked(object sender, EventArgs e)
        {
            try
            {
                // Only Yes starts the recalculation. No or Cancel skip both the job and the
                // reload.
                var r = SupervisorCore.ShowDialogMessage("Přejete si opravdu pustit přepočet objednávek? Pokud je objednávek hodně může tato úloha trvat hodně dlouho!", "", AXDialogButtons.YesNoCancel);
                if (r == AXDialogResultEnum.Yes)
                {
                    SupervisorCore.ShowWaitWindow("Aktualizuji stavy nevybavených objednávek ...");

                    await ObjednavkaDoslaValidace.AktualizujStavyObjenavekDoslych(null);

                    ReloadData(false);
                }
            }
            catch (Exception ex)
            {
                SupervisorCore.ShowException(ex);
            }
            finally
            {
                SupervisorCore.HideWaitForm();
            }
        }

        private async void TlacitkoVystaveniZaloh_Clicked(object sender, EventArgs e)
        {
            try
            {
                (await new VychystaniPlatbaPredem().RunEx()).Show();
            }
            catch (Exception ex)
            {
                SupervisorCore.ShowException(ex);
            }
            finally
            {
                SupervisorCore.HideWaitForm();
            }
        }

        /// <summary>
        /// Shows the form returned by VychystaniKOsobnimuOdberu.RunEx. No wait window is opened
        /// here, though finally still calls HideWaitForm.
        /// </summary>
        private async void TlacitkoHromadnaRezervace_Clicked(object sender, EventArgs e)
        {
            try
            {
                (await new VychystaniKOsobnimuOdberu().RunEx()).Show();
            }
            catch (Exception ex)
            {
                SupervisorCore.ShowException(ex);
            }
            finally
            {
                SupervisorCore.HideWaitForm();
            }
        }
    }
}
