/*
 * Offers a dialog that finds stock products whose movements, up to the date of the document held
 * in doklad, net to zero quantity but still leave a nonzero cost amount, and appends one balancing
 * line to that document for each such case. Init builds the controls: a read-only date, an
 * optional MaterialovaSkupina filter, and lookups for DP, Stredisko and Cinnost. The button
 * handler reads them all, queries PohybProduktu, groups the movements and writes the results into
 * doklad.PohybyProduktu. doklad must be assigned before Init runs and before the button is
 * clicked.
 */
using Torravio.Framework;
using Torravio.Framework.Application;
using static Torravio.Framework.SupervisorCore;
using System;
using DevExpress.Xpo;
using System.Linq;
using Alvilia.Aplikace.Forms;

namespace Alvilia.Aplikace
{
    public class DialogNacteniNulovychPoloze : FormKlasik
    {
        /// <summary>
        /// Target document. Init reads its Datum as the cut-off date, and the button handler adds
        /// the new lines to its PohybyProduktu and resolves objects through its Session.
        /// </summary>
        public Vydejka doklad;
        public AXDateTimeDataField datetimecontrolKeDni;
        private AXCheckBoxControl checkboxJenVybranaMS;

        private AXLookUpControl msLookup;
        private AXLookUpControl dpLookup;
        private AXLookUpControl strediskoLookup;
        private AXLookUpControl cinnostLookup;
        private AXButtonDataField ButtonNacist;

        public DialogNacteniNulovychPoloze(AXFormTask task = null) : base(task)
        {

        }


        protected override void Init()
        {
            base.Init();

            datetimecontrolKeDni = new AXDateTimeDataField(this, "datetimecontrolKeDni");
            // With no document the cut-off falls back to today. Init reads doklad only once, so
            // assigning it after Init leaves the date at today.
            if (doklad != null)
            {
                datetimecontrolKeDni.Data = doklad.Datum;
            }
            else
            {
                datetimecontrolKeDni.Data = DateTime.Today;
            }
            datetimecontrolKeDni.Caption = "Ke dni";
            datetimecontrolKeDni.AlwaysEditable = false;
            // Disabled, so the cut-off always stays the value chosen in Init and the user cannot
            // move it.
            datetimecontrolKeDni.Enabled = false;
            Add(datetimecontrolKeDni);



            checkboxJenVybranaMS = new AXCheckBoxControl(this, "checkboxJenVybranaMS");
            checkboxJenVybranaMS.Caption = "Jen vybraná MS";
            // Starts unchecked, so msLookup is ignored unless the user opts in.
            checkboxJenVybranaMS.Checked = false;
            checkboxJenVybranaMS.AlwaysEditable = true;
            Add(checkboxJenVybranaMS);

            msLookup = new AXLookUpControl(this, "msLookup");
            msLookup.Caption = "MS";
            msLookup.LookupClassinfo = DataSpace.Session.GetClassInfo(typeof(MaterialovaSkupina));
            msLookup.DataMemberInfo = new AXMemberInfo(typeof(MaterialovaSkupina));
            msLookup.AlwaysEditable = true;
            Add(msLookup);

            dpLookup = new AXLookUpControl(this, "dpLookup");
            dpLookup.Caption = "DP";
            dpLookup.LookupClassinfo = DataSpace.Session.GetClassInfo(typeof(DruhPohybuMaterialu));
            dpLookup.DataMemberInfo = new AXMemberInfo(typeof(DruhPohybuMaterialu));
            dpLookup.AlwaysEditable = true;
            Add(dpLookup);

            strediskoLookup = new AXLookUpControl(this, "strediskoLookup");
            strediskoLookup.Caption = "Středisko";
            strediskoLookup.LookupClassinfo = DataSpace.Session.GetClassInfo(typeof(Stredisko));
            strediskoLookup.DataMemberInfo = new AXMemberInfo(typeof(Stredisko));
            strediskoLookup.AlwaysEditable = true;
            Add(strediskoLookup);

            cinnostLookup = new AXLookUpControl(this, "cinnostLookup");
            cinnostLookup.Caption = "Činnost";
            cinnostLookup.LookupClassinfo = DataSpace.Session.GetClassInfo(typeof(Cinnost));
            cinnostLookup.DataMemberInfo = new AXMemberInfo(typeof(Cinnost));
            cinnostLookup.AlwaysEditable = true;
            Add(cinnostLookup);

            ButtonNacist = new AXButtonDataField(this);
            ButtonNacist.Name = "ButtonNacist";
            ButtonNacist.Caption = "Načti";
            Add(ButtonNacist);
            // The click handler is the only place where data is read and the document changed.
            ButtonNacist.Clicked += ButtonNacist_Clicked;

        }
        public override string SerializationType => base.SerializationType;

