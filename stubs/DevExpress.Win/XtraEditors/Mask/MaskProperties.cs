// Stand-in for DevExpress.XtraEditors.Mask (DevExpress isn't served): the mask settings are kept; a numeric
// mask makes a TextEdit's typed value a decimal, other masks don't restrict the input.
using System.Collections.Generic;

namespace DevExpress.XtraEditors.Mask
{
    public enum MaskType { None, DateTime, DateTimeAdvancingCaret, Numeric, RegEx, Regular, Simple, Custom, TimeSpan, DateOnly, TimeOnly }

    public enum AutoCompleteType { Default, None, Strong, Optimistic }

    public class MaskProperties
    {
        public MaskType MaskType { get; set; }
        public string EditMask { get; set; } = "";
        public bool UseMaskAsDisplayFormat { get; set; }
        public bool IgnoreMaskBlank { get; set; } = true;
        public bool SaveLiteral { get; set; } = true;
        public bool ShowPlaceHolders { get; set; } = true;
        public char PlaceHolder { get; set; } = '_';
        public bool BeepOnError { get; set; }
        public AutoCompleteType AutoComplete { get; set; }
        public System.Globalization.CultureInfo Culture { get; set; }
    }

    /// <summary>Mask settings given as named values (Set("mask", ...)).</summary>
    public class MaskSettings
    {
        private readonly Dictionary<string, object> values = new Dictionary<string, object>();
        private readonly MaskProperties mask;

        internal MaskSettings(MaskProperties mask) => this.mask = mask;

        public string MaskExpression
        {
            get => mask.EditMask;
            set => mask.EditMask = value;
        }

        public bool UseMaskAsDisplayFormat
        {
            get => mask.UseMaskAsDisplayFormat;
            set => mask.UseMaskAsDisplayFormat = value;
        }

        public void Set(string name, object value)
        {
            values[name] = value;
            if (name == "mask")
                mask.EditMask = value as string;
        }

        public object Get(string name) => values.TryGetValue(name, out object v) ? v : null;
    }
}
