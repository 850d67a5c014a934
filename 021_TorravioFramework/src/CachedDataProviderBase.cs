/*
 * Answers XPO select statements from an in-memory XPCollection of one persistent class instead of
 * from the database. The constructor loads the collection, either synchronously or through
 * LoadAsync, whose callback dataloaded marks it ready. GetCacheData turns the statement's
 * alias-and-column condition and sort columns into property-path criteria through
 * QueryOperandToOperand, GetMemberInfo and GetMemberProperty. It applies them to the collection
 * and builds each result row with GetMemberData. Clear takes a modification statement: for an
 * update it queues the matched objects for reload before the next query, otherwise it reloads the
 * whole collection.
 */
using DevExpress.Data.Filtering;
using DevExpress.Xpo;
using DevExpress.Xpo.Helpers;
using DevExpress.Xpo.Metadata;
using DevExpress.Xpo.DB;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace Torravio.Framework
{
    
    /// <summary>
    /// GetCacheData returns null whenever it cannot answer: before loading finishes, while the
    /// session is loading objects, on an unsupported result column and on any exception.
    /// </summary>
    public class CachedDataProviderBase : ICachedDataProvider
    {
        /// <summary>
        /// Set only by a synchronous load in the constructor or by dataloaded after a successful
        /// async load; with forceLoad false nothing here sets it, so GetCacheData keeps returning
        /// null and Clear does nothing.
        /// </summary>
        private bool isLoaded = false;
        public bool IsReady { get { return isLoaded; } }
        /// <summary>
        /// Static, so shared by every instance; loading is synchronous when this is false or when
        /// the constructing thread is a background thread.
        /// </summary>
        public static bool CanRunAsync { set; get; } = false;
        /// <summary>
        /// Lookup cache filled only by GetMemberInfo: a column of the main class is keyed by its
        /// column name, a column of a joined referenced class by "joinColumn.column", and a key is
        /// added only after TryGetValue misses, so Add never sees a duplicate.
        /// </summary>
        Dictionary<string, XPMemberInfo> Members = new Dictionary<string, XPMemberInfo>();
        /// <summary>
        /// Objects matched by an update in Clear; GetCacheData reloads them and empties the list
        /// before its next query.
        /// </summary>
        List<object> ObjectsToBeReloaded = new();

        /// <summary>
        /// Any exception is logged with high severity and swallowed, which leaves the provider not
        /// ready.
        /// </summary>
        public CachedDataProviderBase(Session session, Type type, bool forceLoad)
        {
            try
            {

                Data = new XPCollection(session, type);
                if (forceLoad)
                {
                    if ((CanRunAsync == false) || (System.Threading.Thread.CurrentThread.ThreadState == System.Threading.ThreadState.Background))
                    {
                        var timeBegin = DateTime.Now;
                        Data.Load();
                        isLoaded = true;
                    }
                    else
                    {
                        // isLoaded stays false until dataloaded runs, so queries arriving
                        // meanwhile get null.
                        Data.LoadAsync(dataloaded);
                    }
                }

                
            }catch(Exception ex)
            {
                SupervisorCore.LogException(ex, LogSeverityEnum.High);
            }
           
        }

        
        /// <summary>
        /// Reads the value a database row would hold for column op, starting from object t of class
        /// ci at join alias alias. If op belongs to another alias, the matching join is followed,
        /// recursing with that join's subnodes; a null object at any step gives null.
        /// </summary>
        private object GetMemberData(object t, XPClassInfo ci, QueryOperand op, string alias, SelectStatement select, DevExpress.Xpo.DB.JoinNodeCollection subnodes = null)
        {
            if (t == null)
            {
                return null;
            }
            var columnName = op.ColumnName;
            if (alias != op.NodeAlias)
            {
                if (subnodes == null)
                {
                    subnodes = ((JoinNode)select).SubNodes;
                }
                // Picks the first join whose condition compares a column of the current alias with
                // a column of another alias.
                var node = subnodes.FirstOrDefault(x => x.Condition is BinaryOperator && ((x.Condition as BinaryOperator).LeftOperand as QueryOperand) != null && ((x.Condition as BinaryOperator).LeftOperand as QueryOperand).NodeAlias == alias && (x.Condition as BinaryOperator).RightOperand is QueryOperand);
                if (node != null)
                {
                    var lqo = (QueryOperand)(node.Condition as BinaryOperator).LeftOperand;
                    var rqo = (QueryOperand)(node.Condition as BinaryOperator).RightOperand;
                    var mOp = ci.Members.FirstOrDefault(x => x.MappingField == lqo.ColumnName);
                    if (mOp != null)
                    {
                        // A join on the key column stays on the same object and continues from the
                        // other alias.
                        if (mOp.IsKey)
                        {
                            return GetMemberData(t, ci, op, rqo.NodeAlias, select, node.SubNodes);
                        }
                        if (mOp.ReferenceType != null)
                        {
                            // A join on a reference column moves to the referenced object and its
                            // class info.
                            return GetMemberData(mOp.GetValue(t), mOp.ReferenceType, op, rqo.NodeAlias, select, node.SubNodes);
                        }
                    }
                    return null;
                }
                return null;
            }
            var member = ci.Members.FirstOrDefault(x => x.MappingField == columnName);
            if (member == null)
            {
                return null;
            }
            // A reference column yields the referenced object's key, as the foreign-key column
            // would in a database row.
            if(member.ReferenceType != null)
            {
                if(t is AXDataObject)
                {
                    var value = member.GetValue(t);
                    if(value != null)
                    {
                        return member.ReferenceType.KeyProperty.GetValue(value);
                    }
                    // When the reference is null, an AXDataObject falls back to GetPropertyOrKey
                    // with the member name.
                    return ((AXDataObject)t).GetPropertyOrKey(member.Name);
                }else
                {
                    var value = member.GetValue(t);
                    if (value != null)
                    {
                        return member.ReferenceType.KeyProperty.GetValue(value);
                    }
                    return null;
                }
                
            }
            return member.GetValue(t);
        }
        /// <summary>
        /// Builds the property criteria for a sort column. Joins are always searched among the
        /// statement's top-level subnodes, and each reference join prefixes the joining column
        /// name. For example, a join on column Customer to a class whose column Name maps to member
        /// Name gives "Customer.Name". An unresolved column gives null.
        /// </summary>
        private CriteriaOperator GetMemberProperty(XPClassInfo ci, QueryOperand op, string alias, SelectStatement select)
        {
            var columnName = op.ColumnName;
            if (alias != op.NodeAlias)
            {
                var node = ((JoinNode)select).SubNodes.FirstOrDefault(x => x.Condition is BinaryOperator && ((x.Condition as BinaryOperator).LeftOperand as QueryOperand) != null && ((x.Condition as BinaryOperator).LeftOperand as QueryOperand).NodeAlias == alias && (x.Condition as BinaryOperator).RightOperand is QueryOperand);
                if (node != null)
                {
                    var lqo = (QueryOperand)(node.Condition as BinaryOperator).LeftOperand;
                    var rqo = (QueryOperand)(node.Condition as BinaryOperator).RightOperand;
                    var mOp = ci.Members.FirstOrDefault(x => x.MappingField == lqo.ColumnName);
                    if (mOp != null)
                    {
                        if (mOp.IsKey)
                        {
                            return GetMemberProperty(ci, op, rqo.NodeAlias, select);
                        }
                        if (mOp.ReferenceType != null)
                        {
                            var co = GetMemberProperty(mOp.ReferenceType, op, rqo.NodeAlias, select);
                            return CriteriaOperator.Parse(lqo.ColumnName + "." + co.LegacyToString());
                        }
                    }
                    return null;
                }
                return null;
            }
            var mOpm = ci.Members.FirstOrDefault(x => x.MappingField == columnName);
            if (mOpm == null)
            {
                return null;
            }
            return CriteriaOperator.Parse(mOpm.Name);
        }
        public SelectStatementResultRow[] GetCacheData(SelectStatement select)
        {
            try
            {
                // While the session is loading objects the collection is not queried and null is
                // returned.
                if (Data?.Session?.IsObjectsLoading ?? false)
                {
                    return null;
                }

                if (!isLoaded)
                    return null;

                var ci = Data.GetObjectClassInfo();
                // Records marked by Clear are refreshed before the query, so the rows read reflect
                // the update. A batch of fewer than 20 is reloaded one by one, a larger one by
                // reloading the whole collection, and the list is emptied either way.
                if (ObjectsToBeReloaded.Any())
                {
                    if (ObjectsToBeReloaded.Count < 20)
                    {
                        foreach (var obj in ObjectsToBeReloaded)
                        {
                            Data.Session.Reload(obj);
                        }
                    }
                    else
                    {
                        Data.Reload();
                    }
                    ObjectsToBeReloaded.Clear();
                }

                CriteriaOperator filter = null;
                // Without a condition the filter stays null, which clears the filter left by an
                // earlier call.
                if ((select.Condition != null) && (select.Condition.ToString() != null))
                {
                    filter = QueryOperandToOperand(select, select.Condition).FirstOrDefault();
                }

                SortingCollection sortingCollection2 = new SortingCollection();
                // Sort columns that are not plain QueryOperands are dropped, not translated.
                foreach (SortingColumn column in (List<SortingColumn>)select.SortProperties)
                {
                    if (column.Property is QueryOperand)
                    {
                        sortingCollection2.Add(new SortProperty(GetMemberProperty(ci, (QueryOperand)column.Property, ((JoinNode)select).Alias, select), column.Direction));
                    }
                }

                // Both settings overwrite whatever the previous GetCacheData or Clear left on the
                // shared collection.
                Data.Sorting = sortingCollection2;
                Data.Filter = filter;
                var resList = new List<SelectStatementResultRow>();

                int cnt = 0;
                bool skipped = false;
                foreach (var o in Data)
                {
                    cnt ++;
                    // With Skip 2 and Top 3, rows 1 and 2 are skipped and cnt resets to 0 at row
                    // 2; rows 3 to 5 count as 1 to 3 and are returned; row 6 counts as 4, exceeds
                    // Top and ends the loop.
                    if ((select.SkipSelectedRecords > 0) && !skipped && (select.SkipSelectedRecords >= cnt))
                    {
                        if (select.SkipSelectedRecords == cnt)
                        {
                            cnt = 0;
                            skipped = true;
                        }
                        continue;
                    }
                    if ((select.TopSelectedRecords > 0) && (select.TopSelectedRecords < cnt))
                    {
                        break;
                    }
                    // One value per operand of the statement, in the same order as the select
                    // list.
                    var newObject = new object[((List<CriteriaOperator>)((BaseStatement)select).Operands).Count];
                    for (int i = 0; i < ((List<CriteriaOperator>)((BaseStatement)select).Operands).Count; i++)
                    {
                        if (((List<CriteriaOperator>)((BaseStatement)select).Operands)[i] is QueryOperand)
                        {
                            newObject[i] = GetMemberData(o, Data.ObjectClassInfo, (QueryOperand)((List<CriteriaOperator>)((BaseStatement)select).Operands)[i], ((JoinNode)select).Alias, select);
                        }
                        else if (((List<CriteriaOperator>)((BaseStatement)select).Operands)[i] is ConstantValue)
                        {
                            newObject[i] = ((OperandValue)((List<CriteriaOperator>)((BaseStatement)select).Operands)[i]).Value;
                        }
                        else if (((List<CriteriaOperator>)((BaseStatement)select).Operands)[i] is QuerySubQueryContainer && ((QuerySubQueryContainer)((List<CriteriaOperator>)((BaseStatement)select).Operands)[i]).AggregateType == DevExpress.Data.Filtering.Aggregate.Count)
                        {
                            // The count is of the whole filtered collection, unaffected by skip
                            // and top.
                            newObject[i] = Data.Count;
                        }
                        else
                            return null;
                    }
                    resList.Add(new SelectStatementResultRow(newObject));
                    
                }
                return resList.ToArray();
            }
            catch (Exception)
            {
                // Exceptions are swallowed and the method falls through to return null.
                _ = SupervisorCore.IsRunByProgrammer;
            }
            return null;
        }
        /// <summary>
        /// Resolves a column to the member of the main class or, through one join from the root
        /// alias, of a referenced class. It also outputs the property path prefix to that member:
        /// null for the main class, "Customer." for a member reached through reference Customer.
        /// </summary>
        private XPMemberInfo GetMemberInfo(QueryOperand op, BaseStatement select, out string parent)
        {
            var columnName = op.ColumnName;
            if (((JoinNode)select).Alias != op.NodeAlias)
            {
                // Unlike the other join walks, the join is found by the operand's own alias.
                var node = ((JoinNode)select).SubNodes.FirstOrDefault(x => x.Alias == op.NodeAlias);
                if (node != null)
                {
                    // Only a join whose left column belongs to the root alias is followed;
                    // anything else falls through to the main-class lookup below.
                    if (node.Condition is BinaryOperator && ((node.Condition as BinaryOperator).LeftOperand as QueryOperand) != null && ((node.Condition as BinaryOperator).LeftOperand as QueryOperand).NodeAlias == ((JoinNode)select).Alias)
                    {
                        var lqo = (QueryOperand)(node.Condition as BinaryOperator).LeftOperand;
                        var mi = GetMemberInfo(lqo, select, out parent);
                        if (mi?.ReferenceType != null)
                        {
                            // parent is null from the recursive root lookup, and null concatenates
                            // as empty, so this yields e.g. "Customer.".
                            parent += mi.Name + ".";
                            XPMemberInfo mio;
                            if (!Members.TryGetValue(mi.MappingField + "." + columnName, out mio))
                            {
                                mio = mi?.ReferenceType.Members.FirstOrDefault(x => x.MappingField == columnName);
                                if (mio == null)
                                {
                                    return null;
                                }
                                columnName = mi.MappingField + "." + columnName;
                                Members.Add(columnName, mio);
                            }
                            return mio;
                        }
                    }
                    
                }
            }
            // Reached for root-alias columns and for joins that could not be followed.
            parent = null;
            var ciS = Data.GetObjectClassInfo();
            XPMemberInfo member;
            if (!Members.TryGetValue(columnName, out member))
            {
                member = ciS.Members.FirstOrDefault(x => x.MappingField == columnName);
                if (member == null)
                {
                    return null;
                }
                Members.Add(columnName, member);
            }

            return member;
        }
        /// <summary>
        /// Rewrites a criteria tree recursively, returning one result per argument in the same
        /// order. QueryOperands become OperandProperty paths, every supported operator is rebuilt
        /// around translated operands, and a null array gives an empty result.
        /// </summary>
        public CriteriaOperator[] QueryOperandToOperand(BaseStatement select, params CriteriaOperator[] args)
        {
            if (args == null)
            {
                return new CriteriaOperator[0];
            }

            CriteriaOperator[] result = new CriteriaOperator[args.Length];
            int i = -1;
            foreach (CriteriaOperator arg in args)
            {
                // A null element throws here, which the catches in GetCacheData and Clear absorb.
                _ = arg.GetType();
                i++;
                if (arg is QueryOperand)
                {
                    QueryOperand op = (QueryOperand)arg;
                    var mi = GetMemberInfo(op, select, out var parent);
                    if (mi == null)
                    {
                        // An unresolved column throws; GetCacheData then returns null and Clear
                        // falls back to a full reload.
                        throw new Exception("neni mi");
                    }
                    if (mi?.ReferenceType == null)
                    {
                        result[i] = new OperandProperty(parent + mi.Name);
                    }else
                    {
                        // A reference compares by key, e.g. "Customer." + "Customer" + ".Oid" when
                        // the referenced key property is Oid.
                        result[i] = new OperandProperty(parent + mi.Name + "." + mi.ReferenceType.KeyProperty.Name);
                    }
                }
                else if (arg is GroupOperator)
                {
                    GroupOperator groupOperator = (GroupOperator)arg;
                    CriteriaOperator[] criteriaOperators = QueryOperandToOperand(select, ((List<CriteriaOperator>)groupOperator.Operands).ToArray());
                    result[i] = new GroupOperator(groupOperator.OperatorType, criteriaOperators);
                }
                else if (arg is BinaryOperator)
                {
                    BinaryOperator binaryOperator = (BinaryOperator)arg;
                    CriteriaOperator[] criteriaOperators2 = QueryOperandToOperand(select, binaryOperator.LeftOperand, binaryOperator.RightOperand);
                    result[i] = new BinaryOperator(criteriaOperators2[0], criteriaOperators2[1], binaryOperator.OperatorType);
                }
                else if (arg is BetweenOperator)
                {
                    BetweenOperator betweenOperator = (BetweenOperator)arg;
                    CriteriaOperator[] criteriaOperators3 = QueryOperandToOperand(select, betweenOperator.TestExpression, betweenOperator.BeginExpression, betweenOperator.EndExpression);
                    result[i] = new BetweenOperator(criteriaOperators3[0], criteriaOperators3[1], criteriaOperators3[2]);
                }
                else if (arg is InOperator)
                {
                    InOperator inOperator = (InOperator)arg;
                    CriteriaOperator[] criteriaOperators4 = QueryOperandToOperand(select, inOperator.LeftOperand);
                    // The tested expression and each listed operand are translated separately.
                    result[i] = new InOperator(criteriaOperators4[0], QueryOperandToOperand(select, ((List<CriteriaOperator>)inOperator.Operands).ToArray()));
                }
                else if (arg is NullOperator)
                {
                    NullOperator nullOperator = (NullOperator)arg;
                    CriteriaOperator[] criteriaOperators5 = QueryOperandToOperand(select, nullOperator.Operand);
                    result[i] = new NullOperator(criteriaOperators5[0]);
                }
                else if (arg is NotOperator)
                {
                    NotOperator notOperator = (NotOperator)arg;
                    CriteriaOperator[] criteriaOperators6 = QueryOperandToOperand(select, notOperator.Operand);
                    result[i] = new NotOperator(criteriaOperators6[0]);
                }
                else if (arg is UnaryOperator)
                {
                    UnaryOperator unaryOperator = (UnaryOperator)arg;
                    CriteriaOperator[] criteriaOperators7 = QueryOperandToOperand(select, unaryOperator.Operand);
                    result[i] = new UnaryOperator(unaryOperator.OperatorType, criteriaOperators7[0]);
                }
                else if (arg is ContainsOperator)
                {
                    ContainsOperator containsOperator = (ContainsOperator)arg;
                    CriteriaOperator[] array3 = QueryOperandToOperand(select, containsOperator.Condition);
                    // The collection property is kept as given; only the inner condition is
                    // translated.
                    result[i] = new ContainsOperator(containsOperator.CollectionProperty, array3[0]);
                }
                else if (arg is FunctionOperator)
                {
                    FunctionOperator functionOperator = (FunctionOperator)arg;
                    if (functionOperator.OperatorType == FunctionOperatorType.Custom)
                    {
                        // Custom functions are passed through with their operands untranslated.
                        result[i] = functionOperator;
                    }
                    else
                    {
                        CriteriaOperator[] criteriaOperators8 = QueryOperandToOperand(select, ((List<CriteriaOperator>)functionOperator.Operands).ToArray());
                        result[i] = new FunctionOperator(functionOperator.OperatorType, criteriaOperators8);
                    }
                }
                else
                {
                    // Values and any other criteria are returned as the same instance.
                    result[i] = arg;
                }
            }

            return result;
        }
        /// <summary>
        /// Completion callback for LoadAsync: a failure is logged and leaves the provider not
        /// ready.
        /// </summary>
        void dataloaded(ICollection[] result, Exception ex)
        {
            
            if (ex != null)
            {
                SupervisorCore.LogException(ex, LogSeverityEnum.High);
            }else
            {
                isLoaded = true;
            }
        }
        /// <summary>
        /// Called after a modification: an update whose condition matches objects defers their
        /// reload to the next GetCacheData. Any other case reloads the whole collection: no
        /// statement, another statement kind, no match, or an exception. Nothing happens before
        /// loading completes.
        /// </summary>
        public void Clear(ModificationStatement statement = null)
        {
            if (isLoaded)
            {
                if ((statement is UpdateStatement))
                {
                    try
                    {
                        // The update's condition is applied as the collection filter, so
                        // afterwards the collection stays filtered until GetCacheData sets its own
                        // filter.
                        var filter = QueryOperandToOperand(statement, statement.Condition).FirstOrDefault();
                        Data.Filter = filter;
                        // An element that is not an AXDataObject throws on the cast and ends in
                        // the full reload below.
                        foreach (AXDataObject obj in Data)
                        {
                            ObjectsToBeReloaded.Add(obj);
                        }
                        if (ObjectsToBeReloaded.Any())
                        {
                            // Objects are queued, so the full reload is skipped.
                            return;
                        }
                    }
                    catch
                    {
                        
                    }
                }
                if (Data != null)
                {
                    Data.Reload();
                }
            }
        }
        /// <summary>
        /// Created in the constructor; its Filter and Sorting are shared state, rewritten by each
        /// GetCacheData and by Clear.
        /// </summary>
        private XPCollection Data;
    }
}
