/*
 * Extends the generic data behaviour for Serializace records with a parent lookup filter, a
 * data-loading strategy and five menu actions: XML export, XML import, clearing the serialization
 * cache, uploading to a remote database and downloading from it. Export writes each selected
 * record's DejXMLProExport result to a file whose name is built from the record's flags, class,
 * variant, name, user and GUID. Import reads such files back and resolves their "me" and "parent"
 * elements through DejSerializaci. DejSerializaci matches an existing record by GUID, then by its
 * parameters, and creates a new record only if both lookups fail. Upload and download act on the
 * selected records and save the form's data space around the transfer, temporarily lifting its
 * read-only flag.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using DevExpress.Xpo;
using DevExpress.Data.Filtering;
using DevExpress.Xpo.DB;
using Torravio.Framework;
using Torravio.Framework.Application;
using Torravio.Framework.Core;
using DevExpress.Data.Linq.Helpers;

namespace Alvilia.Aplikace
{
    /// <summary>
    /// Chování serializací
    /// </summary>
    [AXProxy(new Type[] { typeof(Serializace) })]
    public class ChovaniSerializaci: ChovaniDatVAplikaci
    {
        /// <summary>
        /// Ohraničí nabídku pouze na serializační objekty
        /// </summary>
        /// <param name="info"></param>
        /// <param name="zPrvku"></param>
        /// <param name="jakoClen"></param>
        /// <param name="data"></param>
        public override void NastavHledacek(HledacekInfo info, IAXInteractive zPrvku, string jakoClen, IAXDataDescription data)
        {
            base.NastavHledacek(info, zPrvku, jakoClen, data);
            // For the Rodic member of a Serializace, the lookup offers only records of the same
            // Trida that have no Uzivatel, and it excludes the record itself by Oid, so a record
            // cannot pick itself as parent. This replaces, rather than extends, any Criteria set
            // by the base call.
            if (jakoClen == "Rodic" && data is Serializace)
            {
                Serializace klon = (data as Serializace);
                info.Criteria = new BinaryOperator("Trida", klon.Trida) & new NullOperator("Uzivatel") & new BinaryOperator("Oid", klon.Key).Not();
            }

        }

        /// <summary>
        /// Vrací i akci export
        /// </summary>
        /// <param name="proPrvek"></param>
        /// <returns></returns>
        public override List<AXMenuItem> DejMenuAkci(IAXInteractive proPrvek)
        {
            // Five buttons are appended to the base list; all use DataAvailableOnInteractive, and
            // the cache refresh also carries AlwaysEnabled.
            var rv = base.DejMenuAkci(proPrvek);

            var exportMenu = new AXMenuButton(proPrvek.Form) { Caption = "Export serializací", Enabled=true, ForControl =proPrvek, ShowMode=AXMenuItem.MenuShowModeEnum.DataAvailableOnInteractive};
            
            rv.Add(exportMenu);
            exportMenu.Clicked += Export_Clicked; ;

            var importMenu = new AXMenuButton(proPrvek.Form) { Caption = "Import serializací", Enabled = true, ForControl = proPrvek, ShowMode = AXMenuItem.MenuShowModeEnum.DataAvailableOnInteractive };

            rv.Add(importMenu);
            importMenu.Clicked += Import_Clicked; ;

            var obnov = new AXMenuButton(proPrvek.Form) { Caption = "Aktualizuj cache serializaci", Enabled = true, ForControl = proPrvek, ImageName="Refresh", ShowMode = AXMenuItem.MenuShowModeEnum.DataAvailableOnInteractive | AXMenuItem.MenuShowModeEnum.AlwaysEnabled };

            rv.Add(obnov);
            obnov.Clicked += nactiser_Clicked; ;

            var odes = new AXMenuButton(proPrvek.Form) { Caption = "Odešli serializace do nebe", Enabled = true, ForControl = proPrvek, ShowMode = AXMenuItem.MenuShowModeEnum.DataAvailableOnInteractive };

            rv.Add(odes);
            odes.Clicked += donebe_Clicked; ;

            var staz = new AXMenuButton(proPrvek.Form) { Caption = "Stáhni serializace z nebe", Enabled = true, ForControl = proPrvek, ShowMode = AXMenuItem.MenuShowModeEnum.DataAvailableOnInteractive };

            rv.Add(staz);
            staz.Clicked += znebe_Clicked; ;
            return rv;
        }

        // Lets the user pick several XML files and imports each one into a single shared session.
        // Each record is saved as soon as its file is processed, and the cache is cleared at the
        // end so later reads see the imported data.
        private void Import_Clicked(object sender, EventArgs e)
        {
            System.Windows.Forms.OpenFileDialog openFileDialog = new System.Windows.Forms.OpenFileDialog() { Multiselect=true};

            if (openFileDialog.ShowDialog() == System.Windows.Forms.DialogResult.OK)
            {
                using (Session session = SupervisorCore.GetSession())
                {
                    int poc = 0;

                    foreach (var soubor in openFileDialog.FileNames)
                    {
                        // The counter is incremented for each selected file before that file is
                        // loaded or checked.
                        poc++;
                        System.Xml.Linq.XElement xDel;
                        try
                        {
                            xDel = System.Xml.Linq.XElement.Load(soubor);
                        }
                        catch (System.Xml.XmlException ex)
                        {
                            // A file that is not well-formed XML is reported and skipped, and the
                            // remaining files are still processed.
                            SupervisorCore.ShowException(ex);
                            continue;
                        }

                        // The "me" and "parent" elements are searched for anywhere below the root.
                        // A file without "parent" gives a null parent, which clears me.Parent;
                        // nothing is imported unless "me" exists and the root has child elements.
                        var serXml = xDel.Descendants("me").FirstOrDefault();
                        var parentXml = xDel.Descendants("parent").FirstOrDefault();

                        if (serXml != null && xDel.Elements().Any())
                        {
                            var me = DejSerializaci(serXml, session);
                            var parent = DejSerializaci(parentXml, session);

                            if (me != null)
                            {
                                me.Parent = parent;
                                try
                                {
                                    // The root's last child element is taken as the serialized
                                    // content. DatumPoslZmeny on the GUID record is updated only
                                    // when that element's text differs from what is already
                                    // stored, so re-importing an identical file keeps the old
                                    // date.
                                    if (me.XmlSerialization?.ToString() != xDel.Elements().Last().ToString())
                                    {
                                        me.GUID.DatumPoslZmeny = DateTime.Now;
                                    }
                                   
                                    me.XmlSerialization = xDel.Elements().Last();
                                }
                                catch
                                {
                                    // This fallback runs when reading or assigning
                                    // XmlSerialization throws: the same element is written as raw
                                    // bytes into XML instead.
                                    me.XML = xDel.Elements().Last().ToStream().ToByteArray();
                                }
                                me.Save();
                            }
                        }
                    }

                    try
                    {
                        // Dialog errors are caught so that the cache is still cleared afterwards.
                        SupervisorCore.ShowDialogMessage($"Bylo uloženo {poc} serializaci.");
                    }
                    catch (Exception ex)
                    {
                        SupervisorCore.ShowException(ex);
                    }
                    Serializace.VymazCacheSerializaci();
                }


            }



        }
        // Reads the child element nazev and converts its value to T. It returns default(T) when
        // the element is missing, has no content, or the conversion throws; for example, Poradi
        // containing "abc" yields 0 for int, and a missing Systemove yields false.
        private T DejHodnotuXml<T>(System.Xml.Linq.XElement xml, string nazev)
        {
            try
            {
                var elem = xml.Element(nazev);
                if (!(elem?.IsEmpty ?? true))
                {
                    return (T)Convert.ChangeType(elem.Value, typeof(T));
                }

            }
            catch
            { }
            return default(T);
        }

        // Resolves one serialization element to a record. Null input gives null; otherwise it
        // looks the record up by GUID, then by name, class, variant, system flag and user, and
        // finally creates a new one. The values read from the XML are then copied onto whichever
        // record was found or created.
        private Serializace DejSerializaci(System.Xml.Linq.XElement xml, Session session)
        {
            if (xml == null)
            {
                return null;
            }

            string nazev = DejHodnotuXml<string>(xml, "Nazev");
            string trida = DejHodnotuXml<string>(xml, "Trida");
            string varianta = DejHodnotuXml<string>(xml, "Varianta");
            string zapsal = DejHodnotuXml<string>(xml, "Zapsal");
            string popis = DejHodnotuXml<string>(xml, "Popis");
            string popisek = DejHodnotuXml<string>(xml, "Popisek");
            int poradi = DejHodnotuXml<int>(xml, "Poradi");
            bool systemove = DejHodnotuXml<bool>(xml, "Systemove");
            bool vychozi = DejHodnotuXml<bool>(xml, "Vychozi");
            string guidStr = DejHodnotuXml<string>(xml, "GUID");
            // Without a GUID element a new random Guid is used, and that Guid is later written
            // into the record.
            Guid guid = guidStr == null ? Guid.NewGuid() : Guid.Parse(guidStr);

            Serializace serializace = Serializace.NajdiPodleGuid(guid, session);
            Uzivatel uziv = null;

            var uzivXml = xml.Element("Uzivatel");

            // The user is matched by Name; a name with no match leaves the user unset.
            if (uzivXml != null && !uzivXml.IsEmpty)
            {
                uziv = new XPQuery<Uzivatel>(session).FirstOrDefault(x => x.Name == uzivXml.Value);
            }


            // nenalezena podle guidu -> najdi serializaci podle parametrů
            if (serializace == null)
            {
                // This is the fallback search by parameters. The system flag is passed negated,
                // and when a user was resolved the candidates are narrowed to that user's Oid.
                var seznaKandidati = Serializace.ExactQuery(nazev, trida, varianta, !systemove, uziv?.Name, session);

                if (uziv != null)
                {
                    seznaKandidati = seznaKandidati.Where(x => x.Uzivatel.Oid == uziv.Oid);
                }


                serializace = seznaKandidati.FirstOrDefault();

            }

            // nemam serializaci -> zkusim zalozit
            if (serializace == null)
            {
                // Creation is reached only when neither search found a record; the resolved user,
                // which may be null, is assigned to it.
                serializace = Serializace.DejNovouSerializaciObjektu(nazev, trida, varianta, systemove, session: session);
                serializace.Uzivatel = uziv;
            }

            // nahrajim parametry
            if (serializace != null)
            {
                // The GUID from the file replaces the record's GUID. A record matched by
                // parameters therefore takes the imported identity, and a later import of the same
                // file finds it by GUID.
                serializace.GUID.GUID = guid;
                serializace.Vychozi = vychozi;
                serializace.Popis = popis;
                serializace.Popisek = popisek;
                serializace.Zapsal = zapsal;
                serializace.Poradi = poradi;
                serializace.Varianta = varianta;
                serializace.Systemove = systemove;
            }

            return serializace;
        }

        // Writes each selected record to the chosen folder. The file name is S_ or P_ by the
        // Systemove flag, then Trida, then Varianta, Nazev and the user name when present, then
        // the GUID, joined by underscores. For example, a system record of class Faktura named
        // Seznam with no variant or user becomes S_Faktura_Seznam_ followed by its GUID and .xml.
        private void Export_Clicked(object sender, EventArgs e)
        {
            try
            {
                if (sender is AXMenuItem)
                {

                    AXMenuItem mi = (AXMenuItem)sender;

                    if (mi.ForControl is IAXDataSelectionProvider)
                    {
                        IAXDataSelectionProvider ctrl = (IAXDataSelectionProvider)mi.ForControl;

                        System.Windows.Forms.FolderBrowserDialog openFileDialog = new System.Windows.Forms.FolderBrowserDialog();

                        if (openFileDialog.ShowDialog() == System.Windows.Forms.DialogResult.OK)
                        {
                            SupervisorCore.ShowWaitWindow("Exportuji serializace ...");

                            // The foreach casts each loaded object to Serializace. A selected
                            // object of another type throws InvalidCastException, which the outer
                            // catch shows, and the export stops there.
                            foreach (Serializace ser in ctrl.SelectedDataObjects.Select(x => x.GetDataObject(mi.Form.DataSpace)))
                            {
                                string nazevSouboru = (ser.Systemove ? "S_" : "P_") + ser.Trida;

                                if (ser.Varianta != null)
                                {
                                    nazevSouboru += "_" + ser.Varianta;
                                }
                                if (ser.Nazev != null)
                                {
                                    nazevSouboru += "_" + ser.Nazev;
                                }

                                if (ser.Uzivatel != null)
                                {
                                    nazevSouboru += "_" + ser.Uzivatel.Name;
                                }

                                nazevSouboru += "_" + ser.GUID.GUID.ToString();

                                nazevSouboru = System.IO.Path.Combine(openFileDialog.SelectedPath, nazevSouboru + ".xml");

                                ser.DejXMLProExport().SaveToFile(nazevSouboru);

                            }


                        }

                    }
                }
            }
            catch (Exception ex)
            {
                SupervisorCore.ShowException(ex);
            }
            finally
            {
                // Hides the wait window even when the folder dialog was cancelled and no wait
                // window was shown.
                SupervisorCore.HideWaitForm();
            }
        }

        /// <summary>
        /// Nastaví strategie načítání dat
        /// </summary>
        /// <param name="strategie"></param>
        public override void NastavStrategiiNacitaniDat(DataLoadingStrategy strategie)
        {
            base.NastavStrategiiNacitaniDat(strategie);
            // After the base strategy is applied, the Sestaveni and Uzivatel members of
            // Serializace get their own loading-strategy entries.
            strategie.SetStrategy(typeof(Serializace), "Sestaveni", 1, false);
            strategie.SetStrategy(typeof(Serializace), "Uzivatel", 1, false);
        }

        private void nactiser_Clicked(object sender, EventArgs e)
        {
            // Only clears the serialization cache; no records are changed.
            Serializace.VymazCacheSerializaci();
        }

        // Uploads the selected records to the target chosen by Serializace.UrciCilNahraniNaAzure
        // and reports a per-record summary. Local data is saved before the upload, and a failure
        // there aborts the whole action through the outer catch with no summary. Local data is
        // saved again afterwards; a failure at that point is logged and added to the summary as an
        // error result instead.
        private void donebe_Clicked(object sender, EventArgs e)
        {
            string result = null;
            bool fail = false;

            try
            {
                var mi = sender as AXMenuItem;
                if (mi != null)
                {
                    var ctrl = mi.ForControl as IAXDataSelectionProvider;
                    if (ctrl != null)
                    {
                        // Null entries and selections of other data types are filtered out before
                        // the objects are loaded.
                        var serializace = ctrl.SelectedDataObjects.Where(ds => ds?.DataType == typeof(Serializace))
                            .Select(ds => ds.GetDataObject(mi.Form.DataSpace) as Serializace)
                            .Where(s => s != null)
                            .ToList();

                        var cil = Serializace.UrciCilNahraniNaAzure();
                        var nazevCile = SupervisorKlasikCore.DejNazevDatabazeNebe(cil);

                        // Saves the form's data space, temporarily clearing ReadOnly and restoring
                        // it in finally even when saving fails. A failed save throws the data
                        // space's exception, or a new InvalidOperationException when the data
                        // space has none.
                        void UlozLokalniData()
                        {
                            bool prazdnaData = mi.Form.DataSpace.ReadOnly;

                            try
                            {
                                if (prazdnaData)
                                {
                                    mi.Form.DataSpace.ReadOnly = false;
                                }

                                if (!mi.Form.DataSpace.Save(true))
                                {
                                    throw mi.Form.DataSpace.Exception ?? new InvalidOperationException("Lokální datový prostor se nepodařilo uložit.");
                                }
                            }
                            finally
                            {
                                if (prazdnaData)
                                {
                                    mi.Form.DataSpace.ReadOnly = true;
                                }
                            }
                        }

                        UlozLokalniData();

                        SupervisorCore.ShowWaitWindow($"Nahrávám serializace do {nazevCile} ...");

                        var vysledky = new List<VysledekKopirovaniSerializace>();

                        foreach (var ser in serializace)
                        {
                            // Results are collected per record and summarised together once all
                            // uploads have run.
                            vysledky.Add(ser.NahratNaAzureSVysledkem(cil, false));
                        }

                        try
                        {
                            UlozLokalniData();
                        }
                        catch (Exception ex)
                        {
                            SupervisorCore.LogException(ex, LogSeverityEnum.Event);
                            vysledky.Add(VysledekKopirovaniSerializace.Chyba("Lokální uložení po odeslání", nazevCile, ex));
                        }

                        // The summary dialog uses the warning icon when any result, including the
                        // post-upload save, is in the Chyba state.
                        fail = vysledky.Any(x => x.Stav == StavKopirovaniSerializaceEnum.Chyba);
                        result = VysledekKopirovaniSerializace.VytvorSouhrn(nazevCile, vysledky);
                    }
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

            // The summary appears only after the finally block has hidden the wait window. The
            // result stays null when an exception was caught or when the sender or control did not
            // match, and in that case no summary is shown.
            if (result != null)
            {
                SupervisorCore.ShowDialogMessage(result, "Odeslání serializací do nebe",
                    SupervisorCore.AXDialogButtons.OK,
                    fail ? SupervisorCore.AXDialogIcons.Warning : SupervisorCore.AXDialogIcons.Information);
            }
        }

        // Downloads each selected Serializace into the form's data space via StahnoutZAzure, then
        // saves that data space once for all the records.
        private void znebe_Clicked(object sender, EventArgs e)
        {
            try
            {
                if (sender is AXMenuItem)
                {

                    AXMenuItem mi = (AXMenuItem)sender;

                    if (mi.ForControl is IAXDataSelectionProvider)
                    {
                        IAXDataSelectionProvider ctrl = (IAXDataSelectionProvider)mi.ForControl;

                        SupervisorCore.ShowWaitWindow("Stahuji serializace z nebe ...");
                        // Null entries and other data types in the selection are skipped.
                        foreach (var ds in ctrl.SelectedDataObjects)
                        {
                            if (ds != null && ds.DataType == typeof(Serializace))
                            {
                                (ds.GetDataObject(mi.Form.DataSpace) as Serializace).StahnoutZAzure();
                            }
                        }

                        // ReadOnly is lifted only for the save and is set back afterwards when it
                        // was originally on.
                        bool prazdnaData = mi.Form.DataSpace.ReadOnly;
                        if (prazdnaData)
                        {
                            mi.Form.DataSpace.ReadOnly = false;
                        }

                        // A failed save is rethrown as the data space's exception and shown by the
                        // catch below.
                        if (!mi.Form.DataSpace.Save(true))
                        {
                            throw mi.Form.DataSpace.Exception;
                        }

                        if (prazdnaData)
                        {
                            mi.Form.DataSpace.ReadOnly = true;
                        }

                    }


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

    }
}
