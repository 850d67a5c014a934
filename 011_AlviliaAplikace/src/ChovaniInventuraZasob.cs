/*
 * Adds three actions to the menu of the stock-inventory book form and carries them out: merging
 * several selected inventories into a new one, undoing such a merge, and moving the rows of a
 * separated inventory back to the inventory it was separated from. Each handler loads the focused
 * or selected documents into its own DatovyProstor. It locks the documents it changes with
 * ZablokujKOprave, releases them with OdblokujCislo, and commits through one Save that throws the
 * space's exception when it fails. A merge links each source through SloucenoDoInventury, and
 * undoing the merge follows that link back. Validation failures show a message and return before
 * any Save.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Linq.Expressions;
using Torravio.Framework;
using Torravio.Framework.Application;
using DevExpress.Xpo;
using Alvilia.Aplikace.Forms;

namespace Alvilia.Aplikace
{
    /// <summary>
    /// Menu behaviour bound to InventuraZasob through the AXProxy attribute; it keeps no state of
    /// its own, and every handler works from the form of the menu item that raised it.
    /// </summary>
    [AXProxy(typeof(InventuraZasob))]
    public class ChovaniInventuraZasob : ChovaniDokladu
    {

        /// <summary>
        /// Calls the base first so the common document items stay, then appends the three buttons
        /// only for a FormKniha&lt;InventuraZasob&gt;; all three checks test the same condition, so
        /// either all three buttons are added or none.
        /// </summary>
        public override void UpravMenu(IAXInteractive proPrvek, List<AXMenuItem> menu)
        {
            base.UpravMenu(proPrvek, menu);
            if (proPrvek.Form is FormKniha<InventuraZasob>)
            {
                var mi = new AXMenuButton(proPrvek.Form, "nactiDL") { Caption = "Sloučit inventury", Enabled = true, ImageName = "Merge" };
                mi.Clicked += SloucitINV_Clicked;
                menu.Add(mi);
            }
            if (proPrvek.Form is FormKniha<InventuraZasob>)
            {
                var mi = new AXMenuButton(proPrvek.Form, "desloucitinv") { Caption = "Zrušit sloučení inventur", Enabled = true, ImageName = "Cancel" };
                mi.Clicked += deSloucitINV_Clicked;
                menu.Add(mi);
            }
            if (proPrvek.Form is FormKniha<InventuraZasob>)
            {
                var mi = new AXMenuButton(proPrvek.Form, "deOddelitINV") { Caption = "Zrušit oddělení z inventury", Enabled = true, ImageName = "Cancel" };
                mi.Clicked += DeOddelitINV_Clicked;
                menu.Add(mi);
            }
        }
        /// <summary>
        /// Moves every row of the focused inventory back to the document in VyclenenoZInventury and
        /// then deletes the emptied focused inventory. Nothing happens when the sender is not a
        /// menu item on the inventory book or no row is focused.
        /// </summary>
        private void DeOddelitINV_Clicked(object sender, EventArgs e)
        {
            try
            {
                if (sender is AXMenuItem mi && mi.Form is FormKniha<InventuraZasob> fk)
                {
                    using (var space = new DatovyProstor<InventuraZasob>())
                    {
                        var radek = fk.FocusedDataObject?.GetDataObject(space) as InventuraZasob;
                        if (radek != null)
                        {
                            var poOddeleni = radek.VyclenenoZInventury;
                            // A null VyclenenoZInventury means the inventory was not split off
                            // another one, so only an information message is shown.
                            if (poOddeleni != null)
                            {
                                // Both documents must be locked before any row is moved. If the
                                // first lock succeeds and the second fails, the first is released
                                // and the message is shown.
                                var zablokovanoPoOddeleni = poOddeleni.ZablokujKOprave();
                                if (zablokovanoPoOddeleni && radek.ZablokujKOprave())
                                {
                                    SupervisorCore.ShowWaitWindow("ruším oddělení z inventury ...");
                                    space.SuspendTrackingChanges();
                                    // ToList takes a copy first, since setting Inventura on a row
                                    // can change radek.Radky while the loop runs.
                                    foreach (var radek1 in radek.Radky.ToList())
                                    {
                                        radek1.Inventura = poOddeleni;
                                    }
                                    space.ResumeTrackingChanges(false);
                                    // The Datum change is raised on the target after tracking
                                    // resumes, once all moved rows belong to it.
                                    poOddeleni.TriggerPropertyChanged("Datum");
                                    // Both locks are released before the emptied inventory is
                                    // deleted and the single Save writes everything.
                                    poOddeleni.OdblokujCislo(false);
                                    radek.OdblokujCislo(false);
                                    radek.Delete();
                                    // A false result from Save becomes the space's exception,
                                    // which the catch below shows to the user.
                                    if (!space.Save(true))
                                        throw space.Exception;
                                }
                                else
                                {
                                    if (zablokovanoPoOddeleni)
                                        poOddeleni.OdblokujCislo(false);
                                    SupervisorCore.ShowDialogMessage("Nezdařilo se zablokovat Inventurni doklad ke změně");
                                }
                            }
                            else
                            {
                                SupervisorCore.ShowDialogMessage($"Inventura není oddělena z jiné inventury", string.Empty, SupervisorCore.AXDialogButtons.OK, SupervisorCore.AXDialogIcons.Information);
                            }
                        }
                    }
                }
            }
            catch (Exception exc)
            {
                SupervisorCore.ShowException(exc);
            }
            finally
            {
                SupervisorCore.HideWaitForm();
            }
        }
        /// <summary>
        /// Undoes a merge. Every inventory whose SloucenoDoInventury points to the focused one
        /// returns to state Probíha_fyzická_inventura, and the focused merged inventory is deleted
        /// with all its rows. The handler asks for confirmation first.
        /// </summary>
        private void deSloucitINV_Clicked(object sender, EventArgs e)
        {
            try
            {
                if (sender is AXMenuItem mi && mi.Form is FormKniha<InventuraZasob> fk)
                {
                    using (var space = new DatovyProstor<InventuraZasob>())
                    {
                        var radek = fk.FocusedDataObject?.GetDataObject(space);
                        if (radek is InventuraZasob fi)
                        {
                            // Counts the source inventories; 0 means the focused inventory is not
                            // a merge result. With 3 sources the confirmation reads "...po
                            // uvolnění 3 sloučených inventur...".
                            var sloucenoDoInventuras = space.Query<InventuraZasob>().Where(x => x.SloucenoDoInventury.Oid == fi.Oid).Count();
                            if (sloucenoDoInventuras == 0)
                            {
                                SupervisorCore.ShowDialogMessage($"Inventura {fi.ThisString} není sloučena z žádných inventur", string.Empty, SupervisorCore.AXDialogButtons.OK, SupervisorCore.AXDialogIcons.Information);
                                return;
                            }
                            // Only a Vydejka holding at least one PohybyProduktu blocks the undo;
                            // an empty one does not.
                            if (fi.Vydejka is { } vydej && vydej.PohybyProduktu.Count > 0)
                            {
                                SupervisorCore.ShowDialogMessage($"Na rozdíly inventury {fi.ThisString} již byla vytvořena výdejka", string.Empty, SupervisorCore.AXDialogButtons.OK, SupervisorCore.AXDialogIcons.Information);
                                return;
                            }
                            if (SupervisorCore.ShowDialogMessage($"Inventura {fi.ThisString} bude po uvolnění {sloucenoDoInventuras} sloučených inventur vymazána{Environment.NewLine}Pokračovat?",
                                            string.Empty, SupervisorCore.AXDialogButtons.OKCancel, SupervisorCore.AXDialogIcons.Question)
                                            == SupervisorCore.AXDialogResultEnum.OK)
                            {
                                SupervisorCore.ShowWaitWindow("Ruším sloučení více inventur do jedné ...");
                                // Locks the merged inventory first, then each source in query
                                // order. If any source fails, the merged inventory and every
                                // source locked so far are unlocked, and the handler returns
                                // without calling Save.
                                if (!fi.ZablokujKOprave())
                                {
                                    SupervisorCore.ShowDialogMessage($"Inventura {fi.Cislo} nejde zablokovat k opravě.");
                                    return;
                                }
                                var zablokovane = new List<InventuraZasob>();
                                foreach (var item in space.Query<InventuraZasob>().Where(x => x.SloucenoDoInventury.Oid == fi.Oid))
                                {
                                    if (!item.ZablokujKOprave())
                                    {
                                        fi.OdblokujCislo(false);
                                        foreach (var zablokovana in zablokovane)
                                            zablokovana.OdblokujCislo(false);
                                        SupervisorCore.ShowDialogMessage($"Inventura {item.Cislo} nejde zablokovat k opravě.");
                                        return;
                                    }
                                    zablokovane.Add(item);
                                    // Clearing SloucenoDoInventury makes the source mergeable
                                    // again, because SloucitINV_Clicked rejects any inventory
                                    // whose link is still set.
                                    item.SloucenoDoInventury = null;
                                    item.SystemovyStav = SystemovyStavInventuryZasobEnum.Probíha_fyzická_inventura;
                                }
                                space.SuspendTrackingChanges();
                                // The merged inventory's rows are deleted through the session in
                                // one call while tracking is suspended, before the header itself
                                // is deleted.
                                space.Session.Delete(fi.Radky);
                                space.ResumeTrackingChanges(false);
                                // All locks are released before the merged inventory is deleted
                                // and the changes are saved.
                                fi.OdblokujCislo(false);
                                foreach (var zablokovana in zablokovane)
                                    zablokovana.OdblokujCislo(false);
                                fi.Delete();
                                if (!space.Save(true))
                                    throw space.Exception;
                            }
                        }
                    }
                }
            }
            catch (Exception exc)
            {
                SupervisorCore.ShowException(exc);
            }
            finally
            {
                SupervisorCore.HideWaitForm();
            }
        }

        /// <summary>
        /// Merges the selected inventories into a new one created in the document series of the
        /// focused row. Rows with a Serie are combined per series Oid, and other rows per product,
        /// warehouse and location. Each source is then linked to the new inventory and marked
        /// Inventura_sloučena.
        /// </summary>
        private void SloucitINV_Clicked(object sender, EventArgs e)
        {
            try
            {
                if (sender is AXMenuItem mi && mi.Form is FormKniha<InventuraZasob> fk)
                {
                    // The selection is counted before anything is loaded; fewer than two shows a
                    // message and returns.
                    if (fk.SelectedDataObjects.Count < 2)
                    {
                        SupervisorCore.ShowDialogMessage($"Ke sloučení musí být vybrány minimálně dvě inventury", string.Empty, SupervisorCore.AXDialogButtons.OK, SupervisorCore.AXDialogIcons.Information);
                        return;
                    }
                    using (var space = new DatovyProstor<InventuraZasob>())
                    {
                        SupervisorCore.ShowWaitWindow("slučuji inventury do jedné ...");
                        // The series comes from the focused row's Rada.Oid, read as int, so the
                        // new inventory takes that series whatever series the other selected
                        // inventories use.
                        var rada = space.Session.GetObjectByKey<RadaDokladu>(fk.FocusedDataObject.GetValue<int>("Rada.Oid"));
                        var fi = InventuraZasob.Poridit<InventuraZasob>(rada);
                        fi.Popis = "sloučena z inventur ";
                        space.SuspendTrackingChanges();
                        // Both dictionaries index rows of the new inventory, so each source row
                        // finds the target row it adds to; they are seeded from any rows fi
                        // already holds after Poridit. A null Sklad or Lokace is keyed as 0, so
                        // product 10 with neither uses key (10, 0, 0).
                        var domInventury = new Dictionary<(int produktOid, int skladOid, int lokace), RadekInventuryZasob>();//radek ve výsledné inventuře podle skladu a lokace
                        var domlSeriei = new Dictionary<int, RadekInventuryZasob>();//radek ve výsledné inventuře podle serie
                        foreach (var radek in fi.Radky)
                        {
                            if (radek.Serie is { } serie)
                            {
                                domlSeriei[serie.Oid] = radek;
                            }
                            else if (radek.Produkt is { } produkt)
                            {
                                var skladOid = radek.Sklad?.Oid ?? 0;
                                var lokaceOid = radek.Lokace?.Oid ?? 0;
                                domInventury[(produkt.Oid, skladOid, lokaceOid)] = radek;
                            }
                        }
                        // The first loaded source fixes the warehouse and date. Every later one
                        // must have the same Datum and the same SkladInventury object, or the
                        // merge stops with two messages and Save is never reached.
                        Sklad skladInventury = null;
                        bool first = true;
                        // Starts at the enum default and keeps the highest state across the
                        // sources by the enum's underlying order; sources with values 1 and 3 give
                        // the merged inventory 3.
                        var novySystemovyStav = default(SystemovyStavInventuryZasobEnum);
                        foreach (var item in fk.SelectedDataObjects)
                        {
                            // Selected objects that do not load as InventuraZasob are skipped
                            // without a message.
                            var slouOD = item.GetDataObject(space) as InventuraZasob;
                            if (slouOD != null)
                            {
                                if (first)
                                {
                                    skladInventury = slouOD.SkladInventury;
                                    fi.SkladInventury = skladInventury;
                                    first = false;
                                    fi.Datum = slouOD.Datum;
                                }
                                else
                                {
                                    if (slouOD.Datum != fi.Datum)
                                    {
                                        SupervisorCore.ShowDialogMessage($"Slučované inventury nemají stené datum");
                                        SupervisorCore.ShowDialogMessage($"Inventury nebyly sloučeny", string.Empty, SupervisorCore.AXDialogButtons.OK, SupervisorCore.AXDialogIcons.Information);
                                        return;
                                    }
                                    if (skladInventury != slouOD.SkladInventury)
                                    {
                                        SupervisorCore.ShowDialogMessage($"Slučované Inventury nejsou pro stejný sklad");
                                        SupervisorCore.ShowDialogMessage($"Inventury nebyly sloučeny", string.Empty, SupervisorCore.AXDialogButtons.OK, SupervisorCore.AXDialogIcons.Information);
                                        return;
                                    }
                                }
                                if (slouOD.SystemovyStav > novySystemovyStav)
                                    novySystemovyStav = slouOD.SystemovyStav;
                                // A source is refused when it has any Vydejka at all, when it is
                                // already merged, or when the query finds inventories merged into
                                // it, so merge results are never merged again.
                                if (slouOD.Vydejka != null)
                                {
                                    SupervisorCore.ShowDialogMessage($"Na inventuru {slouOD.Cislo} je již vytvořena výdejka.");
                                    SupervisorCore.ShowDialogMessage($"Inventury nebyly sloučeny", string.Empty, SupervisorCore.AXDialogButtons.OK, SupervisorCore.AXDialogIcons.Information);
                                    return;
                                }
                                if (slouOD.SloucenoDoInventury != null)
                                {
                                    SupervisorCore.ShowDialogMessage($"Inventura {slouOD.Cislo} je již sloučena do inventury  {slouOD.SloucenoDoInventury.Cislo}.");
                                    SupervisorCore.ShowDialogMessage($"Inventury nebyly sloučeny", string.Empty, SupervisorCore.AXDialogButtons.OK, SupervisorCore.AXDialogIcons.Information);
                                    return;
                                }
                                if (space.Session.Query<InventuraZasob>().Where(x => x.SloucenoDoInventury == slouOD).Any())
                                {
                                    SupervisorCore.ShowDialogMessage($"Inventura {slouOD.Cislo} vznikla sloučením jiných inventur.");
                                    SupervisorCore.ShowDialogMessage($"Inventury nebyly sloučeny", string.Empty, SupervisorCore.AXDialogButtons.OK, SupervisorCore.AXDialogIcons.Information);
                                    return;
                                }
                                foreach (var radek in slouOD.Radky)
                                {
                                    if(radek.Serie is { } serie)
                                    {
                                        // Series rows add up the counted quantity but overwrite
                                        // Sklad, CenaSklad and MnozstviEvidencni. Sources A and B
                                        // with serie 7 counted 3 and 4 give one row with
                                        // MnozstviSkutecne 7 and B's other values.
                                        if(!domlSeriei.TryGetValue(serie.Oid, out var polozka))
                                        {
                                            polozka = new RadekInventuryZasob(space.Session)
                                            {
                                                Inventura = fi,
                                                Serie = radek.Serie,
                                            };
                                            domlSeriei.Add(serie.Oid, polozka);
                                        }
                                        polozka.Sklad=radek.Sklad;
                                        polozka.CenaSklad = radek.CenaSklad;
                                        polozka.MnozstviEvidencni = radek.MnozstviEvidencni;
                                        polozka.MnozstviSkutecne += radek.MnozstviSkutecne;
                                    }
                                    else if (radek.Produkt is { } produkt)
                                    {
                                        var skladOid = radek.Sklad?.Oid ?? 0;
                                        var lokaceOid = radek.Lokace?.Oid ?? 0;

                                        // A product row takes CenaSklad from the first source row
                                        // that creates it and never updates it. Later rows only
                                        // overwrite MnozstviEvidencni and add MnozstviSkutecne.
                                        // Rows with neither Serie nor Produkt are not copied.
                                        if (!domInventury.TryGetValue((produkt.Oid,skladOid,lokaceOid), out var polozka))
                                        {
                                            polozka = new RadekInventuryZasob(space.Session)
                                            {
                                                Inventura = fi,
                                                Produkt = radek.Produkt,
                                                Sklad = radek.Sklad,
                                                Lokace = radek.Lokace,
                                                CenaSklad = radek.CenaSklad
                                            };
                                            domInventury.Add((produkt.Oid, skladOid, lokaceOid), polozka);
                                        }
                                        polozka.MnozstviEvidencni = radek.MnozstviEvidencni;
                                        polozka.MnozstviSkutecne += radek.MnozstviSkutecne;
                                    }
                                }
                                slouOD.SloucenoDoInventury = fi;
                                slouOD.SystemovyStav = SystemovyStavInventuryZasobEnum.Inventura_sloučena;
                                // Each source's link and state were changed while tracking is
                                // suspended, and ForceObjectSaving is called on it before the
                                // final Save.
                                slouOD.ForceObjectSaving();
                                if (slouOD.Datum < fi.Datum)
                                {
                                    fi.Datum = slouOD.Datum;
                                }
                                // The merged DatumDo becomes the latest DatumDo among the sources;
                                // the first source sets it whenever fi.DatumDo is still null.
                                if (fi.DatumDo == null || (slouOD.DatumDo > fi.DatumDo))
                                {
                                    fi.DatumDo = slouOD.DatumDo; ;
                                }
                                // The source numbers are appended after the fixed prefix, each
                                // followed by a space, for example "sloučena z inventur 12 15 ".
                                fi.Popis += $"{slouOD.Cislo} ";
                            }
                        }
                        // The state is set once after all sources are processed. Tracking is then
                        // resumed, the Datum change is raised, and Save writes the new inventory,
                        // its rows and the updated sources together.
                        fi.SystemovyStav = novySystemovyStav;
                        space.ResumeTrackingChanges(false);
                        fi.TriggerPropertyChanged("Datum");
                        if (!space.Save(true))
                            throw space.Exception;
                        SupervisorCore.ShowDialogMessage($"Označené invenury byly sloučeny do nové inventury {fi.ThisString}");
                    }
                }
            }
            catch (Exception exc)
            {
                SupervisorCore.ShowException(exc);
            }
            finally
            {
                // The finally block hides the wait window on every exit, including the early
                // validation returns.
                SupervisorCore.HideWaitForm();
            }
        }
    }
}
