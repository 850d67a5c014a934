/*
 * Contract for types that produce a DTO typed as IAxDataObjectBase.
 */
namespace Torravio.Shared.Model
{
    public interface IAxDtoProvider
    {
        IAxDataObjectBase GetDto();
    }
}
