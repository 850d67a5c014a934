/*
 * Prepares document series for a target accounting year by copying the series of a source year,
 * lets the user tick which ones to create, and saves them. Init picks the year with the latest
 * DatumDo as target and the year ending just before it as source; the two lookups can change
 * either. The Create button (NastavData) fills the grid with DataRadaProNovyRok rows and creates
 * unsaved series for the missing ones. Save writes ticked rows back, copies their user rights,
 * deletes unticked new series, saves, then copies sale payment kinds between the two years in a
 * second save.
 */
using Alvilia.Aplikace.Forms;
using SkiaSharp;
using System;
using System.ComponentModel.DataAnnotations.Schema;
using System.Linq;
using v = Torravio.Framework.Application;
using Torravio.Framework.Application;
using DevExpress.Xpo;
using Torravio.Framework;
using static Torravio.Framework.SupervisorCore;

namespace Alvilia.Aplikace
{
    public partial class FormRadyProNovyRok : FormKlasik
    {
        private v.AXViewerControl Tabulka;
        private v.AXLookUpControl HledacekPodleRoku;
        /// <summary>
        /// Source year whose series are copied; set by NastavPodleRoku and by its lookup.
        /// </summary>
        private UcetniRok podleRoku;
        private v.AXLookUpControl HledacekProRok;
        /// <summary>
        /// Target year; starts as the year with the latest DatumDo, or null when no year exists.
        /// </summary>
        private UcetniRok proRok;
        AXButtonDataField ButtonNacist;
        AXButtonDataField ButtonZapsat;
        AXButtonDataField ButtonOznacitVse;
        AXButtonDataField ButtonOznacitNic;

        /// <summary>
        /// Supplies the form's default space over RadaDokladu, marked editable.
        /// </summary>
        public override AXSpace GetDefaultSpace()
        {
            return new DatovyProstor<RadaDokladu>(null, true)
            {
                Editable = true,
                CacheMode = AXSpace.CacheModeEnum.ReadOnlyAllCachedForUser
            };
        }

        public FormRadyProNovyRok(AXFormTask task = null) : base(task)
        {
        }

        protected override void Init()
        {
            proRok = DataSpace.Query<UcetniRok>().OrderByDescending(x => x.DatumDo).FirstOrDefault();
            // Runs before HledacekPodleRoku is built so the lookup shows the derived source year.
            NastavPodleRoku();
            HledacekProRok = new AXLookUpControl(this, "HledacekProRok");
            HledacekProRok.LookupClassinfo = DataSpace.Session.GetClassInfo(typeof(UcetniRok));
            HledacekProRok.Caption = "Nové řady dokladů pro rok";
            HledacekProRok.Data = proRok;
            // The handler only replaces proRok; the source year is not recomputed when the target
            // changes.
            HledacekProRok.DataChanged += HledacekProRok_DataChanged;
            HledacekProRok.Enabled = true;
            Add(HledacekProRok);


            HledacekPodleRoku = new AXLookUpControl(this, "HledacekPodleRoku");
            HledacekPodleRoku.LookupClassinfo = DataSpace.Session.GetClassInfo(typeof(UcetniRok));
            HledacekPodleRoku.Caption = "Podle roku";
            HledacekPodleRoku.Data = podleRoku;
            HledacekPodleRoku.DataChanged += HledacekPodleRoku_DataChanged;
            HledacekPodleRoku.Enabled = true;
            Add(HledacekPodleRoku);

            // The grid's Data holds the UpdatabelCollection of rows that every button handler
            // casts back out.
            Tabulka = new AXViewerControl(this, "tabulka");
            Tabulka.Enabled = true;
            Add(Tabulka);

            ButtonNacist = new AXButtonDataField(this);
            ButtonNacist.Name = "ButtonNacist";
            ButtonNacist.Caption = "Vytvořit";
            this.Add(ButtonNacist);
            this.ButtonNacist.Clicked += new System.EventHandler(this.ButtonNacist_Clicked);

            ButtonZapsat = new AXButtonDataField(this);
            ButtonZapsat.Name = "ButtonZapsat";
            ButtonZapsat.Caption = "Uložit";
            this.Add(ButtonZapsat);
            this.ButtonZapsat.Clicked += new System.EventHandler(this.ButtonZapsat_Clicked);

            ButtonOznacitVse = new AXButtonDataField(this);
            ButtonOznacitVse.Name = "ButtonOznacitVse";
            ButtonOznacitVse.Caption = "Vytvořit označit vše";
            this.Add(ButtonOznacitVse);
            this.ButtonOznacitVse.Clicked += new System.EventHandler(this.ButtonOznacitVse_Clicked);

            base.Init();

            ButtonOznacitNic = new AXButtonDataField(this);
            ButtonOznacitNic.Name = "ButtonOznacitNic";
            ButtonOznacitNic.Caption = "Zrušit označená Vytvořit";
            this.Add(ButtonOznacitNic);
            this.ButtonOznacitNic.Clicked += new System.EventHandler(this.ButtonOznacitNic_Clicked);
            
            base.Init();
        }

