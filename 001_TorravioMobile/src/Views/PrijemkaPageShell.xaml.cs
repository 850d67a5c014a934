/*
 * Shell page that, when built with a parent shell and an integer id, keeps both and resolves a
 * TorravioService from the DependencyService; the hardware back button is routed to GoBack without
 * saving instead of default navigation.
 */
using Torravio.Mobile.Services;
using Torravio.Mobile.ViewModels;
using System.Threading.Tasks;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Torravio.Mobile.Views
{
   [XamlCompilation(XamlCompilationOptions.Compile)]
   public partial class PrijemkaPageShell : Xamarin.Forms.Shell
   {
      public PrijemkaPageShell()
      {
         InitializeComponent();
      }
      private Xamarin.Forms.Shell Original;
      private int Oid;
      private TorravioService torravio;
      private DetailDataBaseViewModel viewModel;

      public PrijemkaPageShell(Xamarin.Forms.Shell original, int oid)
      {
         this.Original = original;
         this.torravio = DependencyService.Get<TorravioService>();
         this.Oid = oid;
         InitializeComponent();
      }

      public async Task GoBack(bool save)
      {
      }

      protected override bool OnBackButtonPressed()
      {
         // The task is not awaited because this override must return synchronously.
         GoBack(false);
         // Returning true marks the back press as handled, so Xamarin.Forms skips its default back
         // navigation.
         return true;
      }
      
   }
}
