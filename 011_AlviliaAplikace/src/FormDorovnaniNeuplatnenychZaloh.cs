/*
 * Settles small leftover balances of received prepayments by posting them in one general
 * accounting document. Init builds the dialog's fields with defaults, and changing the date or
 * currency recomputes the rate field through nastavkurz. ButtonVybrat_Clicked loads matching
 * ledger items of the chosen currency into VybranePolozky, which the grid shows and the marking
 * buttons toggle. ButtonVystavit_Clicked turns the marked rows into one Dal entry on the chosen
 * counter-account plus one MD entry per row, saved in its own data space. Selecting must come
 * first, since posting stays disabled until a selection finds rows, and the jizVybrano and
 * jizSpusteno flags stop each step from running twice.
 */
using Torravio.Framework;
using Torravio.Framework.Application;
using DevExpress.Data.Filtering;
using DevExpress.XtraLayout;
using DevExpress.XtraLayout.Utils;
using System;
using System.Buffers;
using System.Data;
using System.Linq;
using System.Windows.Forms;
using Alvilia.Aplikace.Forms;
using Newtonsoft.Json;
using Alvilia.Aplikace;
using DevExpress.XtraVerticalGrid;
using DevExpress.Xpo;
using System.Runtime.InteropServices.ComTypes;
using System.Linq.Expressions;
using DevExpress.XtraEditors.Controls;
using Alvilia.Aplikace.Core;
using System.Runtime.CompilerServices;

namespace Alvilia.Aplikace
{
    public class FormDorovnaniNeuplatnenychZaloh : FormKlasik
    {
        // Controls
        AXCheckBoxControl checkboxZuctovaMD;
        AXCheckBoxControl checkboxZuctovaDal;

        AXButtonDataField ButtonVybrat;
        AXButtonDataField ButtonVystavit;

        AXMemoDataField MemoDataFieldProtokol;

        AXViewerControl Tabulka;
        AXButtonDataField ButtonOznacitVse;
        AXButtonDataField ButtonOznacitNic;

        AXLookUpControl radaDokladyUctoLookUp;
        AXLookUpControl protiUcetLookUp;
        AXDateTimeDataField dateEditKeDni;
        AXLookUpControl menaLookup;

        AXTextDataField txtBoxKurz;


        /// <summary>
        /// Rows found by ButtonVybrat_Clicked and bound to Tabulka; ButtonVystavit_Clicked reads
        /// the same instance, so the Vyrovnat marks made in the grid decide what gets posted.
        /// </summary>
        public UpdatabelCollection<CursoreZalohyKVyrovnani> VybranePolozky;
        /// <summary>
        /// Set only when posting reaches its end; an early return on a failed check leaves it
        /// false, so the user can correct the input and post again.
        /// </summary>
        bool jizSpusteno = false;
        /// <summary>
        /// Set only when a selection finds at least one row; an empty result leaves it false, so
        /// another currency or date can be tried.
        /// </summary>
        bool jizVybrano = false;

        /// <summary>
        /// Currency captured at selection time; posting gives every entry this currency, which is
        /// why the currency lookup is locked once rows are loaded.
        /// </summary>
        public int oidVybraneMeny;
        public FormDorovnaniNeuplatnenychZaloh(AXFormTask task = null) : base(task)
        {
        }


        /// <summary>
        /// Returning true opens the form as a dialog.
        /// </summary>
        public override bool? DecideIsDialog()
        {
            return true;
        }

