/*
 * Rule attached to VerzeSouboru that keeps files' current version in step when a version's Soubor
 * link changes. The previous file, if any, and the new file, if any, each recompute their current
 * version through AktualizujAktualniVerzi. PropertiesToValidate appends Soubor to the base list of
 * properties.
 */
using Torravio.Framework;
using DevExpress.Xpo;

namespace Alvilia.Aplikace
{ 
    [AXProxy(typeof(VerzeSouboru))]
    public class ValidaceVerziSouboru : Validace<VerzeSouboru>
    {
        public ValidaceVerziSouboru(Torravio.Framework.AXSpace dataSpace) : base(dataSpace) { }

        public override void OnChanged(VerzeSouboru data, Torravio.Framework.IAXObjectChangedEventArgs e)
        {
            if (e.IsPropertyChanged(nameof(VerzeSouboru.Soubor)))
            {
                // Detaching or moving a version updates the old file.
                if (e.OldValue is Soubor)
                {
                    (e.OldValue as Soubor).AktualizujAktualniVerzi();
                }
                // Skipped when the version is detached by setting Soubor to null; then only the
                // previous file is updated.
                if (data.Soubor != null)
                {
                    data.Soubor.AktualizujAktualniVerzi();
                }          
            }
            base.OnChanged(data, e);
        }

        public override System.Collections.ObjectModel.Collection<string> PropertiesToValidate
        {
            get
            {
                // Takes the base collection and appends Soubor to it, rather than building a new
                // list.
                var vlastnosti = base.PropertiesToValidate;
                vlastnosti.Add(nameof(VerzeSouboru.Soubor));
                return vlastnosti;
            }
        }
    }
}