        private void ButtonNacist_Clicked(object sender, EventArgs e)
        {
            try
            {
                // Both the date and a DP value are required, because every new line gets DP from
                // dpLookup. If either is missing, only a message is shown and nothing is added.
                if (datetimecontrolKeDni.Data is DateTime && dpLookup.Data is DruhPohybuMaterialu)
                {
                    // This setting picks the grouping below. When it is true, each Serie is
                    // balanced separately; when it is false, all series of a product in a
                    // warehouse group are balanced together.
                    Boolean pocitatZaSerie = SupervisorKlasikCore.Nastaveni.SkladoveCenyZaSerie;


                    SupervisorCore.ShowWaitWindow("Načítají se nulové položky");
                    // Base set: movements of stock products that are not JePolozkaPujcovny, on
                    // documents dated on or before the cut-off, inclusive.
                    var ppx = DataSpace.Query<PohybProduktu>()
                    .Where(x => x.Produkt != null && x.Produkt.JeSkladovaPolozka && !x.Produkt.JePolozkaPujcovny && x.Doklad.Datum <= (DateTime)datetimecontrolKeDni.Data);
                    object msobj; MaterialovaSkupina msvyber;
                    if (checkboxJenVybranaMS.Checked) {
                        msobj = msLookup.Data; msvyber = msobj as MaterialovaSkupina;
                        // The MS filter applies only when the box is checked and an MS is actually
                        // selected. A checked box with an empty lookup loads every group.
                        if (msvyber != null) {  ppx = ppx.Where(y => y.Produkt != null && y.Produkt.MS.Oid == msvyber.Oid); }
                    }
                        if (pocitatZaSerie)
                    {
                        // Movements with Strana 1 add and all others subtract. Example: Strana 1
                        // with Mnozstvi 10 and CastkaNaklad 100, plus another side with 10 and
                        // 99.5, sums to Mnozstvi 0 and Castka 0.5. That survives the filter
                        // because quantity rounds to 0 at 3 places while the amount is nonzero at
                        // 2 places.
                        var querypohyby = ppx
                    .GroupBy(x => new { ProduktOid = x.Produkt.Oid, SkupinaOid = x.Sklad.Skupina.Oid, SerieOid = x.Serie.Oid })  // group by produkt + skupina skladů + šarže
                    .Select(g => new // for each produkt/skupina skladů (+šarže) create a set of fields selected from the combined group elements
                    {
                        ProduktOid = g.Key.ProduktOid,
                        SerieOid = g.Key.SerieOid,
                        SkupinaOid = g.Key.SkupinaOid,
                        ProduktKod = g.Max(x => x.Produkt.Kod),
                        SkladOid = g.Min(x => x.Sklad.Oid),
                        Castka = g.Sum(x => (int)x.Strana == 1 ? x.CastkaNaklad : -x.CastkaNaklad),
                        Mnozstvi = g.Sum(x => (int)x.Strana == 1 ? x.Mnozstvi : -x.Mnozstvi)
                    })
                    .Where(g => Math.Round(g.Mnozstvi, 3) == 0 && Math.Round(g.Castka, 2) != 0) // filter for cases where quantity=0 but prices are nonzero
                    .OrderBy(x => x.ProduktKod)  // sort results by produkt code
                    .ToList();

                        // Change notifications from the collection are held back while many lines
                        // are added, and released in one go afterwards.
                        doklad.PohybyProduktu.SuspendChangedEvents();
                        foreach (var item in querypohyby)
                        {
                            var pohyb = new PohybProduktu(doklad.Session);
                            doklad.PohybyProduktu.Add(pohyb);
                            pohyb.DP = (DruhPohybuMaterialu)dpLookup.Data;
                            // SkladOid is the smallest warehouse key in the group, so the
                            // balancing line always goes to the lowest-keyed warehouse of that
                            // Skupina.
                            pohyb.Sklad = doklad.Session.GetObjectByKey<Sklad>(item.SkladOid);
                            pohyb.Produkt = doklad.Session.GetObjectByKey<Produkt>(item.ProduktOid);
                            // A SerieOid of 0 means no series, and Serie is left unset.
                            if (item.SerieOid != 0)
                            {
                                pohyb.Serie = doklad.Session.GetObjectByKey<Serie>(item.SerieOid);
                            }
                            pohyb.Mnozstvi = 0;
                            pohyb.CenaNaklad = 0;
                            // The new line has zero quantity and zero unit cost but carries the
                            // whole residual amount. Its sign follows the Strana sum, so the
                            // line's own Strana decides whether it offsets the residual.
                            pohyb.CastkaNaklad = item.Castka;
                            // Stredisko and Cinnost are optional and are copied onto the line only
                            // when selected. They are read again for each item but hold the same
                            // values each time.
                            var strediskoVal = strediskoLookup.Data as Stredisko;
                            if (strediskoVal != null)
                            {
                                pohyb.Stredisko = strediskoVal;
                            }
                            var cinnostVal = cinnostLookup.Data as Cinnost;
                            if (cinnostVal != null)
                            {
                                pohyb.Cinnost = cinnostVal;
                            }

                        }
                        doklad.PohybyProduktu.ResumeChangedEvents();
                    }

                    else
                    {
                        // Series are not part of the key here. SerieOid takes the largest series
                        // key in the group, with movements that have no Serie counted as 0, so the
                        // line gets a Serie only if at least one movement had one.
                        var querypohyby = ppx
                  .GroupBy(x => new { ProduktOid = x.Produkt.Oid, SkupinaOid = x.Sklad.Skupina.Oid })  // group by produkt + skupina skladů
                  .Select(g => new // for each produkt/skupina skladů create a set of fields selected from the combined group elements
                  {
                      ProduktOid = g.Key.ProduktOid,
                      SkupinaOid = g.Key.SkupinaOid,
                      ProduktKod = g.Max(x => x.Produkt.Kod),
                      SerieOid = g.Max(x => x.Serie == null ? 0 : x.Serie.Oid),
                      SkladOid = g.Min(x => x.Sklad.Oid),
                      Castka = g.Sum(x => (int)x.Strana == 1 ? x.CastkaNaklad : -x.CastkaNaklad),
                      Mnozstvi = g.Sum(x => (int)x.Strana == 1 ? x.Mnozstvi : -x.Mnozstvi)
                  })
                  .Where(g => Math.Round(g.Mnozstvi, 3) == 0 && Math.Round(g.Castka, 2) != 0) // filter for cases where quantity=0 but prices are nonzero
                  .OrderBy(x => x.ProduktKod)  // sort results by produkt code
                  .ToList();

                        doklad.PohybyProduktu.SuspendChangedEvents();
                        foreach (var item in querypohyby)
                        {
                            var pohyb = new PohybProduktu(doklad.Session);
                            doklad.PohybyProduktu.Add(pohyb);
                            pohyb.DP = (DruhPohybuMaterialu)dpLookup.Data;
                            pohyb.Sklad = doklad.Session.GetObjectByKey<Sklad>(item.SkladOid);
                            pohyb.Produkt = doklad.Session.GetObjectByKey<Produkt>(item.ProduktOid);
                            if (item.SerieOid != 0)
                            {
                                pohyb.Serie = doklad.Session.GetObjectByKey<Serie>(item.SerieOid);
                            }
                            pohyb.Mnozstvi = 0;
                            pohyb.CenaNaklad = 0;
                            pohyb.CastkaNaklad = item.Castka;
                            var strediskoVal = strediskoLookup.Data as Stredisko;
                            if (strediskoVal != null)
                            {
                                pohyb.Stredisko = strediskoVal;
                            }
                            var cinnostVal = cinnostLookup.Data as Cinnost;
                            if (cinnostVal != null)
                            {
                                pohyb.Cinnost = cinnostVal;
                            }

                        }
                        doklad.PohybyProduktu.ResumeChangedEvents();
                    }


                    // Closes the dialog with true only after all lines have been added.
                    this.Close(true);
                }


                else
                {
                    Torravio.Framework.SupervisorCore.ShowDialogMessage($"Chyba - nezadány datum nebo DP");
                }

                // The finally block still runs after this return, so the wait window is hidden on
                // success, on a validation message and on an exception.
                return;
            }
            catch (Exception Ex)
            {
                // Any failure during the query or line creation is shown to the user, and the
                // dialog stays open.
                SupervisorCore.ShowException(Ex);
            }
            finally
            {
                SupervisorCore.HideWaitForm();
            }

        }

        /// <summary>
        /// Title shown for the dialog.
        /// </summary>
        public override string GetCaption()
        {
            return $"Načtení nulových položek";
        }

    };
}
