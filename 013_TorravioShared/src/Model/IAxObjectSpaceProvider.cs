/*
 * Exposes a settable AxObjectSpace for the types that carry one.
 */
namespace Torravio.Shared.Model
{
    public interface IAxObjectSpaceProvider
    {
        AxObjectSpace ObjectSpace { get; set; }

    }


}
