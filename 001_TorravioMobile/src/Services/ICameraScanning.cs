/*
 * A single async camera scan returns its result as a string.
 */
using System.Threading.Tasks;

namespace Torravio.Mobile.Services
{
    public interface ICameraScanning
    {
        Task<string> Scan();
    }
}
