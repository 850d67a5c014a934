/*
 * Lets a control filter and assign data objects of type D by category objects of type C, where D
 * points to its category through one persistent property of type C found at construction.
 * GetCategories builds a view of C rows with Oid, display string, optional order and parent Oid,
 * and reloads a cache that maps each data Oid to its category Oids. IsInFocusedCategory answers
 * from that cache, and the filter is an In criterion over the selected Oids. Adding or removing a
 * category writes the reference, saves and reloads the cache.
 */
namespace Alvilia.Aplikace;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using DevExpress.Xpo;
using DevExpress.Xpo.Metadata;
using DevExpress.Xpo.DB;
using DevExpress.Xpo.DB.Helpers;
using DevExpress.Data.Filtering;
using DevExpress.Xpo.DB.Exceptions;
using Torravio.Framework;

            
public class AXKategorizaceInfoPodelTypu<C,D> : AXCategorizationInfo
    where C : DatovyObjekt 
    where D : DatovyObjekt 
{
    private XPClassInfo classInfoC;
    private XPClassInfo classInfoD;
    private XPMemberInfo memberofCinD;
    private CriteriaOperator CategoryCriteria;

    private Dictionary<int, List<int>> dataVKategoriich = new();
    /// <summary>
    /// Maps each data object's Oid to the Oids of its categories; NactiKategorieDat rebuilds it.
    /// </summary>
    private Dictionary<int, List<int>> kategorieDat = new();
    
    
    public AXKategorizaceInfoPodelTypu(IAXInteractive forControl,CriteriaOperator categoryCriteria = null) : base(forControl)
    {
        classInfoC = DataSpace.Session.GetClassInfo<C>();
        classInfoD = DataSpace.Session.GetClassInfo<D>();
        CategoryCriteria = categoryCriteria;
        // Takes the last persistent property whose type is exactly C; if there is none, the
        // reference stays null and AddIntoCategory and RemoveFromCategory skip setting it.
        foreach (XPMemberInfo m in classInfoD.PersistentProperties)
        {
            if (m.MemberType == typeof(C))
            {
                memberofCinD = m;
            }
        }
    }
    
    public override IEnumerable GetCategories()
    {
        AXMetadata m = SupervisorCore.GetMetadata(typeof(C));
        
        if (m is not null)
        {
           
            XPView view = new XPView(DataSpace,typeof(C));
            view.Criteria = CategoryCriteria;
            view.AddProperty("Oid","Oid");
            view.AddProperty("ThisString","ThisString");

            // Orders categories by Poradi if the metadata has it as a persistent member.
            AXMemberInfo f = m.GetMemberRecursive("Poradi");
            if (f is not null && f.IsPersistent)
            {
                view.AddProperty("Poradi", "Poradi",false, false,SortDirection.Ascending);
            }
            // Tree-shaped categories also expose their parent's Oid as ParentOid.
            if(m.HasTreeStructure && !string.IsNullOrWhiteSpace(m.TreeParentMember.Name))
            {
                string nameProperty = $"{m.TreeParentMember.Name}.Oid";
                view.AddProperty("ParentOid",nameProperty);
            }
            NactiKategorieDat();
            return view;
        }

        return null;
        
    }
    
    protected IEnumerable<int> DejOidVybranychKategorii()
    {
        // Selected categories are rows of the view from GetCategories, so each one has an Oid
        // column.
        return ((List<Object>)SelectedCategories).Select(x => (int)((ViewRecord)x)["Oid"]);
    }
    
    protected override CriteriaOperator CreateCatorizationFilter()
    {
        // Matches data whose category reference is one of the selected Oids; with nothing
        // selected, no criterion is returned.
        if (DejOidVybranychKategorii().Any() == false)
            return null;
        return new InOperator(memberofCinD.Name,DejOidVybranychKategorii());
    }

    private void NactiKategorieDat()
    {
        XPView view = new XPView(DataSpace,typeof(D));
        // Only data objects that have a category are loaded, so objects without one are not in the
        // cache.
        view.Criteria = new NullOperator(memberofCinD.Name).Not();
        view.AddProperty("kategorie", $"{memberofCinD}.Oid");
        // Sorted by data Oid so that rows of one data object sit next to each other: rows (5,10),
        // (5,11), (7,10) build {5: [10, 11], 7: [10]}.
        view.AddProperty("data", "Oid", false,true, SortDirection.Ascending);
        // Cleared first so that a reload after a save drops old entries.
        kategorieDat.Clear();
        int lastData = 0;
        List<int> lastKats = new List<int>();
        foreach (ViewRecord r in view)
        {
            if (lastData != (int)r["data"])
            {
                lastData = (int)r["data"];
                lastKats = new();
                kategorieDat.Add(lastData,lastKats);
            }
            lastKats.Add((int)r["kategorie"]);
        }
    }

    public override bool IsInFocusedCategory(IAXDataDescription category, IAXDataDescription data)
    {
        if (data is { } && category is { })
        {
            int oidD = (int)data.Key;
            int oidC = (int)category.Key;
            // Data not in the cache falls through to the base implementation.
            if (kategorieDat.TryGetValue(oidD, out List<int> kats))
            {
                return kats.Contains(oidC);
            }
        }
        return base.IsInFocusedCategory(category, data);
    }

    private C DejKategorii(IAXDataDescription data)
    {
         return data.GetDataObject(DataSpace) as C;
    }

    private D DejData(IAXDataDescription data)
    {
        return data.GetDataObject(DataSpace) as D;
    }
    

    public override void AddIntoCategory(IAXDataDescription category, IAXDataDescription data)
    {
        if(memberofCinD is not null)
            memberofCinD.SetValue(data.GetDataObject(Control.Form.DataSpace), category.GetDataObject(Control.Form.DataSpace));
        
        // Saves before reloading so the cache is built from the stored reference; if the save
        // fails, the error is logged and rethrown.
        if (DataSpace.Save(true) == false)
        {
            SupervisorCore.LogException(DataSpace.Exception,LogSeverityEnum.Error);
            throw DataSpace.Exception;
        }
        NactiKategorieDat();
        base.AddIntoCategory(category,data);
    }

    /// <summary>
    /// Clears the reference whatever category is passed, and unlike AddIntoCategory it does not
    /// call the base method.
    /// </summary>
    public override void RemoveFromCategory(IAXDataDescription category, IAXDataDescription data)
    {
        if (memberofCinD is not null)
        {
            memberofCinD.SetValue(data.GetDataObject(Control.Form.DataSpace), null);
        
            if (DataSpace.Save(true) == false)
            {
                SupervisorCore.LogException(DataSpace.Exception, LogSeverityEnum.Error);
                throw DataSpace.Exception;
            }
        
        
            NactiKategorieDat();
        }
    }
}
