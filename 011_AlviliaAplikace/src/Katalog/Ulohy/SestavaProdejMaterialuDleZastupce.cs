/*
 * Registers a report task with a fixed caption; on each request for its form it builds a new
 * FormSestavaProdejMaterialuDleZastupce, caching nothing.
 */
using DevExpress.Data.Filtering;
using DevExpress.Xpo;
using System.Windows.Forms;

namespace Alvilia.Aplikace.Katalog.Ulohy
{
    public class SestavaProdejMaterialuDleZastupce : Uloha
    {
        public SestavaProdejMaterialuDleZastupce()
        {
            this.Caption = "Prodeje dle obch.zástupce";
        }

        protected override object GetFormInternal()
        {
            return new FormSestavaProdejMaterialuDleZastupce();
        }
    }
}
