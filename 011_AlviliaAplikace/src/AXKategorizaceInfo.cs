/*
 * Provides two categorization schemes for lists whose records can be filtered and marked by
 * category. AXKategorizaceInfo<T> lists T's rows as categories and turns the selected category
 * keys into a filter, using a function passed to its constructor. AXKategorizaceInfoAdv<C, S, D>
 * handles a many-to-many link: C are the categories, D the data, and each S record references one
 * of each. Its constructor finds those references on S by their type. GetCategories reloads a
 * cache that maps each data key to its category keys, and IsInFocusedCategory answers from that
 * cache. AddIntoCategory and RemoveFromCategory create or delete an S record, save at once and
 * refresh the cache.
 */
using Torravio.Framework;
using DevExpress.Data.Filtering;
using DevExpress.Xpo;
using DevExpress.Xpo.Metadata;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace Alvilia.Aplikace
{
    public class AXKategorizaceInfo<T> : AXCategorizationInfo
    {
        /// <summary>
        /// Null when the one-argument constructor is used, in which case CreateCatorizationFilter
        /// always returns null.
        /// </summary>
        private Func<IEnumerable, CriteriaOperator> FunkceCriterii;

        public AXKategorizaceInfo(IAXInteractive forControl) : base(forControl)
        {
        }

        public AXKategorizaceInfo(IAXInteractive forControl, Func<IEnumerable, CriteriaOperator> dejCriteria) :
            base(forControl)
        {
            FunkceCriterii = dejCriteria;
        }

        public override IEnumerable GetCategories()
        {
            AXMetadata m = SupervisorCore.GetMetadata(typeof(T));
            if (m != null)
            {
                XPView xPView = new XPView(base.DataSpace, typeof(T));
                xPView.AddProperty("Oid", "Oid");
                xPView.AddProperty("ThisString", "ThisString");
                // Tree-shaped types also carry the parent's key as ParentOid. A parent member with
                // a blank name is skipped.
                if (m.HasTreeStructure && !string.IsNullOrWhiteSpace(m.TreeParentMember.Name))
                {
                    string propertyValue = m.TreeParentMember.Name + ".Oid";
                    xPView.AddProperty("ParentOid", propertyValue);
                }
                return xPView;
            }

            return null;
        }

        protected ICollection<int> DejOidVybranychKategorii()
        {
            // Assumes every selected category is a ViewRecord from GetCategories with an int Oid.
            // The keys are copied into a list once, so the count check and the function see the
            // same keys.
            return SelectedCategories.Select(x => (int) ((ViewRecord) x)["Oid"]).ToList();
        }

        protected override CriteriaOperator CreateCatorizationFilter()
        {
            ICollection<int> vybranychKategorii = DejOidVybranychKategorii();
            // With nothing selected, no filter applies. For example, selecting categories 4 and 9
            // passes the list [4, 9] to the function.
            if (vybranychKategorii.Count > 0 && FunkceCriterii != null)
            {
                return FunkceCriterii(vybranychKategorii);
            }

            return null;
        }
    }

    public class AXKategorizaceInfoAdv<C, S, D> : AXCategorizationInfo where C : DatovyObjekt where S : DatovyObjekt where D : DatovyObjekt
    {
        private XPClassInfo classInfoC;
        private XPClassInfo classInfoS;
        private XPClassInfo classInfoD;

        private XPMemberInfo memberofCinS;
        private XPMemberInfo memberofDinS;

        private XPMemberInfo memberofSinD;
        private XPMemberInfo memberofSinC;

        private Dictionary<int, List<int>> dataVKategoriich = new Dictionary<int, List<int>>();

        /// <summary>
        /// Maps each data key to the keys of all its categories. NactiKategorieDat fills it and
        /// IsInFocusedCategory reads it.
        /// </summary>
        private Dictionary<int, List<int>> kategorieDat = new Dictionary<int, List<int>>();

        public AXKategorizaceInfoAdv(IAXInteractive forControl) : base(forControl)
        {
            classInfoC = base.DataSpace.Session.GetClassInfo<C>();
            classInfoS = base.DataSpace.Session.GetClassInfo<S>();
            classInfoD = base.DataSpace.Session.GetClassInfo<D>();

            // If S has several references of type C or D, the last one in PersistentProperties
            // wins. The associated members are the collection ends of the same associations, on C
            // and D.
            foreach (var item in classInfoS.PersistentProperties)
            {
                if (item.MemberType == typeof(C))
                {
                    memberofCinS = item;
                    memberofSinC = item.GetAssociatedMember();
                }

                if (item.MemberType == typeof(D))
                {
                    memberofDinS = item;
                    memberofSinD = item.GetAssociatedMember();
                }
            }
        }

        public override IEnumerable GetCategories()
        {
            AXMetadata metadataData = SupervisorCore.GetMetadata(typeof(C));
            if (metadataData != null)
            {
                var xPView = new XPView(DataSpace, typeof(C));
                var suggestedRights = DataSpace.GetIAXObjectRights(typeof(C));

                xPView.Criteria = Criteria;
                xPView.AddProperty("Oid", "Oid");
                xPView.AddProperty("ThisString", "ThisString");
                // Categories are sorted by Poradi only when C has a persistent member of that
                // name, because only a persisted member can be sorted by the database.
                var clenPoradi = metadataData.GetMemberRecursive("Poradi");
                if (clenPoradi != null && clenPoradi.IsPersistent)
                {
                    xPView.AddProperty("Poradi", "Poradi", false, false, SortDirection.Ascending);
                }
                if (metadataData.HasTreeStructure && !string.IsNullOrWhiteSpace(metadataData.TreeParentMember.Name))
                {
                    string parentOid = metadataData.TreeParentMember.Name + ".Oid";
                    xPView.AddProperty("ParentOid", parentOid);
                }

                // The link cache is reloaded every time the categories are fetched.
                NactiKategorieDat();

                return xPView;
            }

            return null;
        }

        protected IEnumerable<int> DejOidVybranychKategorii()
        {
            return SelectedCategories.Select(x => (int)((ViewRecord)x)["Oid"]);
        }

        protected override CriteriaOperator CreateCatorizationFilter()
        {
            if (!DejOidVybranychKategorii().Any())
                return null;

            // Selects the D rows whose collection of S links holds at least one link to a selected
            // category. For example, with selected keys 3 and 5, a D row passes if any of its
            // links has the category key 3 or 5.
            return new ContainsOperator(memberofSinD.Name, new InOperator(memberofCinS.Name + ".Oid", DejOidVybranychKategorii()));
        }
        

        public CriteriaOperator Criteria { get; set; }

        private void NactiKategorieDat()
        {
            XPView view = new XPView(base.DataSpace, typeof(S));
            // Links missing either end are excluded, so every row read below has both keys.
            view.Criteria = !new NullOperator(memberofCinS.Name) & !new NullOperator(memberofDinS.Name);
            view.AddProperty("kategorie", memberofCinS?.ToString() + ".Oid");
            // Sorting by the data key places all links of one data record next to each other. The
            // loop relies on this: it opens a new list only when the data key changes.
            view.AddProperty("data", memberofDinS?.ToString() + ".Oid", false, true, SortDirection.Ascending);

            kategorieDat.Clear();

            // Because aktualniData starts at 0, the first row opens a list unless its key is 0.
            // For example, rows (data 7, category 2), (7, 5), (9, 2) give {7: [2, 5], 9: [2]}.
            int aktualniData = 0;
            List<int> kategorie = new List<int>();
            foreach (ViewRecord item in view)
            {
                int datova = (int)item["data"];
                if (aktualniData != datova)
                {
                    aktualniData = datova;
                    kategorie = new List<int>();
                    // The ascending sort keeps each data key in a single run, so Add does not see
                    // the same key twice.
                    kategorieDat.Add(datova, kategorie);
                }

                kategorie.Add((int)item["kategorie"]);
            }
        }

        public override bool IsInFocusedCategory(IAXDataDescription category, IAXDataDescription data)
        {
            if (data != null && category != null )
            {
                int datoveOid = (int)data.Key;
                int kategorieOid = (int)category.Key;
                List<int> kategoriePropraveneData;
                // Data with no links in the cache, and null arguments, fall back to the base
                // answer rather than returning false.
                if (kategorieDat.TryGetValue(datoveOid, out kategoriePropraveneData))
                {
                    return kategoriePropraveneData.Contains(kategorieOid);
                }
            }
            
            return base.IsInFocusedCategory(category, data);
        }

        C DejKategorii(IAXDataDescription data) => data.GetDataObject(DataSpace) as C;
        D DejData(IAXDataDescription data) => data.GetDataObject(DataSpace) as D;


        public override void AddIntoCategory(IAXDataDescription category, IAXDataDescription data)
        {
            var k = DataSpace.CreateObject<S>();
            k.SetValue(memberofCinS.Name, DejKategorii(category));
            k.SetValue(memberofDinS.Name, DejData(data));
            // Save(true) commits the link immediately. On failure the exception is logged and
            // rethrown, and neither the cache nor the base handler is updated.
            if (!DataSpace.Save(true))
            {
                SupervisorCore.LogException(DataSpace.Exception);
                throw DataSpace.Exception;
            }
            NactiKategorieDat();
            base.AddIntoCategory(category, data);
        }

        public override void RemoveFromCategory(IAXDataDescription category, IAXDataDescription data)
        {

            // Fetches at most one link joining this category and this data by their keys. The two
            // final flags are passed to GetObjects as its selectDeleted and force arguments.
            var c = base.DataSpace.Session.GetObjects(classInfoS,
                new BinaryOperator(memberofCinS.Name, category.Key)
                & new BinaryOperator(memberofDinS.Name, data.Key), null, 1, true, true);
            // If no matching link is found, nothing is deleted or saved.
            if (c.Count == 1)
            {
                
                foreach (var item in c)
                {
                    if (item is S)
                    { (item as S).Delete(); }


                    if (!DataSpace.Save(true))
                    {
                        SupervisorCore.LogException(DataSpace.Exception);
                        throw DataSpace.Exception;
                    }
                    NactiKategorieDat();
                }
            }

            // Ends with the base RemoveFromCategory call.
            base.RemoveFromCategory(category, data);
        }
    }
}
