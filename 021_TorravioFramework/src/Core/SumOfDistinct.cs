/*
 * Declares an internal class SumOfDistinct with no members.
 */
namespace Torravio.Framework.Core;

class SumOfDistinct
{
}
