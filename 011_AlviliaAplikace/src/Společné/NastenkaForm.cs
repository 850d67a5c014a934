/*
 * Builds a dashboard form. On init it adds filtered grids for open tasks, for upcoming events
 * split by the tax-calendar category and for emails, plus a sales graph. Each grid gets its own
 * AXCollection data source, narrowed further by the user's type rights when those exist. After the
 * form is shown, a grouped view of product movements over the last year loads asynchronously. Its
 * callback then hands the view to the graph, so the graph has no data until loading finishes.
 */
using Torravio.Framework;
using Torravio.Framework.Application;
using DevExpress.Data.Filtering;
using System;
using System.Collections;
using System.Windows.Forms;
using Alvilia.Aplikace.Core;
using DevExpress.Xpo;
using DevExpress.XtraEditors.Controls;
using DevExpress.XtraEditors;
using Torravio.Graphics;
using DevExpress.Utils;
using DevExpress.Data;

namespace Alvilia.Aplikace.Společné
{
    public class NastenkaForm : AXForm
    {
        private AXSimpleGraphControl GrafProdeju;
        private XPView DataProdeju;

        public NastenkaForm(AXFormTask task = null)
            : base(task)
        {

        }

        protected override void Init()
        {
            base.Init();

            PridelTabulkuProTyp(typeof(Ukol), "Zadané úkoly", new NotOperator(new BinaryOperator("Splneno", true)));
            // These filters read DateTime.Today once at init, so an open form keeps that day's
            // cutoff. The two event grids differ only in whether the category name is the tax
            // calendar.
            PridelTabulkuProTyp(typeof(Udalost), "Údálosti", new BinaryOperator("DatumOd", DateTime.Today, BinaryOperatorType.GreaterOrEqual) & new NotOperator(new BinaryOperator("Kategorie.Nazev", "Daňový kalendář")));
            PridelTabulkuProTyp(typeof(Udalost), "ÚdálostiDaň", new BinaryOperator("DatumOd", DateTime.Today, BinaryOperatorType.GreaterOrEqual) & new BinaryOperator("Kategorie.Nazev", "Daňový kalendář"));
            PridelTabulkuProTyp(typeof(EmailovaZprava), "Emaily"); 

            GrafProdeju = PridejGraf("Prodeje");
        }

        public override void AfterShown()
        {
            DataProdeju = new XPView(DataSpace, typeof(DS_PohybProduktu));
            // Grouping by date and summing Castka gives one row per day with that day's total.
            DataProdeju.AddProperty("Datum", "Datum.Datum", true);
            DataProdeju.AddProperty("Částka", "Sum(Castka)", false);
            // GroupCriteria filters the grouped rows, keeping only days from one year ago onward.
            DataProdeju.GroupCriteria = new BinaryOperator("Datum.Datum", DateTime.Today.AddYears(-1), BinaryOperatorType.GreaterOrEqual);
            DataProdeju.LoadAsync(CallBackLoadPersons);
        }

        private void CallBackLoadPersons(ICollection[] result, Exception ex)
        {
            GrafProdeju.Data = DataProdeju;
        }

        /// <summary>
        /// Rights criteria are ANDed onto the given filter. Spaces are removed to build the
        /// data-source and control names, so "Zadané úkoly" yields "DataSourceZadanéúkoly" and
        /// "Zadanéúkoly".
        /// </summary>
        AXViewerControl PridelTabulkuProTyp(Type typ, string nazev, CriteriaOperator criteria = null)
        {
            var rights = DataSpace.GetIAXObjectRights(typ);
            if (rights != null)
            {
                criteria = criteria & rights.GetTypeCriteria();
            }

            var Tabulka = new AXCollection(this, string.Format("DataSource{0}", nazev.Replace(" ", "")))
            {
                Criteria = criteria,
                ClassInfo = DataSpace.Session.GetClassInfo(typ),
                LoadingEnabled = true
            };
            DataSources.Add(Tabulka);

            var grid = new AXViewerControl(this, nazev.Replace(" ", "")) { Caption = nazev, DataSource = Tabulka };

            Add(grid);

            return grid;
        }

        private AXTextDataField PridelText(string name, string text)
        {
            
            var field = new AXTextDataField(this, name.Replace(" ", "")) { Caption = name, TextSize = TextSizeEnum.LARGE, Data = text };
            Add(field);
            return field;
        }

        private AXSimpleGraphControl PridejGraf(string name, object data = null)
        {
            var field = new AXSimpleGraphControl(this, name.Replace(" ", "")) { Caption = name, TextSize = TextSizeEnum.LARGE, Data = data };
            Add(field);
            return field;
        }

    }


}
