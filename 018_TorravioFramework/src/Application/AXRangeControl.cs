using DevExpress.Data.Filtering;
using DevExpress.Xpo;
using System;
using System.Collections.Generic;
using System.Linq;
namespace Torravio.Framework.Application {
	/// <summary>
	/// Control definition for picking a range from and to.
	/// </summary>
	[System.ComponentModel.DisplayName("Posuvnik od - do")]
	public class AXRangeControl:AXControl {
		public AXRangeControl(AXForm form, string name = null) : base(form, name) {
			// Makes the control read its value again whenever the data source changes.
			ForceGetValueWheneverDSChanged=true;
		}
		string _DateTimeFieldName;
		/// <summary>
		/// Field Name with date information.
		/// </summary>
		[AXBindable(nameof(DateTimeFieldName))]
		[AXSerializable()]
		public string DateTimeFieldName {
			get => GetMemberValue(nameof(DateTimeFieldName), ref _DateTimeFieldName);
			set => SetMemberValue(nameof(DateTimeFieldName), value, ref _DateTimeFieldName);
		}
		string _ValuesFieldName;
		/// <summary>
		/// Field Name with values.
		/// </summary>
		[AXBindable(nameof(ValuesFieldName))]
		[AXSerializable()]
		public string ValuesFieldName {
			get => GetMemberValue(nameof(ValuesFieldName), ref _ValuesFieldName);
			set => SetMemberValue(nameof(ValuesFieldName), value, ref _ValuesFieldName);
		}
		/// <summary>
		/// Count of rows by days.
		/// </summary>
		/// <returns>Tuple, first date, second for day</returns>
		public IEnumerable<Tuple<DateTime,int>> GetData() {
			List<Tuple<DateTime, int>> res = new List<Tuple<DateTime, int>>();
			if(MemberMetadata!=null){				
				XPView view = new XPView(DataSpace,MemberMetadata.DataType);
				// Groups by the date part of DateTimeFieldName; the true argument marks the
				// property as a grouping property.
				view.AddProperty("date", new FunctionOperator(FunctionOperatorType.GetDate, new OperandProperty(DateTimeFieldName)),true);
				view.AddProperty("count", new AggregateOperand(null, new FunctionOperator(FunctionOperatorType.GetDate, new OperandProperty(DateTimeFieldName)), Aggregate.Count, null));
			}
			return res;
		}
		/// <summary>
		/// From what date.
		/// </summary>
		public DateTime From { get; set; }
		/// <summary>
		/// To what date
		/// </summary>
		public DateTime To { get; set; }
	}
}