        /// <summary>
        /// Clears Vytvorit on every row, then calls Update once after the loop.
        /// </summary>
        private void ButtonOznacitNic_Clicked(object sender, EventArgs e)
        {
            var updatableCollection = Tabulka?.Data as Alvilia.Aplikace.UpdatabelCollection<Alvilia.Aplikace.DataRadaProNovyRok>;

            if (updatableCollection is not null)
            {
                foreach (var x in updatableCollection)
                {
                    x.Vytvorit = false;
                }
               updatableCollection.Update();
            }
        }
        /// <summary>
        /// Ticks only rows whose series is missing in the target year; existing rows stay unticked,
        /// and saving skips them anyway.
        /// </summary>
        private void ButtonOznacitVse_Clicked(object sender, EventArgs e)
        {
            var updatableCollection = Tabulka?.Data as Alvilia.Aplikace.UpdatabelCollection<Alvilia.Aplikace.DataRadaProNovyRok>;

            if (updatableCollection is not null)
            {
                foreach (var x in updatableCollection.Where(x=> x.Existuje == false))
                {
                    x.Vytvorit = true;
                }
                updatableCollection.Update();
            }
        }


        /// <summary>
        /// A null selection is ignored, so clearing the lookup keeps the previously chosen year.
        /// </summary>
        private void HledacekProRok_DataChanged(object? sender, EventArgs e)
        {
            UcetniRok lookHodnota;

            lookHodnota = HledacekProRok.Data as UcetniRok;
            if (lookHodnota is not null)
            {
                proRok = lookHodnota;
            }
        }
        /// <summary>
        /// Same rule as the target lookup: a null selection leaves podleRoku unchanged.
        /// </summary>
        private void HledacekPodleRoku_DataChanged(object? sender, EventArgs e)
        {
            UcetniRok lookHodnota;

            lookHodnota = HledacekPodleRoku.Data as UcetniRok;
            if (lookHodnota is not null)
            {
                podleRoku = lookHodnota;
            }
        }

        /// <summary>
        /// Picks the year with the latest DatumDo strictly before proRok.DatumOd, i.e. the closest
        /// preceding year; with no target year, podleRoku keeps its value.
        /// </summary>
        private void NastavPodleRoku()
        {
            if (proRok is not null)
            {
                podleRoku = DataSpace.Query<UcetniRok>().Where(x => x.DatumDo < proRok.DatumOd).OrderByDescending(x => x.DatumDo).FirstOrDefault();
            }
        }

        void ButtonNacist_Clicked(object? sender, EventArgs e)
        {
            NastavData();
        }
        public override string GetCaption()
        {
            return "Řady pro nový rok";
        }

