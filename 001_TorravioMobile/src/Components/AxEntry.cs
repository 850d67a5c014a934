using System;
using System.Linq;
using System.Reflection;
using Xamarin.Forms;

namespace Torravio.Mobile.Components
{
    /// <summary>
    /// Tato komponenta je pou_v_na pro zad_v_n_ textov__ch informaci
    /// </summary>
    public class AxEntry : Entry 
    {
        /// <summary>
        /// Runs on every binding-context change; the read-only binding, prediction setting and
        /// return command are reapplied each time, while the write-back hookup happens once.
        /// </summary>
        protected override void OnBindingContextChanged()
        {
            base.OnBindingContextChanged();
            ///Binduji property na zamknut__ vstupn__ho pole
            this.SetBinding(Entry.IsReadOnlyProperty, "JeReadOnly");
            ///Zak___u funkci predikce
            this.IsTextPredictionEnabled = false;
            ///Nastaven__ prov_d_n__ p__kazu pro DoneButton
            this.ReturnCommand = new Command(returncmd);
            if (BindingContext is Torravio.Mobile.ViewModels.DetailDataBaseViewModel model)
            {
                if (!bindingset)
                {
                    this.Unfocused += AxEntry_Unfocused;
                    //Pokud vstupn___ pole obsahuje data, kter__ mus___ b___t zaznamen_v_na, vyhled_m_na metadata a napoj_m_n_ na z_pisov_ metodu ve ViewModelu
                    var mvb = this.GetBinding(Entry.TextProperty);
                    // Write-back is set up only for a two-way Text binding; one-way or missing
                    // bindings leave MemberInfo null, so returncmd does nothing.
                    if (mvb !=null && mvb.Mode==BindingMode.TwoWay)
                    {
                        var ds = DependencyService.Get<Torravio.Mobile.Services.TorravioService>();
                        // Set before the lookup so a later context change never subscribes
                        // Unfocused again or re-resolves the member, even when the lookup found
                        // nothing.
                        bindingset = true;
                        // Takes the second segment of the binding path, e.g. "Item.Nazev" gives
                        // "Nazev"; a one-segment path gives null.
                        string prop = mvb.Path.Split('.').Skip(1).FirstOrDefault();

                        MemberInfo = model.Item?.ClassInfo?.FindMember(prop); 
                    }
                }
                    
            }
        }

       

        private DevExpress.Xpo.Metadata.XPMemberInfo MemberInfo;
        private bool bindingset;

        private void AxEntry_Unfocused(object sender, FocusEventArgs e)
        {
            returncmd();
        }

        /// <summary>
        /// Shared by the Done button and focus loss, so the text is written to the data object
        /// whichever way editing ends.
        /// </summary>
        private void returncmd()
        {
            if (MemberInfo != null)
            {
                if (BindingContext is Torravio.Mobile.ViewModels.DetailDataBaseViewModel viewModel)
                {
                    if (viewModel.Item != null)
                    {
                        // Writes the current Text through the XPO member metadata, bypassing the
                        // binding.
                        MemberInfo.SetValue(viewModel.Item, Text);
                    }

                }
            }
        }
    }
}
