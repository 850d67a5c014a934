/*
 * Keeps sibling categories numbered 1 to n without gaps or ties whenever one category's Poradi is
 * edited, and adds Poradi to the validated properties.
 */
using System.Linq;
using System.Collections.ObjectModel;
using Torravio.Framework;

namespace Alvilia.Aplikace
{
    [AXProxy(typeof(KategorieSubjektu))]
    public class ValidaceKategoriiSubjektu : AXDataRule<KategorieSubjektu>
    {
        /// <summary>
        /// Guards against re-entry. Renumbering assigns Poradi, and if that raises OnChanged again,
        /// the flag makes those nested calls skip the renumbering.
        /// </summary>
        private bool hromadnaZmenaPoradi = false;

        public ValidaceKategoriiSubjektu(AXSpace dataSpace)
            : base(dataSpace)
        {
        }

		#region DevRide - nasledujici kod do formy dodat nelze

        public override void OnChanged(KategorieSubjektu data, IAXObjectChangedEventArgs e)
        {
            base.OnChanged(data, e);
            // Categories with no Parent are never renumbered.
            if (e.IsPropertyChanged(nameof(data.Poradi)) && !hromadnaZmenaPoradi && data.Parent != null)
            {
                hromadnaZmenaPoradi = true;
                int poradi = 1;
                // The key puts the edited item just ahead of siblings with the same number. If
                // A=1, B=2, C=3 and C is set to 2, the keys are A 11, B 21, C 20, so the order A,
                // C, B is renumbered 1, 2, 3.
                foreach (KategorieSubjektu k in data.Parent.Children.OrderBy(x => (10 * x.Poradi + (x != data ? 1 : 0))))
                {
                    k.Poradi = poradi;
                    poradi++;
                }
                hromadnaZmenaPoradi = false;
            }
        }
        public override Collection<string> PropertiesToValidate
        {
            get
            {
                var props = base.PropertiesToValidate;

                props.Add(nameof(KategorieSubjektu.Poradi));
                return props;
            }
        }
		#endregion
    }
}
