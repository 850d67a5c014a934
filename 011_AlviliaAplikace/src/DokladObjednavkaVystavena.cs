/*
 * Defines the DokladObjednavkaVystavena task. Its caption is the DisplayName from the
 * ObjednavkaVystavena metadata, or "Objednávka vystavená" if the metadata or its DisplayName is
 * null. GetFormInternal builds a new FormDokladObjednavkyVystavene on every call.
 */
using Torravio.Framework;
using Torravio.Framework.Core;
using DevExpress.Xpo;

namespace Alvilia.Aplikace
{
    public class DokladObjednavkaVystavena : Uloha
    {
        public DokladObjednavkaVystavena()
        {
            Name = "DokladObjednavkaVystavena";
            Caption = SupervisorKlasikCore.DejMetadata(typeof(ObjednavkaVystavena))?.DisplayName?? "Objednávka vystavená";
        }
        protected override object GetFormInternal()
        {
            return new FormDokladObjednavkyVystavene(this);
        }
    }
}
