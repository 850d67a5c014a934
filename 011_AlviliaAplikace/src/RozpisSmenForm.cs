/*
 * Builds shift schedules for the employees whose Oids are placed in ZamestnanciOids. Init creates
 * the date range, workplace and template lookups, two buttons and two memo fields. It also fills
 * the employee memo with each employee's latest shift end, and preselects the lookups from a
 * matching employee. The create button looks for shifts already in the chosen range and asks
 * whether to overwrite them. It then calls BLMzdyZalnovio.RozepisSmeny once per employee, over
 * that employee's clipped date range, and writes the new and overwritten counts into the protocol
 * memo. The save button commits the shared DatovyProstor space and closes the form.
 */
using Torravio.Framework;
using Torravio.Framework.Application;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Windows.Forms;

namespace Alvilia.Aplikace
{
    public class RozpisSmenForm : Forms.FormKlasik
    {
        public RozpisSmenForm(AXFormTask task = null) : base(task)
        {
        }

        private AXButtonDataField ButtonVytvorit;
        private AXButtonDataField ButtonUlozit;
        private AXDateTimeDataField datetimeEditControlOd;
        private AXDateTimeDataField datetimeEditControlDo;
        private AXLookUpControl PracovisteLookup;
        private AXLookUpControl SablonaLookup;
        private AXMemoDataField MemoDataFieldZamestnanci;
        private AXMemoDataField MemoDataFieldProtokol;

        /// <summary>
        /// Read by Init and again by the create button. Null is treated as an empty list, so the
        /// memo stays empty and creating does nothing.
        /// </summary>
        public int[] ZamestnanciOids { get; set; }