        protected override void Init()
        {
            base.Init();
            // Datum
            var today = DateTime.Today;
            // The default date is the last day of the previous month: if today falls in March,
            // rectime is 1 March and keDni is the last day of February.
            var rectime = new DateTime(today.Year, today.Month, 1);
            var keDni = rectime.AddDays(-1);

            // Ke dni
            dateEditKeDni = new AXDateTimeDataField(this, "dateEditKeDni")
            {
                Caption = "Ke dni"
            };
            // The handler is attached before Data is set; if that assignment raises DataChanged,
            // nastavkurz returns at once because txtBoxKurz is still null.
            dateEditKeDni.DataChanged += DateEditKeDni_DataChanged;
            Add(dateEditKeDni);
            dateEditKeDni.Enabled = true;
            dateEditKeDni.Data = keDni;

            ButtonVybrat = new AXButtonDataField(this)
            {
                Name = "ButtonVybrat",
                Caption = "Vybrat zálohy k dorovnání"
            };
            ButtonVybrat.Clicked += new EventHandler(ButtonVybrat_Clicked);
            Add(ButtonVybrat);

            ButtonVystavit = new AXButtonDataField(this)
            {
                Name = "ButtonZapsat",
                Caption = "Zúčtovat vybrané zálohy"
            };
            ButtonVystavit.Clicked += new EventHandler(ButtonVystavit_Clicked);
            // Stays disabled until a selection loads rows, which keeps selection ahead of posting.
            ButtonVystavit.Enabled = false;
            Add(ButtonVystavit);

            MemoDataFieldProtokol = new AXMemoDataField(this, "MemoDataFieldProtokol")
            {
                Caption = "Protokol"
            };
            Add(MemoDataFieldProtokol);

            VybranePolozky = new UpdatabelCollection<CursoreZalohyKVyrovnani>();
            Tabulka = new AXViewerControl(this, "tabulka")
            {
                Caption = "Vybrané zálohy",
                Enabled = false
            };

            Add(Tabulka);

            ButtonOznacitVse = new AXButtonDataField(this)
            {
                Name = "ButtonOznacitVse",
                Caption = "Označit všechny ZV"
            };
            Add(ButtonOznacitVse);
            ButtonOznacitVse.Clicked += new EventHandler(ButtonOznacitVse_Clicked);

            base.Init();


            ButtonOznacitNic = new AXButtonDataField(this)
            {
                Name = "ButtonOznacitNic",
                Caption = "Zrušit označení ZV"
            };
            Add(ButtonOznacitNic);
            ButtonOznacitNic.Clicked += new EventHandler(ButtonOznacitNic_Clicked);

            radaDokladyUctoLookUp = new AXLookUpControl(this, "radaDokladyUctoLookUp")
            {
                DataMemberInfo = typeof(RadaDokladu),
                Caption = "Obecným účetním dokladem řady"
            };

            int idDatainfoUD = SupervisorKlasikCore.DejKlicDataInfa(typeof(ObecnyUcetniDoklad));
            // Preselects the first series whose accounting year contains the default date and
            // whose document type key matches the general accounting document; it may be null if
            // no such series exists.
            var rada = DatovyProstor.Query<RadaDokladu>().FirstOrDefault(x => x.UcetniRok.DatumOd <= keDni && x.UcetniRok.DatumDo >= keDni && x.TypDokladu.Oid == idDatainfoUD);

            radaDokladyUctoLookUp.Data = rada;
            // Restricts the series list to the same document type, so only series of general
            // accounting documents can be chosen.
            radaDokladyUctoLookUp.Criteria = (CriteriaOperator)new BinaryOperator("TypDokladu.Oid", idDatainfoUD);
            radaDokladyUctoLookUp.Enabled = true;
            Add(radaDokladyUctoLookUp);

            //zaloha
            protiUcetLookUp = new AXLookUpControl(this, "protiUcetLookUp")
            {
                DataMemberInfo = typeof(Ucet),
                Caption = "Protiúčet DAL k doúčtování odpočtu zálohy"
            };

            int idDatainfo = SupervisorKlasikCore.DejKlicDataInfa(typeof(Ucet));
            // Prefills the counter-account with the first account whose KodSU equals "395"; the
            // user can pick another.
            protiUcetLookUp.Data = DatovyProstor.Query<Ucet>().FirstOrDefault(x => x.KodSU == "395"); ;
            protiUcetLookUp.Enabled = true;
            Add(protiUcetLookUp);


            // Mena
            menaLookup = new AXLookUpControl(this, "menaLookup")
            {
                Caption = "Měna"
            };

            menaLookup.LookupClassinfo = DataSpace.Session.GetClassInfo(typeof(Mena));

            menaLookup.DataMemberInfo = new AXMemberInfo(typeof(Mena));
            // Defaults to the national currency, whose rate nastavkurz fixes at 1.
            menaLookup.Data = DevExpress.Xpo.XPQueryExtensions.Query<Mena>(this.DataSpace.Session).FirstOrDefault(x => x.Oid == Mena.OidNarodniMeny);
            menaLookup.AlwaysEditable = true;
            menaLookup.DataChanged += MenaLookup_DataChanged;
            Add(menaLookup);


            checkboxZuctovaMD = new AXCheckBoxControl(this, "checkboxTiskFV")
            {
                Caption = "Doúčtovat MD",
                AlwaysEditable = true,
            };
            checkboxZuctovaMD.Checked = true;
            Add(checkboxZuctovaMD);

            checkboxZuctovaDal = new AXCheckBoxControl(this, "checkboxZuctovaDal")
            {
                Caption = "Doúčtovat DAL",
                AlwaysEditable = true,
            };
            checkboxZuctovaDal.Checked = true;
            Add(checkboxZuctovaDal);

            txtBoxKurz = new AXTextDataField(this, "txtBoxKurz")
            {
                Caption = "Kurz"
            };
            Add(txtBoxKurz);
            txtBoxKurz.AlwaysEditable = true;
            txtBoxKurz.Enabled = true;

        }

