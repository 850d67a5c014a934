/*
 * Collection of column summaries that links each inserted summary to the owning column.
 */
namespace Torravio.Framework.Application
{
	public class AXColumnSummaries: AXSerializialbleCollection<AXColumnSummary>
	{
		public AXColumnSummaries(AXForm form, string name = null) : base(form, name)
		{
		}
		public AXColumnBase Column { get; set; }

		protected override void InsertItem(int index, AXColumnSummary item)
		{
			// This runs only on insert, so a later change to Column does not reach existing items.
			item.Column = this.Column;
			base.InsertItem(index, item);
		}
	}
}
