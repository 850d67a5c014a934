/*
 * Declares paging members: set size, set page, next, previous, and Hledani.
 */
namespace Alvilia.ZalriVel.DotykovyTerminal;

public interface IAXPagableView
{
	void SetPageSize(int size);

	void SetPage(int page);

	void Hledani();

	void SetNextPage();

	void SetPrevPage();
}
