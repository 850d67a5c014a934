/*
 * Registers a payroll task whose form factory returns a component-report form.
 */
using Torravio.Framework;
using Torravio.Framework.Application;
using DevExpress.Data.Filtering;
using DevExpress.Data.Filtering.Helpers;
using DevExpress.Data.Linq;
using DevExpress.Data.Linq.Helpers;
using DevExpress.Xpo;
using Alvilia.Aplikace;
using Alvilia.Aplikace.Forms;
using Alvilia.Aplikace.Sestavy;
using DevExpress.XtraEditors;
using DevExpress.XtraEditors.Controls;
using DevExpress.XtraEditors.Repository;
using static Alvilia.Aplikace.SupervisorKlasikCore;
using DevExpress.Data;
using SkiaSharp;

namespace Alvilia.Aplikace.Katalog.Ulohy
{
    public class SestavaMzdoveSlozky : Uloha
    {
        protected override object GetFormInternal()
        {
            // Like the gross-wage task, it builds a fresh form on every call.
            return new FormSestavaMzdoveSlozky();
            
        }
    }
}
