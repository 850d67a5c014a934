/*
 * Declares a one-method contract: Afterflyout takes no arguments and returns nothing.
 */
namespace Alvilia.ZalriVel.DotykovyTerminal;

public interface IAXFloutoutCaller
{
	void Afterflyout();
}
