/*
 * Declares a one-method contract: implementers supply a parameterless NavigatedTo with no result.
 */
namespace Alvilia.ZalriVel.DotykovyTerminal;

public interface IAXNavigatable
{
	void NavigatedTo();
}
