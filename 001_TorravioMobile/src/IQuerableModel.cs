/*
 * The view model contract for searchable lists. It exposes the items, search visibility and icon,
 * filter text and the bound data type. It also holds an item to return, a flag to load after the
 * page appears, and async filtering and loading.
 */
using Torravio.Mobile.Services;
using System;
using System.Threading.Tasks;

namespace Torravio.Mobile
{
    public interface IQuerableModel
    {
        Task FilterData(string filter);
        IItems Items { get; }
        bool SearchVisible { get; set; }
        /// <summary>The icon of the search button (search or cancel search).</summary>
        string SearchIcon { get; }
        bool IsSearchView { get; }
        string SearchFilter { get; set; }
        Type DataType { get; }
        object Item2Return { get; set; }

        bool LoadAfterAppeared { get; set; }
        Task Load();
    }
}
