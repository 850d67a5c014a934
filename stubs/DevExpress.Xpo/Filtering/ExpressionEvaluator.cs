// Stand-in for DevExpress.Data.Filtering.Helpers.ExpressionEvaluator: evaluates a criteria tree on
// objects, reading their properties by reflection.
using System;
using System.Collections;
using System.ComponentModel;

namespace DevExpress.Data.Filtering.Helpers
{
    public class ExpressionEvaluator
    {
        public ExpressionEvaluator(PropertyDescriptorCollection properties, CriteriaOperator criteria)
            : this(new EvaluatorContextDescriptorDefault(properties), criteria)
        {
        }

        public ExpressionEvaluator(EvaluatorContextDescriptor descriptor, CriteriaOperator criteria)
        {
            Descriptor = descriptor;
            Criteria = criteria;
        }

        internal EvaluatorContextDescriptor Descriptor { get; }

        internal CriteriaOperator Criteria { get; }

        public object Evaluate(object theObject)
        {
            throw new NotImplementedException();
        }

        public bool Fit(object theObject)
        {
            return Evaluate(theObject) is bool b && b;
        }

        /// <summary>
        /// For the XPO half of this stand-in (Session.Evaluate): top-level aggregates such as
        /// "Max(Oid)" or new AggregateOperand("", "Oid", Aggregate.Max) range over the given objects.
        /// </summary>
        internal object EvaluateOnObjects(IEnumerable objects)
        {
            throw new NotImplementedException();
        }
    }

    /// <summary>
    /// What the evaluator needs from the XPO half of this stand-in (same assembly); each hook is
    /// optional and left null means plain reflection.
    /// </summary>
    internal static class EvaluatorHooks
    {
        /// <summary>Reads a member of a persistent object (e.g. through its XPClassInfo); returns false when the object has no such member.</summary>
        internal delegate bool MemberReader(object source, string memberName, out object value);

        internal static MemberReader ReadMember;

        /// <summary>The key value of a persistent object (compared with plain keys: "Oid = ^.Doklad"); null when it is not one.</summary>
        internal static Func<object, object> KeyOf;

        /// <summary>All objects of the named class ("[&lt;Uzivatel&gt;][...]") seen from the session of the given object.</summary>
        internal static Func<object, string, IEnumerable> JoinObjects;
    }

    /// <summary>How the evaluator reads members of the objects it is given.</summary>
    public abstract class EvaluatorContextDescriptor
    {
        /// <summary>The value of one member (one step of a path) of the object; null when absent.</summary>
        public abstract object GetPropertyValue(object source, string propertyName);
    }

    /// <summary>Reads public properties by reflection on the object's own type.</summary>
    public class EvaluatorContextDescriptorDefault : EvaluatorContextDescriptor
    {
        readonly PropertyDescriptorCollection properties;

        public EvaluatorContextDescriptorDefault(Type type)
        {
            ObjectType = type;
        }

        public EvaluatorContextDescriptorDefault(PropertyDescriptorCollection properties)
        {
            this.properties = properties;
        }

        internal Type ObjectType { get; }

        public override object GetPropertyValue(object source, string propertyName)
        {
            if (source == null) return null;
            var pd = properties?.Find(propertyName, false);
            if (pd != null && pd.ComponentType.IsInstanceOfType(source)) return pd.GetValue(source);
            var pi = source.GetType().GetProperty(propertyName);
            return pi?.GetValue(source, null);
        }
    }
}
