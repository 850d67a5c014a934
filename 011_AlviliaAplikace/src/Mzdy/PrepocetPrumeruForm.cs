/*
 * Recalculates per-quarter data for a chosen year, either for every Zamestnanec still active at
 * the end of the chosen range or for one picked in the lookup. Init builds the input fields, the
 * checkbox handler switches the lookup on and off, and the button handler does the work. It reads
 * and clamps the year and quarter range, then finds or creates a ZamestnanecKvartal for each
 * person and quarter inside one DatovyProstor. Each record goes to
 * BLMzdy.VypoctiPrumerProPracovnePravniVztahy, and all changes are saved once at the end. A wait
 * window is updated on every step and hidden in a finally block.
 */
using System;
using System.Linq;
using DevExpress.Xpo;
using Torravio.Framework;
using Torravio.Framework.Application;
using Alvilia.Aplikace.Forms;

namespace Alvilia.Aplikace.Mzdy
{
    public class PrepocetPrumeruForm : FormKlasik
    {
        private AXTextDataField textBoxRok;
        private AXTextDataField textBoxKvartalOd;
        private AXTextDataField textBoxKvartalDo;
        private Torravio.Framework.Application.AXLookUpControl zamestnanecLookup;
        private Torravio.Framework.Application.AXButtonDataField prepocistButton;
        private AXCheckBoxControl checkVsichni;

        public PrepocetPrumeruForm(AXFormTask task = null) : base(task) { }

        protected override void Init()
        {
            base.Init();
            // The year defaults to the current year and the quarter fields default to 1 and 4, so
            // an untouched form covers the whole current year.
            this.textBoxRok = new AXTextDataField(this, null) { Name = "textBoxRok", Caption = "Rok", DataMemberInfo = typeof(int), Data = DateTime.Now.Year };
            this.Add(textBoxRok);
            
            this.textBoxKvartalOd = new AXTextDataField(this, null) { Name = "textBoxKvartalOd", Caption = "Kvartál od", DataMemberInfo = typeof(int), Data = 1, Enabled = true };
            this.Add(textBoxKvartalOd);
            
            this.textBoxKvartalDo = new AXTextDataField(this, null) { Name = "textBoxKvartalDo", Caption = "Kvartál do", DataMemberInfo = typeof(int), Data = 4, Enabled = true };
            this.Add(textBoxKvartalDo);

            this.zamestnanecLookup =
                new Torravio.Framework.Application.AXLookUpControl(this, "zamestnanecLookup") { Caption = "Zaměstnanec", LookupClassinfo = DataSpace.Session.GetClassInfo(typeof(Zamestnanec)) };
            this.zamestnanecLookup.DataMemberInfo = new AXMemberInfo(typeof(Zamestnanec));
            this.zamestnanecLookup.AlwaysEditable = true;
            this.zamestnanecLookup.Enabled = false;
            this.Add(this.zamestnanecLookup);

            this.checkVsichni = new AXCheckBoxControl(this, "checkVsichni") { Caption = "Všichni zaměstnanci" };
            this.checkVsichni.Data = true;
            this.checkVsichni.Enabled = true;
            this.checkVsichni.DataChanged += this.CheckVsichni_DataChanged;
            this.Add(this.checkVsichni);

            this.prepocistButton = new Torravio.Framework.Application.AXButtonDataField(this, "aktualizovatButton") { Caption = "Aktualizovat" };
            this.prepocistButton.Clicked += this.AktualizovatButton_Clicked;
            this.prepocistButton.AlwaysEditable = true;
            this.Add(this.prepocistButton);
        }

        /// <summary>
        /// Keeps the single-person lookup usable only while the all-persons checkbox is cleared.
        /// </summary>
        private void CheckVsichni_DataChanged(object sender, EventArgs e)
        {
            if (this.checkVsichni.Checked)
            {
                this.zamestnanecLookup.Enabled = false;
            }
            else
            {
                this.zamestnanecLookup.Enabled = true;
            }
        }

