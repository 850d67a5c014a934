/*
 * Adds Majetek-specific behaviour to the application's data framework through a
 * ChovaniDatVAplikaci subclass whose overrides the framework calls at fixed moments. Jumps from
 * fields fill in a generated inventory number or the "sklad" person. Lookups for machines and
 * persons get restricting criteria. Newly created items take JeDrobny from the change document
 * they were created from. The menu gains a location-change dialog and, on book forms, an
 * opening-balance import that moves the asset closing period to month 1 of the chosen year, runs
 * the spreadsheet import, then moves the period to month 1 of the next year.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Torravio.Framework;
using Torravio.Framework.Application;
using DevExpress.Data.Filtering;
using DevExpress.Spreadsheet;
using DevExpress.Xpo;
using DevExpress.XtraEditors;
using Alvilia.Aplikace.Forms;

namespace Alvilia.Aplikace
{
    /// <summary>
    /// The proxy attribute names Majetek as the type this behaviour serves; each override below
    /// calls base, except where it returns early.
    /// </summary>
    [AXProxy(typeof(Majetek))]
    public class ChovaniMajetku : ChovaniDatVAplikaci
    {
        /// <summary>
        /// Handles a jump out of a field of a Majetek, and the member name decides which field is
        /// filled; any other data type goes straight to base.
        /// </summary>
        public override void OdskocZDat(object data, string jakodClen, IAXDataDescription dat, IAXInteractive zPrvku)
        {
            if(dat is Majetek majetek)
            {
                // Only a new record gets a generated number, so this code never replaces a saved
                // inventory number; the counter starts at 0 and is passed by ref so the generator
                // can advance it.
                if(jakodClen == "Cislo" && majetek.IsNew)
                {
                    int inventarniCisloCounter = 0;
                    var novecislo = majetek.DejValidace<MajetekValidace>().GenerujInventarniCislo(majetek, ref inventarniCisloCounter);
                    // A blank result leaves the current Cislo unchanged, and in both cases the
                    // call still goes on to base.
                    if(!string.IsNullOrWhiteSpace(novecislo))
                    {
                        majetek.Cislo = novecislo;                        
                    }
                }
                if(jakodClen == "NaOsobu")
                {
                    // Assigns the first person whose Prijmeni is exactly "sklad", or null when
                    // there is none, and returns so that base does not also handle this member.
                    majetek.NaOsobu = majetek.Session.Query<Osoba>().FirstOrDefault(x => x.Prijmeni == "sklad");
                    return;
                }                
            }
            base.OdskocZDat(data, jakodClen, dat, zPrvku);
        }

        /// <summary>
        /// Sets the criteria of a lookup opened from a field, before base processes the same info
        /// object.
        /// </summary>
        public override void NastavHledacek(HledacekInfo info, IAXInteractive zPrvku, string jakoClen, IAXDataDescription data)
        {
            // This applies to any data type: machines flagged CiziStroj are hidden from the
            // lookup.
            if (jakoClen == "Stroj")
            {                
                info.Criteria = new BinaryOperator("CiziStroj", true).Not();
            }
            if (data is Majetek)
            {
                if(jakoClen == "NaOsobu" || jakoClen == "Osoba")
                {
                    // For persons on a Majetek this replaces any earlier criterion and keeps only
                    // people linked to at least one Zamestnanci entry whose DatumUkonceni is
                    // empty, sorted by Prijmeni.
                    info.Criteria = CriteriaOperator.Parse("Zamestnanci[Osoba.Oid=^.Oid and DatumUkonceni is null].Exists()");
                    info.NazevFiltruHledacku = "Pouze zamestnanci";
                    info.KdeRadit = "Prijmeni";
                }
            }            
            base.NastavHledacek(info, zPrvku, jakoClen, data);
        }

        public override void PoNacteniDat(DatovyObjekt data, AXForm doFormu, IAXDataDescription zDat, AXForm veFormu, AXInteraction vInterakci)
        {
            
            // Base runs first; after it, only a new Majetek gets JeDrobny copied from the parent
            // change document.
            base.PoNacteniDat(data, doFormu, zDat, veFormu, vInterakci);
            if (data is Majetek majetek && majetek.IsNew)
            {

                // When the record was created from a grid lookup column, the parent is the focused
                // row of that column's view.
                var columnCreator = vInterakci.Creator as AXLookupColumn;
                var dataParent = columnCreator?.View.FocusedDataObject;
                if (dataParent != null)
                {
                    if(dataParent is ZmenaMajetku zm)
                    {
                        majetek.JeDrobny = zm.JeDrobny;
                        return;
                    }
                    if(dataParent is RadekZmenaMajetku rz)
                    {
                        // A line without a Doklad defaults JeDrobny to true.
                        majetek.JeDrobny = rz.Doklad?.JeDrobny ?? true;
                        return;
                    }
                }
                else
                {
                    // Otherwise the creator is treated as a lookup control, and the parent is the
                    // data bound to its data source; any other creator or parent type leaves
                    // JeDrobny unchanged.
                    var stupnik = vInterakci.Creator as AXLookUpControl;
                    var datOd = stupnik?.DataSource?.Data;
                    if (datOd is ZmenaMajetku zm)
                    {
                        majetek.JeDrobny = zm.JeDrobny;
                        return;
                    }
                    if (datOd is RadekZmenaMajetku rz)
                    {
                        majetek.JeDrobny = rz.Doklad?.JeDrobny ?? true;
                    }
                }
            }
        }
        public override List<AXMenuItem> DejMenuAkci(IAXInteractive proPrvek)
        {
            var retval = base.DejMenuAkci(proPrvek);
            // The location-change and new-small-property buttons appear only on Majetek data
            // forms, and only when a document series for location changes is configured.
            if (proPrvek.Form is FormData fd
                && fd.DataType == typeof(Majetek) 
                && !string.IsNullOrWhiteSpace(SupervisorKlasikCore.Nastaveni.RadaZmenyUmisteniMajetku))
            {
                
                var novaRadkaOdeslatTlacitko = new AXMenuButton(proPrvek.Form, "zmenitUmisteni")
                {
                    BeginGroup = true,
                    Caption = "Změna umístění",
                    Enabled = true,
                    ImageName = "Replace"
                };
                novaRadkaOdeslatTlacitko.Clicked += VytvorRezervacniOD_Clicked;
                retval.Add(novaRadkaOdeslatTlacitko);

                var novyDKP = new AXMenuButton(proPrvek.Form, "noveDKP")
                {
                    BeginGroup = true,
                    Caption = "Nový drobný majetek",
                    Enabled = true,
                    ImageName = "New"
                };
                novyDKP.Clicked += NoveDKP_Clicked;
                retval.Add(novyDKP);
            }
            // Book forms of any data type get the opening-balance import action.
            if (proPrvek.Form is FormKniha)
            {
                var tlacitkoimportPocStavu = new AXMenuButton(proPrvek.Form, "tlacitkoimportPocStavu")
                {
                    BeginGroup = true,
                    Caption = "Import poč.stavu",
                    Enabled = true,
                    ImageName = "Download"
                };
                tlacitkoimportPocStavu.Clicked += TlacitkoimportPocStavu_Clicked;
                retval.Add(tlacitkoimportPocStavu);
            }
            return retval;
        }

        /// <summary>
        /// Runs the opening-balance import as a chain of dialogs. For year N answered Ano, the
        /// closing moves to month 1 of N, the import is dated 31 December of N, and the closing
        /// then moves to month 1 of N+1, which is noted in the log.
        /// </summary>
        private void TlacitkoimportPocStavu_Clicked(object? sender, EventArgs e)
        {
            string soubor = "";
            string log = ""; 
            bool nastavenoObdobi = false;
            // A non-numeric answer or a cancelled box gives 0, which is refused below.
            int.TryParse(XtraInputBox.Show("Zadejte rok", "Historie po rok:", "2025"), out int poRok);
            // Years from 2020 upward continue; anything lower, including the 0 from a bad answer,
            // ends the handler with a message.
            if (poRok >= 2020)
            {                
                
                var odp = DevExpress.XtraEditors.XtraInputBox.Show("Nastavit aktuální období na měsíc 1/" + (poRok + 1).ToString(), "Období majetku", "Ano");
                bool ok = false;
                // The period moves only on the answer ANO in any letter case; any other answer
                // leaves nastavenoObdobi false, so the later move to the next year is skipped too.
                if (odp?.ToUpper() == "ANO")
                {
                    nastavenoObdobi = true;
                    using (DatovyProstor dp = new DatovyProstor())
                    {

                        // The first closing record ordered by Mesic is the one that is reset; when
                        // there is none, or no month 1 exists for the year, the handler returns
                        // before any import.
                        var uzav = dp.Query<UzaverkaMajetku>().OrderBy(x => x.Mesic).FirstOrDefault();
                        if (uzav == null)
                        {
                            SupervisorCore.ShowDialogMessageAdv("Nenalezena žádná uzávěrka majetku, nelze pokračovat");
                            nastavenoObdobi = false;
                            return;
                        }
                        else
                        {
                            UcetniRok urok = dp.Query<UcetniRok>().Where(x => x.DatumOd.Year == poRok).FirstOrDefault();
                            UcetniMesic umes = dp.Query<UcetniMesic>().Where(x => x.UcetniRok == urok && x.Cislo == 1).FirstOrDefault();
                            if (umes == null)
                            {
                                SupervisorCore.ShowDialogMessageAdv("Nenalezen účetní měsíc 1 pro rok " + poRok.ToString() + ", nelze pokračovat");
                                return;
                            }
                            uzav.Mesic = umes;
                        }
                        // Reopens the closing and clears its depreciation, posting and completion
                        // flags, so the period is open from month 1 of the chosen year.
                        uzav.Stav = StavUzaverkyMajetkuEnum.Otevřeno;
                        uzav.VypoctenyOdpisy = false;
                        uzav.Zuctovano = false;
                        uzav.UzaverkaDokoncena = false;
                        // When the save fails, the error is logged and shown and nastavenoObdobi
                        // goes back to false, so the second move is skipped; ok stays false.
                        if (dp.Save() == false)
                        {
                            if (dp.Exception != null)
                            {
                                SupervisorCore.LogException(dp.Exception, LogSeverityEnum.error);
                            }

                            SupervisorCore.ShowDialogMessageAdv("Chyba při nastavení uzávěrky majetku na rok "
                                + poRok.ToString());
                            nastavenoObdobi = false;
                        }
                        else
                        {
                            ok = true;
                        }
                    }
                }

                // A failure here only warns, and the user can still go on with the import.
                if (!ok)
                {
                    SupervisorCore.ShowDialogMessage("Období nebylo nastaveno, pokračovat v importu není doporučeno");
                }
            }
            else
            {
                SupervisorCore.ShowDialogMessage($"Import lze pořídit nejdřáve pro rok 2024, nelze pokračovat");
                return;
            }
            // The series code is prefilled with HM1; a blank or cancelled answer skips the file
            // choice and only writes to the log that nothing was imported.
            var kodradyzmen = DevExpress.XtraEditors.XtraInputBox.Show("Zadejte kód řady",
                                                                        "Kód řady:",
                                                                        "HM1");

            if (!string.IsNullOrWhiteSpace(kodradyzmen))
            {
                using (System.Windows.Forms.OpenFileDialog odialog = new System.Windows.Forms.OpenFileDialog())
                {
                    odialog.Title = "Soubor s majetkem";
                    if (odialog.ShowDialog() == System.Windows.Forms.DialogResult.OK)
                    {
                        soubor = odialog.FileName;                    
                    }
                }
                
                if (!string.IsNullOrWhiteSpace(soubor))
                {
                    // The import receives the series code, 31 December of the chosen year as its
                    // date, and the log by ref so it can append its own messages.
                    BLImporty.ImportPocStavuMajetkuXLS(soubor, kodradyzmen, new DateTime(poRok, 12, 31), ref log);                   
                    
                }
                else
                {
                    log = log + $"Nezadán soubor k importu - import neproveden{Environment.NewLine}";
                }
                
                
            }
            else
            {
                log = log + "Nezadán kód řady změnových dokladů - import neproveden" + Environment.NewLine;
            }
            // Runs only when the first move succeeded, and moves the same first closing record
            // from month 1 of N to month 1 of N+1.
            if(nastavenoObdobi == true)
            {
                using (DatovyProstor dp = new DatovyProstor())
                {

                    var uzav = dp.Query<UzaverkaMajetku>().OrderBy(x => x.Mesic).FirstOrDefault();
                    if (uzav == null)
                    {
                        SupervisorCore.ShowDialogMessageAdv("Nenalezena žádná uzávěrka majetku, nelze pokračovat");
                    }
                    else
                    {
                        UcetniRok urok = dp.Query<UcetniRok>().Where(x => x.DatumOd.Year == poRok + 1).FirstOrDefault();
                        UcetniMesic umes = dp.Query<UcetniMesic>().Where(x => x.UcetniRok == urok && x.Cislo == 1).FirstOrDefault();
                        if (umes == null)
                        {
                            SupervisorCore.ShowDialogMessageAdv("Nenalezen účetní měsíc 1 pro rok " + (poRok + 1).ToString() + ", nelze pokračovat");
                            // This return also skips showing the log and writing it to the file.
                            return;
                        }
                        uzav.Mesic = umes;
                        uzav.Stav = StavUzaverkyMajetkuEnum.Otevřeno;
                        uzav.VypoctenyOdpisy = false;
                        uzav.Zuctovano = false;
                        uzav.UzaverkaDokoncena = false;
                        if (dp.Save() == false)
                        {
                            if (dp.Exception != null)
                            {
                                SupervisorCore.LogException(dp.Exception, LogSeverityEnum.error);
                            }

                            SupervisorCore.ShowDialogMessageAdv("Chyba při ukládání uzávěrky majetku pro rok " 
                                 + (poRok+1).ToString() + ", nelze pokračovat");
                        }
                        else
                        {
                            log += "Období majetku nastaveno na pořízení v měsíci 1/" + (poRok + 1).ToString();                    
                        }
                    }
                }
            }
            // The log is shown and then written to ProtokolImportu.txt on the user's desktop,
            // replacing any earlier file of that name.
            SupervisorCore.ShowDialogMessageAdv(log);
            File.WriteAllText(Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.Desktop), "ProtokolImportu.txt"), log);

        }

        private void NoveDKP_Clicked(object sender, EventArgs e)
        {
            
        }

   

        /// <summary>
        /// Opens the quick location-change dialog for the focused Majetek, using the key of the
        /// focused row as its Oid.
        /// </summary>
        private void VytvorRezervacniOD_Clicked(object sender, EventArgs e)
        {
            if (sender is AXMenuItem mi)
            {
                FormData fd = (FormData)mi.Form;
                int? oid = (int?)fd.FocusedDataObject?.Key;
                if (oid != null)
                {                    
                    // An editable form that is not in view mode (Zobrazeni) ignores the click, so
                    // the dialog opens only while the record is not being edited.
                    if (fd is FormEditovatelneData fed && fed.StavEditace != TypPraceSDatyEnum.Zobrazeni)
                    {
                        return;
                    }
                    // The dialog is shown modally with the configured location-change series, and
                    // it is disposed when the handler ends.
                    using (DialogRychlaZmenaUmisteniMajetku rozv = new DialogRychlaZmenaUmisteniMajetku())
                    {
                        rozv.IsNested = true;
                        rozv.ShowOKButton = false;
                        rozv.MajetekOid = oid.Value;
                        rozv.kodradyZmeny = SupervisorKlasikCore.Nastaveni.RadaZmenyUmisteniMajetku;
                        rozv.ShowDialog();
                    }
                }
            }
        }
    }

}
