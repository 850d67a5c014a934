/*
 * Runs BLMzdy.AktualizujMzdovyListZamestnance for a chosen year and month range, either for every
 * ZamestnanecMesic record in that range or for one Zamestnanec picked in a lookup. Init builds and
 * adds the inputs and the button. The button handler reads the inputs, performs the updates inside
 * one DatovyProstor and then saves it, reporting failures in dialogs.
 */
using System;
using System.Linq;
using DevExpress.Xpo;
using Torravio.Framework;
using Torravio.Framework.Application;

namespace Alvilia.Aplikace
{
    public class AktualizaceMLForm : Alvilia.Aplikace.Forms.FormKlasik
    {
        /// <summary>
        /// The input controls are created only in Init, and AktualizovatButton_Clicked reads them,
        /// so Init must run before a click.
        /// </summary>
        private AXTextDataField textBoxRok;
        private AXTextDataField textBoxMesicOd;
        private AXTextDataField textBoxMesicDo;
        private AXLookUpControl zamestnanecLookup;
        private AXButtonDataField aktualizovatButton;
        private AXCheckBoxControl checkVsichni;

        protected override void Init()
        {
            base.Init();

            // The defaults (current year, months 1 to 12, checkVsichni on) mean that a click
            // without edits processes the whole current year for all records.
            this.textBoxRok = new AXTextDataField(this, null)
            {
                Name = "textBoxRok",
                Caption = "Rok",
                DataMemberInfo = typeof(int),
                Data = DateTime.Now.Year
            };
            this.Add(textBoxRok);

            this.textBoxMesicOd = new AXTextDataField(this, null)
            {
                Name = "textBoxMesicOd",
                Caption = "Měsíc od",
                DataMemberInfo = typeof(int),
                Data = 1
            };
            this.Add(textBoxMesicOd);

            this.textBoxMesicDo = new AXTextDataField(this, null)
            {
                Name = "textBoxMesicDo",
                Caption = "Měsíc do",
                DataMemberInfo = typeof(int),
                Data = 12,
                Enabled = true
            };
            this.Add(textBoxMesicDo);

            // The selection made here is used only when checkVsichni is unchecked.
            this.zamestnanecLookup = new AXLookUpControl(this, "zamestnanecLookup");
            {
                this.zamestnanecLookup.Caption = "Zaměstnanec";
                this.zamestnanecLookup.LookupClassinfo = DataSpace.Session.GetClassInfo(typeof(Zamestnanec));
                this.zamestnanecLookup.DataMemberInfo = new AXMemberInfo(typeof(Zamestnanec));
                this.zamestnanecLookup.AlwaysEditable = true;
            };

            this.Add(zamestnanecLookup);

            this.checkVsichni = new AXCheckBoxControl(this, "checkVsichni")
            {
                Caption = "Všichni zaměstnanci",
            };
            this.checkVsichni.Data = true;
            this.checkVsichni.Enabled = true;
            
            this.Add(checkVsichni);

            this.aktualizovatButton = new AXButtonDataField(this, "aktualizovatButton")
            {
                Caption = "Aktualizovat"
            };
            // The handler is attached after the inputs exist, so a click always finds them.
            this.aktualizovatButton.Clicked += this.AktualizovatButton_Clicked;
            this.aktualizovatButton.AlwaysEditable = true;
            this.Add(aktualizovatButton);
        }

        private void AktualizovatButton_Clicked(object sender, EventArgs e)
        {
            try 
            {
                // Both branches read or load their Zamestnanec objects through this DatovyProstor,
                // and the same instance is saved at the end.
                using (DatovyProstor datovyProstor = new DatovyProstor())
                {
                    DateTime dnes = DateTime.Now;
                    int rok = dnes.Year;
                    int mesod = 1;
                    int mesdo = 12;

                    // Non-int data falls back to the defaults set above, so an empty field still
                    // yields a usable range.
                    if(this.textBoxRok.Data is int)
                    {
                        rok = (int)this.textBoxRok.Data;
                    }

                    if (this.textBoxMesicOd.Data is int)
                    {
                        mesod = (int)this.textBoxMesicOd.Data;
                    }

                    if (this.textBoxMesicDo.Data is int)
                    {
                        mesdo = (int)this.textBoxMesicDo.Data;
                    }

                    // An inverted range collapses to a single month. For example, od 5 and do 3
                    // process only month 5.
                    if (mesdo < mesod)
                    {
                        mesdo = mesod;
                    }

                    // When checked, the lookup is ignored. Only ZamestnanecMesic records that have
                    // a Zamestnanec and fall in the year and month range are processed.
                    if (this.checkVsichni != null && this.checkVsichni.Checked)
                    {
                        var zamestnanci = datovyProstor.Query<ZamestnanecMesic>().Where(x => x.Zamestnanec != null && x.Rok == rok && x.Mesic >= mesod && x.Mesic <= mesdo);
                        foreach (var zamestnanecMesic in zamestnanci)
                        {
                            // The wait window text changes for each record, showing which
                            // Zamestnanec and month is being processed.
                            SupervisorCore.ShowWaitWindow($"{zamestnanecMesic.Zamestnanec.ThisString} {zamestnanecMesic.Rok}/{zamestnanecMesic.Mesic}");
                            BLMzdy.AktualizujMzdovyListZamestnance(zamestnanecMesic.Zamestnanec, zamestnanecMesic.Rok, zamestnanecMesic.Mesic);
                        }
                    }
                    else
                    {
                        // If nothing is selected, no update runs, but Save below still executes.
                        if (this.zamestnanecLookup.Data is Zamestnanec zamestnanec)
                        {
                            // The selected Zamestnanec is reloaded by Oid from datovyProstor's
                            // session instead of using the lookup's instance.
                            var zam = datovyProstor.Session.GetObjectByKey<Zamestnanec>(zamestnanec.Oid);
                            // The upper bound is inclusive: od 3 and do 5 process months 3, 4 and
                            // 5.
                            for (int i = mesod; i < mesdo+1; i++)
                            {
                                SupervisorCore.ShowWaitWindow($"{zam.ThisString} {rok}/{i}");
                                BLMzdy.AktualizujMzdovyListZamestnance(zam, rok, i);
                            }
                        }
                    }

                    // A false result from Save logs any stored exception as a warning and then
                    // shows an error dialog. It does not throw.
                    if (!datovyProstor.Save(true))
                    {
                        if (datovyProstor.Exception != null)
                        {
                            SupervisorCore.LogException(datovyProstor.Exception, Torravio.Framework.LogSeverityEnum.Warning);
                        }
                        SupervisorCore.ShowDialogMessage("Chyba při uložní ML", "", Torravio.Framework.SupervisorCore.AXDialogButtons.OK);
                    }
                }
                
            }
            catch (Exception ex)
            {
                // Any exception from the updates or the save is shown to the user instead of
                // propagating.
                SupervisorCore.ShowException(ex);
            }
            finally
            {
                // This runs on every path, so the wait window opened by ShowWaitWindow is closed.
                SupervisorCore.HideWaitForm();
            }
        }

        public AktualizaceMLForm(AXFormTask task = null) : base(task) { }
    }
}