        protected override void Init()
        {
            base.Init();
            ReadOnly = false;

            // Both date fields default to today, so the initial range covers a single day.
            // Today.Date equals Today, so the two defaults match.
            datetimeEditControlOd = new AXDateTimeDataField(this, "datetimeEditControlOdeDne") { Caption = "Od data", Data = DateTime.Today.Date, Enabled = true };
            datetimeEditControlOd.AlwaysEditable = true;
            Add(datetimeEditControlOd);

            datetimeEditControlDo = new AXDateTimeDataField(this, "datetimeEditControlPoDen") { Caption = "Po datum", Data = DateTime.Today, Enabled = true };
            datetimeEditControlDo.AlwaysEditable = true;
            Add(datetimeEditControlDo);

            PracovisteLookup = new AXLookUpControl(this, "PracovisteLookup");
            PracovisteLookup.Caption = "Pracoviště";
            PracovisteLookup.LookupClassinfo = DataSpace.Session.GetClassInfo(typeof(Pracoviste));
            PracovisteLookup.DataMemberInfo = new AXMemberInfo(typeof(Pracoviste));
            PracovisteLookup.AlwaysEditable = true;
            Add(PracovisteLookup);

            SablonaLookup = new AXLookUpControl(this, "SablonaLookup");
            SablonaLookup.Caption = "Šablona rozpisu";
            SablonaLookup.LookupClassinfo = DataSpace.Session.GetClassInfo(typeof(SablonaRozvrhuSmen));
            SablonaLookup.DataMemberInfo = new AXMemberInfo(typeof(SablonaRozvrhuSmen));
            SablonaLookup.AlwaysEditable = true;
            Add(SablonaLookup);

            ButtonVytvorit = new AXButtonDataField(this) { Name = "ButtonVytvorit" };
            ButtonVytvorit.Caption = "Vytvořit rozpis";
            Add(ButtonVytvorit);
            ButtonVytvorit.Clicked += ButtonVytvorit_Clicked;

            ButtonUlozit = new AXButtonDataField(this) { Name = "ButtonUlozit" };
            ButtonUlozit.Caption = "Uložit";
            Add(ButtonUlozit);
            ButtonUlozit.Clicked += ButtonUlozit_Clicked;

            MemoDataFieldProtokol = new AXMemoDataField(this, "MemoDataFieldProtokol") { Caption = "Protokol" };
            Add(MemoDataFieldProtokol);

            MemoDataFieldZamestnanci = new AXMemoDataField(this, "MemoDataFieldZamestnanci") { Caption = "Zaměstnanci" };
            Add(MemoDataFieldZamestnanci);

            AXSpace space = DatovyProstor;
            string pruvodka = "";
            // Turns a null array into an empty list, so the Contains filters below still work and
            // simply match nothing.
            var zamOids = ZamestnanciOids?.ToList() ?? new List<int>();
            // For each employee with at least one shift, gives the latest date on which a shift's
            // basic time ends. Employees with no shifts do not appear in this result.
            var zamestnanciSPocatkySmen = (from s in space.Session.Query<PracovniSmena>()
                                           where zamOids.Contains(s.Subjekt.Zamestnanec.Oid)
                                           group s by s.Subjekt.Zamestnanec.Oid into g
                                           select new { zamestnanecOid = g.Key, posledniDen = g.Max(x => x.ZakladniDobaDo.Date) }).ToList();
            var zamestnanciSeJmeny = (from z in space.Session.Query<Zamestnanec>()
                                      where zamOids.Contains(z.Oid)
                                      select new { oidZam = z.Oid, osobaNazev = z.Osoba.ThisString, osobaCislo = z.OsobniCislo }).ToList();
            // A left join over the employees found by Oid, so every one of them is kept, despite
            // the variable name. An employee with no entry in the shift aggregate gets a null
            // date.
            var nemajiZadnouSmenu = from z in zamestnanciSeJmeny
                                    join soucin in zamestnanciSPocatkySmen on z.oidZam equals soucin.zamestnanecOid into soucinPK
                                    from a in soucinPK.DefaultIfEmpty()
                                    select new { oscis = z.osobaCislo, jmeno = z.osobaNazev, datum = a == null ? (DateTime?)null : a.posledniDen };
            foreach (var item in nemajiZadnouSmenu)
            {
                string polozka = "";
                // A null date picks the "no schedule" text. Otherwise the last shift date is
                // reported.
                if (!item.datum.HasValue)
                {
                    polozka = $"{item.oscis} {item.jmeno} - nemá žádný rozpis směn{Environment.NewLine}";
                }
                else
                {
                    // The DateTime? is formatted with the current culture's default format, so the
                    // midnight time part appears too.
                    polozka = $"{item.oscis} {item.jmeno} - má rozpis směn do {item.datum}{Environment.NewLine}";
                }
                pruvodka += polozka;
            }
            // The memo shows the state as it was when the form opened. The create button does not
            // refresh it.
            MemoDataFieldZamestnanci.Data = pruvodka;


            // Takes the first listed employee that has both a workplace and a schedule template.
            // With several such employees, the query's order decides which one supplies the
            // defaults.
            var zamestnanec = (from zam in space.Session.Query<Zamestnanec>()
                               where zamOids.Contains(zam.Oid) && zam.Pracoviste != null && zam.SablonaRozvrhuSmen != null
                               select zam).FirstOrDefault();
            if (zamestnanec != null)
            {
                PracovisteLookup.Data = zamestnanec.Pracoviste;
                SablonaLookup.Data = zamestnanec.SablonaRozvrhuSmen;
            }
        }

        private void ButtonUlozit_Clicked(object sender, EventArgs e)
        {
            try
            {
                // The wait window is hidden in the finally block, whatever the outcome.
                SupervisorCore.ShowWaitWindow("Ukládají se rozpisy směn");
                AXSpace space = DatovyProstor;
                // Save returns false on failure. The reason is then read from space.Exception.
                if (space.Save(true))
                {
                    SupervisorCore.ShowDialogMessage("OK");
                }
                else
                {
                    SupervisorCore.ShowDialogMessage(space.Exception.Message);
                }
                // Runs after both success and failure messages. Only an exception thrown from Save
                // or the dialogs leaves the form open.
                Close(false);
            }
            catch (Exception ex)
            {
                SupervisorCore.ShowException(ex);
            }
            finally { SupervisorCore.HideWaitForm(); }
        }

