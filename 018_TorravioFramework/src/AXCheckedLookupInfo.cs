/*
 * Drives a checkbox lookup over persistent objects of DataType. GetDataList builds an XPView of
 * the matching records, and SetValue writes the checked keys back to the bound member. For a
 * collection member it adds the missing checked objects and removes the unchecked ones; for a
 * string member it stores the items as text; for a plain list it rebuilds the list from the keys.
 * GetValueString turns a list of checked items back into key text.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Torravio.Framework.Application;
using DevExpress.Data.Filtering;
using DevExpress.Xpo;



namespace Torravio.Framework {
    /// <summary>
    /// třída pro lookup s checkboxy
    /// </summary>
    public class AXCheckedLookupInfo : AXLookupInfo {


        /// <summary>
        /// po zaškrtnutí označí data jako změněná
        /// </summary>
        public bool SaveAfterChanged;

        /// <summary>
        /// konstruktor
        /// </summary>
        public AXCheckedLookupInfo(IAXInteractive forControl) : base(forControl) { }


        /// <summary>
        /// vrací seznam dat jinak objekt lookupu
        /// </summary>
        public override IList GetDataList(object data = null, string filter = null, int topReturnedRecords = 50) {
            if (DataType != null) {
                // The view runs in DataSpace cast to a Session, is filtered by GetCriteria, and is
                // sorted ascending by the short description reached through GUID.
                XPView xview = new XPView((Session)DataSpace, DataType);
                xview.Criteria = GetCriteria();


                int i = 0;
                string keyProperty = Metadata.KeyProperty.Name;

                xview.AddProperty("KratkyPopis", "GUID.KratkyPopis", false, true, SortDirection.Ascending);
                Columns.Add(new AXLookupInfoBase.LookupColumn { FieldName = "KratkyPopis", IsDisplayMember = true });

                // Because i is still 0 here, the key property is always added next to the display
                // column.
                if (i == 0)
                    xview.AddProperty(keyProperty, keyProperty);
                return xview;
            }
            // Without a DataType, an empty list is returned rather than null.
            return new ArrayList();
        }


        /// <summary>
        /// Nastaví hodnotu
        /// </summary>
        /// <param name="data"></param>
        /// <param name="propertyName"></param>
        /// <param name="value"></param>
        public override void SetValue(object data, string propertyName, object value) {

            {

                if (data is IAXBindableObject co && value is IList checkedIDs) {
                    bool save = false;

                    // The current member value picks the write path: a persistent collection, or a
                    // string (also a null string property); for anything else nothing is written
                    // and the method returns.
                    object p = co.GetValue(propertyName);
                    if (p is XPBaseCollection xpBase) { //V případě XPCollection

                        XPBaseCollection zmenšenaKolekce = xpBase as XPBaseCollection;
                        if (zmenšenaKolekce != null && checkedIDs != null) {

                            // Do kolekce co nemáme - přidáme
                            string keyName = Metadata.KeyProperty.Name;

                            foreach (object oid in checkedIDs) {
                                // Filtering the collection by a single key tests membership; the
                                // object is loaded by key and added only when nothing matches and
                                // the load finds it. The filter is reset after each key so that
                                // the next test and the removal pass see the whole collection.
                                zmenšenaKolekce.Filter = new BinaryOperator(keyName, oid);
                                if (zmenšenaKolekce.Count == 0) {
                                    var obj = zmenšenaKolekce.Session.GetObjectByKey(DataType, oid);
                                    if (obj != null) {
                                        zmenšenaKolekce.BaseAdd(obj);
                                        save = true;
                                    }

                                }
                                zmenšenaKolekce.Filter = null;
                            }

                            // odebereme co v kolekci není a nemá být tam
                            using (var xpObjectsToRemove = new XPCollection((XPBaseCollection)zmenšenaKolekce, new NotOperator(new InOperator(keyName, checkedIDs)))) {
                                // These are the members whose key is not among the checked IDs;
                                // removing them makes the collection match the checked set, e.g.
                                // members 1,2 with checked 2,3 end as 2,3.
                                foreach (var x in xpObjectsToRemove) {
                                    zmenšenaKolekce.BaseRemove(x);
                                    save = true;
                                }
                            }

                        }

                        // The owner is flagged as changed only when something was added or removed
                        // and SaveAfterChanged is set.
                        if (save && SaveAfterChanged && co is IAXPersistentObject po) {
                            po.IsChanged = true;
                        }
                    } else if (p is string || (p == null && co.GetType().GetProperty(propertyName)?.PropertyType == typeof(string))) {
                        // The text list is built and written back as one comma-separated string,
                        // also when the property is still empty.
                        List<string> str = new List<string>();
                        foreach (object t in checkedIDs) {
                            if (t != null && t is AXValue v) {
                                {
                                    if (v != null)
                                        str.Add(v.ToString());
                                }
                            } else if (t != null) {
                                str.Add(t.ToString());
                            }
                        }
                        // Items are joined with a comma and a space, so A and B give "A, B"; no
                        // items give an empty string.
                        co.SetValue(propertyName, string.Join(", ", str));
                    }
                    return;
                }
            }

            // Reached only when data is not an IAXBindableObject or value is not an IList; the
            // list is cleared and refilled with objects loaded by each key, in checked order.
            if (data is IList && value is IList) {
                IList dataToUpdate = (IList)data;
                IList checkedIDs = (IList)value;
                // Bez session
                if (DataType != null) {
                    dataToUpdate.Clear();
                    foreach (object oid in checkedIDs)
                        dataToUpdate.Add(DataSpace.Session.GetObjectByKey(DataType, oid));
                }
            }

        }


        /// <summary>
        /// Defaultně: vyřeší omezení dat na objekty daného typu
        /// </summary>
        /// <returns></returns>
        public override CriteriaOperator GetCriteria() {
            CriteriaOperator typeCriteria = DataSpace.GetTypeCriteria(DataType);
            CustomCriteriaEventArgs e = new CustomCriteriaEventArgs(Criteria, null);
            OnCustomCriteria(e);
            // Handlers of the custom-criteria event may replace the criteria before it is ANDed
            // with the type restriction from DataSpace.
            return e.Criteria & typeCriteria;
        }


        /// <summary>
        /// hodnota jako textový řetězec
        /// </summary>
        /// <returns></returns>
        public virtual string GetValueString(object data) {
            string result = null;
            if (data is IList) {
                List<string> items = new List<string>();
                foreach (var item in (IList)data) {
                    // Items without a key are skipped, and keys are joined with a comma and a
                    // space; an empty list leaves null. A value that is not a list is returned as
                    // its text.
                    var key = GetKeyOfCheckedObject(item);
                    if (key != null)
                        items.Add(key.ToString());
                }
                if (items.Count > 0)
                    result = items.Aggregate((x, y) => $"{x}, {y}");

            } else {
                result = data.ToString();
            }
            return result;
        }


        /// <summary>
        /// klíč podle zadané položky dat - AXValue, AXDataDescription - podle asi IAXDataDescription
        /// </summary>
        public virtual object GetKeyOfCheckedObject(object item) {
            // Data descriptions give their Key; any other item serves as its own key.
            if (item is IAXDataDescription aXDataDescription)
                return aXDataDescription.Key;

            return item;
        }


    }
}
