// Stand-in for DevExpress.Data.Filtering.CriteriaOperator: the base of the criteria tree, its text
// form (Parse / ToString), the combining operators and the registry of custom functions.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace DevExpress.Data.Filtering
{
    /// <summary>
    /// Base of the criteria tree in this stub: Parse and TryParse hand text to CriteriaParser,
    /// ToString hands the tree to CriteriaWriter, and CloneCore and GetHashCode work on that
    /// written text. Custom functions and aggregates sit in static lists behind one lock;
    /// registering one replaces any entry whose name matches ignoring case, and GetCustomFunction
    /// asks the QueryCustomFunctions handlers only when the list has no match. TryUserValueParse
    /// lets UserValueParse handlers turn ##Tag#Data# text into a value for CriteriaParser.
    /// </summary>
    public abstract class CriteriaOperator
    {
        // Read by name through reflection (CollectibleAssemblyCleanup).
        static readonly List<ICustomFunctionOperator> commonCustomFunctionCollection = new List<ICustomFunctionOperator>();
        static readonly List<ICustomAggregate> commonAggregateCollection = new List<ICustomAggregate>();
        static readonly object registryLock = new object();

        static EventHandler<UserValueProcessingEventArgs> UserValueToStringCore;
        static EventHandler<UserValueProcessingEventArgs> UserValueParseCore;
        static EventHandler<CustomFunctionEventArgs> QueryCustomFunctionsCore;

        public static event EventHandler<UserValueProcessingEventArgs> UserValueToString
        {
            add { UserValueToStringCore += value; }
            remove { UserValueToStringCore -= value; }
        }

        public static event EventHandler<UserValueProcessingEventArgs> UserValueParse
        {
            add { UserValueParseCore += value; }
            remove { UserValueParseCore -= value; }
        }

        public static event EventHandler<CustomFunctionEventArgs> QueryCustomFunctions
        {
            add { QueryCustomFunctionsCore += value; }
            remove { QueryCustomFunctionsCore -= value; }
        }

        /// <summary>Parses the criteria language; each '?' takes the next of the parameters.</summary>
        public static CriteriaOperator Parse(string criteria, params object[] parameters)
        {
            return CriteriaParser.Parse(criteria, parameters);
        }

        /// <summary>Like Parse, but gives null for text that does not parse.</summary>
        public static CriteriaOperator TryParse(string criteria, params object[] parameters)
        {
            try
            {
                return CriteriaParser.Parse(criteria, parameters);
            }
            catch (Exceptions.CriteriaParserException)
            {
                return null;
            }
        }

        public static string ToString(CriteriaOperator criteria)
        {
            return ReferenceEquals(criteria, null) ? string.Empty : criteria.ToString();
        }

        public override string ToString()
        {
            return CriteriaWriter.Write(this);
        }

        public string LegacyToString()
        {
            return ToString();
        }

        /// <summary>A deep copy: the text form read back.</summary>
        public static CriteriaOperator Clone(CriteriaOperator criteria)
        {
            return ReferenceEquals(criteria, null) ? null : criteria.CloneCore();
        }

        protected internal virtual CriteriaOperator CloneCore()
        {
            return CriteriaParser.Parse(ToString(), null);
        }

        public CriteriaOperator Not()
        {
            return new NotOperator(this);
        }

        public static CriteriaOperator Or(IEnumerable<CriteriaOperator> operands)
        {
            return GroupOperator.Combine(GroupOperatorType.Or, operands);
        }

        // A null side is dropped, so "x & null" is x.
        public static CriteriaOperator operator &(CriteriaOperator left, CriteriaOperator right)
        {
            return GroupOperator.Combine(GroupOperatorType.And, left, right);
        }

        public static CriteriaOperator operator |(CriteriaOperator left, CriteriaOperator right)
        {
            return GroupOperator.Combine(GroupOperatorType.Or, left, right);
        }

        public static CriteriaOperator operator !(CriteriaOperator operand)
        {
            return ReferenceEquals(operand, null) ? null : new NotOperator(operand);
        }

        // Text stands as a constant where an operand is expected: new[] { Parse("ThisString"), filter }.
        public static implicit operator CriteriaOperator(string value) { return new OperandValue(value); }

        /// <summary>Two criteria are equal when they write the same text.</summary>
        public override bool Equals(object obj)
        {
            if (ReferenceEquals(this, obj)) return true;
            var other = obj as CriteriaOperator;
            if (ReferenceEquals(other, null)) return false;
            return ToString() == other.ToString();
        }

        public override int GetHashCode()
        {
            return ToString().GetHashCode();
        }

        // ---- custom functions ----

        public static void RegisterCustomFunction(ICustomFunctionOperator customFunction)
        {
            if (customFunction == null) throw new ArgumentNullException(nameof(customFunction));
            lock (registryLock)
            {
                commonCustomFunctionCollection.RemoveAll(f => string.Equals(f.Name, customFunction.Name, StringComparison.OrdinalIgnoreCase));
                commonCustomFunctionCollection.Add(customFunction);
            }
        }

        public static bool UnregisterCustomFunction(ICustomFunctionOperator customFunction)
        {
            lock (registryLock)
                return commonCustomFunctionCollection.Remove(customFunction);
        }

        public static void RegisterCustomAggregate(ICustomAggregate customAggregate)
        {
            if (customAggregate == null) throw new ArgumentNullException(nameof(customAggregate));
            lock (registryLock)
            {
                commonAggregateCollection.RemoveAll(a => string.Equals(a.Name, customAggregate.Name, StringComparison.OrdinalIgnoreCase));
                commonAggregateCollection.Add(customAggregate);
            }
        }

        public static ICustomAggregate GetCustomAggregate(string aggregateName)
        {
            lock (registryLock)
                return commonAggregateCollection.FirstOrDefault(a => string.Equals(a.Name, aggregateName, StringComparison.OrdinalIgnoreCase));
        }

        public static bool UnregisterCustomAggregate(ICustomAggregate customAggregate)
        {
            lock (registryLock)
                return commonAggregateCollection.Remove(customAggregate);
        }

        /// <summary>The registered function of that name, else one a QueryCustomFunctions handler gives.</summary>
        public static ICustomFunctionOperator GetCustomFunction(string functionName)
        {
            lock (registryLock)
            {
                var found = commonCustomFunctionCollection.FirstOrDefault(f => string.Equals(f.Name, functionName, StringComparison.OrdinalIgnoreCase));
                if (found != null) return found;
            }
            var handler = QueryCustomFunctionsCore;
            if (handler == null) return null;
            var args = new CustomFunctionEventArgs(functionName);
            handler(null, args);
            return args.Function;
        }

        internal static bool TryUserValueToString(object value, out string tag, out string data)
        {
            tag = null; data = null;
            var handler = UserValueToStringCore;
            if (handler == null) return false;
            var args = new UserValueProcessingEventArgs(null, null, value);
            handler(null, args);
            if (!args.Handled) return false;
            tag = args.Tag; data = args.Data;
            return true;
        }

        internal static bool TryUserValueParse(string tag, string data, out object value)
        {
            value = null;
            var handler = UserValueParseCore;
            if (handler == null) return false;
            var args = new UserValueProcessingEventArgs(tag, data, null);
            handler(null, args);
            if (!args.Handled) return false;
            value = args.Value;
            return true;
        }
    }

    public class UserValueProcessingEventArgs : EventArgs
    {
        public UserValueProcessingEventArgs(string tag, string data, object value)
        {
            Tag = tag; Data = data; Value = value;
        }
        public string Tag { get; set; }
        public string Data { get; set; }
        public object Value { get; set; }
        public bool Handled { get; set; }
    }

    public class CustomFunctionEventArgs : EventArgs
    {
        public CustomFunctionEventArgs(string name)
        {
            Name = name;
        }
        public string Name { get; }
        public ICustomFunctionOperator Function { get; set; }
    }
}
