/*
 * Provides a lookup over AXGUID records that span several data types, searched by full text over
 * the KlicovaSlova column. GetCriteria combines the base criteria, the inherited Criteria and an
 * In filter on DataInfo.Oid. That filter is built from CriteriaTypes or from a default set of
 * seven types. GetGetCriteriaWithFilter adds the full-text term, and both GetDataList and
 * GetDataCountAsync query through it. GetDataList returns an XPView whose ViewRecord rows
 * GetLookedUpObject turns back into AXGUID objects by their Oid. The GetImage overloads pick an
 * icon from the row's ObrazekTypu or from the metadata of its data type.
 */
using Torravio.Framework;
using DevExpress.Data.Filtering;
using DevExpress.Xpo;
using DevExpress.Xpo.Helpers;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace Alvilia.Aplikace
{
    public class AXGUIDLookUpInfo : AXLookupInfo
    {
        public Type[] CriteriaTypes { get; set; }

        public AXGUIDLookUpInfo(IAXInteractive forControl) : base(forControl)
        {
        }

        /// <summary>
        /// Counts matching rows only once the caller already holds at least a page of records: 50
        /// with no filter, otherwise TopReturnedFullTextRecords. For example, with an empty filter
        /// and 30 records found, nothing is loaded and the callback is never invoked. The count
        /// comes back as the single column Pocet, evaluated by Count().
        /// </summary>
        public override void GetDataCountAsync(string filter, int numberOfAlreadyFoundRecords, AsyncLoadObjectsCallback callback)
        {
            int num = string.IsNullOrWhiteSpace(filter) ? 50 : TopReturnedFullTextRecords;
            if (callback != null && numberOfAlreadyFoundRecords >= num)
            {
                XPView xPView = new XPView(base.DataSpace, base.DataType);
                xPView.Criteria = GetGetCriteriaWithFilter(filter);
                xPView.AddProperty("Pocet", "Count()");
                xPView.LoadAsync(callback);
            }
        }
        public CriteriaOperator GetListOfTypes()
        {
            // Each type is mapped to its DataInfo key by DejKlicDataInfa, so only AXGUID rows
            // whose DataInfo points at one of those types pass. A null CriteriaTypes falls back to
            // the seven default types, while any array that is set replaces them.
            return new InOperator("DataInfo.Oid", (CriteriaTypes ?? new[]{typeof(Zakazka), typeof(ServisniZakazka), typeof(ObchodniZakazka), typeof(Zapujcka), typeof(VyrobniZakazka), typeof(VazbaOsoby), typeof(Doklad)}).Select(x => SupervisorKlasikCore.DejKlicDataInfa(x)));

        }
        public override CriteriaOperator GetCriteria()
        {
            // The & operator on XPO criteria skips null operands, so a null base or Criteria part
            // adds no condition.
            return base.GetCriteria() & Criteria & GetListOfTypes();
        }

        private CriteriaOperator GetGetCriteriaWithFilter(string filter)
        {
            CriteriaOperator criteria = GetCriteria();
            if (!string.IsNullOrWhiteSpace(filter))
            {
                // A whitespace-only filter adds no full-text term, so it lists all records of the
                // allowed types.
                criteria &= filter.GetFulltextCriteria("KlicovaSlova");
            }
            return criteria;
        }

        public override IList GetDataList(object data = null, string filter = null, int topReturnedRecords = 50)
        {
            if (base.DataType != null)
            {
                int num = topReturnedRecords;
                CriteriaOperator criteria = GetGetCriteriaWithFilter(filter);

                XPView xPView = new XPView(base.DataSpace, base.DataType);
                // A zero or negative limit leaves TopReturnedRecords unset, so the view returns
                // every matching row.
                if (num > 0)
                {
                    xPView.TopReturnedRecords = num;
                }
                Columns.Clear();

                // The row key is stored under the name Oid, which GetLookedUpObject reads back.
                // DataInfo.Oid and ObrazekTypu feed the GetImage overload that picks the row's
                // icon.
                xPView.AddProperty("Oid", "GUID");
                xPView.AddProperty("DataInfo.Oid");
                xPView.AddProperty("ObrazekTypu");
                string text = "FulltextPopisSTypem";
                xPView.AddProperty("ThisString", text);
                // Poradi uses the same FulltextPopisSTypem expression as ThisString, so rows are
                // ordered by their displayed text. With None, no sort column is added.
                if (LookupInfoSortingType != LookupInfoSortingTypeEnum.None)
                    xPView.AddProperty("Poradi", text, false, true,
                        LookupInfoSortingType == LookupInfoSortingTypeEnum.Ascending
                            ? SortDirection.Ascending
                            : SortDirection.Descending);
                xPView.Criteria = criteria;
                return xPView;
            }

            return null;
        }

        public override object GetLookedUpObject(object lookedUp)    
        {
            if (lookedUp is ViewRecord)
            {
                // Rows from GetDataList carry the key under Oid. A null key, or any object that is
                // not a ViewRecord, falls through to the base lookup.
                object obj = ((ViewRecord)lookedUp)["Oid"];
                if (obj != null)
                    return base.DataSpace.Session.GetObjectByKey<AXGUID>(obj);
            }
            return base.GetLookedUpObject(lookedUp);
        }

        public override string GetImage(object key)
        {
            // An int key is resolved as a data type key. If it maps to no type, the base image is
            // used.
            if (key is int)
            {
                var typ = SupervisorKlasikCore.DejTypDat((int)key);
                if (typ != null)
                    return GetImage(typ);
            }

            return base.GetImage(key);
        }

        public override string GetImage(IAXDataDescription value, bool forObjekt = false)
        {
            if (value != null)
            {
                // A stored ObrazekTypu wins. Otherwise the type named by DataInfo.Oid supplies a
                // metadata icon chosen for this particular record.
                string si = value.GetValue<string>("ObrazekTypu");
                if (si != null)
                    return si;

                AXMetadata m = SupervisorCore.GetMetadata(SupervisorKlasikCore.DejTypDat(value.GetValue<string>("DataInfo.Oid")));
                if (m != null)
                    return m.GetImageName(null, value);
            }

            return base.GetImage(value);
        }
    }
}
