/*
 * A SearchHandler subclass that adds nothing: its constructor only calls the base one.
 */
using Alvilia.Aplikace;
using Torravio.Framework;
using Torravio.Mobile;


using Xamarin.Forms;


namespace Torravio.Mobile.Views
{
    public class mysearchhandler : SearchHandler
    {
        public mysearchhandler() : base()
        {

        }

    }
}