        private void DateEditKeDni_DataChanged(object sender, EventArgs e)
        {
            nastavkurz();
        }


        private void MenaLookup_DataChanged(object sender, EventArgs e)
        {
            nastavkurz();
        }

        private void nastavkurz()
        {
            // Acts only once all three controls exist and both a currency and a date are set;
            // otherwise the rate field keeps its previous value.
            if (txtBoxKurz != null)
            {
                if(menaLookup?.Data is Mena mena)
                {
                    if (dateEditKeDni?.Data is DateTime Kurzdatum)
                    {
                        if (mena.Oid == Mena.OidNarodniMeny)
                        {
                            // Stored as a float; posting reads the rate back as a float, or
                            // parses a typed-in value, and otherwise uses 1.
                            txtBoxKurz.Data = 1.0f;
                            txtBoxKurz.Enabled = false;
                        }
                        else
                        {
                            // A foreign currency takes the rate valid on the chosen date from
                            // BLKurzy and leaves the field editable, so the user can override it
                            // before posting.
                            txtBoxKurz.Data = BLKurzy.DejKurz(mena, Kurzdatum);
                            txtBoxKurz.Mask = null;
                            txtBoxKurz.Enabled = true;
                        }
                    }
                }
            }
        }

        void ButtonOznacitNic_Clicked(object sender, EventArgs e)
        {
            var s = Tabulka?.Data as UpdatabelCollection<CursoreZalohyKVyrovnani>;
            if (s != null)
            {
                // Rows with Nelze set are skipped, so their mark is never changed in bulk.
                foreach (var z in s.Where(x=> x.Nelze == false))
                {
                    z.Vyrovnat = false;
                }
                // Update is called once, after all marks are changed, rather than per row.
                s.Update();
            }
        }
        void ButtonOznacitVse_Clicked(object sender, EventArgs e)
        {
            var s = Tabulka?.Data as UpdatabelCollection<CursoreZalohyKVyrovnani>;
            if (s != null)
            {
                // Same filter as the clear button: only rows without Nelze are marked.
                foreach (var z in s.Where(x=> x.Nelze == false))
                {
                    z.Vyrovnat = true;
                }
                s.Update();
            }
        }

