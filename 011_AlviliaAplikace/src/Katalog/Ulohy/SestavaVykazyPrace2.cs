/*
 * A task that returns a new FormSSestavaVykazyPrace2 instance each time GetFormInternal is called.
 */
using DevExpress.Xpo;
using DevExpress.Data.Filtering;
using DevExpress.Xpo.DB;

namespace Alvilia.Aplikace.Katalog.Ulohy
{
    public class SestavaVykazyPrace2 : Uloha
    {
        protected override object GetFormInternal()
        {
            return new FormSSestavaVykazyPrace2();
        }
    }
}
