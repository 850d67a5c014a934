// Stand-in for DevExpress.Utils.Filtering.Internal (DevExpress isn't served): the options of a column's
// filter popup, as a grid filtering provider creates them.
namespace DevExpress.Utils.Filtering.Internal
{
    public enum CustomUIFilterType { Equals, DoesNotEqual, Between, Greater, Less, Contains, BeginsWith, EndsWith, Enumeration, Custom }

    public interface IEndUserFilteringMetric
    {
    }

    public interface ICustomUIFiltersOptions
    {
        bool FilterByDisplayText { get; }
        bool ImmediateUpdate { get; }
    }

    public interface ICustomUIFiltersOptionsFactory
    {
        ICustomUIFiltersOptions Create(IEndUserFilteringMetric metric);
    }

    public class CustomUIFiltersOptions : ICustomUIFiltersOptions
    {
        public CustomUIFiltersOptions(CustomUIFilterType defaultFilterType) { DefaultFilterType = defaultFilterType; }

        public CustomUIFilterType DefaultFilterType { get; }

        public virtual bool FilterByDisplayText => false;

        public virtual bool ImmediateUpdate => true;
    }
}