        public override void AfterRun()
        {
            base.AfterRun();
        }
        /// <summary>
        /// Rebuilds the grid: one row per source-year series that has a document type, ordered by
        /// the type's ThisString. Each row is matched to a target-year series by type Oid and Rada
        /// code; a match is shown as existing, otherwise a new unsaved series is created for it. If
        /// either year is null, the grid is cleared.
        /// </summary>
        public void NastavData()
        {
            // Unsaved series made by a previous Create are removed from the session before the
            // rows are rebuilt.
            var predchozi = Tabulka?.Data as Alvilia.Aplikace.UpdatabelCollection<Alvilia.Aplikace.DataRadaProNovyRok>;
            if (predchozi is not null)
            {
                // Only series that Create added are deleted; rows that matched saved series are
                // left alone.
                foreach (var x in predchozi.Where(x => x.Existuje == false && x.NovaRada is not null))
                {
                    x.NovaRada.Delete();
                }
            }
            // The non-short-circuit & still evaluates both null checks; if either year is missing,
            // the grid is set to null.
            if (proRok is not null
                & podleRoku is not null)
            {
                SupervisorCore.ShowWaitWindow("Připravují se řady");
                var formular = new UpdatabelCollection<Alvilia.Aplikace.DataRadaProNovyRok>();
                // Series without a TypDokladu are skipped because the match below needs
                // TypDokladu.Oid.
                foreach (var radaDokladu in DataSpace.Query<RadaDokladu>().Where(x => x.TypDokladu != null
                                                                                       &&
                                                                                       x.UcetniRok.Oid == podleRoku.Oid).OrderBy(x => x.TypDokladu.ThisString))
                {
                    var radekRady = new DataRadaProNovyRok();
                    radekRady.Rada = radaDokladu;
                    // One query per source series; the key is type Oid plus Rada code plus the
                    // target year's Oid.
                    var existujici = DataSpace.Query<RadaDokladu>().FirstOrDefault(x => x.TypDokladu.Oid == radaDokladu.TypDokladu.Oid
                                                                                        &&
                                                                                        x.Rada == radaDokladu.Rada
                                                                                        &&
                                                                                        x.UcetniRok.Oid == proRok.Oid);
                    // An existing series is shown with its saved range, marked Existuje and not
                    // ticked, so saving never touches it.
                    if (existujici is not null)
                    {
                        radekRady.NovaRada = existujici;
                        radekRady.CisloOd = existujici.CisloOd;

                        radekRady.CisloDo = existujici.CisloDo;

                        radekRady.CisloMax = existujici.CisloMax;

                        radekRady.Existuje = true;

                        radekRady.Vytvorit = false;
                    }
                    else
                    {
                        string chyba = "";
                        // The returned series sits in the session unsaved until Save; when it is
                        // null, the row keeps Existuje false, Vytvorit false and NovaRada null,
                        // and the save filter skips it.
                        var novaRada = RadaDokladu.VytvorRaduProNovyRok(radaDokladu, ref chyba, proRok);

                        if (novaRada is not null)
                        {
                            radekRady.CisloOd = novaRada.CisloOd;

                            radekRady.CisloDo = novaRada.CisloDo;

                            radekRady.CisloMax = novaRada.CisloMax;

                            radekRady.Existuje = false;

                            radekRady.Vytvorit = true;

                            radekRady.NovaRada = novaRada;
                        }
                        // The text from the creation call is stored even when empty, so each new
                        // row carries its own message.
                        radekRady.chyba = chyba;
                    }

                    formular.Add(radekRady);
                }
                SupervisorCore.HideWaitForm();
                // The old collection is replaced outright; ticks and edits on it are not carried
                // over.
                Tabulka.Data = formular;
            }
            else
            {
                Tabulka.Data = null;
            }
        }
        /// <summary>
        /// Writes the grid back and saves. Rows whose series already existed, or that have no
        /// source or new series, are skipped. Ticked rows get their edited range and copies of the
        /// source series' rights. Unticked new series are deleted. Only when the save succeeds are
        /// sale payment kinds copied and the form closed.
        /// </summary>
        private void ButtonZapsat_Clicked(object? sender, EventArgs e)
        {
            try
            {
                var updatableCollection = Tabulka?.Data as Alvilia.Aplikace.UpdatabelCollection<Alvilia.Aplikace.DataRadaProNovyRok>;

                if (updatableCollection is not null)
                {
                    SupervisorCore.ShowWaitWindow("Vytvářejí se řady pro nový rok");
                    foreach (var radekRady in updatableCollection.Where(x => x.Existuje == false
                                                                             &
                                                                             x.Rada is not null
                                                                             &
                                                                             x.NovaRada is not null))
                    {
                        // A ticked row copies the range edited in the grid into the new series.
                        if (radekRady.Vytvorit)
                        {
                            radekRady.NovaRada.CisloOd = radekRady.CisloOd;
                            radekRady.NovaRada.CisloDo = radekRady.CisloDo;
                            radekRady.NovaRada.CisloMax = radekRady.CisloMax;
                            // Each UzivatelskePravoKDatum bound to the source series is duplicated
                            // in DataSpace.Session with the same role, data, member, criteria and
                            // rights, but pointed at the new series, so it is saved together with
                            // it.
                            foreach (var staraPopravneUloha in DataSpace.Query<UzivatelskePravoKDatum>().Where(y => y.Rada.Oid == radekRady.Rada.Oid))
                            {
                                var novaPopravneUloha = new UzivatelskePravoKDatum(DataSpace.Session);
                                novaPopravneUloha.Rada = radekRady.NovaRada;
                                novaPopravneUloha.Role = staraPopravneUloha.Role;
                                novaPopravneUloha.Data = staraPopravneUloha.Data;
                                novaPopravneUloha.ClenDat = staraPopravneUloha.ClenDat;
                                novaPopravneUloha.Criteria = staraPopravneUloha.Criteria;
                                novaPopravneUloha.Prava = staraPopravneUloha.Prava;

                            }
                        }
                        else
                        {
                            // An unticked new series is deleted so the save does not persist it.
                            radekRady.NovaRada.Delete();
                        }
                    }
                }

                if (DataSpace.Save(true))
                {
                    // A null year gives Oid 0, which blocks the payment copy.
                    int proRokOid = this.proRok?.Oid ?? 0;
                    if (proRokOid > 0)
                    {
                        int podleRokuOid = this.podleRoku?.Oid ?? 0;
                        // The && chain copies only when a source year exists, saves only when the
                        // copy returned true, and reports an error only if that second save fails.
                        if (podleRokuOid > 0
                            && ZkopirujPlatbyProdejek(podleRokuOid, proRokOid, DatovyProstor)
                            && DatovyProstor.Save(true) == false)
                        {
                            SupervisorCore.ShowException(DatovyProstor.Exception, LogSeverityEnum.Error, null);
                        }
                    }
                    // The form closes once the first save succeeded, even if the payment copy
                    // stopped or failed.
                    this.Close(true, false);
                }
                else
                {
                    // On a failed save, Prerusit is called on DatovyProstor before DataSpace's
                    // exception is shown, and the form stays open.
                    this.DatovyProstor.Prerusit(false);
                    SupervisorCore.ShowException(DataSpace.Exception, LogSeverityEnum.Error, null);
                }
            }
            catch (Exception ex)
            {
                SupervisorCore.ShowException(ex, LogSeverityEnum.Error, null);
            }
            finally
            {
                // Hides the wait window on every path, including one left open when the payment
                // copy returns false early.
                SupervisorCore.HideWaitForm();
            }
        }

