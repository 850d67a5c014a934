/*
 * Adds three actions to the action menu of a Forms.FormData form and handles their clicks. Each
 * handler walks the form's SelectedDataObjects, keeps only items whose Key is an int, and resolves
 * that key through SupervisorKlasikCore to a DataInfo or a data type. Two buttons share
 * reindexDataInfo_Clicked, which tells them apart only by comparing the button Caption with the
 * literal texts set in DejMenuAkci, so the captions in both places must stay identical. The third
 * button refreshes each DataInfo and updates the database schema for its object type.
 */
using Torravio.Framework;
using Torravio.Framework.Application;
using DevExpress.Xpo.DB;
using System;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;

namespace Alvilia.Aplikace
{
    [AXProxy(typeof(DataInfo))]
    public class ChovaniDataInfa : ChovaniDatVAplikaci
    {
        /// <summary>
        /// Starts from the base class list so inherited actions are kept; forms other than
        /// Forms.FormData get that list back unchanged.
        /// </summary>
        public override List<AXMenuItem> DejMenuAkci(IAXInteractive proPrvek)
        {
            List<AXMenuItem> akce = base.DejMenuAkci(proPrvek);
            if (proPrvek.Form is Forms.FormData)
            {
                AXMenuButton reIndexDataInfoMenuButton  = new AXMenuButton(proPrvek.Form, null);
                reIndexDataInfoMenuButton.Enabled       = true;
                reIndexDataInfoMenuButton.Caption       = "Aktualizuj info ze systému";
                reIndexDataInfoMenuButton.Clicked       += this.reindexDataInfo_Clicked;
                akce.Add(reIndexDataInfoMenuButton);
                AXMenuButton reIndexMenuButton          = new AXMenuButton(proPrvek.Form, null);
                reIndexMenuButton.Enabled               = true;
                reIndexMenuButton.Caption               = "Reindexuj data";
                reIndexMenuButton.Clicked               += this.reindexDataInfo_Clicked;
                akce.Add(reIndexMenuButton);
                AXMenuButton updateSchematMenuButton    = new AXMenuButton(proPrvek.Form, null);
                updateSchematMenuButton.Enabled         = true;
                updateSchematMenuButton.Caption         = "Zaktualizuj datové struktury";
                updateSchematMenuButton.Clicked         += this.UpsdateschmaDataInfo_Clicked;
                akce.Add(updateSchematMenuButton);
            }
            return akce;
        }

        /// <summary>
        /// For each selected int key that resolves to a DataInfo, opens a DatovyProstor in
        /// SchemaOnly mode for the object type and calls UpdateSchema on its session. The using
        /// block disposes the space after each type. Items without an int key or without a DataInfo
        /// are skipped silently.
        /// </summary>
        private void UpsdateschmaDataInfo_Clicked(object sender, EventArgs e)
        {
            if (sender is AXMenuButton && ((AXMenuButton)sender).Form is Forms.FormData)
            {
                foreach (IAXDataDescription vybrany in ((Forms.FormData)((AXMenuButton)sender).Form).SelectedDataObjects)
                {
                    if (vybrany.Key is int)
                    {
                        DataInfo prikaz = SupervisorKlasikCore.DejDataInfo((int)vybrany.Key);
                        // The record is reloaded before ObjectDataType is read, so the schema
                        // update uses its current values.
                        prikaz?.ReloadEx();
                        if (prikaz != null)
                        {
                            using (DatovyProstor prostor = new DatovyProstor(prikaz.ObjectDataType, AutoCreateOption.SchemaOnly))
                            {
                                prostor.Session.UpdateSchema(prikaz.ObjectDataType);
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Serves both the info-update and the reindex button. For the info update, each resolved
        /// type goes straight to UpdateDataInfo inside the loop. For reindex, types are collected
        /// first and then processed under one session with a wait window.
        /// </summary>
        private void reindexDataInfo_Clicked(object sender, EventArgs e)
        {
            try
            {
                if (sender is AXMenuButton)
                {
                    AXMenuButton menu = (AXMenuButton)sender;
                    if (menu.Form is Forms.FormData)
                    {
                        Forms.FormData formular = (Forms.FormData)((AXMenuButton)sender).Form;
                        // The denominator counts every selected item, including ones later skipped
                        // for a non-int key or unknown type. For example, with 5 selected and one
                        // skipped, the window shows 1/5 to 4/5.
                        int zeVsech = formular.SelectedDataObjects.Count;
                        int poradi = 0;
                        List<Type> typyDat      = new List<Type>();
                        foreach (IAXDataDescription vybrany in formular.SelectedDataObjects)
                        {
                            if (vybrany.Key is int)
                            {
                                Type typDat = SupervisorKlasikCore.DejTypDat((int)vybrany.Key);
                                if (typDat != null)
                                {
                                    if (menu.Caption == "Aktualizuj info ze systému")
                                    {
                                        SupervisorKlasikCore.UpdateDataInfo(typDat);
                                    }
                                    else
                                    {
                                        typyDat.Add(typDat);
                                    }
                                }
                            }
                        }
                        if (menu.Caption == "Reindexuj data")
                        {
                            // This session is used only to read class metadata and is disposed
                            // when the loop ends.
                            using (DevExpress.Xpo.Session sessionCheck = SupervisorCore.GetSession())
                            {
                                foreach (Type typDat in typyDat)
                                {
                                    poradi++;
                                    SupervisorCore.ShowWaitWindow("Redindexace datových struktur ...", $"{typDat.GetLocalName()} {poradi}/{zeVsech}");
                                    // Only types without descendants are rebuilt; a type with
                                    // descendants just pauses 200 ms so the wait window still
                                    // shows its step.
                                    if (sessionCheck.GetClassInfo(typDat).HasDescendants == false)
                                    {
                                        // Wait blocks until RebuildGUIDs finishes, so types run
                                        // one at a time and the captured poradi still holds this
                                        // step's number.
                                        Task.Run(() => SupervisorKlasikCore.RebuildGUIDs(typDat, poradi, zeVsech)).Wait();
                                    }
                                    else
                                    {
                                        Thread.Sleep(200);
                                    }
                                }
                            }
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                // Any exception from either mode is shown to the user instead of propagating out
                // of the click handler.
                SupervisorCore.ShowException(ex);
            }
            finally
            {
                // Runs on every path, including the info update, where no wait window was opened
                // here.
                SupervisorCore.HideWaitForm();
            }

        }
    }
}