        private void AktualizovatButton_Clicked(object sender, EventArgs e)
        {
            try
            {
                // These are fallbacks used only when a field's Data is not an int; kvartaldo's 12
                // is then corrected to 4 by the range check below.
                int kvartalod = 1, kvartaldo = 12;
                int rok = DateTime.Now.Year;
                object data;
                if ((data = this.textBoxRok.Data) is int)
                {
                    rok = (int)data;
                }
                if ((data = this.textBoxKvartalOd.Data) is int)
                {
                    kvartalod = (int)data;
                }
                if ((data = this.textBoxKvartalDo.Data) is int)
                {
                    kvartaldo = (int)data;
                }
                // Out-of-range quarters are reset rather than rejected: from 0 becomes 1, to 7
                // becomes 4, and from 3 with to 2 gives to 3, so the loops always run at least
                // once.
                if (kvartalod < 1 || kvartalod > 4) kvartalod = 1;
                if (kvartaldo < 1 || kvartaldo > 4) kvartaldo = 4;
                if (kvartaldo < kvartalod) kvartaldo = kvartalod;
                // The last month of the final quarter; for example, kvartaldo 3 gives month 9.
                int mesicDo = kvartaldo * 3;
                // All lookups, new records and the final Save share this one data space, and it is
                // disposed when the handler leaves the block.
                using (DatovyProstor memoryDataSpaceBase = new DatovyProstor<ZamestnanecKvartal>(null, true))
                {
                    if (this.checkVsichni != null && this.checkVsichni.Checked)
                    {
                        // Keeps those with no DatumUkonceni or one on or after the first day of
                        // the month after the range; with mesicDo 9 the cutoff is 1 October of
                        // rok. Only the Oid and display text are projected.
                        var zamestnanci = from zev in memoryDataSpaceBase.Query<Zamestnanec>()
                                          where zev.DatumUkonceni == null
                                          || (zev.DatumUkonceni != null && zev.DatumUkonceni >= new DateTime(rok, mesicDo, 1).AddMonths(1))
                                          select new
                                          {
                                              oid = zev.Oid,
                                              jmeno = zev.ThisString
                                          };
                        foreach (var zamestnanec in zamestnanci)
                        {
                            // The quarter range is inclusive at both ends.
                            for (var i = kvartalod; i < kvartaldo + 1; i++)
                            {
                                var zamestnanecKvartal =
                                (from zev in
                                     memoryDataSpaceBase.Query<ZamestnanecKvartal>()
                                 where zev.Zamestnanec.Oid == zamestnanec.oid && zev.Rok == rok && zev.Kvartal == i
                                 select zev).FirstOrDefault();
                                // An existing record for this person, year and quarter is reused.
                                // Otherwise a new one is created in the same data space, attached
                                // to the person fetched by Oid through its Session, so the Save
                                // below includes it.
                                if (zamestnanecKvartal == null)
                                {
                                    zamestnanecKvartal = new ZamestnanecKvartal(memoryDataSpaceBase)
                                    {
                                        Rok = rok,
                                        Kvartal = i,
                                        Zamestnanec = memoryDataSpaceBase.Session.GetObjectByKey<Zamestnanec>(zamestnanec.oid)
                                    };
                                }
                                // The wait text shows name, year and quarter, e.g. "Name 2024/3q".
                                SupervisorCore.ShowWaitWindow(string.Format("{0} {1}/{2}q", zamestnanec.jmeno, rok, i));
                                BLMzdy.VypoctiPrumerProPracovnePravniVztahy(zamestnanecKvartal);
                            }
                        }
                    }
                    else
                    {
                        // If the lookup is empty nothing is computed, yet Save still runs and "OK"
                        // is shown.
                        var zam = this.zamestnanecLookup.Data as Zamestnanec;
                        if (zam != null)
                        {
                            // Same inclusive quarter loop as the all-persons branch, for the
                            // single selected person.
                            for (var i = kvartalod; i < kvartaldo + 1; i++)
                            {
                                var zamestnanecKvartal =
                                    (from zev in
                                         memoryDataSpaceBase.Query<ZamestnanecKvartal>()
                                     where zev.Zamestnanec.Oid == zam.Oid && zev.Rok == rok && zev.Kvartal == i
                                     select zev).FirstOrDefault();
                                if (zamestnanecKvartal == null)
                                {
                                    zamestnanecKvartal = new ZamestnanecKvartal(memoryDataSpaceBase)
                                    {
                                        Rok = rok,
                                        Kvartal = i,
                                        Zamestnanec = memoryDataSpaceBase.Session.GetObjectByKey<Zamestnanec>(zam.Oid)
                                    };
                                }
                                SupervisorCore.ShowWaitWindow(string.Format("{0} {1}/{2}q", zam.ThisString, rok, i));
                                BLMzdy.VypoctiPrumerProPracovnePravniVztahy(zamestnanecKvartal);
                            }
                        }
                    }
                    // One Save after every calculation. On false, the data space's Exception
                    // message is shown instead of "OK".
                    if (memoryDataSpaceBase.Save(true))
                    {
                        SupervisorCore.ShowDialogMessage("OK");
                    }
                    else
                    {
                        SupervisorCore.ShowDialogMessage(string.Format("Chyba:{0}{1}", Environment.NewLine, memoryDataSpaceBase.Exception.Message));
                    }
                }
            }
            catch (Exception ex)
            {
                // Any exception from reading, querying or calculating is reported, and no Save is
                // attempted after it.
                SupervisorCore.ShowException(ex);
            }
            finally
            {
                // Runs on every path, so the wait window opened inside the loops is closed even
                // after an error or when no step ran.
                SupervisorCore.HideWaitForm();
            }
        }
    }
}