        /// <summary>
        /// Copies sale payment kinds into the current accounting year from the year whose Rok code
        /// is one less, using a separate space that is disposed at the end. It saves only when the
        /// copy reports success.
        /// </summary>
        [GodFunction]
        public static void ZkopirujPlatbyProdejek()
        {
            using (DatovyProstor prostor = new DatovyProstor<DruhPlatbyProdejky>(null, true))
            {
                int naRok = UcetniRok.AktualniRok?.Oid ?? 0;
                if (naRok > 0)
                {
                    // Rok is parsed as an integer and decremented, e.g. code "10" gives "9"; if no
                    // year matches naRok, the null converts to 0 and the code sought becomes "-1".
                    string zRokuKod = (Convert.ToInt32(prostor.Query<UcetniRok>().Where(x => x.Oid == naRok)
                                .Select(x => x.Rok)
                                .FirstOrDefault()) - 1).ToString();
                    // Yields 0 when no year has that code, and then nothing is copied.
                    var zRok = prostor.Query<UcetniRok>().Where(x => x.Rok == zRokuKod)
                                .Select(x => x.Oid)
                                .FirstOrDefault();
                    if (zRok > 0)
                    {
                        if (ZkopirujPlatbyProdejek(zRok, naRok, prostor))
                        {

                            if (prostor.Save(true) == false)
                            {
                                SupervisorCore.ShowException(prostor.Exception, LogSeverityEnum.Error, null);
                            }
                        }
                    }
                }

            }
        }

