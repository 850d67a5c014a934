/*
 * Base for checked lookups. It reads Oid and ThisString of the lookup's DataType from an XPView,
 * turns each record into an AXValue, and marks each value enabled or not through an optional
 * predicate. Subclasses change the source by overriding DejDataSeznamu.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Torravio.Framework;
using AXLibPanel = Torravio.Framework.Application;
using DevExpress.Data.Filtering;
using DevExpress.Xpo;

namespace Alvilia.Aplikace
{
    public class ZaskrtavaciZakladniHledacekInfo : AXCheckedLookupInfo
    {
        /// <summary>
        /// Funkce, která rozhodne, zda je daný položka vybratelná.
        /// </summary>
        public Func<AXValue, bool> IsEnabled;

        public ZaskrtavaciZakladniHledacekInfo(IAXInteractive forControl) : base(forControl)
        {
        }

        /// <summary>
        /// The predicate given here becomes IsEnabled. The other constructor leaves it null.
        /// </summary>
        public ZaskrtavaciZakladniHledacekInfo(IAXInteractive forControl, Func<AXValue, bool> lzeUpravovat = null) : base(forControl)
        {
            IsEnabled = lzeUpravovat;
        }

        public override IList GetDataList(object data = null, string filter = null, int topReturnedRecords = 50)
        {
            XPView view = DejDataSeznamu();
            var list = new List<AXValue>();
            foreach (ViewRecord record in view)
            {
                // Each record must carry an int Oid, since it is cast directly. A ThisString that
                // is not a string gives a null caption.
                list.Add(DejHodnotuSeznamu((int)record["Oid"], record["ThisString"] as string));
            }
            // A display column bound to the AXValue's Value is added on each call.
            this.Columns.Add(new LookupColumn()
            {
                FieldName = "Value",
                IsDisplayMember = true
            });
            return list;
        }

        protected virtual XPView DejDataSeznamu()
        {
            XPView view = new XPView(DataSpace, DataType)
            {
                Criteria = this.GetCriteria()
            };
            view.AddProperty("Oid", "Oid");
            view.AddProperty("ThisString", "ThisString", false, true, DevExpress.Xpo.SortDirection.Ascending);
            return view;
        }

        /// <summary>
        /// Vrací hodnotu pro seznam jeden objekt v daném hledáčku.
        /// </summary>
        /// <param name="oid">Oid objektu</param>
        /// <param name="popis">Zobrazovaný popis objektu</param>
        /// <returns></returns>
        public virtual AXValue DejHodnotuSeznamu(int oid, string popis)
        {
            AXValue value = new AXValue(oid, popis);
            value.Enabled = this.LzeUpravovat(value);
            return value;
        }

        protected virtual bool LzeUpravovat(AXValue value)
        {
            // A null predicate makes every item enabled. Otherwise the predicate decides for each
            // value.
            return IsEnabled == null || IsEnabled(value);
        }
    }
}
