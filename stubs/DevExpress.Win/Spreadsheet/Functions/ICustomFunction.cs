// Stand-in for DevExpress.Spreadsheet.Functions (DevExpress isn't served): the contract of custom
// worksheet functions and the values they take and give. The stand-in has no formula engine that calls them.
using System;
using System.Collections.Generic;
using System.Globalization;

namespace DevExpress.Spreadsheet.Functions
{
    public interface IFunction
    {
        string Name { get; }
        ParameterInfo[] Parameters { get; }
        ParameterType ReturnType { get; }
        bool Volatile { get; }
        ParameterValue Evaluate(IList<ParameterValue> parameters, EvaluationContext context);
        string GetName(CultureInfo culture);
    }

    public interface ICustomFunction : IFunction
    {
    }

    public enum ParameterType { Value, Reference, Array, Any }

    public enum ParameterAttributes { Required, Optional, OptionalUnlimited }

    public class ParameterInfo
    {
        public ParameterInfo(ParameterType type) : this(type, ParameterAttributes.Required) { }

        public ParameterInfo(ParameterType type, ParameterAttributes attributes)
        {
            Type = type;
            Attributes = attributes;
        }

        public ParameterType Type { get; }
        public ParameterAttributes Attributes { get; }
    }

    public class EvaluationContext
    {
        public EvaluationContext(Worksheet sheet) { Sheet = sheet; }
        public Worksheet Sheet { get; }
    }

    /// <summary>A function argument or result: a text, number, boolean, range or error.</summary>
    public class ParameterValue
    {
        private object value;
        private CellRange range;

        /// <summary>
        /// Only text, number, boolean and range values are held here. DevExpress's ParameterValue
        /// also carries error values (IsError).
        /// </summary>
        public bool IsText => value is string;
        public bool IsNumeric => value is double;
        public bool IsBoolean => value is bool;
        public bool IsRange => range != null;
        public bool IsEmpty => value == null && range == null;

        public string TextValue { get => value as string; set => this.value = value; }
        public double NumericValue { get => value is double d ? d : 0; set => this.value = value; }
        public bool BooleanValue { get => value is bool b && b; set => this.value = value; }
        public CellRange RangeValue { get => range; set => range = value; }

        public static implicit operator ParameterValue(string value) => new ParameterValue { TextValue = value };
        public static implicit operator ParameterValue(double value) => new ParameterValue { NumericValue = value };
        public static implicit operator ParameterValue(int value) => new ParameterValue { NumericValue = value };
        public static implicit operator ParameterValue(bool value) => new ParameterValue { BooleanValue = value };
        public static implicit operator ParameterValue(CellRange value) => new ParameterValue { RangeValue = value };

        public override string ToString() => range != null ? range.GetReferenceA1() : Convert.ToString(value, CultureInfo.CurrentCulture);
    }
}
