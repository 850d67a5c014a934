/*
 * Two async hooks: one decides whether back navigation is allowed, the other handles the
 * navigation back.
 */
using System.Threading.Tasks;
using Xamarin.Forms;

namespace Torravio.Mobile
{
    interface ICanNavigateBack
    {
        Task<bool> CanNavigateBack();
        Task OnNavigatingBack();
    }
}
