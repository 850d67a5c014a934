/*
 * Defines a task with a fixed caption whose form comes from creating a FormUlohaHlaseniORO.
 */
#region using

using DevExpress.Data.Filtering;
using Torravio.Framework;
using Torravio.Framework.Core;
using Alvilia.Aplikace;

#endregion

namespace Alvilia.Aplikace
{
    public class UlohaHlaseniORO : Uloha
    {
        public UlohaHlaseniORO()
        {
            this.Caption = "Denní hlášení ORO";
        }
        protected override object GetFormInternal()
        {
            // Each call builds a new form, passing null.
            return new FormUlohaHlaseniORO(null);
        }

    }
}
