// Stand-in for DevExpress XPO (not served here): the statement generators (DevExpress.Xpo.Generators)
// the project calls to write members without loading objects. They make UpdateStatements that keep the
// class, members and condition, which the data layer's ModifyData runs on the in-memory store.
using System.Collections.Generic;
using DevExpress.Data.Filtering;
using DevExpress.Xpo.DB;
using DevExpress.Xpo.Metadata;
using DevExpress.Xpo.Metadata.Helpers;

namespace DevExpress.Xpo.Generators
{
    /// <summary>What the statements of one batch share: the dictionary of their classes.</summary>
    public class BatchWideDataHolder4Modification
    {
        public BatchWideDataHolder4Modification(XPDictionary dictionary) { Dictionary = dictionary; }
        public XPDictionary Dictionary { get; }
    }

    /// <summary>The condition that picks the rows a statement changes.</summary>
    public class ObjectGeneratorCriteriaSet
    {
        private ObjectGeneratorCriteriaSet(CriteriaOperator criteria) { Criteria = criteria; }
        public CriteriaOperator Criteria { get; }
        public static ObjectGeneratorCriteriaSet GetCommonCriteriaSet(CriteriaOperator criteria) => new ObjectGeneratorCriteriaSet(criteria);
    }

    public static class UpdateQueryGenerator
    {
        /// <summary>
        /// One update of the class's table setting the members on the rows that fit the criteria; its
        /// Parameters hold one value for each member (null until the caller sets them).
        /// </summary>
        public static List<ModificationStatement> GenerateUpdate(XPClassInfo classInfo, MemberInfoCollection properties, ObjectGeneratorCriteriaSet criteriaSet,
            BatchWideDataHolder4Modification batchWideData)
        {
            var update = new UpdateStatement(new DBTable(classInfo.RootClass.TableName), "N0") { ClassInfo = classInfo, Condition = criteriaSet.Criteria };
            foreach (var member in properties)
            {
                update.Members.Add(member);
                update.Operands.Add(new QueryOperand(member.Name, "N0"));
                update.Parameters.Add(new OperandValue(null));
            }
            return new List<ModificationStatement> { update };
        }
    }
}
