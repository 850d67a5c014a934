/*
 * Declares an attribute class with no members of its own.
 */
namespace Torravio.Framework;

public class AXNonPersistentAttribute : Attribute{
}
