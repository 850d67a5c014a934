/*
 * Shows a list of wage components in a single viewer table, with one row per wage type code. Init
 * creates the table, so it must run before NastavData. NastavData copies each MzdovaSlozka into a
 * CursorMzdaZamestnance row. It then merges the rows that share a code by adding up their days,
 * hours and amounts.
 */
using Torravio.Framework;
using Torravio.Framework.Application;
using static Alvilia.Aplikace.BLMzdy;
using DevExpress.Xpo;
using Alvilia.Aplikace.Forms;
using System.Collections;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Net.Http;
using System.Windows.Forms;
using System.Xml.Serialization;
using Newtonsoft.Json;

namespace Alvilia.Aplikace
{
    public class DialogPredbeznaCistaMzda : FormKlasik
    {
        /// <summary>
        /// Viewer bound to the data name "tabulka"; NastavData replaces its Data wholesale on each
        /// call.
        /// </summary>
        AXViewerControl Tabulka;

        public DialogPredbeznaCistaMzda(AXFormTask task = null)
            : base(task)
        {
        }

        protected override void Init()
        {
            base.Init();

            this.Tabulka = new AXViewerControl(this, "tabulka");
            this.Tabulka.Enabled = true;
            this.Add(this.Tabulka);
        }

        /// <summary>
        /// Replaces the table contents with the given components, merged by wage type code; a null
        /// list clears the table instead.
        /// </summary>
        public void NastavData(IList<MzdovaSlozka> list)
        {
            // A null list empties the table; an empty list ends with an empty merged list.
            if (list == null)
            {
                this.Tabulka.Data = null;
                return;
            }

            // Rows are first built one per component, so the grouping below can sum them in a
            // single pass.
            UpdatabelCollection<CursorMzdaZamestnance> collection = new UpdatabelCollection<CursorMzdaZamestnance>();

            foreach (var item in list)
            {
                CursorMzdaZamestnance newItem = new CursorMzdaZamestnance();

                newItem.Dny = item.Dny;
                newItem.Hodiny = item.Hodiny;
                // DruhMzdy is read without a null check, so every component must have a wage type.
                newItem.DMkod = item.DruhMzdy.Kod;
                // When the component carries a deduction, its note is appended after a space, so
                // rows of the same code can differ in text.
                newItem.DMtext = item.DruhMzdy.Nazev + (item.Srazka != null ? " " + item.Srazka.Poznamka : "");
                newItem.Castka = item.Castka;

                collection.Add(newItem);
            }

            // Concatenate objects with the same "id"
            var concatenatedCollection = collection.GroupBy(x => x.DMkod)
                            .Select(group => new CursorMzdaZamestnance
                            {
                                DMkod = group.Key,
                                Dny = group.Sum(x => x.Dny),
                                Hodiny = group.Sum(x => x.Hodiny),
                                DMtext = group.Max(x => x.DMtext),
                                Castka = group.Sum(x => x.Castka)
                            })
                            .ToList();

            // Merged rows come from the grouping above. Two components with code "A" and amounts
            // 500 and 300 become one "A" row with amount 800, days and hours summed likewise. The
            // text kept for each code is the greatest by ordering, which matters once deduction
            // notes differ.
            this.Tabulka.Data = concatenatedCollection;
        }
    }
}
