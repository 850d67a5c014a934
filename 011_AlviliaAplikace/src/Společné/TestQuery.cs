/*
 * Shows employees as cards when the form initializes, each with a surname and a shift duration
 * taken from an attendance record. The LINQ query over XPO employees and attendance records is
 * assigned straight to the grid. It therefore runs when the grid reads its data, not when the
 * query is built. The grid is set up between BeginUpdate and EndUpdate, so the data, the view mode
 * and the added surname column take effect together.
 */
using Torravio.Framework;
using Torravio.Framework.Application;
using System;
using System.Linq;
using Alvilia.Aplikace.Core;
using System.Linq.Expressions;
using DevExpress.Xpo;

namespace Alvilia.Aplikace.Společné
{
    public class TestQuery : AXForm
    {
        public TestQuery(AXFormTask task = null)
            : base(task)
        {

        }

        protected override void Init()
        {
            base.Init();

            PridejPrihlaseneUzivatele1();
            
        }

        protected override void OnObjectChanged(object sender, IAXObjectChangedEventArgs e)
        {
            base.OnObjectChanged(sender, e);

            var a = e.Reason;
            
        }

        private void PridejPrihlaseneUzivatele()
        {
            string nazevPromenne = "Uzivatele";

            var dataSource = new AXCollection(this, string.Format("{0}DS", nazevPromenne))
			{
                ClassInfo = DataSpace.Session.GetClassInfo(typeof(Zamestnanec)),
				LoadingEnabled = true
			};
			Add(dataSource);

			var grid = new AXViewerControl(this, string.Format("{0}Grid", nazevPromenne));
			grid.DataSource = dataSource;
            grid.ViewerMode = AXViewerControl.ViewerModeEnum.Cards;
			Add(grid);
        }

        private void SmenyTentoMesic()
        {
            
        }

        private void PridejPrihlaseneUzivatele1()
        {
            var cas = new DateTime(2013, 05, 28, 10, 0, 0);

            // Both queries use the same DataSpace, and the second one casts it to Session.
            var zamestnanci = new XPQuery<Zamestnanec>(DataSpace);
            var pichacky = new XPQuery<ZaznamDochazky>((Session)DataSpace);

            // For every employee, the nested query picks that employee's user's attendance records
            // that are arrivals or departures and takes DobaSmeny from the first one.
            var kdo =
                from z1 in zamestnanci
                select new { Kdo = z1.Osoba.Prijmeni, Cas = pichacky.Where(pich => pich.Kdo == z1.Uzivatel && (pich.JePrichod || pich.JeOdchod)).OrderByDescending(pich => cas).FirstOrDefault().DobaSmeny };

            AXViewerControl SazebniTridyGrid = new AXViewerControl(this, "Pritomnost");
            Add(SazebniTridyGrid);
            SazebniTridyGrid.CanBeSerialized = false;
            SazebniTridyGrid.BeginUpdate();

            SazebniTridyGrid.Data = kdo;
            SazebniTridyGrid.ViewerMode = AXViewerControl.ViewerModeEnum.Cards;

            // This extra column is bound to the anonymous type's Kdo property, which holds the
            // surname, with column index and sort index 1.
            AXColumnBase imagecol = new AXColumnBase(this, null);
            imagecol.FieldName = "Kdo";
            imagecol.ColumnIndex = 1;
            imagecol.Width = 200;
            imagecol.SortIndex = 1;
            SazebniTridyGrid.Grid.Columns.Add(imagecol);

            SazebniTridyGrid.EndUpdate(true);
        }

        void imagecol_CustomImage(object sender, CustomImageEventArgs e)
        {
            dynamic a = e.forData;

            if (a != null)
            {
            }else{
                
            }
        }
    }

}
