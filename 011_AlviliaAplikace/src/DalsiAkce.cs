/*
 * Declares menu-invoked actions tied to a selected record. A series action opens the product
 * configurator with current quantities for that series and reloads it when the selection changes.
 * Several bound actions turn the caller's selected keys into a filter over a related type:
 * movements, scans, complaints, requests and configuration items. A task opens the rental balances
 * report.
 */
#region Using directives

using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using DevExpress.Xpo;
using DevExpress.Data.Filtering;

using Torravio.Framework;
using Torravio.Framework.Application;
using DevExpress.XtraEditors;

using Alvilia.Komunikace.Core;
using DevExpress.XtraGrid.Columns;

#endregion

namespace Alvilia.Aplikace
{
    /// <summary> Akce na detailech aby se nefiltrovaly přímo
    /// </summary>
    [AXProxy(typeof(Serie))]
    public class KonfiguraceSerieAkce : AkceMeziEditovatelnymiFormy
    {
        /// <summary>
        /// Always returns the dialog. It is filled only when the calling form focuses a Serie with
        /// an Int32 key whose product has a configurator. Otherwise it stays empty.
        /// </summary>
        protected override IAXInteractive SpuseniAkce(IAXInteractive zPrvku, params object[] sParametry)
        {
            FormKonfiguratorKonfigurace dialogFormular = new FormKonfiguratorKonfigurace(null);
            dialogFormular.Run(new NamedParameter() { Name = "serializace", Value = "karta" });
            dialogFormular.ShowDeleteButton = false; // je dialog modální

            if (zPrvku.Form is IAXFocusedDataProvider)
            {
                IAXDataDescription dataObj = ((IAXFocusedDataProvider)zPrvku.Form).FocusedDataObject;
                if (dataObj?.DataType == typeof(Serie) && dataObj.Key is Int32)
                {
                    // A default of 0 comes back when the path to Produkt.Konfigurator.Oid yields
                    // no value. The check below then skips loading.
                    int oidKonfigurator = dataObj.GetValue<int>("Produkt.Konfigurator.Oid", 0, false);
                    if (oidKonfigurator > 0)
                    {
                        dialogFormular.Zobrazit(oidKonfigurator);
                        dialogFormular.FocusedDataObject?.NactiAktualniMnozstvi((Int32)dataObj.Key);
                    }

                    return dialogFormular;
                }
            }

            return dialogFormular;
        }

        /// <summary> 
        /// nastaven filtru u edit komponent 
        /// </summary>
        /// <param name="vybranaData">data</param>
        public override void NastavFiltrPriZmeneVyberuDat(ICollection<IAXDataDescription> vybranaData)
        {
            // Only the first selected record is used. Nothing is reloaded unless the interacting
            // object is the configurator form.
            if (vybranaData != null && vybranaData.Count > 0 && InteractingObject is FormKonfiguratorKonfigurace)
            {
                var obj = vybranaData.First();
                if (obj?.DataType == typeof(Serie) && obj.Key is Int32)
                {
                    FormKonfiguratorKonfigurace form = (FormKonfiguratorKonfigurace)InteractingObject;

                    // The old data is cleared and loading in the data space is stopped before the
                    // new configurator is shown. All of it runs between BeginDataLoading and
                    // EndDataLoading.
                    form.BeginDataLoading();
                    form.Collection.Data = null;
                    form.DatovyProstor.Prerusit(false);

                    int oidKonfigurator = obj.GetValue<int>("Produkt.Konfigurator.Oid", 0, false);
                    if (oidKonfigurator > 0)
                    {
                        form.Zobrazit(oidKonfigurator);
                        form.FocusedDataObject?.NactiAktualniMnozstvi((Int32)obj.Key);
                    }

                    form.EndDataLoading();
                    form.Update();
                }
            }

            base.NastavFiltrPriZmeneVyberuDat(vybranaData);
        }
    }
}

namespace Alvilia.Aplikace
{
    public class PohybySkladovePolozkyAkce : PojmenovanaAkceVazby<PohybProduktu>
    {
        public override CriteriaOperator DejFiltrVazby()
        {
            // Lists movements whose product is among the keys selected in the calling element.
            return new InOperator("Produkt.Oid", DejKliceVybranychDatVolajicihoPrvku());
        }
    }
}

namespace Alvilia.Aplikace
{
    public class MobilniSkladnikDokladuAkce : PojmenovanaAkceVazby<ScanProduktu>
    {
        public override CriteriaOperator DejFiltrVazby()
        {
            // Lists scans whose document is among the selected keys.
            return new InOperator("Doklad.Oid", DejKliceVybranychDatVolajicihoPrvku());
        }
    }
}

namespace Alvilia.Aplikace
{
    public class ReklamaceZakazkyAkce : PojmenovanaAkceVazby<Reklamace>
    {
        public override CriteriaOperator DejFiltrVazby()
        {
            // Lists complaints whose order is among the selected keys.
            return new InOperator("Zakazka.Oid", DejKliceVybranychDatVolajicihoPrvku());
        }
    }
}

namespace Alvilia.Aplikace
{
    [AXProxy(typeof(Serie))]
    public class PolozkyKonfiguraceSerieAkce : PojmenovanaAkceVazby<PolozkaKonfigurace>
    {
        public override CriteriaOperator DejFiltrVazby()
        {
            // The selected keys are taken as series Oids and cast to int.
            int[] skladovePolozkyKeKontrole = DejKliceVybranychDatVolajicihoPrvku().Cast<int>().ToArray();

            // Gathers the configurations used by product movements of the selected series.
            // Movements without a configuration are skipped.
            int[] ifNotConfigurePohyb = (from x in base.Creator.Form.DataSpace.Session.Query<PohybProduktu>()
                                     where skladovePolozkyKeKontrole.Contains(x.Serie.Oid)
                                     && x.Konfigurace != null
                                     select x.Konfigurace.Oid).ToArray();

            int[] ifNotConfigurePoz = (from x in base.Creator.Form.DataSpace.Session.Query<PozadavekNaProdukt>()
                                    where skladovePolozkyKeKontrole.Contains(x.Serie.Oid)
                                    && x.Konfigurace != null
                                    select x.Konfigurace.Oid).ToArray();

            // Union merges the configurations found through movements and through requests and
            // drops duplicates. A configuration used by both appears once.
            return new InOperator("Konfigurace.Oid", ifNotConfigurePohyb.Union(ifNotConfigurePoz));
        }
    }
}

namespace Alvilia.Aplikace
{
    /// <summary> Akce na pojmenovaných záložkách, vazba na požadavky sledující jeden produkt
    /// </summary>
    public class PozadavkySkladovePolozkyAkce : PojmenovanaAkceVazby<PozadavekNaProdukt>
    {
        public override CriteriaOperator DejFiltrVazby()
        {
            // Lists requests whose product is among the selected keys.
            return new InOperator("Produkt.Oid", DejKliceVybranychDatVolajicihoPrvku());
        }
    }
}

namespace Alvilia.Aplikace
{
    public class SestavaZustatkyPujcovny : Uloha
    {
        public SestavaZustatkyPujcovny()
        {
            Caption = "Zůstatky půjčovny";
        }

        /// <summary>
        /// Each call creates a new report form.
        /// </summary>
        override protected object GetFormInternal()
        {
            return new FormSestavaZustatkyPujcovny();
        }
    }
}