        private void ButtonVytvorit_Clicked(object sender, EventArgs e)
        {
            try
            {
                AXSpace space = DatovyProstor;
                // Re-reads the Oids at click time, with the same null-to-empty rule as Init.
                var zamOids = ZamestnanciOids?.ToList() ?? new List<int>();
                // If there are no employees, either date is not a DateTime, or no template is
                // chosen, the nested checks end silently without any message.
                if (zamOids.Count > 0)
                {
                    if (datetimeEditControlOd.Data is DateTime datumOd)
                    {
                        if (datetimeEditControlDo.Data is DateTime datumDo)
                        {
                            var sablona = SablonaLookup.Data as SablonaRozvrhuSmen;
                            if (sablona != null)
                            {
                                // Counts, per employee, the shifts whose basic start date lies in
                                // the inclusive range from datumOd to datumDo. Max only picks a
                                // name, because every row in a group belongs to the same employee.
                                var pritomneSmeny = (from ps in space.Session.Query<PracovniSmena>()
                                                     where zamOids.Contains(ps.Subjekt.Zamestnanec.Oid) && ps.ZakladniDobaOd.Date >= datumOd && ps.ZakladniDobaOd.Date <= datumDo
                                                     group ps by ps.Subjekt.Zamestnanec.Oid into g
                                                     select new { zamestnanecOid = g.Key, jmeno = g.Max(x => x.Subjekt.Zamestnanec.ThisString), pocet = g.Count() }).ToList();

                                bool prepsatSmeny = false;
                                string smenyPridavek = "";
                                foreach (var item in pritomneSmeny)
                                {
                                    if (item.pocet > 0)
                                    {
                                        string polozka = $"{item.jmeno} má již {item.pocet} směn v zadaném období{Environment.NewLine}";
                                        smenyPridavek += polozka;
                                    }
                                }
                                // The overwrite question is asked only when some employee already
                                // has shifts in the range. Answering No, or having no conflicts,
                                // leaves prepsatSmeny false. RozepisSmeny is still called for
                                // every employee either way.
                                if (!string.IsNullOrEmpty(smenyPridavek))
                                {
                                    var res = SupervisorCore.ShowDialogMessage($"Následujíc zaměstnanci již mají směny v daném období{Environment.NewLine}" +
                                        $"{smenyPridavek}{Environment.NewLine}Přepsat tyto směny dle zadané šablony?", caption: "Přepsát existující směny?", buttons: SupervisorCore.AXDialogButtons.YesNo);
                                    if (res == SupervisorCore.AXDialogResultEnum.Yes)
                                    {
                                        prepsatSmeny = true;
                                    }
                                }

                                // A deferred query, enumerated by the foreach below.
                                var zamestnanci = from zam in space.Session.Query<Zamestnanec>()
                                                  where zamOids.Contains(zam.Oid)
                                                  select zam;

                                Pracoviste pracoviste = null;
                                // The workplace is optional. When the lookup is empty, null is
                                // passed to RozepisSmeny.
                                if (PracovisteLookup.Data is Pracoviste strediskoPS)
                                {
                                    pracoviste = strediskoPS;
                                }

                                SupervisorCore.ShowWaitWindow("Vytváří se rozpisy směn");
                                string protokol = "";
                                foreach (var item in zamestnanci)
                                {
                                    // Clips the range per employee: the start is the later of
                                    // datumOd and the hire date, and the end is the earlier of
                                    // datumDo and the termination date when one is set. For
                                    // example, a range from the 1st to the 31st with a hire on the
                                    // 10th and an exit on the 20th becomes the 10th to the 20th.
                                    DateTime zacatek = datumOd.Date;
                                    DateTime konec = datumDo.Date;
                                    if (item.DatumNastupu.Date > zacatek)
                                    {
                                        zacatek = item.DatumNastupu.Date;
                                    }
                                    if (item.DatumUkonceni is DateTime koncem)
                                    {
                                        if (koncem.Date < konec)
                                        {
                                            konec = koncem.Date;
                                        }
                                    }
                                    // Replaces the wait window text with the current employee's
                                    // name, to show progress.
                                    SupervisorCore.ShowWaitWindow($"{item.ThisString}");
                                    // The counters are reset for each employee and filled by
                                    // RozepisSmeny through ref.
                                    int nove = 0;
                                    int prepsane = 0;
                                    BLMzdyZalnovio.RozepisSmeny(item, zacatek, konec, sablona, pracoviste, ref nove, ref prepsane, prepsatSmeny);
                                    protokol += $"{item.ThisString} - {nove} nové, {prepsane} oprava{Environment.NewLine}";
                                }
                                // Replaces the protocol from any earlier run, rather than
                                // appending to it.
                                MemoDataFieldProtokol.Data = protokol;
                            }
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                SupervisorCore.ShowException(ex);
            }
            finally { SupervisorCore.HideWaitForm(); }
        }

        /// <summary>
        /// The form title.
        /// </summary>
        public override string GetCaption()
        {
            return "Rozvrh směn";
        }

    }
}
