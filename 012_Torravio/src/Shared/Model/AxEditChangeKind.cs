/*
 * Three edit kinds, numbered 0 to 2: set a property, create, or delete.
 */
namespace Torravio.Shared.Model
{
    public enum AxEditChangeKind
    {
        SetProperty,
        Create,
        Delete
    }
}
