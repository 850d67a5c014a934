/*
 * Describes one summary for a grid column and works out the format string used to show it. GetMask
 * uses an explicit Mask when one is set and otherwise builds a mask through GetSummaryMask from
 * the column's own mask, the summary type and the caption. Column is filled in by the owning
 * collection when the summary is added.
 */
using Torravio.Model;
using DevExpress.Data;
using static Torravio.Framework.SupervisorCore;
using System.ComponentModel.DataAnnotations;
using System.Drawing.Design;

namespace Torravio.Framework.Application
{
	public class AXColumnSummary : AXSerializable
	{
		bool _ShowInMzColumn;
		string _Mask;
		string _FieldName;
		string _ShowInColumnName;
		SummaryItemType _SummaryType;

		public AXColumnSummary(AXForm form, string name = null) : base(form, name)
		{

		}

		/// <summary>
		/// The label is the given name, or a per-type default when the name is null; for example
		/// Max with mask "n2" gives "Max {0:n2}", and Count with no mask gives "# {0}".
		/// </summary>
		public string GetSummaryMask(string mask, SummaryItemType summaryType, string nazev = null)
		{
			switch (summaryType)
			{
				case SummaryItemType.Sum:
					if (nazev == null) { nazev = ""; }
					break;
				case SummaryItemType.Min:
					if (nazev == null) { nazev = "Min"; }
					break;
				case SummaryItemType.Max:
					if (nazev == null) { nazev = "Max"; }
					break;
				case SummaryItemType.Count:
					if (nazev == null) { nazev = "#"; }
					break;
				case SummaryItemType.Average:
					if (nazev == null) { nazev = "Průměr"; }
					break;
			}
			// Doubled braces emit a literal placeholder; types not listed in the switch keep a
			// null label, which Format writes as empty text.
			return string.Format("{0} {{0{1}}}", nazev, mask == null ? "" : ":" + mask);
		}

		public AXColumnBase Column { get; set; }

		[AXBindable(AXBindableColumnSummary.Mask)]
		[AXSerializable(PropertyType = UserTypeEnum.ApplicationDeveloper)]
		public string Mask
		{
			get => GetMemberValue(ref _Mask);
			set => SetMemberValue(value, ref _Mask);
		}

		public string GetMask()
		{
			if (!string.IsNullOrWhiteSpace(Mask))
			{
				return Mask;
			}
			// A null Column gives no format specifier, and a non-null Caption replaces the type's
			// default label.
			return GetSummaryMask(Column?.GetMask(), SummaryType, Caption);
		}

		[AXBindable(AXBindableColumnSummary.SummaryType)]
		[AXEnumSerializable(PropertyType = UserTypeEnum.ApplicationDeveloper)]
		public SummaryItemType SummaryType
		{
			get => GetMemberValue(ref _SummaryType);
			set => SetMemberValue(value, ref _SummaryType);
		}

		[AXBindable(AXBindableColumnSummary.ShowInColumnName)]
		[AXSerializable(PropertyType = UserTypeEnum.ApplicationDeveloper)]
		public string ShowInColumnName
		{
			get => GetMemberValue(ref _ShowInColumnName);
			set => SetMemberValue(value, ref _ShowInColumnName);
		}

		[AXBindable(AXBindableColumnSummary.ShowInMyColumn)]
		[AXSerializable(PropertyType = UserTypeEnum.ApplicationDeveloper)]
		public bool ShowInMyColumn
		{
			get => GetMemberValue(ref _ShowInMzColumn);
			set => SetMemberValue(value, ref _ShowInMzColumn);
		}

		[AXBindable(AXBindableColumnSummary.FieldName)]
		[AXSerializable(PropertyType = UserTypeEnum.ApplicationDeveloper)]
		public string FieldName
		{
			get => GetMemberValue(ref _FieldName);
			set => SetMemberValue(value, ref _FieldName);
		}
	}
}