        void ButtonVybrat_Clicked(object sender, EventArgs e)
        {
            try
            {
                // A second click after a successful selection does nothing, so the grid cannot be
                // refilled while rows are being marked.
                if (jizVybrano)
                    return;
                else
                {
                    DateTime keDni = DateTime.Today;
                    if (dateEditKeDni?.Data is DateTime date)
                        keDni = date;
                    new DateTime(keDni.Year, 1, 1);

                    // Falls back to the national currency when no currency is chosen.
                    oidVybraneMeny = Mena.OidNarodniMeny;

                    if (menaLookup?.Data is Mena mena)
                    {
                        oidVybraneMeny = mena.Oid;
                    }
                    SupervisorCore.ShowWaitWindow("Vybírají se zálohy");
                    var s = DataSpace.Query<PolozkaSaldokonta>();

                    // Keeps received prepayments of the chosen currency whose remaining amount is
                    // nonzero and strictly between -1 and 1: 0.40 and -0.99 qualify, while 0, 1.00
                    // and -1.00 do not. The projection reads only the seven values the rows need.
                    var salda = s.Where(x => x.Druh == DruhPolozkySaldaEnum.Prijatá_záloha
                    && x.Mena.Oid == oidVybraneMeny
                    && x.CastkaZbyvaDodat < 1 && x.CastkaZbyvaDodat > -1
                    && x.CastkaZbyvaDodat != 0
                    ).Select(x => new { Oid = x.Oid, Polozka = x.Polozka, NazevSubjektu = x.NazevSubjektu, CastkaPredpis = x.CastkaPredpis, CastkaDodano = x.CastkaDodano, CastkaZbyvaDodat = x.CastkaZbyvaDodat, KurzMeny = x.KurzMeny });
                    


                    // pro net core
                    var session = DataSpace.Session;

                    // Clearing first keeps rows from an earlier attempt out of the new list.
                    VybranePolozky.Clear();
                    SupervisorCore.HideWaitForm();

                    // Založ seznamy
                    foreach (var o in salda.ToList())
                    {
                        CursoreZalohyKVyrovnani nova = new CursoreZalohyKVyrovnani();
                        nova.Polozka = o.Polozka;
                        nova.PolozkaOid = o.Oid;
                        nova.Jmeno = o.NazevSubjektu;
                        nova.Predpis = o.CastkaPredpis;
                        nova.Dodano = o.CastkaDodano;
                        nova.ZbyvaDodat = o.CastkaZbyvaDodat;
                        // The stored rate is converted to decimal for the row's Kurz.
                        var kurz = Convert.ToDecimal(o.KurzMeny);
                        nova.Kurz = kurz;
                        VybranePolozky.Add(nova);

                    }

                    // The list is bound even when empty, so the grid reflects the latest search.
                    Tabulka.Data = VybranePolozky;
                    if (VybranePolozky.Count > 0)
                    {
                        jizVybrano = true;
                        ButtonVybrat.Enabled = false;
                        ButtonVystavit.Enabled = true;
                        Tabulka.Enabled = true;
                        radaDokladyUctoLookUp.Enabled = true;
                        dateEditKeDni.Enabled = true;
                        // Locking the currency keeps the loaded rows and oidVybraneMeny consistent
                        // for posting, while the series and date remain editable.
                        menaLookup.Enabled = false;

                    }
                    else
                    {
                        SupervisorCore.ShowDialogMessage($"Nebyly nalezeny žádné zálohy ke vyrovnání", "");
                    }
                }
            }
            catch (Exception ex)
            {
                SupervisorCore.ShowException(ex, LogSeverityEnum.Normal);
            }
            finally
            {
                // Also closes the wait window if the query throws before it is hidden above.
                SupervisorCore.HideWaitForm();
            }
        }
        void ButtonVystavit_Clicked(object sender, EventArgs e)
        {
            try
            {
                if (jizSpusteno)
                {
                    return;
                }
                var protokol = "";
                // Counts only rows marked Vyrovnat; nothing is posted without at least one mark
                // and a Yes in the confirmation.
                var vybrito = VybranePolozky.Where(x => x.Vyrovnat).Count();
                if(vybrito == 0)
                {
                    SupervisorCore.ShowDialogMessage("Žádné položky k vyrovnání", "");
                    return;
                }

                var otazka = SupervisorCore.ShowDialogMessage($"Dorovnat odpočet u {vybrito} záloh?", "Potvrzení", SupervisorCore.AXDialogButtons.YesNo);
                if (otazka != SupervisorCore.AXDialogResultEnum.Yes)
                    return;
               

                int counter = 0;
                // Posting runs in a separate data space, so only this document's objects are saved
                // by mydp.Save.
                using (DatovyProstor mydp = new DatovyProstor<ObecnyUcetniDoklad>())
                {

                    var tuzemskaMena = (Mena)mydp.Query<Mena>().Where(x => x.Oid == Mena.OidNarodniMeny).FirstOrDefault();
                    DateTime keDni = DateTime.Today;
                    if (dateEditKeDni?.Data is DateTime date)
                    {
                        keDni = date;
                    }


                    RadaDokladu pouzitaRadaDokladu = null;
                    if (radaDokladyUctoLookUp?.Data is RadaDokladu rada)
                        pouzitaRadaDokladu = mydp.Session.GetObjectByKey<RadaDokladu>(rada.Oid);
                    if (pouzitaRadaDokladu == null)
                    {
                        SupervisorCore.ShowDialogMessage($"Nezadána řada obecných účetních dokladů", "");
                        return;
                    }
                    // The posting date must fall inside the series' accounting year; otherwise
                    // nothing is created.
                    if (keDni < pouzitaRadaDokladu.UcetniRok.DatumOd || keDni > pouzitaRadaDokladu.UcetniRok.DatumDo)
                    {
                        SupervisorCore.ShowDialogMessage($"Datum {keDni} neodpovídá roku řady {pouzitaRadaDokladu.UcetniRok.ThisString}", "");
                        return;
                    }
                    Ucet protiucet = null;
                    if (protiUcetLookUp?.Data is Ucet ucet)
                        protiucet = mydp.Session.GetObjectByKey<Ucet>(ucet.Oid);
                    else
                    {
                        SupervisorCore.ShowDialogMessage($"Nezadán protiúčet", "");
                        return;
                    }
                    
                    ObecnyUcetniDoklad nDoklad  = null;

                    // musi byt v rade obdobi shodna
                    DateTime datum = keDni;
                    // Finds the accounting month of the series' year that contains the date; both
                    // bounds are inclusive and compared by date only.
                    UcetniMesic mesic =
                        pouzitaRadaDokladu.UcetniRok
                        .UcetniMesice
                            .FirstOrDefault(x => x.DatumOd.Date <= datum && x.DatumDo.Date >= datum);
                    if (mesic == null)
                    {
                        SupervisorCore.ShowDialogMessage($"Nesoulad obdodí řady a zadaného data ke dni{Environment.NewLine}Pro řadu {pouzitaRadaDokladu.ThisString} je přípustné datum {pouzitaRadaDokladu.UcetniRok.DatumOd} - {pouzitaRadaDokladu.UcetniRok.DatumDo}", "");
                        return;
                    }
                    else
                    {
                        // The document is created from the chosen series and cast to a general
                        // accounting document.
                        nDoklad = (ObecnyUcetniDoklad)Doklad.Poridit(pouzitaRadaDokladu);
                    }


                    if (nDoklad == null)
                    {
                        protokol += $"Chyba při vytvoření účetního dokladu";
                    }
                    else
                    {
                        // Datum z ceho se doúčtovat bude
                        nDoklad.Datum = datum;
                        nDoklad.Popis = "Dorovnání odpočtu přijatých záloh";

                        var menaUcetni = mydp.Query<Mena>().Where(x => x.Oid == this.oidVybraneMeny).FirstOrDefault();

                        // The rate is 1 unless the field holds a float, as set by nastavkurz, or
                        // text that float.TryParse reads with the current culture; typing "25.3"
                        // gives 25.3 where the period is the decimal separator.
                        float kurzVybraneMeny = 1;
                        if (txtBoxKurz?.Data is float kurzVybMeny)
                            kurzVybraneMeny = kurzVybMeny;
                        else if (txtBoxKurz?.Data != null && float.TryParse(Convert.ToString(txtBoxKurz.Data), out float kurzZadany))
                            kurzVybraneMeny = kurzZadany;

                        int zapis = 1;
                        int radek = 0;
                        // Recounted here; the value is used only for the progress text.
                        int pocetZalohUkonceno = VybranePolozky.Where(x => x.Vyrovnat).Count();
                        if (pocetZalohUkonceno > 0)
                        {
                            UcetniZapis uzMD = null;
                            UcetniZapis uzDAL = null;
                            Ucet UcetZaCapko;

                            UcetZaCapko = protiucet;

                            // A single Dal entry, with row 0 of record 1, carries the chosen
                            // counter-account, currency and rate; its amount is not set here.
                            uzDAL = new UcetniZapis(mydp); ;
                            uzDAL.Zapis = zapis;
                            uzDAL.Radek = radek;
                            nDoklad.UcetniZapisy.Add(uzDAL);
                            uzDAL.Datum = datum; ;
                            uzDAL.UcetniMesic = mesic;
                            uzDAL.Strana = StranaObratuUctuEnum.Dal;
                            uzDAL.Ucet = UcetZaCapko;
                            uzDAL.Mena = menaUcetni;
                            uzDAL.KurzMeny = kurzVybraneMeny;

                            counter = 0;

                            // Each marked row adds one MD entry in the same record with rows
                            // numbered from 1: three marked rows give rows 1, 2 and 3, and counter
                            // ends at 3.
                            foreach (var pol in VybranePolozky.Where(x => x.Vyrovnat))
                            {
                                uzMD = new UcetniZapis(mydp); ;
                                uzMD.Zapis = zapis;
                                radek++;
                                uzMD.Radek = radek;
                                uzMD.Datum = datum;
                                uzMD.Mena = menaUcetni;
                                uzMD.UcetniMesic = mesic;
                                uzMD.Strana = StranaObratuUctuEnum.MD;
                                nDoklad.UcetniZapisy.Add(uzMD);
                                // Links the entry to its ledger item, loaded by Oid in mydp's
                                // session.
                                uzMD.PolozkaSalda = mydp.Query<PolozkaSaldokonta>().Where(x => x.Oid == pol.PolozkaOid).FirstOrDefault();

                                uzMD.CanBeValidated = true;
                                // The remaining amount is rounded to two decimals, so 0.456
                                // becomes 0.46.
                                uzMD.Castka = AXMath.Round(pol.ZbyvaDodat, 2);

                                counter++;
                                SupervisorCore.ShowWaitWindow($"Dorovnání odpočtu záloh {counter}/{pocetZalohUkonceno}");
                            }
                        }
                    }



                    // A document is saved only if at least one MD entry was added.
                    if (counter > 0)
                    {
                        SupervisorCore.ShowWaitWindow($"Ukládá se účetní doklad {nDoklad.Cislo}");
                        if (mydp.Save())
                            protokol += $"OK{Environment.NewLine}Účetně dorovnán odpočet obecným dokladem {nDoklad.Cislo}";
                        else
                        {
                            // A failed save reports the data space's exception message instead of
                            // the document number.
                            protokol += $"Chyba při uložení dat{Environment.NewLine}{mydp.Exception.Message}";
                        }
                        // The controls are locked whether or not the save succeeded, so the same
                        // rows cannot be posted a second time from this form.
                        ButtonVybrat.Enabled = false;
                        ButtonVystavit.Enabled = false;

                        Tabulka.Enabled = false;
                        radaDokladyUctoLookUp.Enabled = false;
                        dateEditKeDni.Enabled = false;
                        menaLookup.Enabled = false;

                        SupervisorCore.HideWaitForm();
                        SupervisorCore.ShowDialogMessage(protokol, "");

                    }
                    else
                    {
                        SupervisorCore.HideWaitForm();
                        SupervisorCore.ShowDialogMessage($"Žádné zálohy k zúčtování", "");
                        
                    }
                }

                // Reached only after the data-space block finishes without an early return, which
                // then blocks further clicks.
                jizSpusteno = true;

                // Refreshes the grid so it shows the rows' current state after posting.
                this.Tabulka.Grid?.RefreshData();
            }
            catch (Exception ex)
            {
                SupervisorCore.ShowException(ex, LogSeverityEnum.Normal);
            }

            finally
            {
                // Ensures the wait window closes even if posting throws.
                SupervisorCore.HideWaitForm();
            }
        }

        
        public void NastavitPodleKnihy()
        {

        }

        public override string GetCaption()
        {
            return "Vyrovnání neuplatněných záloh";
        }


    }

}
