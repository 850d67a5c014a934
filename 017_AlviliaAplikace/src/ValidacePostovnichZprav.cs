/*
 * Change rule for postal messages. After the base activity rules run, a newly created message is
 * made all-day once loading completes. The address lookups, recipient, sender and direction are
 * listed as the properties to validate.
 */
using Torravio.Framework;
using DevExpress.Xpo.Helpers;
using System.Collections.ObjectModel;

namespace Alvilia.Aplikace
{
    [AXProxy(typeof(PostovniZprava))]
    public class ValidacePostovnichZprav : AktivitaValidace<PostovniZprava>
    {

        public ValidacePostovnichZprav(AXSpace dataSpace)
            : base(dataSpace)
        {
        }


        public override void OnChanged(PostovniZprava data, IAXObjectChangedEventArgs e)
        {
            base.OnChanged(data, e);
            
            // Only new objects are changed here, so existing messages keep their stored Celodenni.
            if(e.Reason == IAXObjectChangedReasonEnum.LoadingCompleted)
            {
                if(data.IsNew)
                {
                    data.Celodenni = true;
                }
            }
        }


        /// <summary>
        /// Gets properties to validate for changes
        /// </summary>
        /// <value>The properties to validate.</value>
        public override Collection<string> PropertiesToValidate =>
        [
            "AdresaPrijemceHledacek",
            "Prijemce",

            "AdresaOdesilateleHledacek",
            "Odesilatel",

            nameof(PostovniZprava.Smer),
        ];
    }
}