        /// <summary>
        /// Copies each payment kind whose sale series belongs to zRoku into naRok, unless naRok
        /// already has one on a series with the same type and Rada code, so a rerun does not
        /// duplicate them. The series are mapped by type Oid and code. It returns false for
        /// non-positive Oids or when a target series is missing; payment kinds created before that
        /// point remain unsaved in prostor, and callers save only on true.
        /// </summary>
        private static bool ZkopirujPlatbyProdejek(int zRoku, int naRok, DatovyProstor prostor)
        {
            if (zRoku > 0 && naRok > 0)
            {
                // Cached RadaDokladu data is cleared before the target-year series are looked up
                // below.
                SupervisorCore.CurrentEnviroment.ClearCachedData("RadaDokladu", null);
                SupervisorCore.ShowWaitWindow("Vytvářejí se řady pro nový rok");
                foreach (var staraPlatba in prostor.Query<DruhPlatbyProdejky>().Where(x => x.RadaProdejek.UcetniRok.Oid == zRoku))
                {
                    // The existence check matches by the target year's series, not by the payment
                    // kind's own fields.
                    bool existuje = prostor.Query<DruhPlatbyProdejky>().Any(x => x.RadaProdejek.TypDokladu.Oid == staraPlatba.RadaProdejek.TypDokladu.Oid
                                                                             && x.RadaProdejek.Rada == staraPlatba.RadaProdejek.Rada
                                                                             && x.RadaProdejek.UcetniRok.Oid == naRok);
                    if (!existuje)
                    {
                        var novaPlatba = new DruhPlatbyProdejky(prostor);
                        string rada = staraPlatba.RadaProdejek.Rada;
                        novaPlatba.RadaProdejek = prostor.Query<RadaDokladu>().FirstOrDefault(x => x.TypDokladu.Oid == staraPlatba.RadaProdejek.TypDokladu.Oid
                                                                                                && x.Rada == rada
                                                                                                && x.UcetniRok.Oid == naRok);
                        // A missing sale series stops the whole copy with a message naming the
                        // code and the target year's Oid.
                        if (novaPlatba.RadaProdejek == null)
                        {
                            SupervisorCore.ShowDialogMessage($"nenalezena řada dl {staraPlatba.RadaProdejek.Rada} v roce oid={naRok}");
                            return false;
                        }
                        novaPlatba.KodPohledavky = staraPlatba.KodPohledavky;
                        novaPlatba.JeEET = staraPlatba.JeEET;
                        novaPlatba.UcetPohledavky = staraPlatba.UcetPohledavky;
                        novaPlatba.VariantaPohledávky = staraPlatba.VariantaPohledávky;
                        novaPlatba.Nazev = staraPlatba.Nazev;
                        novaPlatba.Platidlo = staraPlatba.Platidlo;
                        novaPlatba.Mena = staraPlatba.Mena;
                        novaPlatba.KurzMeny = staraPlatba.KurzMeny;
                        // The cash-desk series is mapped the same way, but only when the source
                        // payment kind has one.
                        if (staraPlatba.RadaPokladny != null)
                        {
                            novaPlatba.RadaPokladny = prostor.Query<RadaDokladu>().FirstOrDefault(x => x.TypDokladu.Oid == staraPlatba.RadaPokladny.TypDokladu.Oid
                                                                            && x.Rada == staraPlatba.RadaPokladny.Rada
                                                                            && x.UcetniRok.Oid == naRok);
                            if (novaPlatba.RadaPokladny == null)
                            {
                                SupervisorCore.ShowDialogMessage($"nenalezena řada pokladny {staraPlatba.RadaPokladny.Rada} v roce oid={naRok}");
                                return false;
                            }
                        }
                        // The remaining fields are copied as-is, with no year mapping.
                        novaPlatba.DruhPohybuPokladny = staraPlatba.DruhPohybuPokladny;
                        novaPlatba.PlatebniTerminal = staraPlatba.PlatebniTerminal;
                        novaPlatba.TextPohledavky = staraPlatba.TextPohledavky;
                    }
                }
                SupervisorCore.HideWaitForm();
                return true;
            }
            return false;
        }

    }
}
