/*
 * Extends the XPO Session so that updates of AXDataObject instances write only the members their
 * value infos mark as changed, plus key members and the ObjectType, GCRecord and
 * OptimisticLockField names. Flushing is allowed only while InExplicitTransaction is set, and a
 * failed flush outside such a transaction drops tracked changes. SetNonPersistent can tag members
 * carrying AXNonPersistentAttribute with NonPersistentAttribute unless a query's criteria or
 * sorting refers to them; GetProperties and GetMember walk the criteria to find those members, and
 * mycallback removes the tags through the non-public DropCache method. Disposal also disposes an
 * AXDatalayer data layer.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using DevExpress.Data.Filtering;
using DevExpress.Xpo;
using DevExpress.Xpo.DB;
using DevExpress.Xpo.Helpers;
using DevExpress.Xpo.Metadata;
using DevExpress.Xpo.Metadata.Helpers;
using Microsoft.Data.SqlClient;
using Microsoft.Extensions.Logging;
using Npgsql;
using Timer=System.Timers.Timer;
using IsolationLevel=System.Data.IsolationLevel;
using System.ComponentModel;
using System.Threading;


namespace Torravio.Framework;

public class AXSession : Session, IAXDataSpaceProvider
{
    public AXSession() : base()
    {
        Init();

    }

    public AXSession(IContainer container) : base(container)
    {
        Init();
    }

    public AXSession(XPDictionary dictionary) : base(dictionary)
    {
        Init();
    }

    public AXSession(IDataLayer layer, params IDisposable[] disposeOnDisconnect)
        : base(layer, disposeOnDisconnect)
    {
        Init();
    }

    public AXSession(IObjectLayer layer, params IDisposable[] disposeOnDisconnect)
        : base(layer, disposeOnDisconnect)
    {
        Init();
    }

    private void Init()
    {
    }

    /// <summary>
    /// Disposes the data layer only when it is an AXDatalayer, before the base session disposes.
    /// </summary>
    protected override void Dispose(bool disposing)
    {
        if (disposing && DataLayer is AXDatalayer)
        {
            ((IDisposable)DataLayer).Dispose();
        }

        base.Dispose(disposing);
    }

    public AXSpace Space { get; set; }

    protected override MemberInfoCollection GetPropertiesListForUpdateInsert(object theObject, bool isUpdate,
        bool addDelayedReference)
    {
        MemberInfoCollection propertiesListForUpdateInsert =
            base.GetPropertiesListForUpdateInsert(theObject, isUpdate, addDelayedReference);
        // Only updates of AXDataObject instances are narrowed; inserts and other objects keep the
        // base list.
        if (isUpdate)
        {
            AXDataObject obj = theObject as AXDataObject;
            if (obj != null)
            {
                List<XPMemberInfo> valueInfos = new List<XPMemberInfo>();
                // Collects persistent members whose AXValueInfo reports IsChanged; null infos and
                // names FindMember cannot resolve are skipped.
                foreach (AXValueInfo info in obj.Values)
                {
                    if (info != null)
                        if (info.IsChanged)
                        {
                            XPMemberInfo memberInfo = obj.ClassInfo.FindMember(info.PropertyName);
                            if (memberInfo != null)
                                if (memberInfo.IsPersistent)
                                {
                                    valueInfos.Add(memberInfo);
                                }
                        }
                }

                // ToList takes a copy so Remove does not alter the collection being enumerated.
                // Unchanged members are dropped unless they are key members or IsAnyOf matches
                // their name against ObjectType, GCRecord or OptimisticLockField. Example: with
                // key Oid, members Name and Price and OptimisticLockField, and only Price changed,
                // the list keeps Oid, OptimisticLockField and Price and drops Name.
                foreach (var mi in propertiesListForUpdateInsert.ToList())
                {
                    if (valueInfos.Count(x => x.Name == mi.Name) == 0)
                    {
                        if (!mi.Name.IsAnyOf("ObjectType", "GCRecord", "OptimisticLockField") && !mi.IsKey)
                            propertiesListForUpdateInsert.Remove(mi);
                    }
                }

                // Changed members the base list lacked are appended, compared by Name.
                foreach (var info in valueInfos)
                {
                    if (propertiesListForUpdateInsert.Count(x => x.Name == info.Name) == 0)
                        propertiesListForUpdateInsert.Add(info);
                }

                return propertiesListForUpdateInsert;
            }
        }

        return propertiesListForUpdateInsert;
    }

    public override object GetObjectsAsync(ObjectsQuery[] queries, AsyncLoadObjectsCallback callback)
    {
        return base.GetObjectsAsync(queries, callback);
    }

    /// <summary>
    /// Undoes SetNonPersistent for every class in the dictionary; passing null queries works only
    /// because unset skips the query walk.
    /// </summary>
    void mycallback(ICollection[] result, Exception ex)
    {
        var classes =  Dictionary.Classes.Cast<XPClassInfo>().ToList();
        SetNonPersistent(classes, null, true);
    }


        /// <summary>
        /// Either strategy forwards to base.GetObjects unchanged.
        /// </summary>
        public override ICollection[] GetObjects(ObjectsQuery[] queries)
    {
        if (MemberLoadingStrategy.UseOldStrategy)
        {
            return base.GetObjects(queries);
        }
        else
        {
            return base.GetObjects(queries);
        }
    }
        

    protected override void OnObjectSaving(ObjectManipulationEventArgs e)
    {
        base.OnObjectSaving(e);
    }
        
        private MethodInfo method;
        
        /// <summary>
        /// Looks up XPTypeInfo's non-public DropCache and caches it; GetMethod yields null when no
        /// such method exists, and a null result is looked up again on the next access.
        /// </summary>
        private MethodInfo DropMemberCache
        {
            get
            {
                if (method == null)
                {
                    var bindingFlags = BindingFlags.NonPublic |
                                       BindingFlags.Instance;
                    method=typeof(XPTypeInfo).GetMethod("DropCache", bindingFlags);    
                }

                return method;
            }
            
        }
        
        /// <summary>
        /// Acts only when MemberLoadingStrategy.UseOldStrategy is false; queries must not be null
        /// unless unset is true.
        /// </summary>
        void SetNonPersistent(IEnumerable<XPClassInfo> infos, ObjectsQuery[] queries, bool unset = false)
    {
        if (MemberLoadingStrategy.UseOldStrategy == false)
        {
            List<XPMemberInfo> colums = new List<XPMemberInfo>();
            if (!unset)
            {
                values.Clear();
                // Gathers every member named in each query's criteria and sort properties; sorting
                // is read only for queries that also have criteria.
                foreach (var query in queries)
                {
                    if (query.Criteria != null)
                    {
                        List<CriteriaOperator> parameters = new List<CriteriaOperator>()
                        {
                            (query.Criteria)
                        };

                        if (query.Sorting != null)
                        {
                            foreach (var item in query.Sorting)
                            {
                                if (item is SortProperty itemProperty)
                                {
                                    parameters.Add(itemProperty.Property);
                                }
                            }
                        }

                        GetProperties(colums, query.ClassInfo, parameters.ToArray());
                    }
                }
            }

            foreach (var info in infos)
            {
                foreach (var member in info.Members.Where(x => x.HasAttribute(typeof(AXNonPersistentAttribute))))
                {
                    // Removes the NonPersistentAttribute and invokes DropCache on the member so
                    // its cached data is dropped after the attribute change.
                    if (unset)
                    {
                        member.RemoveAttribute(typeof(NonPersistentAttribute));
                        
                        this.DropMemberCache.Invoke(member,Array.Empty<object>());
                    }
                    else
                    {
                        // Tags an AXNonPersistent member only if it is not yet tagged and no query
                        // refers to it, so members a query filters or sorts on stay persistent.
                        if (!member.HasAttribute(typeof(NonPersistentAttribute)) && !colums.Contains(member))
                        {
                            member.AddAttribute(new NonPersistentAttribute());
                        }
                    }
                }
            }
        }
    }

    /// <summary>
    /// Resolves a dotted path one reference at a time: the member from GetFirstPathMember must have
    /// a ReferenceType, and the text after the first dot is resolved against that class; otherwise
    /// the whole path is looked up on ci.
    /// </summary>
    XPMemberInfo GetMember(XPClassInfo ci, string propertyName)
    {
        if (propertyName.Contains("."))
        {
            XPClassInfo newCi = ci.GetMember(propertyName.GetFirstPathMember())?.ReferenceType;
            if (newCi != null)
            {
                return GetMember(newCi, propertyName.Substring(propertyName.IndexOf('.') + 1));
            }
        }

        return ci.GetMember(propertyName);
    }

    /// <summary>
    /// Walks a criteria tree and adds each referenced member once; operators not listed here, such
    /// as operand values, add nothing.
    /// </summary>
    private void GetProperties(List<XPMemberInfo> colums, XPClassInfo ci, params CriteriaOperator[]args)
    {
        foreach (var ar in args)
        {
            if (ar is OperandProperty property)
            {
                if (property.PropertyName != null)
                {
                    var member = GetMember(ci, property.PropertyName);
                    // An aliased member also adds every member ParsePath returns for its
                    // PersistentAlias expression, so the members behind the alias count as used.
                    if (member.IsAliased)
                    {
                        var attr = member.GetAttributeInfo(typeof(DevExpress.Xpo.PersistentAliasAttribute)) as DevExpress.Xpo.PersistentAliasAttribute;
                        if (attr != null)
                        {
                            foreach (var info in MemberInfoCollection.ParsePath(member.Owner, attr.AliasExpression))
                            {
                                if (!colums.Contains(info))
                                {
                                    colums.Add(info);
                                }
                            }
                        }
                    }

                    if (!colums.Contains(member))
                    {
                        colums.Add(member);
                    }
                }
            }
            else if (ar is GroupOperator groupOperator)
            {
                GetProperties(colums, ci, groupOperator.Operands.ToArray());
            }
            else if (ar is BinaryOperator binaryOperator)
            {
                GetProperties(colums, ci, binaryOperator.RightOperand, binaryOperator.LeftOperand);
            }

            else if (ar is BetweenOperator betweenOperator)
            {
                GetProperties(colums, ci, betweenOperator.BeginExpression, betweenOperator.EndExpression,
                    betweenOperator.TestExpression);
            }

            else if (ar is InOperator opOperator)
            {
                // Only the left operand is walked; the value list is not.
                GetProperties(colums, ci, opOperator.LeftOperand);
            }

            else if (ar is NullOperator unaryOperator)
            {
                GetProperties(colums, ci, unaryOperator.Operand);
            }
            else if (ar is UnaryOperator expab)
            {
                GetProperties(colums, ci, expab.Operand);
            }

            else if (ar is ContainsOperator ops)
            {
                GetProperties(colums, ci, ops.Condition, ops.CollectionProperty);
            }
            else if (ar is FunctionOperator funcoPer)
            {
                GetProperties(colums, ci, funcoPer.Operands.ToArray());
            }
        }
    }

    public void SetNonPersistent()
    {
    }

    public bool IsDeleting => IsDeletingCounter > 0;

    protected override void OnBeforeFlushChanges()
    {
        // Any flush is refused with an exception unless a caller has set InExplicitTransaction
        // first.
        if (!InExplicitTransaction)
        {
            throw new Exception();
        }

        base.OnBeforeFlushChanges();
    }

    /// <summary>
    /// Set by callers; it gates OnBeforeFlushChanges and decides whether OnFailedFlushChanges drops
    /// changes.
    /// </summary>
    public bool InExplicitTransaction;
    int IsDeletingCounter = 0;

    private Dictionary<XPMemberInfo, object> values=new Dictionary<XPMemberInfo, object>();

    protected override bool OnFailedFlushChanges(Exception ex)
    {
        base.OnFailedFlushChanges(ex);
        // Inside an explicit transaction the failure returns false and tracked changes are kept;
        // outside one, tracked changes are dropped and true is returned.
        if (InExplicitTransaction)
        {
            return false;
        }

        if (TrackingChanges)
        {
            DropChanges();
        }

        IsDeletingCounter++;
        IsDeletingCounter--;
        return true;
    }
}
